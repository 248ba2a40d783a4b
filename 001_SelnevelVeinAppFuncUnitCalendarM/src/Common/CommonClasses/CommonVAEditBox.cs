#region Using Directives
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;

//Internal
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
#endregion

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.CommonClasses
{
    /// <summary>
    /// 共通部品とCommon化する際に不要なユーザー機能を削除
    /// </summary>
    internal class CommonVAEditBox : VAEditBox, IDisposable
    {
        #region Members

        /// <summary>
        /// Created in OnApplyTemplate and placed in the adorner layer of the view element. It hosts
        /// the edit TextBox, so the box draws above the caption instead of inside this control's
        /// own visual tree.
        /// </summary>
        private CommonVAEditBoxAdorner _adorner;
        /// <summary>
        /// The nearest CommonListBoxGroupViewer ancestor. Its clicks, wheel and resize events end
        /// an edit in progress. It stays null when there is no such ancestor, and then none of
        /// those events are watched.
        /// </summary>
        private CommonListBoxGroupViewer _groupViewer;
        /// <summary>
        /// Set when the mouse enters the caption while the parent item is already selected. A
        /// single click then starts the edit.
        /// </summary>
        private bool _canEdit;
        /// <summary>
        /// Set by a mouse-up on the caption of a selected item, so the next mouse-up starts the
        /// edit. Leaving the caption clears it together with _canEdit.
        /// </summary>
        private bool _mouseWithinScope;

        #endregion

        #region Constructors

        // Static constructor. This constructor correctly initializes the
        // type's static members and type properties.
        static CommonVAEditBox()
        {
             // Register Metadata Override
            try
            {
                FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CommonVAEditBox),
                    new FrameworkPropertyMetadata(typeof(CommonVAEditBox)));
                // The last argument is true, so this handler also runs for presses that another
                // element has already marked handled. Any press that routes through this control
                // ends a running edit. The edit box lives in the adorner layer, not under this
                // control, so presses inside it do not come through here.
                EventManager.RegisterClassHandler(typeof(CommonVAEditBox),
                    UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(OnRegisterPreviewMouseDown), true);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        // constructor
        // <remarks>
        // </remarks>
        public CommonVAEditBox()
            : base()
        {
            // default member values
            this._canEdit = false;
            this._mouseWithinScope = false;

            // Unloaded runs Dispose, which detaches every handler hooked in OnApplyTemplate. A
            // control that is loaded again gets those handlers back from OnReloaded.
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
            this.Loaded += new RoutedEventHandler(OnReloaded);

        }

        #endregion

        // attaches the template elements again when the control is loaded after Unloaded
        private void OnReloaded(object sender, RoutedEventArgs e)
        {
            if (this.textViewElement == null)
            {
                this.OnApplyTemplate();
            }
        }

        #region IDisposable Members
        // <summary>
        // dispose
        // <summary>
        // <remarks>
        // </remarks>
        public void Dispose()
        {
            // Every exception is swallowed here because this runs from Unloaded. A failure during
            // teardown must not surface while the element is being removed.
            try
            {
            #region Adorners

                if (this._adorner != null)
                {
                    // The adorner is removed from the layer of the same element it was added to in
                    // OnApplyTemplate.
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(this.textViewElement);
                    if (layer != null)
                    {
                        layer.Remove(this._adorner);
                    }

                    this._adorner.Dispose();
                    this._adorner = null;
                }

            #endregion

            #region String Value Controls

                if (this.DataContext != null)
                {
                    this.ClearValue(FrameworkElement.DataContextProperty);
                }

                if (this.textViewElement != null)
                {
                    // These removals must match the += subscriptions in OnApplyTemplate. Delegates
                    // created from the same method on the same instance compare equal, so -=
                    // removes them.
                    this.textViewElement.MouseUp -= new MouseButtonEventHandler(OnTextViewElementMouseUp);
                    this.textViewElement.MouseEnter -= new MouseEventHandler(OnTextViewElementMouseEnter);
                    this.textViewElement.MouseLeave -= new MouseEventHandler(OnTextViewElementMouseLeave);
                    this.textViewElement.ClearValue(FrameworkElement.DataContextProperty);
                    this.textViewElement = null;
                }

                if (this.textEditElement != null)
                {
                    this.textEditElement.KeyDown -= new KeyEventHandler(this.OnTextBoxKeyDown);
                    this.textEditElement.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(this.OnTextEditElementLostKeyboardFocus);
                    this.textEditElement.TextChanged -= new TextChangedEventHandler(OnTextEditElementTextChanged);
                    this.textEditElement.DataContext = null;
                    this.textEditElement = null;
                }

            #endregion

            #region Events

                // detach events
                this.UnHookGroupViewerEvent();
                this.UnHookContentControlEvents();
                this.UnHookTemplateParentResizeEvent();
                this.UnHookListViewItemEvents();

                // Removing the Loaded handler here means the width set up in OnLoaded is no longer
                // recalculated after disposal.
                this.Loaded -= new RoutedEventHandler(this.OnLoaded);

            #endregion
            }
            catch (VAException)
            {
                return;
            }
            catch (OutOfMemoryException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
        }

        #endregion

        #region Override Methods

        // calculate the edit box size based on the text
        // <remarks>
        // if we are to override the size of the edit box we use the size of the text being edited
        // </remarks>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The template may not have been applied yet, or it lacked TextViewElement. In
                // both cases there is no edit element to size.
                if (this.textEditElement == null)
                {
                    return;
                }
                // Sizes the edit box to its current text with the same font settings the box uses,
                // so the first display fits the text.
                double textWidth = MeasureWidthOfString(this.textEditElement.Text, this.textEditElement.FontSize, this.textEditElement.FlowDirection,
                    new Typeface(this.textEditElement.FontFamily, this.textEditElement.FontStyle, this.textEditElement.FontWeight, this.textEditElement.FontStretch),
                    this.textEditElement.Foreground);
                this.UpdateTextEditElementWidth(textWidth);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        #endregion

        #region Event Handling Methods

        // 選択されていない状態でのマウスダウン : OnRegisterPreviewMouseDown
        protected static void OnRegisterPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CommonVAEditBox ctrl = sender as CommonVAEditBox;
                if (ctrl == null)
                {
                    return;
                }
                // Only the instance overload can read IsEditing, so the static class handler
                // forwards to it.
                ctrl.OnRegisterPreviewMouseDown();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }
        protected void OnRegisterPreviewMouseDown()
        {
            try
            {
                // 今現在入力を行っているのであれば、編集を終了します。
                if (this.IsEditing)
                {
                    this.EndEdit();
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        #region Template Attach Method

        // OnApplyTemplate
        public override void OnApplyTemplate()
        {
            try
            {
                // Without a TextBlock named TextViewElement in the template, no edit box, adorner
                // or event hooks are created. The control then only displays and can never be
                // edited.
                TextBlock textViewElement = this.GetTemplateChild("TextViewElement") as TextBlock;
                if (textViewElement == null)
                {
                    return;
                }
                this.textViewElement = textViewElement;
                this.textViewElement.MouseUp += new MouseButtonEventHandler(OnTextViewElementMouseUp);
                this.textViewElement.MouseEnter += new MouseEventHandler(OnTextViewElementMouseEnter);
                this.textViewElement.MouseLeave += new MouseEventHandler(OnTextViewElementMouseLeave);

                // Shows the display form of Text. Subclasses may format it differently from the
                // raw value.
                this.SetTextViewElementValue(this.GetFormattedText());

                this.textEditElement = new CustomTextBox();
                this.textEditElement.MaxLength = this.MaxLength;
                this.textEditElement.VerticalContentAlignment = VerticalAlignment.Center;
                this.textEditElement.TextAlignment = TextAlignment.Center;
                this.textEditElement.Style = ResourceUtilities.TryFindResource<Style>("TextBoxStyle");
                this.textEditElement.KeyDown += new KeyEventHandler(this.OnTextBoxKeyDown);
                this.textEditElement.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.OnTextEditElementLostKeyboardFocus);
                this.textEditElement.TextChanged += new TextChangedEventHandler(OnTextEditElementTextChanged);
                // Undo stays off while the box is not in use. In WPF, turning undo off clears its
                // history, so each edit session starts with no undo steps left over from an
                // earlier one.
                this.SetTextEditElementCanUndo(false);


                // Attach the adorner
                this._adorner = new CommonVAEditBoxAdorner(this, this.textViewElement, this.textEditElement);
                // GetAdornerLayer returns null when no AdornerDecorator is above the element. The
                // adorner is then not shown, but it is still kept for Dispose.
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this.textViewElement);
                if (adornerLayer != null)
                {
                    adornerLayer.Add(this._adorner);
                }

                // The hooks come after the adorner exists because the handlers they attach can end
                // an edit, and ending an edit updates the adorner.
                this.HookTemplateParentResizeEvent();
                this.HookContentControlEvents();     // hook the content control events
                this.HookListViewItemEvents();       // hook the listview item events

                this.HookGroupViewerEvent();         // hook the group viewer events
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        #endregion		// Template Attach Method

        #region Control Event Handlers

        #region -- For TemplateElement Event --

        // mouse up event handler of TextViewElement
        // <summary>
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">mouse button event arguments</param>
        // <remarks>
        // </remarks>
        protected virtual void OnTextViewElementMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                // check if the mouse button clicked was not a right nor middle mouse button
                if (e.ChangedButton == MouseButton.Right || e.ChangedButton == MouseButton.Middle)
                {
                    return;
                }

                // we are already editing no need to check adorned elements
                if (this.IsEditing)
                {
                    return;
                }

                // This check runs before _mouseWithinScope is set below. The mouse-up that first
                // selects an item therefore does not start editing, while a later mouse-up on the
                // already selected item does.
                if (this._mouseWithinScope || this._canEdit)
                {
                    this.BeginEdit();
                }

                // if the list view item is selected then if the mouse is released within the bounds of the textview
                // then we must check if we can begin editing
                if (this.IsParentSelected)
                {
                    this._mouseWithinScope = true;
                }

            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        // mouse enter event handler of TextViewElement
        // <summary>
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">mouse event arguments</param>
        // <remarks>
        // </remarks>
        protected virtual void OnTextViewElementMouseEnter(object sender, MouseEventArgs e)
        {
            // if we just entered editing mode then we must not start editing
            if (!this.IsEditing)
            {
                // set the flag wether the mouse is within the text view element
                // handling the editing starts from here
                if (this.IsParentSelected)
                {
                    // The mouse entered while the item was selected, so the next primary click on
                    // the caption starts editing at once.
                    this._canEdit = true;
                }
            }
        }

        // mouse leave event handler of TextViewElement
        // <summary>
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">mouse event arguments</param>
        // <remarks>
        // </remarks>
        protected virtual void OnTextViewElementMouseLeave(object sender, MouseEventArgs e)
        {
            this._canEdit = false;   // reset the flag
            this._mouseWithinScope = false;
        }

        #endregion

        #region -- For Edit Event --

        // text edit element text changed
        // <summary>
        // </summary>
        // <param name="sender">event sender</param>
        // <remarks>
        // </remarks>
        protected virtual void OnTextEditElementTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                #region argument check
                if (e == null)
                {
                    return;
                }
                #endregion

                // OriginalSource is used so the text measured is the TextBox that raised the
                // event.
                TextBox textBox = e.OriginalSource as TextBox;
                if (textBox == null)
                {
                    return;
                }
                // The box is resized on every keystroke. For example, text 40 wide in a control
                // 120 wide gives 50. Text 130 wide gives 120, the control's width.
                double textWidth = CommonVAEditBox.MeasureWidthOfString(textBox.Text, textBox.FontSize, textBox.FlowDirection,
                    new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch), textBox.Foreground);
                this.UpdateTextEditElementWidth(textWidth);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        #endregion

        #region -- For Each Element Event --

        // group viewer mouse down handler
        // <summary>
        // stops editing if the mouse was clicked outside the viewer
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">mouse event arguments</param>
        // <remarks>
        // </remarks>
        protected virtual void OnGroupViewerPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!this.IsEditing)
                {
                    return;
                }

                // check if the clicked item was the editable element
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));

                // the clicked point was not within the bounds of the control
                if (hitTestResult == null)
                {
                    // get out of editing mode
                    this.EndEdit();
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (System.Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        // group viewer mouse wheel handler
        // <summary>
        // stops editing if the mouse wheel was scrolled
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">mouse wheel event arguments</param>
        // <remarks>
        // </remarks>
        protected virtual void OnGroupViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (!this.IsEditing)
                {
                    return;
                }

                // get out of editing mode
                this.EndEdit();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        // group viewer size changed handler
        // <summary>
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">size changed event arguments</param>
        // <remarks>
        // </remarks>
        protected virtual void OnGroupViewerSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try
            {
                if (!this.IsEditing)
                {
                    return;
                }

                // get out of editing mode
                this.EndEdit();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        // unloaded handler
        // <summary>
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">event arguments</param>
        // <remarks>
        // </remarks>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Dispose runs before the base handler, so this control's own handlers are detached
            // first.
            this.Dispose();

            base.OnUnloaded(sender, e);
        }

        #endregion

        #region -- For Common Event --

        // handle cancel switch message sent by BaseListViewChild
        // <summary>
        // </summary>
        // <param name="sender">sender</param>
        // <param name="e">event arguments</param>
        // <remarks>
        // </remarks>
        protected override void OnCancelSwitchEventHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // do nothing if we are not editing
                if (!this.IsEditing)
                {
                    return;
                }

                // end the edit session
                this.EndEdit();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        #endregion

        #region -- For Edit Box Event --

        // text edit lost keyboard focus handler
        // <summary>
        // handles loss of keyboard focus to prevent dereferecning of already garbage collected items
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">keyboard focus changed event arguments</param>
        // <remarks>
        // </remarks>
        public override void OnTextEditElementLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // do nothing if we are not editing
                // this case can happen when one uses key accelerators to traverse the list items
                if (!this.IsEditing)
                {
                    return;
                }

                this.EndEdit();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        // key down handler of the text box
        public override void OnTextBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Only Enter and Escape are marked handled, in the finally block so this happens even
            // when EndEdit throws. The list never sees those two keys, while every other key keeps
            // its normal routing.
            bool isHandled = false;

            try
            {
                switch (e.Key)
                {
                    case System.Windows.Input.Key.Enter:
                        this.EndEdit();
                        isHandled = true;
                        break;
                    case System.Windows.Input.Key.Escape:
                        // Escape goes through CancelEdit, which sets IsCanceled before ending the
                        // edit. OnIsEditingChanged then restores the old caption instead of
                        // renaming.
                        this.CancelEdit();
                        isHandled = true;
                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
            finally
            {
                e.Handled = isHandled;
            }
        }
        #endregion

        // on text changed handler
        // <summary>
        // </summary>
        // <param name="e">dependency property changed event arguments</param>
        // <remarks>
        // </remarks>
        protected override void OnTextChanged(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                string str = e.NewValue as string;
                if (string.IsNullOrEmpty(str))
                {
                    str = string.Empty;
                }
                // The display always comes from GetFormattedText. The normalised str above is not
                // what gets shown.
                this.SetTextViewElementValue(this.GetFormattedText());
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        #endregion

        #endregion

        #region Protected Methods

        protected virtual bool ValidateName(string inputName)
        {
            // A successful result code means the name may be saved. Any other code makes
            // OnIsEditingChanged treat the edit as canceled.
            uint result = CommonBusinessProcess.ValidateAddOnCommonName(inputName);
            return VAResultCode.IsSuccess(result);
        }

        protected override void OnIsEditingChanged(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                bool isEditing = (bool)e.NewValue;
                // Read before validation, so a failed validation can turn a commit into a cancel
                // without changing IsCanceled itself.
                bool isCanceled = IsCanceled;

                // validate name before saving.
                if (isEditing == false)
                {
                    // Validation runs on the raw box text. The rename later uses the trimmed text
                    // from GetFormattedEditedText.
                    string formattedName = this.GetTextEditElementValue();
                    if (ValidateName(formattedName) == false)
                    {
                        // validate failed.
                        isCanceled = true;
                    }
                }

                if (isEditing)
                {
                    // this block is called when edit  is started
                    this.OpenEditBox();
                }
                else
                {
                    // this block is called when edit is finished
                    this.CloseEditBox(isCanceled);
                }

            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        // begin edit
        // <summary>
        // a private method to start the edit session
        // </summary>
        // <remarks>
        // </remarks>
        protected void BeginEdit()
        {
            // Editing state lives in the view model. IsEditing changes, and OnIsEditingChanged
            // runs, only when DataContext is an IVAEditViewModel.
            SetIsEditing(true);
        }

        // cancel edit
        // <summary>
        // cancels editing
        // </summary>
        // <remarks>
        // </remarks>
        protected void CancelEdit()
        {
            // do nothing if we are not editing
            if (!this.IsEditing)
            {
                return;
            }

            // Must be set before EndEdit, because ending the edit reads IsCanceled in
            // OnIsEditingChanged.
            this.IsCanceled = true;
            this.EndEdit();
        }

        // end edit
        // <summary>
        // a private method to finish editing
        // </summary>
        // <remarks>
        // </remarks>
        protected void EndEdit()
        {
            // do nothing if we are not editing
            if (!this.IsEditing)
            {
                return;
            }

            // end the edit session
            this.SetIsEditing(false);

            // force view model to remove focus
            IVAEditViewModel viewModel = this.GetViewModel();
            if (viewModel != null && viewModel.HasFocus == true)
            {
                // WPF cannot set keyboard focus to null. Moving focus upward out of the box is how
                // it is released, and the view model's HasFocus tells whether that is needed.
                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Up);
                UIElement focusedElement = Keyboard.FocusedElement as UIElement;
                if (focusedElement != null)
                {
                    // Focus cannot (never) be set to Null explicitly.
                    focusedElement.MoveFocus(request);
                }
            }
        }

        // set is editing method
        // <summary>
        // </summary>
        // <param name="value">boolean value</param>
        // <remarks>
        // </remarks>
        protected void SetIsEditing(bool value)
        {
            // Without an IVAEditViewModel as DataContext this does nothing, and the control can
            // never enter or leave editing.
            IVAEditViewModel viewModel = this.GetViewModel();
            if (viewModel != null)
            {
                viewModel.IsEditing = value;
            }
        }

        #region -- Basic Method Of EditBox.(Begin or Cancel or End)  --

        // private method to open the edit box
        // <summary>
        // </summary>
        // <remarks>
        // </remarks>
        protected virtual void OpenEditBox()
        {
            // set to non-canceled
            this.IsCanceled = false;

            // hold the proper defualt text
            this.DefualtText = this.GetTextViewElementValue();

            // initialize the text box
            switch (this.EditModeInitializeAction)
            {
                // NewLine mode starts from an empty box. Every other mode starts from the current
                // name, fully selected, so typing replaces it.
                case EditModeInitialize.NewLine:
                    this.SetTextEditElementValue(string.Empty);
                    break;

                default:
                    this.SetTextEditElementValue(this.GetFormattedTextForRename());
                    this.DoTextBoxSelectAll();
                    break;
            }

            // Undo is turned on only after the starting text is set, so undo cannot remove the
            // starting text.
            this.SetTextEditElementCanUndo(true);
            // Showing the adorner makes its LayoutUpdated handler focus the box. The caption is
            // hidden, not collapsed, so the item's layout does not shift.
            this.UpdateAdornerVisibility(true);
            this.UpdateTextViewElementVisibility(false);
        }

        // private method to end edit box
        // <summary>
        // </summary>
        // <remarks>
        // </remarks>
        protected virtual void CloseEditBox(bool bCancel = false)
        {
            // cancel or rename the text view element
            if (bCancel)
            {
                this.CancelRename();
            }
            else
            {
                // The rename command gets the trimmed text. The caption then shows the same
                // trimmed text whether or not the command ran.
                this.ExecuteRename();
                this.SetTextViewElementValue(this.GetFormattedEditedText());
            }
            this.UpdateAdornerVisibility(false);
            this.SetTextEditElementCanUndo(false);
            this.UpdateTextViewElementVisibility(true);
        }

        // cancel rename
        protected virtual void CancelRename()
        {
            switch (this.CancelModeAction)
            {
                case CancelMode.OnlyEmptyWithPrevName:
                    // set to edited value
                    this.SetTextViewElementValue(this.GetFormattedEditedText());
                    break;
                case CancelMode.AllWithPrevName:
                default:
                    // put back default text
                    this.SetTextViewElementValue(this.DefualtText);
                    break;
            }
        }

        // execute rename
        protected virtual bool ExecuteRename()
        {
            // get the parameters
            Tuple<object, string> commandParam = this.GetRenameCommandParameter();
            ICommand renameEditCompleteCommand = this.GetRenameEditCompleteCommand();

            #region Validate

            // Without a command or a parameter nothing runs and false is returned. CloseEditBox
            // still shows the edited text.
            if (renameEditCompleteCommand == null || commandParam == null)
            {
                return false;
            }

            #endregion

            // execute the rename command
            renameEditCompleteCommand.Execute(commandParam);

            return true;
        }

        // default rename command parameter
        protected virtual Tuple<object, string> GetRenameCommandParameter()
        {
            // The view model goes first and the trimmed name second. A command bound here must
            // accept this pair.
            Tuple<object, string> param = new Tuple<object, string>(this.GetViewModel(), this.GetFormattedEditedText());
            return param;
        }

        // get the formatted text to display when the text is not being edited
        // <remarks>
        // this can pertain to a unit of measure being appended at the end of the text or something that makes
        // the displayed text look different from being edited. Override this function if there is any need for this.
        // </remarks>
        protected virtual string GetFormattedText()
        {
            return this.Text;
        }

        // text to use when in rename mode
        // <summary>
        // </summary>
        protected virtual string GetFormattedTextForRename()
        {
            return this.Text;
        }

        // get the formatted text after being edited
        protected virtual string GetFormattedEditedText()
        {
            string val = this.GetTextEditElementValue();
            string trimmedVal = CommonBusinessProcess.TrimAddOnCommonName(val);
            return trimmedVal;
        }
        #endregion

        #region -- Adovornment Method Of EditBox --

        // hook the group viewer's events
        // <summary>
        // </summary>
        // <remarks>
        // </remarks>
        protected void HookGroupViewerEvent()
        {
            // Searches only the ancestors, so the control must already be in the tree. That is why
            // this runs from OnApplyTemplate.
            this._groupViewer = ElementTreeUtilities.FindAncestor<CommonListBoxGroupViewer>(this);

            if (this._groupViewer != null)
            {
                this._groupViewer.PreviewMouseDown += new MouseButtonEventHandler(this.OnGroupViewerPreviewMouseDown);
                this._groupViewer.PreviewMouseWheel += new MouseWheelEventHandler(this.OnGroupViewerPreviewMouseWheel);
                this._groupViewer.SizeChanged += new SizeChangedEventHandler(this.OnGroupViewerSizeChanged);
            }
        }

        // unhook group viewer events
        // <summary>
        // </summary>
        // <remarks>
        // call this function prior to changing the template
        // </remarks>
        protected void UnHookGroupViewerEvent()
        {
            if (this._groupViewer != null)
            {
                this._groupViewer.PreviewMouseDown -= new MouseButtonEventHandler(this.OnGroupViewerPreviewMouseDown);
                this._groupViewer.PreviewMouseWheel -= new MouseWheelEventHandler(this.OnGroupViewerPreviewMouseWheel);
                this._groupViewer.SizeChanged -= new SizeChangedEventHandler(this.OnGroupViewerSizeChanged);
                // Cleared so a second call from Dispose does not detach again.
                this._groupViewer = null;
            }
        }

        #endregion

        #region -- Common TextBox Method Of EditBox --

        // update the size of the inner control
        // <summary>
        // </summary>
        // <param name="textWidth">Width of the text</param>
        // <remarks>
        // </remarks>
        protected void UpdateTextEditElementWidth(double textWidth)
        {

            #region Argument Check

            if (this.textEditElement == null || this.textViewElement == null)
            {
                return;
            }

            #endregion

            double newWidth = textWidth;

            // if the calculated width is lager than the Actual value for the width of the control,
            // it is changed to the actual width of regulation.
            newWidth += 10;

            if (this.ActualWidth < newWidth)
            {
                newWidth = this.ActualWidth;
            }

            if (newWidth <= 10)
                newWidth = 10;

            textEditElement.Width = newWidth;
        }

        // measure the width of a string based on font family, size and text properties
        // <summary>
        // </summary>
        // <param name="text">the text to measure</param>
        // <param name="fontSize">font size to use</param>
        // <param name="flowDirection">flow direction to use</param>
        // <param name="typeFace">type face to use</param>
        // <remarks>
        // this function simulates the text to be able to measure its entire size
        // </remarks>
        protected static double MeasureWidthOfString(string text, double fontSize, FlowDirection flowDirection, Typeface typeFace, Brush brush)
        {
            FormattedText formattedText = new FormattedText(
                text,
                System.Threading.Thread.CurrentThread.CurrentUICulture,
                flowDirection,
                typeFace,
                fontSize,
                brush);

            return formattedText.WidthIncludingTrailingWhitespace;
        }

        // set the value of the text view element
        // <summary>
        // </summary>
        // <param name="value">the value to set</param>
        // <remarks>
        //  ignores the set when the edit elemenent is inactive
        // </remarks>
        protected void SetTextViewElementValue(string value)
        {
            if (this.textViewElement != null)
            {
                this.textViewElement.Text = value;
            }
        }

        // get the value of the text view element
        // <summary>
        // </summary>
        // <returns></returns>
        // <remarks>
        // </remarks>
        protected string GetTextViewElementValue()
        {
            if (this.textViewElement == null)
            {
                return string.Empty;
            }
            return this.textViewElement.Text;
        }

        // set the value of the text edit element
        // <summary>
        // </summary>
        // <param name="value">the value to set</param>
        // <remarks>
        // </remarks>
        protected void SetTextEditElementValue(string value)
        {
            if (this.textEditElement != null)
            {
                this.textEditElement.Text = value;
            }
        }

        // get the value of the text edit element
        // <summary>
        // </summary>
        // <returns></returns>
        // <remarks>
        // </remarks>
        protected string GetTextEditElementValue()
        {
            if (this.textEditElement == null)
            {
                return string.Empty;
            }
            return this.textEditElement.Text;
        }

        // set the can undo setting of the text editing
        protected void SetTextEditElementCanUndo(bool bCanUndo)
        {
            if (this.textEditElement != null)
            {
                this.textEditElement.IsUndoEnabled = bCanUndo;
            }
        }
        #endregion

        #region -- General Method Of EditBox --

        // update the visibiliy of the adorner
        // <summary>
        // </summary>
        // <param name="bVisible">visibility</param>
        // <remarks>
        // </remarks>
        protected void UpdateAdornerVisibility(bool bVisible)
        {
            if (this._adorner != null)
            {
                this._adorner.UpdateVisibilty(bVisible);
            }
        }

        // update the visibiliy of the text view element
        // <summary>
        // </summary>
        // <param name="bVisible">visibility</param>
        // <remarks>
        // </remarks>
        protected void UpdateTextViewElementVisibility(bool bVisible)
        {
            if (this.textViewElement == null)
            {
                return;
            }

            if (bVisible)
            {
                this.textViewElement.Visibility = Visibility.Visible;
            }
            else
            {
                this.textViewElement.Visibility = Visibility.Hidden;
            }
        }

        // get the IEditCommandViewModel
        // <summary>
        // </summary>
        // <returns></returns>
        // <remarks>
        // </remarks>
        protected IVAEditViewModel GetViewModel()
        {
            IVAEditViewModel viewModel = this.DataContext as IVAEditViewModel;
            return viewModel;
        }

        // get the flag if the parent container is selected
        protected virtual bool IsParentSelected
        {
            get
            {
                // Without a list item container, the item is never considered selected, and a
                // click cannot start an edit.
                if (this.targetListViewItem == null)
                {
                    return false;
                }

                return this.targetListViewItem.IsSelected;
            }
        }

        // get the flag if the parent container is focused
        protected virtual bool IsParentFocused
        {
            get
            {
                if (this.targetListViewItem == null)
                {
                    return false;
                }

                return this.targetListViewItem.IsFocused;
            }
        }

        /// <summary>
        /// Gets or sets the maximum length of user input.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return (int)base.GetValue(MaxLengthProperty);
            }
            set
            {
                // Default 0, which a TextBox reads as no limit.
                base.SetValue(MaxLengthProperty, value);
            }
        }

        // MaxLength property
        // <summary>
        // </summary>
        //<remarks>
        // </remarks>
        // 
        // Modify max length of otomize assay "Name" edit box.
        public static readonly DependencyProperty MaxLengthProperty =
                     DependencyProperty.Register("MaxLength",
                         typeof(int), typeof(CommonVAEditBox),
                         new PropertyMetadata(OnMaxLengthPropertyChanged));

        // call ViewModel method if MaxLength property changed.
        private static void OnMaxLengthPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CommonVAEditBox textBox = sender as CommonVAEditBox;
            if (textBox == null)
            {
                return;
            }

            textBox.OnMaxLengthChanged(e);
        }

        /// <summary>
        /// Called when the MaxLength property changed.
        /// </summary>
        /// <param name="e">Event argument.</param>
        protected virtual void OnMaxLengthChanged(DependencyPropertyChangedEventArgs e)
        {
            int newValue = (int)e.NewValue;

            // The box is created in OnApplyTemplate, which copies the current limit. Later
            // changes reach an existing edit element here.
            if (this.textEditElement != null)
            {
                this.textEditElement.MaxLength = newValue;
            }
        }

        #endregion

        #endregion		// Protected Methods
    }

    // This is an adorner implementation to control the display of the inner elements
    // <summary>
    // </summary>
    // <remarks>
    // </remarks>
    internal class CommonVAEditBoxAdorner : Adorner, IDisposable
    {
        #region Members

        private VisualCollection _visualChildren;
        private TextBox _editBox;
        private bool _isVisible;
        /// <summary>
        /// The box is centered against this element's DesiredSize in ArrangeOverride. It is set
        /// only by the three-argument constructor.
        /// </summary>
        private FrameworkElement _adornedParent;
        #endregion

        #region Constructors

        #region - Creation -

        // initial constructor
        // <summary>
        // </summary>
        // <param name="adornedElement">the displayed adorned element</param>
        // <param name="adorningElement">the hidden adorning element</param>
        public CommonVAEditBoxAdorner(UIElement adornedElement, UIElement adorningElement)
            : base(adornedElement)
        {
            this._visualChildren = new VisualCollection(this);
            this._editBox = adorningElement as TextBox;

            // When the adorning element is not a TextBox, the adorner has no children and draws
            // nothing. The TextBox in this file always satisfies this.
            if (this._editBox == null)
            {
                return;
            }

            this.CreateEditBox();
        }

        public CommonVAEditBoxAdorner(FrameworkElement adornedParent, UIElement adornedElement, UIElement adorningElement)
            : this(adornedElement, adorningElement)
        {
            this._adornedParent = adornedParent;
        }
        #endregion

        #endregion

        #region Public Methods
        public void UpdateVisibilty(bool isVisibleFlag)
        {
            // set the visibility member
            this._isVisible = isVisibleFlag;
            // update the adorner to reflect the changes in the UI
            this.InvalidateMeasure();
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (this._editBox != null)
            {
                this._editBox.LayoutUpdated -= new EventHandler(this.OnTextBoxLayoutUpdated);
                this._editBox.ContextMenuOpening -= new ContextMenuEventHandler(this.OnTextBoxContextMenuOpening);
            }

            #region Adorned Element

            if (this._adornedParent != null)
            {
                this._adornedParent = null;
            }

            #endregion

            if (this._visualChildren != null)
            {
                // Clearing the collection releases the box as this adorner's visual child, so the
                // box can be given another parent.
                this._visualChildren.Clear();
            }
        }

        #endregion

        #region Private Methods

        // start monitoring the edit box
        // <remarks>
        // </remarks>
        private void CreateEditBox()
        {
            // Adding the box makes this adorner its visual parent. A visual can have only one
            // parent, so the box must not already be in another tree.
            this._visualChildren.Add(this._editBox);
            this._editBox.LayoutUpdated += new EventHandler(this.OnTextBoxLayoutUpdated);
            this._editBox.ContextMenuOpening += new ContextMenuEventHandler(this.OnTextBoxContextMenuOpening);
            // Removing the menu, together with the handler above, blocks right-click menus in the
            // box.
            this._editBox.ContextMenu = null;
        }
        #endregion

        #region Event Handlers

        // on text box layout updated hook
        // <summary>
        // </summary>
        // <param name="sender">event sender</param>
        // <param name="e">event arguments</param>
        // <remarks>
        // This function hook the event in order to directly give focus to EditBox when EditBox is driven.
        // </remarks>
        private void OnTextBoxLayoutUpdated(object sender, EventArgs e)
        {
            try{
                    // LayoutUpdated fires after every layout pass anywhere, so this returns at
                    // once when the box is hidden.
                    if(this._isVisible==false){
                        
                            return;
                    }
                // give focus to the child
                this._editBox.Focus();
            }catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// TextBox内での右クリックを禁止する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextBoxContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                // IsEnabled follows visibility in MeasureOverride, so the menu is blocked only
                // while the box is shown.
                if (this._editBox.IsEnabled == true)
                {
                    e.Handled = true;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        #endregion

        #region Overridden Methods

        // measure the elements once again
        // <summary>
        // instead of returning the actual size of the adorned element, we return the desired size of the
        // edit box when visible.
        // </summary>
        // <param name="constraint">size constraint</param>
        // <returns></returns>
        // <remarks>
        // </remarks>
        protected override Size MeasureOverride(Size constraint)
        {
            Size desiredSize = new Size(0, 0);

            try
            {
                // A hidden box is disabled, so it cannot take focus or keystrokes while arranged
                // to zero size.
                this._editBox.IsEnabled = this._isVisible;

                if (this._isVisible == true)
                {
                    // request a size given the constriants
                    this.AdornedElement.Measure(constraint);
                    this._editBox.Measure(constraint);

                    // Width comes from the explicit Width set in UpdateTextEditElementWidth.
                    // Height comes from the measured DesiredSize because no Height is set.
                    Size boxSize = new Size(this._editBox.Width, this._editBox.Height);
                    desiredSize = new Size(boxSize.Width, this._editBox.DesiredSize.Height);
                }
            }
            catch (VAException)
            {
            }
            catch (OutOfMemoryException)
            {
            }
            catch (Exception)
            {
            }

            // A hidden box, or any failure during measure, reports 0 by 0.
            return desiredSize;
        }

        // arranges the edit box centered horizontally over the adorned parent when visible,
        // and collapses it to an empty rectangle otherwise.
        // <summary>
        // </summary>
        // <param name="finalSize">given size</param>
        // <returns></returns>
        // <remarks>
        // </remarks>
        protected override Size ArrangeOverride(Size finalSize)
        {
            try
            {
                if (this._isVisible)
                {
                    //	객체 크기를 재조정한다.
                    Size adornedParentSize = this._adornedParent.DesiredSize;
                    Size desiredSize = new Size(adornedParentSize.Width, this._adornedParent.DesiredSize.Height);
                    Size boxSize = new Size(this._editBox.Width, this._editBox.Height);

                    // Centers the box on the parent. For example, a parent 100 wide and a box 60
                    // wide give an x offset of 20. The box is left-aligned, the rect width comes
                    // from finalSize, and the TextBox keeps its explicit Width.
                    double xcenter = desiredSize.Width - boxSize.Width;
                    xcenter /= 2;

                    Rect rect = new Rect(xcenter, 0, finalSize.Width, finalSize.Height);
                    this._editBox.Arrange(rect);
                }
                else
                {
                    if (this._editBox != null)
                    {
                        // A zero rect keeps a hidden box from taking space or being hit-tested at
                        // its old position.
                        this._editBox.Arrange(new Rect(0, 0, 0, 0));
                    }
                }
            }
            catch (VAException)
            {
            }
            catch (OutOfMemoryException)
            {
            }
            catch (Exception)
            {
            }

            return finalSize;
        }

        /// <summary>
        /// Adorners render only the children they report here and through GetVisualChild. Both must
        /// read the same collection.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                if (this._visualChildren == null)
                {
                    return 0;
                }
                return this._visualChildren.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (this._visualChildren == null)
            {
                return null;
            }

            return this._visualChildren[index];
        }
        #endregion
    }
}
