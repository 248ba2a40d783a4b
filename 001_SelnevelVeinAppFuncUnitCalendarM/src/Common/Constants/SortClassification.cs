/*
 * The three keys a sort can use, with Date as zero.
 */
using System;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants
{
    public enum SortClassification
    {
        Date,
        Type,
        Name
    }
}
