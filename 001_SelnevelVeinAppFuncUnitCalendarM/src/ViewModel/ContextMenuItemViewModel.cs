/*
 * A context-menu entry holding header text, gesture text, a command with its parameter, a
 * separator flag and an always-present collection of child entries. Its visibility follows the
 * enter and leave lifecycle.
 */
using System.Collections.ObjectModel;
using Selnevel.VeinApp.Common.CommonClasses;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.ViewModel
{
    /// <summary>
    /// ContextMenuItemViewModel
    /// </summary>
    public class ContextMenuItemViewModel : UIElementViewModel
    {
        #region private member

        /// <summary>
        /// Initialize済みか
        /// </summary>
        private bool isInitialized;

        #endregion

        #region Property
        /// <summary>
        /// 文字列の間にでるSeparatorの有無
        /// </summary>
        public bool IsSeparator
        {
            get;
            set;
        }

        /// <summary>
        /// ContextMenuItem の文字列
        /// </summary>
        public string Header
        {
            get;
            set;
        }

        /// <summary>
        /// 入力ジェスチャの表示文字列
        /// </summary>
        public string InputGestureText
        {
            get;
            set;
        }

        /// <summary>
        /// Menu選択で実行するCommand
        /// </summary>
        public System.Windows.Input.ICommand MenuCommand
        {
            get;
            set;
        }

        /// <summary>
        /// MenuCommand時に渡すパラメータ
        /// <remarks>CommandParameterへバインドされます</remarks>
        /// </summary>
        public object MenuCommandParameter
        {
            get;
            set;
        }

        /// <summary>
        /// ContextMenuに表示する項目の群
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> Children
        {
            get;
            private set;
        }

        #endregion
        #region constructor

        /// <summary>
        /// The parameterless form builds an ordinary entry, not a separator.
        /// </summary>
        public ContextMenuItemViewModel()
            : this(false)
        {
        }

        public ContextMenuItemViewModel(bool isSeparator)
        {
            // Entries start enabled. Children is created here and has a private setter, so it is
            // never null, and callers add to this collection rather than replacing it.
            IsEnabled = true;
            IsSeparator = isSeparator;
            Children = new ObservableCollection<ContextMenuItemViewModel>();
        }

        #endregion

        #region  Method - Public

        #endregion

        #region  Method - Private

        #region overrideメソッド

        /// <summary>
        /// InitializeCommonオーバーライドメソッド
        /// 個別のViewModel初期化
        /// </summary>
        protected override void OnInitialize()
        {
            // isInitialized makes Initialize a no-op after the first call; this class has no
            // subscription to manage, so the guard only protects the base call.
            if (this.isInitialized)
            {
                // 初期化済みの場合は何もしない
                return;
            }

            this.isInitialized = true;
            base.OnInitialize();
        }

        /// <summary>
        /// UninitializeCommonオーバーライドメソッド
        /// 個別のViewModel解放
        /// </summary>
        protected override void OnUninitialize()
        {
            // An uninitialize before any initialize, or a second one in a row, skips the base
            // release.
            if (!this.isInitialized)
            {
                // 未初期化の場合は何もしない
                return;
            }

            base.OnUninitialize();

            this.isInitialized = false;
        }


        protected override void OnEnter()
        {
            // The entry becomes visible after the base enter handling, and OnLeave collapses it
            // after the base leave handling.
            base.OnEnter();
            Visibility = Visibility.Visible;
        }

        protected override void OnLeave()
        {
            base.OnLeave();
            Visibility = Visibility.Collapsed;
        }
        #endregion
        #endregion

    }
}
