/*
 * Connects the event group view to a single EventGroupViewModel, which is kept in an observable
 * list. The constructor subscribes to property changes on the shared current data model. If a
 * model is set, CreateView resets the shared image path list and selected image index, then
 * creates, initializes and adds the view model and forwards its name-updated event. The open,
 * delete, print and register checks read the shared list of selected event master IDs, while the
 * rename and rating checks are left to the view model. Refresh, thumbnail update and thumbnail
 * removal each reload event master data into the shared data model before calling the view model,
 * and OnUninitialize undoes the subscriptions and empties the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.InternalClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup.ViewModel;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using Selnevel.VeinApp.Common.Exceptions;
using CalendarAddOnCommon = Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using CalendarAddOnProp = Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.DataModel;
using System.ComponentModel;
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup
{
    ///<summary>
    ///EventGroupViewController acts as the intermediary interface between the View and the ViewModel 
    ///corresponding to the EventGroupView Control.
    ///</summary>
    internal class EventGroupViewController : ViewControllerBase
    {
        /// <summary>
        /// Raised only by re-raising the view model's own EventNameUpdated, with the view model as
        /// sender and the original arguments unchanged.
        /// </summary>
        internal event global::System.EventHandler<global::System.EventArgs> EventNameUpdated;

        /// <summary>
        /// Reads and writes the inherited model field, and assigning the instance already held
        /// returns without doing anything.
        /// </summary>
        internal override DataModelBase Model
        {
            get
            {
                return this.model;
            }
            set
            {
                if (this.model == value)
                {
                    return;
                }
                this.model = value;
            }
        }

        #region DataBinding

        /// <summary>
        /// CreateView adds one view model per call, and only OnUninitialize empties the list.
        /// </summary>
        public ObservableCollection<EventGroupViewModel> DataViewModelList { get; private set; }

        /// <summary>
        /// Returns the first entry, or null while the list is empty, which is why the command and
        /// refresh methods check it before use.
        /// </summary>
        public EventGroupViewModel EventGroupViewModel
        {
            get
            {
                if (this.DataViewModelList.Count > 0)
                {
                    return this.DataViewModelList[0];
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public EventGroupViewController() : base()
        {
            // can't use view mode change menu in EventView
            this._canViewModeChange = false;
            // can use zoom function in EventView
            this._canZoom = true;
            // can't use view mode changing in EventView
            this._canThumbnailView = false;

            // instantiate observable collection of event group view bound property.
            DataViewModelList = new ObservableCollection<EventGroupViewModel>();

            // This subscription makes the shared data model hold a reference to this controller
            // until OnUninitialize removes the handler again.
            CalendarAddOnMain.CurrentDataModel.PropertyChanged += CurrentDataModel_PropertyChanged;
          }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            // Removes the constructor's subscription, so later "ChangeEventView" notifications no
            // longer reach this controller.
            CalendarAddOnMain.CurrentDataModel.PropertyChanged -= CurrentDataModel_PropertyChanged;

            // Each view model is uninitialized and has its name event detached before the list is
            // emptied.
            DataViewModelListClear();

            // The model is optional; when one is present, its OnPropertyChanged handler is
            // detached and the model is uninitialized.
            if (this.Model != null)
            {
                this.Model.PropertyChanged -= OnPropertyChanged;
                this.Model.Uninitialize();
            }
        }

        public override void CreateView(Window owner, CalendarController controller)
        {
            base.CreateView(owner, controller);

            // Without a model no view model is created, so EventGroupViewModel stays null and
            // every CanExecute check returns false.
            if (this.Model == null)
            {
                return;
            }

            // Clear image paths set in Database sequence
            CalendarAddOnMain.CurrentDataModel.ImagePathList = null;
            // Reset together with the image path list so that no image selection from the earlier
            // database step carries over.
            CalendarAddOnMain.CurrentDataModel.SelectedImageIndex = -1;

            // Create ViewModel
            EventGroupViewModel eventGroupViewModel = new EventGroupViewModel();
            eventGroupViewModel.Initialize();
            // DataViewModelListClear detaches this handler again when the controller is
            // uninitialized.
            eventGroupViewModel.EventNameUpdated += EventGroupViewModelEventNameUpdated;
            DataViewModelList.Add(eventGroupViewModel);
        }

        public void RefreshView()
        {
            if (this.EventGroupViewModel == null)
            {
                return;
            }

            // Reloads every event master into the shared data model before the view model rebuilds
            // from it.
            EventGroupUtil.GetEventMasterDatat();

            // While RegisterDBSequenceEvent is set, the data is still reloaded, but the view model
            // is not asked to redraw.
            if (!CalendarAddOnMain.RegisterDBSequenceEvent)
            {
                this.EventGroupViewModel.UpdateEventGroupView();
            }
        }

        public void UpdateThumbnail(EventMasterData data)
        {
            if (this.EventGroupViewModel == null)
            {
                return;
            }

            // Reloads first, so the thumbnail update and later lookups by ID see the current
            // master list.
            EventGroupUtil.GetEventMasterDatat();
            this.EventGroupViewModel.UpdateEventGroupThumbnail(data);

        }

        public void RemoveThumbnail(int eventMasterID)
        {
            if (this.EventGroupViewModel == null)
            {
                return;
            }

            EventGroupUtil.GetEventMasterDatat();
            this.EventGroupViewModel.RemoveThumbnailViewItemViewModel(eventMasterID);
        }

        public override bool CanExecuteOpen()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            // Selection is read from the shared CurrentSelectedEventMasterId list, not from the
            // view model's thumbnails.
            return HasSelectedItems();
        }

        public override void ExecuteOpen()
        {
            if (!CanExecuteOpen())
            {
                return;
            }

            this.EventGroupViewModel.ExecuteOpen();
        }

        public override bool CanExecuteRename()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            return this.EventGroupViewModel.CanExecuteRename();
        }

        public override void ExecuteRename()
        {
            if (!CanExecuteRename())
            {
                return;
            }

            this.EventGroupViewModel.ShowFoucusedThumbnailVAEditBox();
        }

        public override bool CanExecuteDelete()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            return HasSelectedItems();
        }

        public override bool ExecuteDelete()
        {
            if (!CanExecuteDelete())
            {
                return false;
            }

            // Deletion goes ahead only when the dialog returns true; false or null returns false
            // without deleting anything.
            bool? result = CalendarAddOnHelper.ShowMessageBox(CalendarAddOnProp.Resources.OperationOfDelete, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
            if (result != true)
            {
                return false;
            }

            return this.EventGroupViewModel.DeleteThumbnail();
        }

        public override bool CanExecutePrint()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            return HasSelectedItems();
        }

        public override void ExecutePrint()
        {
            this.EventGroupViewModel.ExecutePrintSelectedThumbnails();
        }

        public override bool CanExecuteSelectAll()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            // Select all is offered whenever a view model exists, whatever the current selection.
            return true;
        }

        public override bool CanExecuteContextMenuSelectAll()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            // The context-menu variant is the opposite of HasSelectedItems: with zero selected IDs
            // it returns true, and with one or more it returns false.
            return !HasSelectedItems();
        }

        public override void ExecuteSelectAll()
        {
            this.EventGroupViewModel.ExecuteSelectAll();
        }

        public override bool CanExecuteRegisterEvent()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            return HasSelectedItems();
        }

        public override void ExecuteRegisterEvent()
        {
            // CanExecuteOpen applies the same test as CanExecuteRegisterEvent: a view model exists
            // and at least one ID is selected.
            if (!CanExecuteOpen())
            {
                return;
            }

            this.EventGroupViewModel.ExecuteRegisterEvent();
        }

        public override bool CanExecuteChangeRating()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            return this.EventGroupViewModel.CanExecuteRateChange();
        }

        public override void ExecuteChangeRating(int rate)
        {
            if (!CanExecuteChangeRating())
            {
                return;
            }

            EventGroupViewModel.ChangeThumbnailRate(rate);
        }

        internal void ChangeView()
        {
            // Switches to the event view for ChangeEventViewId, formatted with the invariant
            // culture so the ID string does not depend on the locale.
            this.CalendarController.ChangeCalendarView(ViewType.EventView, CalendarAddOnMain.CurrentDataModel.ChangeEventViewId.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        internal override void UpdateInformationView()
        {
            if (this.EventGroupViewModel == null)
            {
                return;
            }

            // A null target makes the helper publish an empty information list, which clears the
            // information view.
            var selectedEventThumbnail = this.EventGroupViewModel.FindOperationTargetThumbnail();
            if (selectedEventThumbnail != null)
            {
                EventGroupDisplayInfoViewHelper.DisplayInfoView(selectedEventThumbnail);
            }
            else
            {
                EventGroupDisplayInfoViewHelper.DisplayInfoView(null);
            }
        }

        protected override void OnZoom(object param)
        {
            try
            {
                // A null param becomes an ArgumentNullException, which the general catch below
                // wraps in VAUnknownException.
                if (param == null)
                { throw new ArgumentNullException("param"); }

                Double resizeparam = 0.0;
                // If the text of param does not parse as a Double, the zoom ends quietly and
                // thumbnail sizes stay as they are.
                bool ok = Double.TryParse(param.ToString(), out resizeparam);

                if (!ok)
                { return; }

                ChangeThumbnailImageSize();
            }
            catch (VAException)
            {
                // VAException passes through unchanged; OutOfMemoryException becomes
                // VAOutOfMemoryException and any other exception becomes VAUnknownException, each
                // keeping the original as its inner exception.
                throw;
            }
            catch (OutOfMemoryException ex)
            {//give notification and close application
                Exception oEx = new VAOutOfMemoryException(ex.Message, ex);
                throw oEx;
            }
            catch (Exception ex)
            {
                Exception oEx = new VAUnknownException(ex.Message, ex);
                throw oEx;
            }
        }

        private void ChangeThumbnailImageSize()
        {
            foreach (EventGroupViewModel dataViewModel in DataViewModelList)
            {
                // The thumbnail size is set first, so the scroll position update that follows
                // works from the new size.
                dataViewModel.SetThumbnailSize();
                dataViewModel.UpdateScrollPosition(true);
            }
        }

        #region Notifications

        /// <summary>
        /// track the change of property of current data model.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                { throw new ArgumentNullException("e"); }

                // Only "ChangeEventView" is acted on; all other property names are ignored.
                switch (e.PropertyName)
                {
                    case "ChangeEventView":
                        ChangeView();
                        break;

                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {//give notification and close application
                Exception oEx = new VAOutOfMemoryException(ex.Message, ex);
                throw oEx;
            }
            catch (Exception ex)
            {
                Exception oEx = new VAUnknownException(ex.Message, ex);
                throw oEx;
            }
        }

        #endregion

        #region Private Methods

        private bool HasSelectedItems()
        {
            if (this.EventGroupViewModel == null)
            {
                return false;
            }

            // Any count above zero counts as a selection, for example one selected ID makes open,
            // delete, print and register available.
            int n = CalendarAddOnMain.CurrentDataModel.CurrentSelectedEventMasterId.Count;
            return (n > 0);
        }

        private void DataViewModelListClear()
        {
            if (DataViewModelList == null)
            {
                return;
            }

            foreach (var dataViewModel in DataViewModelList)
            {
                dataViewModel.Uninitialize();
                dataViewModel.EventNameUpdated -= EventGroupViewModelEventNameUpdated;
            }

            DataViewModelList.Clear();
        }

        private void EventGroupViewModelEventNameUpdated(object sender, EventArgs e)
        {
            // The null check avoids invoking the event when no one has subscribed.
            if (EventNameUpdated != null)
            {
                EventNameUpdated(sender, e);
            }
        }
        #endregion
    }
}
