using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// Template selector for driving different control layouts.
    /// </summary>
    public class DayLayoutTemplateSelector : DataTemplateSelector
    {
        #region Private fields.

        // Container retained between calls to Select().
        private DependencyObject _container;

        #endregion

        #region Constructor and Finalizer.

        /// <summary>
        /// Initializes a new instance of the <see cref="DayLayoutTemplateSelector"/> class.
        /// </summary>
        public DayLayoutTemplateSelector()
        {
            this._container = null;
        }

        /// <summary>
        /// Finalize.
        /// </summary>
        ~DayLayoutTemplateSelector()
        {
            this.Clear();
        }

        #endregion

        #region Public methods.

        /// <summary>
        /// Drops the retained container so the selector no longer holds a reference to the last
        /// element it served.
        /// </summary>
        public void Clear()
        {
            if (this._container != null) {
                this._container = null;
            }
        }

        #endregion

        #region Public method SelectTemplate in DataTemplateSelector.

        /// <summary>
        /// The overriden method of DataTemplateSelector selectes template with a given item and container.
        /// </summary>
        /// <param name="item">
        /// The item to select template for.
        /// </param>
        /// <param name="container">
        /// The object that the containing control belongs to.
        /// </param>
        /// <returns>
        /// The selected data template.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Clear the container.
            this.Clear();

            // Set new container to selector.
            this._container = container;

            // Check passed params.
            CalendarGroupDayViewModel viewModel = (CalendarGroupDayViewModel)item;
            FrameworkElement element = this._container as FrameworkElement;
            // The cast of item throws rather than returning null for a
            // non-CalendarGroupDayViewModel, so only a null item or a container that is not a
            // FrameworkElement reaches this early return.
            if (viewModel == null || element == null) {
                return null;
            }

            // Select the data tamplate.
            if (viewModel.IsDummyData) {
                // FindResource searches the container's resource chain and throws when the key is
                // missing, so all three keys must be defined where the day cells live.
                return element.FindResource("CalendarDayDummyImage") as DataTemplate;    // Dummy.
            } else if (viewModel.ImageNumber == 0) {
                return element.FindResource("CalendarDayNoImage") as DataTemplate;       // No image.
            }
           
            // Any day that is neither a placeholder nor has an ImageNumber of zero falls through
            // to this template.
            return element.FindResource("CalendarDayHasImage") as DataTemplate;          // Has image.
        }

        /// <summary>
        /// Selects data tamplate for item in container.
        /// </summary>
        /// <param name="item">
        /// The data tamplate for this item.
        /// </param>
        /// <returns>
        /// The selected data template element.
        /// </returns>
        public DataTemplate SelectTemplate(object item)
        {
            // Reuses the container stored by the last two-argument call, so this overload returns
            // null until one of those calls has run or after Clear().
            return this.SelectTemplate(item, this._container);
        }

        #endregion
    }
}
