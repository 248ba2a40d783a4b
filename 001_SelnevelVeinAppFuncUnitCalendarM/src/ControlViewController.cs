/*
 * Holds the state behind the calendar view's display-mode switch and zoom slider, and forwards
 * changes to commands that an owner assigns. Setting ViewMode raises PropertyChanged. Once
 * OnInitialize has subscribed the instance to its own PropertyChanged, that notification reaches
 * ViewModeChanged, which passes the new mode to ViewModeChangeCommand. Setting ZoomRatio writes
 * the value into the shared event settings and runs ZoomCommand with it at once. The slider bounds
 * and step sizes are read from the same settings object on every access.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;

using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main
{
    public class ControlViewController : ViewModelBase
    {
        #region 表示切替メンバ変数

        private ViewMode viewMode;
        /// <summary>
        /// 表示モードを取得/設定する(View -> EventView)
        /// </summary>
        public ViewMode ViewMode
        {
            get
            {
                return this.viewMode;
            }
            set
            {
                // Equal values are ignored, so assigning the current mode raises no notification
                // and so never re-executes ViewModeChangeCommand.
                if (this.viewMode != value)
                {
                    this.viewMode = value;
                    this.OnPropertyChanged("ViewMode");
                }
            }
        }

        private ICommand viewModeChangeCommand;
        /// <summary>
        /// 表示切替えボタンの処理を取得/設定する
        /// </summary>
        public ICommand ViewModeChangeCommand
        {
            get
            {
                return this.viewModeChangeCommand;
            }
            set
            {
                if (this.viewModeChangeCommand != value)
                {
                    this.viewModeChangeCommand = value;
                    // Notifications for the button's visibility and enabled state are raised as
                    // well, so bindings re-read them whenever the command instance is replaced.
                    this.OnPropertyChanged("ViewModeChangeCommand");
                    this.OnPropertyChanged("ViewModeButtonVisibility");
                    this.OnPropertyChanged("ViewModeButtonEnabled");
                }
            }
        }

        /// <summary>
        /// 表示切替ボタンの表示を取得する
        /// </summary>
        public Visibility ViewModeButtonVisibility
        {
            get
            {
                // Hidden rather than Collapsed, so the button keeps its layout space while mode
                // changes are not allowed.
                if (this.CanViewModeChange == true)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        private bool _ThumbnailViewModeButtonIsEnabled;
        /// <summary>
        /// サムネイル表示切換ボタンの使用フラグを取得する
        /// </summary>
        public bool ThumbnailViewModeButtonIsEnabled
        {
            get
            {
                return _ThumbnailViewModeButtonIsEnabled;
            }
            set
            {
                if (_ThumbnailViewModeButtonIsEnabled != value)
                {
                    _ThumbnailViewModeButtonIsEnabled = value;
                    this.OnPropertyChanged("ThumbnailViewModeButtonIsEnabled");
                }
            }
        }

        private bool _CanViewModeChange;
        /// <summary>
        /// 表示切替しを取得/設定する
        /// </summary>
        public bool CanViewModeChange
        {
            get
            {
                return this._CanViewModeChange;
            }
            set
            {
                if (this._CanViewModeChange != value)
                {
                    this._CanViewModeChange = value;
                    this.OnPropertyChanged("CanViewModeChange");
                    // ViewModeButtonVisibility is computed from this flag, so its change is
                    // announced here too.
                    this.OnPropertyChanged("ViewModeButtonVisibility");
                }
            }
        }
        #endregion

        #region 拡大率変更メンバ変数

        /// <summary>
        /// Zoom処理取得/設定
        /// </summary>
        private ICommand zoomCommand;
        /// <summary>
        /// Zoom処理取得/設定
        /// </summary>
        public ICommand ZoomCommand
        {
            get
            {
                return this.zoomCommand;
            }
            set
            {
                if (this.zoomCommand != value)
                {
                    this.zoomCommand = value;
                    this.OnPropertyChanged("ZoomCommand");
                }
            }
        }
        /// <summary>
        /// カレントスライダーの位置を取得/設定する
        /// </summary>
        private double _ZoomRatio;
        /// <summary>
        /// カレントスライダーの位置を取得/設定する
        /// </summary>
        public double ZoomRatio
        {
            get
            {
                return this._ZoomRatio;
            }
            set
            {
                if (this._ZoomRatio != value)
                {
                    this._ZoomRatio = value;
                    // The new position is stored in the shared event settings before the command
                    // runs, and the constructor of a later instance starts from this stored value.
                    CalendarAddOnMain.Settings.EventSettings.SliderPosition = value;
                    // ZoomCommand is null until an owner assigns it. When the constructor sets the
                    // ratio, no command exists yet, so the stored value is taken and nothing is
                    // executed.
                    if (zoomCommand != null)
                    {
                        zoomCommand.Execute(_ZoomRatio);
                    }
                    this.OnPropertyChanged("ZoomRatio");
                }
            }
        }
        /// <summary>
        /// スライダー最大値
        /// </summary>
        public static double SliderMax
        {
            // Static and uncached: each read goes back to the settings, so bindings get whatever
            // the settings hold at that moment.
            get { return CalendarAddOnMain.Settings.EventSettings.MaxSliderPosition; }
        }
        /// <summary>
        /// スライダー最小値
        /// </summary>
        public static double SliderMin
        {
            get { return CalendarAddOnMain.Settings.EventSettings.MinSliderPosition; }
        }
        /// <summary>
        /// スライダー増減値1
        /// </summary>
        public static double SliderLargeChange
        {
            get { return CalendarAddOnMain.Settings.EventSettings.SliderIncrement; }
        }
        /// <summary>
        /// スライダー増減値2
        /// </summary>
        public static double SliderSmallChange
        {
            get { return CalendarAddOnMain.Settings.EventSettings.SliderReduction; }
        }

        /// <summary>
        /// Starts as true, so zooming is allowed until an owner clears the flag.
        /// </summary>
        private bool _CanZoom = true;
        /// <summary>
        /// 拡大率変更可能かどうかを取得/設定する
        /// </summary>
        public bool CanZoom
        {
            get
            {
                return this._CanZoom;
            }
            set
            {
                if (this._CanZoom != value)
                {
                    this._CanZoom = value;
                    this.OnPropertyChanged("CanZoom");
                }
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ControlViewController()
        {
            //初期化
            ViewMode = ViewMode.ThumbnailView;
            // The setter skips equal values. A stored position equal to the field's default of 0
            // leaves ZoomRatio untouched and raises no notification.
            ZoomRatio = (CalendarAddOnMain.Settings.EventSettings.SliderPosition).Value;
        }

        protected override void OnInitialize()
        {
            // This subscription links ViewMode changes to the command. Mode changes made before
            // this point, including the one in the constructor, are not forwarded.
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ControlViewController_PropertyChanged);
        }

        protected override void OnUninitialize()
        {
            // A fresh delegate instance still removes the handler, because delegates compare equal
            // by target and method.
            this.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ControlViewController_PropertyChanged);
        }

        private void ControlViewController_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only ViewMode is acted on; any other property name passes through the switch
                // with no effect.
                case "ViewMode":
                    {
                        // 表示切替ボタンを押下したら、ビューモードから他のビューモードに切り換え
                        this.ViewModeChanged();
                        break;
                    }
            }
        }

        /// <summary>
        /// カレントビューモードを別のビューモードに切換える
        /// </summary>
        private void ViewModeChanged()
        {
            try
            {
                // With no command assigned, a mode change only updates the property.
                if ( ViewModeChangeCommand == null )
                {
                    return;
                }

                // CanExecute receives the same mode value, so the command can refuse particular
                // modes without throwing.
                if ( ViewModeChangeCommand.CanExecute(ViewMode) )
                {
                    ViewModeChangeCommand.Execute(ViewMode);
                }
            }
            catch (VAException)
            {
                // Exceptions that are already VAException pass through unchanged, with their stack
                // trace intact.
                throw;
            }
            catch (OutOfMemoryException oe)
            {
                // Other failures are wrapped: out-of-memory into VAOutOfMemoryException, anything
                // else into VAUnknownException. Each wrapper keeps the message and holds the
                // original as its inner exception.
                throw new VAOutOfMemoryException(oe.Message, oe);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }            
        }
    }
}
