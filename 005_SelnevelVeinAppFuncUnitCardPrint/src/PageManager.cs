/*
 * Manages the pages of a card-print editor, with a separate two-sided mode used when the theme's
 * sub category equals SubCategoryGCFold2Type2; every other case defers to PageManagerBase. In
 * two-sided mode each printed card is a pair of adjacent entries in ManagedData.DetailData, left
 * at an even index and right at the following odd index, and a CardPageView holds both halves as
 * FirstPage and SecondPage. Initialize installs the delegates that build detail data, thumbnails
 * and page views. CreatePage and CreateInnerPage assemble the composite view. Layout changes, undo
 * and redo store two-entry snapshots in DataManager.UndoPageData and RedoPageData, keyed by their
 * operation numbers. A time-frame object is also derived from the layout's time slices and the
 * preview images' dates.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>用于管理页面的类。</summary>
    public class PageManager : Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageManagerBase
    {
        #region PageManager 构造函数
        /// <summary>构造新的实例</summary>
        public PageManager()
        {
        }
        #endregion

        #region PageManager 属性

        #region public 属性

        /// <summary>用于设置当前页面。</summary>
        public Selnevel.VeinApp.FuncUnit.CommonEdit.Page.SetPageDelegate SetPage
        {
            // Each read builds a new delegate. The delegate ignores any page that is not a
            // CardPageView, so a plain single page passed here is not shown.
            get
            {
                Selnevel.VeinApp.FuncUnit.CommonEdit.Page.SetPageDelegate func = new Selnevel.VeinApp.FuncUnit.CommonEdit.Page.SetPageDelegate( page =>
                {
                    CardPageView cardPage = page as CardPageView;

                    if ( cardPage == null )
                    { return; }

                    // The two checks run one after the other, so an empty Children collection gets
                    // FirstPage and then SecondPage. A collection that already holds two or more
                    // children is left as it is.
                    if ( cardPage.Children.Count <= 0 )
                    {
                        cardPage.Children.Add( cardPage.FirstPage );
                    }

                    if ( cardPage.Children.Count == 1 )
                    {
                        cardPage.Children.Add( cardPage.SecondPage );
                    }

                    // A card is identified by its left half, so the current page id always becomes
                    // FirstPage's id, even when the right half was asked for.
                    this.ManagedData.CurrentPageId = cardPage.FirstPage.PageId;

                    this.DocumentView.PaperVisibleArea.Child = cardPage;
                } );

                return func;
            }
        }

        #endregion

        #endregion

        #region PageManager 公共方法

        #region Initialize(…)
        /// <summary>初始化页面数据。</summary>
        /// <param name="parent">The parent.</param>
        /// <param name="addOnPath">The add on path.</param>
        /// <returns>初始化执行过程的结果值。</returns>
        public override bool Initialize( Selnevel.VeinApp.FuncUnit.CommonEdit.DataManagerBase parent, string addOnPath )
        {
            // The factory returns a CardWorkManager bound to this manager. It is assigned before
            // the base initialization runs.
            this.CreateWorkManager = () => new CardWorkManager( this );

            bool result = base.Initialize( parent, addOnPath );

            // The sub category is read after base.Initialize, because the branch below chooses
            // between pair-mode and single-page delegates.
            string subCategory = this.DataManager.ThemeInfo.SubCategory;

            if ( subCategory == Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                // Pair mode walks the id list two at a time: pageIdList[index] is the left half
                // and pageIdList[index + 1] the right half, so the list is expected to hold an
                // even number of ids. For example, [A, B, C, D] yields the pairs (A, B) and (C,
                // D). Detail data is added only when the left id is not yet known. The thumbnail
                // is then loaded from the cache or built for the whole pair.
                this.CreatePageDetailDataAndThumbnail = ( pageIdList, scrollBarH, scrollBarV, fit, scale ) =>
                {
                    for ( int index = 0; index < pageIdList.Count; index += 2 )
                    {
                        int detailIndex = this.ManagedData.GetPageDetailDataIndex( pageIdList[index] );
                        if ( detailIndex < 0 )
                        {
                            string fileName = string.IsNullOrEmpty( this.DefaultLayoutPath ) ? null : System.IO.Path.GetFileName( this.DefaultLayoutPath );

                            // Both halves receive the left page's id in the same constructor slot,
                            // together with their Left or Right position. Later code relies on the
                            // position to decide which half a detail entry fills.
                            CardPageDetailData leftPageDetailData = new CardPageDetailData( pageIdList[index], fileName, scrollBarH, scrollBarV, fit, scale, pageIdList[index], CardPagePosition.Left );

                            this.ManagedData.DetailData.Add( leftPageDetailData );
                            // CurrentPageId is set only for pairs created in this call, so after
                            // the loop it names the left id of the last new pair.
                            this.ManagedData.CurrentPageId = pageIdList[index];

                            CardPageDetailData rightPageDetailData = new CardPageDetailData( pageIdList[index + 1], fileName, scrollBarH, scrollBarV, fit, scale, pageIdList[index], CardPagePosition.Right );
                            this.ManagedData.DetailData.Add( rightPageDetailData );
                        }

                        Selnevel.VeinApp.Common.VAImages.VAImage image = new Common.VAImages.VAImage();
                        string path = System.IO.Path.Combine( this.ThumbnailPath, pageIdList[index] + ".png" );

                        // A cached PNG named after the left id is decoded directly. Otherwise a
                        // composite thumbnail of both halves is built and saved under that name.
                        // If building fails, the pair gets no thumbnail, but its detail data stays
                        // added.
                        if ( System.IO.File.Exists( path ) )
                        {
                            image.Decoder.Decode( path, 1 );
                            image.ImageQuality = Common.VAImages.Quality.High;
                        }
                        else
                        {
                            image = this.CreateThumbnail( pageIdList[index], pageIdList[index + 1] );

                            if ( image == null )
                            { continue; }

                            this.SavePageThumbnail( image, path );
                        }

                        // The thumbnail list is keyed by the left id only, so it holds one entry
                        // per card, not one per half.
                        this.DocumentView.AddThumbnail( pageIdList[index], image );
                    }

                    return true;
                };

                // CreatePage calls this factory in pair mode. It builds a CardPageView at the
                // given pixel size, using the background settings of the id passed in, which is
                // the left id.
                this.CreatePageView = ( pageId, pageSize ) =>
                {
                    CardPageView page = new CardPageView();
                    page.Initialize( this, pageId, pageSize, this.GetBackgroundSettingData( pageId ) );
                    return page;
                };

                // The index refers to DetailData. An odd index is rounded down to the start of its
                // pair. For example, index 5 becomes 4, the thumbnail is built from entries 4 and
                // 5, and it is inserted at list position 4 / 2 = 2. The old thumbnail is removed,
                // and the new one is inserted and saved under CurrentPageId.
                this.UpdateSavePageThumbnail = ( index ) =>
                {
                    string savePageId = this.ManagedData.CurrentPageId;

                    this.DocumentView.DeleteThumbnail( savePageId );

                    if ( index % 2 == 1 )
                    {
                        index -= 1;
                    }

                    Common.VAImages.VAImage image = this.CreateThumbnail( this.ManagedData.DetailData[index].PageId, this.ManagedData.DetailData[index + 1].PageId );

                    this.DocumentView.InsertThumbnail( savePageId, image, index / 2 );

                    string path = System.IO.Path.Combine( this.ThumbnailPath, savePageId + ".png" );
                    this.SavePageThumbnail( image, path );

                    return true;
                };
            }
            else
            {
                // The lambda below captures this local, so its value carries from one page to the
                // next. A page counts as successful when its cached file exists or when
                // SavePageThumbnail reports success.
                CommonEdit.CommonEditResult resultCode = CommonEdit.CommonEditResult.Failure;

                // In single-page mode, each id gets one Left-positioned detail entry with no pair
                // id, and one thumbnail file named after that id.
                this.CreatePageDetailDataAndThumbnail = ( pageIdList, scrollBarH, scrollBarV, fit, scale ) =>
                {
                    foreach ( string pageId in pageIdList )
                    {
                        int detailIndex = this.ManagedData.GetPageDetailDataIndex( pageId );
                        if ( detailIndex < 0 )
                        {
                            string fileName = string.IsNullOrEmpty( this.DefaultLayoutPath ) ? null : System.IO.Path.GetFileName( this.DefaultLayoutPath );

                            CardPageDetailData pageDetailData = new CardPageDetailData( pageId, fileName, scrollBarH, scrollBarV, fit, scale, null, CardPagePosition.Left );

                            this.ManagedData.DetailData.Add( pageDetailData );
                        }

                        Common.VAImages.VAImage image = new Common.VAImages.VAImage();

                        string path = System.IO.Path.Combine( this.ThumbnailPath, pageId + ".png" );

                        if ( System.IO.File.Exists( path ) )
                        {
                            image.Decoder.Decode( path, 1 );
                            image.ImageQuality = Common.VAImages.Quality.High;
                            resultCode = CommonEdit.CommonEditResult.Success;
                        }
                        else
                        {
                            image = this.CreateThumbnail( pageId );

                            if ( image == null )
                            { continue; }

                            resultCode = this.SavePageThumbnail( image, path );
                        }

                        // After a success, the saved file is decoded again at the fixed thumbnail
                        // height and low quality. The image size is taken from the decoded source,
                        // so the list item matches the real pixel size.
                        if ( CommonEdit.EditResultCode.IsSuccess( resultCode ) )
                        {
                            image.Decoder.Decode( path, CommonEdit.CommonEditConstants.PageThumbnailHeight );
                            image.ImageQuality = Common.VAImages.Quality.Low;

                            image.Width = image.Source.Width;
                            image.Height = image.Source.Height;

                            this.DocumentView.AddThumbnail( pageId, image );
                        }

                        // A fresh image object is prepared before the next id is processed.
                        image = null;
                        image = new Common.VAImages.VAImage();
                    }

                    return true;
                };
            }

            // ManagedData is replaced after the delegates are assigned. The lambdas read
            // this.ManagedData each time they run, so they work on this new PageData, not on
            // anything the base initialization set.
            this.ManagedData = new PageData();

            // The paper size is looked up from the size chosen in the data manager.
            this.PaperSize = Selnevel.VeinApp.Helper.Printing.VAPaperSizeResources.GetPaperSize( this.DataManager.SelectPaperSize );

            return result;
        }
        #endregion

        #region CreateThumbnail(…)
        /// <summary>用于创建页面的略图。</summary>
        /// <param name="pageId">略图对象的页面ID。</param>
        /// <returns>略图对象。</returns>
        public override Selnevel.VeinApp.Common.VAImages.VAImage CreateThumbnail( params string[] pageId )
        {
            // A null or empty id array yields no thumbnail in either mode.
            if ( pageId == null )
            { return null; }

            if ( pageId.Length < 1 )
            { return null; }

            if ( this.DataManager.ThemeInfo.SubCategory == Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                // Pair mode needs a non-empty left id that already has detail data, and an
                // existing default layout file. Callers pass the left and right ids, because
                // CreatePage needs both.
                if ( string.IsNullOrEmpty( pageId[0] ) || this.ManagedData.GetPageDetailDataIndex( pageId[0] ) < 0 || !System.IO.File.Exists( this.DefaultLayoutPath ) )
                { return null; }

                System.Windows.Media.VisualBrush brush = new System.Windows.Media.VisualBrush();
                brush.Stretch = System.Windows.Media.Stretch.UniformToFill;

                Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageView visual = this.CreatePage( false, Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageManagerBase.SVGPageThumbnailLongSize, pageId );

                // The page is arranged at its own size first, so the card's Width and Height can
                // be read before scaling.
                visual.Arrange( new System.Windows.Rect( 0, 0, visual.Width, visual.Height ) );

                double width = visual.Width;
                double height = visual.Height;

                CardPageView cardPage = visual as CardPageView;

                if ( cardPage != null && cardPage.FirstPage != null && cardPage.SecondPage != null )
                {
                    width = cardPage.Width;
                    height = cardPage.Height;

                    // The longer side of the card is scaled to the thumbnail list's height, and
                    // the other side is scaled proportionally. For example, a 400×200 card with a
                    // list height of 100 becomes 100×50, and a 200×400 card becomes 50×100. A
                    // square card takes the first branch.
                    if ( System.Math.Max( width, height ) == height )
                    {
                        height = this.DocumentView.PageThumbnailList.Height;
                        width *= ( height / cardPage.Height );
                    }
                    else
                    {
                        width = this.DocumentView.PageThumbnailList.Height;
                        height *= ( width / cardPage.Width );
                    }

                    // Both halves are added as children only when they are not already present,
                    // using the same rule as the SetPage delegate.
                    if ( cardPage.Children.Count <= 0 )
                    {
                        cardPage.Children.Add( cardPage.FirstPage );
                    }

                    if ( cardPage.Children.Count == 1 )
                    {
                        cardPage.Children.Add( cardPage.SecondPage );
                    }

                    cardPage.Width = cardPage.Width;
                    cardPage.Height = cardPage.Height;

                    cardPage.Arrange( new System.Windows.Rect( 0, 0, width, height ) );

                    // The composite takes the left half's id, which matches the key used for
                    // thumbnails.
                    cardPage.PageId = cardPage.FirstPage.PageId;

                    brush.Visual = cardPage;
                }
                else
                {
                    return null;
                }

                // The card is painted through the VisualBrush into a DrawingGroup of the computed
                // size. The resulting vector image becomes the thumbnail's source, and the
                // thumbnail carries that same width and height.
                System.Windows.Media.DrawingImage image = new System.Windows.Media.DrawingImage();
                image.Drawing = new System.Windows.Media.DrawingGroup();

                System.Windows.Media.DrawingGroup drawingGroup;
                drawingGroup = image.Drawing as System.Windows.Media.DrawingGroup;

                using ( System.Windows.Media.DrawingContext dc = drawingGroup.Open() )
                {
                    dc.DrawRectangle( brush, null, new System.Windows.Rect( 0.0, 0.0, width, height ) );
                }

                Selnevel.VeinApp.Common.VAImages.VAImage result = new Selnevel.VeinApp.Common.VAImages.VAImage();
                result.Source = image;

                result.Width = width;
                result.Height = height;

                return result;
            }
            else
            {
                // Single-page themes use the base implementation unchanged.
                return base.CreateThumbnail( pageId );
            }
        }
        #endregion

        #region CreatePage(…)
        /// <summary>用于创建显示用的页面对象。</summary>
        /// <param name="isQualityHigh">如果是 true 时图片的画质是高，反之为低。</param>
        /// <param name="decodePixelSize">指定了图片的解析度。</param>
        /// <param name="pageId">预览对象的页面ID。</param>
        public override Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageView CreatePage( bool isQualityHigh, int decodePixelSize, params string[] pageId )
        {
            // Pair mode needs the page view factory and at least two ids, left then right.
            // Anything less returns null.
            if ( this.DataManager.ThemeInfo.SubCategory == Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                if ( this.CreatePageView == null )
                { return null; }

                if ( pageId == null )
                { return null; }

                if ( pageId.Length < 2 )
                { return null; }

                System.Windows.Size size = this.PageSize;
                // PageSize is converted to pixels, and the resulting size is passed to the factory
                // for the whole card.
                double width = CommonEdit.Helper.UnitConverter.ToPX( size.Width );
                double height = CommonEdit.Helper.UnitConverter.ToPX( this.PageSize.Height );

                CardPageView cardPage = new CardPageView();

                cardPage = this.CreatePageView( pageId[0], new System.Windows.Size( width, height ) ) as CardPageView;

                // The card's scroll offsets, fit flag and scale come from the left entry's detail
                // data, if that entry exists.
                int index = this.ManagedData.GetPageDetailDataIndex( pageId[0] );

                if ( index >= 0 )
                {
                    cardPage.ScrollHorizontalOffset = this.ManagedData.DetailData[index].PageScrollBarH;
                    cardPage.ScrollVerticalOffset = this.ManagedData.DetailData[index].PageScrollBarV;
                    cardPage.FitScaleFlg = this.ManagedData.DetailData[index].FitScaleFlg;
                    cardPage.ScaleValue = this.ManagedData.DetailData[index].NowScale;
                }

                // CreateInnerPage builds both halves and the slots' content inside the card that
                // was just created.
                CreateInnerPage( cardPage, isQualityHigh, decodePixelSize, pageId );

                return cardPage;
            }

            return base.CreatePage( isQualityHigh, decodePixelSize, pageId );
        }
        #endregion

        #region SetSlotAllowDrop(…)
        /// <summary>用于设置是否允许拖放图片到页面中。</summary>
        /// <param name="value">如果是 true 时允许被拖放；反之，不允许。</param>
        public override void SetSlotAllowDrop( bool value )
        {
            // In pair mode, drop permission must be set on both halves, because the current page
            // is a composite of two PageViews.
            if ( this.DataManager.ThemeInfo.SubCategory == Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                if ( this.CurrentPage == null )
                { return; }

                CardPageView cardPage = this.CurrentPage as CardPageView;

                foreach ( CommonEdit.PictureSlot.SlotCanvas slotCanvas in cardPage.FirstPage.PictureSlotList )
                {
                    if ( slotCanvas != null )
                    {
                        slotCanvas.AllowDrop = value;
                    }
                }

                foreach ( CommonEdit.PictureSlot.SlotCanvas slotCanvas in cardPage.SecondPage.PictureSlotList )
                {
                    if ( slotCanvas != null )
                    {
                        slotCanvas.AllowDrop = value;
                    }
                }

                // A background layer takes the new value only when it is in Background mode. A
                // null layer, or a layer in any other mode, is left unchanged.
                if ( cardPage.FirstPage.BackgroundLayer != null )
                {
                    if ( cardPage.FirstPage.BackgroundLayer.Mode == CommonEdit.PictureSlot.SlotMode.Background )
                    {
                        cardPage.FirstPage.BackgroundLayer.AllowDrop = value;
                    }
                }

                if ( cardPage.SecondPage.BackgroundLayer != null )
                {
                    if ( cardPage.SecondPage.BackgroundLayer.Mode == CommonEdit.PictureSlot.SlotMode.Background )
                    {
                        cardPage.SecondPage.BackgroundLayer.AllowDrop = value;
                    }
                }
            }
            else
            {
                base.SetSlotAllowDrop( value );
            }
        }
        #endregion
        #endregion

        #region CreateInnerPage(…)
        /// <summary>用于设置页面的装版图和图片。</summary>
        /// <param name="cardPage">页面对象。</param>
        /// <param name="isQualityHigh">如果是 true 时图片的画质是高，反之为低。</param>
        /// <param name="decodePixelSize">指定了图片的解析度。</param>
        /// <param name="pageIds">页面ID组。</param>
        private void CreateInnerPage( CardPageView cardPage, bool isQualityHigh, int decodePixelSize, params string[] pageIds )
        {
            // The halves are sized from the card's own size, so a card with no width or height
            // gets no halves.
            if ( cardPage == null )
            { return; }

            if ( pageIds == null )
            { return; }

            if ( cardPage.Width <= 0 || cardPage.Height <= 0 )
            { return; }

            Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageView pageView = null;

            double width = cardPage.Width;
            double height = cardPage.Height;
            // The card is split along its longer side. A landscape card of 800×400 gives two
            // 400×400 halves side by side. A portrait card of 400×800 gives two 400×400 halves
            // stacked. A square card takes the second branch and is split vertically.
            if ( cardPage.Width > cardPage.Height )
            {
                width = cardPage.Width / 2;
                height = cardPage.Height;
            }
            else
            {
                width = cardPage.Width;
                height = cardPage.Height / 2;
            }

            // Ids without a CardPageDetailData are skipped. The ids must come left first, because
            // placing the right half reads FirstPage's size.
            foreach ( string pageId in pageIds )
            {
                CardPageDetailData cardPageDetailData = this.ManagedData.GetPageDetailData( pageId, false ) as CardPageDetailData;

                if ( cardPageDetailData != null )
                {
                    if ( cardPageDetailData.Position == CardPagePosition.Left )
                    {
                        cardPage.FirstPage = new Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageView();
                        cardPage.FirstPage.Initialize( this, pageId, new System.Windows.Size( width, height ), GetBackgroundSettingData( pageId ) );

                        pageView = cardPage.FirstPage;

                        // Building the left half makes it the current page id. This matches the
                        // pair-is-identified-by-left rule used by thumbnails and SetPage.
                        this.ManagedData.CurrentPageId = cardPage.FirstPage.PageId;
                    }
                    else if ( cardPageDetailData.Position == CardPagePosition.Right )
                    {
                        cardPage.SecondPage = new Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageView();
                        cardPage.SecondPage.Initialize( this, pageId, new System.Windows.Size( width, height ), GetBackgroundSettingData( pageId ) );

                        // The right half is offset by the left half's width or height. The
                        // direction follows the orientation of PageSize, not the card's own width
                        // and height.
                        if ( this.PageSize.Width >= this.PageSize.Height )
                        {
                            System.Windows.Controls.Canvas.SetLeft( cardPage.SecondPage, cardPage.FirstPage.Width );
                        }
                        else
                        {
                            System.Windows.Controls.Canvas.SetTop( cardPage.SecondPage, cardPage.FirstPage.Height );
                        }

                        pageView = cardPage.SecondPage;
                    }

                    // The work manager loads the layout and images for this half from the result
                    // folder, at the requested quality and decode size. The half then gets its
                    // rial control, its stored view state, its restoration settings and its
                    // layers, in that order.
                    this.WorkManager.SetupPageLayoutDetail( this.ResultFolderPath, pageView, pageId, isQualityHigh, decodePixelSize );
                    this.SetRialControl( pageView );

                    int index = this.ManagedData.GetPageDetailDataIndex( pageId );

                    if ( index >= 0 )
                    {
                        pageView.ScrollHorizontalOffset = this.ManagedData.DetailData[index].PageScrollBarH;
                        pageView.ScrollVerticalOffset = this.ManagedData.DetailData[index].PageScrollBarV;
                        pageView.FitScaleFlg = this.ManagedData.DetailData[index].FitScaleFlg;
                        pageView.ScaleValue = this.ManagedData.DetailData[index].NowScale;
                    }

                    pageView.RestorationSetting( CommonEdit.Page.PageUse.System );
                    pageView.SetLayer();
                }
            }
        }
        #endregion

        #region RestorationCurrentPage(…)
        /// <summary>用于设置当前装版模式下的页面数据。</summary>
        /// <param name="pageId">页面ID。</param>
        /// <returns>操作成功返回 true，反之返回 false。</returns>
        public override bool RestorationCurrentPage( params string[] pageId )
        {
            if ( this.DataManager.ThemeInfo.SubCategory == Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                if ( pageId == null )
                { return false; }

                if ( pageId.Length < 1 )
                { return false; }

                if ( string.IsNullOrEmpty( pageId[0] ) )
                { return false; }

                Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageView page = null;

                // The entry's index is rounded down to the start of its pair. For example, an id
                // at index 3 selects entries 2 and 3, so either half restores the whole card.
                int index = this.ManagedData.GetPageDetailDataIndex( pageId[0] );

                if ( index % 2 == 1 )
                {
                    index -= 1;
                }

                // Without the default layout file no page is built, and the method returns false.
                if ( File.Exists( this.DefaultLayoutPath ) )
                {
                    page = this.CreatePage( false, CommonEdit.Page.PageManagerBase.SVGPageThumbnailLongSize, this.ManagedData.DetailData[index].PageId, this.ManagedData.DetailData[index + 1].PageId );
                }

                if ( page == null )
                {
                    return false;
                }

                this.CurrentPage = page;

                return true;
            }
            else
            {
                return base.RestorationCurrentPage( pageId );
            }
        }
        #endregion

        #region Ui_操作、操作实现

        #region ChangePageLayout(…)
        /// <summary>更换当前页面的装版图。</summary>
        /// <param name="layoutPath">装版图的文件路径。</param>
        /// <param name="undoNumber">撤销操作的序号。</param>
        /// <param name="imagePathList">图片的文件路径列表。</param>
        public override void ChangePageLayout( string layoutPath, int undoNumber, System.Collections.Generic.IList<string> imagePathList )
        {
            if ( this.DataManager.ThemeInfo.SubCategory == Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                if ( string.IsNullOrEmpty( layoutPath ) )
                { return; }

                if ( this.CurrentPage == null )
                { return; }

                // In pair mode the current page is the card, so the new layout applies to both
                // halves.
                CardPageView cardPage = this.CurrentPage as CardPageView;

                if ( cardPage.FirstPage != null && cardPage.SecondPage != null )
                {
                    string[] pageId = new string[] { 
                        cardPage.FirstPage.PageId,
                        cardPage.SecondPage.PageId
                    };

                    // A positive undo number first stores a snapshot of both halves' detail
                    // entries, plus the current and deleted page ids, under that number. A number
                    // of zero or less changes the layout with no undo record.
                    if ( undoNumber > 0 )
                    {
                        PageData tmpPageData = new PageData();
                        tmpPageData.DetailData.Add( this.ManagedData.GetPageDetailData( pageId[0], true ) );
                        tmpPageData.DetailData.Add( this.ManagedData.GetPageDetailData( pageId[1], true ) );

                        tmpPageData.CurrentPageId = this.ManagedData.CurrentPageId;

                        Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageUndoData undoPageData = new CommonEdit.Page.PageUndoData( tmpPageData, this.DeletePageId );

                        this.DataManager.UndoPageData.Add( undoNumber, undoPageData );
                    }

                    foreach ( string tmpPageId in pageId )
                    {
                        int detailIndex = this.ManagedData.GetPageDetailDataIndex( tmpPageId );
                        if ( detailIndex >= 0 )
                        {
                            // Only the layout's file name is stored in the detail entry, not its
                            // folder. SetPageLayout then applies that layout to the half with the
                            // given images.
                            this.ManagedData.DetailData[detailIndex].PageLayout = System.IO.Path.GetFileName( layoutPath );
                            this.SetPageLayout( tmpPageId, imagePathList );
                        }
                    }
                }
            }
            else
            {
                base.ChangePageLayout( layoutPath, undoNumber, imagePathList );
            }
        }
        #endregion

        #region ExecAutoFlow(…)
        /// <summary>执行自动装版动作。</summary>
        /// <param name="imagePathList">图片的文件路径列表。</param>
        /// <param name="type">指定了装版发送的枚举值。</param>
        public override void ExecAutoFlow( System.Collections.Generic.IList<string> imagePathList, Helper.Template.FlowType type )
        {
            if ( this.DataManager.ThemeInfo.SubCategory == Selnevel.VeinApp.Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                // Nothing happens without a current page or at least one image.
                if ( this.CurrentPage == null || imagePathList == null || imagePathList.Count <= 0 )
                { return; }

                CardPageView cardPage = this.CurrentPage as CardPageView;

                if ( cardPage.FirstPage != null && cardPage.SecondPage != null )
                {
                    // Both ids are captured before the loop, because the loop clears and replaces
                    // CurrentPage after each half.
                    string[] pageId = new string[] { 
                        cardPage.FirstPage.PageId,
                        cardPage.SecondPage.PageId
                    };

                    foreach ( string tmpPageId in pageId )
                    {
                        CardPageDetailData cardPageDetailData = this.ManagedData.GetPageDetailData( tmpPageId, false ) as CardPageDetailData;

                        if ( cardPageDetailData != null )
                        {
                            // Each half is laid out automatically with its own stored layout and
                            // the full image list. The images' used marks are then cleared, the
                            // half's thumbnail is updated, and the page is shown again.
                            this.WorkManager.ChangePageWork( cardPageDetailData.PageLayout, cardPageDetailData.PageId, imagePathList, this.SelectCategory, Helper.Template.Situation.AutoLayout, type );

                            for ( int i = 0; i < imagePathList.Count; i++ )
                            {
                                // 取消勾绿
                                this.DataManager.SetUsedMarkVisibility( false, imagePathList[i] );
                            }

                            this.UpdateThumbnail( cardPageDetailData.PageId, false );

                            this.CurrentPage = null;
                            this.ShowPage( cardPageDetailData.PageId );
                        }
                    }
                }
            }
            else
            {
                base.ExecAutoFlow( imagePathList, type );
            }
        }
        #endregion

        #region UndoPageLayout(…)
        /// <summary>撤销页面装版图的更换。</summary>
        /// <param name="undoNumber">撤销操作的序号。</param>
        /// <param name="redoNumber">重做操作的序号。</param>
        public override void UndoPageLayout( int undoNumber, int redoNumber )
        {
            if ( this.DataManager.ThemeInfo.SubCategory == Selnevel.VeinApp.Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                // Both operation numbers must be positive, and an undo entry must exist for
                // undoNumber.
                if ( undoNumber <= 0 || redoNumber <= 0 )
                { return; }

                if ( !this.DataManager.UndoPageData.ContainsKey( undoNumber ) )
                { return; }

                Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageDataBase tmpManagedData = null;

                tmpManagedData = this.DataManager.UndoPageData[undoNumber].PageData;

                // A snapshot with fewer entries than a two-page card would need is ignored, and
                // the undo entry is kept.
                if ( tmpManagedData == null || tmpManagedData.DetailData.Count < CommonEdit.CommonEditConstants.FilmPageHaveTwoPage )
                {
                    return;
                }

                this.DeletePageId = this.DataManager.UndoPageData[undoNumber].DeletePageId;
                this.ManagedData.CurrentPageId = string.Copy( tmpManagedData.CurrentPageId );
                // The snapshot's first entry locates the pair in ManagedData, and the index is
                // rounded down to the pair's start.
                int index = this.ManagedData.GetPageDetailDataIndex( tmpManagedData.DetailData[0].PageId );

                if ( index >= 0 )
                {
                    if ( index % 2 == 1 )
                    {
                        index -= 1;
                    }

                    // Before overwriting anything, the current state of the same pages is stored
                    // under redoNumber, so RedoPageLayout can reverse this undo.
                    PageData tmpPageData = new PageData();
                    tmpPageData.CurrentPageId = this.CurrentPage.PageId;

                    for ( int i = 0; i < tmpManagedData.DetailData.Count; i++ )
                    {
                        tmpPageData.DetailData.Add( this.ManagedData.GetPageDetailData( tmpManagedData.DetailData[i].PageId, true ) );
                    }

                    CommonEdit.Page.PageUndoData redoPageData = new CommonEdit.Page.PageUndoData( tmpPageData, this.DeletePageId );

                    this.DataManager.RedoPageData.Add( redoNumber, redoPageData );

                    this.CurrentPage = null;

                    // The card is rebuilt at the low-quality SVG size from the snapshot's left and
                    // right ids.
                    this.CurrentPage = this.CreatePage( false, CommonEdit.Page.PageManagerBase.SVGQualityLowLongSize, tmpManagedData.DetailData[0].PageId, tmpManagedData.DetailData[1].PageId );


                    // Only each entry's id, layout and scroll offsets are copied back, into
                    // consecutive slots starting at the pair index. The fit flag and scale are
                    // left as they are.
                    for ( int i = 0; i < tmpManagedData.DetailData.Count; i++ )
                    {
                        this.ManagedData.DetailData[index + i].PageId = string.Copy( tmpManagedData.DetailData[i].PageId );
                        this.ManagedData.DetailData[index + i].PageLayout = string.Copy( tmpManagedData.DetailData[i].PageLayout );
                        this.ManagedData.DetailData[index + i].PageScrollBarH = tmpManagedData.DetailData[i].PageScrollBarH;
                        this.ManagedData.DetailData[index + i].PageScrollBarV = tmpManagedData.DetailData[i].PageScrollBarV;
                    }
                }

                // The undo entry is removed once the snapshot passes the checks, even when its
                // first id is no longer found in ManagedData.
                this.DataManager.UndoPageData.Remove( undoNumber );
            }
            else
            {
                base.UndoPageLayout( undoNumber, redoNumber );
            }
        }
        #endregion

        #region RedoPageLayout(…)
        /// <summary>重做页面装版图的更换。</summary>
        /// <param name="undoNumber">撤销操作的序号。</param>
        /// <param name="redoNumber">重做操作的序号。</param>
        public override void RedoPageLayout( int undoNumber, int redoNumber )
        {
            // This mirrors UndoPageLayout with the roles swapped: it reads
            // RedoPageData[redoNumber], saves the current state under undoNumber, then rebuilds
            // and restores the pair.
            if ( this.DataManager.ThemeInfo.SubCategory == Selnevel.VeinApp.Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                if ( undoNumber <= 0 || redoNumber <= 0 )
                { return; }

                if ( !this.DataManager.RedoPageData.ContainsKey( redoNumber ) )
                { return; }

                Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageDataBase tmpManagedData = null;

                tmpManagedData = this.DataManager.RedoPageData[redoNumber].PageData;

                if ( tmpManagedData == null || tmpManagedData.DetailData.Count < CommonEdit.CommonEditConstants.FilmPageHaveTwoPage )
                {
                    return;
                }

                this.DeletePageId = this.DataManager.RedoPageData[redoNumber].DeletePageId;
                this.ManagedData.CurrentPageId = string.Copy( tmpManagedData.CurrentPageId );
                int index = this.ManagedData.GetPageDetailDataIndex( tmpManagedData.DetailData[0].PageId );

                if ( index >= 0 )
                {
                    PageData tmpPageData = new PageData();
                    // The saved state records the current page's id, so undoing this redo returns
                    // to the same card.
                    tmpPageData.CurrentPageId = this.CurrentPage.PageId;

                    for ( int i = 0; i < tmpManagedData.DetailData.Count; i++ )
                    {
                        tmpPageData.DetailData.Add( this.ManagedData.GetPageDetailData( tmpManagedData.DetailData[i].PageId, true ) );
                    }

                    CommonEdit.Page.PageUndoData undoPageData = new CommonEdit.Page.PageUndoData( tmpPageData, this.DeletePageId );

                    this.DataManager.UndoPageData.Add( undoNumber, undoPageData );

                    this.CurrentPage = null;

                    this.CurrentPage = this.CreatePage( false, CommonEdit.Page.PageManagerBase.SVGQualityLowLongSize, tmpManagedData.DetailData[0].PageId, tmpManagedData.DetailData[1].PageId );


                    for ( int i = 0; i < tmpManagedData.DetailData.Count; i++ )
                    {
                        this.ManagedData.DetailData[index + i].PageId = string.Copy( tmpManagedData.DetailData[i].PageId );
                        this.ManagedData.DetailData[index + i].PageLayout = string.Copy( tmpManagedData.DetailData[i].PageLayout );
                        this.ManagedData.DetailData[index + i].PageScrollBarH = tmpManagedData.DetailData[i].PageScrollBarH;
                        this.ManagedData.DetailData[index + i].PageScrollBarV = tmpManagedData.DetailData[i].PageScrollBarV;
                    }
                }

                // The redo entry is consumed, so each redo number can be applied only once.
                this.DataManager.RedoPageData.Remove( redoNumber );
            }
            else
            {
                base.RedoPageLayout( undoNumber, redoNumber );
            }
        }
        #endregion

        #endregion

        #region ExtractionData(…)
        /// <summary>解析操作属性数量，并生成一个新的属性对象。</summary>
        /// <returns>操作主页所能使用的属性对象。</returns>
        public override Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageDataBase ExtractionData()
        {
            // This returns null unless ManagedData is this module's PageData.
            PageData managedData = this.ManagedData as PageData;

            if ( managedData == null )
            {
                return null;
            }

            // The result is a new list holding the same detail entry objects, not copies of them.
            // Changing an entry through either list therefore affects both.
            PageData resultData = new PageData();
            resultData.CurrentPageId = managedData.CurrentPageId;

            foreach ( Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageDetailData pageDetailData in managedData.DetailData )
            {
                resultData.DetailData.Add( pageDetailData );
            }

            return resultData;
        }
        #endregion

        #region CountPrintPage(…)
        /// <summary>计算打印页面的数量。</summary>
        /// <returns>打印页面的数量值。</returns>
        public override int CountPrintPage()
        {
            int pageCount = 0;

            // In pair mode, two detail entries make one printed card. Six entries give 3. An odd
            // count, such as 5, or a null list leaves the count at 0.
            if ( this.DataManager.ThemeInfo.SubCategory == Helper.Template.ThemeUtility.SubCategoryGCFold2Type2 )
            {
                if ( this.ManagedData.DetailData != null && this.ManagedData.DetailData.Count % 2 == 0 )
                {
                    pageCount = this.ManagedData.DetailData.Count / 2;
                }
            }
            else
            {
                pageCount = base.CountPrintPage();
            }

            return pageCount;
        }
        #endregion

        #region GetTimeInfo(int) 方法 (用于获取当前装版 的时间帧信息)

        /// <summary>用于获取当前装版 的时间帧信息。</summary>
        public Selnevel.VeinApp.Helper.Template.TimeInfo GetTimeInfo( int pageIndex )
        {
            // This returns null unless DataManager is this module's DataManager. The time info is
            // built from the default layout and every picture in the preview list.
            DataManager dataManage = this.DataManager as DataManager;

            if ( dataManage == null )
            {
                return null;
            }

            return GetTimeInfoForAutoFlow( this.DefaultLayoutPath, dataManage.PreviewListAllPicturePath );
        }

        /// <summary>根据装版 文件 和 当前图片列表 来生成 时间帧信息对象。</summary>
        private static Selnevel.VeinApp.Helper.Template.TimeInfo GetTimeInfoForAutoFlow( string cpxFilePath, IList<string> imagePathList )
        {
            // A layout with no time slices yields no time info.
            IList<Dictionary<string, string>> listTimeSlice = Selnevel.VeinApp.Helper.Template.TemplateUtility.GetTimeSliceList( cpxFilePath );

            if ( listTimeSlice == null || listTimeSlice.Count <= 0 )
            {
                return null;
            }

            // The loop finds the earliest and latest image dates. An empty image list leaves both
            // sentinel values in place, and the method then returns null.
            DateTime firstDateTime = DateTime.MaxValue;
            DateTime lastDateTime = DateTime.MinValue;
            foreach ( string path in imagePathList )
            {
                DateTime temp = Selnevel.VeinApp.Common.VAImages.VAImageHelper.GetImageDate( path );
                if ( firstDateTime.CompareTo( temp ) > 0 )
                {
                    firstDateTime = temp;
                }
                if ( lastDateTime.CompareTo( temp ) < 0 )
                {
                    lastDateTime = temp;
                }
            }

            if ( firstDateTime == DateTime.MaxValue || lastDateTime == DateTime.MinValue )
            {
                return null;
            }

            // Slices are grouped by their lower-cased "base" value. A missing base and the value
            // "default" both map to the empty key, so they share one group.
            Dictionary<string, IList<Dictionary<string, string>>> dicTimeSlice = new Dictionary<string, IList<Dictionary<string, string>>>();
            foreach ( Dictionary<string, string> dicCurrentTimeSlice in listTimeSlice )
            {
                Dictionary<string, string> dicLowerKeyString = Helper.Template.TemplateUtility.ToLowerKeyString( dicCurrentTimeSlice );
                if ( dicLowerKeyString == null )
                { continue; }

                string keyName = "";
                if ( dicLowerKeyString.ContainsKey( "base" ) )
                {
                    keyName = dicLowerKeyString["base"] == "default" ? "" : dicLowerKeyString["base"];
                }

                if ( dicTimeSlice.ContainsKey( keyName ) )
                {
                    dicTimeSlice[keyName].Add( dicLowerKeyString );
                }
                else
                {
                    IList<Dictionary<string, string>> listCurrentTimeSlice = new List<Dictionary<string, string>>();
                    listCurrentTimeSlice.Add( dicLowerKeyString );
                    dicTimeSlice.Add( keyName, listCurrentTimeSlice );
                }
            }

            Selnevel.VeinApp.Helper.Template.TimeInfo timeInfoObject = new Helper.Template.TimeInfo();

            TimeSpan span = lastDateTime - firstDateTime;

            foreach ( string baseName in dicTimeSlice.Keys )
            {
                // For each group, the smallest "from" and the largest "from + len" mark the span
                // of slice units. A missing or unparsable "len" counts as 1. A slice whose "from"
                // cannot be parsed is ignored.
                int minIndex = int.MaxValue;
                int maxIndex = int.MinValue;

                foreach ( Dictionary<string, string> timeSlice in dicTimeSlice[baseName] )
                {
                    int? indexTemp = null;
                    int lenTemp;

                    if ( timeSlice.ContainsKey( "from" ) )
                    {
                        int iTemp = Selnevel.VeinApp.Common.Utilities.ConvertUtilities.ToInt32( timeSlice["from"], int.MinValue );
                        if ( iTemp != int.MinValue )
                        {
                            indexTemp = iTemp;
                        }
                    }

                    if ( timeSlice.ContainsKey( "len" ) )
                    {
                        lenTemp = Selnevel.VeinApp.Common.Utilities.ConvertUtilities.ToInt32( timeSlice["len"], 1 );
                    }
                    else
                    {
                        lenTemp = 1;
                    }

                    if ( indexTemp != null )
                    {
                        if ( minIndex > indexTemp.Value )
                        {
                            minIndex = indexTemp.Value;
                        }
                        if ( maxIndex < indexTemp.Value + lenTemp )
                        {
                            maxIndex = indexTemp.Value + lenTemp;
                        }
                    }
                }

                // Groups with no usable "from" add no time info.
                if ( minIndex != int.MaxValue && maxIndex != int.MinValue )
                {
                    // The image date span is divided evenly across the group's units. For example,
                    // with images spanning 10 days and slices covering units 1 to 5, each unit
                    // lasts 10 / 4 = 2.5 days. The start is moved back by 1 × 2.5 days, so that
                    // unit 0 begins 2.5 days before the first image.
                    double eachLenTimeSpan = span.TotalDays / ( maxIndex - minIndex );
                    DateTime eachFirstDateTime = firstDateTime;
                    if ( minIndex != 0 )
                    {
                        eachFirstDateTime = firstDateTime.AddDays( -( eachLenTimeSpan * minIndex ) );
                    }
                    // The per-unit length in days is converted to a TimeFormat. The group's start
                    // date and time are stored with it under the group's base name.
                    Selnevel.VeinApp.Helper.Template.TimeFormat tf = Helper.Template.TemplateUtility.ConvertToTimeFormat( eachLenTimeSpan, 30 );
                    timeInfoObject.AddTimeInfo( baseName, new Helper.Template.TimeFormat( eachFirstDateTime.Year, eachFirstDateTime.Month, eachFirstDateTime.Day, eachFirstDateTime.Hour, eachFirstDateTime.Minute, eachFirstDateTime.Second ), tf );
                }
            }

            return timeInfoObject;
        }

        #endregion
    }
}
