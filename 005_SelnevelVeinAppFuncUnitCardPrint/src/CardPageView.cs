/*
 * Shows the front and back faces of a card as two child page views held by one page view, and
 * forwards lifecycle calls to them. Base cleanup runs before each face is uninitialized and
 * cleared. Restoring the usage state is passed to both faces, which therefore must both be set
 * before RestorationSetting is called.
 */
using Selnevel.VeinApp.FuncUnit.CommonEdit.Dialog;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// カードプリント用ページビュー
    /// </summary>
    public class CardPageView : PageView
    {
        /// <summary>
        /// 表のページ画面
        /// </summary>
        public PageView FirstPage { get; set; }

        /// <summary>
        /// 裏のページ画面
        /// </summary>
        public PageView SecondPage { get; set; }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CardPageView() : base()
        { }
        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="parent">親になる管理クラス</param>
        /// <param name="pageId">ページID</param>
        /// <param name="pageSize">ページ画面のサイズ</param>
        /// <param name="backgroundSettings">背景設定</param>
        public override void Initialize(PageManagerBase parent, string pageId, Size pageSize, BackgroundSettingData backgroundSettings)
        {
            base.Initialize(parent, pageId, pageSize, backgroundSettings);
        }

        /// <summary>
        /// 終了処理を行います。
        /// </summary>
        public override void Uninitialize()
        {
            base.Uninitialize();
            // Each face is released and nulled separately, so a card view with only one face set
            // still uninitializes the face it has.
            if (FirstPage != null)
            {
                FirstPage.Uninitialize();
                FirstPage = null;
            }
            if (SecondPage != null)
            {
                SecondPage.Uninitialize();
                SecondPage = null;
            }
        }

        /// <summary>
        /// 使用状態に合わせてページ画面の状態を設定し直します。
        /// </summary>
        /// <param name="use">使用状態</param>
        public override void RestorationSetting(PageUse use)
        {
            // Only the two faces are updated here; the card view itself is not passed to the base
            // RestorationSetting.
            FirstPage.RestorationSetting(use);
            SecondPage.RestorationSetting(use);
        }
    }
}
