/*
 * Wraps an NUI Timer behind the CSTimer abstraction. Each tick goes to the listener set by
 * SetHandler, and the listener's result decides whether the timer keeps running. Start and the
 * asynchronous Stop post static callbacks through FSEventManager with Immediately priority,
 * carrying the Timer as userdata; the synchronous Stop calls the timer directly. The constructor
 * records a caller description that is added to every log line and tick-timing scope.
 */
using System;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace Tizen.Tv.App.CoBA.Edenview.Library
{
    /// <summary>
    /// Timer
    /// </summary>
    public class CSTimerImpl : CSTimer
    {

        private Timer timer;
        private Tizen.TV.Service.CoBA.BPI.Library.ITimer timerListener = null;
        private uint ms;
        private bool exist = false;
        private string memberName;
        private string sourceFilePath;
        private int sourceLineNumber;

        private string Caller()
        {
            return string.Format("{0}/{1}({2})", memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// Caller info comes from stack frame 2, two frames above this constructor. If reading it
        /// throws, the compiler-supplied caller attributes are used instead and the error is
        /// logged.
        /// </summary>
        public CSTimerImpl(uint ms, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            this.ms = ms;

            try
            {
                var stackTrace = new StackTrace();
                var stackFrames = stackTrace.GetFrames();
                this.sourceFilePath = stackFrames[2].GetFileName();
                this.memberName = stackFrames[2].GetMethod().ReflectedType.Name + "." + stackFrames[2].GetMethod().Name;
                this.sourceLineNumber = stackFrames[2].GetFileLineNumber();
            }
            catch (Exception e)
            {
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;

                FSLogger.Error(e);
            }

            
            timer = new Timer(ms);

            FSLogger.Debug("Constructor : " + ms + " " + Caller());

            timer.Tick += OnHandler;
            exist = true;
        }

        /// <summary>
        /// exist is cleared only here. Stop(true) logs an exception when exist is false but still
        /// stops the timer.
        /// </summary>
        ~CSTimerImpl()
        {
            exist = false;
            FSLogger.Debug("Destructor CSTimer" + Caller());
        }

        /// <summary>
        /// In NUI a false return from a Tick handler stops the timer, so a timer with no listener
        /// stops after its first tick. Each call is wrapped in CheckTime and CheckDeadlock scopes
        /// tagged with the caller.
        /// </summary>
        protected bool OnHandler(object o, Timer.TickEventArgs args)
        {
            using (new CheckTime("OnHandler : " + Caller()))
            using (new CheckDeadlock("OnHandler : " + Caller()))
            {
                var result = false;
                
                if (timerListener != null)
                {
                    FSLogger.Debug("Invoke Timer " + Caller());
                    result = timerListener.OnTimer();
                }

                return result;
            } 
        }

        /// <summary>
        /// Only unsubscribes the handler; the Timer itself is neither stopped nor disposed.
        /// </summary>
        public override void Delete()
        {
            timer.Tick -= OnHandler;
            FSLogger.Debug("Delete");
        }

        public override void SetHandler(Tizen.TV.Service.CoBA.BPI.Library.ITimer timer)
        {
            this.timerListener = timer;
        }

        private static void CbStart(FSEventManager.Object o)
        {
            FSLogger.Debug("CSTimer:CbStart");
            // userdata is the Timer that Start wrapped, so the cast matches what was sent.
            var timer = (Timer)o.userdata;
            timer.Start();
        }

        public override void Start([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Debug("CSTimer:Start");
            // "/CSTimer.Start" is appended to the caller's member name so the queued event can be
            // traced back to this timer.
            FSEventManager.Send(CbStart, new FSEventManager.Object(timer), priority: FSEventManager.Priority.Immediately, memberName: memberName + "/CSTimer.Start", sourceFilePath, sourceLineNumber);
        }

        private static void CbStop(FSEventManager.Object o)
        {
            FSLogger.Debug("CSTimer:CbStop");
            var timer = (Timer)o.userdata;
            timer.Stop();
        }

        public override void Stop(bool sync)
        {
            // With sync the timer stops at once on the calling thread. Otherwise CbStop is queued
            // and the timer keeps ticking until the event manager dispatches it.
            if (sync)
            {
                if (!exist)
                {
                    var ex = new Exception("Timer instance is invalid");
                    FSLogger.Exception(ex);
                }
                timer.Stop();
            }
            else
            {
                FSLogger.Debug("CSTimer:Stop");
                FSEventManager.Send(CbStop, new FSEventManager.Object(timer), priority: FSEventManager.Priority.Immediately);
            }
        }
    }
}
