/*
 * Base class for a request command. It records when it started and counts completion callbacks for
 * requests split into sub-requests. It forwards results to the request's listener and can hand off
 * to one chained successor command. Execute stamps the start time that IsExpired measures;
 * OnRequestDone, reached from the provider or from SendError, decides Done and then passes the
 * result on and executes the successor. Dispose releases the shared CommandBasicInfo and the
 * successor chain, after which callbacks are rejected.
 */
using System;
using CT = Tizen.TV.Service.ContentSharing.CommonType;

namespace Tizen.TV.Service.ContentSharing.Command
{
    using B = CoBA.Common;
    using Provider = global::Tizen.TV.Service.ContentSharing.Provider;
    using Resolver = global::Tizen.TV.Service.ContentSharing.Resolver;
    using Log = CoBA.Common.FSLogger;
    internal class CommandBase : ICommand, Provider.IRequestCallback, IDisposable
    {
        /// <summary>
        /// Falls back to "LocalFullPath" while CacheType is unset.
        /// </summary>
        protected string CacheTypeInfoKey => CacheType ?? "LocalFullPath";
        public CommandBasicInfo Info { get; protected set; } = null;
        protected bool Done { get; set; } = false;
        public bool Expired { get; set; }  = false;
        /// <summary>
        /// Controls whether OnRequestDone forwards results to Info.Listener; starts true, but
        /// SetSuccessor overwrites it, with false by default.
        /// </summary>
        protected bool SendEventFlag { get; set; } = true; 
        protected string CacheType { get; set; } = null; // "LocalFullPath"
        protected bool ForceToStopAllSuccessor { get; set; } = false;
        protected bool IsExecuted { get; set; } = false;
        protected long ExecutionTime { get; set; } = 0;
        /// <summary>
        /// Null until the first callback of a multi-part request; from then on it holds one bit per
        /// sub-request still outstanding.
        /// </summary>
        protected int? subRequestBitmasking = null;
        protected ICommand Successor { get; set; } = null;
        protected Resolver.RequestDoneEventArgs PreResult { get; private set; } = null;

        private bool disposed = false;
        /// <summary>
        /// Timeout in milliseconds (30 s), used when the configured RequestTimeout is -1.
        /// </summary>
        private static readonly long MAX_LIFETIME = 30 * 1000;

        protected CommandBase(CommandBasicInfo info)
        {
            Info = info;
        }
        ~CommandBase()
        {
            Log.Info("[CoSS]");
            Dispose(false);
        }
        /// <summary>
        /// A forced stop ends the chain at once; otherwise this command and, recursively, its
        /// successor must both be done.
        /// </summary>
        public bool IsDone()
        {
            if (ForceToStopAllSuccessor)
            {
                return true;
            }
            else if (null != Successor)
            {
                return (Done && Successor.IsDone());
            }
            else
            {
                Log.Info($"[CoSS] ....Done:[{Done}] - {this.ToString()}");
                return Done;
            }
        }

        public bool IsExpired()
        {
            // ExecutionTime stays 0 until Execute runs with ActionType.Execute, so a command that
            // never started cannot time out.
            if (0 == ExecutionTime)
            {
                Log.Info("[CoSS] Not executed yet!: " + this.ToString());
                return false;
            }

            long timeoutMS = ((Info.ConfigInfo.RequestTimeout == -1) ? MAX_LIFETIME : Info.ConfigInfo.RequestTimeout);
            long timeDiff = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - ExecutionTime;
            bool expired = (timeDiff > timeoutMS);
            // SendError must run before Expired is set, because SendError and OnRequestDone drop
            // calls once Expired is true. Example: timeout 5000 ms and started 6000 ms ago, so a
            // TimeOut error is reported and then the flag is set.
            if (expired)
            {
                Log.Info("[CoSS] ....Expired: " + this.ToString());
                SendError(new ResponseInfo { RequestID = Info.RequestInfo.ID, ErrorType = ErrorType.TimeOut });
                Expired = true;
            }
            return expired;
        }
        /// <summary>
        /// Only one successor is accepted; a second call throws AlreadySetException and a null
        /// successor throws ArgumentNullException.
        /// </summary>
        public void SetSuccessor(ICommand successor, bool sendEventFlag = false)
        {
            if (null != Successor)
            {
                throw new AlreadySetException("[CoSS] Successor is already set");
            }
            Successor = successor ?? throw new ArgumentNullException("[CoSS] successor is null");
            SendEventFlag = sendEventFlag;
        }
        public void PropagatePreResult(Resolver.RequestDoneEventArgs preResult)
        {
            PreResult = preResult;
        }

        public virtual bool Execute(ActionType action)
        {
            // Only ActionType.Execute stamps the start time; other actions, such as
            // ActionType.Successor used when chaining, leave ExecutionTime unchanged here.
            switch (action)
            {
                case ActionType.Execute:
                    Log.Info("[CoSS] Execute: " + this.ToString());
                    ExecutionTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    break;
            }
            return true;
        }

        public virtual bool OnRequestDone(Resolver.RequestDoneEventArgs e, object userData)
        {
            // Late callbacks after a timeout or disposal are ignored, and false is returned.
            if (Expired || disposed)
            {
                Log.Error($"[CoSS] Already Expired:({Expired}) Disposed:({disposed})!");
                return false;
            }

            Log.Info("[CoSS] RequestID: " + this.Info.RequestInfo.ID);

            if (e.RequestID != this.Info.RequestInfo.ID)
            {
                Log.Error("[CoSS] Wrong Request ID: Org:[" + this.Info.RequestInfo.ID + "] Args:[" + e.RequestID + "]");
                return false;
            }

            // Sub-Request가 동시 요청이 들어온 경우 처리
            if (1 < e.TotalSubRequests)
            {
                // The mask starts with all n bits set and loses one bit per callback, so only the
                // number of callbacks counts, not which sub-request arrived. Example: 3
                // sub-requests start at 111, which becomes 011, 001 and 000 after the first,
                // second and third callbacks.
                if (false == subRequestBitmasking.HasValue)
                {
                    subRequestBitmasking = (int)Math.Pow(2, e.TotalSubRequests) - 1; // 2**n - 1; e.g. 5-> 31 (0001 1111)
                }
                subRequestBitmasking = subRequestBitmasking >> 1;
                Log.Info("[CoSS] Remains: " + Convert.ToString((int)subRequestBitmasking, 2));
            }

            // A single request is done on its first callback; a split request is done only when
            // every bit has been shifted out.
            Done = ((1 >= e.TotalSubRequests) || (subRequestBitmasking == 0));            

            Log.Info($"[CoSS] Done:{Done}");

            if (SendEventFlag)
            {
                Info.Listener.OnRequestDone(e);
            }

            if (null == Successor)
            {
                return true;
            }
            // Case 2 : Done: true Successor Done : false -> Next로 넘겨줌
            // Case 3 : Done: False Successor Done : true -> 이건 Next.IsDone을 Execute 시점에 Next에서 처리하므로 이후에 Done이 여기서 true가 될 것임.
            // Case 4 : Done: False Successor Done : false -> 이건 Next.IsDone을 Execute 시점에 Next에서 처리.
            else if (Successor.IsDone())
            {
                // 이 조건은 Cancel이 되면서 Subsequent Command의 Done이 먼저 실행 된 경우를 커버함.
                // Execute 하면 안됨.
                return true;
            }
            else if (Done)
            {
                // The successor receives this command's final result before it executes, so it can
                // build on it.
                Log.Info("[CoSS] Successor: Execute next Command");
                Successor.PropagatePreResult(e);
                Successor.Execute(ActionType.Successor);
                return true;
            }

            return true;
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Log.Info($"[CoSS] {disposing} - {this.Info?.RequestInfo?.ID}");
            if (disposed)
                return;

            // Only an explicit Dispose clears the shared info and disposes the successor chain;
            // the finalizer path just marks the object disposed.
            if (disposing)
            {
                Info.Listener = null;
                Info.Provider = null;
                Info.SessionID = null;
                Info.RequestInfo = null;
                Info.ConfigInfo = null;
                Info.Sql = null;
                // From here on, ToString and the Dispose log still work through null-conditional
                // access, while OnRequestDone and SendError return early on the disposed flag.
                Info = null;

                Successor?.Dispose();
                Successor = null;
            }
            disposed = true;
        }
        #endregion

        public override string ToString()
        {
            return $"[{Info?.Sql?.Type}|{Info?.RequestInfo?.ID}] in Session:{Info?.SessionID}";
        }

        protected void SendError(ResponseInfo responseInfo)
        {
            if (Expired || disposed)
            {
                Log.Error($"[CoSS] Already Expired:({Expired}) Disposed:({disposed})!");
                return;
            }

            Log.Info("[CoSS]");
            Resolver.RequestDoneEventArgs e = new Resolver.RequestDoneEventArgs();
            try
            {
                // The SQL type name is matched to a RequestType case-insensitively; any parse
                // failure reports the event as RequestType.None.
                e.EventType = (RequestType)Enum.Parse(typeof(RequestType), Info.Sql.Type.ToString(), true);
            }
            catch (Exception)
            {
                e.EventType = RequestType.None;
            }
            e.RequestID = Info.RequestInfo.ID;
            e.Result = false;
            e.ResponseInfo = responseInfo;
            // The error goes through OnRequestDone like a normal result. It updates Done, reaches
            // the listener if enabled and can trigger the successor.
            OnRequestDone(e, Info.RequestInfo);
        }
    }
    /// <summary>
    /// Per-request context shared by a command: listener, provider, session, request, configuration
    /// and SQL. CommandBase.Dispose clears all of these.
    /// </summary>
    internal class CommandBasicInfo
    {
        public IMessageListener Listener { get; set; } = null;
        public Provider.IContentProvider Provider { get; set; } = null;
        public string SessionID { get; set; } = null;
        public Request RequestInfo { get; set; } = null;
        public UserConfigurationInfo ConfigInfo { get; set; } = null;
        public SqlBase Sql { get; set; } = null;
        public CommandBasicInfo()
        {
        }
    }
}
