/*
 * Extends the shared page data with the disc's outer and inner diameters and carries them through
 * Clone.
 */
using Selnevel.VeinApp.Common.Log;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page.XmlData;
using Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
	public class PageData : PageDataBase
	{
		/// <summary>
		/// 記録面外径
		/// </summary>
		public double OutsideSize { get; set; }
		/// <summary>
		/// 記録面内径
		/// </summary>
		public double InsideSize { get; set; }

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PageData()
		{
			// Zero means the sizes are not yet set; PageManager.UpdateDiscLabelSize rejects zero
			// and negative values, so only real sizes replace these.
			OutsideSize = 0;
			InsideSize = 0;
		}

		#endregion

		#region public メソッド（オーバーライド）

		public override PageDataBase Clone()
		{
			var item = new PageData();

			item.OutsideSize = this.OutsideSize;
			item.InsideSize = this.InsideSize;

			// An empty id becomes null in the copy. Detail entries are fetched by page id through
			// GetPageDetailData with true, whereas PageManager.ExtractionData adds the same entry
			// objects.
			item.CurrentPageId = (string.IsNullOrEmpty(this.CurrentPageId)) ? null : string.Copy(this.CurrentPageId);
			for (int i = 0; i < this.DetailData.Count; i++)
			{
				item.DetailData.Add(this.GetPageDetailData(this.DetailData[i].PageId, true));
			}

			return item;
		}
		#endregion

	}
}
