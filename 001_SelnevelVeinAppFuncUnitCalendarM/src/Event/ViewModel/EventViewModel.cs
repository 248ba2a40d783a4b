/*
 * Keeps the thumbnail list of one calendar event in step with the event's data and the database.
 * The constructor wraps each ImageData in an ImageDataViewModel. It also subscribes to each item's
 * PropertyChanged and gives every item the same rename command. Selection and focus changes on the
 * items then go through ListBoxItemViewModel_PropertyChanged into SelectedItems, FocusedItem,
 * TargetItem and the information panel. RemoveImages and Refresh consult EventDBHelper first and
 * only then change EventMasterData and the thumbnail collection, and both pick a new cover picture
 * when the current one is gone. Every change to the thumbnail collection decides whether the gray
 * interrupt panel shows, and OnUninitialize removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel
{
    /// <summary>
    /// Event Calendar's view model class.
    /// </summary>
    public class EventViewModel : ListBoxViewModel
    {
        #region Public Field

        /// <summary>
        /// The event view's left margin
        /// </summary>
        public const double DefaultThumbnailListBoxMarginLeft = 0.0;
        /// <summary>
        /// The event view's top margin
        /// </summary>
        public const double DefaultThumbnailListBoxMarginTop = 0.0;
        /// <summary>
        /// The event view's right margin
        /// </summary>
        public const double DefaultThumbnailListBoxMarginRight = 0.0;
        /// <summary>
        /// The event view's bottom margin
        /// </summary>
        public const double DefaultThumbnailListBoxMarginBottom = 0.0;

        #endregion

        #region Private Field
        /// <summary>
        /// The selected items
        /// </summary>
        private ObservableCollection<ListBoxItemViewModel> _selectedItems;

        /// <summary>
        /// The focused item
        /// </summary>
        private ListBoxItemViewModel _focusedItem;

        /// <summary>
        /// The inner selected items
        /// </summary>
        private List<ListBoxItemViewModel> innerSelectedItems;
        #endregion

        #region Event Public Field

        /// <summary>
        /// This event is occurred when selection is changed.
        /// </summary>
        public event System.EventHandler SelectionChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the EventViewModel class.
        /// </summary>
        /// <param name="eventMasterData">The event master data.</param>
        /// <param name="imageDataArray">The image data array.</param>
        public EventViewModel(EventMasterData eventMasterData, ImageData[] imageDataArray)
        {
            // Only eventMasterData is checked here; a null imageDataArray makes Array.ForEach
            // below throw ArgumentNullException.
            if (eventMasterData == null)
            {
                throw new ArgumentNullException("eventMasterData");
            }

            // Set a data on displaying.
            CalendarAddOnMain.ApplicationCurrentDataModel.TransitHoldObject = this.GetType();

            // Runs the collection handler once by hand with a Reset while the list is still empty,
            // so the interrupt panel starts out matching an empty event: gray while the event view
            // is current, none otherwise.
            this.ThumbnailViewItemViewModels_CollectionChanged(this.ThumbnailViewItemViewModels,
                new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                    System.Collections.Specialized.NotifyCollectionChangedAction.Reset));

            // Subscribed before the thumbnails are added, so each Add below runs the handler again
            // and the first one switches the panel back to None.
            this.ThumbnailViewItemViewModels.CollectionChanged += ThumbnailViewItemViewModels_CollectionChanged;

            // EventId and EventName read through this object, so it must be set before anything
            // asks for them.
            this.EventMasterData = eventMasterData;

            this.HeaderHeight = 0.0;
            // All four default margins are zero, so the list box sits flush with its container.
            this.ThumbnailListBoxMargin = new Thickness(DefaultThumbnailListBoxMarginLeft, DefaultThumbnailListBoxMarginTop, DefaultThumbnailListBoxMarginRight, DefaultThumbnailListBoxMarginBottom);

            // Created before any item exists so that CreateImageDataViewModel can hand this same
            // command to every thumbnail; it reaches ExecuteRenameEditComplete with a tuple of the
            // item and the typed name.
            this.RenameEditCompleteCommand = new DelegateCommand<object, bool>(ExecuteRenameEditComplete);
            // Read once here and applied only to thumbnails built in this constructor; items that
            // Refresh adds later keep the TextBoxVisibility that ImageDataViewModel gives them.
            bool visibleTextBox = CalendarAddOnMain.ApplicationCurrentDataModel.ApplicationSettingDataModel.CurrentConfigurationSettings.GeneralSetting.DisplayFileName;
            Array.ForEach(imageDataArray, (ImageData imageData) =>
            {
                var no = CreateImageDataViewModel(imageData);
                // When file names are displayed the text box is Hidden, which keeps its layout
                // space; otherwise Collapsed, which takes none.
                no.TextBoxVisibility = visibleTextBox ? Visibility.Hidden : Visibility.Collapsed;
                this.ThumbnailViewItemViewModels.Add(no);
            });

            // Set through the property so SelectedItems raises its change notification; the
            // selection handler adds to and removes from this collection, so it must exist before
            // any item becomes selected.
            this.SelectedItems = new ObservableCollection<ListBoxItemViewModel>();
            this.innerSelectedItems = new List<ListBoxItemViewModel>();

            this.Initialize();
        }

        /// <summary>
        /// Create event image data view model.
        /// </summary>
        /// <param name="imageData">The image data.</param>
        /// <returns>The new image data view model.</returns>
        private ImageDataViewModel CreateImageDataViewModel(ImageData imageData)
        {
            var newImageData = new ImageDataViewModel(imageData);
            // This subscription is what feeds IsSelected and IsFocused changes into the view
            // model's selection state; OnUninitialize removes the same handler from each item.
            newImageData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ListBoxItemViewModel_PropertyChanged);
            newImageData.RenameEditCompleteCommand = this.RenameEditCompleteCommand;

            return newImageData;
        }
        #endregion

        #region public Property

        /// <summary>
        /// Gets the event master data.
        /// </summary>
        /// <value>The event master data.</value>
        internal EventMasterData EventMasterData { get; private set; }

        /// <summary>
        /// Gets the event id.
        /// </summary>
        /// <value>The event id.</value>
        public int EventId { get { return this.EventMasterData.Id; } }

        /// <summary>
        /// Gets the name of the event.
        /// </summary>
        /// <value>The name of the event.</value>
        public string EventName { get { return this.EventMasterData.Name; } }

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public ObservableCollection<ListBoxItemViewModel> SelectedItems
        {
            get
            {
                return this._selectedItems;
            }
            set
            {
                // Replaces the collection and notifies every time, with no check for the same
                // instance.
                this._selectedItems = value;
                this.OnPropertyChanged("SelectedItems");
            }
        }

        /// <summary>
        /// Gets or sets the focused item.
        /// </summary>
        /// <value>The focused item.</value>
        public ListBoxItemViewModel FocusedItem
        {
            set
            {
                // Notifies only when the reference actually changes.
                if (this._focusedItem != value)
                {
                    this._focusedItem = value;
                    this.OnPropertyChanged("FocusedItem");
                }
            }

            get
            {
                return this._focusedItem;
            }
        }

        /// <summary>
        /// Gets or sets the target item.
        /// </summary>
        /// <value>The target item.</value>
        public ListBoxItemViewModel TargetItem { get; set; }

        /// <summary>
        /// Gets or sets the inner selected items.
        /// </summary>
        /// <value>The inner selected items.</value>
        public List<ListBoxItemViewModel> InnerSelectedItems
        {
            get
            {
                return this.innerSelectedItems;
            }
            set
            {
                // Notifies only for a different list instance; UpdateInnerSelectedItems always
                // assigns a new one.
                if (this.innerSelectedItems != value)
                {
                    this.innerSelectedItems = value;
                    this.OnPropertyChanged("InnerSelectedItems");
                }
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Execute when rename edit is completed.
        /// </summary>
        /// <param name="args">The event occurred arg.</param>
        /// <returns>
        ///   <c>true</c> if success, <c>false</c> if failure
        /// </returns>
        private bool ExecuteRenameEditComplete(object args)
        {
            // Every rejected case returns false and leaves the name as it was; exceptions are
            // handled by the catches below.
            try
            {
                if (args == null)
                {
                    return false;
                }

                // The command argument must be a tuple of the ImageDataViewModel and the new name;
                // any other shape, or a null in either part, returns false.
                var relayArgs = args as Tuple<object, string>;
                if (relayArgs == null)
                {
                    return false;
                }

                var image = relayArgs.Item1 as ImageDataViewModel;
                string fileName = relayArgs.Item2;
                if (image == null || fileName == null)
                {
                    return false;
                }

                // An unchanged name returns false, so no rename and no re-sort take place.
                if (image.FileName == fileName)
                {
                    return false;
                }

                string newFileName = fileName;
                // Rename may hand back a name other than the one requested. A non-empty returned
                // name wins; an empty one keeps the requested name. Example: request X and get
                // back Y, and FileName becomes Y; request X and get back an empty string, and
                // FileName becomes X.
                bool result = image.Rename(fileName, out newFileName);
                if (!result)
                {
                    return false;
                }

                if (!String.IsNullOrEmpty(newFileName))
                {
                    image.FileName = newFileName;
                }
                else
                {
                    image.FileName = fileName;
                }

                // Sort.
                this.SortImages(CalendarAddOnMain.CurrentDataModel.CurrentSortType, CalendarAddOnMain.CurrentDataModel.CurrentSortOrder);
                // Reached only after the rename and a re-sort by the current data model's sort
                // type and order, which moves the renamed item to its new place in the list.
                return true;
            }
            catch (VAException)
            {
                // VAException passes through unchanged; out-of-memory and every other exception
                // are wrapped in the matching VA type, with the original as the inner exception.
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
        }

        #endregion

        #region Public Method
        /// <summary>
        /// Removes an images from the selected event.
        /// </summary>
        /// <param name="imageFilePathList">The image file path list.</param>
        public void RemoveImages(string[] imageFilePathList)
        {
            // A null list does nothing. An empty list changes nothing either, since no path ends
            // up in removeImagePathList.
            if (imageFilePathList == null)
            {
                return;
            }

            // Overwritten for each path that is found, so after the loop it holds the neighbour
            // chosen for the last removed item.
            ListBoxItemViewModel preTarget = null;
            // Captured before any removal, so afterwards the code can tell whether the focused
            // picture was among those removed.
            ListBoxItemViewModel currentFocus = this.FocusedItem;

            // update database first
            List<string> removeImagePathList = new List<string>();

            foreach (var imageFilePath in imageFilePathList)
            {
                // The database is updated first. Only when unregistering succeeds is the path
                // dropped from EventMasterData and from the list, so a path that fails stays in
                // all three.
                var isSuccess = EventDBHelper.UnregisterEventFile(this.EventId, imageFilePath);
                if (isSuccess)
                {
                    removeImagePathList.Add(imageFilePath);
                    // update 
                    this.EventMasterData.RemoveImage(imageFilePath);

                    // Matched by FullPath; only the first matching thumbnail is removed.
                    IEnumerable<ListBoxItemViewModel> thumbnailViewItems = this.ThumbnailViewItemViewModels.Where(item => item.FullPath == imageFilePath);
                    if (thumbnailViewItems != null && Enumerable.Count(thumbnailViewItems) > 0)
                    {
                        ListBoxItemViewModel thumbnailViewItem = thumbnailViewItems.First();
                        if (thumbnailViewItem != null)
                        {
                            // Remove the item from selected items.
                            this.SelectedItems.Remove(thumbnailViewItem);
                            // With a single item left there is no neighbour to move focus to.
                            if (this.ThumbnailViewItemViewModels.Count > 1)
                            {
                                // Get to be focused view item.
                                int index = this.ThumbnailViewItemViewModels.IndexOf(thumbnailViewItem);
                                if (index >= 0)
                                {
                                    // The neighbour is picked before Remove, so indexes still
                                    // refer to the full list. Example: for items A, B, C, removing
                                    // C (index 2, the last) picks B, and removing A picks B as the
                                    // next item.
                                    if (index == this.ThumbnailViewItemViewModels.Count - 1)
                                    {
                                        // Index of last item.
                                        preTarget = this.ThumbnailViewItemViewModels.ElementAt(index - 1);
                                    }
                                    else
                                    {
                                        // Index items at other than the last one.
                                        preTarget = this.ThumbnailViewItemViewModels.ElementAt(index + 1);
                                    }
                                }
                                else
                                {
                                    // Can't change to the focus.
                                    preTarget = null;
                                }

                            }
                            else
                            {
                                preTarget = null;
                            }

                            this.ThumbnailViewItemViewModels.Remove(thumbnailViewItem);
                        }
                    }

                }
            }

            //Clear information view if the image is removed from event
            if (currentFocus != null && removeImagePathList.Contains(currentFocus.FullPath))
            {
                // The information panel is cleared only when the focused picture was one of those
                // removed.
                DisplayFileInfoHelper.SetInformationData(null);
            }

            if (preTarget != null)
            {
                // The chosen neighbour is focused but left unselected; the item handler reacts to
                // IsFocused and updates FocusedItem and TargetItem from it.
                preTarget.IsFocused = true;
                preTarget.IsSelected = false;
            }
            else if (currentFocus != null)
            {
                // With no neighbour, only TargetItem is cleared here.
                this.TargetItem = null;
            }

            // Clear representative image by specifying an empty string.
            if (removeImagePathList.Contains(this.EventMasterData.PrimaryImageFilePath))
            {
                // UpdatePrimaryImage sends this path to the database and, on success, replaces it
                // with the path read back from it.
                this.EventMasterData.PrimaryImageFilePath = string.Empty;
                this.UpdatePrimaryImage();
            }
        }

        /// <summary>
        /// Removes an image from the selected event.
        /// </summary>
        /// <param name="imageFilePath">The image file path.</param>
        public void RemoveImage(string imageFilePath)
        {
            // Routes a single path through the list version, so the same database-first rules
            // apply.
            this.RemoveImages(new string[] { imageFilePath });
        }

        /// <summary>
        /// Refreshes the event.
        /// </summary>
        public void Refresh()
        {
            // The database list decides what the event holds. The first loop drops images the
            // database no longer has; the second adds images the database has and the event lacks.
            // Both loops match by FullPath.
            List<ImageData> trueImages = EventDBHelper.GetEventFiles(this.EventId);
            // Delete not exists images from this.EventMasterData.Images
            foreach (var imageData in this.EventMasterData.Images.ToArray())
            {
                IEnumerable<ImageData> images = trueImages.Where(item => item.FullPath == imageData.FullPath);
                if (Enumerable.Count(images) <= 0)
                {
                    // Removing from Images inside the loop works because the loop runs over a
                    // ToArray copy.
                    this.EventMasterData.Images.Remove(imageData);
                    // Remove ThumbnailViewItemViewModels
                    IEnumerable<ListBoxItemViewModel> list = this.ThumbnailViewItemViewModels.Where(item => item.FullPath == imageData.FullPath);
                    if (Enumerable.Count(list) > 0)
                    {
                        // Copied to an array first, since list is a lazy query over the collection
                        // that is being changed.
                        ListBoxItemViewModel[] remove = list.ToArray();
                        foreach (ListBoxItemViewModel delete in remove)
                        {
                            this.ThumbnailViewItemViewModels.Remove(delete);
                            // Every matching thumbnail is removed here. Each one is also cleared
                            // from TargetItem and FocusedItem so that neither keeps pointing at a
                            // thumbnail that is gone.
                            this._selectedItems.Remove(delete);
                            if (this.TargetItem == delete)
                            {
                                this.TargetItem = null;
                            }

                            if (this.FocusedItem == delete)
                            {
                                this.FocusedItem = null;
                            }
                        }
                    }
                }
            }

            // Insert db records new images to EventMasterData
            foreach (ImageData imageData in trueImages)
            {
                IEnumerable<ImageData> eventImages = this.EventMasterData.Images.Where(item => item.FullPath == imageData.FullPath);
                if (Enumerable.Count(eventImages) <= 0)
                {
                    this.EventMasterData.Images.Add(imageData);
                    // Built through CreateImageDataViewModel, so a new item is subscribed and
                    // shares the rename command like the others.
                    ImageDataViewModel newImageData = CreateImageDataViewModel(imageData);
                    // Appended at the end; the sort below moves it into place.
                    this.ThumbnailViewItemViewModels.Add(newImageData);
                }
            }

            // Sorts by the stored event settings, whereas the rename path uses the current data
            // model's sort type and order.
            this.SortImages(CalendarAddOnMain.Settings.EventSettings.SortType, CalendarAddOnMain.Settings.EventSettings.SortOrder);

            if (this.EventMasterData.HasPrimaryImage)
            {
                IEnumerable<ImageData> primaryImages = this.EventMasterData.Images.Where(item => item.FullPath == EventMasterData.PrimaryImageFilePath);
                if (Enumerable.Count(primaryImages) <= 0)
                {
                    // A cover path that no longer names one of the event's images is blanked.
                    this.EventMasterData.PrimaryImageFilePath = string.Empty;
                }
            }

            if (!this.EventMasterData.HasPrimaryImage)
            {
                // Runs whenever HasPrimaryImage is false after the check above, whether the cover
                // was just blanked or the event had none before. UpdatePrimaryImage then asks the
                // database for the cover again.
                this.UpdatePrimaryImage();
            }
        }

        /// <summary>
        /// Sorts the images.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="order">The order.</param>
        public void SortImages(SortType type, SortOrder order)
        {
            // Works on a snapshot, because the collection is cleared and refilled at the end.
            List<ListBoxItemViewModel> tempItemList = this.ThumbnailViewItemViewModels.ToList();

            List<ImageDataViewModel> removedDuplicatedList = new List<ImageDataViewModel>();
            // The foreach casts each item to ImageDataViewModel, so every thumbnail must be one;
            // any other ListBoxItemViewModel throws InvalidCastException.
            foreach (ImageDataViewModel imageDataViewModel in tempItemList)
            {
                removedDuplicatedList.Add(imageDataViewModel);
            }

            // Ordered by FileId into an array, which Array.Sort then rearranges in place with the
            // comparer below.
            ImageDataViewModel[] sortedArray = removedDuplicatedList.OrderBy(i => i.FileId).ToArray();
            Array.Sort(sortedArray, (item1, item2) =>
            {
                var obj1 = item1;
                var obj2 = item2;
                int ret = 0;

                if (obj1 == null)
                {
                    if (obj2 == null)
                    {
                        ret = 0;
                    }
                    else
                    {
                        // obj1 = null, obj2 != null.
                        ret = -1;
                    }
                }
                else
                {
                    if (obj2 == null)
                    {
                        ret = 0;
                    }
                    else if (type == SortType.TakenDate)
                    {
                        // TakenDate compares capture times and falls back to a case-insensitive
                        // ordinal name comparison when they are equal. Example: two pictures taken
                        // at the same moment named A.jpg and b.jpg come out A.jpg first.
                        ret = DateTime.Compare(obj1.TakenDateTime, obj2.TakenDateTime);
                        if (ret == 0)
                        {
                            ret = string.Compare(obj1.FileName, obj2.FileName, StringComparison.OrdinalIgnoreCase);
                        }
                    }
                    else if (type == SortType.FileName)
                    {
                        // File name only, ignoring case.
                        ret = string.Compare(obj1.FileName, obj2.FileName, StringComparison.OrdinalIgnoreCase);
                    }
                    else if (type == SortType.Extension)
                    {
                        // Extension first, then capture time, then name. Any other SortType leaves
                        // the result at 0.
                        ret = string.Compare(obj1.Extension, obj2.Extension, StringComparison.OrdinalIgnoreCase);
                        if (ret == 0)
                        {
                            ret = DateTime.Compare(obj1.TakenDateTime, obj2.TakenDateTime);
                            if (ret == 0)
                            {
                                ret = string.Compare(obj1.FileName, obj2.FileName, StringComparison.OrdinalIgnoreCase);
                            }
                        }
                    }
                }

                // If ascendant
                ret = (ret) * ((order == SortOrder.Ascendant) ? 1 : (-1));

                // Any order other than Ascendant multiplies the result by -1. For example, -1
                // becomes 1, which reverses the list, while a tie of 0 stays 0.
                return ret;
            });

            // Clear raises a Reset and each Add raises its own change, so the panel handler runs
            // for every step, and the list is empty for a moment in between.
            this.ThumbnailViewItemViewModels.Clear();
            foreach (ImageDataViewModel imageDataViewModel in sortedArray)
            {
                // Every re-added thumbnail gets ThumbnailVisibility Collapsed.
                imageDataViewModel.ThumbnailVisibility = Visibility.Collapsed;
                this.ThumbnailViewItemViewModels.Add(imageDataViewModel);
            }
        }

        /// <summary>
        /// Gets the selected images.
        /// </summary>
        /// <returns>The selected event image data.</returns>
        public IList<ImageDataViewModel> GetsSelectedImages()
        {
            IList<ImageDataViewModel> selectedEventImageList = new List<ImageDataViewModel>();
            // Returns a new list in the order items entered SelectedItems, not display order; each
            // selected item must be an ImageDataViewModel or the cast throws.
            foreach (ImageDataViewModel imageDataViewModel in this.SelectedItems)
            {
                selectedEventImageList.Add(imageDataViewModel);
            }

            return selectedEventImageList;
        }

        /// <summary>
        /// Gets the selected path list.
        /// </summary>
        /// <returns>The path list.</returns>
        public IList<string> GetsSelectedPathList()
        {
            IList<string> pathList = new List<string>();
            // Same order as SelectedItems, which is the order in which items were selected.
            foreach (ListBoxItemViewModel itemViewModel in this.SelectedItems)
            {
                pathList.Add(itemViewModel.FullPath);
            }

            return pathList;
        }

        /// <summary>
        /// Enumerates the paths of the selected items in display order.
        /// </summary>
        public IEnumerable<string> EnumSelectedPathListOrderByDisplay()
        {
            // Unlike the Gets methods, this reads IsSelected from each thumbnail in display order.
            // It is lazy, so it runs only when enumerated and sees the collection as it is at that
            // moment.
            if (this.ThumbnailViewItemViewModels == null)
            {
                yield break;
            }

            foreach (ListBoxItemViewModel itemViewModel in this.ThumbnailViewItemViewModels)
            {
                if (itemViewModel.IsSelected)
                {
                    yield return itemViewModel.FullPath;
                }
            }
        }

        /// <summary>
        /// Gets the path list.
        /// </summary>
        /// <returns>The path list.</returns>
        public IList<string> GetsPathList()
        {
            IList<string> pathList = new List<string>();
            // Every thumbnail's path in current display order, whether selected or not.
            foreach (ListBoxItemViewModel itemViewModel in this.ThumbnailViewItemViewModels)
            {
                pathList.Add(itemViewModel.FullPath);
            }

            return pathList;
        }

        /// <summary>
        /// Update the inner selected items.
        /// </summary>
        public void UpdateInnerSelectedItems()
        {
            if (this.InnerSelectedItems != null)
            {
                // Clears the old list in place before replacing it, so any holder of the previous
                // list sees it empty.
                this.InnerSelectedItems.Clear();
            }

            if (this.SelectedItems != null)
            {
                var temp = new List<ListBoxItemViewModel>();
                foreach (ListBoxItemViewModel item in this.SelectedItems)
                {
                    temp.Add(item);
                }

                // Always a fresh list, so the setter's reference check passes and
                // InnerSelectedItems notifies. If SelectedItems is null, the old list is kept, now
                // empty.
                this.InnerSelectedItems = temp;
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Updates the primary image.
        /// </summary>
        private void UpdatePrimaryImage()
        {
            // Writes the event's current cover path to the database. Only when the write succeeds
            // is the path read back and the event tree refreshed; otherwise the in-memory path
            // keeps whatever the caller set.
            bool Success = EventDBHelper.UpdateEventPrimaryImage(this.EventMasterData.Id, this.EventMasterData.PrimaryImageFilePath);
        
            if (Success) 
            {
                this.EventMasterData.PrimaryImageFilePath = EventDBHelper.GetPrimaryImageFilePath(this.EventId);
                // Update a tree.
                TreeNodeManager.UpdateEventTree();
            }
        }

        /// <summary>
        /// Happens when list box item are changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arg.</param>
        private void ListBoxItemViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    // Thrown inside the try, so the general catch below rethrows it wrapped as
                    // VAUnknownException.
                    throw new ArgumentNullException("e");
                }

                // Only ImageDataViewModel senders are handled; any other sender falls through both
                // branches untouched.
                var item = sender as ImageDataViewModel;
                if (e.PropertyName == "IsSelected")
                {
                    if (item != null)
                    {
                        if (((ThumbnailViewItemViewModel)item).IsSelected)
                        {
                            // The Contains check keeps SelectedItems free of duplicates when
                            // IsSelected is raised again for an item that is already selected.
                            if (!this.SelectedItems.Contains(item))
                            {
                                this.SelectedItems.Add(item);
                            }
                        }
                        else
                        {
                            this.SelectedItems.Remove(item);
                        }

                        // A selection change recomputes TargetItem, refreshes the information
                        // panel and raises SelectionChanged; a focus change below does the first
                        // two only.
                        this.TargetItem = this.GetTargetItem();
                        UpdateInformationView(this.TargetItem);
                        this.OnSelectionChanged();
                    }
                }
                else if (e.PropertyName == "IsFocused")
                {
                    if (item != null)
                    {
                        if (((ThumbnailViewItemViewModel) item).IsFocused)
                        {
                            // Losing focus does not clear FocusedItem; it keeps the last focused
                            // item until another one gains focus.
                            this.FocusedItem = item;
                        }

                        this.TargetItem = this.GetTargetItem();
                        UpdateInformationView(this.TargetItem);
                    }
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
        }

        /// <summary>
        /// Gets the focus item.
        /// </summary>
        /// <returns>The listBoxItemViewModel.</returns>
        private ListBoxItemViewModel GetTargetItem()
        {
            ListBoxItemViewModel tempItem = null;
            // The focused item wins only while it is also selected; otherwise the first selected
            // thumbnail in display order is used. Example: with items A, B, C, B and C selected
            // and focus on A, the result is B; with focus on C it is C; with nothing selected it
            // is null.
            if (this.FocusedItem != null && this.SelectedItems.Contains(this.FocusedItem))   
            {
                tempItem = this.FocusedItem;
            }

            if (tempItem == null)
            {
                foreach (ListBoxItemViewModel item in this.ThumbnailViewItemViewModels)
                {
                    if (((ThumbnailViewItemViewModel) item).IsSelected)
                    {
                        tempItem = item;
                        break;
                    }
                }
            }

            return tempItem;
        }
        /// <summary>
        /// A null target clears the information panel; otherwise the panel is pointed at the
        /// target's FullPath, and the cast requires a ThumbnailViewItemViewModel.
        /// </summary>
        private static void UpdateInformationView(ListBoxItemViewModel target)
        {
            if (target == null)
            {
                DisplayFileInfoHelper.SetInformationData(null);
                return;
            }
            DisplayFileInfoHelper.SetInformationData(((ThumbnailViewItemViewModel)target).FullPath);
        }
        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        protected void OnSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                // Raised with this view model as sender and empty event arguments, after
                // SelectedItems and TargetItem are already updated.
                this.SelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// When Initialize
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// When Uninitialize
        /// </summary>
        protected override void OnUninitialize()
        {
            // Detached first, so the unsubscribing below no longer drives the interrupt panel.
            this.ThumbnailViewItemViewModels.CollectionChanged -= ThumbnailViewItemViewModels_CollectionChanged;

            // The panel is reset only while TransitHoldObject, set in the constructor, still holds
            // this view model's type; a view that has replaced it keeps its own panel.
            if (CalendarAddOnMain.ApplicationCurrentDataModel.TransitHoldObject as Type == this.GetType())
            {
                CalendarAddOnMain.RequestInterruptPanel(CalendarAddOnMain.InterruptPanelType.None);
            }

            foreach (var item in this.ThumbnailViewItemViewModels)
            {
                var imageDataViewModel = item as ImageDataViewModel;
                if (imageDataViewModel != null)
                {
                    // Removes the handler added in CreateImageDataViewModel, so the items stop
                    // calling back into this view model.
                    imageDataViewModel.PropertyChanged -= ListBoxItemViewModel_PropertyChanged;
                }
            }

            base.OnUninitialize();
        }

        /// <summary>
        /// When ThumbnailViewItemViewModels.CollectionChanged
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arg.</param>
        private void ThumbnailViewItemViewModels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {

            var items = sender as ObservableCollection<ListBoxItemViewModel>;
            // Senders of any other type are ignored.
            if (items == null)
            {
                return;
            }

            // An empty list shows the gray panel only while the current view type is EventView;
            // every other case, including any non-empty list, requests None. Example: removing the
            // last picture in the event view turns the panel on, and the next Add turns it off.
            if (items.Count <= 0
                && CalendarAddOnMain.CurrentDataModel.CurrentViewTypeEx == ViewType.EventView)
            {
                CalendarAddOnMain.RequestInterruptPanel(CalendarAddOnMain.InterruptPanelType.GrayLightDarkText);
            }
            else
            {
                CalendarAddOnMain.RequestInterruptPanel(CalendarAddOnMain.InterruptPanelType.None);
            }
        }
        #endregion
    }
}
