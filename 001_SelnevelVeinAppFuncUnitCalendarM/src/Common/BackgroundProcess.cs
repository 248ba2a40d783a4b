/*
 * Runs caller-supplied work on a BackgroundWorker while a modal processing window blocks the UI,
 * and returns the Boolean the work reports. DoWork packs the caller's data and the window into a
 * MessageWindowWorker and passes it as the worker argument. The handler reads the data back with
 * GetParam and must call SetResult, which stores that worker object as the event result. The
 * completion callback reaches the window through this result and sets DialogResult, which ends
 * ShowDialog so DoWork can read the outcome.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common
{
    /// <summary>
    /// バックグラウンド処理ユーティリティ
    /// </summary>
    public static class BackgroundProcess
    {
        /// <summary>
        /// バックグラウンド実行処理
        /// </summary>
        /// <param name="data"></param>
        /// <param name="workerHandler"></param>
        /// <returns></returns>
        public static bool DoWork(IDataObject data, DoWorkEventHandler workerHandler)
        {
            try
            {
                //あらかじめ作成して渡したい引数をオブジェクトプロパティに入力している
                var arg = new MessageWindowWorker
                {
                    MessageWindow = new MessageWindow
                    {
                        Title = ApplicationEnvironment.ApplicationName,
                        Message = Resources.ProcessingMessage,
                        Owner = Application.Current.MainWindow
                    },
                    WorkerParam = data
                };

                Exception workError = null;
                using (var backgrounder = new BackgroundWorker())
                {
                    // The handler runs on a thread-pool thread, so it cannot touch WPF objects
                    // such as the message window.
                    backgrounder.DoWork += workerHandler; //実行処理
                    // RunWorkerCompleted is raised on the thread that started the worker, here the
                    // UI thread, which is why the callback can set DialogResult on the window.
                    backgrounder.RunWorkerCompleted += ShowProgressDialog_RunWorkerCompleted; //終了処理 コールバック
                    backgrounder.RunWorkerCompleted += (s, ev) =>
                    {
                        if (ev != null && ev.Error != null)
                        {
                            workError = ev.Error;
                            arg.MessageWindow.DialogResult = true;
                        }
                    };

                    //非同期処理実行開始
                    backgrounder.RunWorkerAsync(arg);
                }
                //メッセージウィンドウを表示する
                arg.MessageWindow.ShowDialog();
                if (workError != null)
                {
                    throw workError;
                }
                // ShowDialog returns only after the completion callback sets DialogResult, so by
                // then SetResult has written the outcome on the worker thread.
                var result = arg.Result as bool?;
                return result.Value;
            }
            //知っている例外はそのままスローします。
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                // Any other failure, including reading Value from a result that was never set, is
                // rewrapped as the application's unknown-error exception.
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// バックグラウンド処理開始時に渡された引数を取得する
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static IDataObject GetParam(DoWorkEventArgs args)
        {
            // Returns null when args is null, when the argument is not a MessageWindowWorker, or
            // when the stored parameter is not an IDataObject.
            var worker = GetWorker(args);
            if (worker == null)
            {
                return null;
            }
            return worker.WorkerParam as IDataObject;
        }

        /// <summary>
        /// 変更又は削除の結果をセットする
        /// </summary>
        /// <param name="args"></param>
        /// <param name="result"></param>
        public static void SetResult(DoWorkEventArgs args, Boolean result)
        {
            var worker = GetWorker(args);
            if (worker == null)
            {
                return;
            }
            // The worker object, not the Boolean, becomes the event result, because the completion
            // callback needs it to reach the window; the Boolean travels on worker.Result.
            args.Result = worker;
            worker.Result = result;
        }

        /// <summary>
        /// バックグラウンド処理開始時に渡されたBackgroundWorkerを取得する
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static MessageWindowWorker GetWorker(DoWorkEventArgs args)
        {
            if (args == null)
            {
                return null;
            }
            return args.Argument as MessageWindowWorker;
        }

        /// <summary>
        /// 非同期処理終了後に実行されるメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ShowProgressDialog_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e == null || e.Error != null)
            {
                return;
            }
            var worker = e.Result as MessageWindowWorker;
            if (worker == null)
            {
                return;
            }
            try
            {
                // Setting DialogResult closes the modal window and ends its ShowDialog call in
                // DoWork; the window reference is then dropped.
                worker.MessageWindow.DialogResult = true;
                worker.MessageWindow = null;
            }
            //知っている例外はそのままスローします。
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }
    }
}
