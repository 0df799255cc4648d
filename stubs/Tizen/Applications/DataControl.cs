// Stand-in for Tizen.Applications.DataControl's provider side: a Provider that runs serves the map
// requests of other apps (consumers) under its data id. A consumer's request comes from standard input:
//   datacontrol <data id> get <key> | add <key> <value> | remove <key> <value> | set <key> <old> <new>
// As the platform does, a request for a data id that no provider of the running app serves yet first
// launches the app with the data control launch request (__OSP_LAUNCH_TYPE__=datacontrol,
// __OSP_DATACONTROL_DATA__=<data id>). Each answer and each data change is printed as one line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications.DataControl
{
    public enum ResultType
    {
        Success = 0,
        OutOfMemory = -12,
        IoError = -5,
        InvalidParameter = -22,
        PermissionDenied = -13,
        MaxExceed = -1073741823,
    }

    public enum ChangeType
    {
        Update,
        Insert,
        Delete,
        MapSet,
        MapAdd,
        MapRemove,
    }

    public class MapGetResult
    {
        public MapGetResult(string[] valueList, bool result)
        {
            ValueList = valueList;
            Result = result;
        }

        public string[] ValueList { get; }
        public bool Result { get; }
    }

    public class MapAddResult
    {
        public MapAddResult(bool result)
        {
            Result = result;
        }

        public bool Result { get; }
    }

    public class MapRemoveResult
    {
        public MapRemoveResult(bool result)
        {
            Result = result;
        }

        public bool Result { get; }
    }

    public class MapSetResult
    {
        public MapSetResult(bool result)
        {
            Result = result;
        }

        public bool Result { get; }
    }

    public class BulkData
    {
        private readonly List<Bundle> items = new List<Bundle>();

        public int GetCount() => items.Count;

        public Bundle GetData(int index) => items[index];
    }

    public class BulkResultData
    {
        private readonly List<(Bundle data, int result)> items = new List<(Bundle, int)>();

        public void Add(Bundle data, int result) => items.Add((data, result));
    }

    public class MapBulkAddResult
    {
        public MapBulkAddResult(BulkResultData bulkResultData, bool result)
        {
            BulkResultData = bulkResultData;
            Result = result;
        }

        public BulkResultData BulkResultData { get; }
        public bool Result { get; }
    }

    public class DataChangeListenResult
    {
        public DataChangeListenResult(ResultType result)
        {
            Result = result;
        }

        public ResultType Result { get; }
    }

    /// <summary>The SQL-type requests; this platform's consumers send map requests only.</summary>
    public class SelectResult
    {
    }

    /// <summary>
    /// These result types have no members here, unlike the platform's, which carry a cursor, a row
    /// id or a success flag; OnSelect, OnInsert, OnUpdate and OnDelete are never called by this
    /// stub's request handling.
    /// </summary>
    public class InsertResult
    {
    }

    public class UpdateResult
    {
    }

    public class DeleteResult
    {
    }

    public abstract class Provider : IDisposable
    {
        private static readonly Dictionary<string, Provider> running = new Dictionary<string, Provider>();

        [global::System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start()
        {
            AppHost.AddCommand("datacontrol", Request);
        }

        public Provider(string dataID)
        {
            DataID = dataID;
        }

        public string DataID { get; }

        /// <summary>Starts serving the data id's requests.</summary>
        public void Run()
        {
            lock (running)
                running[DataID] = this;
        }

        public void Stop()
        {
            lock (running)
            {
                if (running.TryGetValue(DataID, out var p) && p == this)
                    running.Remove(DataID);
            }
        }

        public void SendDataChange(ChangeType type, Bundle changedData)
        {
            if (changedData == null)
                throw new ArgumentException("Invalid parameter: changedData is null");
            Console.WriteLine("datacontrol change: " + DataID + " " + type + string.Concat(changedData.Keys.Select(k => " " + k + "=" + changedData.GetItem(k))));
        }

        protected abstract SelectResult OnSelect(string query, string where, string[] columList, int columnCount, string order, int pageNum, int countPerPage);
        protected abstract InsertResult OnInsert(string query, Bundle insertData);
        protected abstract UpdateResult OnUpdate(string query, string where, Bundle updateData);
        protected abstract DeleteResult OnDelete(string query, string where);

        protected virtual MapGetResult OnMapGet(string key) => new MapGetResult(null, false);
        protected virtual MapAddResult OnMapAdd(string key, string value) => new MapAddResult(false);
        protected virtual MapRemoveResult OnMapRemove(string key, string value) => new MapRemoveResult(false);
        protected virtual MapSetResult OnMapSet(string key, string oldValue, string newValue) => new MapSetResult(false);
        /// <summary>
        /// Bulk add and data change listen requests never reach a provider in this stub, since a
        /// request line is read only as get, add, remove or set.
        /// </summary>
        protected virtual MapBulkAddResult OnMapBulkAdd(BulkData bulkAddData) => new MapBulkAddResult(null, false);
        protected virtual DataChangeListenResult OnDataChangeListenRequest(string requestAppID) => new DataChangeListenResult(ResultType.Success);

        public void Dispose()
        {
            Stop();
        }

        private static Provider Find(string dataId)
        {
            lock (running)
                return running.TryGetValue(dataId, out var p) ? p : null;
        }

        /// <summary>A consumer's map request, answered on one line: "datacontrol &lt;id&gt; &lt;request&gt;: result=... values=[...]".</summary>
        private static void Request(string[] words)
        {
            if (words.Length < 3)
            {
                Log.Error("APPHOST", "usage: datacontrol <data id> get|add|remove|set <key> [<value> ...]");
                return;
            }
            string dataId = words[0], request = words[1], key = words[2];
            string value = words.Length > 3 ? words[3] : null, newValue = words.Length > 4 ? words[4] : null;
            var provider = Find(dataId);
            // The launch finds a provider only if the app's ReceiveAppControl handling builds and
            // runs one under this data id; otherwise the second lookup also gives null and the
            // answer is "no provider".
            if (provider == null && Application.Current is CoreApplication app)
            {
                var launch = new AppControl { Operation = AppControlOperations.Default };
                launch.ExtraData.Add("__OSP_LAUNCH_TYPE__", "datacontrol");
                launch.ExtraData.Add("__OSP_DATACONTROL_DATA__", dataId);
                app.ReceiveAppControl(launch, "datacontrol-consumer");
                provider = Find(dataId);
            }
            string answer;
            if (provider == null)
                answer = "no provider";
            else if (request == "get")
            {
                var r = provider.OnMapGet(key);
                var list = r?.ValueList ?? new string[0];
                answer = "result=" + r?.Result + " values=[" + string.Join(", ", Enumerable.Range(0, list.Length / 2).Select(i => list[2 * i] + "=" + list[2 * i + 1])) + "]";
            }
            else if (request == "add")
                answer = "result=" + provider.OnMapAdd(key, value)?.Result;
            else if (request == "remove")
                answer = "result=" + provider.OnMapRemove(key, value)?.Result;
            else if (request == "set")
                answer = "result=" + provider.OnMapSet(key, value, newValue)?.Result;
            else
                answer = "unknown request";
            Console.WriteLine("datacontrol " + string.Join(" ", words) + ": " + answer);
        }
    }
}
