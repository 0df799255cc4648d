/*
 * Gathers log calls from any thread into a queue that one background thread drains, and sends each
 * entry to ring buffers, optional sinks and registered ILogger objects, while the dlog and HW
 * loggers are written straight away on the calling thread. Initialize must run first: it sets the
 * tag, queues a lazy-thread job that builds the ring buffer, dlog and system-info objects, starts
 * the drain thread, and only then checks the file-logging switch against that tag. Exception-level
 * entries are processed synchronously and write a report file that holds the message, stack,
 * recent history, watchdog logs and the output of registered IExceptionLog handlers.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Tizen.TV.Service.CoBA.Common
{
    public class FSLogger
    {
        #region Internal variables
        /// <summary>
        /// Directory that receives exception report files; ExceptionCount also counts the existing
        /// reports here toward the MAX_EXCEPTION cap.
        /// </summary>
        internal static readonly String SSM_PATH = "/home/owner/share/def/";
        /// <summary>
        /// Cap on the exception files kept under SSM_PATH; Exception compares it against the files
        /// already on disk plus the reports written by this process.
        /// </summary>
        static readonly int MAX_EXCEPTION = 20;
        /// <summary>
        /// Started when the type initializes, so CurrentTime measures from that moment rather than
        /// from device boot.
        /// </summary>
        static Stopwatch watch = Stopwatch.StartNew();
        static InitTime inittime = new InitTime();
        /// <summary>
        /// Offset added to every CurrentTime value in Puts before the time is stored or printed.
        /// </summary>
        internal static long dloginittime;

        internal static readonly int MAX_STR_BUFFER = 256; // System.Text.StringBuilder에 들어갈 버퍼사이즈
        #endregion

        #region private variables
        // logger
        static AngelLogger angelLogger = null;
        /// <summary>
        /// Built by CbInit on the lazy thread, so it stays null until that job runs, and Puts skips
        /// dlog output until then.
        /// </summary>
        static DlogLogger dlogLogger = null;
        /// <summary>
        /// Set only by m_SetLogFile, when the tag appears in the filelog switch file; otherwise
        /// file logging stays off.
        /// </summary>
        static FileLogger fileLogger = null;
        /// <summary>
        /// Created eagerly, unlike the other sinks, so HW output works before Initialize.
        /// </summary>
        static HWLogger hwLogger = new HWLogger();

       // log file name ------
        static string applicationId = "";
        static string ownerEmail = "";

        /// <summary>
        /// Count of exception reports this process has produced; it is added to ExceptionCount for
        /// the cap and becomes the last field of the report file name.
        /// </summary>
        static int exceptionindex = 0;
        /// <summary>
        /// Guards logTime, logTag and the watchdog listLog reads in WriteFile; hold it only
        /// briefly, because _Puts takes it for every entry.
        /// </summary>
        internal static readonly object autolock = new object();

        /// <summary>
        /// Set to "EXP : " while WriteFile runs, so every sink line logged during report writing
        /// carries that marker; it is reset to empty afterwards.
        /// </summary>
        static string prefix = "";
        static bool checkdeadlock = false;

        // tag of log
        internal static string TAG = null;
        /// <summary>
        /// Thread that is writing an exception report, or -1; _Puts uses it with prefix to keep
        /// that thread's own log lines out of watchdog listLog.
        /// </summary>
        static int threadId = -1;  // write exception thread id

        // loggers for writeFile
        class LoggerDump
        {
            /// <summary>
            /// Ring capacity; index wraps modulo MAX, so only the latest MAX entries survive.
            /// </summary>
            protected int MAX = 0;
            protected String[] history = null;
            /// <summary>
            /// Next slot to overwrite, which is also the oldest entry once the ring has filled.
            /// </summary>
            protected int index = 0;
            protected String title = "";

            public LoggerDump(String title, int max)
            {
                this.title = title;
                MAX = max;
                history = new String[MAX];
            }

            public virtual void Puts(int threadId, string tag, string s, string memberName, string sourceFilePath, int sourceLineNumber, long time) { }

            /// <summary>
            /// Writes the stored entries from oldest to newest between BEGIN/END markers;
            /// requestCount limits the output to the newest N entries, and 0 means all. The enter
            /// flag is not read.
            /// </summary>
            public void History(StreamWriter writer, bool enter = false, int requestCount = 0)
            {
                writer.Write("\nLOG " + title + " BEGIN\n");

                lock (history)
                {
                    if (requestCount == 0 || requestCount > MAX) // 기본 카운트 또는 요청카운트가 max를 넘는 경우,  MAX COUNT로 설정
                        requestCount = MAX;
                    // The Debug call re-enters the logger queue while history is locked; that is
                    // harmless only because the drain thread picks up the event later.
                    FSLogger.Debug(string.Format("History:{0} {1}", index, requestCount));

                    // Steps back requestCount slots from index. Example: MAX=2000, index=5,
                    // requestCount=10 gives i=(5+1990)%2000=1995, and the loop prints slots
                    // 1995–1999 and 0–4. When requestCount equals MAX, i equals index and the
                    // do-while covers the whole ring once.
                    int i = (index + (MAX - requestCount)) % MAX;   // history인덱스부터 요청 카운트만큼 떨어진 위치 계산함.

                    int cnt = 0;
                    do
                    {
                        // Empty slots come from a ring that has not filled yet and are skipped, so
                        // fewer lines than requested can appear.
                        if (!String.IsNullOrEmpty(history[i]))
                        {
                            writer.WriteLine(history[i]);
                        }
                        cnt++;
                        i = (i + 1) % MAX;
                    }
                    while (i != index);  // MAX 값만큼 도아서 FSLogger.Puts()에서 index값까지 쓰고, 그 이후는 무시한다.

                    FSLogger.Debug(string.Format("##########{0}   {1}  cnt:{2}", i, index, cnt));
                }
                writer.Write("\nLOG " + title + " END\n");
            }

            /// <summary>
            /// Stores one formatted line in the current slot and advances index, wrapping to 0
            /// after MAX-1. The lock on history keeps it consistent with a concurrent History dump.
            /// </summary>
            public void AddBuffer(String temp)
            {
                lock (history)
                {
                    history[index] = temp;
                    index = (index + 1) % MAX;
                }
            }
        }

        /// <summary>
        /// Compact trace ring: each record keeps only the fields that changed since the previous
        /// record, plus the line number.
        /// </summary>
        class LoggerDumpTiny : LoggerDump
        {
            class CallerInfo
            {
                public string filepath = "";
                public int threadid = 0;
                public long time = 0;
            }

            CallerInfo previous = new CallerInfo();

            public LoggerDumpTiny(String title, int max) : base(title, max)
            {
            }

            public override void Puts(int threadId, string tag, string s, string memberName, string sourceFilePath, int sourceLineNumber, long time)
            {
                string tempStr = "";

                if (previous.threadid != threadId)
                {
                    tempStr += string.Format("T{0}", threadId);
                    previous.threadid = threadId;
                }

                if (previous.time != time)
                {
                    tempStr += string.Format("S{0}", time);
                    previous.time = time;
                }

                if (previous.filepath != sourceFilePath)
                {
                    string name = sourceFilePath.Split(new Char[] { '\\', '/' }).Last();
                    // Expects the file name to contain a '.', because Remove gets the index of the
                    // last dot.
                    name = name.Remove(name.LastIndexOf('.')) + "."; // 확장자 명 제거
                    tempStr += ("F" + name);

                    previous.filepath = sourceFilePath;
                }

                tempStr += string.Format("L{0}", sourceLineNumber);

                AddBuffer(tempStr);
            }
        }

        class LoggerDumpLatest : LoggerDump
        {
            public LoggerDumpLatest(String title, int max)
                : base(title, max)
            {
            }

            /// <summary>
            /// Stores a full line such as "NS1234 T5 Foo.cs:Run(22)message", with the file path cut
            /// to its last segment. The tag parameter is not used.
            /// </summary>
            public override void Puts(int threadId, string tag, string s, string memberName, string sourceFilePath, int sourceLineNumber, long time)
            {
                string buf = sourceFilePath.Split(new Char[] { '\\', '/' }).Last();
                global::System.Text.StringBuilder strBuf = new StringBuilder(MAX_STR_BUFFER);
                strBuf.AppendFormat("NS{0} T{1} {2}:{3}({4}){5}", time.ToString(), threadId.ToString(), buf, memberName, sourceLineNumber.ToString(), s);
                AddBuffer(strBuf.ToString());
            }
        }
        static LoggerDumpTiny loggerdumpTiny = null;
        static LoggerDumpLatest loggerdumpLatest = null;

        // system info
        static SystemInfo infoSystem = null;
        static PerformanceInfo infoPerformance = null;

        #region logger thread func
        static bool logEscape = false;
        static bool init = false;
        /// <summary>
        /// Handlers asked for extra text while a report is written. Register and unregister change
        /// this list without a lock while WriteFile iterates it.
        /// </summary>
        static List<IExceptionLog> listException = new List<IExceptionLog>();
        #endregion

        #region event dispatch for logger main
        /// <summary>
        /// External sinks fed by _Puts; changes go through lock(listLogger), and _Puts iterates a
        /// copy taken under that lock.
        /// </summary>
        static List<ILogger> listLogger = new List<ILogger>();

        /// <summary>
        /// Queue entry: Normal carries a complete log call, and Sync carries a Semaphore in obj
        /// that the drain thread releases when it reaches the entry.
        /// </summary>
        class LogEvent
        {
            public enum Type { Normal, Sync };
            public Type type;
            public long time;
            public int threadId;
            public LogLevel level;
            public string s;
            public string memberName;
            public string sourceFilePath;
            public int sourceLineNumber;

            public object obj = null;

            public LogEvent(Type type, object obj)
            {
                this.type = type;
                this.obj = obj;
            }

            public LogEvent(long time, int threadId, LogLevel level, string s, string memberName, string path, int line)
            {
                this.time = time;
                this.threadId = threadId;
                this.level = level;
                this.s = s;
                this.memberName = memberName;
                this.sourceFilePath = path;
                this.sourceLineNumber = line;
            }
        }

        /// <summary>
        /// Producer list that Puts appends to under lock(semLog); the drain thread swaps it with
        /// listLocalLog, so producers never wait while entries are printed.
        /// </summary>
        static List<LogEvent> listGlobalLog = new List<LogEvent>();
        static List<LogEvent> listLocalLog = new List<LogEvent>();
        /// <summary>
        /// Released once per queued event and once by Finish; the drain thread waits on it.
        /// Releasing beyond 50000 pending counts throws, and Puts catches that error.
        /// </summary>
        static Semaphore semLog = new Semaphore(0, 50000);
        /// <summary>
        /// While false, Puts sends entries only to dlog and HW and bypasses the queue; m_LoggerMain
        /// clears it during its startup delay.
        /// </summary>
        static bool loggerMainReady = true;
        #endregion

        /// <summary>
        /// Wraps a callback as an UpdatableJob so FSLazyThread can run it; its Update method is
        /// passed to RegisterJob.
        /// </summary>
        class DelegateJob : UpdatableJob
        {
            public delegate void Notify(Object obj);

            Notify notify = null;

            public DelegateJob(Notify notify)
            {
                this.notify = notify;
            }

            public override void Update(object obj)
            {
                if (notify != null)
                {
                    notify(obj);
                }
            }
        }

        /// <summary>
        /// Runs on the lazy thread after m_SetLogTag registers it. It builds the latest-log ring
        /// (2000 entries), the angel logger only when its marker file exists, the dlog logger with
        /// the current TAG, and the system/performance info objects.
        /// </summary>
        static void CbInit(Object obj)
        {
            loggerdumpLatest = new LoggerDumpLatest("LatestLog", 2000);
            if (File.Exists(AngelLogger.ANGELLOG))
            {
                angelLogger = new AngelLogger();
            }
            dlogLogger = new DlogLogger(TAG);

            infoSystem = new SystemInfo();
            infoPerformance = new PerformanceInfo();
        }

        /// <summary>
        /// Stops the drain thread: it sets logEscape, then releases the semaphore once so a blocked
        /// WaitOne wakes up and the loop exits. Sync callers waiting in Puts also leave their wait
        /// loop.
        /// </summary>
        internal static void Finish()
        {
            if (infoSystem != null)
                infoSystem.Finish();
            logEscape = true;
            semLog.Release();
        }

        /// <summary>
        /// Time of the last entry _Puts handled for each managed thread id; LastTime reads it.
        /// </summary>
        static Dictionary<int, long> logTime = new Dictionary<int, long>();
        /// <summary>
        /// Optional tag override for each managed thread id; when present it replaces TAG in _Puts
        /// and, for dlog/HW, in Puts.
        /// </summary>
        internal static Dictionary<int, string> logTag = new Dictionary<int, string>();

        #endregion

        #region Constructor

        private FSLogger()
        {
            // just hide.
        }

        #endregion

        #region Function

        #region private function

        private static void m_SetPackageName(String id)
        {
            applicationId = id;
        }

        /// <summary>
        /// Returns the package id set by Initialize. Before that it logs an exception report and
        /// still returns the empty string.
        /// </summary>
        public static string PackageName()
        {
            if (String.IsNullOrEmpty(applicationId))
            {
                Exception(new Exception("Please call FSLogger.Initialize function first"));
            }
            return applicationId;
        }

        #endregion

        #region public function

        // 로그태그 변경함수
        public static void SetLogTag(string logTag)
        {
            TAG = logTag;
        }

        /// <summary>
        /// A repeated call only logs an error and changes nothing. The order matters: m_SetLogTag
        /// starts the logger and sets TAG before m_SetLogFile compares TAG against the filelog
        /// switch.
        /// </summary>
        public static void Initialize(String packageName, String logTag, String logFile = null, String ownerEmail = "")
        {
            if (init)
            {
                Error("FSLogger.initialize was already invoked.");
            }
            else
            {
                init = true;
                m_SetPackageName(packageName);
                m_SetLogTag(logTag);
                m_SetLogFile(logFile);
                m_SetOwnerEmail(ownerEmail);
            }
        }

        /// <summary>
        /// Starts the lazy job thread, registers CbInit on it and starts the drain thread. Each of
        /// these happens once, because Initialize guards them with init.
        /// </summary>
        private static void m_SetLogTag(string tag)
        {
            FSLazyThread.Initialize();
            TAG = tag;

            FSLazyThread.RegisterJob(new DelegateJob(CbInit).Update);

            Thread logger = new Thread(delegate(Object unused) { m_LoggerMain(); });
            logger.Start();
        }

        private static void m_SetLogFile(String path)
        {
            // Without a path, file logging is never considered, even when the switch file lists
            // the tag.
            if (path == null) return;

            try
            {
                FileInfo fileInfo = new FileInfo("/home/owner/share/filelog");

                if (fileInfo.Exists)
                {
                    {
                        using (FileStream fileStream = fileInfo.Open(FileMode.Open))
                        {
                            string str = "";
                            using (StreamReader reader = new StreamReader(fileStream))
                            {
                                // Only the first line is read. An empty file yields null, so the
                                // Split below throws and the catch logs the error.
                                str = reader.ReadLine();
                            }

                            string[] tags = str.Split('|');

                            if (tags.Length > 0)
                            {
                                // The first line is a '|'-separated list of tags; an exact match
                                // with TAG turns file logging on for path.
                                if (tags.Contains(TAG)) // 로그 파일에 태그가 존재하면
                                {
                                    fileLogger = new FileLogger(path);
                                }
                            }
                        }
                    }
                }
            }
            catch (global::System.Exception e)
            {
                Error(String.Format("Exception: {0}", e));
            }
        }

        private static void m_SetOwnerEmail(String ownerEmail)
        {
            FSLogger.ownerEmail = ownerEmail;
        }

        public static string OwnerEmail()  // OwnerEmail
        {
            return ownerEmail;
        }

        /// <summary>
        /// Reports the time of the last entry the drain thread handled for threadId, in the same
        /// units as Puts times; threads with no entry yet return 0.
        /// </summary>
        public static long LastTime(int threadId)
        {
            lock (autolock)
            {
                if (logTime.ContainsKey(threadId))
                {
                    return logTime[threadId];
                }
            }

            return 0;
        }

        // 로직 시작 시점으로 부터 마이크로세컨드 단위의 현재시간
        public static long CurrentTime()
        {
            // Integer division first gives whole nanoseconds per tick, then the result is
            // converted to microseconds. Example: Frequency 10,000,000 gives 100 ns per tick, so
            // 50,000 ticks → 5,000,000 ns → 5,000 µs. A frequency above 1e9 would make the factor
            // 0.
            long tick = (1000000000 / Stopwatch.Frequency * watch.ElapsedTicks) / 1000; // NS => US
            return tick;
        }

        // 현재 시각(UTC, 초 단위)
        public static int CurrentUTC()
        {
            // Unix seconds cast to int.
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        #region add or remove exception / logger

        public static void RegisterException(IExceptionLog exp)
        {
            listException.Add(exp);
        }

        public static void UnregisterException(IExceptionLog exp)
        {
            listException.Remove(exp);
        }

        public static void RegisterLogger(ILogger logger)
        {
            lock (listLogger)
            {
                listLogger.Add(logger);
            }
        }

        public static void UnregisterLogger(ILogger logger)
        {
            lock (listLogger)
            {
                listLogger.Remove(logger);
            }
        }

        #endregion

        #region exception

        /// <summary>
        /// Builds the report file name from the process, build string, SW model, thread name or id,
        /// a key made from the exception text, and exceptionindex. The key is "&lt;sum as ≥6 hex
        /// digits&gt;.&lt;message hash as ≥3 hex digits&gt;.&lt;line&gt;&lt;member&gt;", cut to 30
        /// characters.
        /// </summary>
        private static string ExceptionFilename(String contents, String memberfunction, int line, object obj)
        {
            string processname = Process.GetCurrentProcess().ProcessName;

            string sBuildstring;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.BuildString, out sBuildstring);

            string sSwVersionModel;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SwVersionModel, out sSwVersionModel);

            string threadname = Thread.CurrentThread.Name;
            if (string.IsNullOrEmpty(threadname))
            {
                threadname = Thread.CurrentThread.ManagedThreadId.ToString();
            }
            // First pass: tempflag counts the characters excluded from the hash, namely every
            // "/SS" and "/SE" marker plus everything between them.
            int tempflag = 0;
            bool check = false;
            for (int i = 0; i < contents.Length; ++i)
            {
                if (i + 3 <= contents.Length)
                {
                    if (contents.Substring(i, 3) == "/SS")
                    {
                        tempflag += 3;
                        i = i + 2;
                        check = true;
                        continue;
                    }
                    else if (contents.Substring(i, 3) == "/SE")
                    {
                        tempflag += 3;
                        i = i + 2;
                        check = false;
                        continue;
                    }
                }
                if (check) tempflag += 1;
            }

            long sum = 0;
            int len = contents.Length - tempflag;
            check = false;
            int index = 0;
            // Second pass: sums every character outside the marked spans, so text enclosed in
            // /SS…/SE does not change the key.
            for (int i = 0; i < contents.Length; ++i)
            {
                if (i + 3 <= contents.Length)
                {
                    if (contents.Substring(i, 3) == "/SS")  // 개행문자 시작 표시
                    {
                        check = true;
                        i = i + 2;
                        continue;
                    }
                    else if (contents.Substring(i, 3) == "/SE")   // 개행문자 끝 표시
                    {
                        check = false;
                        i = i + 2;
                        continue;
                    }
                }
                if (check) continue;

                // C# binds * tighter than ^, so each character is multiplied by 31 and then XORed
                // with its count of remaining positions before being added. Example: 'A' (65) with
                // 2 remaining gives (65*31)^2 = 2015^2 = 2013.
                sum += contents[i] * 31 ^ (contents.Length - tempflag - index - 1);
                index += 1;
            }

            long exceptionnamecpy = 0;
            using (StringReader reader = new StringReader(contents))
            {
                string exceptstr = "Exception !!!: ";
                string tmpMsg = reader.ReadLine();
                // Takes the first line after "Exception !!!: ". Text from Exception(Exception)
                // starts with that marker, so this is Substring(15); without the marker IndexOf
                // returns -1 and the cut starts at 14.
                string exceptionmsg = tmpMsg.Substring(tmpMsg.IndexOf(exceptstr) + exceptstr.Length);
                int exceptionidx = 0;
                for (int i = 0; i < exceptionmsg.Length; ++i)
                {
                    exceptionnamecpy += exceptionmsg[i] * 31 ^ (exceptionmsg.Length - exceptionidx - 1);
                    exceptionidx += 1;
                }
                // Reducing modulo 4093 keeps this part within 0–4092, so it fits in three hex
                // digits.
                exceptionnamecpy = exceptionnamecpy % 4093;
            }

            string memberfunctioncpy = "";
            memberfunctioncpy = String.Format("{0:X6}", sum) + "." + String.Format("{0:X3}", exceptionnamecpy) + "." + line.ToString() + memberfunction;
            #region special exception part ---

            // ex) ???.?????.22M(NotifyOverlay)
            if (obj != null)
            {
                // For watchdog reports, the watched call's name replaces the hash key; separator
                // and path characters become '.' so that the name stays valid inside a file name.
                var obj2 = obj as FSThreadWatchdog.CallObject;
                if (obj2 != null)
                {
                    if (obj2.name != null)
                    {
                        var temp = obj2.name;
                        temp = temp.Replace("_", ".");
                        temp = temp.Replace(" ", ".");
                        temp = temp.Replace(";", ".");
                        temp = temp.Replace(":", ".");
                        temp = temp.Replace("(", ".");
                        temp = temp.Replace(")", ".");
                        temp = temp.Replace("/", ".");
                        temp = temp.Replace("\\", ".");
                        memberfunctioncpy = temp + "." + memberfunction;
                    }
                }
            }
            #endregion

            // 문자열이 30 을 초과할 경우, crash 발생
            int length = memberfunctioncpy.Length;
            memberfunctioncpy = memberfunctioncpy.Substring(0, (length < 30) ? length : 30);

            // Fields are joined with "__"; exceptionindex at the end separates repeat reports of
            // the same exception in one process.
            string exceptionFilename = string.Format("Exception__{0}__{1}__{2}__{3}__{4}__{5}__{6}__{7}.log", applicationId, processname, Process.GetCurrentProcess().Id, threadname, memberfunctioncpy, sBuildstring, sSwVersionModel, exceptionindex);

            return exceptionFilename;
        }

        /// <summary>
        /// Writes one report to a TEMP_ file under name, appends history, watchdog logs and handler
        /// output, copies the result to name2 when given, then renames it to the final name. It
        /// returns the final path even when a step failed.
        /// </summary>
        private static string WriteFile(string name, string name2, LogLevel level, String s, String memberName, String sourceFilePath, int sourceLineNumber, object obj = null)
        {
            // prefix and threadId together mark this thread as the report writer until the end of
            // the method; _Puts uses both to stop its own lines reaching watchdog listLog.
            prefix = "EXP : ";
            threadId = Thread.CurrentThread.ManagedThreadId;
            InternalLog.Error(TAG, "--- Congratulations. An exception occurred. --------------------------- : " + threadId.ToString());
            Debug("--- Congratulations. An exception occurred. --------------------------- : " + threadId.ToString());

            string sBuildstring;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.BuildString, out sBuildstring);

            string sSwVersionModel;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SwVersionModel, out sSwVersionModel);

            string packagename = Process.GetCurrentProcess().ProcessName;

            string exceptionfilename = ExceptionFilename(s, memberName, sourceLineNumber, obj);

            string tempFilename = name + "TEMP_" + exceptionfilename;
            string finalFilename = name + exceptionfilename;

            Debug("NAME:" + tempFilename);

            // Write to temp file
            string exceptiontemp = "";

            try
            {
                // The first block holds the header, message, current stack and call site, written
                // alone so this core survives if the history dump below throws.
                using (Stream stream = File.Open(tempFilename, FileMode.OpenOrCreate))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        string temp = string.Format(
                            "Exception !!! : [{0}] [{1}] {2} {3}\n\n{4}",
                            applicationId,
                            Process.GetCurrentProcess().Id,
                            level.ToString(),
                            s,
                            Environment.StackTrace
                        );

                        exceptiontemp = temp + "\n\n";
                        exceptiontemp += "Exception:" + sourceFilePath + "/" + memberName + "(" + sourceLineNumber.ToString() + ")";
                        exceptiontemp += "\nEnd of exception\n";

                        writer.WriteLine(exceptiontemp);
                        Error(Environment.StackTrace);
                    }
                }

                // 이슈  해결 방안
                Debug("DONE");
                // The file is reopened for append. Each section has its own try, so one failing
                // section doesn't stop the others, and "C <time>" lines mark how long each section
                // took.
                using (Stream stream = File.Open(tempFilename, FileMode.Append))
                {
                    StreamWriter writer = new StreamWriter(stream);
                    try
                    {
                        try
                        {
                            // logger history print
                            writer.WriteLine("C " + CurrentTime().ToString() + "\n");

                            // loggerdumpLatest exists only after CbInit has run; an exception
                            // raised earlier yields a report without history.
                            if (loggerdumpLatest != null)
                                loggerdumpLatest.History(writer, true); // 인스턴스가 존재해야함
                            if (loggerdumpTiny != null)
                                loggerdumpTiny.History(writer); // 인스턴스가 존재해야함

                            writer.WriteLine("C " + CurrentTime().ToString() + "\n");
                        }
                        catch (Exception e)
                        {
                            Debug("Can't write logger history:" + e.Message);
                        }
                        try
                        {
                            // detect deadlock
                            if (obj != null)
                            {
                                FSThreadWatchdog.CallObject obj2 = obj as FSThreadWatchdog.CallObject;

                                if (obj2 != null)
                                {
                                    // autolock is held while reading obj2.listLog, the log lines
                                    // gathered for the watched call.
                                    lock (autolock)
                                    {
                                        Debug("list.Count:" + obj2.listLog.Count.ToString());
                                        if (obj2.listLog.Count > 0)
                                        {
                                            writer.Write("\nDEADLOCK-LOG BEGIN\n");

                                            foreach (string str in obj2.listLog)
                                            {
                                                writer.WriteLine(str);
                                            }

                                            writer.Write("DEADLOCK-LOG END\n");
                                        }

                                        Debug("DONE");
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        try
                        {
                            writer.WriteLine("C " + CurrentTime().ToString() + "\n");
                        }
                        catch (Exception)
                        {
                        }

                        // check exception handler
                        foreach (IExceptionLog exp in listException)
                        {
                            try
                            {
                                FSLogger.Debug("START Exception : " + exp.GetType().Name);

                                string debuginfo = exp.DebugInfo(ref writer);
                                if (!string.IsNullOrEmpty(debuginfo))
                                {
                                    writer.Write(debuginfo);
                                }

                                writer.WriteLine("C " + CurrentTime().ToString() + "\n");
                            }
                            catch (Exception e)
                            {
                                FSLogger.Debug("ERROR : " + exp.GetType().Name + " / " + e.Message);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    writer.Dispose();
                }

                Debug("DONE");

                // 100 ms pause after closing the file, before the copy and rename.
                Thread.Sleep(100);
            }
            catch (Exception e)
            {
                Debug("WRITE Exception : " + e.Message);
                InternalLog.Error(TAG, "WRITE Exception : " + e.Message);
            }

            // name2가 전송된 경우 해당 경로에도 로그를 생성한다.
            if (!String.IsNullOrEmpty(name2))
            {
                try
                {
                    // The copy is read from the temp file, so it holds exactly what was written
                    // even if the rename below fails.
                    using (StreamReader sr = new StreamReader(tempFilename))
                    {
                        String result = sr.ReadToEnd();

                        using (StreamWriter sw = new StreamWriter(name2 + exceptionfilename))
                        {
                            sw.Write(result);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug("COPY Exception : " + e.Message);
                    InternalLog.Error(TAG, "COPY Exception : " + e.Message);
                }
            }

            // temp파일에 작성한 로그를 최종 파일로 이동
            try
            {
                Debug(tempFilename + " -> " + finalFilename);
                File.Move(tempFilename, finalFilename);
            }
            catch (Exception e)
            {
                Debug("MOVE Exception : " + e.Message);
                InternalLog.Error(TAG, "MOVE Exception : " + e.Message);
                // When the rename fails because the final file already exists, the temp file is
                // deleted, so no TEMP_ leftover is kept.
                if (File.Exists(finalFilename))
                {
                    File.Delete(tempFilename);
                }
            }

            prefix = "";
            threadId = -1;

            return finalFilename;
        }

        // SSM 경로(def)에 저장된 모든 file 수를 조회하여 file 명 중복을 방지하기 위함
        private static int ExceptionCount()
        {
            int result = 0;

            try
            {
                string[] file = Directory.GetFiles(SSM_PATH, "Exception*");

                foreach (var temp in file)
                {
                    FileInfo info = new FileInfo(temp);
                    if (info.Exists)
                    {
                        result++;
                    }
                }
            }
            catch (global::System.Exception e)
            {
                Debug("MESSAGE : " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Runs on the thread that called _Puts for an EXCEPTION entry. It writes the report when
        /// under the cap, falls back to USB in develop mode, and always logs a one-line summary.
        /// </summary>
        private static void Exception(LogLevel level, String s, String memberName, String sourceFilePath, int sourceLineNumber, object obj = null)
        {
            int exceptionCount = ExceptionCount();
            string FTP_PATH = "";

            // USB연결시 해당 경로 탐색
            string usbfilePath = "";
            // In develop mode the first USB mount found becomes the copy target for WriteFile.
            if (FSSystemProperty.IsDevelopMode)
            {
                foreach (USBInfo info in USBInfo.GetUSBs())
                {
                    usbfilePath = info.MountPath + "/";
                    Debug("USB MountPath : " + usbfilePath);
                    break; // for문 break
                }
            }

            // Example: 15 files on disk and exceptionindex 4 give 19 < 20, so a report is written;
            // once the total reaches 20, further reports are skipped.
            if (exceptionindex + exceptionCount < MAX_EXCEPTION)
            {
                // make directory
                try
                {
                    DirectoryInfo ssmSupport = new DirectoryInfo(SSM_PATH);
                    if (!ssmSupport.Exists)
                    {
                        ssmSupport.Create();
                    }
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error("MESSAGE:" + e.Message);
                }

                FTP_PATH = WriteFile(SSM_PATH, usbfilePath, level, s, memberName, sourceFilePath, sourceLineNumber, obj);
            }

            if (FSSystemProperty.IsDevelopMode)
            {
                String usbfilePath2 = "";
                foreach (USBInfo info in USBInfo.GetUSBs())
                {
                    usbfilePath2 = info.MountPath + "/";
                    Debug("USB MountPath : " + usbfilePath2);
                    break; // for문 break
                }
                Debug(String.Format("Filename:{0} , {1}, USB Mount: {2}", FTP_PATH, String.IsNullOrEmpty(FTP_PATH), !String.IsNullOrEmpty(usbfilePath2)));
                // When the cap blocked the SSM report and a USB drive is mounted, the report goes
                // straight to the USB root.
                if (String.IsNullOrEmpty(FTP_PATH) && !String.IsNullOrEmpty(usbfilePath2))
                {
                    WriteFile(usbfilePath2, "", level, s, memberName, sourceFilePath, sourceLineNumber, obj);
                }
            }

            Debug("Write Seriailog");
            // Computes the file name again to show it in the summary line.
            var message = String.Format("Exception !!! : [{0}] [{1}] [{2}] {3} {4}", applicationId, Process.GetCurrentProcess().Id, ExceptionFilename(s, memberName, sourceLineNumber, obj), level.ToString(), s);

            InternalLog.Error(TAG, "-------------------\r\n" + message);

            // Incremented on every call, even when no file was written, so skipped reports still
            // count toward the cap.
            exceptionindex++;
        }

        #endregion

        #region logger thread

        // 로거 큐와 쓰레드를 초기화, 큐에 메시지가 있으면 로그를 출력
        private static void m_LoggerMain()
        {
            FSThread.SetName("FSLogger");

            int delay = 0;

            FileInfo checkinfo = new FileInfo("/home/owner/share/filelog");
            // For this chipset, outside debug mode and without the filelog switch file, the queue
            // is bypassed for up to 600×100 ms = 60 s, and Finish can cut the wait short.
            if ((FSSystemProperty.Chipset == "KANTSU2E")// for Cd Test
                && (FSSystemProperty.IsDebugMode == false) // default (if not exsit cdtest_log_dev file)
                && (!checkinfo.Exists)) //default
            {
                delay = 600;  // for build process
                loggerMainReady = false;
            }

            while (delay > 0)
            {
                Thread.Sleep(100);
                delay--;
                if (logEscape)
                {
                    break;
                }
            }

            loggerMainReady = true;

            while (!logEscape)
            {
                semLog.WaitOne();

                {
                    int sleepCount = 0;

                    lock (semLog)
                    {
                        // One count was already taken by WaitOne, so count-1 remain for the events
                        // in the list. Example: 5 queued events → 4 more WaitOne(1) calls. An
                        // empty list, as after Finish, gives -1 and takes nothing.
                        sleepCount = listGlobalLog.Count - 1;
                        if (listGlobalLog.Count > 0)
                        {
                            // The swap hands the empty listLocalLog to producers and keeps the
                            // filled list, which is then processed outside the lock.
                            List<LogEvent> temp = listGlobalLog;
                            listGlobalLog = listLocalLog;
                            listLocalLog = temp;
                        }
                    }

                    while (sleepCount > 0)
                    {
                        // The 1 ms timeout keeps this loop from blocking when counts were released
                        // but their events belong to the next swap.
                        if (!semLog.WaitOne(1))
                        {
                            break;
                        }
                        --sleepCount;
                    }

                    if (listLocalLog.Count > 0)
                    {
                        foreach (LogEvent log in listLocalLog)
                        {
                            switch (log.type)
                            {
                                case LogEvent.Type.Normal:
                                    _Puts(log.time, log.threadId, log.level, log.s, log.memberName, log.sourceFilePath, log.sourceLineNumber);
                                    break;
                                // Releasing here tells the waiting sync caller that every event
                                // queued before it has been handled.
                                case LogEvent.Type.Sync:
                                    (log.obj as Semaphore).Release();
                                    break;
                            }
                        }

                        // The list is cleared so it can be handed to producers empty at the next
                        // swap.
                        listLocalLog.Clear();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Entry point for every log call: a normal call is queued for the drain thread, while a
        /// sync call waits for the queue to empty and then runs _Puts on the calling thread. Either
        /// way, dlog and HW output happen immediately on the caller.
        /// </summary>
        internal static void Puts(LogLevel level, string tag, String s, String memberName, String sourceFilePath, int sourceLineNumber, bool sync = false, object obj = null)
        {
            // The time is taken when the call is made, not when it is drained, so queued entries
            // keep the caller's timing.
            long time = FSLogger.CurrentTime() + dloginittime;
            int threadId = Thread.CurrentThread.ManagedThreadId;

            if (loggerMainReady) // 쓰레드를 생성한 후에 init() 되어지는 문제
            {
                if (!sync)
                {
                    LogEvent log = new LogEvent(time, threadId, level, s, memberName, sourceFilePath, sourceLineNumber);

                    lock (semLog)
                    {
                        listGlobalLog.Add(log);
                    }

                    try
                    {
                        semLog.Release();
                    }
                    catch (Exception e)
                    {
                        // A failed Release comes from the 50000 limit; the event is already in the
                        // list and is printed with a later batch.
                        if (dlogLogger != null)
                            dlogLogger.Print(LogLevel.ERR, tag, e.Message, memberName, sourceFilePath, sourceLineNumber, threadId, time);
                    }
                }
                else
                {
                    // Sync path, used by Exception(Exception): a Sync marker is queued, and this
                    // thread waits until the drain thread reaches it, so the report includes every
                    // earlier entry.
                    Semaphore sem = new Semaphore(0, 50);

                    lock (semLog)
                    {
                        listGlobalLog.Add(new LogEvent(LogEvent.Type.Sync, sem));
                    }

                    semLog.Release();


                    // WaitOne(100) polls logEscape, so the wait ends if Finish stops the drain
                    // thread before it reaches the marker.
                    while (!logEscape)
                    {
                        if (sem.WaitOne(100))
                        {
                            break;
                        }
                    }

                    _Puts(time, threadId, level, s, memberName, sourceFilePath, sourceLineNumber, obj);
                }


                // The per-thread tag override is read after queueing; it only changes the tag for
                // the dlog and HW lines below.
                lock (autolock)
                {
                    if (logTag.ContainsKey(threadId))
                    {
                        tag = logTag[threadId];
                    }
                }
            }

            //prefix는 write file에서 출력되지 않는 문제. => 임시로 edit file에 대한 수정 

            if (dlogLogger != null)
                dlogLogger.Print(level, tag, prefix + s, memberName, sourceFilePath, sourceLineNumber, threadId, time);

            // The HW line also carries ",<line>,NS<time>" because the HW logger receives only the
            // message text plus those fields.
            if (hwLogger != null)
                hwLogger.Print(level, tag, prefix + s + String.Format(",{0},NS{1}", sourceLineNumber, time), memberName, sourceFilePath, sourceLineNumber, threadId, time);
        }

        /// <summary>
        /// Sends one entry to the ring buffers, the angel and file loggers and the registered
        /// ILoggers, starts the exception report for EXCEPTION level, and copies the line into
        /// every watchdog call log. It runs on the drain thread, or on the caller for sync entries.
        /// </summary>
        private static void _Puts(long time, int threadId, LogLevel level, String s, String memberName, String sourceFilePath, int sourceLineNumber, object obj = null)
        {
            string tag = TAG;
            lock (autolock)
            {
                // Recorded before any sink runs, so LastTime reflects entries that were dispatched
                // even if a sink throws.
                logTime[threadId] = time;
                if (logTag.ContainsKey(threadId))
                {
                    tag = logTag[threadId];
                }
            }

            if (loggerdumpTiny != null)
                loggerdumpTiny.Puts(threadId, tag, s, memberName, sourceFilePath, sourceLineNumber, time);

            if (loggerdumpLatest != null)
                loggerdumpLatest.Puts(threadId, tag, s, memberName, sourceFilePath, sourceLineNumber, time);

            if (angelLogger != null)
                angelLogger.Print(level, tag, prefix + s, memberName, sourceFilePath, sourceLineNumber, threadId, time);

            if (fileLogger != null)
                fileLogger.Print(level, tag, prefix + s, memberName, sourceFilePath, sourceLineNumber, threadId, time);

            // The registered loggers are copied under the lock and called outside it, so a logger
            // can register or unregister from Print without deadlocking.
            List<ILogger> list = new List<ILogger>();

            lock (listLogger)
            {
                foreach (ILogger logger in listLogger)
                {
                    list.Add(logger);
                }
            }

            foreach (ILogger logger in list)
            {
                logger.Print(level, tag, prefix + s, memberName, sourceFilePath, sourceLineNumber, threadId, time);
            }

            if (level == LogLevel.EXCEPTION)
            {
                Exception(level, s, memberName, sourceFilePath, sourceLineNumber, obj);
            }

            lock (FSThreadWatchdog.listCallObject)
            {
                if (FSThreadWatchdog.listCallObject.Count > 0)
                {
                    // Lines from the thread that is writing a report, marked by the "EXP : "
                    // prefix, are left out, so a report's own progress lines don't enter the
                    // watchdog logs it is dumping.
                    if (!(threadId == FSLogger.threadId && prefix.Contains("EXP : ")))
                    {
                        string name = sourceFilePath.Split(new Char[] { '\\', '/' }).Last();
                        StringBuilder strBuf = new StringBuilder(MAX_STR_BUFFER);
                        strBuf.AppendFormat("NS{0} T{1} {2}:{3}({4}){5} {6}", time.ToString(), threadId.ToString(), name, memberName, sourceLineNumber.ToString(), level.ToString(), s);
                        foreach (FSThreadWatchdog.CallObject callobject in FSThreadWatchdog.listCallObject)
                        {
                            callobject.listLog.Add(strBuf.ToString());
                        }
                    }
                }
            }
        }
        #region wrapping func for puts

        public static void Debug(string message = "",
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Puts(LogLevel.DBG, TAG, message, memberName, sourceFilePath, sourceLineNumber);
        }
        static public void Error(string message = "",
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Puts(LogLevel.ERR, TAG, message, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// Appends the caller's current stack, not the stack stored in the exception.
        /// </summary>
        static public void Error(Exception e,
         [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Puts(LogLevel.ERR, TAG, "ERROR: " + e + "\n" + Environment.StackTrace, memberName, sourceFilePath, sourceLineNumber);
        }

        static public void Warning(string message,
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Puts(LogLevel.WRN, TAG, message, memberName, sourceFilePath, sourceLineNumber);
        }
        static public void Info(string message = "",
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Puts(LogLevel.INF, TAG, message, memberName, sourceFilePath, sourceLineNumber);
        }
        static public void CheckTime(string message,
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            Puts(LogLevel.CKT, TAG, message, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// Logs synchronously; by the time this returns, the report file has been written by _Puts
        /// on this thread, subject to the exception cap.
        /// </summary>
        static public void Exception(Exception e,
        [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0,
            object obj = null)
        {
            Puts(LogLevel.EXCEPTION, TAG, "Exception !!!: " + e, memberName, sourceFilePath, sourceLineNumber, true, obj);
        }

        /// <summary>
        /// Throws on a false condition instead of logging it; otherwise returns true.
        /// </summary>
        static public bool Assert(
            bool condition,
            string description = "",
            [CallerMemberName]string memberName = "",
            [CallerFilePath]string sourceFilePath = "",
            [CallerLineNumber]int sourceLineNumber = 0)
        {
            if (!condition)
            {
                var ex = new Exception("Assertion failed: " + description);
                throw ex;
            }

            return true;
        }

        /// <summary>
        /// write latest logs
        /// </summary>
        /// <param name="filePath">writing filepath</param>
        /// <param name="logCount">number of latest logs to write, 0 for all</param>
        public static void SaveLatestLog(string filePath, int logCount)
        {
            // FileMode.Create overwrites an existing file. When CbInit has not run, the file
            // contains nothing.
            using (Stream stream = File.Open(filePath, FileMode.Create))
            {
                StreamWriter writer = new StreamWriter(stream);
                try
                {
                    if (loggerdumpLatest != null)
                        loggerdumpLatest.History(writer, true, logCount);
                    writer.Flush();
                }
                catch (Exception e)
                {
                    Debug("Can't write logger history:" + e.Message);
                }
            }
        }
        #endregion

        #endregion

        #endregion

        #region Property

        public static String StackTrace
        {
            get
            {
                return Environment.StackTrace;
            }
        }

        #endregion // Property

        #region interface

        public interface IExceptionLog
        {
            /// <summary>
            /// Called during report writing. The handler can write to the report through writer,
            /// and any returned string is appended after that output.
            /// </summary>
            string DebugInfo(ref StreamWriter writer);
        };

        public interface ILogger
        {
            /// <summary>
            /// Called from _Puts on the drain thread, or on a sync caller's thread, for every
            /// entry; tag is already resolved, and s carries any prefix.
            /// </summary>
            void Print(LogLevel level, string tag, String s, String memberName, String sourceFilePath, int sourceLineNumber, int threadId, long time);
        };

        #endregion

    }
}
