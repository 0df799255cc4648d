// Stand-in for Mono.Data.Sqlite (not served on NuGet): the connection, command, reader and error types
// that 025 and 026 call, each handing on to Microsoft.Data.Sqlite. Mono's connection strings
// ("URI=file:<path>", "Data Source=<path>") open the same file, without a pool as Mono has none; an
// error of SQLite comes out as this SqliteException with SQLite's result code as its SQLiteErrorCode.
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    /// <summary>SQLite's primary result codes, by their number.</summary>
    public enum SQLiteErrorCode
    {
        Error = 1,
        Corrupt = 11,
        NotADatabase = 26,
    }

    public class SqliteException : DbException
    {
        internal SqliteException(Ms.SqliteException inner) : base(inner.Message, inner)
        {
            ErrorCode = (SQLiteErrorCode)(inner.SqliteErrorCode & 0xff);
        }

        public new SQLiteErrorCode ErrorCode { get; }

        /// <summary>Runs a call of Microsoft.Data.Sqlite, its SQLite errors rethrown as this type.</summary>
        internal static T Wrap<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (Ms.SqliteException e)
            {
                throw new SqliteException(e);
            }
        }
    }

    public class SqliteConnection : IDisposable
    {
        internal readonly Ms.SqliteConnection Inner;

        public SqliteConnection(string connectionString)
        {
            Inner = new Ms.SqliteConnection(ToMicrosoft(connectionString));
        }

        /// <summary>"URI=file:&lt;path&gt;" names the file as "Data Source" does; other keys are left as they are.</summary>
        private static string ToMicrosoft(string connectionString)
        {
            var parts = connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(part =>
            {
                int eq = part.IndexOf('=');
                string key = eq < 0 ? part.Trim() : part.Substring(0, eq).Trim();
                string value = eq < 0 ? "" : part.Substring(eq + 1).Trim();
                if (key.Equals("URI", StringComparison.OrdinalIgnoreCase) && value.StartsWith("file:", StringComparison.Ordinal))
                    return "Data Source=" + value.Substring("file:".Length);
                return part;
            });
            return string.Join(";", parts) + ";Pooling=False";
        }

        public ConnectionState State => Inner.State;

        public void Open() => SqliteException.Wrap(() => { Inner.Open(); return 0; });

        public void Close() => Inner.Close();

        public void Dispose() => Inner.Dispose();
    }

    public class SqliteParameterCollection
    {
        private readonly Ms.SqliteParameterCollection inner;

        internal SqliteParameterCollection(Ms.SqliteParameterCollection inner)
        {
            this.inner = inner;
        }

        /// <summary>A null value binds as SQL NULL, as in Mono.</summary>
        public void AddWithValue(string parameterName, object value) => inner.AddWithValue(parameterName, value ?? DBNull.Value);
    }

    public class SqliteCommand : IDisposable
    {
        private readonly Ms.SqliteCommand inner;

        public SqliteCommand(string commandText, SqliteConnection connection)
        {
            inner = new Ms.SqliteCommand(commandText, connection?.Inner);
            Parameters = new SqliteParameterCollection(inner.Parameters);
        }

        public SqliteParameterCollection Parameters { get; }

        public SqliteDataReader ExecuteReader() => new SqliteDataReader(SqliteException.Wrap(() => inner.ExecuteReader()));

        public int ExecuteNonQuery() => SqliteException.Wrap(() => inner.ExecuteNonQuery());

        public object ExecuteScalar() => SqliteException.Wrap(() => inner.ExecuteScalar());

        public void Dispose() => inner.Dispose();
    }

    public class SqliteDataReader : IDisposable
    {
        private readonly Ms.SqliteDataReader inner;

        internal SqliteDataReader(Ms.SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public bool Read() => SqliteException.Wrap(() => inner.Read());

        public string GetString(int i) => inner.GetString(i);

        public int GetInt32(int i) => inner.GetInt32(i);

        public object this[string name] => inner[name];

        public void Dispose() => inner.Dispose();
    }
}
