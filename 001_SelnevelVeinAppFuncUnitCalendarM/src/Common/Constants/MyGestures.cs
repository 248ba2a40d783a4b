/*
 * Gesture identifiers for calendar commands, numbered upward from 10001 so that none meets None at
 * zero.
 */
namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants
{
    public enum MyGestures
    {
        None=0,
        Open=10001,
        /// <summary>
        /// Members after Open take implicit values, so inserting or reordering one shifts every
        /// later number.
        /// </summary>
        Rename,
        Delete,
        SelectAll,
        OpenFolder,
        /// <summary>
        /// SetRateZero through SetRateFive run from 10006 to 10011, so SetRateZero plus a rating
        /// from 0 to 5 gives that rating's member.
        /// </summary>
        SetRateZero,
        SetRateOne,
        SetRateTwo,
        SetRateThree,
        SetRateFour,
        SetRateFive,
        SortDate,
        SortType,
        SortName,
        SortAscendingOrder,
        SortDescendingOrder,
        ShowEventBar,
        HideEventBar,
        RegisterEvent,
        ImageFix,
        Effect,
        Ocr,
        Print,
        /// <summary>
        /// The context-menu variants repeat the sort and select-all commands under values of their
        /// own.
        /// </summary>
        ContextMenuSortDate,
        ContextMenuSortType,
        ContextMenuSortName,
        ContextMenuSortAscendingOrder,
        ContextMenuSortDescendingOrder,
        ContextMenuSelectAll,
        SetFavorites,
        ShowEvent,
        SetSort,
        ContextMenuSetSort,
    }
}
