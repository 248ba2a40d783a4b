/*
 * Loads the event category definitions once, when the type is first used, from a localized XML
 * resource, and offers lookups by ID that search the category tree. Static initializers run in
 * order: the XML string is built first (the resource with glossary terms applied), and then
 * deserialized into EventDefinitionsRoot. GetEventColor and GetCategory both go through a
 * recursive search of the categories and their subcategories.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml.Serialization;
using System.IO;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    // 行事カテゴリの定義
    public static class EventDefinitions
    {
        private static string _xml = InitializeXmlString();
        /// <summary>
        /// Must stay declared after _xml, because its initializer reads the XML string that the
        /// field above has already built.
        /// </summary>
        private static EventDefinitionsRoot _root = InitializeEventDefinitionsRoot();

        // カテゴリのコレクション
        public static System.Collections.ObjectModel.Collection<Category> Categories
        {
            get { return _root.Categories; }
        }

        // IDから色を取得する
        public static System.Windows.Media.Color GetEventColor(int categoryId)
        {
            var category = GetCategory(categoryId);
            if (category != null)
            {
                return category.ColorRgb;
            }
            // An unknown ID yields a default Color, with every channel 0, instead of null.
            return new System.Windows.Media.Color();
        }

        public static Category GetCategory(int id)
        {
            return FindCategory(Categories, id);
        }

        private static string InitializeXmlString()
        {
            _xml = Selnevel.VeinApp.FuncUnit.Calendar.CalendarRes.Resources.EventCategory;
            // Glossary terms from this assembly's resources are applied to the raw XML before it
            // is parsed.
            _xml = GlovalizationHelper.ApplyGlossaries(Properties.Resources.ResourceManager, _xml);

            return _xml;
        }

        // XMLデータを変換してEventDefinitionsRootを生成する
        private static EventDefinitionsRoot InitializeEventDefinitionsRoot()
        {
             _root = null;
            // A precompiled serializer for the root type is obtained from the shared utility
            // rather than constructed here.
            XmlSerializer xs = Selnevel.VeinApp.Common.Utilities.XmlUtilities.GetPrecompiledXmlSerializer<EventDefinitionsRoot>();

             using (TextReader tr = new StringReader(_xml))
             {
                 _root = (EventDefinitionsRoot)xs.Deserialize(tr);
             }

             return _root;

        }

        // カテゴリ検索
        private static Category FindCategory(IList<Category> categories, int id)
        {
            // Depth-first and pre-order: each category is checked before its subcategories, and
            // the first match in that order is returned.
            foreach (var category in categories)
            {
                if (category.Id == id)
                {
                    return category;
                }

                var found = FindCategory(category.SubCategories, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }


    // 全体オブジェクト
    [XmlRootAttribute("Event")]
    public class EventDefinitionsRoot
    {
        /// <summary>
        /// The property is get-only, so deserialization fills this existing collection with the
        /// Category elements under the root.
        /// </summary>
        private Collection<Category> _categories = new Collection<Category>();

        // カテゴリのコレクション
        [XmlArrayItem("Category")]
        public Collection<Category> Categories
        {
            get { return _categories; }
        }
    }

}
