/*
 * A SortedDictionary that raises CollectionChanged from Add, Remove and Clear. These methods hide
 * the base members with new instead of overriding them, so calls through a SortedDictionary or
 * IDictionary reference, or through the indexer, change the contents without notifying.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.CommonClasses
{
    public class NotifySortedDictionary<TKey, TValue> : SortedDictionary<TKey, TValue>, INotifyCollectionChanged
    {
        /// <summary>
        /// 変更を通知するイベント
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// コレクションに要素を追加する
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        new public void Add(TKey key, TValue value)
        {
            base.Add(key, value);
            if (CollectionChanged != null)
            {
                // base.Add throws on a duplicate key before the event, so no notification is
                // raised for a failed add. The event carries only the value, with no index.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value));
            }
        }

        /// <summary>
        /// コレクションから要素を削除する
        /// </summary>
        /// <param name="key">削除キー</param>
        new public bool Remove(TKey key)
        {
            TValue value;
            // The value is read before removal so the event can carry it. For a missing key it is
            // default(TValue), and no event is raised because Remove returns false.
            this.TryGetValue(key, out value);

            bool result = base.Remove(key);
            if (result && CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, value));
            }

            return result;
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Clear()
        {
            base.Clear();
            if (CollectionChanged != null)
            {
                // Clear raises a Reset with no items attached, and it fires even if the dictionary
                // was already empty.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
