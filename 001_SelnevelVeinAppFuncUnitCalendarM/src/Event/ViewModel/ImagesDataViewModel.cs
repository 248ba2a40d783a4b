/*
 * Holds the ordered view models for a set of image records and tracks which one is current by a
 * one-based number. The constructor wraps each record and, when there is at least one, selects the
 * first, which decodes it. Setting CurrentNo within range makes the matching item current.
 * SetCurrentImage finds an item by file path and sets CurrentNo from its position. While IsEnabled
 * is false, the getters report an empty state: an empty collection, a null current image, zero for
 * the count and number, and a visible no-image frame.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

using Selnevel.VeinApp.Common.ViewModel; 
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.Event.ViewModel
{
    /// <summary>
    /// ImageDataViewModel集合のVM類クラス
    /// </summary>
    public class ImagesDataViewModel : DependencyObjectAndViewModelBase
    {
        #region 変数

        /// <summary>
        /// ImageDataViewModel集合
        /// </summary>
        ObservableCollection<ImageDataViewModel> _images = null;
        /// <summary>
        /// Returned from Images while disabled, so bindings see an empty list and the real
        /// collection is left as it is.
        /// </summary>
        ObservableCollection<ImageDataViewModel> _emptyCollection = new ObservableCollection<ImageDataViewModel>();

        /// <summary>
        /// カレント(選択された)ImageDataViewModel
        /// </summary>
        private ImageDataViewModel _currentImage = null;

        /// <summary>
        /// カレントインデックス
        /// </summary>
        private int _currentNo = 0;

        /// <summary>
        /// ImageDataViewModel集合有効フラグ
        /// </summary>
        private bool _isEnabled = true;
        #endregion

        #region プロパティ

        /// <summary>
        /// ImageDataViewModel集合
        /// </summary>
        public ObservableCollection<ImageDataViewModel> Images
        {
            get
            {
                if (_isEnabled)
                {
                    return _images;
                }
                else
                {
                    return _emptyCollection;
                }
            }
        }

        /// <summary>
        /// カレント(選択された)ImageDataViewModel
        /// </summary>
        public ImageDataViewModel CurrentImage
        {
            get
            {
                if (_isEnabled)
                {
                    return _currentImage;
                }
                else
                {
                    return null;
                }
            }
            protected set
            {
                // Each newly chosen item is decoded at the moment it becomes current, before the
                // change is announced.
                if (_currentImage != value)
                {
                    _currentImage = value;

                    // 表示画像をデコードする
                    _currentImage.Decode();

                    this.OnPropertyChanged("CurrentImage");
                }
            }
        }

        /// <summary>
        /// ImageDataViewModel集合のデータ件数
        /// </summary>
        public int Count
        {
            get
            {
                if (_isEnabled)
                {
                    return _images.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// カレントインデックス
        /// </summary>
        public int CurrentNo
        {
            get
            {
                if (_isEnabled)
                {
                    return _currentNo;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // CurrentNo is one-based: with three images, setting 2 selects the item at index
                // 1.
                if (_currentNo != value)
                {
                    int preNo = value;

                    // 表示画像
                    if ((_images.Count > 0) && (preNo > 0) && (preNo <= _images.Count))
                    {
                        int diplayImageIndex = preNo - 1;
                        this.CurrentImage = _images[diplayImageIndex];
                    }

                    _currentNo = value;

                    this.OnPropertyChanged("CurrentNo");
                }
            }
        }

        /// <summary>
        /// ImageDataViewModel集合有効フラグ
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    this.OnPropertyChanged("IsEnabled");

                    // 他に影響されたプロパティを更新
                    this.OnPropertyChanged("Images");
                    // All these getters branch on the flag, so each dependent property is
                    // announced for bindings to re-read.
                    this.OnPropertyChanged("CurrentNo");
                    this.OnPropertyChanged("Count");
                    this.OnPropertyChanged("CurrentImage");
                    this.OnPropertyChanged("NoImageFrameVisibility");
                }
            }
        }

        /// <summary>
        /// 画像未選択またはImageDataViewModel集合が空場合の「NO IMAGE表示
        /// </summary>
        public Visibility NoImageFrameVisibility
        {
            get
            {
                // Visible both while disabled and while the real collection is empty.
                if ((_isEnabled != true) || (_images.Count <= 0))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="imageDataArray">Model類の写真配列</param>
        public ImagesDataViewModel(ImageData[] imageDataArray)
        {
            _images = new ObservableCollection<ImageDataViewModel>();
            // Items keep the order of the input array, and the one-based numbers refer to that
            // order.
            Array.ForEach(
                imageDataArray,
                imageData =>
                {
                    // ImageData集合から、ViewModelを生成する
                    _images.Add(new ImageDataViewModel(imageData));
                }
            );

            // ファイルの最初の1枚をカレントNoとしてビューにセットする
            if (_images.Count > 0)
            {
                // _currentNo starts at 0, so setting 1 passes the change check, selects the first
                // item and decodes it.
                this.CurrentNo = 1;
            }
        }
        #endregion

        #region 関数

        /// <summary>
        /// 遷移時にファイルパスをカレントNoとしてビューにセットする
        /// </summary>
        /// <param name="imageFilePath"></param>
        /// <returns>返却値としてセットした imageFilePath に対応するカレントNo(1～"単数"） 成功しなかった時は riterner.(-1).</returns>
        public int SetCurrentImage(string imageFilePath)
        {
            // A null or empty path returns -1 without searching.
            if (string.IsNullOrEmpty(imageFilePath))
            {
                return -1;
            }

            // If the current image already has this path, nothing is searched or changed and -1 is
            // returned.
            if ( (CurrentImage == null)
             || ( (CurrentImage != null) && (CurrentImage.FilePath != imageFilePath) ) )
            {
                // The search runs over Images, which is the empty collection while disabled, so a
                // disabled instance returns -1.
                var ImageList = from image in Images where image.FilePath == imageFilePath select image;

                if (ImageList.Count() > 0)
                {
                    // If several items share the path, the first one in collection order is
                    // chosen. Its zero-based index plus one becomes CurrentNo.
                    ImageDataViewModel imageViewModel = ImageList.First();
                    int nIndex = Images.IndexOf(imageViewModel);
                    CurrentNo = nIndex + 1;

                    return CurrentNo;
                }
            }

            return -1;
        }
        #endregion

    }
}
