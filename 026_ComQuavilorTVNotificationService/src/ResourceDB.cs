/*
 * Keeps a per-tag icon and thumbnail record in the resource_list table of a SQLite file under the
 * app's shared resource path, through a single lazily created instance. Every query runs as its
 * own SqliteCommand on the DbConnection inherited from DBManager, and tag, icon and thumbnail
 * values go in as bound parameters, with null sent as an empty string. Each method logs
 * SqliteException and InvalidOperationException and carries on with its default result, while any
 * other exception is rethrown to the caller. VerifyTable, CreateTable and Migration are overrides
 * that DBManager's own code drives, so the table is made here rather than by the query methods.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    ///     Resource Database Manager class
    /// </summary>
    class ResourceDB : DBManager
    {
        /// <summary>
        /// Holds the one shared instance; stays null until Instance is first read.
        /// </summary>
        private static ResourceDB ServiceDBManager = null;

        /// <summary>
        ///     ResourceDB's Instance
        /// </summary>
        public static ResourceDB Instance
        {
            get
            {
                // Built on first access only; every later read returns the same object, so the
                // database file is opened by one DBManager.
                if (ServiceDBManager == null)
                {
                    ServiceDBManager = new ResourceDB();
                }
                return ServiceDBManager;
            }
        }

        /// <summary>
        ///     ResourceDB Constructor
        /// </summary>
        private ResourceDB() : base(Resource.Path.SharedRes + "/.resource-list.db", 0) //base constructor call
        {
            ComUtil.LOGI("run constructor");
        }

        /// <summary>
        /// get all item tag list stored in db
        /// </summary>
        public IList<string> GetResourceList()
        {
            // Reads every row but keeps only the tag column.
            string queryString = "select * from resource_list;";

            try
            {
                using (var sqlComm = new SqliteCommand(queryString, DbConnection))
                {
                    using (var dataReader = sqlComm.ExecuteReader())
                    {
                        List<string> tagList = new List<string>();

                        while (dataReader.Read())
                        {
                            tagList.Add(dataReader["tag"].ToString());
                        }
                        // An empty table gives an empty list, which callers can tell apart from
                        // the null returned after a logged database error.
                        return tagList;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Only database and connection-state errors are swallowed; anything else escapes
                // to the caller.
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }
            return null;
        }

        /// <summary>
        /// get item resources from db
        /// </summary>
        /// <param name="tag">item id</param>
        /// <param name="icon">item icon info</param>
        /// <param name="thumbnail">item thumbnail info</param>
        public void GetResource(string tag, out string icon, out string thumbnail)
        {
            // Both outputs start as null, so a missing tag or a logged error leaves them null.
            icon = null;
            thumbnail = null;

            string queryString = "select * from resource_list where tag = @tag;";

            try
            {
                using (var sqlComm = new SqliteCommand(queryString, DbConnection))
                {
                    // A null tag is bound as an empty string, so it matches only a row whose tag
                    // is literally empty.
                    sqlComm.Parameters.AddWithValue("@tag", tag ?? string.Empty);
                    using (var dataReader = sqlComm.ExecuteReader())
                    {
                        // tag is the primary key, so this loop sees at most one row; if more were
                        // returned, the last one would win.
                        while (dataReader.Read() == true)
                        {
                            icon = dataReader["icon"].ToString();
                            thumbnail = dataReader["thumbnail"].ToString();
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// check if item info is existed in db
        /// </summary>
        /// <param name="tag">item id</param>
        /// <return>existed info</return>
        public bool IsExistResource(string tag)
        {
            // Same lookup as GetResource, used only to test whether a row exists.
            string queryString = "select * from resource_list where tag = @tag;";

            try
            {
                using (var sqlComm = new SqliteCommand(queryString, DbConnection))
                {
                    sqlComm.Parameters.AddWithValue("@tag", tag ?? string.Empty);
                    using (var dataReader = sqlComm.ExecuteReader())
                    {
                        while (dataReader.Read() == true)
                        {
                            // Returns on the first row, without reading the rest.
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }

            // Reached when no row matched or a database error was logged, so false does not prove
            // the row is absent.
            return false;
        }

        /// <summary>
        /// update item resources in db
        /// </summary>
        /// <param name="tag">item id</param>
        /// <param name="icon">item icon info</param>
        /// <param name="thumbnail">item thumbnail info</param>
        public void UpdateResource(string tag, string icon, string thumbnail)
        {
            // Changes only an existing row: an unknown tag updates zero rows and raises no error,
            // so callers must insert first.
            string queryString = "update resource_list set icon = @icon, thumbnail = @thumbnail where tag = @tag;";

            try
            {
                using (var sqlComm = new SqliteCommand(queryString, DbConnection))
                {
                    // Null icon or thumbnail are stored as empty strings, and GetResource will
                    // later return "" rather than null for them.
                    sqlComm.Parameters.AddWithValue("@icon", icon ?? string.Empty);
                    sqlComm.Parameters.AddWithValue("@thumbnail", thumbnail ?? string.Empty);
                    sqlComm.Parameters.AddWithValue("@tag", tag ?? string.Empty);
                    ComUtil.LOGI("update item:" + tag);
                    sqlComm.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// delete item resource from db
        /// </summary>
        /// <param name="tag">item id</param>
        public void DeleteResource(string tag)
        {
            // Deleting an unknown tag affects zero rows and is not reported.
            string queryString = "delete from resource_list where tag = @tag;";

            try
            {
                using (var sqlComm = new SqliteCommand(queryString, DbConnection))
                {
                    sqlComm.Parameters.AddWithValue("@tag", tag ?? string.Empty);
                    ComUtil.LOGI("delete item:" + tag);
                    sqlComm.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// insert item resource to db
        /// </summary>
        /// <param name="tag">item id</param>
        /// <param name="icon">item icon info</param>
        /// <param name="thumbnail">item thumbnail info</param>
        public void InsertResource(string tag, string icon, string thumbnail)
        {
            // A tag that already exists breaks the UNIQUE PRIMARY KEY; that SqliteException is
            // logged here and the old row is kept, so callers replacing data should use
            // UpdateResource.
            string queryString = "insert into resource_list ('tag', 'icon', 'thumbnail') VALUES (@tag, @icon, @thumbnail);";

            try
            {
                using (var sqlComm = new SqliteCommand(queryString, DbConnection))
                {
                    sqlComm.Parameters.AddWithValue("@tag", tag ?? string.Empty);
                    sqlComm.Parameters.AddWithValue("@icon", icon ?? string.Empty);
                    sqlComm.Parameters.AddWithValue("@thumbnail", thumbnail ?? string.Empty);
                    ComUtil.LOGI("insert item:" + tag);
                    sqlComm.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Verify table for db
        /// </summary>
        protected override void VerifyTable()
        {
            // if no table find, create table
            if (IsExistTable("resource_list") == false)
            {
                // Logged as an error because a missing table at this point means the file lost or
                // never had its schema.
                ComUtil.LOGE("recovery table: resource_list");
                CreateTable();
            }
        }

        /// <summary>
        /// Create resource table in db
        /// </summary>
        protected override void CreateTable()
        {
            // "if not exists" turns a repeat call into a no-op. tag allows 2048 characters, while
            // icon and thumbnail allow 1024 each and may be NULL.
            string queryString = "create table if not exists resource_list " +
                                        "(tag NVARCHAR(2048) NOT NULL UNIQUE PRIMARY KEY, icon NVARCHAR(1024) NULL, thumbnail NVARCHAR(1024) NULL)";

            try
            {
                using (var sqlComm = new SqliteCommand(queryString, DbConnection))
                {
                    // The DDL runs through ExecuteReader; no rows are read from it.
                    sqlComm.ExecuteReader();
                    ComUtil.LOGI("create resource_list table");
                }
            }
            catch (System.Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Schema version changes are handled nowhere else in this class, so a changed table layout
        /// would need code here.
        /// </summary>
        protected override void Migration()
        {
            // Currently we dont need migration code
            ComUtil.LOGI("no migration needed");
        }
    }
}
