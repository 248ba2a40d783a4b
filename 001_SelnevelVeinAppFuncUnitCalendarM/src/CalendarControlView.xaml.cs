using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Functionality.Error;
using Selnevel.VeinApp.Functionality.Log;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Language;
using Common = Selnevel.VeinApp.Common;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.Common.Defines.UICommonCustomControl;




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
            // InitializeComponent builds the Grid and the ZoomSlider from the XAML, so neither
            // exists for code in this class until this call returns.
            InitializeComponent();
        }
    }
}
