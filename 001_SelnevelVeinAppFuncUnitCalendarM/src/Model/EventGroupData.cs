/*
 * Holds a list of event master data records on a data-model base.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Model
{
    public class EventGroupData : DataModelBase
    {
        public IList<EventMasterData> EventMasterDataList { get; private set; }

        public EventGroupData()
        {
            this.EventMasterDataList = new Collection<EventMasterData>();
        }

        /// <summary>
        /// Stores the given list reference itself, so later changes to the caller's list show up
        /// here.
        /// </summary>
        public EventGroupData(IList<EventMasterData> dataList)
        {
            this.EventMasterDataList = dataList;
        }

    }

}
