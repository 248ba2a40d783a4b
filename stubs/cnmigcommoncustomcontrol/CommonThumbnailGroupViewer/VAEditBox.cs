// Stand-in for the host application: the in-place name editor of a thumbnail. Its template shows the
// name in a text block; the add-on's subclass opens a text box over it while IsEditing is set. The
// rename command is the RenameEditCompleteCommand of the thumbnail's view model.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    public class VAEditBox : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(VAEditBox),
                new PropertyMetadata((s, e) => ((VAEditBox)s).OnTextChanged(e)));

        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(VAEditBox),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (s, e) => ((VAEditBox)s).OnIsEditingChanged(e)));

        protected TextBox textEditElement;

        protected TextBlock textViewElement;

        protected ListViewItem targetListViewItem;

        private ContentControl contentControl;

        private FrameworkElement templateParent;

        public VAEditBox()
        {
            this.Loaded += (s, e) => this.OnLoaded(s, e);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public bool IsCanceled { get; set; }

        public string DefualtText { get; set; }

        public CancelMode CancelModeAction { get; set; }

        public EditModeInitialize EditModeInitializeAction { get; set; }

        public virtual void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
        }

        public virtual void OnTextEditElementLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnTextChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnIsEditingChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>A click outside the edit (on the owning content or list item) ends it.</summary>
        protected virtual void OnCancelSwitchEventHandler(object sender, RoutedEventArgs e)
        {
        }

        protected ICommand GetRenameEditCompleteCommand()
        {
            var viewModel = this.DataContext as ListBoxItemViewModel;
            return viewModel == null ? null : viewModel.RenameEditCompleteCommand;
        }

        protected void DoTextBoxSelectAll()
        {
            if (this.textEditElement != null)
            {
                this.textEditElement.SelectAll();
            }
        }

        protected void HookContentControlEvents()
        {
            this.contentControl = FindAncestor<ContentControl>(this);
            if (this.contentControl != null)
            {
                this.contentControl.PreviewMouseDown += this.OnCancelSwitch;
            }
        }

        protected void UnHookContentControlEvents()
        {
            if (this.contentControl != null)
            {
                this.contentControl.PreviewMouseDown -= this.OnCancelSwitch;
                this.contentControl = null;
            }
        }

        protected void HookListViewItemEvents()
        {
            this.targetListViewItem = FindAncestor<ListViewItem>(this);
            if (this.targetListViewItem != null)
            {
                this.targetListViewItem.Unselected += this.OnCancelSwitch;
            }
        }

        protected void UnHookListViewItemEvents()
        {
            if (this.targetListViewItem != null)
            {
                this.targetListViewItem.Unselected -= this.OnCancelSwitch;
                this.targetListViewItem = null;
            }
        }

        protected void HookTemplateParentResizeEvent()
        {
            this.templateParent = this.TemplatedParent as FrameworkElement;
            if (this.templateParent != null)
            {
                this.templateParent.SizeChanged += this.OnCancelSwitch;
            }
        }

        protected void UnHookTemplateParentResizeEvent()
        {
            if (this.templateParent != null)
            {
                this.templateParent.SizeChanged -= this.OnCancelSwitch;
                this.templateParent = null;
            }
        }

        private void OnCancelSwitch(object sender, RoutedEventArgs e)
        {
            this.OnCancelSwitchEventHandler(sender, e);
        }

        private static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }
    }
}
