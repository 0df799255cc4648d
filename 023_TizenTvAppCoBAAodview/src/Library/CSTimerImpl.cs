/*
 * Wraps a NUI timer so that its ticks reach an ITimer listener, and tags every log line with the
 * place that created it. The constructor records that creator, builds the timer and hooks its Tick
 * event, and SetHandler supplies the listener that OnHandler calls on each tick. Start, and Stop
 * when not synchronous, do not touch the timer directly. They post a static callback through
 * FSEventManager with the timer as userdata, so the real start or stop happens when that event is
 * processed.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.Library
{
  public class CSTimerImpl : CSTimer
  {
    Tizen.NUI.Timer timer;
    uint ms;

    private string memberName;
    private string sourceFilePath;
    private int sourceLineNumber;
    /// <summary>
    /// Formats the recorded creator for logs, for example "Owner.Run/Owner.cs(42)".
    /// </summary>
    private string
    Caller()
    {
      return string.Format("{0}/{1}({2})", memberName, sourceFilePath, sourceLineNumber);
    }

    private ITimer timerListener = null;

    /// <summary>
    /// Set true when the constructor ends and false by the finalizer; only synchronous Stop reads
    /// it, and only to log.
    /// </summary>
    private bool exist = false;

    public CSTimerImpl(uint ms, [CallerMemberName] string memberName = "",
                        [CallerFilePath] string sourceFilePath = "",
                        [CallerLineNumber] int sourceLineNumber = 0)
    {
      this.ms = ms;
      // Frame 2 of a trace taken here is two calls above this constructor. If the stack is
      // shallower, or a frame lacks method data, the catch block falls back to the
      // compiler-supplied caller arguments.
      try {
        StackTrace st = new StackTrace();
        StackFrame[] frames = st.GetFrames();
        this.sourceFilePath = frames[2].GetFileName();
        this.memberName = frames[2].GetMethod().ReflectedType.Name + "." + frames[2].GetMethod().Name;
        this.sourceLineNumber = frames[2].GetFileLineNumber();
      } catch (global::System.Exception e) {
        this.memberName = memberName;
        this.sourceFilePath = sourceFilePath;
        this.sourceLineNumber = sourceLineNumber;
        FSLogger.Error(e);
      }
      timer = new Tizen.NUI.Timer(ms);
      FSLogger.Debug("Constructor : " + ms + " " + Caller());
      timer.Tick += OnHandler;
      exist = true;
    }
    ~CSTimerImpl()
    {
      exist = false;
      FSLogger.Debug("Destructor CSTimer" + Caller());
    }

    /// <summary>
    /// Each tick runs under timing and deadlock checks. With no listener set it returns false;
    /// otherwise it passes back whatever OnTimer returns as the tick's result.
    /// </summary>
    protected bool OnHandler(object o, Tizen.NUI.Timer.TickEventArgs args)
    {
      using (new CheckTime("OnHandler : " + Caller())) {
        using (new CheckDeadlock("OnHandler : " + Caller())) {
          bool result = false;
          if (timerListener != null) {
            FSLogger.Debug("Invoke Timer " + Caller());
            result = timerListener.OnTimer();
          }
          return result;
        }
      }
    }

    public override void Delete()
    {
      // Only detaches the tick handler; the NUI timer itself is not stopped here.
      timer.Tick -= OnHandler;
      FSLogger.Debug("Delete");
    }
    public override void SetHandler(ITimer timer)
    {
      timerListener = timer;
    }
    private static void CbStart(FSEventManager.Object o)
    {
      FSLogger.Debug("CSTimer:CbStart");
      Tizen.NUI.Timer t = (Tizen.NUI.Timer) o.userdata;
      t.Start();
    }
    public override void Start([CallerMemberName] string memberName = "",
                              [CallerFilePath] string sourceFilePath = "",
                              [CallerLineNumber] int sourceLineNumber = 0)
    {
      FSLogger.Debug("CSTimer:Start");
      // Queued at urgent priority with the caller's member, file and line, so the event can be
      // traced to its sender.
      FSEventManager.Send(CbStart, new FSEventManager.Object(timer), FSEventManager.Priority.FS_MQUEUE_URGENT,
          memberName + "/CSTimer.Start", sourceFilePath, sourceLineNumber);

    }
    private static void CbStop(FSEventManager.Object o)
    {
      FSLogger.Debug("CSTimer:CbStop");
      Tizen.NUI.Timer t = (Tizen.NUI.Timer) o.userdata;
      t.Stop();
    }
    public override void Stop(bool sync)
    {
      // The synchronous path stops the timer at once on the calling thread. If the finalizer has
      // already run, it logs an exception but still calls Stop.
      if (sync) {
        if (!exist) {
          global::System.Exception e = new global::System.Exception("Timer instance is invalid");
          FSLogger.Exception(e);
        }
        timer.Stop();
      } else {
        FSLogger.Debug("CSTimer:Stop");

        FSEventManager.Send(CbStop, new FSEventManager.Object(timer), FSEventManager.Priority.FS_MQUEUE_URGENT, "Stop");
      }
    }
  }
}
