/*
 * Specializes the editable text block used for event group names. The text is centered, the edit
 * TextBox gets no context menu, and editing is committed when the mouse is released over the
 * content area, when a press lands outside the control, or when the mouse wheel turns in the
 * surrounding scroll viewer. A guard flag is up only while the end-of-edit command runs. While it
 * is up, the key, focus-loss and mouse overrides return without acting, so side effects of the
 * command cannot start a second commit. On load the control subscribes to the nearest ancestor
 * Selector's selection changes, and it drops that subscription on unload.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Helper;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventGroup
{
    /// <summary>
    /// イベントグループ編集用エディットボックスクラス
    /// </summary>
    internal class VAEventGroupEditBox : VAEditableTextBlock
    {
        /// <summary>
        /// イベントグループ用セレクタ
        /// </summary>
        private Selector ancestorSelector;

        /// <summary>
        /// イベントグループ用編集終了コマンド実行中かどうか
        /// </summary>
        private bool isTextEditEndCommandExecuting;

        /// <summary>
        /// 編集用テキストを取得します。
        /// </summary>
        public override string EditText
        {
            get
            {
                try
                {
                    // 末尾の半角スペースは除去しない
                    if (this.Text != null)
                    {
                        return this.Text;
                    }
                    // A null Text yields string.Empty, so callers of EditText never receive null.
                    return string.Empty;
                }
                catch (Exception)
                {

                    throw;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VAEventGroupEditBox()
        {
            try
            {
                // Load and unload handlers work as a pair: the ancestor subscription is added each
                // time the control enters the tree and removed each time it leaves, which also
                // covers a control loaded again after being unloaded.
                this.Loaded += new RoutedEventHandler(VAEventGroupEditBox_Loaded);
                this.Unloaded += new RoutedEventHandler(VAEventGroupEditBox_Unloaded);

                this.TextAlignment = TextAlignment.Center;

                this.isTextEditEndCommandExecuting = false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 親要素のセレクタに選択変更イベントを登録
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void VAEventGroupEditBox_Loaded(object sender, EventArgs e)
        {
            try
            {
                // The ancestor lookup is done on Loaded, when the control sits in its parent's
                // tree; if no Selector encloses the box, nothing is subscribed and the field stays
                // null.
                ancestorSelector = ElementTreeUtilities.FindAncestor<Selector>(this);

                if (ancestorSelector != null)
                {
                    ancestorSelector.SelectionChanged += new SelectionChangedEventHandler(Selector_SelectionChanged);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 親要素のセレクタに登録した選択変更イベントの除去
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void VAEventGroupEditBox_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ancestorSelector != null)
                {
                    // A new delegate instance can be used for removal because delegates compare
                    // equal by target and method; clearing the field keeps a later Unloaded from
                    // detaching twice and makes the next Loaded look the ancestor up afresh.
                    ancestorSelector.SelectionChanged -= new SelectionChangedEventHandler(Selector_SelectionChanged);
                    ancestorSelector = null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// コンテクストメニューの非表示設定
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void EditBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                // Marking the event handled stops the edit TextBox from opening a menu, in
                // addition to its ContextMenu being cleared in InitializeEditBox.
                e.Handled = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 選択状態が変化した時の処理（何もしない）
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベントパラメーター</param>
        private void Selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// キー入力時の処理
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        protected override void OnEditBoxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // While the end-of-edit command runs, keystrokes are ignored, so a key arriving during
            // the command cannot reach the base handling and end the same edit again.
            try
            {
                // テキスト編集終了コマンド実行中は何もしない
                if (this.isTextEditEndCommandExecuting)
                {
                    return;
                }
                base.OnEditBoxKeyDown(sender, e);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// エディットボックスのフォーカスロスト時の処理
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        protected override void OnEditBoxLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // A focus change that happens while the command runs is ignored, so the base class's
            // focus-loss handling is skipped until the command has finished.
            try
            {
                // テキスト編集終了コマンド実行中は何もしない
                if (this.isTextEditEndCommandExecuting)
                {
                    return;
                }
                base.OnEditBoxLostKeyboardFocus(sender, e);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// コントロールエリアのマウスアップ時の動作設定
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        protected override void OnContentControlMouseUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Outside edit mode, or while the command runs, a mouse-up does nothing; otherwise
                // releasing the mouse over the content area commits the current text.
                if (!this.IsEditing || this.isTextEditEndCommandExecuting)
                {
                    return;
                }
                CommitEdit();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// エディットボックス以外のスクロールビュー部分のマウスボタンダウン時の動作設定
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        protected override void OnScrollViewerPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // A null event argument is ignored because the pointer position below cannot be
                // read without it.
                if (e == null)
                {
                    return;
                }

                if (!this.IsEditing || this.isTextEditEndCommandExecuting)
                {
                    return;
                }

                // Hit testing this control at the pointer position tells whether the press landed
                // on it; a null result means the press was elsewhere in the scroll viewer, so the
                // edit is committed, while a press on the control itself leaves editing open.
                HitTestResult hitResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));

                if (hitResult == null)
                {
                    CommitEdit();
                }


            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        ///  エディットボックス以外のスクロールビュー部分のマウスホイール時の動作設定
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        protected override void OnScrollViewerPreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                // Any wheel turn in the scroll viewer while editing commits the edit, whatever its
                // direction or amount.
                if (!this.IsEditing || this.isTextEditEndCommandExecuting)
                {
                    return;
                }
                CommitEdit();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// テキスト編集終了コマンドの呼び出し
        /// </summary>
        /// <param name="param">テキスト編集終了コマンドの引数</param>
        protected override void RaiseTextEditEndCommand(object param)
        {
            // The flag is raised before the base raises the command and lowered in finally, so it
            // is cleared even when the command throws; otherwise every guarded input path above
            // would stay disabled.
            try
            {
                //テキスト編集終了コマンド実行中のフラグを立てる
                this.isTextEditEndCommandExecuting = true;

                base.RaiseTextEditEndCommand(param);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                //テキスト編集終了コマンド実行中のフラグを下げる
                this.isTextEditEndCommandExecuting = false;
            }
        }

        /// <summary>
        /// エディットボックスの初期設定（アタッチ用）
        /// </summary>
        /// <param name="editBox">TextBoxコントロール</param>
        protected override void InitializeEditBox(TextBox editBox)
        {
            // The base setup runs first, outside the try. Then the context menu is removed and its
            // opening is suppressed for the given TextBox; a null TextBox skips only this class's
            // additions.
            base.InitializeEditBox(editBox);

            try
            {
                if (editBox == null)
                {
                    return;
                }

                editBox.ContextMenu = null;
                editBox.ContextMenuOpening += new ContextMenuEventHandler(EditBox_ContextMenuOpening);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// エディットボックスの初期設定（デタッチ用）
        /// </summary>
        /// <param name="editBox">TextBoxコントロール</param>
        protected override void UninitializeEditBox(TextBox editBox)
        {
            try
            {
                if (editBox == null)
                {
                    return;
                }

                // Detaches the handler added in InitializeEditBox; the ContextMenu cleared there
                // is not restored.
                editBox.ContextMenuOpening -= new ContextMenuEventHandler(EditBox_ContextMenuOpening);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
