// Stand-in for the host application: drag and drop through the host, which lets a drop land on other
// add-ons (its global menu). The parameter carries the source add-on and view and, at its top level, each
// entry of the data (the dragged paths under CommonDefine.DragSourceDataParamPathList), where a drop target reads them.
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Common.Utilities
{
    public static class DragDropEx
    {
        public static IDataObject CreateGlobalMenuParameter(string addOnName, string viewName, DragDropEffects effects, DragDropEffects allowedEffects, object data)
        {
            var dataObject = new DataObject();
            dataObject.SetData(CommonDefine.DragSourceDataAddOnName, addOnName);
            dataObject.SetData(CommonDefine.DragSourceDataViewName, viewName);
            dataObject.SetData(typeof(DragDropEffects), allowedEffects);
            foreach (var entry in (IDictionary<string, object>)data)
            {
                dataObject.SetData(entry.Key, entry.Value);
            }
            return dataObject;
        }

        public static DragDropEffects DoDragDropGlobalMenu(IBaseUnitController controller, DependencyObject source, IDataObject data)
        {
            object allowed = data.GetData(typeof(DragDropEffects));
            return DragDrop.DoDragDrop(source, data, allowed is DragDropEffects ? (DragDropEffects)allowed : DragDropEffects.Copy);
        }
    }
}
