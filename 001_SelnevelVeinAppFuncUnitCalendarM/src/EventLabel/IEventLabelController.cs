/*
 * Builds event labels for everything, one month or one event, copies a month's labels into a list
 * the caller supplies, and reports collection changes.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
    internal interface IEventLabelController : INotifyCollectionChanged
    {

        void CreateEventLabels();

        void CreateEventLabels(int year, int month);

        void CreateEventLabels(int eventId);

        void GetEventLabels(int year, int month, IList<EventLabelViewModel> output);
    }
}
