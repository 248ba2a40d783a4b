/*
 * Sorts items into ascending order of a long key from ISearchKeyFormatter by binary insertion:
 * Sort puts each item at the index GetInsertPosition finds in the already sorted array.
 * GetInsertPosition narrows the array step by step, comparing against the node GetCenterNode picks
 * and moving into GetLeftNodes or GetRightNodes. Those halves rely on GetCenter and GetWeight,
 * which together give ceil(length / 2): the left half holds that many elements, including the
 * center node, and the right half holds the rest. A new item is placed before all existing items
 * with an equal key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper
{
    internal static class BinarySearchTreeUtil
    {
        /// <summary>
        /// Divisor for halving, as Length / 2 and Length % 2.
        /// </summary>
        private const int SPLIT_VALUE = 2;

        /// <summary>
        /// Sort function
        /// </summary>
        /// <typeparam name="T">sort value type</typeparam>
        /// <param name="source">IList source</param>
        /// <param name="formatter">formatter</param>
        /// <returns>sorted array</returns>
        public static T[] Sort<T>(IEnumerable source, ISearchKeyFormatter formatter)
        {
            // result is copied to a new array before each insertion, so the search always sees the
            // items placed so far, in sorted order.
            List<T> result = new List<T>();
            if (result != null)
            {
                T item;
                int insertPosition;
                foreach (object obj in source)
                {
                    // An element of another type makes the cast throw; when T allows null, null
                    // elements are skipped and left out of the result.
                    item = (T)obj;
                    if (item != null)
                    {
                        // GetInsertPosition only adds to zero, so the position is never negative.
                        insertPosition = GetInsertPosition(result.ToArray(), item, formatter);
                        if (insertPosition >= 0)
                        {
                            result.Insert(insertPosition, item);
                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Get Item insert position index
        /// </summary>
        /// <typeparam name="T">desc</typeparam>
        /// <param name="source">IList source</param>
        /// <param name="item">inserting item</param>
        /// <param name="formatter">formatter</param>
        /// <returns>inserting position</returns>
        public static int GetInsertPosition<T>(T[] source, T item, ISearchKeyFormatter formatter)
        {
            string className = "source";

            // Either argument null throws ArgumentException with the message "source"; an empty
            // source returns 0.
            if (source == null || formatter == null)
            {
                throw new ArgumentException(className);
            }

            int addIndex = 0;
            // The new item's key is read once and then compared with each center node's key.
            long itemSearchValue = (long)formatter.GetSearchKey(item);

            T[] searchTarget = source;
            if (source.Length > 0)
            {
                int searcxTargetLength;
                do
                {
                    // The loop tests the length from before narrowing, so the pass that starts
                    // with one element runs once and then ends the loop.
                    searcxTargetLength = searchTarget.Length;
                    T center = GetCenterNode(searchTarget);
                    // left + weight equals ceil(length / 2), the count of elements up to and
                    // including the center node.
                    int left = GetCenter(searchTarget);
                    int weight = GetWeight(searchTarget);
                    if (center != null)
                    {
                        long searchValue = (long)formatter.GetSearchKey(center);
                        // Keys less than or equal to the center go left, so equal keys land first.
                        // Example: inserting 20 into [10, 20, 30] goes left to [10, 20], then
                        // right past 10 (adding 1) to [20], then left; the result is 1.
                        if (itemSearchValue.CompareTo(searchValue) <= 0)
                        {
                            searchTarget = GetLeftNodes(searchTarget);
                        }
                        else
                        {
                            // Going right skips every element up to and including the center.
                            // Example: inserting 25 into [10, 20, 30]: 25 > 20 adds 2 and leaves
                            // [30]; 25 <= 30 adds nothing, so the position is 2.
                            addIndex += left + weight;
                            searchTarget = GetRightNodes(searchTarget);
                        }
                    }
                }
                while (searcxTargetLength != 1);
            }
            // Ranges from 0 (before every element) to source.Length (after every element).
            return addIndex;
        }


        /// <summary>
        /// Get center item
        /// </summary>
        /// <typeparam name="T">desc</typeparam>
        /// <param name="source">IList source</param>
        /// <returns>center item</returns>
        public static T GetCenterNode<T>(T[] source)
        {
            string className = "source";

            // Unlike GetLeftNodes and GetRightNodes, a null or empty array throws here.
            if (source == null || source.Length <= 0)
            {
                throw new ArgumentException(className);
            }


            // center - (1 - weight) is the middle index for an odd length and the lower middle for
            // an even one: length 5 gives 2, length 4 gives 1.
            int center = GetCenter(source);
            int weight = GetWeight(source);
            int calculationValue = center - (1 - weight);
            if (calculationValue < source.Length)
            {
                return source[calculationValue];
            }

            return default(T);
        }

        /// <summary>
        /// search left child elements
        /// </summary>
        /// <typeparam name="T">desc</typeparam>
        /// <param name="source">IList source</param>
        /// <returns>left child elements</returns>
        public static T[] GetLeftNodes<T>(T[] source)
        {
            if (source == null || source.Length <= 0)
            {
                // Null or empty input returns null, not an empty array.
                return null;
            }

            int centerIndex = GetCenter(source);
            int weight = GetWeight(source);
            List<T> leftNodes = new List<T>();
            // Takes the first center + weight elements, the center node included: length 5 gives
            // indices 0 to 2, length 4 gives 0 and 1.
            for (int calcCounter = 0; calcCounter < centerIndex + weight; calcCounter++)
            {
                if (calcCounter >= source.Length)
                {
                    break;
                }
                leftNodes.Add(source[calcCounter]);
            }

            return leftNodes.ToArray();
        }

        /// <summary>
        /// search right child elements
        /// </summary>
        /// <typeparam name="T">desc</typeparam>
        /// <param name="source">IList source</param>
        /// <returns>elements array</returns>
        public static T[] GetRightNodes<T>(T[] source)
        {
            if (source == null || source.Length <= 0)
            {
                return null;
            }

            int centerIndex = GetCenter(source);
            int weight = GetWeight(source);
            List<T> resultArray = new List<T>();
            // Starts right after the center node: length 5 gives indices 3 and 4, and length 1
            // gives an empty array.
            for (int calcCounter = centerIndex + weight; calcCounter < source.Length; calcCounter++)
            {
                if (calcCounter >= source.Length)
                {
                    break;
                }
                resultArray.Add(source[calcCounter]);
            }
            return resultArray.ToArray();
        }

        /// <summary>
        /// get center index
        /// </summary>
        /// <typeparam name="T">desc</typeparam>
        /// <param name="source">elements</param>
        /// <returns>center index</returns>
        private static int GetCenter<T>(T[] source)
        {
            int result = 0;

            if (source != null && source.Length > 0)
            {
                // Integer division: length 5 gives 2 and length 4 gives 2; null or empty gives 0.
                result = source.Length / SPLIT_VALUE;
            }

            return result;
        }

        /// <summary>
        /// get weight
        /// </summary>
        /// <typeparam name="T">desc</typeparam>
        /// <param name="source">elements</param>
        /// <returns>weight</returns>
        private static int GetWeight<T>(T[] source)
        {
            int result = 0;

            if (source != null && source.Length > 0)
            {
                // 1 for an odd length and 0 for an even one, so GetCenter + GetWeight rounds the
                // half up.
                result = source.Length % SPLIT_VALUE;
            }

            return result;
        }



    }
}
