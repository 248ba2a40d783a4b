/*
 * Two enums number the action buttons: each function takes a multiple of 100, and its items count
 * up from that function's value plus one.
 */
using System.Xml.Serialization;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants
{
    public enum ActionButtonFunctionId
    {
        None=0,
        ImageFix=100,
        MovieCapture=200,
        PdfEdit=300,
        Person=400,
    }

    public enum ActionButtonItemId
    {
        None=0,
        ImageFix=(int)ActionButtonFunctionId.ImageFix+1,
        /// <summary>
        /// Effect takes 102, right after ImageFix at 101, so both stay in the image-fix block.
        /// </summary>
        Effect,
        MovieCaptureAddOnView=(int)ActionButtonFunctionId.MovieCapture+1,
        PdfEditAddOnView=(int)ActionButtonFunctionId.PdfEdit+1,
        PersonDetailView=(int)ActionButtonFunctionId.Person+1,
    }
}
