/*
 * Page layout data for card editing. PageData looks up detail entries by page ID in the inherited
 * DetailData list. CardPageDetailData extends the shared detail entry with a card page view ID and
 * a card position. A lookup returns either the stored entry itself or a new CardPageDetailData
 * holding copies of its fields, so a caller can change a clone without touching the list.
 */
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.FreeParts;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// レイアウト情報を管理する
    /// </summary>
    public class PageData : PageDataBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PageData()
            : base()
        { }

        /// <summary>
        /// IDに対応するDetailデータを取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="isClone">true:クローン false:参照</param>
        /// <returns>PageDetailData</returns>
        public override PageDetailData GetPageDetailData(string id, bool isClone)
        {
            // Stays null when no entry matches, so an unknown id returns null.
            CardPageDetailData cardPageDetail = null;

            // The list is scanned in order, and the break below ends the scan at the first entry
            // whose PageId matches.
            foreach (PageDetailData pageDetail in DetailData)
            {
                if (pageDetail.PageId.Equals(id))
                {
                    // Entries that are not CardPageDetailData become null through this cast.
                    CardPageDetailData target = pageDetail as CardPageDetailData;
                    if (isClone)
                    {
                        // クローン
                        cardPageDetail = new CardPageDetailData();
                        // Null and empty strings both become null in the clone, so an empty
                        // PageLayout comes back as null; other strings are copied into new string
                        // instances.
                        cardPageDetail.PageId = string.IsNullOrEmpty(target.PageId) ? null : string.Copy(target.PageId);
                        cardPageDetail.PageLayout = string.IsNullOrEmpty(target.PageLayout) ? null : string.Copy(target.PageLayout);
                        // Scroll positions, scale and the fit flag are doubles and a bool, so the
                        // clone gets independent values.
                        cardPageDetail.PageScrollBarH = target.PageScrollBarH;
                        cardPageDetail.PageScrollBarV = target.PageScrollBarV;
                        cardPageDetail.NowScale = target.NowScale;
                        cardPageDetail.FitScaleFlg = target.FitScaleFlg;
                        // Position is assigned as is rather than copied field by field.
                        cardPageDetail.Position = target.Position;
                        cardPageDetail.CardPageViewId = string.IsNullOrEmpty(target.CardPageViewId) ? null : string.Copy(target.CardPageViewId);
                    }
                    else
                    {
                        // 参照
                        cardPageDetail = target;
                    }

                    break;
                }
            }

            return cardPageDetail;
        }
    }

    /// <summary>
    /// カード編集に用いるPageDetailData
    /// </summary>
    public class CardPageDetailData : PageDetailData
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CardPageDetailData()
            : base()
        {
            // Only the card view ID is set explicitly; Position keeps its default value.
            CardPageViewId = null;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="layout">レイアウト</param>
        /// <param name="scrollBarH">水平スクロール位置</param>
        /// <param name="scrollBarV">垂直スクロール位置</param>
        /// <param name="fit">フィット表示フラグ</param>
        /// <param name="scale">表示倍率</param>
        /// <param name="cardPageViewId">カードページビューのオブジェクトID</param>
        /// <param name="position">カードの位置情報</param>
        public CardPageDetailData(string id, string layout, double scrollBarH, double scrollBarV, bool fit, double scale, string cardPageViewId, CardPagePosition position)
            : base()
        {
            // Arguments are stored as given, without the null-for-empty conversion that the clone
            // path in PageData applies.
            this.PageId = id;
            this.PageLayout = layout;
            this.PageScrollBarH = scrollBarH;
            this.PageScrollBarV = scrollBarV;
            this.FitScaleFlg = fit;
            this.NowScale = scale;
            this.CardPageViewId = cardPageViewId;
            this.Position = position;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// カードページビューのオブジェクトID
        /// </summary>
        public string CardPageViewId { get; set; }

        /// <summary>
        /// カードの位置情報
        /// </summary>
        public CardPagePosition Position { get; set; }
        #endregion
    }
}
