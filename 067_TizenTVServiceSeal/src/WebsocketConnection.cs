/*
 * Wraps a native websocket interop so the app can connect to a Seal middleware server, send JSON
 * requests and route the replies back to callers. init builds four native callback delegates and
 * starts a 500 ms timer that keeps calling RetryConnect until OnInitCallback reports a connection;
 * OnInitCallback then stops the timer and runs the "SetSealInitCallback" handler on the UI
 * scheduler. Each outgoing request gets an "id" field spliced into its JSON. SendSync blocks the
 * caller on one of two monitor slots, one for the GUI thread and one for every other thread, until
 * OnMessageCallback matches the id and pulses; SendAsync stores a one-shot callback keyed by the
 * id, and replies that match no waiter go through sendDataToMainThread. SetScheduler must run
 * before any sync send or reply dispatch, because both read GuiThread and scheduler.
 */
namespace Tizen.TV.Service.Seal
{
	using WebSockets = global::Interop.WebSockets;
	using LitJson;
	using System;
	using System.Collections.Concurrent;
	using System.Globalization;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;

	/// <summary>
	/// Wesocket Connection Class
	/// </summary>
	public class WebsocketConnection
	{
		// Use For track seal version
		public static string SealayerVersion = "";
		/// <summary>
		/// static JObject - Use for Sync Mode check response.
		/// </summary>
		static JsonData JObjectSyncModeRsp;

		/// <summary>
		/// static JObject - Use for Sync-Another thread
		/// </summary>
		static JsonData JObjectSyncModeRspA;

		/// <summary>
		/// static ConcurrentDictionary - Use for Record registed callback from MW.
		/// </summary>
		static ConcurrentDictionary<string, ReceiveDelegate> RegistedCallback = new ConcurrentDictionary<string, ReceiveDelegate>();

		/// <summary>
		/// static ConcurrentDictionary - Use for Record Async call callback from MW.
		/// </summary>
		static ConcurrentDictionary<string, ReceiveDelegate> AsyncCallback = new ConcurrentDictionary<string, ReceiveDelegate>();

		/// <summary>
		/// static EventWaitHandle - Use for blocking show receive thread is alive.
		/// </summary>
		private static EventWaitHandle waitHandle;

		private static readonly object wsMutex = new object();
		/// <summary>
		/// Monitor that a GUI-thread SendSync waits on and OnMessageCallback pulses; it also guards
		/// replacing JObjectSyncModeRsp.
		/// </summary>
		private static readonly object SyncMutex = new object();
		/// <summary>
		/// True from the moment the worker task marks a GUI sync request until its reply arrives or
		/// the wait times out; OnMessageCallback compares reply ids only while it is set.
		/// </summary>
		private static bool bSyncMode = false;
		/// <summary>
		/// Holds "&lt;id&gt;Thread:&lt;threadId&gt;", exactly as inserted into the request, for
		/// comparison with the reply's "id".
		/// </summary>
		private static string SyncModeID = "";
		private static readonly object SyncMutexA = new object();
		/// <summary>
		/// Held by a non-GUI SendSync for its whole call, so the single "A" slot serves one such
		/// call at a time.
		/// </summary>
		private static readonly object SyncCallMutexA = new object();
		private static bool bSyncModeA = false;
		private static string SyncModeIDA = "";
		/// <summary>
		/// Set only by OnInitCallback and cleared only by Destroy; a dropped connection leaves it
		/// true.
		/// </summary>
		private static bool bConnected = false;
		/// <summary>
		/// Counts close callbacks since the last successful init; the value 1 means the first close
		/// after a connect, which both starts a reconnect timer and forces RetryConnect to
		/// reconnect.
		/// </summary>
		private static int iRestartTime = 0;
		private static bool bFirstTimeConnect = false;
		/// <summary>
		/// Handshake flags: the calling thread sets one just before taking its lock, and the worker
		/// task spins until it sees it, then clears it.
		/// </summary>
		private static bool bSyncStart = false;
		private static bool bSyncStartA = false;
		private static TaskScheduler scheduler = null;
		private static Thread GuiThread = null;
		private static string strAppName = "";
		private static CancellationTokenSource cancelTokenSource = null;
		private static System.Threading.Timer timer = null;
		/// <summary>
		/// Guards against overlapping timer ticks; timer callbacks run on thread-pool threads and
		/// can overlap.
		/// </summary>
		private static bool bTimerCBResult = true;
		/// <summary>
		/// Serializes stopping and disposing the shared timer field.
		/// </summary>
		private static System.Threading.Mutex timerMutex = new System.Threading.Mutex();
		/// <summary>
		/// Deceleration of Delegate function.
		/// </summary>
		/// <param name="InValue">Input Parameter</param>
		/// <returns></returns>
		public delegate string ReceiveDelegate(JsonData InValue);

		/// <summary>
		/// Set Scheduler from UI, let add callback in Task.
		/// </summary>
		/// <param name="Scheduler"></param>
		/// <param name="UIThread"></param>
		public static void SetScheduler(TaskScheduler Scheduler, Thread UIThread)
		{
			// The scheduler receives the init callback and most reply callbacks; the thread's id
			// tells SendSync which sync slot to use.
			scheduler = Scheduler;
			GuiThread = UIThread;
		}

		/// <summary>
		/// Registe all callback, let Websocket wrapper code receive the message from Seal.
		/// </summary>
		/// <param name="CallbackName"></param>
		/// <param name="CbFunc"></param>
		public static void SetCallback(string CallbackName, ReceiveDelegate CbFunc)
		{
			try
			{
				// An empty name is rejected and nothing is stored.
				if (CallbackName == "")
				{
					SealLogger.E("SetCallback - Input ModuleName to get Response!!!");
					return;
				}

				SealLogger.E("SetCallback - Registe Callback + " + CallbackName);
				SealLogger.D("SetScheduler  RegistedCallback.Count = " + RegistedCallback.Count);

				// TryAdd keeps the first delegate registered under a name; registering the same
				// name again leaves the old delegate in place.
				RegistedCallback.TryAdd(CallbackName, CbFunc);

			}
			catch (Exception e)
			{
				SealLogger.E("SetCallback - Registe Callback error = " + e);
				RegistedCallback.TryAdd(CallbackName, CbFunc);
			}
		}

		/// <summary>
		/// Load Seal Websocket Library.
		/// </summary>
		public static void LoadWebsocketSO(string AppName)
		{
			SealLogger.E("WebsocketConnection - LoadWebsocketSO sealayer version is : 20191019.1");
			SealLogger.E("WebsocketConnection - LoadWebsocketSO AppName = " + AppName);

			// Passed to StartConnect on every retry, so this should run before init.
			strAppName = AppName;

			// Load WebsocketConnection
			WebSockets.LoadWebsocketSO();
			SealLogger.E("WebsocketConnection - LoadWebsocketSO OUT");

		}



		/// <summary>
		/// Connect Seal WebSocket Server.
		/// </summary>
		public static void init()
		{
			if (!bConnected)
			{
				SealLogger.D("WebsocketConnection - init Start");
				// Fresh response holders, so SendSync's ContainsKey("rsp") checks start out false.
				JObjectSyncModeRsp = new JsonData();
				JObjectSyncModeRspA = new JsonData();
				// Keeping the delegates in static fields keeps them reachable for as long as
				// native code may call them.
				_OnInitCallback = new WebSockets.WebCommandCallback(OnInitCallback);
				_ONMESSAGECallback = new WebSockets.WebCommandCallback(OnMessageCallback);
				_ONERRORCallback = new WebSockets.WebCommandCallback(OnErrorCallback);
				_OnCloseCallback = new WebSockets.WebCommandCallback(OnCloseCallback);

				SealLogger.E("WebsocketConnection - init Start Timer");

				// A due time of 0 runs the first attempt at once on a thread-pool thread, then
				// every 500 ms until OnInitCallback or Destroy disposes the timer.
				timer = new System.Threading.Timer(ConnectSealServer, null, 0, 500);
			}
			else
				SealLogger.E("WebsocketConnection - Already Connected");
		}

		public static void ConnectSealServer(object state)
		{
			SealLogger.E("ConnectSealServer - IN");
			// This flag skips a tick while a previous RetryConnect still runs.
			if (bTimerCBResult)
			{
				// RetryConnect's return value is ignored here; the timer keeps ticking until
				// OnInitCallback disposes it.
				bTimerCBResult = false;
				RetryConnect(state, null);
				bTimerCBResult = true;
			}
			else
				SealLogger.E("ConnectSealServer - bTimerCBResult == false");
		}

		/// <summary>
		/// Use for Connect Seal MW Websocket Server
		/// </summary>
		/// <returns></returns>
		public static bool RetryConnect(object obj, System.EventArgs e)
		{
			try
			{
				SealLogger.E("RetryConnect - IN");
				bool bWebsocketConnected = WebSockets.GetWebsocketConnectStatus();
				SealLogger.D("RetryConnect - bWebsocketConnected = " + bWebsocketConnected);
				SealLogger.D("RetryConnect - bConnected = " + bConnected);

				// && binds tighter than ||, so this reconnects when neither the local flag nor the
				// native status shows a connection, or when exactly one close was seen since the
				// last init. Example: bConnected true, native false, iRestartTime 0 takes the else
				// branch.
				if (!bConnected && !bWebsocketConnected || iRestartTime == 1)
				{
					// The first attempt skips CloseClient; every later attempt closes the native
					// client before starting again.
					if (!bFirstTimeConnect)
					{
						SealLogger.E("RetryConnect - don't call WebSockets.CloseClient in the first time connect to avoid WebsocketWrapper crash issue!!");
						bFirstTimeConnect = true;
					}
					else
					{
						// close the connect of websocketAPi
						SealLogger.E("RetryConnect - seal websocket connect fail, CloseClient");
						WebSockets.CloseClient();
					}

					// try to connect
					SealLogger.E("RetryConnect - try to connect!!!");
					// Success is not returned here; it arrives later as OnInitCallback, and
					// failures and closes arrive through the other three delegates.
					WebSockets.StartConnect(strAppName, _OnInitCallback, _ONMESSAGECallback, _ONERRORCallback, _OnCloseCallback);
					SealLogger.E("RetryConnect - StartConnect ...");
				}
				else
				{
					SealLogger.E("RetryConnect - already connect success,stop the timer!");
					return false;
				}
			}
			catch (Exception e1)
			{
				SealLogger.E("RetryConnect - Exception = " + e1);
			}

			// Returns true after an attempt or after an exception; it returns false only from the
			// already-connected branch.
			return true;
		}

		/// <summary>
		/// Let UI can check Seal connect status.
		/// </summary>
		/// <returns></returns>
		public static bool CheckSealInitStatus()
		{
			SealLogger.E("CheckSealInitStatus = " + bConnected);
			return bConnected;

		}

		public static void OnInitCallback(string strResult)
		{
			try
			{

				SealLogger.E("OnInitCallback strResult = " + strResult);

				JsonData initData = new JsonData();
				// The string from native init is treated as the sealayer version and handed on to
				// the init handler under "sealayer_version".
				initData["sealayer_version"] = strResult;
				SealayerVersion = strResult;

				// Resetting the counter lets the next close count as the first one again and
				// trigger a new reconnect.
				iRestartTime = 0;

				SealLogger.E("OnInitCallback - IN bConnected = " + bConnected);
				// After a reconnect bConnected is still true, because OnCloseCallback does not
				// clear it. This branch therefore only stops the reconnect timer; it does not
				// start a second receive task or fire the init handler again.
				if (bConnected)
				{
					SealLogger.E("OnInitCallback - already Connected,don't send event again!");
					timerMutex.WaitOne();
					if(timer != null)
					{
						SealLogger.E("WebsocketConnection - Stop timer");
						timer.Change(Timeout.Infinite, Timeout.Infinite);
						SealLogger.D("WebsocketConnection - Dispose timer");
						timer.Dispose();
						timer = null;
					}
					timerMutex.ReleaseMutex();

					return;
				}

				// Set before the timer is stopped, so a tick running concurrently sees the
				// connection and does not call StartConnect again.
				bConnected = true;

				// Stop timer
				timerMutex.WaitOne();
				if(timer != null)
				{
					SealLogger.E("WebsocketConnection - Stop timer");
					timer.Change(Timeout.Infinite, Timeout.Infinite);
					SealLogger.D("WebsocketConnection - Dispose timer");
					timer.Dispose();
					timer = null;
				}
				timerMutex.ReleaseMutex();

				// Start Receive Task
				cancelTokenSource = new CancellationTokenSource();
				// Starts the StartReceive loop; Destroy cancels it through this token source.
				Task.Factory.StartNew(StartReceive, cancelTokenSource.Token);

				// The empty task exists only so that ContinueWith can run the init handler on the
				// UI scheduler.
				Task.Factory.StartNew(() =>
				{
					SealLogger.D("seal init success");
				}).ContinueWith(task =>
				{
					SealLogger.E("send seal init callback");
					if (RegistedCallback.ContainsKey("SetSealInitCallback"))
					{
						SealLogger.E("send seal init callback");
						RegistedCallback["SetSealInitCallback"](initData);
					}
				}, WebsocketConnection.scheduler);
			}
			catch (Exception e)
			{
				SealLogger.E("OnInitCallback - Exception = " + e);
			}

		}

		public static void OnErrorCallback(string strResult)
		{
			SealLogger.D("OnErrorCallback - IN ");
		}

		/// <summary>
		/// Call Back function for Close connect.
		/// </summary>
		/// <param name="strResult"></param>
		public static void OnCloseCallback(string strResult)
		{
			// Counts every close, including ones that arrive before any connection.
			iRestartTime++;

			SealLogger.D("OnCloseCallback - IN iRestartTime = " + iRestartTime);
			// Example: connected, first close gives 1 and starts a reconnect timer; a second close
			// before a new init gives 2 and is skipped, while the running timer carries on. Before
			// the first connect bConnected is false, and init's own timer is already retrying.
			if (!bConnected || iRestartTime != 1)
			{
				SealLogger.D("OnCloseCallback already destroy,skip!");
				return;
			}

				Task.Factory.StartNew(() =>
				{
					SealLogger.D("reconnect websocket !!");

					// On each tick, RetryConnect sees iRestartTime == 1 and does CloseClient plus
					// StartConnect, until OnInitCallback resets the counter and stops this timer.
					timer = new System.Threading.Timer(ConnectSealServer, null, 0, 500);
				});

		}

		/// <summary>
		/// Call Back function for initialize.
		/// </summary>
		private static WebSockets.WebCommandCallback _OnInitCallback;
		private static WebSockets.WebCommandCallback _ONMESSAGECallback;
		private static WebSockets.WebCommandCallback _ONERRORCallback;
		private static WebSockets.WebCommandCallback _OnCloseCallback;

		/// <summary>
		/// Returns CloseClient's result when connected, otherwise false.
		/// </summary>
		public static bool Destroy()
		{
			iRestartTime = 0;
			bool ret = false;
			try
			{
				SealLogger.E("WebsocketConnection - Destroy IN ");

				// dispose mutex
				timerMutex?.Dispose();

				if (bConnected)
				{
					SealLogger.D("WebsocketConnection - Destroy receive task!!!");
					// Order matters: the flag is cleared, the token is cancelled, and the event is
					// then set so that StartReceive wakes from WaitOne, sees the cancellation and
					// exits; only then is the native client closed.
					bConnected = false;
					cancelTokenSource.Cancel();
					waitHandle?.Set();
					ret = WebSockets.CloseClient();
				}

				// The timer is also stopped when no connection was ever made, which ends a retry
				// loop that is still running.
				if (timer != null)
				{
					SealLogger.D("WebsocketConnection - dispose timer");
					timer.Change(Timeout.Infinite, Timeout.Infinite);
					timer.Dispose();
					timer = null;
				}
				SealLogger.D("WebsocketConnection - Destroy End \n");

			}
			catch (Exception e)
			{
				SealLogger.E("OnInitCallback - Exception = " + e);
			}

			return ret;
		}

		/// <summary>
		/// Appends the hex form of random ints in [0, chars.Length) until at least 8 characters
		/// exist. Example: a 300-character message gives values 0–299, so each step adds 1 to 3 hex
		/// digits and the id is 8 to 10 characters long; an empty message gives "00000000".
		/// </summary>
		private static string GetUniqueId(string chars, int length = 8)
		{
			Random rd = new Random();
			var builder = new StringBuilder();

			while (builder.Length < 8)
			{
				builder.Append((rd.Next(chars.Length).ToString("X")));
			}

			return builder.ToString();

		}



		/// <summary>
		/// Send Message Only , Doesn't wait for response.
		/// </summary>
		/// <param name="SendMessage"></param>
		public static String SendSync(String SendMessage)
		{
			string returnValue;
			bool bCallLockTakenA = false;
			try
			{
				returnValue = "";
				SealLogger.E("WebsocketConnection - SendSync SendMessage = " + SendMessage);

				int currentThreadId = Thread.CurrentThread.ManagedThreadId;
				// Only non-GUI callers take the call-wide lock. If SetScheduler never ran,
				// GuiThread is null and the call ends in the catch with "error".
				if (currentThreadId != WebsocketConnection.GuiThread.ManagedThreadId)
					Monitor.Enter(SyncCallMutexA, ref bCallLockTakenA);
				// The worker sends only after the caller sets its start flag; the caller's
				// ContainsKey check below handles a reply that lands before Monitor.Wait is
				// reached.
				Task.Run(() =>
				{
					SealLogger.D("WebsocketConnection - SendSync Start");

					if(currentThreadId == WebsocketConnection.GuiThread.ManagedThreadId)
					{
						while (true)
						{
							// Polls the start flag every 2 ms.
							Thread.Sleep(2);
							SealLogger.E("WebsocketConnection - bSyncStart = " + bSyncStart);
							if (bSyncStart)
							{
								SealLogger.E("WebsocketConnection - start to send message!");
								bSyncStart = false;
								break;
							}
						}
					}
					else
					{
						while (true)
						{
							Thread.Sleep(2);
							SealLogger.E("WebsocketConnection - bSyncStartA = " + bSyncStartA);
							if (bSyncStartA)
							{
								SealLogger.E("WebsocketConnection - start to send message!");
								bSyncStartA = false;
								break;
							}
						}
					}

					string UniqId = GetUniqueId(SendMessage);
					// Inserts the id after the first character, which assumes the message starts
					// with "{". Example: {"a":1}, id 1A2B3C4D, thread 7 gives
					// {"id":"1A2B3C4DThread:7","a":1}.
					string FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + UniqId + "Thread:" + currentThreadId + "\",");


					SealLogger.E("WebsocketConnection - SendSync FinalSendMessage = " + FinalSendMessage);


					// Only two sync slots exist: one for the GUI thread and one shared by all
					// other threads. Non-GUI callers hold SyncCallMutexA for the whole call, so
					// they use bSyncStartA, SyncModeIDA and JObjectSyncModeRspA one at a time.
					if(currentThreadId == WebsocketConnection.GuiThread.ManagedThreadId)
					{
						SealLogger.E("WebsocketConnection - it's main thread sync call!");
						// The mode and id are set before Send, so OnMessageCallback can already
						// match the reply when it arrives.
						bSyncMode = true;
						SyncModeID = UniqId + "Thread:" + currentThreadId;
					}
					else
					{
						SealLogger.E("WebsocketConnection - it's another thread sync call!");
						bSyncModeA = true;
						SyncModeIDA = UniqId + "Thread:" + currentThreadId;
					}

					Send(FinalSendMessage);
				});

				SealLogger.D("WebsocketConnection - SendSync 111");
				if(currentThreadId == WebsocketConnection.GuiThread.ManagedThreadId)
				{
					SealLogger.D("WebsocketConnection - Main thread SendSync 11111");
					// Releases the worker task's spin loop.
					bSyncStart = true;
					lock (SyncMutex)
					{
						SealLogger.E("WebsocketConnection -  Main thread SendSync 222");
						if (JObjectSyncModeRsp.ContainsKey("rsp"))
							SealLogger.E("WebsocketConnection -  Main thread SendSync already get response,just return!!");
						else
						{
							// don't need to call dispatcher Invoke
							Monitor.Wait(SyncMutex, 8000);
							// Cleared here after a timeout; a matched reply clears it earlier in
							// OnMessageCallback.
							bSyncMode = false;
							SealLogger.E("WebsocketConnection -  Main thread SendSync 333");
						}
						
						// A reply without "rsp", or no reply within 8 s, yields JsonType.None and
						// an empty string.
						JsonType jsonType = JObjectSyncModeRsp.GetValue("rsp")?.GetJsonType() ?? JsonType.None;
						SealLogger.E("WebsocketConnection -  Main thread SendSync JsonType = " + jsonType);

						if (jsonType == JsonType.None)
						{
							returnValue = "";
						}
						else if (jsonType == JsonType.Int)
						{
							int iRsp = (int)JObjectSyncModeRsp.GetValue("rsp");
							SealLogger.D("WebsocketConnection -  Main thread SendSync int iRsp = " + iRsp);
							// "G" with en-US keeps '.' as the decimal separator whatever the
							// device culture is; for example 0.5 becomes "0.5", never "0,5".
							returnValue = iRsp.ToString("G", new CultureInfo("en-US"));

						}
						else if (jsonType == JsonType.Double)
						{
							double iRsp = (double)JObjectSyncModeRsp.GetValue("rsp");
							SealLogger.D("WebsocketConnection -  Main thread SendSync Double iRsp = " + iRsp);
							returnValue = iRsp.ToString("G", new CultureInfo("en-US"));
						}
						else if (jsonType == JsonType.Long)
						{
							long iRsp = (long)JObjectSyncModeRsp.GetValue("rsp");
							SealLogger.D("WebsocketConnection -  Main thread SendSync Long iRsp = " + iRsp);
							returnValue = iRsp.ToString("G", new CultureInfo("en-US"));
						}
						else if (jsonType == JsonType.Boolean)
						{
							bool bRsp = (bool)JObjectSyncModeRsp.GetValue("rsp");
							SealLogger.D("WebsocketConnection -  Main thread SendSync bool bRsp = " + bRsp);
							// bool.ToString gives "True" or "False".
							returnValue = bRsp.ToString();
						}
						else
						{
							returnValue = (JObjectSyncModeRsp.GetValue("rsp")).ToString();
						}

						SealLogger.E("WebsocketConnection -  Main thread SendSync Ret = " + returnValue);
						// Clearing the holder makes the next call's ContainsKey check start out
						// false.
						JObjectSyncModeRsp.Clear();
					}
				}
				else
				{

					SealLogger.D("WebsocketConnection - Other thread SendSync 11111");
					// Mirror of the GUI path, using the "A" flag, lock, id and holder.
					bSyncStartA = true;
					lock (SyncMutexA)
					{
						SealLogger.E("WebsocketConnection - Other thread SendSync 222");
						if (JObjectSyncModeRspA.ContainsKey("rsp"))
							SealLogger.E("WebsocketConnection -  Other thread SendSync already get response,just return!!");
						else
						{
							// As on the GUI path, a reply that never comes (a dropped connection)
							// ends the wait after 8 s with an empty result.
							Monitor.Wait(SyncMutexA, 8000);
							bSyncModeA = false;
							SealLogger.E("WebsocketConnection - Other thread SendSync 333");

						}


						JsonType jsonType = JObjectSyncModeRspA.GetValue("rsp")?.GetJsonType() ?? JsonType.None;
						SealLogger.E("WebsocketConnection -  Other thread SendSync JsonType = " + jsonType);

						if (jsonType == JsonType.None)
						{
							returnValue = "";
						}
						else if (jsonType == JsonType.Int)
						{
							int iRsp = (int)JObjectSyncModeRspA.GetValue("rsp");
							SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
							returnValue = iRsp.ToString("G", new CultureInfo("en-US"));

						}
						else if (jsonType == JsonType.Double)
						{
							double iRsp = (double)JObjectSyncModeRspA.GetValue("rsp");
							SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
							returnValue = iRsp.ToString("G", new CultureInfo("en-US"));
						}
						else if (jsonType == JsonType.Long)
						{
							long iRsp = (long)JObjectSyncModeRspA.GetValue("rsp");
							SealLogger.D("WebsocketConnection -  Other thread SendSync int iRsp = " + iRsp);
							returnValue = iRsp.ToString("G", new CultureInfo("en-US"));
						}
						else if (jsonType == JsonType.Boolean)
						{
							bool bRsp = (bool)JObjectSyncModeRspA.GetValue("rsp");
							SealLogger.D("WebsocketConnection -  Other thread SendSync bool bRsp = " + bRsp);
							returnValue = bRsp.ToString();
						}
						else
						{
							returnValue = (JObjectSyncModeRspA.GetValue("rsp")).ToString();
						}

						SealLogger.E("WebsocketConnection -  Other thread SendSync Ret = " + returnValue);
						JObjectSyncModeRspA.Clear();
					}
				}


				SealLogger.E("WebsocketConnection - SendSync End \n");
			}
			catch (Exception e)
			{
				SealLogger.E("WebsocketConnection - SendSync error = " + e);
				// "error" marks an exception, as distinct from "" for a missing or timed-out
				// reply.
				returnValue = "error";
			}
			finally
			{
				// The lock is released only if it was actually taken, which happens only on
				// non-GUI threads.
				if (bCallLockTakenA)
					Monitor.Exit(SyncCallMutexA);
			}

			return returnValue;
		}



		/// <summary>
		/// Send Message With Callback, This callback always be called no mather value will be same in each callback.
		/// </summary>
		/// <param name="SendMessage"></param>
		/// <param name="CbFunc"></param>
		public static async void SendAsync(String SendMessage, ReceiveDelegate CbFunc = null)
		{
			SealLogger.E("WebsocketConnection - SendAsync Start");

			// Async ids carry no "Thread:" suffix, so they never equal a sync id and their replies
			// fall through to sendDataToMainThread.
			string UniqId = GetUniqueId(SendMessage);
			string FinalSendMessage = SendMessage.Insert(1, "\"id\":\"" + UniqId + "\",");

			if (CbFunc != null)
			{
				// The indexer replaces any callback already stored under the same id. With no
				// callback, the reply later logs that no receive function was found.
				AsyncCallback[UniqId] = CbFunc;
			}

			Send(FinalSendMessage);
			SealLogger.D("WebsocketConnection - SendAsync End \n");
		}

		/// <summary>
		/// Real Send function for websocket,everytime invoke this function will add an unique ID, if this function is sync mode, will wait for response.
		/// </summary>
		/// <param name="SendMessage"></param>
		public static void Send(String SendMessage)
		{

			SealLogger.D("WebsocketConnection - Send Start \n");

			// Passes the string unchanged to native code; SendSync and SendAsync add the id before
			// calling this.
			WebSockets.SendMessage(SendMessage);
			SealLogger.D("WebsocketConnection - Send End \n");
		}



		/// <summary>
		/// Receive Seal websocket Message.
		/// </summary>
		/// <returns></returns>
		private static async Task StartReceive()
		{
			SealLogger.D("Start Receive ...");

			// An AutoResetEvent: each Set from OnMessageCallback lets one WaitOne through. The
			// loop handles no data itself, since replies are processed in OnMessageCallback.
			waitHandle = new AutoResetEvent(false);

			try
			{
				while (!cancelTokenSource.IsCancellationRequested)
				{

					SealLogger.E("Start while ...");
					// Blocks a pool thread until a message or Destroy sets the event.
					waitHandle.WaitOne();

					SealLogger.E("receive one message ");
				}

				SealLogger.E("app destroyed,this task will stop!!! cancelTokenSource.IsCancellationRequested = " + cancelTokenSource.IsCancellationRequested);

			}
			catch (Exception e)
			{
				SealLogger.E("StartReceive error = \n " + e);
			}

		}

		public static void OnMessageCallback(string strResult)
		{
			SealLogger.E("OnMessageCallback - IN strResult = " + strResult);
			try
			{
				// Wakes the receive loop for every incoming message, including ones that fail to
				// parse.
				waitHandle?.Set();
				JsonData res = JsonHelper.ConvertJsonObject(strResult);
				if (res == null)
				{
					SealLogger.E("ConvertJsonObject return null");
					return;
				}

				SealLogger.E("OnMessageCallback - IN 111 res = " + res);
				SealLogger.E("OnMessageCallback - IN 111 bSyncMode = " + bSyncMode);
				SealLogger.E("OnMessageCallback - IN 111 bSyncModeA = " + bSyncModeA);

				// An unsupported-module reply carries no id check: it wakes whichever sync waiter
				// is active, the GUI slot first, and never reaches callbacks.
				if (res["rsp"] != null && (res["rsp"]).ToString().Contains("Not Support Module Name"))
				{
					if (bSyncMode)
					{
						lock (SyncMutex)
						{
							JObjectSyncModeRsp = res;
							SealLogger.D("WebsocketConnection - main thread Monitor.Pulse");
							bSyncMode = false;
							Monitor.Pulse(SyncMutex);
						}
					}
					else if (bSyncModeA)
					{
						lock (SyncMutexA)
						{
							JObjectSyncModeRspA = res;
							SealLogger.D("WebsocketConnection - another thread Monitor.Pulse");
							bSyncModeA = false;
							Monitor.Pulse(SyncMutexA);
						}
					}

					SealLogger.D("WebsocketConnection - call api fail!");
					return;
				}

				else if (bSyncMode && res["id"] != null && (res["id"]).ToString() == SyncModeID)
				{
					// The id must equal the stored "<id>Thread:<threadId>" exactly; replies to a
					// timed-out request no longer match, because bSyncMode was cleared.
					SealLogger.E("WebsocketConnection - Receive main thread SyncMode");
					lock (WebsocketConnection.SyncMutex)
					{
						JObjectSyncModeRsp = res;
						SealLogger.D("WebsocketConnection - main thread Monitor.Pulse");
						bSyncMode = false;
						Monitor.Pulse(SyncMutex);
					}
					SealLogger.E("WebsocketConnection - Receive SyncMode end");
				}
				else if (bSyncModeA && res["id"] != null && (res["id"]).ToString() == SyncModeIDA)
				{
					SealLogger.E("WebsocketConnection - Receive another thread SyncMode");

					lock (SyncMutexA)
					{
						JObjectSyncModeRspA = res;
						SealLogger.D("WebsocketConnection - another thread Monitor.Pulse");
						bSyncModeA = false;
						Monitor.Pulse(SyncMutexA);
					}
					SealLogger.E("WebsocketConnection - Receive SyncMode end");
				}
				else
				{
					SealLogger.D("OnMessageCallback - IN 222");
					// Everything else is treated as an event or an async reply.
					sendDataToMainThread(res);
				}


			}
			catch (Exception e)
			{
				SealLogger.E("OnMessageCallback - error = " + e);
			}
		}

		/// <summary>
		/// Replies to csfRequestList, and ids RestResponse or SearchHelperResponse, run their
		/// registered callback on the default scheduler; all others continue on the UI scheduler.
		/// There registered callbacks take precedence, and a matching async callback runs once and
		/// is then removed.
		/// </summary>
		private static void sendDataToMainThread(JsonData response)
		{
			try
			{
				SealLogger.D("sendDataToMainThread 000");
				// && binds tighter than ||, giving three independent alternatives.
				if (response.ContainsKey("req") && ((response["req"]).ToString() == "csfRequestList") || response.ContainsKey("id") && ((response["id"]).ToString() == "RestResponse") || response.ContainsKey("id") && ((response["id"]).ToString() == "SearchHelperResponse"))
				{
					// process csfRequestList event in websocket thread 
					// must be all request/response  used same thread 
					Task.Factory.StartNew(() =>
					{
						SealLogger.E("WebsocketConnection - StartReceive received id = " + response.GetValue("id"));
						// The lookup key is the reply's "id", even when "req" selected this
						// branch.
						if (RegistedCallback.ContainsKey((response.GetValue("id")).ToString()))
						{
							SealLogger.D("StartReceive - RegistedCallback!");
							RegistedCallback[(response.GetValue("id")).ToString()].Invoke(response);
						}
						else
						{
							SealLogger.E("sendDataToMainThread - didn't find receive function \n");
						}
					});
				}
				else
				{
					SealLogger.D("sendDataToMainThread 111");
					// The trivial task only carries the response into a continuation on the UI
					// scheduler.
					Task.Factory.StartNew(() =>
					{
						SealLogger.D("Start while unused task");

						return response;
					}).ContinueWith(task =>
					{
						JsonData res = task.Result;
						SealLogger.D("sendDataToMainThread res2 = " + res);
						SealLogger.E("WebsocketConnection - StartReceive received id = " + res.GetValue("id"));
						if (RegistedCallback.ContainsKey((res.GetValue("id")).ToString()))
						{
							SealLogger.D("StartReceive - RegistedCallback!");
							RegistedCallback[(res.GetValue("id")).ToString()].Invoke(res);
						}
						else if (AsyncCallback.ContainsKey((res.GetValue("id")).ToString()))
						{
							SealLogger.D("StartReceive - AsyncCallback!");
							// One-shot: the async entry is removed right after it runs, so a
							// second reply with the same id finds no handler.
							AsyncCallback[res.GetValue("id").ToString()](res);
							SealLogger.D("StartReceive - AsyncCallback 00");
							WebsocketConnection.ReceiveDelegate dummyDelegate;
							AsyncCallback.TryRemove((res.GetValue("id").ToString()), out dummyDelegate);
							SealLogger.D("StartReceive - AsyncCallback end");
						}
						else
						{
							SealLogger.E("Receive - didn't find receive function \n");
						}
					}, WebsocketConnection.scheduler);
				}
			}
			catch (Exception e)
			{
				SealLogger.E("StartReceive error = " + e);
			}
		}
	}
}
