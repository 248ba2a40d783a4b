// Stand-in for the host application: a call back from the detail view with its current context.
using System.Collections.Generic;

namespace Selnevel.VeinApp.Helper.DetailView
{
    public delegate void DetailViewCallback(Dictionary<string, object> context);
}
