/*
 * Turns an action-button definition held in XML into a list with one dictionary per
 * ActionControlElement, keyed by the names of that element's child nodes. ControlType and ViewId
 * children keep their text, and Caption and ToolTipText children are looked up as resource names.
 * Icon children are loaded as images from the application's pack resources. The result is null for
 * empty input or when no ActionControlElement exists, and otherwise a list in document order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    /// <summary>
    /// アクションボタンビュー用のユーティリティクラスに使用します。
    /// </summary>
    internal static class LocalActionButtonUtil
    {
        #region Nested Types (Private)
        /// <summary>
        /// Tag name that marks one button definition in the XML.
        /// </summary>
        private static class ElementName
        {
            #region Field (Public Const)

            public const string ActionControlElement = "ActionControlElement";

            #endregion
        }
        #endregion


        /// <summary>
        /// Child names the parser converts; each name is also the key under which the converted
        /// value is stored.
        /// </summary>
        private static class NodeName
        {
            #region Field (Public Const)

            public const string ControlType = "ControlType";

            public const string ViewId = "ViewId";

            public const string Caption = "Caption";

            public const string ToolTipText = "ToolTipText";

            public const string IconImage = "IconImage";

            public const string IconImageMouseOver = "IconImageMouseOver";

            public const string IconImageButtonDown = "IconImageButtonDown";

            public const string IconImageDisable = "IconImageDisable";

            #endregion
        }

        /// <summary>
        /// Action Button パラメータからボタンItemディクショナリーを取得します。
        /// </summary>
        /// <param name="xml">Action Button パラメータです。</param>
        /// <returns>
        /// 取得したディクショナリーを返します。
        /// </returns>
        public static List<Dictionary<string, object>> GetButtonItemDictionaries(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            var xDoc = new XmlDocument();
            // Clearing the resolver keeps the load from fetching external DTDs or entities.
            xDoc.XmlResolver = null;
            // Malformed XML makes LoadXml throw XmlException, which this method does not catch.
            xDoc.LoadXml(xml);
            if (xDoc == null)
            {
                return null;
            }

            var list = new List<Dictionary<string, object>>();

            // Matching elements are found at any depth, so nested ActionControlElement tags each
            // yield their own dictionary.
            XmlNodeList nodeList = xDoc.GetElementsByTagName(ElementName.ActionControlElement);
            if ((nodeList == null) || (nodeList.Count <= 0))
            {
                return null;
            }
            foreach (XmlNode node in nodeList)
            {

                var tmpDir = new Dictionary<string, object>();

                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child != null)
                    {
                        string name = child.Name;
                        // Child nodes with other names, including whitespace text and comments,
                        // are still stored under their node name with a null value.
                        object nodeValue = null;

                        switch (name)
                        {
                            case NodeName.ControlType:
                                nodeValue = child.InnerText;
                                break;
                            case NodeName.ViewId:
                                nodeValue = child.InnerText;
                                break;
                            case NodeName.Caption:
                                nodeValue = GetResourceString(child.InnerText);
                                break;
                            case NodeName.ToolTipText:
                                nodeValue = GetResourceString(child.InnerText);
                                break;
                            case NodeName.IconImage:
                                nodeValue = CreateImageSource(child.InnerText);
                                break;
                            case NodeName.IconImageMouseOver:
                                nodeValue = CreateImageSource(child.InnerText);
                                break;
                            case NodeName.IconImageButtonDown:
                                nodeValue = CreateImageSource(child.InnerText);
                                break;
                            case NodeName.IconImageDisable:
                                nodeValue = CreateImageSource(child.InnerText);
                                break;
                        }
                        // Dictionary.Add throws ArgumentException when one element repeats a child
                        // name, such as two Caption children.
                        tmpDir.Add(name, nodeValue);
                    }
                }

                list.Add(tmpDir);
            }

            return list;
        }

        /// <summary>
        /// 画像ソースの作成
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static ImageSource CreateImageSource(string value)
        {
            // The value is appended to the application pack prefix, so a value like Images/A.png
            // names a resource compiled into the application at that relative path.
            BitmapImage image = null;

            try
            {
                image = new BitmapImage();
                image.BeginInit();
                // IgnoreColorProfile makes the decoder skip any embedded color profile.
                image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                image.UriSource = new Uri(
                    string.Format(CultureInfo.InvariantCulture, "pack://application:,,,/{0}", value),
                    UriKind.Absolute);
                image.EndInit();
            }
            catch (InvalidOperationException)
            {
                // Only InvalidOperationException is turned into a null image; other exception
                // types are not caught here.
                image = null;
            }
            return image;
        }

        /// <summary>
        /// 名前リソースから文字列取得
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        private static string GetResourceString(string resourceId)
        {
            // ResourceManager.GetString returns null for an unknown name, so a mistyped caption or
            // tooltip id stores null.
            return Resources.ResourceManager.GetString(resourceId);
        }
    }
}
