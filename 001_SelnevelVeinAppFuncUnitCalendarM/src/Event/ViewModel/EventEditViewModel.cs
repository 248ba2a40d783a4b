/*
 * Drives the create/edit event dialog over one EventMasterData object; name, category and
 * sub-category edits are written straight into that object. Two CategoryDataViewModel levels are
 * chained, so picking a category refills the sub-category list, selects its default and stores
 * that sub-category's id. Any newly selected item that carries a default event name replaces
 * DefaultEventName. The constructor must finish its initial selections before it subscribes to
 * their events. Apply validates the name, then closes with DialogResult true; Cancel closes with
 * false.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel
{
    public class EventEditViewModel : DialogViewModel
    {
        #region Fields

        /// <summary>
        /// Top-level category list; _subCategories below is its dependent level and follows its
        /// selection.
        /// </summary>
        private CategoryDataViewModel _categories;
        private CategoryDataViewModel _subCategories;
        private RelayCommand applyCommand;
        private RelayCommand cancelCommand;
        private string _defaultEventName = string.Empty;

        #endregion

        #region Properties

        public ObservableCollection<CategoryViewModel> Categories
        {
            get
            {
                return _categories.Items;
            }
        }

        public ObservableCollection<CategoryViewModel> SubCategories
        {
            get
            {
                return _subCategories.Items;
            }
        }

        /// <summary>
        /// True when the currently listed sub-categories are not empty. The view is notified again
        /// whenever the sub-category list is replaced.
        /// </summary>
        public bool SubCategoriesAreValid
        {
            get
            {
                return _subCategories.Items.Count > 0;
            }
        }

        private EventMasterData EventMasterData
        {
            get;
            set;
        }

        public string DialogTitle
        {
            get;
            set;
        }

        public int EventId
        {
            get
            {
                return EventMasterData.Id;
            }
        }

        public string EventName
        {
            get
            {
                return EventMasterData.Name;
            }
            set
            {
                // Only a real change is stored. It raises EventName and passes ApplyCommand to
                // DelegateCommand.RaiseCanExecuteCommand, so the apply command's state can be
                // re-checked against the new name.
                if (EventMasterData.Name != value)
                {
                    EventMasterData.Name = value;
                    base.OnPropertyChanged("EventName");
                    DelegateCommand.RaiseCanExecuteCommand(ApplyCommand, this);
                }
            }
        }

        public string DefaultEventName
        {
            get
            {
                return _defaultEventName;
            }
            set
            {
                _defaultEventName = value;
                this.OnPropertyChanged("DefaultEventName");
            }
        }

        public CategoryViewModel Category
        {
            get
            {
                // Both Category and SubCategory resolve through the top-level list, whose search
                // also covers direct sub-categories. An id that is not found gives null.
                return CategoryToVM(_categories, EventMasterData.Category);
            }
            set
            {
                // A null value stores -1. Change notification is raised only when the stored id
                // actually changes.
                int result = VM2Category(value);
                if (EventMasterData.Category != result)
                {
                    EventMasterData.Category = result;
                    base.OnPropertyChanged("Category");

                }
            }
        }

        public CategoryViewModel SubCategory
        {
            get
            {
                return CategoryToVM(_categories, EventMasterData.SubCategory);

            }
            set
            {
                int result = VM2Category(value);
                if (EventMasterData.SubCategory != result)
                {
                    EventMasterData.SubCategory = result;
                    base.OnPropertyChanged("SubCategory");

                }
            }
        }

        public bool IsNewEvent
        {
            get
            {
                // A negative id marks an event that has no stored id yet; only the sign is tested
                // here.
                return (EventMasterData.Id < 0);
            }
        }

        public Visibility RegisterImagesVisibility
        {
            get
            {
                // Hidden, unlike Collapsed, keeps the area's layout space when an existing event
                // is edited.
                if (IsNewEvent)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        private ImagesDataViewModel _ImagesDataViewModel;

        public static int MaxEventNameLength
        {
            get
            {
                // Read from the settings on every access; no value is cached here.
                return CalendarAddOnMain.Settings.EventSettings.MaxEventNumberOfCharacters;
            }
        }

        public ImagesDataViewModel ImagesDataViewModel
        {
            get { return _ImagesDataViewModel; }
            protected set { _ImagesDataViewModel = value; }
        }

        #endregion

        public EventEditViewModel(EventMasterData eventMasterData, ImageData[] imageDataArray)
        {
            // A null eventMasterData returns at once and leaves EventMasterData and both category
            // levels null. The properties read these without checks, so a non-null value is
            // required.
            if (eventMasterData == null)
            {
                return;
            }

            EventMasterData = eventMasterData;

            // The image list is always enabled. A current image is preset only when the event
            // already has a primary image.
            _ImagesDataViewModel = new ImagesDataViewModel(imageDataArray);
            _ImagesDataViewModel.IsEnabled = true;
            if (eventMasterData.HasPrimaryImage)
            {
                _ImagesDataViewModel.SetCurrentImage(eventMasterData.PrimaryImageFilePath);
            }

            _categories = new CategoryDataViewModel(EventDefinitions.Categories.ToArray());
            // Built with the top level as its parent, so it subscribes to that level's
            // SelectionChanged and stays empty until a category is selected.
            _subCategories = new CategoryDataViewModel(_categories);

            // Set the default category selections if a new event is being created.
            if (IsNewEvent)
            {
                // Only new events take the defaults; an existing event keeps the ids it was loaded
                // with.
                if (_categories.Default != null)
                {
                    EventMasterData.Category = _categories.Default.Id;
                    // Selecting the category here fills _subCategories so its default is known.
                    _categories.Select(EventMasterData.Category);
                }
                if (_subCategories.Default != null)
                {
                    EventMasterData.SubCategory = _subCategories.Default.Id;
                }
            }

            // Select the data based on the category IDs in eventMasterData.
            int categoryId = EventMasterData.Category;
            int subCategoryId = EventMasterData.SubCategory;
            // Selecting the category sets its IsSelected, which makes it
            // _categories.SelectedCategory. The resulting SelectionChanged refills _subCategories
            // from that category's sub-categories. Only after that refill can the sub-category id
            // be selected on the next line, so these two calls must stay in this order.
            _categories.Select(categoryId);
            _subCategories.Select(subCategoryId);
            // Computed from the stored ids instead of from the selection events, because the
            // handlers are not attached yet.
            DefaultEventName = GetDefaultEventName(categoryId, subCategoryId);

            // Handlers attach only after the initial selection. Loading an existing event
            // therefore does not run subCategories_ItemsChanged, which would select the default
            // sub-category and overwrite the stored SubCategory id.
            _subCategories.ItemsChanged += subCategories_ItemsChanged;
            _categories.SelectionChanged += categories_SelectionChanged;
            // Both levels share one handler. Whichever newly selected item has a default event
            // name sets DefaultEventName, so a sub-category selected after its category overrides
            // the category's name.
            _subCategories.SelectionChanged += categories_SelectionChanged;
        }

        /// <summary>
        /// The sub-category's default event name wins over the category's, and if neither has one
        /// the result is empty. Example: a sub-category without a default under a category that has
        /// one yields the category's default.
        /// </summary>
        private string GetDefaultEventName(int category, int subCategory)
        {
            Category categoryStatic = EventDefinitions.GetCategory(subCategory);
            if (categoryStatic != null && categoryStatic.HasDefaultEventName)
            {
                return categoryStatic.DefaultEventName;
            }
            categoryStatic = EventDefinitions.GetCategory(category);
            if (categoryStatic != null && categoryStatic.HasDefaultEventName)
            {
                return categoryStatic.DefaultEventName;
            }
            return string.Empty;
        }

        private void categories_SelectionChanged(object sender, System.EventArgs e)
        {
            try
            {
                // sender is the newly selected CategoryViewModel, or null when the sub-category
                // level resets. A null sender, or an item without a default event name, leaves
                // DefaultEventName unchanged, so an earlier default can remain.
                var categoryViewModel = (sender as CategoryViewModel);
                if (categoryViewModel != null)
                {
                    if (categoryViewModel.IsSelected)
                    {
                        if (categoryViewModel.HasDefaultEventName)
                        {
                            DefaultEventName = categoryViewModel.DefaultEventName;
                        }
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (System.Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            return;
        }

        private void subCategories_ItemsChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Runs when picking a category has replaced the sub-category list. The view is
                // told to rebind the list and its validity, the default sub-category is selected,
                // and its id is stored in SubCategory, or -1 when SelectedCategory is null.
                this.OnPropertyChanged("SubCategories");
                this.OnPropertyChanged("SubCategoriesAreValid");

                _subCategories.SelectDefault();
                SubCategory = _subCategories.SelectedCategory;
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (System.Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            return;
        }

        private static CategoryViewModel CategoryToVM(CategoryDataViewModel categoryDataViewModel, int categoryId)
        {
            return categoryDataViewModel.GetCategory(categoryId);
        }

        private static int VM2Category(CategoryViewModel categoryViewModel)
        {
            if (categoryViewModel != null)
            {
                return categoryViewModel.Id;
            }
            return -1;
        }

        #region Command bindings

        public ICommand ApplyCommand
        {
            get
            {
                if (applyCommand == null)
                {
                    // Created on first access and reused afterwards, with ApplyCommandCanExecute
                    // deciding whether it is available.
                    applyCommand = new RelayCommand(ApplyCommandExecute, ApplyCommandCanExecute);
                }
                return applyCommand;
            }
        }

        private void ApplyCommandExecute(object parameter)
        {
            // The primary image path is overwritten only when an image is chosen; otherwise the
            // stored path stays as loaded.
            if (this.ImagesDataViewModel.CurrentImage != null)
            {
                EventMasterData.PrimaryImageFilePath = this.ImagesDataViewModel.CurrentImage.ImageData.FilePath;
            }

            // Truncate the white space from the head and tail.
            string name = EventName;

            // If result code is success, don't change _defaultEventName.
            var result = CommonBusinessProcess.ValidateAddOnCommonName(name);

            // Any failed validation, not only a blank name, replaces the typed text with
            // DefaultEventName. Assigning through the setter also raises EventName.
            if (false == VAResultCode.IsSuccess(result))
            {
                EventName = DefaultEventName;
            }
            else
            {
                // Trimming happens only on this branch; the default name is stored as it is.
                EventName = CommonBusinessProcess.TrimAddOnCommonName(name);
            }

            // DialogResult is set before Close, so the caller sees true once the dialog closes.
            base.DialogResult = true;
            this.Close();
        }

        private bool ApplyCommandCanExecute(object parameter)
        {
            // A name that validation reports as whitespace-only disables Apply even when a default
            // exists. Any other validation result keeps Apply enabled, and ApplyCommandExecute
            // then falls back to the default.
            bool bResult = true;

            // If name is empty AND default name is empty, then apply is disabled
            if (string.IsNullOrEmpty(EventName) && string.IsNullOrEmpty(DefaultEventName))
            {
                bResult = false;
            }

            if (bResult)
            {
                uint resultCode = CommonBusinessProcess.ValidateAddOnCommonName(EventName);
                if (VAResultCode.GetResult(resultCode) == VAResultCode.Result.VA_CALENDAR_EVENT_NAME_INCLUDE_ONLY_WITESPACE)
                {
                    bResult = false;
                }
            }

            return bResult;
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    // No CanExecute is given, so Cancel is always available. Edits were written
                    // straight into EventMasterData as they were made, and this path does not undo
                    // them.
                    cancelCommand = new RelayCommand(CancelCommandExecute);
                }
                return cancelCommand;
            }
        }

        private void CancelCommandExecute(object parametr)
        {
            base.DialogResult = false;
            this.Close();
        }

        #endregion
    }
}
