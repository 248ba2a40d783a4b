/*
 * Holds the event labels that fall in one calendar month, kept in order of start date and event
 * id, and raises collection notices as labels come and go. Initialize pulls labels out of event
 * managers and keeps those for which InMonth accepts MonthDate. Each kept label goes through Add,
 * which finds its insert position with BinarySearchTreeUtil over a fresh array copy keyed by
 * EventLabelSearchKeyFormatter. Remove drops a label by equality, and ChangeEventVisibility sets
 * the visibility of every held label at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections.Specialized;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.Common.CommonClasses;
using System.Windows;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
    /// <summary>
    /// MonthEventLabelManager
    /// </summary>
    internal class MonthEventLabelManager : IMonthEventLabelManager, INotifyCollectionChanged
    {
        /// <summary>
        /// _eventLabels
        /// </summary>
        private List<EventLabelViewModel> _eventLabels;

        /// <summary>
        /// 月カレンダー描画用のイベントラベル管理クラス
        /// </summary>
        /// <param name="month">対象の月。</param>
        public MonthEventLabelManager(DateTime month)
        {
            this.MonthDate = month;
            _eventLabels = new List<EventLabelViewModel>();
        }

        /// <summary>
        /// イニシャライズ
        /// </summary>
        /// <param name="eventManagers"></param>
        public void Initialize(EventLabelViewModelManager[] eventManagers)
        {
            // Nothing is cleared first, so labels from earlier calls stay and the new ones are
            // merged in among them.
            if (eventManagers == null || eventManagers.Length <= 0)
            {
                return;
            }

            foreach (EventLabelViewModelManager manager in eventManagers)
            {
                if (manager != null)
                {
                    EventLabelViewModel[] labels = manager.GetLabels();

                    if (labels != null && labels.Length > 0)
                    {
                        foreach (EventLabelViewModel label in labels)
                        {
                            if (label != null && label.InMonth(MonthDate))
                            {
                                // Each accepted label raises its own Add notice, so one manager
                                // with several in-month labels produces several notices.
                                this.Add(label);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add
        /// 適正な位置に挿入する
        /// </summary>
        /// <param name="addItem"></param>
        public void Add(EventLabelViewModel addItem)
        {
            if (addItem == null)
            {
                return;
            }

            if (_eventLabels == null)
            {
                return;
            }

            // The default formatter keys on EventID, so sub-events of one event that start on the
            // same day share a key.
            int position = BinarySearchTreeUtil.GetInsertPosition<EventLabelViewModel>(
                _eventLabels.ToArray(), addItem, new EventLabelSearchKeyFormatter());
            // A negative position leaves the label out of the list and raises no notice.
            if (position >= 0)
            {
                _eventLabels.Insert(position, addItem);

                if (CollectionChanged != null)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addItem));
                }
            }
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="removeItem"></param>
        public void Remove(EventLabelViewModel removeItem)
        {
            // Only the first matching entry is removed, and the notice is raised only when
            // something was actually removed.
            if (_eventLabels.Remove(removeItem))
            {
                if (CollectionChanged != null)
                {
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removeItem));
                }
            }
        }

        /// <summary>
        /// ChangeEventVisibility
        ///  イベントラベルの表示非表示を変更する
        /// </summary>
        /// <param name="visibility"></param>
        public void ChangeEventVisibility(Visibility visibility)
        {
            if (_eventLabels == null)
            {
                return;
            }

            // Changing visibility raises no collection notice, because the list itself is
            // unchanged.
            foreach (var label in _eventLabels)
            {
                if (label != null)
                {
                    ((UIElementViewModel)label).Visibility = visibility;
                }
            }
        }

        /// <summary>
        /// 対象となる月。
        /// </summary>
        public DateTime MonthDate
        {
            get;
            private set;
        }

        /// <summary>
        /// この管理クラスが保持するイベントラベル情報。
        /// </summary>
        public EventLabelViewModel[] EventLabels
        {
            get
            {
                if (_eventLabels == null)
                {
                    return null;
                }

                // ToArray copies the list, so edits to the returned array do not reach the stored
                // labels.
                return _eventLabels.ToArray();
            }
        }

        #region INotifyCollectionChanged メンバ

        /// <summary>
        /// CollectionChanged
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion INotifyCollectionChanged メンバ
    }
}
