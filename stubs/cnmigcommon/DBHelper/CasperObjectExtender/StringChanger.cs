// Stand-in for the host application: a new value for one property of a database object.
using System;

namespace Selnevel.VeinApp.Helper.DBHelper.CasperObjectExtender
{
    public class StringChanger
    {
        private StringChanger(string value)
        {
            Value = value;
        }

        internal string Value { get; private set; }

        public static StringChanger Updater(string value)
        {
            return new StringChanger(value);
        }
    }
}
