/*
 * Holds one level of a two-level category picker: a flat list of CategoryViewModel items, the item
 * currently selected, and the default item. The top level is built from Category objects. The
 * second level is built with the top level as its parent and listens to the parent's
 * SelectionChanged, refilling its Items from the newly selected category's SubCategories each
 * time. Selection flows upward from the items: setting an item's IsSelected raises its
 * IsSelectedChanged, which this class turns into SelectedCategory and then into its own
 * SelectionChanged, with the selected item passed as sender.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel
{
    public class CategoryDataViewModel : DependencyObjectAndViewModelBase
    {
        private CategoryViewModel _selectedCategory;
        private ObservableCollection<CategoryViewModel> _items;

        public event EventHandler SelectionChanged;
        public event EventHandler ItemsChanged;

        /// <summary>
        /// Wraps each Category and hooks its selection event. When several categories are flagged
        /// default, the last one in the array becomes Default. A null array returns at once and
        /// leaves Items and Default null.
        /// </summary>
        public CategoryDataViewModel(Category[] categories):
            base()
        {
            if (categories == null)
            {
                return;
            }

            Parent = null;

            ObservableCollection<CategoryViewModel> temp = new ObservableCollection<CategoryViewModel>();

            foreach (Category category in categories)
            {
                CategoryViewModel vm = new CategoryViewModel(category);
                vm.IsSelectedChanged += category_IsSelectedChanged;

                temp.Add(vm);

                if (vm.IsDefault)
                {
                    Default = vm;
                }
            }

            Items = temp;
        }

        /// <summary>
        /// Builds a dependent level that starts empty and is filled only when the parent raises
        /// SelectionChanged. With a null parent, Items stays an empty collection.
        /// </summary>
        public CategoryDataViewModel(CategoryDataViewModel parent):
            base()
        {
            Parent = parent;

            if (Parent != null)
            {
                Parent.SelectionChanged += parent_SelectionChanged;
            }

            Items = new ObservableCollection<CategoryViewModel>();
        }

        private CategoryDataViewModel Parent
        {
            get;
            set;
        }

        public CategoryViewModel SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }

            // Every assignment raises SelectionChanged with the new value as sender, including
            // null and the same item again.
            private set
            {
                _selectedCategory = value;
                OnSelectionChanged(_selectedCategory);
            }
        }

        public ObservableCollection<CategoryViewModel> Items
        {
            get
            {
                return _items;
            }

            // Only replacing the whole collection raises ItemsChanged; Clear or Add on the current
            // collection does not.
            private set
            {
                _items = value;
                OnItemsChanged();
            }
        }

        public CategoryViewModel Default
        {
            get;
            private set;
        }

        /// <summary>
        /// Assigns IsSelected on every item, true only where Id matches, and each assignment fires
        /// IsSelectedChanged. The match becomes SelectedCategory. An id with no match clears every
        /// flag but leaves SelectedCategory as it was.
        /// </summary>
        public void Select(int id)
        {
            bool result;
            foreach (CategoryViewModel vm in Items)
            {
                result = (vm.Id == id);
                vm.IsSelected = result;
            }

        }

        /// <summary>
        /// Works like Select but is keyed on IsDefault. With no default item, every flag goes
        /// false.
        /// </summary>
        public void SelectDefault()
        {
            foreach (CategoryViewModel vm in Items)
            {
                vm.IsSelected = vm.IsDefault;
            }
        }

        /// <summary>
        /// Searches this level's items and their direct sub-categories, so the top-level instance
        /// can also resolve a sub-category id. Returns null when neither level has the id.
        /// </summary>
        public CategoryViewModel GetCategory(int id)
        {
            CategoryViewModel result = FindCategory(this, id);

            return result;
        }

        void category_IsSelectedChanged(object sender, EventArgs e)
        {
            // VAException passes through unchanged. Any other exception is wrapped, with
            // out-of-memory getting its own type.
            try
            {
                CategoryViewModel vm = (sender as CategoryViewModel);
                if (vm != null)
                {
                    // Only a selected item becomes SelectedCategory. Deselection events are
                    // ignored, so the value changes only when another item is selected.
                    if (vm.IsSelected)
                    {
                        SelectedCategory = vm;
                    }
                }
                else
                {
                    SelectedCategory = null;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            return;
        }

        void parent_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Clears the old collection before replacing it. When the sender is null, because
                // the parent's selection became null, this cleared collection stays as Items and
                // ItemsChanged is not raised.
                Items.Clear();
                Default = null;

                CategoryViewModel vm = (sender as CategoryViewModel);
                if (vm != null)
                {
                    ObservableCollection<CategoryViewModel> temp = new ObservableCollection<CategoryViewModel>();
                    foreach (var subCategory in vm.SubCategories)
                    {
                        // The same sub-category objects are handed out again whenever their parent
                        // is reselected, so removing the handler before adding it keeps exactly
                        // one subscription.
                        subCategory.IsSelectedChanged -= category_IsSelectedChanged;
                        subCategory.IsSelectedChanged += category_IsSelectedChanged;

                        temp.Add(subCategory);

                        if (subCategory.IsDefault)
                        {
                            Default = subCategory;
                        }
                    }
                    // ItemsChanged fires from this assignment, so any selection its listeners make
                    // happens before the next line sets SelectedCategory back to null.
                    Items = temp;
                }
                SelectedCategory = null;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            return;
        }

        static CategoryViewModel FindCategory(CategoryDataViewModel categories, int id)
        {
            foreach (CategoryViewModel vm in categories.Items)
            {
                if (vm.Id == id)
                {
                    return vm;
                }

                foreach (CategoryViewModel subVm in vm.SubCategories)
                {
                    if (subVm.Id == id)
                    {
                        return subVm;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Handlers receive the new category, possibly null, as sender and null as EventArgs, so
        /// they must read the category from sender.
        /// </summary>
        private void OnSelectionChanged(CategoryViewModel newCategory)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(newCategory, null);
            }
        }

        private void OnItemsChanged()
        {
            if (ItemsChanged != null)
            {
                ItemsChanged(this, null);
            }
        }
    }
}
