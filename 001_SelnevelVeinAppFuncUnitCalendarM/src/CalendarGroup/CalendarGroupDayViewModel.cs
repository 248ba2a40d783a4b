/*
 * View model for one calendar-group day cell at a fixed row and column, wrapping a
 * CalendarDayModel. Assigning Model tears down the previous model, raises a
 * "CalendarGroupDayModel" signal and then initializes the new model. The view model's own handler
 * turns that signal into a border-thickness calculation and a subscription to the model's changes.
 * After that, image-list changes on the model refresh the image path, the image count and the
 * chosen template, while FileName and FullPath changes are raised again under the same names. Most
 * read-only properties read Model directly and need it to be set.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.CalendarGroup
{
    /// <summary>
    /// CalendarGroupDayView用ViewModel.
    /// </summary>
    public class CalendarGroupDayViewModel : CalendarItemViewModelBase
    {
        /// <summary>
        /// Model for Cell.
        /// </summary>
        private CalendarDayModel model;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="row">カレンダー行番号.</param>
        /// <param name="column">カレンダー列番号.</param>
        public CalendarGroupDayViewModel(int row, int column)
        {
            Row = row;
            Column = column;
            BorderThickness = new Thickness(0, 0, 0, 0);
            _ThumbnailSelectInnerBorder = CalendarConstants.CalendarGroupThumbnailSelectInnerBorder;
            // The handler must be attached before the first Model assignment, because the handler,
            // not the setter, computes borders and subscribes to the model.
            PropertyChanged += CalendarGroupDayViewPropertyChanged;
            // Each cell gets its own selector, and ContentTemplate asks it on every read.
            ContentTemplateSelector = new DayLayoutTemplateSelector();
        }

        /// <summary>
        /// Get/Set Model.
        /// </summary>
        public CalendarDayModel Model
        {
            get
            {
                return model;
            }

            set
            {
                if (model != null)
                {
                    // Tearing down the old model detaches both handlers before anything new is
                    // wired, even when the same model is assigned again.
                    Uninitialize();
                }

                if (value != null)
                {
                    // Removing before adding keeps exactly one subscription whether or not
                    // Uninitialize ran, so the signal below reaches the handler once.
                    PropertyChanged -= CalendarGroupDayViewPropertyChanged;
                    PropertyChanged += CalendarGroupDayViewPropertyChanged;
                }

                // Assigning null uninitializes the old model and raises the signal with a null
                // model, which the own handler, detached by Uninitialize, does not receive.
                if (model != value)
                {
                    model = value;

                    OnPropertyChanged("CalendarGroupDayModel");
                }
                else if (model != null)
                {
                    // Reassigning the same non-null model still raises the signal, because
                    // Uninitialize above dropped the model subscription and the handler has to
                    // restore it.
                    OnPropertyChanged("CalendarGroupDayModel");
                }

                if (model != null)
                {
                    // This runs after the signal, so borders are already computed from the new
                    // model when OnInitialize updates its key and sets ThumbnailDataModel.
                    Initialize();
                }
            }
        }

        /// <summary>
        /// 枠線の太さ.
        /// </summary>
        public Thickness BorderThickness { get; private set; }

        /// <summary>
        /// Dayプロパティ.
        /// </summary>
        public DateTime Day
        {
            // Like ImageNumber, IsDummyData, IsLastDummyData and IsEnabled, this dereferences
            // Model and throws NullReferenceException when no model is set.
            get { return Model.Day; }
        }

        /// <summary>
        /// 表示日.
        /// </summary>
        public string DispDay
        {
            // Day of month in invariant digits without padding, so day 7 gives "7" and day 21
            // gives "21".
            get { return Day.Day.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// 代表画像のファイルパス
        /// </summary>
        public string RepresentativeImagePath
        {
            // ThumbnailDataModel is set to Model in OnInitialize, so this path follows the current
            // model once it is initialized.
            get { return ThumbnailDataModel.FullPath; }
        }

        /// <summary>
        /// 部位画像枚数.
        /// </summary>
        public int ImageNumber
        {
            get { return Model.ImageNumber; }
        }

        /// <summary>
        /// ダミーかどうか
        /// </summary>
        public bool IsDummyData
        {
            get { return Model.IsDummyData; }
        }

        /// <summary>
        /// ダミー(Grid補完目的)データで月末操作をしているかどうか
        /// </summary>
        public bool IsLastDummyData
        {
            get { return Model.IsLastDummyData; }
        }

        /// <summary>
        /// テンプレート選択クラス.
        /// </summary>
        public DayLayoutTemplateSelector ContentTemplateSelector { get; private set; }

        /// <summary>
        /// グループ配置テンプレート.
        /// </summary>
        public DataTemplate ContentTemplate
        {
            get
            {
                // Nothing is cached: every read calls the selector again, so raising
                // "ContentTemplate" makes bindings receive a freshly selected template.
                return ContentTemplateSelector != null ? ContentTemplateSelector.SelectTemplate(this) : null;
            }
        }

        /// <summary>
        /// UnitDayが有効かどうかを判定する値を取得.
        /// </summary>
        public bool IsEnabled
        {
            get { return Model.IsEnabled; }
        }

        /// <summary>
        /// ThumbnailSizeを取得する
        /// </summary>
        public override Size ThumbnailSize
        {
            get
            {
                // 画像サイズを取得する.
                double height = ThumbnailImageSize + ThumbnailBorder.Top + ThumbnailBorder.Bottom;
                // Image edge plus the border on both sides, e.g. an image size of 100 with a
                // border of 2 on every side gives 104 by 104.
                double width = ThumbnailImageSize + ThumbnailBorder.Left + ThumbnailBorder.Right;
                return new Size(width, height);
            }
        }

        /// <summary>
        /// 表示コンテンツのリフレッシュ
        /// </summary>
        public void UpdateLayout()
        {
            // Only raises a change notification; the new template comes from the ContentTemplate
            // getter when bindings read it again.
            OnPropertyChanged("ContentTemplate");
        }

        /// <summary>
        /// モデルの生成.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (Model != null)
            {
                // The key is built from the enum name of the group view type, passed as a string.
                Model.UpdateUniqueKey(ViewType.CalendarGroupView.ToString());
            }

            // Makes the model the thumbnail source that RepresentativeImagePath reads.
            ThumbnailDataModel = Model;
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            // The Model setter subscribes again before it raises the model signal, so a later
            // Model assignment still recomputes borders and resubscribes to the model.
            PropertyChanged -= CalendarGroupDayViewPropertyChanged;

            // Removes the model subscription added by the view model handler, then shuts the model
            // down, so any model being replaced is uninitialized, including one reassigned to
            // itself.
            if (Model != null)
            {
                ((DataModelBase)Model).PropertyChanged -= CalendarDayModelPropertyChanged;
                ((DataModelBase)Model).Uninitialize();
            }
        }

        /// <summary>
        /// UnitDayViewModelのプロパティ変更時のハンドラ.
        /// </summary>
        /// <param name="sender">プロパティを保持するオブジェクト</param>
        /// <param name="e">プロパティの値</param>
        private void CalendarGroupDayViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // The name matches the signal raised by the Model setter, not the property name
                // Model; each such signal adds one model subscription, which stays single only
                // because OnUninitialize removes the previous one first.
                if (e.PropertyName == "CalendarGroupDayModel")
                {
                    // 罫線の太さを取得する.
                    BorderThickness = GetBorderThickness();

                    // 子プロパティへの通知イベントに登録する.
                    ((DataModelBase)Model).PropertyChanged += CalendarDayModelPropertyChanged;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                // Any non-VAException, including the ArgumentNullException above, is rewrapped as
                // VAUnknownException.
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Model変更時のハンドラ.
        /// </summary>
        /// <param name="sender">プロパティを保持するオブジェクト</param>
        /// <param name="e">プロパティの値</param>
        private void CalendarDayModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new ArgumentNullException("e");
                }

                // The image path, the count and then the template are refreshed together on every
                // image-list change; model property names other than the three handled here have
                // no effect.
                if (e.PropertyName == "DayImageDataList")
                {
                    // 画像ソースプロパティの変更通知を行う.
                    // DayModelのDayImageDataListの変更に合わせて下記を実施する
                    OnPropertyChanged("RepresentativeImagePath");
                    OnPropertyChanged("ImageNumber");

                    // テンプレート切り替えの為、及びサムネイル位置、リソースを切り替える為に、レイアウト情報を更新する
                    UpdateLayout();
                }
                else if (e.PropertyName == "FileName") // レイヤー表示のため、サムネイル情報を引き渡す
                {
                    // FileName and FullPath are raised again under the same names on this view
                    // model through the thread-safe variant, so listeners on the cell see the
                    // model's thumbnail changes.
                    OnPropertyChangedForThreadSafe("FileName");
                }
                else if (e.PropertyName == "FullPath") // レイヤー表示のため、サムネイル情報を引き渡す
                {
                    OnPropertyChangedForThreadSafe("FullPath");
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 枠線の太さを取得する.
        /// </summary>
        /// <returns>太さ</returns>
        private Thickness GetBorderThickness()
        {
            // 枠線の太さ保持用変数.
            var thickness = new Thickness(0, 0, 0, 0);

            // 画面右端の枠線が見えなくなるので追加実施
            // 右端判定用
            if (!IsDummyData || (IsDummyData && IsLastDummyData))
            {
                // The condition reduces to !IsDummyData || IsLastDummyData: real cells and the
                // last dummy get a right border, while other dummies get none.
                thickness.Right = CalendarConstants.DayCellBorderThickness;
            }

            // 左端判定用
            if (Column == 0 && !IsDummyData)
            {
                // Only a real cell in column 0 gets a left border; a dummy in column 0 does not.
                thickness.Left = CalendarConstants.DayCellBorderThickness;
            }

            // Bottom is always set and top never, e.g. a real cell in column 0 gets left, right
            // and bottom, a real cell in column 3 gets right and bottom, and a dummy that is not
            // last gets bottom only.
            thickness.Bottom = CalendarConstants.DayCellBorderThickness;

            return thickness;
        }
    }
}
