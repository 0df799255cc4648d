/*
 * Manages one SQLite database file for a subclass that supplies the schema and the migration
 * steps. The constructor checks the path, then CheckDBValidation does one of three things: it
 * creates a missing file, rebuilds an empty one, or opens an existing one. For an existing file it
 * runs SQLite's integrity check and compares the stored user_version with Version. A failed check,
 * or a SqliteException with a corruption code, leads to RecoveryDB, which deletes the file and
 * rebuilds it through CreateDB. The connection stays in DbConnection until Dispose or the
 * finalizer releases it through DisconnectDB.
 */
using System;
using System.Text;

using System.Data;
using System.Data.Common;
using System.IO;

using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// Subclasses implement CreateTable and Migration. Both run on DbConnection from inside this
    /// base constructor, so they execute before the body of any subclass constructor.
    /// </summary>
    public abstract class DBManager : IDisposable
    {
        /// <summary>
        /// Limit on rebuilds per instance. Once recoveryCount exceeds it, RecoveryDB deletes the
        /// file and logs but no longer calls CreateDB.
        /// </summary>
        private const int MAX_RETRY_NUM = 10;

        /// <summary>
        /// Counts RecoveryDB calls over this instance's lifetime and is never reset.
        /// </summary>
        private int recoveryCount = 0;

        public SqliteConnection DbConnection { get; internal set; } = null;

        public string FileName { get; internal set; } = string.Empty;

        public int Version { get; internal set; } = 0;

        /// <summary>
        /// Throws on a null or empty path. Otherwise the file is opened, checked and possibly
        /// rebuilt or migrated before the constructor returns.
        /// </summary>
        public DBManager(string path, int version = 0)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception("invalid parameter.");
            }

            FileName = path;
            Version = version;

            NotiLogger.Info($"file name:{FileName}, version:{Version}");

            CheckDBValidation();
        }


        ~DBManager()
        {
            Dispose();
        }

        /// <summary>
        /// Opening the connection creates the file, the subclass then builds its tables, and the
        /// current Version is stamped. A freshly created file therefore never matches the migration
        /// condition.
        /// </summary>
        private void CreateDB()
        {
            NotiLogger.Info($"create db");
            // db open하면 db파일이 생긴다.
            DbConnection = new SqliteConnection($"URI=file:{FileName}");
            DbConnection.Open();
            CreateTable();
            SetUserVersion();
        }

        protected abstract void CreateTable();

        /// <summary>
        /// Does nothing when there is no connection, so the repeated calls from Dispose and the
        /// finalizer find null and return.
        /// </summary>
        private void DisconnectDB()
        {
            NotiLogger.Info($"disconnect db");

            if (DbConnection != null)
            {
                if (ConnectionState.Open == DbConnection.State)
                {
                    DbConnection.Close();
                }

                DbConnection.Dispose();
                DbConnection = null;
            }
        }

        /// <summary>
        /// The counter goes up before the check. With MAX_RETRY_NUM at 10, calls one through ten
        /// rebuild the file, and from the eleventh call on they only delete it and log.
        /// </summary>
        private void RecoveryDB()
        {
            recoveryCount++;
            NotiLogger.Error($"recovery db..{recoveryCount}");
            File.Delete(FileName);

            if (recoveryCount > MAX_RETRY_NUM)
            {
                NotiLogger.Error("failed to recovery");
            }
            else
            {
                // The old connection is closed and released before CreateDB replaces DbConnection
                // with one on the new, empty file.
                DisconnectDB();
                CreateDB();
            }
        }

        private void CheckDBValidation()
        {
            if (!File.Exists(FileName))
            {
                NotiLogger.Info("file does not exist");
                CreateDB();
            }
            else
            {
                var fileInfo = new FileInfo(FileName);
                // A zero-length file is treated as damaged and rebuilt rather than opened.
                if (fileInfo.Length == 0)
                {
                    NotiLogger.Error("file size is 0, need to recovery");
                    RecoveryDB();
                }
                else
                {
                    // db connection
                    if (DbConnection == null)
                    {
                        NotiLogger.Info($"connect db");
                        // This only constructs the connection. Opening it happens in the try
                        // below, so an open failure reaches the SqliteException handler.
                        DbConnection = new SqliteConnection($"Data Source={FileName}");
                    }
                }
            }

            // DbConnection can be null here only when recovery of an empty file gave up before
            // CreateDB, because every other branch assigns a connection.
            if (DbConnection == null)
            {
                throw new Exception("failed to connection");
            }

            try
            {
                // db open
                if (DbConnection.State != ConnectionState.Open)
                {
                    // After CreateDB the connection is already open, so this opens only the
                    // connection built for an existing file.
                    NotiLogger.Info($"open db");
                    DbConnection.Open();
                }

                // check the data validation.
                string sql = "pragma integrity_check;";
                // SQLite's integrity_check returns a single row "ok" for a sound file. Any other
                // first row is treated as corruption.
                using (var command = new SqliteCommand(sql, DbConnection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (reader.GetString(0).Equals("ok"))
                            {
                                NotiLogger.Info($"integrity checking success");
                            }
                            else
                            {
                                NotiLogger.Error("need to recovery");
                                // After recovery, DbConnection points at a fresh file whose
                                // user_version already equals Version, so the version check below
                                // finds nothing to migrate.
                                RecoveryDB();
                            }
                        }
                    }
                }

                var oldVer = GetUserVersion();
                NotiLogger.Info($"old version:{oldVer}, current version:{Version}");

                // if oldVersion is 0, it means that this file is new. so migration is not needed.
                if (oldVer == 1 && oldVer != Version)
                {
                    // Migration runs only when the stored version is exactly 1 and differs from
                    // Version. For example, with stored 1 and Version 2, user_version becomes 2
                    // and Migration runs inside the same transaction. Stored values of 0, -1 or
                    // any other number are left as they are.
                    NotiLogger.Error($"Migration is needed");

                    // The version is set and the migration runs inside one exclusive transaction,
                    // so other connections never see a half-migrated file. If Migration throws,
                    // the transaction is rolled back.
                    LockDB();
                    try
                    {
                        // Writing the new version before Migration works because a failure rolls
                        // both steps back together.
                        SetUserVersion();
                        Migration();
                        UnLockDB();
                    }
                    catch
                    {
                        // Rethrowing after the rollback sends a SqliteException into the handler
                        // below, where corruption codes trigger recovery. Any other exception
                        // leaves the constructor.
                        using (var rollback = new SqliteCommand("ROLLBACK", DbConnection))
                        {
                            rollback.ExecuteNonQuery();
                        }
                        throw;
                    }
                }
            }
            catch (SqliteException e)
            {
                // Error codes other than NotADatabase and Corrupt are only logged, and
                // construction carries on.
                NotiLogger.Error($"message:{e.Message}");
                NotiLogger.Error($"stack:{e.StackTrace}");
                NotiLogger.Error($"error code:{e.ErrorCode}");

                //if it is a corrupted db, delete this file and create again.
                //26, 11 means corrupted db file error.
                if (e.ErrorCode == SQLiteErrorCode.NotADatabase
                    || e.ErrorCode == SQLiteErrorCode.Corrupt)
                {
                    RecoveryDB();
                }
            }
        }

        public void SetUserVersion()
        {
            // Writes Version into the file header's user_version field, which persists across
            // connections.
            using (var command = new SqliteCommand($"pragma user_version = {Version}", DbConnection))
            {
                command.ExecuteNonQuery();
                NotiLogger.Info($"set user_version:{Version}");
            }
        }

        public int GetUserVersion()
        {
            using (var command = new SqliteCommand("pragma user_version", DbConnection))
            {
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return reader.GetInt32(0);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Takes SQLite's exclusive lock by opening a transaction. Each call needs a matching
        /// UnLockDB (COMMIT) or a ROLLBACK on the same connection.
        /// </summary>
        public void LockDB()
        {
            using (var command = new SqliteCommand("BEGIN EXCLUSIVE", DbConnection))
            {
                command.ExecuteNonQuery();
                NotiLogger.Info($"lock db");
            }
        }

        public void UnLockDB()
        {
            using (var command = new SqliteCommand("COMMIT", DbConnection))
            {
                command.ExecuteNonQuery();
                NotiLogger.Info($"unlock db");
            }
        }

        protected abstract void Migration();

        /// <summary>
        /// After this, DbConnection is null and the query methods above have no connection to use.
        /// </summary>
        public void Dispose()
        {
            DisconnectDB();
        }
    }
}
