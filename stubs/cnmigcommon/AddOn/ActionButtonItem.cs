// Stand-in for the host application: one action button, built from the dictionary the host makes of an
// ActionControlElement (ControlType, FunctionId, ViewId, ...).
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Common.AddOn
{
    public class ActionButtonItem : VAItemBase
    {
        public ActionButtonItem(IBaseUnitController controller, Dictionary<string, object> item)
        {
            object value;
            VAItemType controlType;
            if (item.TryGetValue("ControlType", out value) && Enum.TryParse(value as string, out controlType))
            {
                ControlType = controlType;
            }
            FunctionId = item.TryGetValue("FunctionId", out value) ? value as string : null;
            ItemId = item.TryGetValue("ViewId", out value) ? value as string : null;
        }

        public VAItemType ControlType { get; private set; }

        public string FunctionId { get; private set; }

        public string ItemId { get; private set; }

        public bool HoldMode { get; set; }
    }
}
