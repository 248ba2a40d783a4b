namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// カードのページの位置
    /// </summary>
    public enum CardPagePosition
    {
        /// <summary>
        /// 左（縦向きの用紙では上）のページ
        /// </summary>
        Left,

        /// <summary>
        /// 右（縦向きの用紙では下）のページ
        /// </summary>
        Right,
    }
}
