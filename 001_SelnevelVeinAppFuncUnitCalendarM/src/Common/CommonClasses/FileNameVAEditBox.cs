/*
 * Provides an in-place edit box for renaming a file, built on CommonVAEditBox.
 * GetFormattedTextForRename gives the name without its extension, and when editing ends the
 * extension of DefualtText is appended back to the edited name. While the user types, characters
 * that Path.GetInvalidFileNameChars reports are removed at once, and the selection is shifted so
 * it stays on the same characters. Closing either cancels or runs the rename command, and only a
 * successful rename writes the trimmed name plus extension into the view element and Text. The
 * edit TextBox is kept as wide as the control on load and on every size change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using System.IO;
using System.Threading;
using System.Text;
using System.Globalization;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.CommonClasses
{
    /// <summary>
    /// ファイル名リネーム対応エディットボックス
    /// </summary>
    internal class FileNameVAEditBox : CommonVAEditBox
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileNameVAEditBox() 
            : base()
        {
            // サイズ変更イベント のハンドラを登録
            this.SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
        }

        /// <summary>
        /// 編集状態への切り替え
        /// </summary>
        protected override void OpenEditBox()
        {
            // 文字数制限を設定
            if (this.textEditElement != null)
            {
                ((TextBox)this.textEditElement).MaxLength = this.MaxLength;
            }

            // MaxLength is applied to the edit TextBox before base.OpenEditBox runs, so the limit
            // is in place when editing starts.
            base.OpenEditBox(); // 親の OpenEditBox を呼び出し
        }

        /// <summary>
        /// 読み込み時の処理
        /// </summary>
        /// <param name="sender">呼び出し元</param>
        /// <param name="e">イベント引数</param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The common exception pattern of this class: VAException passes through unchanged,
            // OutOfMemoryException is wrapped in VAOutOfMemoryException and anything else in
            // VAUnknownException, each keeping the original as inner exception.
            try
            {
                // テキストエディットエレメントの幅をコントロールの幅に合わせる
                this.UpdateTextEditElementWidth();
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

        /// <summary>
        /// サイズ変更時の処理
        /// </summary>
        /// <param name="sender">呼び出し元</param>
        /// <param name="e">イベント引数</param>
        protected void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs on every resize, so the edit TextBox width keeps tracking ActualWidth after the
            // first sizing in OnLoaded.
            try
            {
                // テキストエディットエレメントの幅をコントロールの幅に合わせる
                this.UpdateTextEditElementWidth();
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

        /// <summary>
        /// テキスト編集時の処理
        /// </summary>
        /// <param name="sender">テキストボックス</param>
        /// <param name="e">テキスト編集イベント引数</param>
        protected override void OnTextEditElementTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // A null sender, or one that is not a TextBox, leaves the text untouched.
                if (sender == null)
                {
                    return;
                }

                TextBox sendTextBox = sender as TextBox;
                if (sendTextBox == null)
                {
                    return;
                }

                string sendText = sendTextBox.Text;

                // ファイル名に使用できない文字を取り出す
                char[] invChars = System.IO.Path.GetInvalidFileNameChars();
                // Building a string from the invalid characters lets each typed character be
                // tested with Contains.
                string invStr = new string(invChars);


                // Selection start and length refer to the unfiltered text; the two counters below
                // convert them to positions in the filtered text.
                int idx = sendTextBox.SelectionStart;
                int len = sendTextBox.SelectionLength;

                // データ
                int cntLen = 0;
                int cntIdx = 0;
                StringBuilder sb = new StringBuilder();
                // Empty text skips the loop, so Text becomes an empty string and the selection
                // values are written back unchanged.
                for (int index = 0; index < sendText.Length; index++)
                {
                    char c = sendText[index];
                    var culture = new CultureInfo(Thread.CurrentThread.CurrentUICulture.LCID);
                    if (invStr.Contains(c.ToString(culture)))
                    {
                        // A removed character inside idx..idx+len-1 shortens the selection.
                        // Example: "ab:c" with start 1 and length 3 covers "b:c"; the ':' at index
                        // 2 is counted here but not as lying before the start, so the new
                        // selection is start 1, length 2 over "bc".
                        if (idx <= index && index <= idx + len - 1)
                        {
                            // 削除文字+1
                            cntLen++;
                        }
                        // Counts removed characters before the caret. Example: in "a/b" with
                        // the caret at 3, the '/' at index 1 is counted, so the caret becomes 2 in
                        // "ab".
                        if (index < idx)
                        {
                            // 削除文字+1
                            cntIdx++;
                        }
                    }
                    else
                    {
                        // Valid characters are kept in their original order; if assigning the new
                        // Text raises this handler again, that pass finds nothing to remove.
                        sb.Append(c);
                    }
                }

                // 条件に合致しない文字を除去して、テキストに反映
                sendTextBox.Text = sb.ToString();

                // 選択文字列の調整
                sendTextBox.SelectionStart = idx - cntIdx;
                // Neither value can go negative: cntIdx counts only positions below idx, and
                // cntLen only positions inside the selection.
                sendTextBox.SelectionLength = len - cntLen;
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



        /// <summary>
        /// 通常状態への切り替え
        /// </summary>
        /// <param name="bCancel">Cancelされたか</param>
        protected override void CloseEditBox(bool bCancel = false)
        {
            // Cancel
            if (bCancel)
            {
                // Cancel skips the rename command entirely and restores the previous state through
                // CancelRename.
                this.CancelRename();
            }
            // Commit
            else
            {
                // リネーム
                bool isRename = ExecuteRename();

                // リネーム成功
                if (isRename)
                {
                    // The view element and Text both receive the edited name with the extension of
                    // DefualtText re-appended, so the display matches the renamed name.
                    this.SetTextViewElementValue(this.GetFormattedEditedText());
                    this.Text = this.GetFormattedEditedText();
                }
                // リネーム失敗
                else
                {
                    // A failed rename, or one with no command or parameter, ends the same way as a
                    // cancel.
                    this.CancelRename();
                }
            }

            // Adorner表示の更新
            this.UpdateAdornerVisibility(false);

            // Undo機能の停止
            this.SetTextEditElementCanUndo(false);

            // テキスト(変更前) のエレメント のVisibilityを Visible に変更する
            this.UpdateTextViewElementVisibility(true);
        }

        /// <summary>
        /// リネーム実行
        /// </summary>
        /// <returns>正常:true、異常:false</returns>
        protected override bool ExecuteRename()
        {
            // A missing parameter or a missing command means no rename, and false is returned.
            Tuple<object, string> arg = this.GetRenameCommandParameter();
            ICommand command = (ICommand)this.GetRenameEditCompleteCommand();
            if (command == null || arg == null)
            {
                return false;
            }

            DelegateCommand<object, bool> delegateCommand = command as DelegateCommand<object, bool>;
            bool isRename = false;
            if (delegateCommand != null)
            {
                // Only a DelegateCommand<object, bool> reports a result through ExecuteEx; that
                // value decides whether CloseEditBox commits or cancels.
                isRename = delegateCommand.ExecuteEx(arg);
            }
            else
            {
                // Any other ICommand returns no result, so after Execute the rename is counted as
                // successful.
                command.Execute(arg);
                isRename = true;
            }

            return isRename;
        }

        /// <summary>
        /// 書式化済みのテキスト文字列の取得
        /// </summary>
        /// <returns>書式化済みのテキスト文字列</returns>
        protected override string GetFormattedText()
        {
            // The display text is the full name, extension included.
            return Text;
        }

        /// <summary>
        /// リネーム用の書式化済みのテキスト文字列の取得
        /// </summary>
        /// <returns>書式化済みのテキスト文字列(拡張子無し)</returns>
        protected override string GetFormattedTextForRename()
        {
            // Example: "report.txt" gives "report", so the rename text carries no extension.
            return System.IO.Path.GetFileNameWithoutExtension(Text);
        }

        /// <summary>
        /// 編集完了したテキストの書式化済み文字列の取得
        /// </summary>
        /// <returns>書式化済みのテキスト文字列</returns>
        protected override string GetFormattedEditedText()
        {
            string formattedEditedText = this.GetTextEditElementValue();
            // CommonBusinessProcess.TrimFileName trims the edited value before the extension is
            // added back.
            formattedEditedText = CommonBusinessProcess.TrimFileName(formattedEditedText);

            // The extension comes from DefualtText, not from the edit. Example: with DefualtText
            // "plan.xlsx" and a trimmed edit "budget", the result is "budget.xlsx"; if DefualtText
            // has no extension, the trimmed edit is returned as is.
            if (System.IO.Path.HasExtension(this.DefualtText))
            {
                formattedEditedText += System.IO.Path.GetExtension(this.DefualtText);
            }

            return formattedEditedText;
        }

        /// <summary>
        /// ファイル名可否判定
        /// </summary>
        /// <param name="inputName">入力ファイル名</param>
        /// <returns>結果</returns>
        protected override bool ValidateName(string inputName)
        {
            // The result code from ValidateFileName decides validity; VAResultCode.IsSuccess maps
            // it to true or false.
            uint validateResult = CommonBusinessProcess.ValidateFileName(inputName);
            return VAResultCode.IsSuccess(validateResult);
        }

        /// <summary>
        /// テキスト編集テキストボックスの幅をコントロールの幅に合わせて更新する
        /// </summary>
        private void UpdateTextEditElementWidth()
        {
            // While textEditElement is null, OnLoaded and OnSizeChanged change nothing.
            if (this.textEditElement == null)
            {
                return;
            }

            this.textEditElement.Width = this.ActualWidth;
        }
    }
}
