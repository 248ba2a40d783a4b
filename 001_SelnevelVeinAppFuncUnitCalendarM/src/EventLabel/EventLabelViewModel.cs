/*
 * Wraps one event label model so a calendar view can bind to it, reading event ID, name, dates and
 * brush from the model and writing name and date edits back to it. Opacity, mouse-over, drag flags
 * and display order live here in the view model and raise their own change notifications. The
 * constructor subscribes the object to its own PropertyChanged, so a change to IsSelected raised
 * elsewhere also raises Opacity. Grid position and dragger visibility are computed from the
 * current dates but are only re-announced when UpdateLayout is called, so callers that move an
 * event's dates must call it afterwards.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
    /// <summary>
    /// イベントラベルのViewModelクラスです。
    /// </summary>
    /// <remarks>
    /// Ver.3.0.0 タブレット並列リリース対応(イベント文字数拡張)
    /// Ver.3.2.0 カレンダーのイベント文字数及び改行対応
    /// </remarks>
    public class EventLabelViewModel : CalendarItemViewModelBase
    {
        #region メンバ変数
        // 表示用親モデル
        EventLabelModel _subLabel;

        // マウスカーソルがオーバーしているかどうか
        bool _mouseOver;

        // 表示順
        internal int _displayOrder;

        // ドラッガー(左)がドラッグ中かどうか
        bool _leftDragging;

        // ドラッガー(右)がドラッグ中かどうか
        bool _rightDragging;
        #endregion /* メンバ変数 */

        #region コンストラクタ
        /// <summary>
        /// イベントラベルViewModel生成
        /// </summary>
        /// <param name="eventSubLabelObject">イベントラベルのデータバインド対象となるイベントラベルモデル</param>
        public EventLabelViewModel(EventLabelModel eventSubLabelObject)
        {
            // A model is required; _subLabel is only ever assigned here, so later getters can rely
            // on it being set after construction.
            if (eventSubLabelObject == null)
            {
                throw new ArgumentNullException("eventSubLabelObject");
            }

            // データバインド同期対象となるイベントラベルモデルを保持
            _subLabel = eventSubLabelObject;
            // The field already defaults to false, so this assignment changes nothing and raises
            // no notification or opacity update.
            this.IsMouseOver = false;
            _zIndex = 1;

            // Assigned through the field, not DisplayOrder, so no DisplayOrder change is raised
            // during construction.
            _displayOrder = 1;

            // プロパティ変更イベント
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnHookPropertyChanged);

        }
        #endregion /* コンストラクタ */

        #region パブリックメソッド
        /// <summary>
        /// 指定日付が開始日かどうかを判定する
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns>開始日の場合にTrue</returns>
        public bool IsStartDate(DateTime param)
        {
            // DateTime.Equals compares ticks and ignores Kind, so a value carrying a time of day
            // does not match a start date stored at midnight.
            return DateTime.Equals(this.StartDate, param);
        }

        /// <summary>
        /// 指定日付が終了日かどうかを判定する
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns>終了日の場合にTrue</returns>
        public bool IsEndDate(DateTime param)
        {
            return DateTime.Equals(this.EndDate, param);
        }

        /// <summary>
        /// 指定日付が指定月内にあるかどうかを判定する
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns>指定月と等しい場合にTrue</returns>
        public bool InMonth(DateTime param)
        {
            // Passes both the start and end dates along, so whether the event counts as in the
            // month is decided by DateUtil from the whole span.
            return DateUtil.InMonth(param, this.StartDate, this.EndDate);
        }

        /// <summary>
        /// 指定日付が指定年にあるかどうかを判定する
        /// </summary>
        /// <param name="param">日付</param>
        /// <returns>指定年と等しい場合にTrue</returns>
        public bool InYear(DateTime param)
        {
            return DateUtil.InYear(param, this.StartDate, this.EndDate);
        }

        /// <summary>
        /// 描画情報の更新を行う
        /// </summary>
        public void UpdateLayout()
        {
            // Row, Column, ColumnSpan and the two visibilities are computed from StartDate,
            // EndDate, HasStartDate and HasEndDate, but the date setters only announce StartDate
            // or EndDate; without this call the bound view keeps the old grid position and dragger
            // state.
            OnPropertyChanged("Row");
            OnPropertyChanged("Column");
            OnPropertyChanged("ColumnSpan");
            OnPropertyChanged("RightDraggerVisibility");
            OnPropertyChanged("LeftDraggerVisibility");
        }

        /// <summary>
        /// 親ラベルモデルを取得する
        /// </summary>
        public EventLabelRootModel GetLabelParentModel()
        {
            if (_subLabel == null)
            {
                return null;
            }

            return _subLabel.GetLabelParentModel();
        }
        #endregion /* パブリックメソッド */

        #region イベント
        /// <summary>
        /// プロパティ変更時の挙動
        /// </summary>
        void OnHookPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // The handler also receives this object's own notifications, including Opacity;
                // only IsSelected is acted on, so raising Opacity here does not recurse.
                switch (e.PropertyName)
                {
                    case "IsSelected":
                        UpdateOpacity();
                        break;

                    default:
                        break;
                }
            }
            catch (VAException)
            {
                // Exceptions that already belong to the application's family pass through
                // unchanged; every other exception type is wrapped in one of the application's own
                // types.
                throw;  // VAExceptionはスローを継続（想定される例外）
            }
            catch (OutOfMemoryException ex)  // メモリ不足の例外
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)             // その他の予期せぬ例外
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion /* イベント */

        #region プロパティ
        /// <summary>
        /// イベントID
        /// </summary>
        public int EventID
        {
            get
            {
                if (_subLabel == null)
                {
                    // -1 is the fallback when no model is held; the same pattern returns empty,
                    // false or DateTime.MinValue in the getters below.
                    return -1;
                }

                return _subLabel.EventID;
            }
        }

        /// <summary>
        /// サブイベントID
        /// </summary>
        public int SubEventID
        {
            get
            {
                if (_subLabel == null)
                {
                    return -1;
                }

                return _subLabel.SubEventID;
            }
        }

        /// <summary>
        /// イベント名
        /// </summary>
        public string EventName
        {
            get
            {
                if (_subLabel == null)
                {
                    return string.Empty;
                }

                return _subLabel.EventName;
            }
            set
            {
                // Writes to the model only when the text differs and raises no PropertyChanged
                // itself.
                if (!EventName.Equals(value))
                {
                    _subLabel.EventName = value;
                }
            }
        }

        /// <summary>
        /// 開始日が設定されているかどうか
        /// </summary>
        public bool HasStartDate
        {
            get
            {
                if (_subLabel == null)
                {
                    return false;
                }

                return _subLabel.HasStartDate;
            }
        }

        /// <summary>
        /// 終了日が設定されているかどうか
        /// </summary>
        public bool HasEndDate
        {
            get
            {
                if (_subLabel == null)
                {
                    return false;
                }

                return _subLabel.HasEndDate;
            }
        }

        /// <summary>
        /// ドラッグ中かどうか
        /// </summary>
        public bool IsDragging
        {
            // True while either the left or the right dragger is being dragged.
            get { return LeftDragging || RightDragging; }
        }

        /// <summary>
        /// イベント開始日時
        /// </summary>
        /// <remarks>
        /// 開始日は終了より小さい値である（終了日が未設定値の場合はこの限りではない。）
        /// </remarks>
        public DateTime StartDate
        {
            get
            {
                if (_subLabel == null)
                {
                    return DateTime.MinValue;
                }

                return _subLabel.StartDate;
            }
            set
            {
                // 等しい場合は設定しない
                if (IsStartDate(value))
                    return;
                // いずれかが未設定時はダミー日付が設定されており比較できないのでチェックしない
                if (this.HasEndDate && value.CompareTo(this.EndDate) > 0)
                    return;
                // Read before the write: if the start date was unset before this call, StartDate
                // is not announced. Example: EndDate is 10 March and a start of 12 March is
                // ignored by the check above; a start of 5 March on a label that already had a
                // start date is written and announced.
                bool notify = this.HasStartDate;

                if (_subLabel != null)
                {
                    _subLabel.StartDate = value;
                }

                if (notify)
                    OnPropertyChanged("StartDate");
            }
        }

        /// <summary>
        /// イベント終了日時
        /// </summary>
        /// <remarks>
        /// 終了日は開始より大きい値である（開始日が未設定値の場合はこの限りではない。）
        /// </remarks>
        public DateTime EndDate
        {
            get
            {
                if (_subLabel == null)
                {
                    return DateTime.MinValue;
                }

                return _subLabel.EndDate;
            }
            set
            {
                // 等しい場合は設定しない
                if (IsEndDate(value))
                    return;
                // いずれかが未設定時はダミー日付が設定されており比較できないのでチェックしない
                if (this.HasStartDate && this.StartDate.CompareTo(value) > 0)
                    return;
                // As in StartDate, whether the change is announced depends on HasEndDate before
                // the write. Example: StartDate is 5 March, so an end of 3 March is ignored and an
                // end of 8 March is accepted.
                bool notify = this.HasEndDate;

                if (_subLabel != null)
                {
                    _subLabel.EndDate = value;
                }

                if (notify)
                    OnPropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// 不透明度(Opacity)
        /// </summary>
        /// <remarks>
        /// 本プロパティはGetのみで取得すること。set処理は用意していない。
        /// </remarks>
        public double Opacity
        {
            get { return GetOpacity(); }
        }

        /// <summary>
        /// Opacity設定(GET)処理
        /// </summary>
        /// <returns>不透明度</returns>
        double GetOpacity()
        {
            // Selected or hovered labels are fully opaque; every other label is drawn at 0.8.
            if ((this.IsSelected) || (this.IsMouseOver))
            {
                return 1d;
            }
            else
            {
                return 0.8;
            }
            
        }

        /// <summary>
        /// OpacityとなるプロパティのPropertyChangedイベント実行
        /// </summary>
        void UpdateOpacity()
        {
            // Opacity has no backing field, so this notification is the only way the view learns
            // to re-read GetOpacity.
            OnPropertyChanged("Opacity");
            return;
        }

        /// <summary>
        /// カーソルがモデル上に乗っているかどうか
        /// </summary>
        public bool IsMouseOver
        {
            get { return _mouseOver; }
            set
            {
                if (_mouseOver != value)
                {
                    _mouseOver = value;
                    // Hover changes the opacity result, so both properties are announced.
                    OnPropertyChanged("IsMouseOver");
                    UpdateOpacity();
                }
            }
        }

        /// <summary>
        /// ブラシ
        /// </summary>
        /// <remarks>
        /// 本プロパティはGetのみで取得すること。set処理は用意していない。
        /// </remarks>
        public Brush Brush
        {
            get
            {
                // Computed on every read; there is no Brush change notification, so the view
                // re-reads it only when it re-evaluates the binding.
                return GetBrush();
            }
        }

        /// <summary>
        /// ブラシ設定(GET)処理
        /// </summary>
        System.Windows.Media.Brush GetBrush()
        {
            if(_subLabel == null)
            {
                return null;
            }

            return _subLabel.GetBrush();
        }

        /// <summary>
        /// 表示順
        /// </summary>
        public int DisplayOrder
        {
            get { return _displayOrder; }
            set
            {
                // Same-assembly code can also write _displayOrder directly, which skips this
                // notification.
                if (_displayOrder != value)
                {
                    _displayOrder = value;
                    OnPropertyChanged("DisplayOrder");
                }
            }
        }
        
        /// <summary>
        /// 入力文字数上限を取得するプロパティです。
        /// </summary>
        /// <value>入力文字数上限</value>
        /// <remarks>
        /// 1バイト文字及び2バイト文字どちらの場合でも、1文字として数えます。
        /// （Ver.3.0.0 タブレット並列リリース対応(イベント文字数拡張））
        /// (Ver.3.2.0 カレンダーのイベント文字数及び改行対応)
        /// </remarks>
        public static int MaxLength
        {
            get
            {
                // Read from the settings on every access, so a change to the setting applies to
                // the next read without a cached copy.
                return CalendarAddOnMain.Settings.EventSettings.MaxEventNumberOfCharacters;
            }
        }
        /// <summary>
        /// 左ドラッガの表示状態を取得する
        /// </summary>
        public Visibility LeftDraggerVisibility
        {
            get
            {
                // The left dragger shows only when the event has a start date; UpdateLayout
                // re-announces this after date changes.
                return this.HasStartDate ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 左側ドラッガがドラッグ中かどうかを取得する
        /// </summary>
        public bool LeftDragging
        {
            get { return _leftDragging; }
            set
            {
                // Notifies only on an actual change; IsDragging is derived from this flag but is
                // not announced here.
                if (this.LeftDragging != value)
                {
                    _leftDragging = value;
                    OnPropertyChanged("LeftDragging");
                }
            }
        }
        /// <summary>
        /// 右ドラッガの表示状態を取得する
        /// </summary>
        public Visibility RightDraggerVisibility
        {
            get
            {
                // The right dragger shows only when the event has an end date.
                return this.HasEndDate ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 右側ドラッガがドラッグ中かどうかを取得する
        /// </summary>
        public bool RightDragging
        {
            get { return _rightDragging; }
            set
            {
                // Like LeftDragging, this raises its own name only and does not raise IsDragging.
                if (this.RightDragging != value)
                {
                    _rightDragging = value;
                    OnPropertyChanged("RightDragging");
                }
            }
        }
        /// <summary>
        /// 行を取得するプロパティです。
        /// </summary>
        public override int Row
        {
            get
            {
                // Row and Column come from the start date alone, so a label sits in the grid cell
                // of its first day.
                return CalendarLayoutUtil.GetRow(this.StartDate);
            }
        }
        
        /// <summary>
        /// 列番号を取得する
        /// </summary>
        /// <value>列番号</value>
        public override int Column
        {
            get
            {
                return CalendarLayoutUtil.GetColumn(this.StartDate);
            }
        }
        
        /// <summary>
        /// ぶら下がり数を取得します。
        /// </summary>
        /// <value>ぶら下がり数</value>
        public override int ColumnSpan
        {
            get
            {
                // The span is worked out from both dates, so a change to either one alters the
                // width, which the view only sees after UpdateLayout.
                return CalendarLayoutUtil.GetColumnSpan(this.StartDate, this.EndDate);
            }
        }
        #endregion /* プロパティ */
    }
}
