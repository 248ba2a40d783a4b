// Stand-in for the host application: a new value for one property of a database object.
using System;

namespace Selnevel.VeinApp.Helper.DBHelper.CasperObjectExtender
{
    public class DateTimeChanger
    {
        private DateTimeChanger(DateTime value)
        {
            Value = value;
        }

        internal DateTime Value { get; private set; }

        public static DateTimeChanger Updater(DateTime value)
        {
            return new DateTimeChanger(value);
        }
    }
}
