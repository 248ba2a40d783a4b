/*
 * Turns the selected calendar day view models into an ascending DateTime array by binary
 * insertion. Each day's position in the already sorted list comes from get_InsertPos.
 * get_InsertPos repeatedly splits the array into a first half of ceil(n/2) elements and a second
 * half of floor(n/2) elements, stopping when one element remains. It compares the date against the
 * last element of the first half and counts how many elements fall before it. The sort builds a
 * new array rather than reordering a view.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// 日付にてソートを行う<br/>
    /// WPF標準のSortDescriptionを使用してもClassの先頭のデータのソートしか行われません<br/>
    /// ICollectionViewを使用しての独自ソートはその別のViewなのでClassの元の配列が変わりません<br/>
    /// そのため二分探索で挿入位置を求めて並び替えます
    /// </summary>
    internal static class DaySortUtil
    {
        /// <summary>
        /// 日付を考慮した計算に使用する定数
        /// </summary>
        private static int SPLIT_HALF = 2;

        /// <summary>
        /// 選択されている日付を時系列順に並び替え取得
        /// </summary>
        /// <param name="selectedObjects"></param>
        /// <returns></returns>
        public static DateTime[] GetSelectedDaysDateTime(object[] selectedObjects)
        {
            // Null or empty input returns null, not an empty array.
            if (selectedObjects == null || selectedObjects.Length <= 0)
            {
                return null;
            }

            //  並び替え
            List<DateTime> _allDays = new List<DateTime>();
            foreach (var _target in selectedObjects)
            {
                CalendarGroupDayViewModel _day = _target as CalendarGroupDayViewModel;
                if (_day == null)
                {
                    // Processing stops at the first object that is not a
                    // CalendarGroupDayViewModel, and the days collected so far are returned.
                    break;
                }

                // _allDays stays ascending after every insert, and ToArray hands the search a
                // snapshot of it.
                int _getPos = get_InsertPos(_allDays.ToArray(), _day.Day);
                if (_getPos < 0)
                {
                    continue;
                }

                // Equal dates are kept, and each new one is inserted before the existing equal
                // date.
                _allDays.Insert(_getPos, _day.Day);
            }

            return _allDays.ToArray();
        }

        #region "DichotomousSearch"

        /// <summary>
        /// 挿入位置を取得
        /// </summary>
        /// <remarks>
        /// 間の値で判定し配列の状態を間の値に成るまで繰り返す<br/>
        /// 間の値を見つけた場合検索位置を進刃た数
        /// </remarks>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private static int get_InsertPos(DateTime[] list, DateTime item)
        {
            if (list == null)
            {
                // Only a null list gives -1, and an empty list gives position 0.
                return -1;
            }

            //  挿入位置
            int ret = 0;

            var targetList = list;
            //  要素数無しor要素数が１に成るまで実施
            if (list.Length > 0)
            {
                int listLen;
                // listLen is the length at the start of each pass, so the final pass compares
                // against a single element and decides whether to add one more. Example: for
                // [1,3,5] and 4, the first pass finds mid 3, 4>3 makes ret 2 and leaves [5], then
                // 4<=5 ends the loop with ret 2, giving [1,3,4,5].
                do
                {
                    //  要素数を保持
                    listLen = targetList.Length;

                    //  分割したポジションとして中央値を取得
                    DateTime midDt = select_CenterNode(targetList);

                    #region "選択したデータ内にあるのか"
                    //  検索データが中間値より大きいか小さいか
                    int pos = targetList.Length / SPLIT_HALF;
                    int rest = targetList.Length % SPLIT_HALF;

                    // midDt is the last element of the first half, so a date less than or equal to
                    // it belongs in that half. Otherwise all ceil(n/2) elements of the first half
                    // lie before the date, and ret advances by that count.
                    if (item.CompareTo(midDt) <= 0)
                    {
                        //  中間値以前のデータにあり
                        //  配列から前半部分のみを取り出したもの使用する
                        targetList = select_LeftNodes(targetList);
                    }
                    else
                    {
                        //  挿入位置を中盤値からに変更
                        ret += pos + rest;
                        //  中間値より後ろにあるので
                        //  配列から後半部分のみを取り出したもの使用する
                        targetList = select_RightNodes(targetList);
                    }
                    #endregion "選択したデータ内にあるのか"

                //  要素数が1以下に成っていないか
                } while (listLen != 1);
            }

            // This is the count of elements ordered before the item, from 0 to the list length;
            // for [1,3,5] and 6 it is 3.
            return ret;
        }



        #region "中間配列選択系"
        /// <summary>
        /// 配列の中間で値を返す
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static DateTime select_CenterNode(DateTime[] source)
        {
            string parameterName = "source";

            if (source == null || source.Length <= 0)
            {
                // Thrown for a null or empty array.
                throw new ArgumentException(parameterName);
            }

            int pos = source.Length / SPLIT_HALF;
            int rest = source.Length % SPLIT_HALF;

            // Gives the index ceil(n/2)-1, the last element of the first half: n=5 gives 2 and n=4
            // gives 1.
            int ret = pos - (1 - rest);

            return source[ret];
        }

        /// <summary>
        /// 配列から要素数から半分を取得した間から以下の要素を取得
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static DateTime[] select_LeftNodes(DateTime[] source)
        {
            if (source == null || source.Length <= 0)
            {
                return null;
            }

            int pos = source.Length / SPLIT_HALF;
            int rest = source.Length % SPLIT_HALF;

            List<DateTime> modifyArray = new List<DateTime>();
            // Keeps the first pos+rest elements, which is ceil(n/2): 5 elements keep 3, and 1
            // element keeps 1.
            for (int i = 0; i < pos + rest; i++)
            {
                //  要素数を超えていないか
                if (i >= source.Length)
                {
                    break;
                }

                //  要素追加
                modifyArray.Add(source[i]);
            }

            return modifyArray.ToArray();
        }

        /// <summary>
        /// 配列から要素数から半分を取得した間から以上の要素を取得
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static DateTime[] select_RightNodes(DateTime[] source)
        {
            if (source == null || source.Length <= 0)
            {
                return null;
            }

            int pos = source.Length / SPLIT_HALF;
            int rest = source.Length % SPLIT_HALF;

            List<DateTime> modifyArray = new List<DateTime>();
            // Keeps the remaining floor(n/2) elements, which is an empty array when n is 1.
            for (int i = pos + rest; i < source.Length; i++)
            {
                //  要素数を超えていないか
                if (i >= source.Length)
                {
                    break;
                }

                //  要素追加
                modifyArray.Add(source[i]);
            }

            return modifyArray.ToArray();
        }
        #endregion "中間配列選択系"
        #endregion "DichotomousSearch"
    }
}
