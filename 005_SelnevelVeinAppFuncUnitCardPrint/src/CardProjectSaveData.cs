using System;
using System.Xml.Serialization;
using System.Windows.Media;
using Selnevel.VeinApp.FuncUnit.CommonEdit;

namespace Selnevel.VeinApp.FuncUnit.CardPrint.Main
{
    /// <summary>
    /// プロジェクトの保存を行うクラス
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SolidColorBrush))]
    [XmlInclude(typeof(MatrixTransform))]
    [XmlInclude(typeof(PageData))]
    [XmlInclude(typeof(CardPageDetailData))]
    public class CardProjectSaveData : ProjectSaveData
    {

    }
}
