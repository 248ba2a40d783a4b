/*
 * Maps any object to an IComparable key, so keys can be compared.
 */
using System;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    internal interface ISearchKeyFormatter
    {
        IComparable GetSearchKey(object obj);
    }
}
