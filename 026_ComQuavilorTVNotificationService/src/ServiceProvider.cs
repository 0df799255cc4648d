/*
 * Exposes notification services to other applications through Tizen map-type data control. One
 * singleton provider answers on the "_SERVICE_ID_" data ID with the list of service IDs, and
 * accepts adds and removes of IDs. For each known ID it keeps a separate provider whose data ID is
 * the service ID itself; that provider serves and updates the service's fields. Adding or removing
 * an ID on the singleton creates or stops the matching per-service provider and notifies
 * listeners. LoadServiceInfoProvider creates providers for IDs already stored in ServiceDB, and
 * SQL-type requests on both classes return null.
 */
using System;
using System.Collections.Generic;

using Tizen.Applications;
using Tizen.Applications.DataControl;

namespace Com.Quavilor.TV.NotificationServiceApp
{
	internal class ServiceIdProvider : Provider
	{
		/// <summary>
		/// Lazily created singleton. The private constructor starts the provider, so the first read
		/// of Instance is what brings it up.
		/// </summary>
		public static ServiceIdProvider Instance
		{
			get
			{
				if (serviceIdProvider == null)
				{
					serviceIdProvider = new ServiceIdProvider();
				}
				return serviceIdProvider;
			}
		}
		/// <summary>
		/// Per-service providers keyed by service ID. Entries are added by the Load, Add and Update
		/// methods and are removed, after being stopped, by DeleteServiceId.
		/// </summary>
		public Dictionary<string, ServiceInfoProvider> serviceInfoProviders = null;
		private static ServiceIdProvider serviceIdProvider = null;

		private ServiceIdProvider() : base("_SERVICE_ID_")
		{
			ComUtil.LOGI("init service id provider");

			serviceInfoProviders = new Dictionary<string, ServiceInfoProvider>();

			try
			{
				// A failure to start is logged and swallowed, so Instance still returns an object
				// even if the data ID could not be registered.
				Run();
			}
			catch (UnauthorizedAccessException e)
			{
				ComUtil.LOGE(e.Message);
			}
			catch (InvalidOperationException e)
			{
				ComUtil.LOGE(e.Message);
			}
		}
		~ServiceIdProvider()
		{
			// Stops this provider first, then stops every per-service provider still held and
			// drops the map.
			Stop();
			Dispose();

			if (serviceInfoProviders != null)
			{
				Dictionary<string, ServiceInfoProvider>.Enumerator it3 = serviceInfoProviders.GetEnumerator();
				while (it3.MoveNext())
				{
					it3.Current.Value.StopProvider();
				}
				serviceInfoProviders.Clear();
				serviceInfoProviders = null;
			}
		}
		public void LoadServiceInfoProvider()
		{
			// Creates a provider for each stored ID not yet in the map; the ContainsKey check
			// skips repeated IDs. A null or empty list does nothing.
			IList<string> ids = ServiceDB.Instance.GetServiceIdList();
			if (ids !=null && ids.Count > 0)
			{
				try
				{
					foreach (string id in ids)
					{
						ComUtil.LOGI("load service info: " + id);
						if (!serviceInfoProviders.ContainsKey(id))
						{
							serviceInfoProviders.Add(id, new ServiceInfoProvider(id));
						}
					}
					ids.Clear();
					ids = null;
				}
				catch (ArgumentException e)
				{
					ComUtil.LOGE(e.Message);
				}
				catch (NotSupportedException e)
				{
					ComUtil.LOGE(e.Message);
				}
			}
		}
		public void AddServiceInfoProvider(string serviceId)
		{
			// An ID equal to this provider's own data ID is ignored, so no per-service provider
			// shares the singleton's data ID.
			if (serviceId.Equals(DataID))
			{
				return;
			}
			try
			{
				ComUtil.LOGI("add service info: " + serviceId);
				if (!serviceInfoProviders.ContainsKey(serviceId))
				{
					serviceInfoProviders.Add(serviceId, new ServiceInfoProvider(serviceId));
				}
			}
			catch (ArgumentException e)
			{
				ComUtil.LOGE(e.Message);
			}
		}
		public void UpdateServiceInfoProvider(string serviceId)
		{
			try
			{
				ComUtil.LOGI("update service info: " + serviceId);
				// Only IDs present in ServiceDB are handled. A missing provider is created first,
				// so the indexer below always finds an entry.
				if (ServiceDB.Instance.IsExistServiceId(serviceId))
				{
					if (!serviceInfoProviders.ContainsKey(serviceId))
					{
						serviceInfoProviders.Add(serviceId, new ServiceInfoProvider(serviceId));
					}
					// The per-service provider then pushes the current on/off option to its
					// listeners.
					serviceInfoProviders[serviceId].UpdateOnOffOption();
				}
				else
				{
					ComUtil.LOGI(serviceId + " does not exist");
				}
			}
			catch (ArgumentException e)
			{
				ComUtil.LOGE(e.Message);
			}
		}

		protected override MapGetResult OnMapGet(string key)
		{
			using (new ExitManager(5))
			{
				ComUtil.LOGI("key:" + key);

				// Only the "service_id" key is served; any other key yields a failed, empty
				// result.
				if (!key.Equals("service_id"))
				{
					ComUtil.LOGE("key is not service_id");
					return new MapGetResult(null, false);
				}

				try
				{
					IList<string> serviceIdList = ServiceDB.Instance.GetServiceIdList();
					if (serviceIdList !=null && serviceIdList.Count > 0)
					{
						// The result is flattened key/value pairs. For IDs ["a","b"] the array is
						// ["service_id","a","service_id","b"], so its length is twice the ID
						// count.
						int resultCount = serviceIdList.Count * 2;
						string[] map = new string[resultCount];
						for (int j = 0, i = 0; j < resultCount && i < serviceIdList.Count; i++)
						{
							map[j++] = key;
							map[j++] = serviceIdList[i];

							ComUtil.LOGI("/" + serviceIdList[i] + "/");
						}
						serviceIdList.Clear();
						serviceIdList = null;
						return new MapGetResult(map, true);
					}
				}
				catch (NotSupportedException ex)
				{
					ComUtil.LOGE("failed to get service id:" + ex.Message);
				}
				// Reached for a null or empty list and after a NotSupportedException.
				return new MapGetResult(null, false);
			}
		}

		protected override MapAddResult OnMapAdd(string key, string serviceId)
		{
			using (new ExitManager(5))
			{
				ComUtil.LOGI("key:" + key + ", value:" + serviceId);

				if (!key.Equals("service_id"))
				{
					ComUtil.LOGE("key is not service_id");
					return new MapAddResult(false);
				}

				// ServiceManager.AddServiceId decides success. Only then is a per-service provider
				// created and a MapAdd change sent with the new ID.
				if (ServiceManager.AddServiceId(serviceId))
				{
					AddServiceInfoProvider(serviceId);
					SendChangingData(ChangeType.MapAdd, serviceId);
					return new MapAddResult(true);
				}
				else
				{
					return new MapAddResult(false);
				}
			}
		}
		protected override MapRemoveResult OnMapRemove(string key, string serviceId)
		{
			using (new ExitManager(5))
			{
				ComUtil.LOGI("key:" + key + ", value:" + serviceId);

				if (!key.Equals("service_id"))
				{
					ComUtil.LOGE("key is not service_id");
					return new MapRemoveResult(false);
				}
				// Removal always reports success. The service is deleted, its provider is stopped
				// and removed if present, and a MapRemove change is sent, whether or not the ID
				// had a provider here.
				ServiceManager.DeleteService(serviceId);
				DeleteServiceId(serviceId);
				SendChangingData(ChangeType.MapRemove, serviceId);
				return new MapRemoveResult(true);
			}
		}

		protected override SelectResult OnSelect(string query, string where, string[] columList, int columnCount, string order, int pageNum, int countPerPage)
		{
			// SQL-type requests are not served; each of these returns null.
			return null;
		}
		protected override InsertResult OnInsert(string query, Bundle insertData)
		{
			return null;
		}
		protected override UpdateResult OnUpdate(string query, string where, Bundle updateData)
		{
			return null;
		}
		protected override DeleteResult OnDelete(string query, string where)
		{
			return null;
		}
		protected override DataChangeListenResult OnDataChangeListenRequest(string requestAppID)
		{
			ComUtil.LOGI("add data change list request:" + requestAppID);
			// Every listener registration is accepted.
			return new DataChangeListenResult(ResultType.Success);
		}
		private void SendChangingData(ChangeType type, string serviceId)
		{
			// Each change notification carries a single "service_id" item. Platform errors are
			// logged rather than thrown back to the map callback.
			using (Bundle bundle = new Bundle())
			{
				try
				{
					bundle.AddItem("service_id", serviceId);
					SendDataChange(type, bundle);
					ComUtil.LOGI("SendDataChange to " + DataID + ": service_id, " + serviceId);
				}
				catch (ArgumentException e)
				{
					ComUtil.LOGE(e.Message);
				}
				catch (InvalidOperationException e)
				{
					ComUtil.LOGE(e.Message);
				}
				catch (UnauthorizedAccessException e)
				{
					ComUtil.LOGE(e.Message);
				}
			}
		}
		private void DeleteServiceId(string serviceId)
		{
			// Stops the provider before removing it from the map; unknown IDs are ignored.
			if (serviceInfoProviders.ContainsKey(serviceId))
			{
				ComUtil.LOGI("delete service id:" + serviceId);
				serviceInfoProviders[serviceId].StopProvider();
				serviceInfoProviders.Remove(serviceId);
			}
		}
	}

	/// <summary>
	/// Serves one service's fields under a data ID equal to the service ID. It starts in its
	/// constructor, and StopProvider or the finalizer stops it.
	/// </summary>
	internal class ServiceInfoProvider : Provider
	{
		private string ServiceId { get; set; } = null;
		public ServiceInfoProvider(string serviceId) : base(serviceId)
		{
			ServiceId = serviceId;

			ComUtil.LOGI("start service id: " + ServiceId);

			try
			{
				// As with the singleton, start failures are only logged.
				Run();
			}
			catch (UnauthorizedAccessException e)
			{
				ComUtil.LOGE(e.Message);
			}
			catch (InvalidOperationException e)
			{
				ComUtil.LOGE(e.Message);
			}
		}
		~ServiceInfoProvider()
		{
			StopProvider();
		}
		public void StopProvider()
		{
			Stop();
			Dispose();
		}
		public void UpdateOnOffOption()
		{
			ComUtil.LOGI("service id: " + ServiceId);

			// Sends a MapSet change with the on/off option as a boolean string if ServiceManager
			// knows the service; otherwise it only logs.
			if (ServiceManager.IsExistService(ServiceId))
			{
				bool option = ServiceManager.GetOnOffOption(ServiceId);
				SendChangingData(ChangeType.MapSet, "service_onoff_option", ServiceManager.BooleanToString(option));
			}
			else
			{
				ComUtil.LOGE(ServiceId + " does not exist in service_info list");
			}
		}

		protected override MapGetResult OnMapGet(string key)
		{
			using (new ExitManager(5))
			{
				ComUtil.LOGI("key:" + key);

				// Key "service_id" returns all eight fields as flattened key/value pairs. Any
				// other key returns just that field, converted by StringToStringBoolean; a null or
				// empty value fails.
				if (key.Equals("service_id"))
				{
					ServiceInfo service = ServiceManager.GetService(ServiceId);
					if (service !=null)
					{
						string[] map = new string[]
						{
							"service_id", service.service_id,
							"service_name", service.service_name,
							"service_name_sid", service.service_name_sid,
							"service_icon", service.service_icon,
							"service_default_option", ServiceManager.BooleanToString(service.service_default_option),
							"service_onoff_option", ServiceManager.BooleanToString(service.service_onoff_option),
							"service_show_popup", ServiceManager.BooleanToString(service.service_show_popup),
							"service_popup_name", service.service_popup_name
						};

						for (int i = 0; i < map.Length; i += 2)
						{
							ComUtil.LOGI("key:" + map[i] + ", value:" + map[i+1]);
						}
						return new MapGetResult(map, true);
					}
				}
				else
				{
					string value = ServiceManager.GetItem(ServiceId, key);
					if (!string.IsNullOrEmpty(value))
					{
						string[] map = new string[]
						{
							key,
							ServiceManager.StringToStringBoolean(value)
						};

						ComUtil.LOGI("/" + value + "/");
						return new MapGetResult(map, true);
					}
				}
				// Reached when the service or the requested field is not found.
				return new MapGetResult(null, false);
			}
		}
		protected override MapBulkAddResult OnMapBulkAdd(BulkData bulkAddData)
		{
			using (new ExitManager(5))
			{
				ComUtil.LOGI("item num:" + bulkAddData.GetCount());

				// result is never set to false, so the overall bulk result reports success.
				bool result = true;
				BulkResultData bulk = null;
				for (int j = 0; j < bulkAddData.GetCount(); j++)
				{
					// Each bundle fills a new ServiceInfo. Keys not listed below, including
					// service_onoff_option, are skipped, so those fields keep whatever new
					// ServiceInfo() gives them.
					ServiceInfo service = new ServiceInfo();

					Bundle bundle = bulkAddData.GetData(j);
					IEnumerable<string> keyArray = bundle.Keys;

					foreach (string key in keyArray)
					{
						ComUtil.LOGI(string.Format("key:{0}, value:{1}", key, bundle.GetItem(key)));
						switch (key)
						{
							case "service_id":
								service.service_id = bundle.GetItem(key) as string;
								break;
							case "service_name":
								service.service_name = bundle.GetItem(key) as string;
								break;
							case "service_name_sid":
								service.service_name_sid = bundle.GetItem(key) as string;
								break;
							case "service_icon":
								service.service_icon = bundle.GetItem(key) as string;
								break;
							case "service_default_option":
								service.service_default_option = ServiceManager.StringToBoolean(bundle.GetItem(key) as string);
								break;
							case "service_show_popup":
								service.service_show_popup = ServiceManager.StringToBoolean(bundle.GetItem(key) as string);
								break;
							case "service_popup_name":
								service.service_popup_name = bundle.GetItem(key) as string;
								break;
							default:
								break;
						}
					}
					if (bulk == null)
					{
						// The result container is created on the first entry, so an empty bulk
						// request returns a null BulkResultData.
						bulk = new Tizen.Applications.DataControl.BulkResultData();
					}
					// Each entry is stored, echoed into the result at its index j, and broadcast
					// as a MapAdd change with the original bundle.
					ServiceManager.AddService(service);
					bulk.Add(bundle, j);
					SendChangingData(ChangeType.MapAdd, bundle);
				}
				return new MapBulkAddResult(bulk, result);
			}
		}
		protected override MapSetResult OnMapSet(string key, string oldValue, string newValue)
		{
			using (new ExitManager(5))
			{
				ComUtil.LOGI("key:" + key + ", oldValue:" + oldValue + ", newValue:" + newValue);

				// The service ID is this provider's own data ID, so MapSet refuses to change it;
				// oldValue is only logged.
				if (key.Equals("service_id"))
				{
					ComUtil.LOGE("service id can't be updated");
					return new MapSetResult(false);
				}

				// The new value is stored and broadcast without checking the key against the known
				// field names.
				ServiceManager.UpdateItem(ServiceId, key, newValue);
				SendChangingData(ChangeType.MapSet, key, newValue);

				return new MapSetResult(true);
			}
		}

		protected override SelectResult OnSelect(string query, string where, string[] columList, int columnCount, string order, int pageNum, int countPerPage)
		{
			return null;
		}
		protected override InsertResult OnInsert(string query, Bundle insertData)
		{
			return null;
		}
		protected override UpdateResult OnUpdate(string query, string where, Bundle updateData)
		{
			return null;
		}
		protected override DeleteResult OnDelete(string query, string where)
		{
			return null;
		}
		protected override DataChangeListenResult OnDataChangeListenRequest(string requestAppID)
		{
			ComUtil.LOGI("add data change list request:" + requestAppID);
			return new DataChangeListenResult(ResultType.Success);
		}
		/// <summary>
		/// Overload that does the actual send. Platform exceptions are logged and not rethrown.
		/// </summary>
		private void SendChangingData(ChangeType type, Bundle bundle)
		{
			try
			{
				SendDataChange(type, bundle);
				ComUtil.LOGI("SendDataChange to " + DataID);
			}
			catch (ArgumentException e)
			{
				ComUtil.LOGE(e.Message);
			}
			catch (InvalidOperationException e)
			{
				ComUtil.LOGE(e.Message);
			}
			catch (UnauthorizedAccessException e)
			{
				ComUtil.LOGE(e.Message);
			}
		}
		private void SendChangingData(ChangeType type, ServiceInfo service)
		{
			// Packs all eight fields of a ServiceInfo into one bundle, with booleans as strings,
			// and forwards it to the sending overload.
			using (Bundle bundle = new Bundle())
			{
				bundle.AddItem("service_id", service.service_id);
				bundle.AddItem("service_name", service.service_name);
				bundle.AddItem("service_name_sid", service.service_name_sid);
				bundle.AddItem("service_icon", service.service_icon);
				bundle.AddItem("service_default_option", ServiceManager.BooleanToString(service.service_default_option));
				bundle.AddItem("service_onoff_option", ServiceManager.BooleanToString(service.service_onoff_option));
				bundle.AddItem("service_show_popup", ServiceManager.BooleanToString(service.service_show_popup));
				bundle.AddItem("service_popup_name", service.service_popup_name);

				SendChangingData(type, bundle);
			}
		}
		private void SendChangingData(ChangeType type, string key, string value)
		{
			using (Bundle bundle = new Bundle())
			{
				// The value is normalised by StringToStringBoolean before sending, the same
				// conversion OnMapGet applies to single fields.
				bundle.AddItem(key, ServiceManager.StringToStringBoolean(value));

				SendChangingData(type, bundle);

				ComUtil.LOGI(key + ", " + value);
			}
		}
	}
}
