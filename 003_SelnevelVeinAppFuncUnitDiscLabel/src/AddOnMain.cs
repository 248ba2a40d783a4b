/*
 * Hooks a usage survey counter into the add-on's lifecycle, on top of the shared edit add-on base.
 * Initialize runs the base setup and, only when that succeeds, creates the static Survey and loads
 * its counters from the counter file. CreateView bumps a launch counter each time the base creates
 * views successfully. Uninitialize writes the counters back, terminates the survey and clears it,
 * then runs the base teardown. Survey is static, so every instance shares it, and Initialize must
 * set it before CreateView runs.
 */
using System.Collections.Generic;
using System.Windows;

using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.SurveyWrapper;

namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
    /// <summary>
    /// AddOnMainクラス
    /// </summary>
    /// <remarks></remarks>
    /// <acceptable_values>none.</acceptable_values>
    /// <seealso cref="AddOnEditMainBase">
    public class AddOnMain : AddOnEditMainBase
    {
        /// <summary>カウンタファイル名</summary>
        private const string CounterFileName = "DiscLabelPrint.srv";

        /// <summary>アンケートデータ</summary>
        internal static SurveyWrap Survey { get; set; }

        /// <summary>初期化処理</summary>
        /// <param name="controller">BaseのEntryPointから受け取ったコントローラ</param>
        /// <returns>VAResultCodeの値</returns>
        /// <remarks></remarks>
        /// <acceptable_values>none.</acceptable_values>
        /// <seealso cref="AddOnEditMainBase">
        public override uint Initialize(IBaseUnitController controller)
        {
            // The base result decides everything: a failing code skips survey setup and is
            // returned unchanged.
            uint resultAddOn = base.Initialize(controller);

            if (VAResultCode.IsSuccess(resultAddOn))
            {
                // アンケートカウンタ情報が読めなくても処理は継続する。
                Survey = new SurveyWrap();
                if (null != Survey)
                {
                    Survey.Initialize();
                    // Counters are loaded from the same file name that Uninitialize writes to, so
                    // counts carry over between sessions.
                    Survey.InitializeCounterInfo(CounterFileName, null, 0);
                }
            }
            
            return resultAddOn;
        }

        /// <summary>終了処理</summary>
        /// <returns>VAResultCodeの値</returns>
        /// <remarks></remarks>
        /// <acceptable_values>none.</acceptable_values>
        /// <seealso cref="AddOnEditMainBase">
        public override uint Uninitialize()
        {
            if (null != Survey)
            {
                // アンケートカウンタ情報は終了時に保存する
                Survey.WriteCounterInfo(CounterFileName);
                // Counters are written before Terminate, and Survey is nulled afterwards so a
                // second Uninitialize call skips this block.
                Survey.Terminate();
                Survey = null;
            }

            return base.Uninitialize();
        }

        /// <summary>対象AddOnが使用するViewを生成する</summary>
        /// <param name="owner">生成する親ウィンドウ</param>
        /// <param name="viewName">View名称</param>
        /// <param name="viewDictionary">生成したViewを格納する</param>
        /// <returns>VAResultCodeの値</returns>
        /// <remarks></remarks>
        /// <acceptable_values>none.</acceptable_values>
        /// <seealso cref="AddOnEditMainBase">
        public override uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            uint resultAddOn = base.CreateView(owner, viewName, out viewDictionary);
            if (VAResultCode.IsSuccess(resultAddOn))
            {
                // The counter goes up only after the base reports success, so a failed view
                // creation does not increment the launch counter.
                Survey.IncrementCounterInfo(Survey.ItemNameLaunchWS06);
            }
          
            return resultAddOn;
        }
    }
}
