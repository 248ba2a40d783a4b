/*
 * Wraps one Category for binding. It exposes the category's id, name, color, default event name
 * and default flag as read-only values, and adds a selection flag. Changes to that flag are
 * reported both through the base property-change notification and through IsSelectedChanged.
 * Sub-categories are wrapped recursively once, in the constructor, so the same child instances are
 * returned every time SubCategories is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Selnevel.VeinApp.Common.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel
{
    public class CategoryViewModel : DependencyObjectAndViewModelBase
    {
        Category _category;
        Category _parent;
        bool _selected;

        /// <summary>
        /// With a null category the constructor returns at once and leaves _category and
        /// SubCategories null. The data properties read _category without a check, so they need a
        /// non-null category.
        /// </summary>
        public CategoryViewModel(Category category) :
            base()
        {
            if (category == null)
            {
                return;
            }

            _category = category;
            _selected = false;
            _parent = null;

            var subCategoryViewModels = new List<CategoryViewModel>();
            foreach (Category subCategory in category.SubCategories)
            {
                var vm = new CategoryViewModel(subCategory);
                vm._parent = category;
                subCategoryViewModels.Add(vm);
            }
            SubCategories = subCategoryViewModels.ToArray();
        }

        public int Id
        {
            get
            {
                return _category.Id;
            }
        }

        public string Name
        {
            get
            {
                return _category.Name;
            }
        }

        public Color ColorRgb
        {
            get
            {
                // Uses the parent's color only when this category is flagged NoColor and _parent
                // is set. Otherwise it returns the category's own color, whether or not NoColor is
                // set.
                if (_category.NoColor && _parent != null)
                {
                    return _parent.ColorRgb;
                }

                return _category.ColorRgb;
            }
        }

        public string DefaultEventName
        {
            get
            {
                return _category.DefaultEventName;
            }
        }

        public bool HasDefaultEventName
        {
            get
            {
                return _category.HasDefaultEventName;
            }
        }

        public bool IsDefault
        {
            get
            {
                return _category.IsDefault;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _selected;
            }
            // Raises notifications on every assignment, even when the value is unchanged. Setting
            // false on an item that is already unselected therefore still fires IsSelectedChanged.
            set
            {
                _selected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public IList<CategoryViewModel> SubCategories
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return Name;
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // The IsSelected notification is forwarded as IsSelectedChanged after the base
            // notification, with this instance as sender and null EventArgs.
            if (propertyName == "IsSelected" && IsSelectedChanged != null)
            {
                IsSelectedChanged(this, null);
            }
        }

        public event EventHandler IsSelectedChanged;
    }

}
