/*
 * Code-behind for the calendar list view, whose only code is the constructor that builds the
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.Exceptions;
using Common = Selnevel.VeinApp.Common;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;




namespace Selnevel.VeinApp.FuncUnit.Calendar.Main
{
    /// <summary>
    /// 画面名：カレンダ一覧画面
    ///
    /// クラス概要：
    ///   カレンダ一覧のＸＡＭＬのcs
    ///
    /// </summary>
    public partial class CalendarControlView : UserControl
    {
        //--------------------------- Constructor and Destructor ----------------------

        /// <summary>
        /// constructor
        /// </summary>
        public CalendarControlView()
        {
            // Loads the markup, so the named elements exist only after this call.
            InitializeComponent();
        }
    }
}
