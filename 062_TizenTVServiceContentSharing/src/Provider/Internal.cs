/*
 * Holds plain data carriers: ContentProviderAgent pairs a DelegateFork callback with a version and
 * ContentProviderInfo, and ProviderHelper groups delegate fields into four nested helpers for data
 * paths, events, request IDs and cache access.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Common;
using Tizen.TV.Service.ContentSharing.Command;
using Tizen.TV.Service.ContentSharing.Cache;

namespace Tizen.TV.Service.ContentSharing.Provider
{
/// <summary>
/// Add this to ContentProviderManager.
/// Send agent to manager, bundle helper and send to the content provider.
/// </summary>

public class ContentProviderAgent
{
	/// <summary>
	/// The constructor leaves this null, so it must be assigned separately before use.
	/// </summary>
	public string packageId = null;
	public DelegateFork function;
	public int version;
	public ContentProviderInfo info;

	public ContentProviderAgent(DelegateFork function, int version, ContentProviderInfo info)
	{
		this.function = function;
		this.version = version;
		this.info = info;
	}
}
public class ProviderHelper
{
	/// <summary>
	/// All four helper fields start null, and so do the delegates inside each helper.
	/// </summary>
	public BasicHelper 		Basic;
	public EventHelper 		Event;
	public RequestHelper 	Request;
	public CacheHelper		Cache;

	public class BasicHelper
	{
		public DelegateGetDataPath 		GetDataPath;
		public DelegateGetLocalCacheInfo 	GetLocalCacheInfo;

		/// <summary>
		/// Reads PackageInfo on every access, so every BasicHelper reports the same value.
		/// </summary>
		public RuntimeMode RuntimeMode
		{
			get
			{
				return PackageInfo.RuntimeMode;
			}
		}
	}

	public class EventHelper
	{
		public DelegateRegisterEvent	Register;
		public DelegateUnregisterEvent	Unregister;
	}

	public class RequestHelper
	{
		public DelegateRequestID RequestID;
	}

	public class CacheHelper
	{
		public DelegateGetCache Get;
		public DelegateSetCache Set;
	}
}
}
