using System;
using System.Xml.Serialization;

using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.View;

using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
namespace Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main
{
    /// <summary>
    /// プロジェクト情報を保存＆読み込みに使用するクラス
    /// </summary>
    /// <remarks></remarks>
    /// <acceptable_values></acceptable_values>
    [XmlInclude(typeof(PageData))]
    [XmlInclude(typeof(System.Windows.Media.SolidColorBrush))]
    [XmlInclude(typeof(System.Windows.Media.MatrixTransform))]
    [Serializable]
    public class DiscLabelProjectSaveData : ProjectSaveData
    {
    }
}
