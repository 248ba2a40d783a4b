/*
 * Calendar-print add-on entry point. After a successful base initialization it creates a static
 * usage counter tied to a counter file. It increments the counter on each successful view
 * creation, and writes it and releases it on uninitialize. It can also build a proposal project
 * from command-line options. CreateView uses Survey without a null check, so it relies on
 * Initialize having succeeded first.
 */
using System.Windows;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Helper.SurveyWrapper;

namespace Selnevel.VeinApp.FuncUnit.CalendarPrint.Main
{
    /// <summary>
    /// カレンダー印刷機能アドオンクラスです。
    /// </summary>
    public class AddOnMain : AddOnEditMainBase
    {
        /// <summary>
        /// カウンターファイル名
        /// </summary>
        private const string CounterFileName = @"CalendarPrint.srv";

        /// <summary>
        /// 情報収集
        /// </summary>
        internal static SurveyWrap Survey { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="controller"></param>
        /// <returns></returns>
        public override uint Initialize(IBaseUnitController controller)
        {
            var ret = base.Initialize(controller);

            // Survey is created only when base initialization succeeds. On failure the base result
            // is returned unchanged.
            if (VAResultCode.IsSuccess(ret))
            {
                Survey = new SurveyWrap();
                Survey.Initialize();
                Survey.InitializeCounterInfo(CounterFileName, null, 0);
            }
            return ret;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <returns></returns>
        public override uint Uninitialize()
        {
            if (Survey != null)
            {
                // The counter is written before Terminate. Setting Survey to null then makes a
                // second Uninitialize skip this block.
                Survey.WriteCounterInfo(CounterFileName);
                Survey.Terminate();
                Survey = null;
            }

            return base.Uninitialize();
        }

        public override uint CreateView(Window owner, string viewName, out System.Collections.Generic.Dictionary<AddOnViewType, object> viewDictionary)
        {
            var ret = base.CreateView(owner, viewName, out viewDictionary);
            if (VAResultCode.IsSuccess(ret))
            {
                // Counted only when the base actually created the view.
                Survey.IncrementCounterInfo(Survey.ItemNameLaunchWS03);
            }
            return ret;
        }

        public uint ExecuteCommandLine(CommandAnalyzer commandLineOption)
        {
            // Null options are checked before initialization, and each check has its own error
            // code.
            if (commandLineOption == null)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnParamError);
            }

            if (!this.IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnNotInitialized);
            }

            // The default is success, so any OptionF other than the workshop-calendar launch value
            // returns success and does nothing else.
            var ret = VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);

            if (commandLineOption.OptionF == BootModeConstants.LaunchOptionDisplayWorkshopCalendar)
            {
                string proposalPath = string.Empty;

                ret = ProposalData.CreateProposalProject(commandLineOption.Options, out proposalPath);

                // An EditView is made only for a successful result with a non-empty path. A
                // success with an empty path is returned unchanged.
                if (VAResultCode.IsSuccess(ret) && !string.IsNullOrEmpty(proposalPath))
                {
                    ret = new EditView(this).CreateProposalProject(proposalPath);
                }
            }
            return ret;
        }
    }
}
