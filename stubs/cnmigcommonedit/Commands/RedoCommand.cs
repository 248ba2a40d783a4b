// Stand-in for the host application: an entry of the redo stack.
using System;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Commands
{
    public class RedoCommand
    {
        public Action<int> RedoExecuteMethod { get; set; }

        public int Number { get; set; }

        public Action<int> DeleteDataExecuteMethod { get; set; }
    }
}
