/*
 * Code-behind for a calendar-group day cell. It exposes a bool Focused dependency property and
 * passes the rendered size of a thumbnail Image to the cell's view model. When the control
 * unloads, it releases its content, resources and data context. Both event handlers use the same
 * exception wrapping: a VAException passes through unchanged, an OutOfMemoryException becomes
 * VAOutOfMemoryException, and anything else becomes VAUnknownException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.Exceptions;


namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// Calendar Group Day View.
    /// </summary>
    public partial class CalendarGroupDayView : UserControl
    {
        /// <summary>
        /// Focusedプロパティ.
        /// </summary>
        public static readonly DependencyProperty FocusedProperty = DependencyProperty.Register(
            "Focused",
            typeof(bool),
            typeof(CalendarGroupDayView));

        /// <summary>
        /// Constructor.
        /// </summary>
        public CalendarGroupDayView()
        {
            InitializeComponent();
            // ReleaseObjects removes this subscription again, so a later unload of the same
            // instance does not run the release a second time.
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// OnUnLoaded.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ReleaseObjects();
            }
            catch (VAException)
            {
                // Exceptions that are already VAException pass through as they are, so they are
                // not wrapped twice.
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                // Any other failure from ReleaseObjects is rewrapped, keeping its message and the
                // original as the inner exception.
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// リソースを開放する.
        /// </summary>
        protected void ReleaseObjects()
        {
            Unloaded -= OnUnloaded;

            if (_content != null)
            {
                // The selector is read before the property is cleared, so Clear can still be
                // called on it once it is detached; the as cast leaves tmp null for any other
                // selector type, and Clear is then skipped.
                DayLayoutTemplateSelector tmp = _content.ContentTemplateSelector as DayLayoutTemplateSelector;
                _content.ContentTemplateSelector = null;
                if (tmp != null)
                {
                    tmp.Clear();
                }
                _content.ContentTemplate = null;
                _content.DataContext = null;
                _content = null;
            }

            if (Resources != null)
            {
                Resources.MergedDictionaries.Clear();
                Resources.Clear();
                Resources = null;
            }

            if (DataContext != null)
            {
                DataContext = null;
            }
        }

        /// <summary>
        /// フォーカスの有無を示す値を取得する.
        /// </summary>
        public bool Focused
        {
            // FocusedProperty was registered without metadata, so this reads false until something
            // sets it.
            get { return (bool)GetValue(FocusedProperty); }
            set { SetValue(FocusedProperty, value); }
        }

        /// <summary>
        /// SizeChangedハンドラ.
        /// </summary>
        /// <param name="sender">イベント発行元.</param>
        /// <param name="e">イベントデータ.</param>
        private void OnThumbnailImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    // Neither this nor the ArgumentException below is a VAException, so the last
                    // catch rewraps both as VAUnknownException.
                    throw new ArgumentNullException("e");
                }

                Image element = sender as Image;
                if (element == null)
                {
                    throw new ArgumentException("sender");
                }

                CalendarGroupDayViewModel vm = element.DataContext as CalendarGroupDayViewModel;
                if (vm == null)
                {
                    // An image whose data context is not this view model type is ignored without
                    // an error.
                    return;
                }

                // Copies the rendered width and height, e.g. an image laid out at 96 by 72 stores
                // Size(96, 72) in ThumbnailImageActualSize.
                vm.ThumbnailImageActualSize = new Size(e.NewSize.Width, e.NewSize.Height);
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
    }
}
