// Stand-in for the host application: a text block that turns into a text box for editing. A click
// on the selected block starts the edit; Enter or focus loss commits it through TextEditEndCommand,
// Escape cancels it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selnevel.VeinApp.Helper
{
    public class VAEditableTextBlock : ContentControl
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(VAEditableTextBlock), new PropertyMetadata(OnTextChanged));

        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(VAEditableTextBlock),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsEditingChanged));

        public static readonly DependencyProperty TextEditEndCommandProperty =
            DependencyProperty.Register("TextEditEndCommand", typeof(ICommand), typeof(VAEditableTextBlock));

        private readonly TextBlock textBlock = new TextBlock();

        private TextBox editBox;

        public VAEditableTextBlock()
        {
            this.textBlock.MouseUp += (s, e) => this.OnContentControlMouseUp(s, e);
            this.Content = this.textBlock;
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

        public ICommand TextEditEndCommand
        {
            get { return (ICommand)GetValue(TextEditEndCommandProperty); }
            set { SetValue(TextEditEndCommandProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return this.textBlock.TextAlignment; }
            set { this.textBlock.TextAlignment = value; }
        }

        public virtual string EditText
        {
            get { return this.Text ?? string.Empty; }
        }

        public void CommitEdit()
        {
            if (this.editBox != null)
            {
                this.RaiseTextEditEndCommand(this.editBox.Text);
            }

            this.IsEditing = false;
        }

        protected virtual void RaiseTextEditEndCommand(object param)
        {
            if (this.TextEditEndCommand != null && this.TextEditEndCommand.CanExecute(param))
            {
                this.TextEditEndCommand.Execute(param);
            }
        }

        protected virtual void InitializeEditBox(TextBox editBox)
        {
        }

        protected virtual void UninitializeEditBox(TextBox editBox)
        {
        }

        protected virtual void OnContentControlMouseUp(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnEditBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.CommitEdit();
            }
            else if (e.Key == Key.Escape)
            {
                this.IsEditing = false;
            }
        }

        protected virtual void OnEditBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.IsEditing)
            {
                this.CommitEdit();
            }
        }

        protected virtual void OnScrollViewerPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        protected virtual void OnScrollViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var owner = (VAEditableTextBlock)sender;
            owner.textBlock.Text = owner.Text;
        }

        private static void OnIsEditingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var owner = (VAEditableTextBlock)sender;
            if (owner.IsEditing)
            {
                owner.editBox = new TextBox { Text = owner.EditText };
                owner.editBox.KeyDown += owner.OnEditBoxKeyDown;
                owner.editBox.LostKeyboardFocus += owner.OnEditBoxLostKeyboardFocus;
                owner.InitializeEditBox(owner.editBox);
                owner.Content = owner.editBox;
                owner.editBox.Focus();
                owner.editBox.SelectAll();
            }
            else if (owner.editBox != null)
            {
                TextBox editBox = owner.editBox;
                owner.editBox = null;
                editBox.KeyDown -= owner.OnEditBoxKeyDown;
                editBox.LostKeyboardFocus -= owner.OnEditBoxLostKeyboardFocus;
                owner.UninitializeEditBox(editBox);
                owner.Content = owner.textBlock;
            }
        }
    }
}
