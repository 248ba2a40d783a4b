/*
 * Exposes an array of event labels and signals collection changes to it through
 * INotifyCollectionChanged.
 */
using System.Collections.Specialized;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
    public interface IMonthEventLabelManager : INotifyCollectionChanged
    {
        EventLabelViewModel[] EventLabels
        {
            get;
        }
    }
}
