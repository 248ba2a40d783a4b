/*
 * Manages disc label pages for the editor: it builds DiscLabelPageView pages, shows them in the
 * document view, renders their thumbnails, and stores the outer and inner diameters in both the
 * current page view and the managed PageData. Initialize must run first, because it installs the
 * page factory and the PageData that the other members cast and read. UpdateDiscLabelSize takes a
 * snapshot through ExtractionData before changing anything, so its undo entry keeps the previous
 * sizes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Helper.AppShortcutKeys;
using Selnevel.VeinApp.Helper.Printing;
using Selnevel.VeinApp.Common.Log;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.DiscLabelPrint;
using Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
	/// <summary>
	/// ページに関してのマネージヤー
	/// </summary>
	public class PageManager : PageManagerBase
	{
		#region Public プロパティ

		/// <summary>
		/// ページ設定処理
		/// </summary>
		public SetPageDelegate SetPage
		{
			get
			{
				// Each get builds a new delegate. Views other than DiscLabelPageView are ignored.
				// The page is put back into its CarpetPanel when that panel is empty, and the
				// panel then becomes the visible paper area's child.
				SetPageDelegate setPage = new SetPageDelegate(
					page =>
					{
						var page2 = page as DiscLabelPageView;
						if (page2 == null)
						{
							return;
						}

						// Canvasの親要素が再作成された場合、こちらも再作成する
						if (page2.CarpetPanel.Children.Count <= 0)
						{
							page2.CarpetPanel.Children.Add(page2);
						}
						DocumentView.PaperVisibleArea.Child = page2.CarpetPanel;
					});
				return setPage;
			}
		}


		#endregion

		#region Public メソッド


		/// <summary>
		/// 初期化
		/// </summary>
		public override bool Initialize(DataManagerBase parent, string addOnPath)
		{
			// The base runs first; the factory, data and paper size below are set even when it
			// returns false, and its result is passed on unchanged.
			bool result = base.Initialize(parent, addOnPath);
			CreatePageView = new CreatePageViewDelegate((pageId, pageSize) =>
			{
			    var page = new DiscLabelPageView();
				// Each new page receives this manager, its id, its size and the background setting
				// stored for that id.
				page.Initialize(this, pageId, pageSize, GetBackgroundSettingData(pageId));
				return page;
			});

			ManagedData = new PageData();

			// PaperSizeのセット
			PaperSize = VAPaperSizeResources.GetPaperSize(DataManager.SelectPaperSize);

			return result;
		}

		/// <summary>
		/// サムネイル作成処理
		/// </summary>
		/// <param name="pageId">ページID</param>
		public override VAImage CreateThumbnail(params string[] pageId)
		{
			// 空のデータからは何も生成しない
			if (string.IsNullOrEmpty(pageId[0]) || ManagedData.GetPageDetailDataIndex(pageId[0]) < 0
				|| !File.Exists(DefaultLayoutPath))
			{
				// Only the first id is checked; an empty id, an id not in ManagedData or a missing
				// default layout file gives no thumbnail.
				return null;
			}

			var visual = new VisualBrush();
			visual.Stretch = Stretch.UniformToFill;

			// The page is built for the thumbnail's long side, restored for edit use, and arranged
			// at its own size before its carpet panel is checked.
			var pageView = CreatePage(false, SVGPageThumbnailLongSize, pageId);
			pageView.RestorationSetting(PageUse.Edit);


			// 座標と配置場所が異なるUIでサムネイル画像表示した時を考慮して、正確なサムネイル画像出力サイズを指定する。
			double thumbnailWidth = 0.0;
			double thumbnailHeight = 0.0;

			pageView.Arrange(new Rect(0, 0, pageView.Width, pageView.Height));

			var page2 = pageView as DiscLabelPageView;
			if (page2 != null && page2.CarpetPanel.Children.Count <= 0)
			{
				// The thumbnail is square, with both sides taken from the thumbnail list height,
				// e.g. a height of 80 gives an 80 by 80 image.
				thumbnailWidth = this.DocumentView.PageThumbnailList.Height;
				thumbnailHeight = this.DocumentView.PageThumbnailList.Height;

				// Canvasの親要素が再作成された場合、こちらも再作成する
				page2.CarpetPanel.Children.Add(page2);

				page2.CarpetPanel.Width = page2.Width;
				page2.CarpetPanel.Height = page2.Height;
				page2.SetClip();

				page2.CarpetPanel.Arrange(new Rect(0, 0, thumbnailWidth, thumbnailHeight));

				// Wrapping the panel in a new transparent canvas of the thumbnail size gives the
				// UniformToFill brush a fixed square to paint.
				var mainCanvas = new Canvas();
				mainCanvas.Background = System.Windows.Media.Brushes.Transparent;
				mainCanvas.Width = thumbnailWidth;
				mainCanvas.Height = thumbnailHeight;
				mainCanvas.Children.Add(page2.CarpetPanel);
				mainCanvas.Arrange(new Rect(0, 0, thumbnailWidth, thumbnailHeight));

				visual.Visual = mainCanvas;
			}
			else
			{
				// A page whose carpet panel already has children, or a view of another type,
				// yields no thumbnail.
				return null;
			}

			// The brush is drawn into a rectangle of the thumbnail size inside a new DrawingGroup,
			// which becomes the image source.
			var drawImg = new DrawingImage(new DrawingGroup());
			var drawGroup = drawImg.Drawing as DrawingGroup;
			using (DrawingContext drawContext = drawGroup.Open())
			{
				drawContext.DrawRectangle(visual, null, new Rect(0, 0, thumbnailWidth, thumbnailHeight));
			}

			var img = new VAImage();
			img.Source = drawImg;
			img.Width = thumbnailWidth;
			img.Height = thumbnailHeight;
			return img;
		}

		/// <summary>
		/// ディスクラベル編集サイズ更新
		/// </summary>
		/// <param name="outside">記録面外径</param>
		/// <param name="inside">記録面内径</param>
		/// <param name="isUndo">アンドゥ情報を積むかどうか</param>
		internal void UpdateDiscLabelSize(double outside, double inside, bool isUndo)
		{
			// NaN, zero or negative sizes, or no current page, leave everything unchanged and add
			// no undo step.
			if (double.IsNaN(outside) || outside <= 0.0 ||
					double.IsNaN(inside) || inside <= 0.0 || CurrentPage == null)
			{
				return;
			}

			// The snapshot is taken before the sizes change, so the undo entry keeps the previous
			// outer and inner values that ExtractionData copies.
			var pageDate = this.ExtractionData() as PageData;

			var svgPage = CurrentPage as DiscLabelPageView;
			var pageData = ManagedData as PageData;
			if (svgPage != null && pageData != null)
			{
				svgPage.OutsideSize = outside;
				pageData.OutsideSize = outside;
				svgPage.InsideSize = inside;
				pageData.InsideSize = inside;

				// The thumbnail is redrawn only when both casts succeed.
				RedrawPageThumbnail(CurrentPage.PageId);
			}
			if (isUndo)
			{
				// With isUndo false the sizes still change, but no undo step is added.
				StackUndoCommand(pageDate, false);
			}
		}

		#endregion

		#region Public メソッド(オーバーライド)

		/// <summary>
		/// ページデータ抽出処理
		/// </summary>
		public override PageDataBase ExtractionData()
		{
			var data = ManagedData as PageData;
			if (data == null)
			{
				return null;
			}
			// The snapshot copies the id and both sizes as values into a new list, but its detail
			// entries are the same objects that ManagedData holds.
			var pageData = new PageData();
			pageData.CurrentPageId = data.CurrentPageId;
			pageData.OutsideSize = data.OutsideSize;
			pageData.InsideSize = data.InsideSize;
			foreach (var d in data.DetailData)
			{
				pageData.DetailData.Add(d);
			}
			return pageData;
		}

		#endregion
	}
}
