/*
 * Page manager that installs CollageWorkManager as its work manager and computes time information
 * for auto-flow layouts. GetTimeInfo reads time slices from the default layout file and the dates
 * of every picture in the data manager's preview list. From these it builds a TimeInfo holding one
 * start date and one unit length per base group. The date span of the pictures is spread evenly
 * across each group's slice range.
 */
using System;
using Selnevel.VeinApp.FuncUnit.CommonEdit;

namespace Selnevel.VeinApp.FuncUnit.CollagePrint.Main
{
    public class PageManager : Selnevel.VeinApp.FuncUnit.CommonEdit.Page.PageManagerBase
    {
        /// <summary>
        /// PageManagerを初期化
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override bool Initialize(Selnevel.VeinApp.FuncUnit.CommonEdit.DataManagerBase parent, string addOnPath)
        {
            // The work manager receives this page manager, so its layout hook can call back into
            // GetTimeInfo.
            this.CreateWorkManager = () =>
            {
                return new CollageWorkManager(this);
            };

            var ret = base.Initialize(parent, addOnPath);

            return ret;
        }

        /// <summary>
        /// 指定したページのtimeInfoを返す。
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public Selnevel.VeinApp.Helper.Template.TimeInfo GetTimeInfo(int pageIndex)
        {
            // The result comes from the default layout path and the list of all preview pictures;
            // null is returned when the owning data manager is not this add-on's DataManager.
            var dataManger = this.DataManager as DataManager;

            if (dataManger == null)
            {
                return null;
            }
            return GetTimeInfoForAutoFlow(this.DefaultLayoutPath, dataManger.PreviewListAllPicturePath);
        }

        /// <summary>
        /// 指定したページのtimeInfoを返す。
        /// </summary>
        /// <param name="cpxFilePath">cpxFilePath</param>
        /// <param name="imagePathList"></param>
        /// <returns></returns>
        private static Helper.Template.TimeInfo GetTimeInfoForAutoFlow(string cpxFilePath, System.Collections.Generic.IList<string> imagePathList)
        {
            System.Collections.Generic.IList<System.Collections.Generic.Dictionary<string, string>> dicList = VeinApp.Helper.Template.TemplateUtility.GetTimeSliceList(cpxFilePath);

            if (dicList == null || dicList.Count <= 0)
            {
                return null;
            }
            // The values start at the extremes so image dates replace them; if the list is empty
            // they stay at the extremes and null is returned below.
            DateTime dtFirst = DateTime.MaxValue;
            DateTime dtEnd = DateTime.MinValue;

            foreach (var path in imagePathList)
            {
                DateTime dt = VeinApp.Common.VAImages.VAImageHelper.GetImageDate(path);

                if (dtFirst.CompareTo(dt) > 0)
                {
                    dtFirst = dt;
                }
                if (dtEnd.CompareTo(dt) < 0)
                {
                    dtEnd = dt;
                }
            }

            if (dtFirst == DateTime.MaxValue || dtEnd == DateTime.MinValue)
            {
                return null;
            }

            // base in key is "default", not use "base" for key.
            var dicBase = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<System.Collections.Generic.Dictionary<string, string>>>();

            // Slices are grouped by their base value; a missing base and the value default share
            // the empty-string key, so they end up in one group.
            foreach (var dic in dicList)
            {
                var keyDic = VeinApp.Helper.Template.TemplateUtility.ToLowerKeyString(dic);

                if (keyDic != null)
                {
                    string strBase = "";
                    if (keyDic.ContainsKey("base"))
                    {
                        strBase = (keyDic["base"] == "default") ? "" : keyDic["base"];
                    }
                    if (dicBase.ContainsKey(strBase))
                    {
                        dicBase[strBase].Add(keyDic);
                    }
                    else
                    {
                        var list = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
                        list.Add(keyDic);
                        dicBase.Add(strBase, list);
                    }
                }
            }
            var timeInfo = new Helper.Template.TimeInfo();
            var timeSpan = dtEnd - dtFirst;

            foreach (var key in dicBase.Keys)
            {
                int beginIndex = int.MaxValue;
                int lastIndex = int.MinValue;

                foreach (var dic in dicBase[key])
                {
                    int? from = null;
                    int length;

                    if (dic.ContainsKey("from"))
                    {
                        // A from value that converts to int.MinValue is treated as absent, and
                        // such a slice does not affect the group's range.
                        var from0 = VeinApp.Common.Utilities.ConvertUtilities.ToInt32(dic["from"]);

                        if (from0 != int.MinValue)
                        {
                            from = from0;
                        }
                    }
                    // A slice without len counts as one unit long; when len is present it is
                    // converted with 1 as the second argument.
                    if (dic.ContainsKey("len"))
                    {
                        length = VeinApp.Common.Utilities.ConvertUtilities.ToInt32(dic["len"], 1);
                    }
                    else
                    {
                        length = 1;
                    }

                    if (from.HasValue)
                    {
                        if (beginIndex > from.Value)
                        {
                            beginIndex = from.Value;
                        }
                        if (lastIndex < (from.Value + length))
                        {
                            lastIndex = from.Value + length;
                        }
                    }
                }
                // A group in which no slice had a usable from is skipped and gets no entry in the
                // TimeInfo.
                if (beginIndex != int.MaxValue && lastIndex != int.MinValue)
                {
                    // Example: pictures spanning 10 days with slices from=2 len=3 and from=5 len=5
                    // give beginIndex 2 and lastIndex 10. The unitDay is then 10/8 = 1.25 days,
                    // and the start date moves back 2 × 1.25 = 2.5 days before the first picture.
                    // If all pictures share one date, unitDay is 0.
                    double unitDay = timeSpan.TotalDays / (lastIndex - beginIndex);
                    var dt1 = dtFirst;
                    if (beginIndex != 0)
                    {
                        dt1 = dtFirst.AddDays(-(unitDay * beginIndex));
                    }
                    var tf2 = VeinApp.Helper.Template.TemplateUtility.ConvertToTimeFormat(unitDay);

                    timeInfo.AddTimeInfo(key, new VeinApp.Helper.Template.TimeFormat(dt1.Year, dt1.Month, dt1.Day, dt1.Hour, dt1.Minute, dt1.Second), tf2);
                }
            }
            return timeInfo;
        }
    }
}
