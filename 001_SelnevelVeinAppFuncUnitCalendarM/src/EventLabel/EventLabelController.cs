/*
 * Keeps the calendar's event labels in memory and keeps them in step with per-month label
 * managers. Event records loaded through EventLabelDBHelper become one EventLabelViewModelManager
 * per sub-event, grouped by event id in _events. Each added manager puts its labels into the month
 * manager for each label's start month. Its CollectionChanged is also subscribed, so labels added
 * or removed later follow into the month managers. Month managers are created on demand, kept
 * sorted by month date for BinarySearch, and seeded with every label known at that moment. Most
 * helpers turn ordinary exceptions into a false or null result, rethrow VAException as is, and
 * wrap OutOfMemoryException in VAOutOfMemoryException.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Calendar.Main.Model;
using System.Windows;
using System.Windows.Input;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
	/// <summary>
	/// イベントラベルの作成とか、取得とかを行うクラスです
	/// できるだけ、ほかの機能でイベントラベルの知識がはいらないようにするためにつくった
	/// </summary>
	internal class EventLabelController
	{
		#region Const and Readonly

		private const int BINARY_SEARCH_SPLIT_VALUE = 2;

		#endregion Const and Readonly

		#region Privare Member

		/// <summary>
		/// Event (master) id to its sub-event managers. A key whose list is null counts as absent
		/// for IsExistEvent, AddEventLabel and RemoveEvent.
		/// </summary>
		private Dictionary<int, IList<EventLabelViewModelManager>> _events = null;
		/// <summary>
		/// Kept in ascending MonthDate order: GetMonthEventManager inserts at the sorted position,
		/// and BinarySearch only finds a month when this order holds.
		/// </summary>
		private List<MonthEventLabelManager> _monthManagers = null;
		private ICommand _renameCompleteCommand = null;
		/// <summary>
		/// Last visibility requested. It is applied to each manager created afterwards, so labels
		/// built later match labels that already exist.
		/// </summary>
		private Visibility _visibility;

		#endregion

		#region Constructor

		public EventLabelController()
		{
			_events = new Dictionary<int, IList<EventLabelViewModelManager>>();
			_monthManagers = new List<MonthEventLabelManager>();
			_visibility = Visibility.Visible;
		}

		/// <summary>
		/// The command is handed to every manager this controller creates. The parameterless
		/// constructor leaves it null.
		/// </summary>
		public EventLabelController(ICommand renameCompleteCommand)
			: this()
		{
			_renameCompleteCommand = renameCompleteCommand;
		}

		#endregion

		#region IEventLabelContainer

		/// <summary>
		/// Only the year and month of the date are used.
		/// </summary>
		public IMonthEventLabelManager GetMonthEventManager(DateTime date)
		{
			if (_monthManagers == null) { return null; }

			return GetMonthEventManager(date.Year, date.Month);
		}

		/// <summary>
		/// Returns the existing manager for the month, or creates, seeds and stores one, so later
		/// calls for that month get the same instance.
		/// </summary>
		public IMonthEventLabelManager GetMonthEventManager(int year, int month)
		{
			if (_monthManagers == null) { return null; }

			// Searches an array snapshot of the list.
			MonthEventLabelManager result = BinarySearch(_monthManagers.ToArray(), year, month);

			if (result == null)
			{
				// A new manager starts with every label currently held; labels added later reach
				// it through AddToMonthEventLabel and the collection handler.
				result = new MonthEventLabelManager(DateUtil.GetMonthStartDay(year, month));
				result.Initialize(GetEventLabels());
				// Finds the first manager later than the new month to keep the order. With
				// managers for January and March, a request for February gives index 1 and lands
				// between them; a request for April gives -1 and is appended.
				int index = _monthManagers.FindIndex(manager => manager.MonthDate > result.MonthDate);
				_monthManagers.Insert(index < 0 ? _monthManagers.Count : index, result);
			}

			return result;
		}

		#endregion

		#region Public method

		/// <summary>
		/// あるアクションをしたときなどに呼び出されます
		/// </summary>
		public void CreateEventLabels(DateTime monthDate)
		{
			// Loads every event record for the month. CreateEventLabelsCore skips ids already
			// held, so calling this again for the same month does not duplicate labels.
			EventMasterData[] datas = EventLabelDBHelper.GetEventMasterObjects(monthDate.Year, monthDate.Month);

			if (datas == null || datas.Length <= 0) { return; }

			CreateEventLabelsCore(datas);
		}

		public void CreateEventLabels(int eventId)
		{
			EventMasterData[] datas = EventLabelDBHelper.GetEventMasterObjects(eventId);

			if (datas == null || datas.Length <= 0) { return; }

			CreateEventLabelsCore(datas);
		}

		/// <summary>
		/// 外部からの要求に従い指定したイベントを更新します
		/// 非表示かつ選択されているイベントラベルはそのままになります(日付はかわります)
		/// </summary>
		public void UpdateEventLabels(int eventId)
		{
			// A record found on the server rebuilds the event from its first entry. No record
			// means the event was deleted, and its local labels are dropped. An id that is not
			// already held is not created here, because UpdateEventLabelCore returns false for
			// unknown ids.
			EventMasterData[] datas = EventLabelDBHelper.GetEventMasterObjects(eventId);

			if (datas != null && datas.Length > 0)
			{
				UpdateEventLabelCore(datas[0]);
			}
			else
			{
				RemoveEventLabelCore(eventId);
			}
		}

		/// <summary>
		/// イベントラベルのビジビリティを変更します
		/// </summary>
		public void ChangeEventVisibility(Visibility visibility)
		{
			// The new visibility is stored only when the month list exists. Existing month
			// managers are told directly, and managers built later read _visibility.
			if (_monthManagers == null) { return; }

			_visibility = visibility;
			foreach (MonthEventLabelManager item in _monthManagers)
			{
				if (item == null) { continue; }
				item.ChangeEventVisibility(visibility);
			}
		}

		/// <summary>
		/// Builds a master record from the labels held now, not from the last server copy.
		/// ConvertToEventMasterObject merges adjacent date ranges.
		/// </summary>
		public EventMasterData GetEventMasterData(int eventId)
		{
			if (_events == null || _events.Count <= 0) { return null; }

			IList events = GetEvent(eventId);

			if (events == null) { return null; }

			return EventLabelDBHelper.ConvertToEventMasterObject(eventId, events);
		}

		/// <summary>
		/// 内部表現通りの順番に displayorder を振り
		/// </summary>
		public void UpdateDisplayOrder()
		{
			// Gathers managers from all events, orders them with the search-key formatter, and
			// numbers them in that order.
			EventLabelViewModelManager[] source = GetEventLabels();

			if (source == null || source.Length <= 0) { return; }

			EventLabelSearchKeyFormatter formatter = new EventLabelSearchKeyFormatter();
			EventLabelViewModelManager[] sorted = BinarySearchTreeUtil.Sort<EventLabelViewModelManager>(source, formatter);

			EventOrderUtil.SetDisplayOrder(sorted.ToArray());
		}

		public void SyncData()
		{
			// サーバ上でデータが、削除されていたら、この時点でローカルのデータを削除する
			if (_events == null || _events.Count <= 0) { return; }

			// Keys are copied first because RemoveEventLabelCore removes entries from _events
			// during the loop. Enumerating the live key collection while removing would throw
			// InvalidOperationException.
			int[] ids = _events.Keys.ToArray();

			foreach (int idItem in ids)
			{
				// One server query per held event. Ids the server no longer returns are dropped
				// locally.
				EventMasterData[] datas = EventLabelDBHelper.GetEventMasterObjects(idItem);

				if (datas == null || datas.Length <= 0)
				{
					RemoveEventLabelCore(idItem);
				}
			}
		}

		/// <summary>
		/// Only turns selection on; other labels keep their state. It returns true whenever a
		/// manager for the pair exists, even if it has no labels.
		/// </summary>
		public bool SelectEventLabel(int eventId, int subEventId)
		{
			EventLabelViewModel[] labels = GetEventLabelViewModels(eventId, subEventId);

			if (labels == null) { return false; }

			foreach (EventLabelViewModel item in labels)
			{
				if (item != null) { item.IsSelected = true; }
			}

			return true;
		}

		#endregion

		#region Privare methold

		/// <summary>
		/// Returns the labels of the first manager under the event whose SubEventID matches. It
		/// returns null when either id is unknown.
		/// </summary>
		public EventLabelViewModel[] GetEventLabelViewModels(int eventId, int subEventId)
		{
			if (_events == null || _events.Count <= 0) { return null; }
			IList<EventLabelViewModelManager> managers = null;
			_events.TryGetValue(eventId, out managers);

			if (managers == null) { return null; }

			foreach (EventLabelViewModelManager item in managers)
			{
				if (item != null && item.SubEventID == subEventId)
				{
					return item.GetLabels();
				}
			}
			return null;
		}

		/// <summary>
		/// Earliest StartDate over the sub-event's non-null labels. The first label seeds the
		/// result and smaller dates replace it. The result is null when there are no labels.
		/// </summary>
		public DateTime? GetEventLabelStartDate(int eventId, int subEventId)
		{
			DateTime? result = null;
			EventLabelViewModel[] labels = GetEventLabelViewModels(eventId, subEventId);

			if (labels == null) { return result; }

			foreach (EventLabelViewModel item in labels)
			{
				if (item != null)
				{
					if (!result.HasValue) { result = item.StartDate; }
					if (DateTime.Compare(item.StartDate, result.Value) < 0) { result = item.StartDate; }
				}
			}

			return result;
		}

		/// <summary>
		/// Latest EndDate over the sub-event's non-null labels, found the same way with the larger
		/// date winning.
		/// </summary>
		public DateTime? GetEventLabelEndDate(int eventId, int subEventId)
		{
			DateTime? result = null;
			EventLabelViewModel[] labels = GetEventLabelViewModels(eventId, subEventId);

			if (labels == null) { return result; }

			foreach (EventLabelViewModel item in labels)
			{
				if (item != null)
				{
					if (!result.HasValue) { result = item.EndDate; }
					if (DateTime.Compare(item.EndDate, result.Value) > 0) { result = item.EndDate; }
				}
			}

			return result;
		}

		/// <summary>
		/// 月イベント一覧を返す
		/// </summary>
		/// <returns></returns>
		private MonthEventLabelManager[] GetMonthEventManagers()
		{
			if (_monthManagers == null) { return null; }

			return _monthManagers.ToArray();
		}

		// 登録されているすべてのイベントを取得し返す
		private EventLabelViewModelManager[] GetEventLabels()
		{
			// Flattens all events' manager lists into one array. It returns an empty array, not
			// null, when nothing is held.
			if (_events == null) { return null; }

			List<EventLabelViewModelManager> result = new List<EventLabelViewModelManager>();

			IList<EventLabelViewModelManager>[] collection = _events.Values.ToArray();
			foreach (var item in collection)
			{
				if (item != null && item.Count > 0) { result.AddRange(item); }
			}

			return result.ToArray();
		}

		private bool RemoveEventLabelCore(int eventId)
		{
			if (!IsExistEvent(eventId)) { return false; }

			return RemoveEvent(eventId);
		}

		/// <summary>
		/// イベントラベルを作成します
		/// ラベルの状態変化はチェックしません
		/// MVCを守らないと、正常に動作しない可能性があります
		/// </summary>
		private void CreateEventLabelsCore(EventMasterData[] eventMasterObjects)
		{
			// For each record not yet held, an empty list is registered first, because
			// AddEventLabel needs the key to exist. If building any sub-event fails, RemoveEvent
			// takes out the event and any labels already placed in month managers.
			if (eventMasterObjects == null || eventMasterObjects.Length <= 0) { return; }
			if (_events == null) { return; }

			foreach (EventMasterData dataItem in eventMasterObjects)
			{
				if (dataItem == null) { continue; }
				if (IsExistEvent(dataItem.Id)) { continue; }// 既に存在している場合はスキップ
				if (!AddEvent(dataItem.Id)) { continue; }

				if (!CreateEventLabelsCore(dataItem))
				{
					RemoveEvent(dataItem.Id);
				}
			}
		}

		/// <summary>
		/// <param name="eventMasterObject">データベースに入っているラベル</param>
		/// </summary>
		private bool CreateEventLabelsCore(EventMasterData eventMasterObject)
		{
			// Builds one unselected manager per sub-event. A null sub-event or a rejected add is
			// thrown inside the try on purpose, so it ends in the general catch and returns false.
			// Managers added before the failure stay for the caller to remove.
			if (eventMasterObject == null) { return false; }
			if (eventMasterObject.Events == null) { return false; }
			bool result = false;

			try
			{
				foreach (EventData eventDataobject in eventMasterObject.Events)
				{
					if (eventDataobject == null) { throw new Exception("failed, eventDataObject is null"); }
					EventLabelRootModel rootModel = new EventLabelRootModel(eventDataobject, eventMasterObject);
					EventLabelViewModelManager manager = new EventLabelViewModelManager(rootModel, _renameCompleteCommand, false);

					manager.SetVisibility(_visibility);

					if (!AddEventLabel(eventMasterObject.Id, manager))
					{
						throw new Exception("failed, add event label");
					}
				}

				result = true;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException e)
			{
				throw new VAOutOfMemoryException(e.Message, e);
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Replaces all of an event's managers with ones built from the new record. A new manager
		/// starts selected when any old manager with the same SubEventID was selected, which keeps
		/// hidden selected labels selected across a date change.
		/// </summary>
		private bool UpdateEventLabelCore(EventMasterData eventMasterObject)
		{
			if (eventMasterObject == null) { return false; }
			if (eventMasterObject.Events == null) { return false; }
			if (!IsExistEvent(eventMasterObject.Id)) { return false; }

			bool result = false;

			try
			{
				// The old list must be read before RemoveEvent, which drops the dictionary entry.
				// Without it the selection could not be carried over.
				IList<EventLabelViewModelManager> labels = null;
				_events.TryGetValue(eventMasterObject.Id, out labels);

				// Removing and re-adding gives an empty list and also detaches the old managers'
				// handlers and labels from month managers.
				if (!RemoveEvent(eventMasterObject.Id)) { throw new Exception("failed : RemoveEvent"); }
				if (!AddEvent(eventMasterObject.Id)) { throw new Exception("failed : AddEvent"); }

				foreach (EventData eventDataobject in eventMasterObject.Events)
				{
					if (eventDataobject == null) { throw new Exception("failed, eventDataObject is null"); }

					EventLabelRootModel rootModel = new EventLabelRootModel(eventDataobject, eventMasterObject);
					bool isSelected = false;

					foreach (EventLabelViewModelManager item in labels)
					{
						if (item != null && item.IsSelected && item.SubEventID == rootModel.SubEventID)
						{
							isSelected = true;
							break;
						}
					}

					EventLabelViewModelManager manager = new EventLabelViewModelManager(rootModel, _renameCompleteCommand, isSelected);
					manager.SetVisibility(_visibility);

					if (!AddEventLabel(eventMasterObject.Id, manager))
					{
						throw new Exception("failed, add event label");
					}
				}

				result = true;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException e)
			{
				throw new VAOutOfMemoryException(e.Message, e);
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// イベントを取得します
		/// </summary>
		private IList GetEvent(int eventId)
		{
			// The list is returned as a non-generic IList, the type ConvertToEventMasterObject
			// accepts. The result is null when the id is not held.
			if (!IsExistEvent(eventId)) { return null; }

			IList<EventLabelViewModelManager> result = null;

			try
			{
				_events.TryGetValue(eventId, out result);
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException e)
			{
				throw new VAOutOfMemoryException(e.Message, e);
			}
			catch (Exception)
			{
				return null;
			}

			return (IList)result;
		}

		/// <summary>
		/// 新規イベントを追加します
		/// </summary>
		private bool AddEvent(int eventId)
		{
			// Registers an empty list for a new id. An id already holding a list is rejected by
			// the throw. An id mapped to null makes Dictionary.Add throw ArgumentException. Both
			// cases end in the general catch and return false.
			if (_events == null) { return false; }

			bool result = false;

			try
			{
				IList<EventLabelViewModelManager> events;

				if (_events.TryGetValue(eventId, out events) && events != null)
				{
					throw new Exception("failed, exist eventId");
				}

				events = new List<EventLabelViewModelManager>();
				_events.Add(eventId, events);

				result = true;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException e)
			{
				throw new VAOutOfMemoryException(e.Message, e);
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// イベントラベルを追加します
		/// </summary>
		private bool AddEventLabel(int eventId, EventLabelViewModelManager addItem)
		{
			// The event id must already be registered by AddEvent. The same manager instance
			// cannot be added twice, because IndexOf compares with Equals. After the manager is
			// stored, it is subscribed and its labels are placed in month managers.
			if (_events == null) { return false; }

			bool result = false;

			try
			{
				IList<EventLabelViewModelManager> events;

				if (!_events.TryGetValue(eventId, out events) || events == null)
				{
					throw new Exception("failed, eventId is not found");
				}

				if (events.IndexOf(addItem) >= 0) { throw new Exception("failed, exist eveent label"); }

				events.Add(addItem);
				AddHandler(addItem);

				AddToMonthEventLabel(addItem);

				result = true;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException e)
			{
				throw new VAOutOfMemoryException(e.Message, e);
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}

		private void AddToMonthEventLabel(EventLabelViewModelManager addItem)
		{
			// Each label goes only to the manager for its start month. Months with no manager yet
			// are skipped; such a manager picks the label up from GetEventLabels when it is
			// created.
			if (addItem == null) { return; }

			EventLabelViewModel[] labels = addItem.GetLabels();

			if (labels == null || labels.Length <= 0) { return; }

			foreach (EventLabelViewModel eventLabelItem in labels)
			{
				if (eventLabelItem == null) { continue; }
				MonthEventLabelManager monthManager = BinarySearch(
					GetMonthEventManagers(), eventLabelItem.StartDate.Year, eventLabelItem.StartDate.Month);

				if (monthManager != null) { monthManager.Add(eventLabelItem); }
			}
		}

		/// <summary>
		/// イベントを削除します
		/// </summary>
		private bool RemoveEvent(int eventId)
		{
			// The dictionary entry is removed before the month managers are cleaned, and the
			// removed list is handed over as an array copy.
			if (_events == null) { return false; }

			bool result = false;
			IList<EventLabelViewModelManager> events = null;

			try
			{
				if (!_events.TryGetValue(eventId, out events) || events == null)
				{
					throw new Exception("failed, eventId is not exist");
				}

				_events.Remove(eventId);

				RemoveFromMonthEventManager(events.ToArray());
				result = true;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException e)
			{
				throw new VAOutOfMemoryException(e.Message, e);
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Unsubscribes each manager, so later label changes in it no longer reach month managers,
		/// then removes its labels from their start-month managers.
		/// </summary>
		private bool RemoveFromMonthEventManager(EventLabelViewModelManager[] removeItems)
		{
			foreach (EventLabelViewModelManager managerItem in removeItems)
			{
				if (managerItem == null) { continue; }
				RemoveHandler(managerItem);

				EventLabelViewModel[] labels = managerItem.GetLabels();

				foreach (EventLabelViewModel Item in labels)
				{
					if (Item == null) { continue; }
					MonthEventLabelManager monthManager = BinarySearch(
						GetMonthEventManagers(), Item.StartDate.Year, Item.StartDate.Month);
					if (monthManager != null) { monthManager.Remove(Item); }
				}
			}
			return false;
		}

		/// <summary>
		/// 指定したイベントが存在するか？
		/// </summary>
		private bool IsExistEvent(int eventId)
		{
			// True only when the id maps to a non-null list. A null _events raises
			// ArgumentNullException inside the try, which the general catch turns into false.
			bool result = false;
			string message = "";

			try
			{
				if (_events == null)
				{
					message = "failed, _eventLabes is null";
					throw new ArgumentNullException(message);
				}

				IList<EventLabelViewModelManager> temp = null;
				if (!_events.TryGetValue(eventId, out temp) || temp == null) { return false; }

				result = true;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException e)
			{
				throw new VAOutOfMemoryException(e.Message, e);
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}

		#endregion

		#region Event handling

		/// <summary>
		/// Paired with RemoveHandler in RemoveFromMonthEventManager. Each manager added through
		/// AddEventLabel is subscribed once.
		/// </summary>
		private void AddHandler(EventLabelViewModelManager label)
		{
			label.CollectionChanged += OnEventLabelCollectionChanged;
		}

		private void RemoveHandler(EventLabelViewModelManager label)
		{
			label.CollectionChanged -= OnEventLabelCollectionChanged;
		}

		/// <summary>
		/// Keeps month managers in step with labels that a manager adds or removes after
		/// registration. Only the first item of NewItems or OldItems is handled, and actions other
		/// than Add and Remove are ignored. Unlike the other helpers, ordinary exceptions here are
		/// wrapped in VAUnknownException instead of being swallowed.
		/// </summary>
		private void OnEventLabelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			try
			{
				if (e == null) { throw new ArgumentNullException("e"); }

				switch (e.Action)
				{
					case NotifyCollectionChangedAction.Add:
						{
							if (e.NewItems != null && e.NewItems.Count > 0)
							{
								EventLabelViewModel newItem = (EventLabelViewModel)e.NewItems[0];
								if (newItem != null)
								{
									// A new label goes to the manager of its start month, if that
									// manager exists.
									MonthEventLabelManager monthManager = BinarySearch(
										GetMonthEventManagers(), newItem.StartDate.Year, newItem.StartDate.Month);
									if (monthManager != null) { monthManager.Add(newItem); }
								}
							}
						}
						break;

					case NotifyCollectionChangedAction.Remove:
						{
							// イベントのリストから、リストラベルを削除する
							if (e.OldItems != null && e.OldItems.Count > 0)
							{
								EventLabelViewModel oldItem = (EventLabelViewModel)e.OldItems[0];
								if (oldItem != null)
								{
									// The removed label is taken out of its start month and of the
									// months on each side. A label starting in March is removed
									// from the February, March and April managers, wherever those
									// exist.
									MonthEventLabelManager monthManager = BinarySearch(
										GetMonthEventManagers(), oldItem.StartDate.Year, oldItem.StartDate.Month);
									if (monthManager != null) { monthManager.Remove(oldItem); }
									monthManager = BinarySearch(GetMonthEventManagers(), oldItem.StartDate.AddMonths(1).Year, oldItem.StartDate.AddMonths(1).Month);
									if (monthManager != null) { monthManager.Remove(oldItem); }
									monthManager = BinarySearch(GetMonthEventManagers(), oldItem.StartDate.AddMonths(-1).Year, oldItem.StartDate.AddMonths(-1).Month);
									if (monthManager != null) { monthManager.Remove(oldItem); }
								}
							}
						}
						break;
				}
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}

		#endregion

		#region Static method

		/// <summary>
		/// Finds the manager whose MonthDate equals the month's start. The source must be in
		/// ascending MonthDate order. Each pass compares the target with the center node from
		/// BinarySearchTreeUtil and keeps the left or right part. The loop stops on a match or
		/// after a pass over a part of length 1. It returns null when nothing matches, when the
		/// source is empty, or on an ordinary exception.
		/// </summary>
		private static MonthEventLabelManager BinarySearch(MonthEventLabelManager[] source, int year, int month)
		{
			if (source == null || source.Length <= 0) { return null; }

			// Computed with the same helper GetMonthEventManager uses for a new manager's date, so
			// a requested month can compare equal to its manager.
			DateTime monthDate = DateUtil.GetMonthStartDay(year, month);
			MonthEventLabelManager result = null;

			try
			{
				MonthEventLabelManager[] temp = source;
				int length;

				do
				{
					length = temp.Length;
					MonthEventLabelManager centerNode =
						BinarySearchTreeUtil.GetCenterNode(temp);

					if (centerNode == null) { continue; }

					int compareValue = monthDate.CompareTo(centerNode.MonthDate);
					if (compareValue == 0)
					{
						result = centerNode;
						break;
					}
					else if (compareValue < 0)
					{
						// to left
						temp = BinarySearchTreeUtil.GetLeftNodes(temp);
					}
					else
					{
						// to right
						temp = BinarySearchTreeUtil.GetRightNodes(temp);
					}
				}
				while (length != 1);
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException e)
			{
				throw new VAOutOfMemoryException(e.Message, e);
			}
			catch (Exception)
			{
				result = null;
			}

			return result;
		}

		#endregion
	}
}
