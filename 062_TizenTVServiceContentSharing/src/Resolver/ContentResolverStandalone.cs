using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Cache;
using Tizen.TV.Service.ContentSharing.Command;
using Tizen.TV.Service.ContentSharing.Common;
using Tizen.TV.Service.ContentSharing.Provider;

namespace Tizen.TV.Service.ContentSharing.Resolver
{
internal class ContentResolverStandalone : IContentResolver, IDisposable, IMessageListener, IContentProviderListener
{
	/// <summary>
	/// Held weakly so this session does not keep the app's listener alive; callbacks log an error
	/// once it has been collected or cleared by Dispose.
	/// </summary>
	WeakReference<IContentResolverListener> contentResolverListener = null;
	IContentProvider cp = null;
	string sessionID = null;
	UserConfigurationInfo ucInfo = null;
	Object autoLock = new Object();

	public ContentResolverStandalone(IContentResolverListener listener, UserConfigurationInfo userConfigurationInfo = null)
	{
		FSLogger.Info(Globals.LOG_TAG);
		contentResolverListener = new WeakReference<IContentResolverListener>(listener);
		sessionID = Guid.NewGuid().ToString();

		// Outside the service app itself, the app is told at once that a provider is connected.
		// The callback captures listener directly, not through the weak reference.
		if(DB.PACKAGE_NAME != Globals.COSS_SERVICE_APPID)
		{
			FSEventManager.FunctionCallback<FSEventManager.Object> callback = (obj) =>
			{
				ContentProviderEventArgs args = new ContentProviderEventArgs()
				{
					EventType = ContentProviderEventType.Connected
				};
				listener.OnContentProviderChanged(args);
			};

			FSEventManager.Send(callback, null, FSEventManager.Priority.Immediately);
		}

		if(userConfigurationInfo != null)
		{
			SetUserConfigurationInfo(userConfigurationInfo);
		}
	}

	~ContentResolverStandalone()
	{
		FSLogger.Info(Globals.LOG_TAG);
 		Dispose(false);
	}

	#region IContentResolver

	#region Get Information
	/// <summary>
	/// COSS External API
	/// Get service information.
	/// </summary>
	/// <exception cref="ArgumentNullException">thrown when input parameters are null.</exception> 
	/// <exception cref="ArgumentException">thrown when parameters are not available.</exception> 
	/// <exception cref="UnauthorizedAccessException">thrown when it is noy granted.</exception> 
	/// <exception cref="InvalidOperationException">thrown when it is not operational due to plural reasons.</exception> 
	/// <exception cref="RpcException">thrown when there is remote call error.</exception> 
	/// <since_tizen> 5 </since_tizen>
	/// <return>Counted and filtered cppName, title and urlSchem list as ContentSharingFrameworkInfo</return>
	public void GetContentSharingFrameworkInfo(out ContentSharingFrameworkInfo cossInfo)
	{
		FSLogger.Info(Globals.LOG_TAG);

		cossInfo = new ContentSharingFrameworkInfo()
		{
			Version = PackageInfo.Version,
			AllContentProviders = Singleton<ContentProviderManager>.GetInstance().AllContentProviderInfo()
		};
	}

	/// <summary>
	/// COSS External API
	/// Get content provider's information.
	/// </summary>
	/// <exception cref="ArgumentNullException">thrown when input parameters are null.</exception> 
	/// <exception cref="ArgumentException">thrown when parameters are not available.</exception> 
	/// <exception cref="UnauthorizedAccessException">thrown when it is noy granted.</exception> 
	/// <exception cref="InvalidOperationException">thrown when it is not operational due to plural reasons.</exception> 
	/// <exception cref="RpcException">thrown when there is remote call error.</exception> 
	/// <since_tizen> 5 </since_tizen>
	/// <return>Counted schemes, database table lists, sharable, updatable, deletable,... as ContentProviderInfo</return>
	public void GetContentProviderInfo(out ContentProviderInfo cpInfo)
	{
		FSLogger.Info(Globals.LOG_TAG);

		// Requires SetUserConfigurationInfo to have run first; ucInfo is null until then.
		cpInfo = Singleton<ContentProviderManager>.GetInstance().ContentProviderInfo(ucInfo.ContentProviderID);
	}
	#endregion

	#region Set Information
	/// <summary>
	/// COSS External API
	/// Set users configuration that using COSS.
	/// </summary>
	/// <exception cref="ArgumentNullException">thrown when input parameters are null.</exception> 
	/// <exception cref="ArgumentException">thrown when parameters are not available.</exception> 
	/// <exception cref="UnauthorizedAccessException">thrown when it is noy granted.</exception> 
	/// <exception cref="InvalidOperationException">thrown when it is not operational due to plural reasons.</exception> 
	/// <exception cref="RpcException">thrown when there is remote call error.</exception> 
	/// <since_tizen> 5 </since_tizen>
	public void SetUserConfigurationInfo(UserConfigurationInfo userConfigurationInfo)
	{
		FSLogger.Info(Globals.LOG_TAG +  "ContentProviderID: [" + userConfigurationInfo.ContentProviderID + "]");
		// A session takes one configuration. If the provider lookup failed, cp stays null, so a
		// later call goes through again and replaces ucInfo.
		if(cp == null)
		{
			// The cache is set up from this configuration before the provider instance is created.
			CacheManager.GetInstance(actLikeServer: true, cacheMode: userConfigurationInfo.CacheMode, autoSize: userConfigurationInfo.CacheSize);

			cp = Singleton<ContentProviderManager>.GetInstance().Instance(userConfigurationInfo.ContentProviderID, userConfigurationInfo, sessionID);

			ucInfo = userConfigurationInfo;

			if(cp == null)
			{
				// The failure is only logged; every later request then throws
				// InvalidOperationException.
				FSLogger.Exception(new NullReferenceException("Cannot get : [" + userConfigurationInfo.ContentProviderID + "]"));
			}
			else
			{
				cp.SetListener(this);
			}

		}
		else
		{
			throw new AlreadySetException(Globals.LOG_TAG + "SessionID:[" + sessionID + "] ContentProvider:[" + userConfigurationInfo.ContentProviderID + "]");
		}
	}
	#endregion

	#region SQL Api
	public Request Insert(SqlInsert sql)
	{
		return HandleRequest(sql.Type, sql);
	}
	public Request Query(SqlQuery sql)
	{
		return HandleRequest(sql.Type, sql);
	}
	public Request Update(SqlUpdate sql)
	{
		return HandleRequest(sql.Type, sql);
	}
	public Request Delete(SqlDelete sql)
	{
		return HandleRequest(sql.Type, sql);
	}
	public Request Refresh(SqlRefresh sql)
	{
		return HandleRequest(sql.Type, sql);
	}
	public Request CopyTo(SqlCopyTo sql)
	{
		return HandleRequest(sql.Type, sql);
	}
	/// <summary>
	/// With no list, every command of this session is removed; otherwise only the listed request
	/// IDs.
	/// </summary>
	public void CancelRequest(List<Request> requestList = null)
	{
		if (requestList != null)
		{
			foreach(Request request in requestList)
			{
				Singleton<CommandPool>.GetInstance().Remove(request.ID, SequentialKeyForCommandPool);
			}
		}
		else
		{
			Singleton<CommandPool>.GetInstance().RemoveAll(sessionID, SequentialKeyForCommandPool);
		}
	}
	#endregion

	#endregion

	#region IDisposable

	// To detect redundant calls
	private bool disposedValue = false;

	/// <summary>
	/// From the finalizer, disposing is false: the listener is left alone, but the provider
	/// instance is still released. disposedValue makes repeat calls do nothing.
	/// </summary>
	private void Dispose(bool disposing)
	{
		FSLogger.Info(Globals.LOG_TAG +  "Dispose -> [" + sessionID + "]");

		if (disposedValue == false)
		{
			if (disposing)
			{
				contentResolverListener = null;
			}

			if (cp != null)
			{
				Singleton<ContentProviderManager>.GetInstance().ReleaseInstance(cp, ucInfo, sessionID);
				cp = null;
			}

			disposedValue = true;
		}
	}

	// This code added to correctly implement the disposable pattern.
	public void Dispose()
	{
		// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	#endregion

	#region Internal Function.
	/// <summary>
	/// Unknown types throw InvalidOperationException.
	/// </summary>
	private Request HandleRequest(SqlType type, SqlBase sql)
	{
		switch(type)
		{
			case SqlType.Insert:
				return RequestToCreateCommand(new InsertCommandFactory(), sql);

			case SqlType.Query:
				return RequestToCreateCommand(new QueryCommandFactory(), sql);

			case SqlType.Update:
				return RequestToCreateCommand(new UpdateCommandFactory(), sql);

			case SqlType.Delete:
				return RequestToCreateCommand(new DeleteCommandFactory(), sql);

			case SqlType.Refresh:
				return RequestToCreateCommand(new RefreshCommandFactory(), sql);

			case SqlType.CopyTo:
				return RequestToCreateCommand(new CopyToCommandFactory(), sql);

			default:
				throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Needs a provider from SetUserConfigurationInfo, else throws before any request ID is made.
	/// </summary>
	private Request RequestToCreateCommand(ICommandFactory factory, SqlBase sql)
	{
		if(cp == null)
		{
			throw new InvalidOperationException();
		}

		Request request = Request.NewRequest();

		FSLogger.Info(Globals.LOG_TAG + string.Format("Create [{0}] Command: [{1}]", sql?.Type, request.ID));

		ICommand command = factory.CreateCommand(new CommandBasicInfo
		{
			Listener = this,
			Provider = cp,
			SessionID = sessionID,
			RequestInfo = request,
			ConfigInfo = ucInfo,
			Sql = sql
		});

		if (command == null)
		{
			throw new InvalidOperationException(Globals.LOG_TAG + string.Format("Cannot create {0} Command", sql?.Type));
		}

		// Commands with the same Provider ID are to be sequential.
		Singleton<CommandPool>.GetInstance().Add(command, SequentialKeyForCommandPool);

		// The request is returned once queued. The outcome arrives through OnRequestDone, and a
		// failure can be read with GetResponseInfo.
		return request;
	}

	/// <summary>
	/// Not the interface.
	/// Get Response information.
	/// This is the function of additionally implemented.
	/// </summary>
	public void GetResponseInfo(Request request, out ResponseInfo responseInfo)
	{
		// Only failed responses are stored in the pool, so a success usually finds nothing here.
		if(Singleton<ResponsePool>.GetInstance().GetResponseInfo(request.ID, out responseInfo))
		{
			FSLogger.Info(Globals.LOG_TAG + "ResponseInfo - [" + request.ID + "]" + 
				"\n    => ErrorCode:[" + responseInfo.ErrorCode + "]" + 
				"\n    => ErrorMessage:[" + responseInfo.ErrorMessage + "]");
		}
	}

	string sequentialKeyForCommandPool = null;
	/// <summary>
	/// Computed once and cached, so it needs ucInfo and keeps its first value. Sequential and
	/// shareable providers key on the hash of ucInfo, sequential ones otherwise on this session;
	/// non-sequential ones get an empty key.
	/// </summary>
	private string SequentialKeyForCommandPool
	{
		get
		{
			if (sequentialKeyForCommandPool == null)
			{
				ContentProviderInfo cpInfo = Singleton<ContentProviderManager>.GetInstance().ContentProviderInfo(ucInfo.ContentProviderID);

				// Commands with the same Provider ID are to be sequential.
				if (cpInfo.Sequential)
				{
					if (cpInfo.Shareable)
					{
						sequentialKeyForCommandPool = ucInfo.GetHashCode().ToString();
					}
					else
					{
						sequentialKeyForCommandPool = sessionID;
					}
				}
				else
				{
					sequentialKeyForCommandPool = "";
				}
			}

			return sequentialKeyForCommandPool;
		}
	}

	#endregion

	#region IMessageListener
	public void OnRequestDone(RequestDoneEventArgs args)
	{
		FSLogger.Info(Globals.LOG_TAG);

		// Failures are stored by request ID before the listener is called, so the listener can
		// read them at once.
		if (args.Result == false)
		{
			Singleton<ResponsePool>.GetInstance().Add(args.RequestID, args.ResponseInfo);
		}

		IContentResolverListener listener;
		if(contentResolverListener != null && contentResolverListener.TryGetTarget(out listener))
		{
			listener?.OnRequestDone(args);
		}
		else
		{
			FSLogger.Error(Globals.LOG_TAG + "Invalid Listener!!!");
		}
	}
	#endregion

	#region IServiceEventListener
	public void OnContentProviderChanged(ContentProviderEventArgs args)
	{
		FSLogger.Info(Globals.LOG_TAG);

		IContentResolverListener listener;
		if(contentResolverListener != null && contentResolverListener.TryGetTarget(out listener))
		{
			listener?.OnContentProviderChanged(args);
		}
		else
		{
			FSLogger.Error(Globals.LOG_TAG + "Invalid Listener!!!");
		}
	}

	public void OnErrorResponse(ResponseInfo args)
	{
		FSLogger.Info(Globals.LOG_TAG);

		// Error responses go to the same pool that GetResponseInfo reads.
		Singleton<ResponsePool>.GetInstance().Add(args.RequestID, args);
	}
	#endregion
}
}
