/*
 * Supplies one shared command whose execute and can-execute steps forward MyGestures values to the
 * host's base unit controller as requests targeted at "Calendar". CanExecute sends JudgeGesture
 * and reads a bool out param; Execute sends ExecuteGesture and ignores any output. Both do nothing
 * when CalendarAddOnMain.IBaseUnitController is unset. They differ on failure: CanExecute turns
 * unexpected errors into false, while Execute rethrows them wrapped as VA exceptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main
{
    /// <summary>
    /// パラメータを使用できるコマンドを使用するクラスです。
    /// </summary>
    public static class CommandManager
    {
        #region アプリケーション内で使用されるコマンド

        /// <summary>
        /// ジェスチャを実行するコマンド
        /// </summary>
        private static ICommand relayCommand;

        /// <summary>
        /// ジェスチャを実行するコマンド
        /// </summary>
        public static ICommand RelayCommand
        {
            get
            {
                // Created on first access and reused afterward, so every binding gets the same
                // instance, wired to Execute and CanExecute below.
                if (relayCommand == null)
                {
                    relayCommand = new RelayCommand(p => Execute(p), p => CanExecute(p));
                }

                return relayCommand;
            }
        }
        #endregion

        #region プロセスから実行されるコマンド

        /// <summary>
        /// 指定されたコマンドが実行できるかどうかを問い合わせる処理です。
        /// </summary>
        /// <param name="param">コマンド</param>
        /// <returns>OK:true NG:false</returns>
        public static bool CanExecute(object param)
        {
            // This check runs outside the try, so an unset controller gives false without building
            // a request.
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return false;
            }

            try
            {
                const string argName = "param";

                // A null parameter disables the command here, while Execute throws for the same
                // input.
                if (param == null)
                {
                    return false;
                }

                RequestParam request = null;
                // A parameter of any other type leaves request null, and the ArgumentException
                // below is caught by the final catch, which returns false.
                if (param is MyGestures)
                {
                    MyGestures? gestures = param as MyGestures?;
                    if (!gestures.HasValue)
                    {
                        throw new ArgumentException(argName);
                    }

                    // The in-params go in this order: the gesture value first, then the "Calendar"
                    // target string.
                    request = new RequestParam
                                    {
                                        TargetName = "Calendar",
                                        ActionName = CalendarAddOnHelper.ActionNames.JudgeGesture.ToString(),
                                        InParams = new List<Tuple<Type, object>>
                                                   {
                                                       new Tuple<Type, object>(typeof(MyGestures), gestures.Value),
                                                       new Tuple<Type, object>(typeof(string), "Calendar")
                                                   }
                                    };
                }

                if (request == null)
                {
                    throw new ArgumentException(argName);
                }

                // Returns a result code; the answer itself comes back in request.OutParam.
                uint result = CalendarAddOnMain.IBaseUnitController.RequestProcess(request);

                if (!VAResultCode.IsSuccess(result))
                {
                    // The helper receives the failing code. The following return false is reached
                    // only if the helper returns instead of throwing.
                    CalendarAddOnHelper.ThrowRequestProcessException(
                        CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                        "Calendar",
                        CalendarAddOnHelper.ActionNames.JudgeGesture.ToString(),
                        result);
                    return false;
                }

                // A missing or non-bool out param is reported with a BadParameter error code for
                // this module.
                if (!(request.OutParam is bool))
                {
                    CalendarAddOnHelper.ThrowRequestProcessException(
                        CalendarAddOnHelper.RequestProcessErrorType.OutParam,
                        "Calendar",
                        CalendarAddOnHelper.ActionNames.JudgeGesture.ToString(),
                        VAResultCode.Error(VAResultCode.Module.FmSCALENDAR, VAResultCode.Result.BadParameter));
                    return false;
                }

                return (bool)request.OutParam;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception)
            {
                // Any other failure, including the ArgumentException above, makes the command
                // unavailable instead of propagating.
                return false;
            }
        }

        /// <summary>
        /// 指定されたコマンドを実行する処理です。
        /// </summary>
        /// <param name="param">コマンド</param>
        public static void Execute(object param)
        {
            if (CalendarAddOnMain.IBaseUnitController == null)
            {
                return;
            }

            try
            {
                const string argName = "param";

                if (param == null)
                {
                    // Unlike CanExecute, a null parameter throws here, and the final catch wraps
                    // it as VAUnknownException.
                    throw new ArgumentNullException(argName);
                }

                RequestParam request = null;
                if (param is MyGestures)
                {
                    MyGestures? gestures = param as MyGestures?;
                    if (!gestures.HasValue)
                    {
                        throw new ArgumentException(argName);
                    }

                    request = new RequestParam
                                    {
                                        TargetName = "Calendar",
                                        ActionName = CalendarAddOnHelper.ActionNames.ExecuteGesture.ToString(),
                                        InParams = new List<Tuple<Type, object>>
                                                   {
                                                       new Tuple<Type, object>(typeof(MyGestures), gestures.Value),
                                                       new Tuple<Type, object>(typeof(string), "Calendar")
                                                   }
                                    };
                }

                if (request == null)
                {
                    throw new ArgumentException(argName);
                }

                // Success needs only a success code; no out param is read.
                uint result = CalendarAddOnMain.IBaseUnitController.RequestProcess(request);

                if (!VAResultCode.IsSuccess(result))
                {
                    CalendarAddOnHelper.ThrowRequestProcessException(
                        CalendarAddOnHelper.RequestProcessErrorType.ResultCode,
                        "Calendar",
                        CalendarAddOnHelper.ActionNames.ExecuteGesture.ToString(),
                        result);
                    return;
                }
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
                // Unexpected errors, including the argument checks above, surface as
                // VAUnknownException.
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion
    }
}
