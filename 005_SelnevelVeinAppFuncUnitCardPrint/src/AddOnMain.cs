/*
 * Hooks a card-print add-on into the host's lifecycle and keeps a usage counter alongside it.
 * Initialize runs the base setup first and only then creates the counter wrapper and loads its
 * counts from CardPrint.srv. Uninitialize writes the counts back to that same file and releases
 * the wrapper before handing off to the base. Each successful view creation bumps the launch
 * counter, so Survey must already exist by then. ExecuteCommandLine builds a proposal project from
 * command-line options and opens it in an edit view.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.SurveyWrapper;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// AddOnMainBaseの派生クラス
    /// </summary>
    public class AddOnMain : AddOnEditMainBase
    {
        /// <summary>
        /// カウンター用ファイル名
        /// </summary>
        private const string CounterFileName = "CardPrint.srv";
        /// <summary>
        /// カウンター用
        /// </summary>
        internal static SurveyWrap Survey { get; set; }
        /// <summary>
        /// AddOnの初期化を行います。
        /// </summary>
        /// <param name="controller">BaseUnitController</param>
        /// <returns>成功ならTrue</returns>
        public override uint Initialize(Common.AddOn.IBaseUnitController controller)
        {
            // The counter is set up only when base initialization succeeds, so a failed Initialize
            // leaves Survey unset and returns the base error code unchanged.
            uint result = base.Initialize(controller);

            if (VAResultCode.IsSuccess(result))
            {
                //カウンター処理
                Survey = new SurveyWrap();
                if (Survey != null)
                {
                    Survey.Initialize();
                    //カウンターの初期化
                    Survey.InitializeCounterInfo(CounterFileName, null, 0u);
                }
            }
            return result;
        }

        /// <summary>
        /// AddOnの終了処理を行ないます。
        /// </summary>
        /// <returns>成功ならTrue</returns>
        public override uint Uninitialize()
        {
            // Counts are written before Terminate, and Survey is cleared so that a repeated
            // Uninitialize skips this block; base cleanup runs last in either case.
            if (Survey != null)
            {
                Survey.WriteCounterInfo(CounterFileName);
                Survey.Terminate();
                Survey = null;
            }
            return base.Uninitialize();
        }
        /// <summary>
        /// 表示の生成を行います。
        /// </summary>
        /// <param name="owner">オーナー</param>
        /// <param name="viewName">生成する画面名</param>
        /// <param name="viewDictionary">生成した画面</param>
        /// <returns>成功ならループを継続、失敗なら中断</returns>
        public override uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            uint result = base.CreateView(owner, viewName, out viewDictionary);

            // Only successful view creation is counted; the base result is passed back whatever it
            // is.
            if (VAResultCode.IsSuccess(result))
            {
                //カウンター
                Survey.IncrementCounterInfo(Survey.ItemNameLaunchWS01);
            }
            return result;
        }

        /// <summary>
        /// オペレーション結合からコマンドライン引数付きの起動コール。
        /// </summary>
        /// <param name="commandLineOption">引数</param>
        /// <returns>0を正常終了とする</returns>
        public uint ExecuteCommandLine(CommandAnalyzer commandLineOption)
        {
            if (commandLineOption == null)
            {
                return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.NullArgument);
            }
            if (!IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.InvalidConditon);
            }
            uint result = VAResultCode.Success(VAResultCode.Module.FlowManager);
            // Any other OptionF value does nothing and returns the success code set just above.
            if (commandLineOption.OptionF == BootModeConstants.LaunchOptionDisplayWorkshopCard)
            {
                //カードプリントの起動
                string projectCreatePath = string.Empty;
                // A failed project build skips the edit view and returns that failure; a
                // successful build with an empty output path yields IllegalPostState instead.
                result = ProposalData.CreateProposalProject(commandLineOption.Options, out projectCreatePath);
                if (VAResultCode.IsSuccess(result))
                {
                    // 編集画面の表示
                    EditView editView = new EditView(this);
                    if (editView != null && !string.IsNullOrEmpty(projectCreatePath))
                    {
                        result = editView.CreateProposalProject(projectCreatePath);
                    }
                    else
                    {
                        result = VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.IllegalPostState);
                    }
                }
            }
            return result;
        }
    }
}
