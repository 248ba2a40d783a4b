/*
 * Converts records from CasperHelper into the EventMasterData and EventData objects the label
 * controller builds from, and converts held labels back into a master record. Lookups by month or
 * by id first load master objects, then load each master's event objects and wrap them.
 * ConvertToEventMasterObject re-reads the master by id, then rebuilds its event list from the
 * labels, merging ranges that touch or overlap. GetEventObject returns one raw event object picked
 * by master id and sub id.
 */
using System;
using System.Collections.Generic;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using System.Collections;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using System.Linq;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
	internal static class EventLabelDBHelper
	{
		/// <summary>
		/// 指定した年月のデータを取得します
		/// </summary>
		public static EventMasterData[] GetEventMasterObjects(int year, int month)
		{
			CASPERUtility.EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects(year, month);
			// An empty server result becomes null, the same as the lookup by id.
			if (eventMasterObjects.Length <= 0) { return null; }
			return GetEventMasterObjects(eventMasterObjects);
		}

		public static EventMasterData[] GetEventMasterObjects(int eventId)
		{
			IEnumerable<int> eventIds = new int[] { eventId };
			CASPERUtility.EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects(eventIds);

			if (eventMasterObjects == null || eventMasterObjects.Length <= 0) { return null; }

			EventMasterData[] result = GetEventMasterObjects(eventMasterObjects);

			// Null rather than an empty array, so callers can test one case.
			if (result == null || result.Length <= 0) { return null; }

			return result;
		}

		/// <summary>
		/// EventLabelを EventMasterObj に変換します
		/// このとき、連続して居る場合はまとめてしまいます
		/// </summary>
		/// <param name="eventId">EventMaster の Id</param>
		/// <param name="eventLabels">eventId のイベントを生成するために必要なラベル</param>
		public static EventMasterData ConvertToEventMasterObject(int eventId, IList eventLabels)
		{
			// The labels are sorted with the formatter built with true. A label starting on or
			// before the day after the previous kept range's end is merged into that range. The
			// first label of a merged run gives the range its Id, and the merged labels'
			// SubEventIDs are dropped.
			if (eventLabels == null || eventLabels.Count <= 0) { return null; }

			IEnumerable<int> eventsIds = new int[] { eventId };
			CASPERUtility.EventMasterObject[] eventMasterObjects = CasperHelper.GetEventMasterObjects(eventsIds);

			if (eventMasterObjects == null || eventMasterObjects.Length <= 0) { return null; }

			EventMasterData result = new EventMasterData(eventMasterObjects[0]);
			EventLabelViewModelManager[] temp = BinarySearchTreeUtil.Sort<EventLabelViewModelManager>(eventLabels, new EventLabelSearchKeyFormatter(true));

			EventData previous = null;
			EventLabelViewModelManager previousLabel = null;
			List<EventData> eventDataList = new List<EventData>();

			foreach (EventLabelViewModelManager item in temp)
			{
				if (item == null) { continue; }

				if (previous != null)
				{
					// 終了日の次の日
					DateTime nextDate = DateUtil.IncrementDays(previous.EndDate);

					DateTime itemStartDate = item.StartDate;

					// 前回の終了日の次の日にイベントが開始されているなら、
					// 連続していると判断する
					if (itemStartDate.CompareTo(nextDate) <= 0)
					{
						// 前回のものと連続している場合はデーターをマージする
						previous.EndDate = item.EndDate;

						// The end never moves backwards. With a kept range of days 1–5 and a label
						// of days 2–3, nextDate is day 6, so the end is first set to day 3 and
						// then reset to day 5. With days 1–3 followed by days 4–6, the range
						// becomes days 1–6.
						if (previous.EndDate.CompareTo(nextDate) < 0)
						{
							// 開始時間を超えて、不連続になる場合はマージしない
							previous.EndDate = DateUtil.DecrementDays(nextDate);
						}

						continue;
					}
				}

				// A label that does not touch the previous range starts a new range with its own
				// dates and SubEventID.
				EventData eventData = new EventData(item.StartDate, item.EndDate);
				eventData.Id = item.SubEventID;

				eventDataList.Add(eventData);
				previous = eventData;
				previousLabel = item;
			}

			result.Events.AddRange(eventDataList);

			return result;
		}

		/// <summary>
		/// Loads the first master with the id and its event objects, then returns the first whose
		/// EventId equals eventSubId. It returns null when the master or the sub-event is not
		/// found.
		/// </summary>
		internal static CASPERUtility.EventObject GetEventObject(int eventId, int eventSubId)
		{
			CASPERUtility.EventObject result = null;
			IList<int> eventIds = new int[] { eventId };

			CASPERUtility.EventMasterObject[] masters = CasperHelper.GetEventMasterObjects(eventIds);

			if (masters == null || masters.Length <= 0) { return result; }

			CASPERUtility.EventObject[] events = CasperHelper.GetEventObjects(masters[0]);

			if (events == null || events.Length <= 0) { return result; }

			foreach (CASPERUtility.EventObject item in events)
			{
				if (item == null) { continue; }
				if (item.EventId == eventSubId) { result = item; break; }
			}

			return result;
		}

		#region Privete method

		/// <summary>
		/// One EventMasterData per non-null master, each filled with all of that master's event
		/// objects. Null masters are skipped, so the result can be an empty array.
		/// </summary>
		private static EventMasterData[] GetEventMasterObjects(CASPERUtility.EventMasterObject[] eventMasterObjects)
		{
			if (eventMasterObjects == null || eventMasterObjects.Length <= 0) { return null; }

			List<EventMasterData> result = new List<EventMasterData>();

			// イベントマスターオブジェクトに基づいて イベントデータをとってくる
			foreach (CASPERUtility.EventMasterObject eventMasterObject in eventMasterObjects)
			{
				if (eventMasterObject == null) { continue; }
				CASPERUtility.EventObject[] dbEvents = CasperHelper.GetEventObjects(eventMasterObject);
				EventMasterData eventMasterData = new EventMasterData(eventMasterObject);
				List<EventData> eventDatas = ToEventDataList(dbEvents);

				eventMasterData.Events.AddRange(eventDatas);

				result.Add(eventMasterData);
			}

			return result.ToArray();
		}

		/// <summary>
		/// One EventData per event object, in source order, with the list capacity set to the
		/// source length.
		/// </summary>
		private static List<EventData> ToEventDataList(CASPERUtility.EventObject[] eventObjects)
		{
			List<EventData> result
				= new List<EventData>(eventObjects.Length);

			Array.ForEach<CASPERUtility.EventObject>(eventObjects
				, (item) => { result.Add(new EventData(item)); });

			return result;
		}

		#endregion
	}
}
