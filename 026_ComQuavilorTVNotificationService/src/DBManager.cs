/*
 * Opens or creates a SQLite database file for a subclass, checks that it is usable, and keeps it
 * in a known state. The constructor runs CheckDBValidation. That method creates a missing file,
 * rebuilds an empty or corrupt one through RecoveryDB, and otherwise opens the file, verifies
 * tables, runs an integrity check and migrates from schema version 1. Whenever no connection can
 * be made, a one-second timer keeps calling CreateDB on the application's synchronization context
 * until it succeeds or its attempts run out. Subclasses supply the table creation, verification
 * and migration steps, and DbConnection is the state they all share.
 */
using System;
using System.IO;
using System.Data;
using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    public abstract class DBManager : IDisposable
    {
        /// <summary>
        /// Null whenever no usable connection exists. CreateDB, DisconnectDB and the retry timer
        /// use that null to signal failure.
        /// </summary>
        public SqliteConnection DbConnection { get; internal set; } = null;
        public string FileName { get; internal set; } = string.Empty;
        public int Version { get; internal set; } = 0;

        /// <summary>
        /// Number of timer ticks that may attempt CreateDB before the timer disposes itself.
        /// </summary>
        const int MAX_RETRYDB_COUNT = 4;
        /// <summary>
        /// RecoveryDB gives up on the call where recoveryCount passes this value, so the 11th
        /// recovery deletes the file but does not recreate it.
        /// </summary>
        const int MAX_RETRY_NUM = 10;

        System.Threading.Timer retryDBTimer = null;
        int retryDBCount = 0;
        int recoveryCount = 0;

        /// <summary>
        /// Validation runs inside this constructor, so the subclass overrides CreateTable,
        /// VerifyTable and Migration run before the derived constructor's own body.
        /// </summary>
        public DBManager(string path, int version = 0)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new Exception("invalid parameter");
            }

            FileName = path;
            Version = version;

            ComUtil.LOGI(string.Format("file name:{0}, version:{1}", FileName, Version));
            CheckDBValidation();
        }

        ~DBManager()
        {
            Dispose();
        }

        /// <summary>
        /// Opens a new connection, builds the tables and stamps user_version with Version. On a
        /// SqliteException the connection is torn down, which leaves DbConnection null so callers
        /// can tell the attempt failed.
        /// </summary>
        private void CreateDB()
        {
            ComUtil.LOGI("create db");
            try
            {
                DbConnection = new SqliteConnection("URI=file:" + FileName);
                DbConnection.Open();

                CreateTable();
                SetUserVersion();
            }
            catch (SqliteException se)
            {
                ComUtil.LOGE(se.Message);
                DisconnectDB();
                return;
            }
        }

        /// <summary>
        /// Closes only an open connection, then disposes it and clears the field, so a second call
        /// does nothing.
        /// </summary>
        private void DisconnectDB()
        {
            ComUtil.LOGI("disconnect db");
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
        /// Deletes the database file and builds a fresh one. Delete errors are only logged, so
        /// CreateDB may then reopen the file that is still there.
        /// </summary>
        private void RecoveryDB()
        {
            recoveryCount++;
            ComUtil.LOGE(string.Format("recovery db...{0}", recoveryCount));

            try
            {
                File.Delete(FileName);
            }
            catch (ArgumentException ae)
            {
                ComUtil.LOGE(ae.Message);
            }
            catch (IOException ioe)
            {
                ComUtil.LOGE(ioe.Message);
            }
            catch (System.Security.SecurityException se)
            {
                ComUtil.LOGE(se.Message);
            }
            catch (UnauthorizedAccessException uae)
            {
                ComUtil.LOGE(uae.Message);
            }
            catch (NotSupportedException nse)
            {
                ComUtil.LOGE(nse.Message);
            }

            // After too many recoveries the current connection is kept as it is and nothing is
            // recreated.
            if (recoveryCount > MAX_RETRY_NUM)
            {
                ComUtil.LOGE("failed to recovery");
                return;
            }
            DisconnectDB();
            CreateDB();
        }

        /// <summary>
        /// Runs on a thread-pool thread and hands its work to the application's synchronization
        /// context, so CreateDB and OnRetrySuccess run there rather than on the timer thread.
        /// </summary>
        void RetryDBTimerCb(object state)
        {
            NotificationServiceApp.currentContext.Post(_ =>
            {
                if (this == null)
                {
                    return;
                }

                // The counter also advances on ticks where a connection already exists. With a
                // limit of 4, the 5th tick disposes the timer, whatever happened before.
                if (++retryDBCount > MAX_RETRYDB_COUNT)
                {
                    ComUtil.LOGI("retryDBTimer dispose.");

                    retryDBTimer?.Dispose();
                    retryDBTimer = null;
                }
                else if (DbConnection == null)
                {
                    ComUtil.LOGI(string.Format("Retry DB...{0}", retryDBCount));

                    CreateDB();

                    // A retry that succeeds only runs CreateDB. It does not run VerifyTable, the
                    // integrity check or migration.
                    if (DbConnection != null)
                    {
                        OnRetrySuccess();
                    }
                }
            }, null);

        }

        /// <summary>
        /// Hook that runs after a timer retry manages to create the database. The default does
        /// nothing.
        /// </summary>
        protected virtual void OnRetrySuccess()
        {
        }

        protected abstract void CreateTable();
        protected abstract void VerifyTable();
        protected abstract void Migration();

        /// <summary>
        /// An existing non-empty file only gets its connection object built here; the connection is
        /// opened further down. A missing file goes through CreateDB, which already opens it.
        /// </summary>
        void CheckDBValidation()
        {
            if (!File.Exists(FileName))
            {
                ComUtil.LOGI("file does not exist");
                CreateDB();
            }
            else
            {
                FileInfo fi = new FileInfo(FileName);
                if (fi.Length == 0)
                {
                    ComUtil.LOGE("file size is 0, need to recovery");
                    RecoveryDB();
                }
                else
                {
                    if (DbConnection == null)
                    {
                        ComUtil.LOGI("connect db");
                        DbConnection = new SqliteConnection("Data Source=" + FileName);
                    }
                }
            }

            // Reached when CreateDB failed, or when RecoveryDB failed or gave up after nulling the
            // connection. Any earlier timer is replaced and the retry counter reset, then the
            // method stops without verifying anything.
            if (DbConnection == null)
            {
                if (retryDBTimer != null)
                {
                    retryDBTimer.Dispose();
                }

                retryDBCount = 0;
                retryDBTimer = new System.Threading.Timer(RetryDBTimerCb);
                // First tick after one second, then every second.
                retryDBTimer.Change(1000, 1000);

                ComUtil.LOGI("failed to connect DB, retry...");
                return;
            }

            try
            {
                if (DbConnection.State != ConnectionState.Open)
                {
                    ComUtil.LOGI("open db");
                    DbConnection.Open();
                }

                VerifyTable();

                // SQLite returns a single row reading "ok" when the file is sound; any other first
                // row is treated as corruption.
                string query = "pragma integrity_check;";
                using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
                {
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (reader.GetString(0).Equals("ok"))
                            {
                                ComUtil.LOGI("integrity checking success");
                            }
                            else
                            {
                                ComUtil.LOGE("need to recovery");
                                RecoveryDB();
                            }
                        }
                    }
                }

                int oldVersion = GetUserVersion();
                ComUtil.LOGI(string.Format("old version:{0}, current version:{1}", oldVersion, Version));
                // Migration runs only from stored version 1. For example, stored 1 with Version 2
                // migrates, while stored 0 or 3 with Version 2 does not.
                if (oldVersion == 1 && oldVersion != Version)
                {
                    ComUtil.LOGE("need to do migration");

                    // The exclusive transaction holds both the user_version change and the
                    // migration, so a rollback undoes the version stamp together with any partial
                    // migration.
                    LockDB();
                    try
                    {
                        SetUserVersion();
                        Migration();
                    }
                    catch
                    {
                        try
                        {
                            using (SqliteCommand rollbackCmd = new SqliteCommand("ROLLBACK", DbConnection))
                            {
                                rollbackCmd.ExecuteNonQuery();
                            }
                        }
                        catch (SqliteException re)
                        {
                            ComUtil.LOGE(re.Message);
                        }
                        // After the rollback the exception is rethrown. A SqliteException reaches
                        // the handler below; any other type leaves the constructor.
                        throw;
                    }
                    UnLockDB();
                }
            }
            catch (SqliteException se)
            {
                ComUtil.LOGE("message:" + se.Message);
                ComUtil.LOGE("stack:" + se.StackTrace);
                ComUtil.LOGE(string.Format("error code:{0}", se.ErrorCode));

                // Only "not a database" and corruption errors trigger a rebuild. Other SQLite
                // errors are logged and the connection is left as it is.
                if (se.ErrorCode == SQLiteErrorCode.NotADatabase || se.ErrorCode == SQLiteErrorCode.Corrupt)
                {
                    RecoveryDB();
                    return;
                }
            }
        }

        public void SetUserVersion()
        {
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(string.Format("pragma user_version = {0}", Version), DbConnection))
                {
                    cmd.ExecuteNonQuery();
                    ComUtil.LOGI(string.Format("set user_version:{0}", Version));
                }
            }
            catch (SqliteException se)
            {
                ComUtil.LOGE(se.Message);
            }
        }

        /// <summary>
        /// Returns -1 when the query fails or returns no row, which the migration check never
        /// treats as version 1.
        /// </summary>
        public int GetUserVersion()
        {
            try
            {
                using (SqliteCommand cmd = new SqliteCommand("pragma user_version", DbConnection))
                {
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            return reader.GetInt32(0);
                        }
                    }
                }
            }
            catch (SqliteException se)
            {
                ComUtil.LOGE(se.Message);
            }
            return -1;
        }

        /// <summary>
        /// Starts an exclusive transaction, which UnLockDB ends with COMMIT. Errors from either are
        /// only logged, so callers cannot tell whether the lock was taken.
        /// </summary>
        public void LockDB()
        {
            try
            {
                using (SqliteCommand cmd = new SqliteCommand("BEGIN EXCLUSIVE", DbConnection))
                {
                    cmd.ExecuteNonQuery();
                    ComUtil.LOGI("lock db");
                }
            }
            catch (SqliteException se)
            {
                ComUtil.LOGE(se.Message);
            }
        }
        public void UnLockDB()
        {
            try
            {
                using (SqliteCommand cmd = new SqliteCommand("COMMIT", DbConnection))
                {
                    cmd.ExecuteNonQuery();
                    ComUtil.LOGI("unlock db");
                }
            }
            catch (SqliteException se)
            {
                ComUtil.LOGE(se.Message);
            }
        }

        /// <summary>
        /// Counts sqlite_master rows of type table with the given name, passed as a bound
        /// parameter. Any SqliteException gives false.
        /// </summary>
        public bool IsExistTable(string table)
        {
            int numRow = 0;
            try
            {
                string verify_query = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name";

                using (SqliteCommand cmd = new SqliteCommand(verify_query, DbConnection))
                {
                    cmd.Parameters.AddWithValue("@name", table);
                    numRow = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (SqliteException se)
            {
                ComUtil.LOGE(se.Message);
            }

            return numRow > 0 ? true : false;
        }

        /// <summary>
        /// Stops the retry timer before disconnecting so that no tick recreates the connection
        /// afterwards. The finalizer also calls this method.
        /// </summary>
        public void Dispose()
        {
            if (retryDBTimer != null)
            {
                retryDBTimer.Dispose();
                retryDBTimer = null;
            }
            DisconnectDB();
        }
    }
}
