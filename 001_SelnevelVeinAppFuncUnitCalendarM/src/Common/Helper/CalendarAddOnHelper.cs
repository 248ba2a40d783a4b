/*
 * Wraps every calendar request to the host's base unit controller and its add-on units in one
 * pattern. It builds a RequestParam whose target and action are enum member names turned into
 * strings, packs typed input tuples, and calls RequestProcess. It then checks the returned uint
 * code and the type of OutParam, and for Execute calls also the unit's own result code carried in
 * OutParam. Every failure goes through ThrowRequestProcessException, which builds a typed VA
 * exception but lets it escape only for shutdown codes, so after it returns each caller falls back
 * to a default such as false, null or an empty list. Most methods end quietly when no controller
 * is set, and RequestShowEventDialog pauses CasperHelper background registering for the length of
 * the modal edit dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Globalization;
using System.Resources;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Common;
using System.Reflection;
using Selnevel.VeinApp.Common.CommonClasses;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml;
using System.IO;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    /// <summary>
    /// Helper for requests to the AddOn base unit
    /// </summary>
    internal static class CalendarAddOnHelper
    {
        #region " CalendarAddOnHelper - AddOn-Helper "

        /// <summary>
        /// Action Name Enum
        /// </summary>
        internal enum ActionNames
        {
            /// <summary>
            /// Get current data model
            /// </summary>
            GetCurrentDataModel,

            /// <summary>
            /// Get button item dictionaries
            /// </summary>
            GetButtonItemDictionaries,

            /// <summary>
            /// DisplayView
            /// </summary>
            DisplayView,

            /// <summary>
            /// ChangeDetailView
            /// </summary>
            ChangeDetailView,

            /// <summary>
            /// UndoDetailView
            /// </summary>
            UndoDetailView,

            /// <summary>
            /// ShowDialog
            /// </summary>
            ShowDialog,

            /// <summary>
            /// Show FilePrint Dialog
            /// </summary>
            ShowFilePrintDialog,

            /// <summary>
            /// Judge the Gesture
            /// </summary>
            JudgeGesture,

            /// <summary>
            /// execute Gesture
            /// </summary>
            ExecuteGesture,

            /// <summary>
            /// Can execute OCR processing.
            /// </summary>
            CanExecuteOcr,

            /// <summary>
            /// Execute OCR processing.
            /// </summary>
            ExecuteOcr,

            /// <summary>
            /// Can execute image fix processing.
            /// </summary>
            CanExecuteImageFix,

            /// <summary>
            /// Execute image fix processing.
            /// </summary>
            ExecuteImageFix,

            /// <summary>
            /// Can execute movie capture.
            /// </summary>
            CanExecuteMovieCapture,

            /// <summary>
            /// Execute movie capture.
            /// </summary>
            ExecuteMovieCapture,

            /// <summary>
            /// Can execute PDF editing processing.
            /// </summary>
            CanExecutePdfEdit,

            /// <summary>
            /// Execute PDF editing processing.
            /// </summary>
            ExecutePdfEdit,

            /// <summary>
            /// Can execute Button Action.
            /// </summary>
            CanExecuteButtonAction,

            /// <summary>
            /// Execute Button Action.
            /// </summary>
            ExecuteButtonAction,

            /// <summary>
            /// SetImages
            /// </summary>
            SetImages,

            /// <summary>
            /// ShowFiles
            /// </summary>
            ShowFiles,

            /// <summary>
            /// Get the Main Window
            /// </summary>
            GetCurrentMainWindow,

            /// <summary>
            /// Get Tree Root Items
            /// </summary>
            GetTreeRootItems,

            /// <summary>
            /// Create Tree Node 
            /// </summary>
            CreateTreeNode,

            /// <summary>
            /// Update Tree Node 
            /// </summary>
            UpdateTreeNode,

            /// <summary>
            /// ShowMessageBox
            /// </summary>
            ShowMessageBox,
        }

        /// <summary>
        /// RequestProcess Error Type Enum
        /// </summary>
        internal enum RequestProcessErrorType
        {
            /// <summary>
            /// result code
            /// </summary>
            ResultCode,
            /// <summary>
            /// OutParam
            /// </summary>
            OutParam,
        }

        /// <summary>
        /// Target Name
        /// </summary>
        internal enum TargetNames
        {
            /// <summary>
            /// Base Unit
            /// </summary>
            BaseUnit,

            /// <summary>
            /// OCR Unit
            /// </summary>
            OcrLink,

            /// <summary>
            /// Image Fix Unit
            /// </summary>
            ImageFix,

            /// <summary>
            /// Movie Capture Unit
            /// </summary>
            MovieCapture,

            /// <summary>
            /// PDF Edit Unit
            /// </summary>
            PdfEdit,

            /// <summary>
            /// Folder View Unit
            /// </summary>
            FolderViewUnit,

            /// <summary>
            /// TreeViewUnit
            /// </summary>
            TreeViewUnit,
        }

        /// <summary>
        /// Open the folder of the specified image file. 
        /// </summary>
        /// <param name="folder">The path of folder.</param>
        /// <param name="selectedPathList">Selected path list</param>
        /// <param name="focusedFilePath">Focused file path</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions.</exception>
        internal static void OpenFileLocation(string folder, IList<string> selectedPathList, string focusedFilePath)
        {
            // A missing controller is treated as nothing to show: the call ends without error, so
            // callers can't tell it apart from a folder that was shown.
            if (CalendarAddOnMain.IBaseUnitController == null) return;
            // Target and action travel as the ToString names of the enum members, so renaming a
            // TargetNames or ActionNames member changes the string passed to RequestProcess. The
            // three inputs are positional: folder, selected paths, then focused path.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.FolderViewUnit.ToString(),
                    ActionName = ActionNames.ShowFiles.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(string), folder),
                        new Tuple<Type, object>(typeof(IList<string>), selectedPathList),
                        new Tuple<Type, object>(typeof(string), focusedFilePath)
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    // This call returns normally unless the code is a shutdown code; in that case
                    // a typed VA exception escapes and passes through the VAException catch below
                    // unchanged.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.FolderViewUnit.ToString(), ActionNames.ShowFiles.ToString(), resultCode);
                    // Reached for any failing code that isn't a shutdown code, so such failures
                    // end the method silently.
                    return;
                }
            }
            catch (VAException)
            {
                // VA exceptions, including those raised by ThrowRequestProcessException, are
                // rethrown as they are so the more general catch below doesn't wrap them a second
                // time.
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                // Out-of-memory keeps its own VA type, with the original as inner exception, so
                // callers can handle it apart from other errors.
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                // Any other failure, such as one thrown by RequestProcess itself, becomes a
                // VAUnknownException carrying the original message and exception.
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Execute printing.
        /// </summary>
        /// <param name="pathList">path list</param>
        /// <param name="focusedIndex">focused index</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>
        internal static void ExecutePrint(IList<string> pathList, int focusedIndex)
        {
            // Print file if pdf file only
            bool isPdfFile = false;
            // The loop sorts every path into two flags by extension alone: an extension that
            // upper-cases to .PDF, for example ".pdf" or ".Pdf", sets isPdfFile, and any other
            // extension, including none, sets isImageFile.
            bool isImageFile = false;
            // A null pathList fails here, and FileInfo can throw for a malformed path; both happen
            // before the try block, so they reach the caller unwrapped.
            for (int i = 0; i < pathList.Count; i++ )
            {
                FileInfo fileInfo = new FileInfo(pathList[i]);
                if (fileInfo.Extension.ToUpper() == ".PDF")
                {
                    isPdfFile = true;
                }
                else
                {
                    isImageFile = true;
                }
            }

            // An all-PDF list is cut down to its focused entry, so only one PDF reaches the print
            // dialog. Example: ["a.pdf", "b.pdf"] with focusedIndex 1 becomes ["b.pdf"] with
            // focusedIndex 0, while ["a.pdf", "b.jpg"] stays as it is. An empty list sets neither
            // flag and is passed on unchanged.
            if (isPdfFile && (!isImageFile))
            {
                // The focused path (or the first one when the index is out of range) is saved
                // before Clear so it survives. The caller's own list object is changed in place,
                // and this happens even when no controller is set further down.
                string path = (focusedIndex >= 0 && focusedIndex < pathList.Count) ? pathList[focusedIndex] : pathList[0];
                pathList.Clear();
                pathList.Add(path);
                // The index is reset because the trimmed list has only index 0; keeping the old
                // value could point past its end.
                focusedIndex = 0;
            }

            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return;
            // TargetName is left unset for this request, while error messages report it under
            // BaseUnit. The list and focused index are sent after any trimming above.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    ActionName = ActionNames.ShowFilePrintDialog.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(IList<string>), pathList),
                        new Tuple<Type, object>(typeof(int), focusedIndex),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    // Non-shutdown failures come back from this call, and the method then returns
                    // with nothing printed and no exception.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.BaseUnit.ToString(), ActionNames.ShowFilePrintDialog.ToString(), resultCode);
                    return;
                }
            }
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
                // The print path wraps unexpected exceptions like the other Execute methods rather
                // than hiding them.
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        #region " " Execute AddOn Unit Service "

        /// <summary>
        /// Confirm OCR result list.
        /// </summary>
        /// <param name="pathList">The list of path.</param>
        /// <returns>Return the confirmation result.</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>       
        internal static bool CanExecuteOcr(IList<string> pathList)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return false;
            // The answer comes only from OutParam: a success code from RequestProcess isn't enough
            // on its own, because OutParam must also hold a bool.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.OcrLink.ToString(),
                    ActionName = ActionNames.CanExecuteOcr.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(IList<string>), pathList),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    // For a failing code that isn't a shutdown code the exception is swallowed
                    // inside the helper and false is returned, the same answer as "cannot
                    // execute".
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.OcrLink.ToString(), ActionNames.CanExecuteOcr.ToString(), resultCode);
                    return false;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is bool))
                {
                    // A non-bool OutParam, null included, is reported as an OutParam error with a
                    // Common InvalidParam code built here. That result isn't one of the three
                    // mapped to a special type, so it becomes a VAUnknownException and escapes
                    // only if IsShutdown holds for the code.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.OcrLink.ToString(), ActionNames.CanExecuteOcr.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return false;
                }

                // The is-check above guarantees this unbox can't throw.
                return (bool)aORequestPara.OutParam;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception)
            {
                // Unlike the Execute methods, other exceptions here are swallowed and read as
                // "cannot execute", so a check that throws disables the feature instead of raising
                // an error.
                return false;
            }
        }

        /// <summary>
        /// Execute OCR.
        /// </summary>
        /// <param name="pathList">The list of path.</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception> 
        internal static void ExecuteOcr(IList<string> pathList)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return;
            // Execute requests report twice: RequestProcess returns the result of the call, and
            // OutParam carries the unit's own uint result for the work; both must pass IsSuccess.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.OcrLink.ToString(),
                    ActionName = ActionNames.ExecuteOcr.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(IList<string>), pathList),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.OcrLink.ToString(), ActionNames.ExecuteOcr.ToString(), resultCode);
                    return;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is uint))
                {
                    // An OutParam that is missing or not a uint is treated as an invalid-parameter
                    // failure of the call.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.OcrLink.ToString(), ActionNames.ExecuteOcr.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return;
                }
                // Example: if RequestProcess succeeds but the OCR unit puts a failing code in
                // OutParam, that second code, not the successful first one, is passed on under the
                // OutParam error type.
                uint funcResultCode = (uint)aORequestPara.OutParam;
                if (!VAResultCode.IsSuccess(funcResultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.OcrLink.ToString(), ActionNames.ExecuteOcr.ToString(), funcResultCode);
                    return;
                }
            }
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
                // Unlike the CanExecute checks, other exceptions are raised as VAUnknownException
                // rather than turned into a quiet result.
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Can Execute Image Fix
        /// </summary>
        /// <param name="pathList">The list of path.</param>
        /// <returns>Confirmation result</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>
        internal static bool CanExecuteImageFix(IList<string> pathList)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return false;
            // Same bool-answer flow as CanExecuteOcr, sent to the ImageFix target: a null
            // controller, a non-shutdown failure, a non-bool OutParam or an unexpected exception
            // all yield false.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.ImageFix.ToString(),
                    ActionName = ActionNames.CanExecuteImageFix.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(IList<string>), pathList),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.ImageFix.ToString(), ActionNames.CanExecuteImageFix.ToString(), resultCode);
                    return false;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is bool))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.ImageFix.ToString(), ActionNames.CanExecuteImageFix.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return false;
                }

                return (bool)aORequestPara.OutParam;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Execute Image Fix
        /// </summary>
        /// <param name="pathList">The list of path.</param>
        /// <returns>Correction level status list</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception> 
        internal static Dictionary<string, string>[] ExecuteImageFix(IList<string> pathList)
        {
            // The plain image fix sends isEffect false with execType 6 to the three-argument
            // overload below.
            return ExecuteImageFix(pathList, false, 6);
        }

        /// <summary>
        /// Execute Effect
        /// </summary>
        /// <param name="pathList">The list of path.</param>
        /// <returns>Correction level status list</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception> 
        internal static Dictionary<string, string>[] ExecuteEffect(IList<string> pathList)
        {
            // Effects use the same ImageFix target and ExecuteImageFix action, told apart from the
            // plain fix only by isEffect true and execType 8.
            return ExecuteImageFix(pathList, true, 8);
        }

        /// <summary>
        /// Execute Image Fix
        /// </summary>
        /// <param name="pathList">The list of path.</param>
        /// <param name="isEffect">false : image fix, true : effect</param>
        /// <param name="execType">Executes the image correction time or at the time of the effect,(6:image fix or 8:effect)</param>
        /// <returns>Correction level status list</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>
        internal static Dictionary<string, string>[] ExecuteImageFix(IList<string> pathList, bool isEffect, uint execType)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return null;
            // Inputs are sent in the order paths, isEffect, execType, each tagged with its
            // declared type, so the uint tuple matches the execType parameter.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.ImageFix.ToString(),
                    ActionName = ActionNames.ExecuteImageFix.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(IList<string>), pathList),
                        new Tuple<Type, object>(typeof(bool), isEffect),
                        new Tuple<Type, object>(typeof(uint), execType),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    // Null here means a non-shutdown failure; null is also returned when no
                    // controller is set, so callers must treat null as "no result".
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.ImageFix.ToString(), ActionNames.ExecuteImageFix.ToString(), resultCode);
                    return null;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is Dictionary<string, string>[]))
                {
                    // Only an array of string-to-string dictionaries is accepted; a single
                    // dictionary or a List of them fails this check.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.ImageFix.ToString(), ActionNames.ExecuteImageFix.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return null;
                }

                // After the is-check this as-cast can't give null, so a successful call returns
                // the host's array, which may still be empty.
                return aORequestPara.OutParam as Dictionary<string, string>[];
            }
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

        /// <summary>
        /// Can execute movie capture.
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>Confirmation result</returns>
        internal static bool CanExecuteMovieCapture(string filePath)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return false;
            // Takes a single path string instead of a list. A null controller, a non-shutdown
            // failure, a non-bool OutParam or an unexpected exception all answer false.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.MovieCapture.ToString(),
                    ActionName = ActionNames.CanExecuteMovieCapture.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(string), filePath),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.MovieCapture.ToString(), ActionNames.CanExecuteMovieCapture.ToString(), resultCode);
                    return false;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is bool))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.MovieCapture.ToString(), ActionNames.CanExecuteMovieCapture.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return false;
                }

                return (bool)aORequestPara.OutParam;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Execute movie capture processing.
        /// </summary>
        /// <param name="filePath">filePath</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>
        internal static void ExecuteMovieCapture(string filePath)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return;
            // Single-path counterpart of ExecuteOcr: both the RequestProcess code and the uint in
            // OutParam must report success.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.MovieCapture.ToString(),
                    ActionName = ActionNames.ExecuteMovieCapture.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(string), filePath),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.MovieCapture.ToString(), ActionNames.ExecuteMovieCapture.ToString(), resultCode);
                    return;
                }

                // Check the AO param 
                if (!(aORequestPara.OutParam is uint))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.MovieCapture.ToString(), ActionNames.ExecuteMovieCapture.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return;
                }
                uint funcResultCode = (uint)aORequestPara.OutParam;
                if (!VAResultCode.IsSuccess(funcResultCode))
                {
                    // The movie capture unit's own failing code is reported here under the
                    // OutParam error type, with MovieCapture as target.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.MovieCapture.ToString(), ActionNames.ExecuteMovieCapture.ToString(), funcResultCode);
                    return;
                }
            }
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

        /// <summary>
        /// Confirm PDF editing file list.
        /// </summary>
        /// <param name="pathList">The confirm path.</param>
        /// <returns>Return the confirmation result.</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>       
        internal static bool CanExecutePdfEdit(IList<string> pathList)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return false;
            // Same check flow as CanExecuteOcr against the PdfEdit target; failures and unexpected
            // exceptions answer false, while VA and out-of-memory exceptions still propagate.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.PdfEdit.ToString(),
                    ActionName = ActionNames.CanExecutePdfEdit.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(IList<string>), pathList),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.PdfEdit.ToString(), ActionNames.CanExecutePdfEdit.ToString(), resultCode);
                    return false;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is bool))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.PdfEdit.ToString(), ActionNames.CanExecutePdfEdit.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return false;
                }

                return (bool)aORequestPara.OutParam;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Execute PDF editing.
        /// </summary>
        /// <param name="pathList">The path list to confirm.</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception> 
        internal static void ExecutePdfEdit(IList<string> pathList)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return;
            // Same two-level result check as ExecuteOcr, sent to the PdfEdit target with the whole
            // path list.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    TargetName = TargetNames.PdfEdit.ToString(),
                    ActionName = ActionNames.ExecutePdfEdit.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(IList<string>), pathList),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.PdfEdit.ToString(), ActionNames.ExecutePdfEdit.ToString(), resultCode);
                    return;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is uint))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.PdfEdit.ToString(), ActionNames.ExecutePdfEdit.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return;
                }
                // Example: RequestProcess succeeds yet OutParam holds a failing PdfEdit code; that
                // code goes to ThrowRequestProcessException marked as an OutParam error.
                uint funcResultCode = (uint)aORequestPara.OutParam;
                if (!VAResultCode.IsSuccess(funcResultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.PdfEdit.ToString(), ActionNames.ExecutePdfEdit.ToString(), funcResultCode);
                    return;
                }
            }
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

        /// <summary>
        /// Confirm file execution of actionbutton processing.
        /// </summary>
        /// <param name="button">ActionButtonItem</param>
        /// <param name="pathList">The list of path.</param>
        /// <returns>Return the confirmation result.</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>       
        internal static bool CanExecuteButtonAction(ActionButtonItem button, IList<string> pathList)
        {
            // A null button is thrown as ArgumentNullException directly, outside any catch, so it
            // reaches the caller instead of becoming false.
            if (button == null)
            {
                throw new ArgumentNullException("button");
            }

            // The button's FunctionId is sent as the add-on id, ItemId as the view name and
            // ControlType as the item type.
            return CanExecuteButtonAction(button.FunctionId, button.ItemId, button.ControlType, pathList);
        }

        /// <summary>
        /// Confirm file execution of actionbutton processing.
        /// </summary>
        /// <param name="addonId">AddOnId</param>
        /// <param name="viewName">ViewName</param>
        /// <param name="type">Type</param>
        /// <param name="pathList">The list of path.</param>
        /// <returns>Return the confirmation result.</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>       
        internal static bool CanExecuteButtonAction(string addonId, string viewName, VAItemType type, IList<string> pathList)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return false;
            // The controller check runs first, so with no controller the method answers false even
            // when arguments are missing. This request carries no TargetName, sends pathList with
            // the check itself, and labels failures as BaseUnit.
            try
            {
                // Argument null check
                if (string.IsNullOrEmpty(addonId) || pathList == null)
                {
                    // This exception is raised inside the try and isn't a VAException, so the
                    // general catch below turns it into false. The parameter name given is
                    // "button" whether addonId or pathList was missing.
                    string paramName = "button";
                    throw new ArgumentNullException(paramName);
                }

                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    ActionName = ActionNames.CanExecuteButtonAction.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(string), addonId),
                        new Tuple<Type, object>(typeof(string), viewName),
                        new Tuple<Type, object>(typeof(VAItemType), type),
                        new Tuple<Type, object>(typeof(IList<string>), pathList),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    // A non-shutdown failure answers false, the same as a host that says the
                    // action can't run.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.BaseUnit.ToString(), ActionNames.CanExecuteButtonAction.ToString(), resultCode);
                    return false;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is bool))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.BaseUnit.ToString(), ActionNames.CanExecuteButtonAction.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return false;
                }

                return (bool)aORequestPara.OutParam;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception)
            {
                // Missing arguments also end here, as false.
                return false;
            }
        }

        /// <summary>
        /// Execute actionbutton processing.
        /// </summary>
        /// <param name="button">ActionButtonItem</param>
        /// <param name="pathList">The path list to confirm.</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception> 
        internal static void ExecuteButtonAction(ActionButtonItem button, IList<string> pathList)
        {
            // Same null rule as CanExecuteButtonAction: a null button is thrown straight to the
            // caller.
            if (button == null)
            {
                throw new ArgumentNullException("button");
            }

            // Same field mapping as the check: FunctionId becomes targetName, ItemId viewName and
            // ControlType type.
            ExecuteButtonAction(button.FunctionId, button.ItemId, button.ControlType, pathList);
        }

        /// <summary>
        /// Execute actionbutton processing.
        /// </summary>
        /// <param name="targetName">AddOnId</param>
        /// <param name="viewName">ViewName</param>
        /// <param name="type">itemtype</param>
        /// <param name="pathList">The path list to confirm.</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception> 
        internal static void ExecuteButtonAction(string targetName, string viewName, VAItemType type, IList<string> pathList)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return;
            // Two requests run in order: when there are paths, SetImages is sent to the add-on
            // named by targetName; then ExecuteButtonAction is sent with no TargetName. If
            // SetImages fails with a non-shutdown code the method returns before the action
            // request, so the action isn't run.
            try
            {
                // SetImages
                if (pathList != null && pathList.Count > 0)
                {
                    // Create RequestParam
                    RequestParam aORequestPara = new RequestParam
                    {
                        TargetName = targetName,
                        ActionName = ActionNames.SetImages.ToString(),
                        InParams = new List<Tuple<Type, object>>
                        {
                            new Tuple<Type, object>(typeof(IList<string>), pathList),
                        }
                    };

                    // Call request process
                    uint setImageResultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                    // Check the result code
                    if (!VAResultCode.IsSuccess(setImageResultCode))
                    {
                        // SetImages errors are labelled with the add-on's own target string,
                        // unlike the action errors below, which are labelled BaseUnit.
                        ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, targetName, ActionNames.SetImages.ToString(), setImageResultCode);
                        return;
                    }

                    // Check the AO param
                    if (!(aORequestPara.OutParam is uint))
                    {
                        ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, targetName, ActionNames.SetImages.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                        return;
                    }
                    // The add-on reports its own result for SetImages in OutParam; a failing value
                    // there also stops the method before the action request.
                    uint funcResultCode = (uint)aORequestPara.OutParam;
                    if (!VAResultCode.IsSuccess(funcResultCode))
                    {
                        ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, targetName, ActionNames.SetImages.ToString(), funcResultCode);
                        return;
                    } 
                }

                // Create RequestParam
                RequestParam aORequestPara2 = new RequestParam
                {
                    ActionName = ActionNames.ExecuteButtonAction.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(string), targetName),
                        new Tuple<Type, object>(typeof(string), viewName),
                        new Tuple<Type, object>(typeof(VAItemType), type),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara2);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    // The action request carries no paths; with a null or empty pathList the
                    // SetImages step is skipped and only this request is made.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.BaseUnit.ToString(), ActionNames.ExecuteButtonAction.ToString(), resultCode);
                    return;
                }

                // Check the AO param
                if (!(aORequestPara2.OutParam is uint))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.BaseUnit.ToString(), ActionNames.ExecuteButtonAction.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return;
                }
                // Example: the call returns a success code but OutParam holds a failing code; that
                // OutParam code is what gets reported.
                uint funcResultCode2 = (uint)aORequestPara2.OutParam;
                if (!VAResultCode.IsSuccess(funcResultCode2))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.BaseUnit.ToString(), ActionNames.ExecuteButtonAction.ToString(), funcResultCode2);
                    return;
                }
            }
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
        #endregion " " Execute AddOn Unit Service "

        #region " " Common "
        /// <summary>
        /// Get current main window.
        /// </summary>
        /// <returns>current main window</returns>
        internal static Window GetCurrentMainWindow()
        {
            // Check, get parent window handle, Execute Dialog
            if (CalendarAddOnMain.IBaseUnitController == null) return Application.Current.MainWindow;

            // Create RequestParam
            RequestParam aORequestPara = new RequestParam
            {
                ActionName = ActionNames.GetCurrentMainWindow.ToString(),
            };

            // Call request process
            uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

            // Check the result
            if ((!VAResultCode.IsSuccess(resultCode)) || (!(aORequestPara.OutParam is Window)))
            {
                // Any failing code, or an OutParam that isn't a Window, falls back to
                // Application.Current.MainWindow, as a missing controller does. There is no try
                // block, so an exception from RequestProcess reaches the caller as is.
                return Application.Current.MainWindow;
            }
            else
            {
                // The is-check in the condition guarantees this cast succeeds.
                return (Window)aORequestPara.OutParam;
            }
        }

        /// <summary>
        /// When to return an error result code to throw an exception.
        /// </summary>
        /// <param name="errorType">
        /// Type of RequestProcess error
        /// </param>
        /// <param name="targetName">
        /// TargetName of RequestParam
        /// </param>
        /// <param name="actionName">
        /// ActionName of RequestParam
        /// </param>
        /// <param name="resultCode">
        /// Result code
        /// </param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception>
        internal static void ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType errorType, string targetName, string actionName, uint resultCode)
        {
            // The method throws inside its own try and catches the result, so its real outcome is
            // to raise the typed exception only when VAResultCode.IsShutdown holds for resultCode
            // and otherwise return normally. Every caller relies on this by following the call
            // with a return of its fallback value.
            try
            {
                // The message records the error type, target, action and the Result part taken
                // from the code, for example "RequestProcess Error [ Type : OutParam, TargetName :
                // OcrLink, ActionName : ExecuteOcr, Result : ... ]".
                string message = string.Format(
                    CultureInfo.CurrentCulture,
                    "RequestProcess Error [ Type : {0}, TargetName : {1}, ActionName : {2}, Result : {3} ]",
                    errorType.ToString(),
                    targetName,
                    actionName,
                    VAResultCode.GetResult(resultCode).ToString());

                // Only three Result values get their own exception type: OutOfMemory, DiskFull and
                // ApplicationFileError; every other result becomes a VAUnknownException. GetResult
                // is evaluated again for each comparison.
                if (VAResultCode.GetResult(resultCode) == VAResultCode.Result.OutOfMemory)
                {
                    throw new VAOutOfMemoryException(message);
                }
                else if (VAResultCode.GetResult(resultCode) == VAResultCode.Result.DiskFull)
                {
                    throw new VADiskFullException(message);
                }
                else if (VAResultCode.GetResult(resultCode) == VAResultCode.Result.ApplicationFileError)
                {
                    throw new VAApplicationFileException(message);
                }
                else
                {
                    throw new VAUnknownException(message);
                }
            }
            catch (VAException)
            {
                // For a code that isn't a shutdown code the exception is dropped here and the
                // method returns normally.
                if (VAResultCode.IsShutdown(resultCode))
                {
                    // The rethrow keeps the typed exception built above, so a shutdown code whose
                    // Result is OutOfMemory still arrives as VAOutOfMemoryException.
                    throw;
                }
            }
        }

        #endregion " " Common "

        #region " " MainUnit "

        /// <summary>
        /// Execute to display Wait Dialog.
        /// </summary>
        /// <param name="waitDialogViewModel">waitDialogViewModel</param>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAException">Others Exceptions</exception> 
        internal static void ExecuteWaitDialog(WaitDialogViewModel waitDialogViewModel)
        {
            // Check
            if (CalendarAddOnMain.IBaseUnitController == null) return;
            // The view model is sent as a plain object input to the ShowDialog action, with no
            // TargetName; RequestShowEventDialog uses the same action for the event edit dialog.
            try
            {
                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    ActionName = ActionNames.ShowDialog.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(object), waitDialogViewModel),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.BaseUnit.ToString(), ActionNames.ShowDialog.ToString(), resultCode);
                    return;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is uint))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.BaseUnit.ToString(), ActionNames.ShowDialog.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                    return;
                }
                // ShowDialog reports its own result as a uint in OutParam; a failing value there
                // is raised or swallowed like any other failure.
                uint funcResultCode = (uint)aORequestPara.OutParam;
                if (!VAResultCode.IsSuccess(funcResultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.BaseUnit.ToString(), ActionNames.ShowDialog.ToString(), funcResultCode);
                    return;
                }
            }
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

        /// <summary>
        /// Create the Items List From Xml File
        /// </summary>
        /// <param name="xmlText">Xml file text</param>
        /// <returns>Items List</returns>
        /// <exception cref="Selnevel.VeinApp.Common.Exceptions.VAOutOfMemoryException">VAOutOfMemoryException</exception>
        public static IList<VAItemBase> CreateActionButtonItem(string xmlText)
        {
            // With no controller set, the RequestProcess call below throws, and the general catch
            // returns null.
            try
            {
                // The list is created before the request so every non-shutdown failure can return
                // it empty; callers get an empty list for host failures but null for unexpected
                // exceptions.
                IList<VAItemBase> aOActionButtonItemList = new List<VAItemBase>();

                // Initialize
                string actionName = ActionNames.GetButtonItemDictionaries.ToString();

                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    ActionName = ActionNames.GetButtonItemDictionaries.ToString(),
                    InParams = new List<Tuple<Type, object>>(),
                };
                // The XML text is the only input; the reply expected in OutParam is a List of
                // string-to-object dictionaries, one per item built below.
                aORequestPara.InParams.Add(new Tuple<Type, object>(typeof(string), xmlText));

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.BaseUnit.ToString(), actionName, resultCode);
                    return aOActionButtonItemList;
                }

                // Check the AO param
                if (!(aORequestPara.OutParam is List<Dictionary<string, object>>))
                {
                    // Errors in this method are built with Module.None, unlike the Module.Common
                    // codes used by the other methods.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.BaseUnit.ToString(), actionName, VAResultCode.Error(VAResultCode.Module.None, VAResultCode.Result.InvalidParam));
                    return aOActionButtonItemList;
                }

                List<Dictionary<string, object>> actionButtonDictionaryList = aORequestPara.OutParam as List<Dictionary<string, object>>;
                if (actionButtonDictionaryList == null)
                {
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.BaseUnit.ToString(), actionName, VAResultCode.Error(VAResultCode.Module.None, VAResultCode.Result.InvalidXml));
                    return aOActionButtonItemList;
                }

                // Each dictionary becomes an ActionButtonItem that also receives the controller;
                // an empty reply list gives an empty result. The items are stored as VAItemBase,
                // so ActionButtonItem must derive from it.
                foreach (var item in actionButtonDictionaryList)
                {
                    // Add the list from Dictionary
                    aOActionButtonItemList.Add(new ActionButtonItem(CalendarAddOnMain.IBaseUnitController, item));
                }

                return aOActionButtonItemList;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                // Out-of-memory is wrapped in VAOutOfMemoryException as in the other methods.
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception)
            {
                // Other exceptions, including one from an ActionButtonItem constructor, discard
                // any items built so far and return null.
                return null;
            }
        }

        /// <summary>
        /// Display the edit event dialog.
        /// ※ The designated event target will be changed according to edit results.
        /// </summary>
        /// <param name="eventMasterDataObj">Events to be edited</param>
        /// <param name="images">Event media</param>
        /// <param name="dialogTitle">Dialog title</param>
        /// <returns>Edit results(editing canceled:null)</returns>
        public static EventMasterData RequestShowEventDialog(EventMasterData eventMasterDataObj
            , ImageData[] images, string dialogTitle)
        {

            // check the input data
            if (eventMasterDataObj == null)
            {
                // A null event returns before background registering is stopped, so no stop and
                // restart pair runs.
                return null;
            }

            // Stop the registrations of CaSPER
            CasperHelper.StopBackgroundRegistering();
            // StopBackgroundRegistering is called just before this try and
            // StartBackgroundRegistering in its finally, so registering resumes whether the dialog
            // is confirmed, cancelled, fails or throws. New early returns belong inside the try to
            // keep the pair balanced.
            try
            {
                // Create the working object of editing results
                EventMasterData eventMasterData = eventMasterDataObj;

                // Create Event Edit View Model
                EventEditViewModel eventEditViewModel = new EventEditViewModel(eventMasterDataObj, images);

                // Setting of eventEditViewModel
                eventEditViewModel.WindowStyle = WindowStyle.None;
                // Both window settings are made on the view model before it is sent; a WPF window
                // accepts AllowsTransparency true only together with WindowStyle None.
                eventEditViewModel.AllowsTransparency = true;
                // The title passed in is used as given.
                eventEditViewModel.DialogTitle = dialogTitle;

                // Create RequestParam
                RequestParam aORequestPara = new RequestParam
                {
                    ActionName = ActionNames.ShowDialog.ToString(),
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(object), eventEditViewModel),
                    }
                };

                // Call request process
                uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

                // Check the result code
                if (!VAResultCode.IsSuccess(resultCode))
                {
                    // On a non-shutdown failure the method returns null, the same value as a
                    // cancelled edit, and the main window isn't reactivated; the finally still
                    // restarts registering.
                    ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.BaseUnit.ToString(), ActionNames.ShowDialog.ToString(), resultCode);
                    return null;
                }

                // set the acquisition results
                if (eventEditViewModel.DialogResult == true)
                {
                    // Add medium only when the new addition is completed
                    if (eventEditViewModel.IsNewEvent && eventEditViewModel.ImagesDataViewModel.IsEnabled)
                    {
                        // Reached only when DialogResult is true and the dialog was for a new
                        // event with an enabled image section; confirming an edit of an existing
                        // event leaves Images untouched here. eventMasterData is the caller's
                        // object, not a copy, so the caller's own event gains the images.
                        eventMasterData.Images.AddRange(images);
                    }
                }
                else
                {
                    // Cancel the Edit
                    eventMasterData = null;
                }

                // Activate MainWindow
                Window parentWindow = GetCurrentMainWindow();
                // The window comes from GetCurrentMainWindow, which falls back to the
                // application's main window; this check covers the case where that is null as
                // well.
                if (parentWindow != null)
                {
                    parentWindow.Activate();
                }

                // Returns the caller's object on confirm, with any changes the view model made to
                // it, or null on cancel.
                return eventMasterData;
            }
            finally
            {
                // End of running the CaSPER process
                CasperHelper.StartBackgroundRegistering();
            }
        }

        /// <summary>
        /// Show Message Box
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="buttonType">buttonType</param>
        /// <param name="iconType">iconType</param>
        /// <param name="defaultResult">defaultResult</param>
        /// <returns>messagebox result</returns>
        public static bool? ShowMessageBox(string message, MessageBoxButton buttonType, MessageBoxImage iconType, MessageBoxResult defaultResult)
        {
            // This method has neither a controller check nor a try block, so with no controller
            // the RequestProcess call throws straight to the caller, and exceptions from
            // RequestProcess are not wrapped. TargetName is set to null explicitly.
            RequestParam aORequestPara = new RequestParam
            {
                TargetName = null,
                ActionName = ActionNames.ShowMessageBox.ToString(),
                InParams = new List<Tuple<Type, object>>(),
            };
            // Inputs are positional: message text, buttons, icon, then default result, each tagged
            // with its WPF enum type.
            aORequestPara.InParams.Add(new Tuple<Type, object>(typeof(string), message));
            aORequestPara.InParams.Add(new Tuple<Type, object>(typeof(MessageBoxButton), buttonType));
            aORequestPara.InParams.Add(new Tuple<Type, object>(typeof(MessageBoxImage), iconType));
            aORequestPara.InParams.Add(new Tuple<Type, object>(typeof(MessageBoxResult), defaultResult));

            // Call request process
            uint resultCode = CalendarAddOnMain.IBaseUnitController.RequestProcess(aORequestPara);

            // Check the result code
            if (!VAResultCode.IsSuccess(resultCode))
            {
                // A non-shutdown failure returns false, the same value as a No answer.
                ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.ResultCode, TargetNames.BaseUnit.ToString(), ActionNames.ShowMessageBox.ToString(), resultCode);
                return false;
            }

            // Check the AO param 
            if (!(aORequestPara.OutParam is MessageBoxResult))
            {
                // An OutParam that isn't a MessageBoxResult is reported with a Common InvalidParam
                // code, like the other methods.
                ThrowRequestProcessException(CalendarAddOnHelper.RequestProcessErrorType.OutParam, TargetNames.BaseUnit.ToString(), ActionNames.ShowMessageBox.ToString(), VAResultCode.Error(VAResultCode.Module.Common, VAResultCode.Result.InvalidParam));
                return false;
            }

            // After the is-check the nullable always holds a value; GetValueOrDefault would
            // otherwise give MessageBoxResult.None.
            MessageBoxResult? messageBoxResult = aORequestPara.OutParam as MessageBoxResult?;
            // Results map to three states: OK or Yes gives true, Cancel gives null, and No, None
            // or anything else gives false. Example: a Yes/No/Cancel box where Cancel is picked
            // returns null, so callers must test for null separately from false.
            switch (messageBoxResult.GetValueOrDefault())
            {
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.Cancel:
                    return null;
                case MessageBoxResult.No:
                case MessageBoxResult.None:
                default:
                    return false;
            }
        }
        #endregion " " MainUnit "

        #endregion " CalendarAddOnHelper - AddOn-Helper "
    }
}
