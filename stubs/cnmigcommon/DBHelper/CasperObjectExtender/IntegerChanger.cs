// Stand-in for the host application: a new value for one property of a database object.
using System;

namespace Selnevel.VeinApp.Helper.DBHelper.CasperObjectExtender
{
    public class IntegerChanger
    {
        private IntegerChanger(int value)
        {
            Value = value;
        }

        internal int Value { get; private set; }

        public static IntegerChanger Updater(int value)
        {
            return new IntegerChanger(value);
        }
    }
}
