/*
 * Keeps an untyped list of models and reports inserts, removals and moves through the
 * collection-changed event so listeners can follow. Only InsertModel, RemoveModel and MoveModel
 * raise that event; AddModel, ClearAll, OrderBy and the DataList setter raise none. GetDataList
 * and DataList hand out the live list itself.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Tizen.TV.Service.SAF
{
	public class DataCollectionBase : ModelBase, INotifyCollectionChanged
	{
		private string classType;
		private NotifyCollectionChangedEventHandler collectionChanged;
		public event NotifyCollectionChangedEventHandler CollectionChanged
		{
			add
			{
				collectionChanged += value;
			}
			remove
			{
				collectionChanged -= value;
			}
		}

		private List<object> dataList = new List<object>();

		public DataCollectionBase() {
			classType = GetType().FullName;
			SAFLogger.Log("###################DatacollectionBase, collectionType = " + classType);
		}

		public List<object> DataList
		{
			get
			{
				return dataList;
			}
			set
			{
				SetProperty<List<object>>(ref this.dataList, value, "DataList");
			}
		}

		public object GetModel(int index)
		{
			// Returns null for an index at or past the end; a negative index still reaches the
			// list indexer, which throws.
			var needReturnObj = default(object);
			if (index < dataList.Count)
			{
				needReturnObj = dataList[index];
			}
			return needReturnObj;
		}

		public void AddModel(object item)
		{
			dataList.Add(item);
		}

		public int ModelSize
		{
			get { return dataList.Count; }
		}

		public void InsertModel(int index, object item, bool sendEvent = true)
		{
			// The index must be 0 through Count, as List.Insert requires.
			dataList.Insert(index, item);
			if (sendEvent)
			{
				SAFLogger.Log($"RaiseCollectionChanged, Insert");
				var eventArgs = new NotifyCollectionChangedEventArgs(
						NotifyCollectionChangedAction.Add, item, index);
				this.RaiseCollectionChanged(eventArgs);
			}

		}

		public void RemoveModel(int index, bool sendEvent = true, int needAni = 0)
		{
			if (index < 0 || index >= dataList.Count)
			{
				SAFLogger.Log($"Index out of range.");
				return;
			}
			// The event is raised before RemoveAt, so handlers still find the item at that index.
			if (sendEvent)
			{
				SAFLogger.Log($"RaiseCollectionChanged, Remove.");
				var obj = dataList[index];
				var eventArgs = new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Remove, obj, index);
				RaiseCollectionChanged(eventArgs);
			}
			dataList.RemoveAt(index);
		}

		public void MoveModel(int oldIndex, int newIndex)
		{
			if (oldIndex < 0 || oldIndex >= ModelSize || newIndex < 0 || newIndex >= ModelSize)
				return;
			// newIndex counts positions after the removal: for [a,b,c], MoveModel(0,2) removes a,
			// leaving [b,c], then inserts at 2, giving [b,c,a].
			var obj = GetModel(oldIndex);
			dataList.RemoveAt(oldIndex);
			dataList.Insert(newIndex, obj);
			var eventArgs = new NotifyCollectionChangedEventArgs(
				NotifyCollectionChangedAction.Move, obj, newIndex, oldIndex);
			RaiseCollectionChanged(eventArgs);
		}

		public void ClearAll()
		{
			dataList.Clear();
		}

		public List<object> GetDataList()
		{
			return dataList;
		}

		public void RaiseCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
		{
			SAFLogger.Log($"RaiseCollectionChanged, NotifyCollectionChangedEventArgs");
			if (collectionChanged != null)
			{
				SAFLogger.Log($"RaiseCollectionChanged, Invoke callback.");
				// A throwing handler stops the rest of the multicast call; the exception is
				// logged, not rethrown.
				try
				{
					collectionChanged.Invoke(this, eventArgs);
				}
				catch (global::System.Exception e)
				{
					SAFLogger.Log("e = " + e.Message);
				}
			}
		}

		public void OrderBy()
		{
			// Stable sort by ModelBase.Type, where non-ModelBase items get a null key; the sorted
			// copy replaces dataList, so lists obtained earlier keep the old order.
			var temp = dataList.OrderBy(s => (s as ModelBase)?.Type);
			List<object> orderedData = temp == default(IEnumerable<object>) ? default(List<object>) : temp.ToList();
			dataList = orderedData;
		}
	}
}
