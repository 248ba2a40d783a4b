/*
 * Keeps one calendar event's week segments together as a group of view models, keyed by each
 * segment's start date. The constructors split the root model's date span into week segments. Add
 * and Remove subscribe or unsubscribe each segment's PropertyChanged and raise CollectionChanged.
 * OnEventLabelPropertyChanged copies selection, hover, drag flags and display order from the
 * segment that changed to every segment, using a per-property lock so the copies don't recurse.
 * When a dragged segment's start or end date changes, the root model's span is updated, the
 * dragged segment is re-keyed, and the weeks it left or entered are removed or created.
 */
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
    /// <summary>
    /// イベントラベル View-Model 管理クラス
    /// </summary>
    internal class EventLabelViewModelManager : INotifyCollectionChanged
    {
        /// <summary>
        /// Shared by every segment model this class creates. StartDate and EndDate write through to
        /// it, so a drag changes the span for all segments at once. The public constructors set it
        /// and reject null.
        /// </summary>
        private EventLabelRootModel _eventLabelRootModel;

        /// <summary>
        /// Per-property-name re-entry guard, used only by OnEventLabelPropertyChanged. A name stays
        /// locked while its change is being copied to all segments, so notifications raised by
        /// those copies are ignored.
        /// </summary>
        private PropertyChangedLockManager _propertyManager;

        // Careful! Dictionary<TKey, TValue> can not maintain innner order of Key/Value pairs!
        private NotifySortedDictionary<DateTime, EventLabelViewModel> _eventLabels;

        /// <summary>
        /// Backing field for RenameCompleteCommand; it stays null when the first public constructor
        /// is used.
        /// </summary>
        private ICommand _renameCompleteCommand;
        #region コンストラクタ

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        private EventLabelViewModelManager()
        {
            // Runs before either public constructor body, so the collection exists before
            // CreateSubLabels adds to it.
            _eventLabels = new NotifySortedDictionary<DateTime, EventLabelViewModel>();
            _propertyManager = new PropertyChangedLockManager();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventLabelObject">イベントラベル</param>
        public EventLabelViewModelManager(EventLabelRootModel eventLabelObject, bool isSelect)
            : this()
        {
            if (eventLabelObject == null)
            {
                throw new ArgumentNullException(nameof(eventLabelObject));
            }

            _eventLabelRootModel = eventLabelObject;

            // Builds the initial week segments with display order 0 and the given selection.
            // RenameCompleteCommand is still null here, so these segments get no rename command.
            CreateSubLabels(this.StartDate, this.EndDate, 0, isSelect);
        }

        public EventLabelViewModelManager(EventLabelRootModel eventLabelObject, ICommand renameCompleteCommand, bool isSelect)
            : this()
        {
            if (eventLabelObject == null)
            {
                throw new ArgumentNullException(nameof(eventLabelObject));
            }

            _eventLabelRootModel = eventLabelObject;
            // Must be assigned before CreateSubLabels, which copies it into each segment it
            // creates.
            RenameCompleteCommand = renameCompleteCommand;

            CreateSubLabels(this.StartDate, EndDate, 0, isSelect);
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// イベントラベル取得
        /// </summary>
        /// <returns></returns>
        public EventLabelViewModel[] GetLabels()
        {
            // _eventLabels is set in the private constructor and never reassigned. The returned
            // array is a snapshot, so callers may add or remove segments while iterating it.
            if (this._eventLabels != null)
            {
                return this._eventLabels.Values.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Visibility一括更新
        /// </summary>
        /// <param name="value"></param>
        public void SetVisibility(Visibility value)
        {
            var labels = GetLabels();
            // A group without segments has nothing to update.
            if (labels == null || labels.Length <= 0)
            {
                return;
            }

            foreach (var label in labels)
            {
                if (label != null)
                {
                    label.Visibility = value;
                }
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 選択状態
        /// </summary>
        public bool IsSelected
        {
            get
            {
                var labels = this.GetLabels();
                if (labels == null || labels.Length <= 0)
                {
                    // An empty group counts as not selected.
                    return false;
                }

                // OnEventLabelIsSelectedChanged keeps every segment's IsSelected equal, so the
                // first segment stands for the whole group. Add never stores null, so labels[0] is
                // a real label.
                return labels[0].IsSelected;
            }
        }

        /// <summary>
        /// イベントID
        /// </summary>
        public int EventID
        {
            get
            {
                if (this._eventLabelRootModel == null)
                {
                    // -1 marks the absence of a root model, which the public constructors don't
                    // allow.
                    return -1;
                }

                return this._eventLabelRootModel.EventID;
            }
        }

        /// <summary>
        /// サブイベントID
        /// </summary>
        public int SubEventID
        {
            get
            {
                if (this._eventLabelRootModel == null)
                {
                    return -1;
                }

                return this._eventLabelRootModel.SubEventID;
            }
        }

        /// <summary>
        /// イベント開始日付
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                if (this._eventLabelRootModel == null)
                {
                    return DateTime.MinValue;
                }

                return this._eventLabelRootModel.StartDate;
            }
            // Writes straight to the root model and does not rebuild segments; OnChangeStartDate
            // does that work around this setter.
            set
            {
                if (this._eventLabelRootModel != null)
                {
                    this._eventLabelRootModel.StartDate = value;
                }
            }
        }

        /// <summary>
        /// イベント終了日付
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                if (this._eventLabelRootModel == null)
                {
                    return DateTime.MinValue;
                }

                return this._eventLabelRootModel.EndDate;
            }
            // Writes straight to the root model; OnChangeEndDate rebuilds the segments around this
            // setter.
            set
            {
                if (this._eventLabelRootModel != null)
                {
                    this._eventLabelRootModel.EndDate = value;
                }
            }
        }


        /// <summary>
        /// Set only by the second constructor. CreateSubLabels hands it to each segment as
        /// RenameEditCompleteCommand.
        /// </summary>
        public ICommand RenameCompleteCommand
        {
            get
            {
                return _renameCompleteCommand;
            }
            private set
            {
                _renameCompleteCommand = value;
            }
        }
        #endregion

        #region  プライベート
        #region イベントハンドラ

        /// <summary>
        /// イベントラベルの値変更イベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        private void OnEventLabelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every handler here follows the same pattern: VAException passes through unchanged,
            // OutOfMemoryException becomes VAOutOfMemoryException, and anything else becomes
            // VAUnknownException with the original as inner exception.
            try
            {
                var  eventLabel = Parse<EventLabelViewModel>(sender);
                if (eventLabel == null)
                {
                    return;
                }

                // While a name is locked, this handler is already copying that property to all
                // segments. The copies raise the same name again and stop here instead of
                // recursing. Other names are not locked, so a nested change of a different
                // property is still handled.
                if (_propertyManager.GetLock(e.PropertyName))
                {
                    return;
                }

                // Example: the user selects one of three segments. IsSelected is locked, all three
                // are set, their notifications return at the check above, and then the name is
                // unlocked.
                _propertyManager.Lock(e.PropertyName);

                switch (e.PropertyName)
                {
                    case "IsSelected":
                        OnEventLabelIsSelectedChanged(sender, e);
                        break;
                    case "IsMouseOver":
                        OnEventLabelIsMouseOverChanged(sender, e);
                        break;
                    case "LeftDragging":
                        OnEventLabelLeftDraggingChanged(sender, e);
                        break;
                    case "RightDragging":
                        OnEventLabelRightDraggingChanged(sender, e);
                        break;
                    case "StartDate":
                        OnEventLabelStartDateChanged(sender, e);
                        break;
                    case "EndDate":
                        OnEventLabelEndDateChanged(sender, e);
                        break;
                    case "DisplayOrder":
                        OnEventLabelDisplayOrderChanged(sender, e);
                        break;
                    default:
                        break;
                }

                // Releases the name so the next change of this property from outside is handled
                // again.
                _propertyManager.Unlock(e.PropertyName);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// 表示順変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventLabelDisplayOrderChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Parse gives null for a sender that is not an EventLabelViewModel, and such
                // senders are ignored.
                var eventLabel = Parse<EventLabelViewModel>(sender);
                if (eventLabel == null)
                {
                    return;
                }

                // Copies the sender's display order to every segment, the sender included, so all
                // week segments of one event share one order.
                var labels = GetLabels();
                int cnt = labels.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    var updateLabel = labels[i];
                    if (updateLabel != null)
                    {
                        updateLabel.DisplayOrder = eventLabel.DisplayOrder;
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// 選択状態変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventLabelIsSelectedChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var eventLabel = Parse<EventLabelViewModel>(sender);
                if (eventLabel == null)
                {
                    return;
                }

                // Copies the sender's selection to every segment, so selecting any week's label
                // selects the whole event.
                var labels = GetLabels();
                int cnt = labels.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    var updateLabel = labels[i];
                    if (updateLabel != null)
                    {
                        updateLabel.IsSelected = eventLabel.IsSelected;
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// マウスオーバー変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventLabelIsMouseOverChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var eventLabel = Parse<EventLabelViewModel>(sender);
                if (eventLabel == null)
                {
                    return;
                }

                // Copies the hover state to every segment, so hovering one week's label marks the
                // whole event.
                var labels = GetLabels();
                int cnt = labels.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    var updateLabel = labels[i];
                    if (updateLabel != null)
                    {
                        updateLabel.IsMouseOver = eventLabel.IsMouseOver;
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// 左ドラッグ状態変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventLabelLeftDraggingChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var eventLabel = Parse<EventLabelViewModel>(sender);
                if (eventLabel == null)
                {
                    return;
                }

                // OnChangeStartDate acts only on a segment whose LeftDragging is true. Copying the
                // flag to all segments keeps that test true whichever segment reports the date
                // change.
                var labels = GetLabels();
                int cnt = labels.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    var updateLabel = labels[i];
                    if (updateLabel != null)
                    {
                        updateLabel.LeftDragging = eventLabel.LeftDragging;
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// 右ドラッグ状態変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventLabelRightDraggingChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var eventLabel = Parse<EventLabelViewModel>(sender);
                if (eventLabel == null)
                {
                    return;
                }

                // OnChangeEndDate acts only on a segment whose RightDragging is true; copying the
                // flag keeps all segments in the same drag state.
                var labels = GetLabels();
                int cnt = labels.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    var updateLabel = labels[i];
                    if (updateLabel != null)
                    {
                        updateLabel.RightDragging = eventLabel.RightDragging;
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// 開始日付変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventLabelStartDateChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var eventLabel = Parse<EventLabelViewModel>(sender);
                if (eventLabel == null)
                {
                    return;
                }

                //左ドラッグ状態で変更された場合は表示を再構築

                this.OnChangeStartDate(eventLabel, eventLabel.StartDate);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// 終了日付変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventLabelEndDateChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var eventLabel = Parse<EventLabelViewModel>(sender);
                if (eventLabel == null)
                {
                    return;
                }

                //右ドラッグ状態で変更された場合は表示を再構築
                this.OnChangeEndDate(eventLabel, eventLabel.EndDate);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// 日付変更による開始日付変更処理(左ドラッグ...データ不変)
        /// </summary>
        /// <param name="eventLabel">ビューモデル</param>
        /// <param name="changeDate">変更後日付</param>
        private void OnChangeStartDate(EventLabelViewModel eventLabel, DateTime changeDate)
        {
            try
            {
                if (eventLabel == null)
                {
                    throw new ArgumentNullException(nameof(eventLabel));
                }

                // A StartDate change that doesn't come from a left drag leaves the segments as
                // they are.
                if (!eventLabel.LeftDragging)
                {
                    return;
                }

                //左ドラッグ時は変更された日付を正として表示を再構築

                //表示開始日付を更新
                DateTime newStart = changeDate;
                // The start can't pass the event end. Dragging beyond it pins the start to
                // EndDate.
                if (newStart.CompareTo(this.EndDate) > 0)
                {
                    //表示終了日不正時は丸める
                    newStart = EndDate;
                }

                //所属する月表示の週の終わりに切り上げて、所属する月表示の終了日を超えた場合は月表示の終了日に丸める
                DateTime newEnd = DateUtil.GetWeekEndDayInMonth(newStart);
                // The dragged segment now runs from the new start to the end of its week, cut back
                // to the event end when the event ends within that week.
                if (newEnd.CompareTo(this.EndDate) > 0)
                {
                    //端日付のときは、丸める
                    newEnd = this.EndDate;
                }

                //旧開始日付を保持
                DateTime oldStart = this.StartDate;

                // oldStart was read from the root just before this line. The root must be updated
                // before CreateDayToDay below, which clamps new segments to this.StartDate and
                // this.EndDate.
                this.StartDate = newStart;

                // StartDate is locked while this runs, so setting it doesn't re-enter here. If
                // setting EndDate raises a change, OnChangeEndDate returns unless the segment is
                // also right-dragging.
                eventLabel.StartDate = newStart;
                eventLabel.EndDate = newEnd;

                //所属月単位のセル( item.StartDateの月週開始日付ベース)でコレクション要素名を変更
                ChangeKey(oldStart, newStart, eventLabel);                   // 見出し

                //開始日付が同じときは見出し以外の変更は不要
                if (!DateTime.Equals(oldStart, newStart))
                {
                    //移動
                    //開始日付が、移動前より後ろに変更された場合(移動前の見出し日付 < 変更の表示開始日付 <= 表示終了日付)
                    if (oldStart.CompareTo(newStart) < 0)
                    {
                        //移動前の見出し日付の翌週開始日から変更後開始日付の前日までの表示を削除
                        RemoveDayToDay(DateUtil.GetNextWeekStartDayInMonth(oldStart), DateUtil.DecrementDays(newStart));
                    }
                    else if (oldStart.CompareTo(newStart) > 0)
                    {
                        //開始日付が、移動前より前に変更された場合
                        //変更後開始日付の翌週開始日を起点に移動前の見出し日付まで新規作成
                        CreateDayToDay(DateUtil.GetNextWeekStartDayInMonth(newStart), oldStart, eventLabel);
                    }
                }

                // ChangeKey moved the dragged segment from the old start key to the new one and
                // dropped any segment already at the new key. Example, start dragged later from
                // week A to mid-week C: the segments keyed at the starts of weeks B and C both
                // fall in the removed range, which ends the day before the new start. Dragged
                // earlier from week C into week A: segments are created from week B's start
                // through week C's start, replacing the old first segment that ChangeKey removed.
                // The layout refresh comes last, after dates and keys are final.
                eventLabel.UpdateLayout();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }

        /// <summary>
        /// 日付変更による終了日付変更処理(右ドラッグ...データ不変)
        /// </summary>
        /// <param name="eventLabel">ビューモデル</param>
        /// <param name="changeDate">変更後日付</param>
        private void OnChangeEndDate(EventLabelViewModel eventLabel, DateTime changeDate)
        {
            try
            {
                if (eventLabel == null)
                {
                    throw new ArgumentNullException(nameof(eventLabel));
                }

                // An EndDate change that doesn't come from a right drag leaves the segments as
                // they are.
                if (!eventLabel.RightDragging)
                {
                    return;
                }

                //右ドラッグ時は変更した日付を正として表示を再構築

                //表示終了日付を更新
                DateTime newEnd = changeDate;
                // The end can't move before the event start; it is pinned to StartDate instead.
                if (newEnd.CompareTo(this.StartDate) < 0)
                {
                    //表示開始日付不正時は丸める
                    newEnd = this.StartDate;
                }

                //所属する月表示の週の開始日に切り下げて、所属する月表示の開始日より前になってしまった場合は月表示の開始日に丸める
                DateTime newStart = DateUtil.GetWeekStartDayInMonth(newEnd);
                // The dragged segment now runs from its week's start to the new end, or from the
                // event start when the event begins in that same week.
                if (newStart.CompareTo(this.StartDate) < 0)
                {
                    //端日付のときは、丸める
                    newStart = this.StartDate;
                }

                //旧開始日付を保持
                DateTime oldStart = eventLabel.StartDate;

                // oldStart is the dragged segment's own start, which is its current key in the
                // collection.
                eventLabel.StartDate = newStart;
                eventLabel.EndDate = newEnd;

                // Must come before CreateDayToDay below, which cuts each recreated segment's end
                // at this.EndDate.
                this.EndDate = newEnd;

                //所属月単位のセル(item.StartDateの月週開始日付ベース)でコレクション要素名を変更
                ChangeKey(oldStart, newStart, eventLabel);                   // 見出し

                //開始日付が同じときは見出し以外の変更は不要
                if (!DateTime.Equals(oldStart, newStart))
                {
                    //移動
                    //開始日付が、移動前より後ろに変更された場合
                    if (oldStart.CompareTo(newStart) < 0)
                    {
                        //旧開始日付から変更後開始日付まで新規作成
                        CreateDayToDay(oldStart, newStart, eventLabel);
                    }
                    else if (oldStart.CompareTo(newStart) > 0)
                    {
                        //開始日付が、移動前より前に変更された場合

                        //変更後開始日付の翌週開始日から旧開始日付までの表示を削除
                        RemoveDayToDay(DateUtil.GetNextWeekStartDayInMonth(newStart), oldStart);
                    }
                }

                // Example, end dragged later from week A into week C: ChangeKey moves the dragged
                // segment to week C's start. Segments are then created from the old start onward.
                // Week A gets a fresh segment that ends at A's week end and week B gets a full
                // one. The creation at week C's start is refused by Add because the dragged
                // segment already holds that key. Dragged earlier from week C into week A:
                // ChangeKey drops the existing week A segment whose key the dragged one takes, and
                // the keys from week B's start through the old start are removed.
                eventLabel.UpdateLayout();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }
        #endregion
        #region ヘルパー
        /// <summary>
        /// キャスト
        /// </summary>
        /// <typeparam name="T">キャスト型</typeparam>
        /// <param name="obj">オブジェクト</param>
        /// <returns>キャスト結果</returns>
        private static T Parse<T>(object obj) where T : class
        {
            // Returns null rather than throwing when obj is not a T.
            return obj as T;
        }

        /// <summary>
        /// ラベルサブ情報生成
        /// </summary>
        /// <param name="startDay">開始日付</param>
        /// <param name="endDay">終了日付</param>
        /// <param name="dispOrder">表示順</param>
        /// <param name="selected">選択状態</param>
        private void CreateSubLabels(DateTime startDay, DateTime endDay, int dispOrder, bool selected)
        {
            // Walks the event one week at a time, with weeks bounded within a month by DateUtil.
            // The first pass starts at startDay itself and later passes start at each following
            // week start, until a pass would start after endDay. Example: an event from a
            // Wednesday to the next Tuesday in one month gives two passes. One segment runs from
            // Wednesday to that week's end; after the clamps below, the other runs from the next
            // week's start to Tuesday.
            for (DateTime day = startDay; day.CompareTo(endDay) <= 0; day = DateUtil.GetNextWeekStartDayInMonth(day))
            {
                DateTime start = DateUtil.GetWeekStartDayInMonth(day);

                DateTime end = DateUtil.GetWeekEndDayInMonth(day);

                //表示調整(最初は開始日付は月の開始日付){Monthのときにその月の1日でないこともある}
                if (start.CompareTo(this.StartDate) < 0)
                {
                    // Only the first segment can start before the event, so its start is raised to
                    // the event start.
                    start = this.StartDate;
                }

                if (end.CompareTo(this.EndDate) > 0)
                {
                    // Likewise, only the last segment's week can run past the event end.
                    end = this.EndDate;
                }

                // Each segment model gets the shared root model, so all segments refer to one
                // event.
                EventLabelModel subLabel = new EventLabelModel(start, end, this._eventLabelRootModel);

                EventLabelViewModel viewModel = new EventLabelViewModel(subLabel);
                viewModel.DisplayOrder = dispOrder;
                viewModel.IsSelected = selected;
                viewModel.RenameEditCompleteCommand = RenameCompleteCommand;


                // Keyed by the clamped start, which is the same key that ChangeKey and
                // RemoveDayToDay look up later.
                this.Add(start, viewModel);
            }
        }

        /// <summary>
        /// イベントラベルの日付リフレッシュ用
        /// </summary>
        /// <param name="startDay">表示開始日付</param>
        /// <param name="endDay">表示終了日付</param>
        /// <param name="source">同期元ソース</param>
        private void CreateDayToDay(DateTime startDay, DateTime endDay, EventLabelViewModel source)
        {
            if (source == null)
            {
                // A null source creates nothing.
                return;
            }

            // New segments copy the source's display order, selection and both drag flags, so they
            // join the group mid-drag in the same state as the rest.
            CreateDayToDay(startDay, endDay, source.DisplayOrder, source.IsSelected, source.LeftDragging, source.RightDragging);
        }

        /// <summary>
        /// イベントラベルの日付リフレッシュ用
        /// </summary>
        /// <param name="startDay">表示開始日付</param>
        /// <param name="endDay">表示終了日付</param>
        /// <param name="displayOrder">表示順</param>
        /// <param name="selected">選択状態</param>
        /// <param name="leftDragging">左ドラッグ状態</param>
        /// <param name="rightDragging">右ドラッグ状態</param>
        private void CreateDayToDay(DateTime startDay, DateTime endDay, int displayOrder, bool selected, bool leftDragging, bool rightDragging)
        {
            //開始日付から終了日付まで日付をインクリメントしながら生成

            for (DateTime day = startDay; day.CompareTo(endDay) <= 0; day = DateUtil.GetNextWeekStartDayInMonth(day))
            {

                DateTime start = DateUtil.GetWeekStartDayInMonth(day);

                DateTime end = DateUtil.GetWeekEndDayInMonth(day);

                //表示調整
                if (start.CompareTo(this.StartDate) < 0)
                {
                    // Same clamp as in CreateSubLabels: a segment never starts before the event
                    // start.
                    start = this.StartDate;
                }

                if (end.CompareTo(this.EndDate) > 0)
                {
                    // A segment never ends after the event end, which already holds the dragged
                    // value when this runs.
                    end = this.EndDate;
                }

                EventLabelModel subLabel = new EventLabelModel(start, end, this._eventLabelRootModel);

                EventLabelViewModel viewModel = new EventLabelViewModel(subLabel);
                viewModel.DisplayOrder = displayOrder;
                viewModel.LeftDragging = leftDragging;
                viewModel.RightDragging = rightDragging;
                viewModel.IsSelected = selected;
                viewModel.RenameEditCompleteCommand = RenameCompleteCommand;

                // Add refuses a key that is already present, so a week that still has a segment,
                // such as the one the dragged segment occupies, keeps its existing segment.
                this.Add(start, viewModel);
            }
        }

        /// <summary>
        /// イベントラベルの日付リフレッシュ用
        /// </summary>
        /// <param name="start">表示開始日付</param>
        /// <param name="end">表示終了日付</param>
        private void RemoveDayToDay(DateTime start, DateTime end)
        {
            // Rounds the range start down to its week start, so the loop visits week-start keys
            // and continues while they are on or before end.
            var offset = DateUtil.GetWeekStartDayInMonth(start);

            for (DateTime day = offset; day.CompareTo(end) <= 0; day = DateUtil.GetNextWeekStartDayInMonth(day))
            {
                // Only keys that DateUtil reports as week or month starts are removed. Remove
                // returns false for a key with no segment, so gaps are harmless.
                if (DateUtil.IsWeekStart(day) || DateUtil.IsMonthStart(day))
                {
                    Remove(day);
                }
            }
        }

        /// <summary>
        /// キーを変更
        /// </summary>
        /// <param name="oldKey">変更前キー</param>
        /// <param name="newKey">変更後キー</param>
        /// <param name="item">ビューモデル</param>
        /// <returns>処理結果</returns>
        private bool ChangeKey(DateTime oldKey, DateTime newKey, EventLabelViewModel item)
        {
            // Any exception here other than VAException or OutOfMemoryException ends with a false
            // result.
            bool result = false;

            try
            {
                DateUtil.InMonth(newKey, oldKey, oldKey);

                // Clears the target key first because Add won't replace an existing entry; a
                // segment already at newKey is dropped and unsubscribed.
                Remove(newKey);

                //古いキーも削除
                Remove(oldKey);

                // When oldKey equals newKey, the first Remove took the dragged segment itself and
                // the second found nothing, so the segment is re-added and resubscribed. Listeners
                // then see a Remove followed by an Add.
                this.Add(newKey, item);

                result = true;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// コレクションに追加
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="label">ビューモデル</param>
        /// <param name="bNotify">通知フラグ</param>
        /// <returns>処理結果</returns>
        private bool Add(DateTime key, EventLabelViewModel label, bool bNotify = true)
        {
            if (label == null)
            {
                return false;
            }

            EventLabelViewModel existLabel = null;
            bool addResult = false;

            try
            {
                // An existing entry makes Add a no-op that returns false; it never overwrites.
                this._eventLabels.TryGetValue(key, out existLabel);

                if (existLabel == null)
                {
                    this._eventLabels.Add(key, label);
                    // Subscribing here and unsubscribing in Remove keeps exactly the stored
                    // segments wired to OnEventLabelPropertyChanged.
                    label.PropertyChanged += OnEventLabelPropertyChanged;
                    addResult = true;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception)
            {
                addResult = false;
            }

            if (addResult)
            {
                if (bNotify)
                {
                    // Raised only after the dictionary has changed, carrying the added label and
                    // no index.
                    NotifyCollectionChanged(this, NotifyCollectionChangedAction.Add, label);
                }
            }

            return addResult;
        }

        /// <summary>
        /// コレクションから削除
        /// </summary>
        /// <param name="key">要素キー</param>
        /// <param name="bNotify">通知フラグ</param>
        /// <returns>処理結果</returns>
        private bool Remove(DateTime key, bool bNotify = true)
        {
            bool removeResult = false;
            EventLabelViewModel label = null;

            try
            {
                // A missing key returns false and raises no notification.
                this._eventLabels.TryGetValue(key, out label);
                if (label != null)
                {
                    removeResult = this._eventLabels.Remove(key);
                    // Unsubscribing stops a removed segment from driving the rest of the group.
                    label.PropertyChanged -= OnEventLabelPropertyChanged;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception)
            {
                removeResult = false;
            }

            if (removeResult)
            {
                if (bNotify)
                {
                    NotifyCollectionChanged(this, NotifyCollectionChangedAction.Remove, label);
                }
            }

            return removeResult;
        }

        /// <summary>
        /// 変更通知イベントcall
        /// </summary>
        /// <param name="sender">呼び出し元</param>
        /// <param name="action">コレクションの変更内容</param>
        /// <param name="changeItem">変更があったオブジェクト群</param>
        private void NotifyCollectionChanged(object sender, NotifyCollectionChangedAction action, object changeItem)
        {
            // Does nothing when no listener is attached.
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(sender, new NotifyCollectionChangedEventArgs(action, changeItem));
            }
        }

        #endregion
        #endregion

        #region メンバー
        /// <summary>
        /// コレクション変更通知イベント
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion
    }
}
