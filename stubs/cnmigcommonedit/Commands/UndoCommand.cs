// Stand-in for the host application: an entry of the undo stack.
using System;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Commands
{
    public class UndoCommand
    {
        public Action<int> UndoExecuteMethod { get; set; }

        public int Number { get; set; }

        public Action<int> PostProcessExecuteMethod { get; set; }
    }
}
