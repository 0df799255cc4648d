/*
 * Stores notification service records in a SQLite file under the shared resource path, through one
 * lazily created instance. It keeps two tables: service_info holds a full eight-column row per
 * service, and service_list holds only the ids. Ids and values are always bound as parameters.
 * Column names reach the SQL text only as fixed strings or after a check against COLUMNS. Each
 * data method logs and absorbs SqliteException and InvalidOperationException, so failures show up
 * as null, false or no change, while any other exception is rethrown. The overridden VerifyTable,
 * CreateTable and Migration hooks build or rebuild the tables for the base class.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Tizen;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    class ServiceDB : DBManager
    {
        /// <summary>
        /// Stays null until Instance is first read, so the base constructor with the database path
        /// runs only on first use.
        /// </summary>
        private static ServiceDB dataManager = null;
        /// <summary>
        /// Creates the instance on first access and returns the same object afterward; the
        /// constructor is private, so this getter is the only way to obtain one.
        /// </summary>
        public static ServiceDB Instance
        {
            get
            {
                if (dataManager == null)
                {
                    dataManager = new ServiceDB();
                }
                return dataManager;
            }
        }

        /// <summary>
        /// Whitelist of service_info column names accepted by GetItem and UpdateItem; the order
        /// also matches the create statement, which is the order select * returns and GetService
        /// reads by index 0 to 7.
        /// </summary>
        private static readonly string[] COLUMNS =
        {
            "service_id", "service_name", "service_name_sid", "service_icon",
            "service_default_option", "service_onoff_option", "service_show_popup", "service_popup_name"
        };

        /// <summary>
        /// True only for an exact, case-sensitive match, e.g. "service_icon" passes but
        /// "SERVICE_ICON" or "service_icon " is rejected.
        /// </summary>
        private static bool IsColumn(string key)
        {
            return Array.IndexOf(COLUMNS, key) >= 0;
        }

        private ServiceDB() : base(Resource.Path.SharedRes + "/.notification-serviceapp.db", 0)
        {
            ComUtil.LOGI("run construct");
        }

        /// <summary>
        /// Reads one column of one service. Returns null when the key is not a listed column, when
        /// no row has the id, or after a caught database error, so a null alone does not tell the
        /// caller which case happened.
        /// </summary>
        public string GetItem(string serviceId, string key)
        {
            if (!IsColumn(key))
            {
                ComUtil.LOGE("invalid key:" + key);
                return null;
            }

            // The key is concatenated into the statement because column names cannot be bound as
            // parameters; IsColumn above limits it to the eight known names.
            string cmd = "select " + key +
                " from service_info where service_id = @service_id;";
            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    sqlcmd.Parameters.AddWithValue("@service_id", serviceId);
                    using (SqliteDataReader result = sqlcmd.ExecuteReader())
                    {
                        // service_id is the primary key, so at most one row comes back and only
                        // the first is read.
                        if (result.Read())
                        {
                            string value = result.GetString(0);
                            ComUtil.LOGI("key:" + key + ", value:" + value);
                            return value;
                        }
                    }
                };
            }
            catch (Exception e)
            {
                // Only SqliteException and InvalidOperationException are logged and absorbed,
                // leading to the null result below; any other exception is rethrown by the bare
                // throw with its original stack. The same pattern is used by every database method
                // in this class.
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a full ServiceInfo from the row with this id, or returns null when none exists or
        /// after a caught error.
        /// </summary>
        public ServiceInfo GetService(string serviceId)
        {
            string cmd = "select * from service_info where service_id = @service_id;";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    sqlcmd.Parameters.AddWithValue("@service_id", serviceId);
                    using (SqliteDataReader result = sqlcmd.ExecuteReader())
                    {
                        if (result.Read())
                        {
                            // Reads by position, so indexes 0 to 7 depend on service_info having
                            // the column order from CreateServiceInfoTable; reordering that
                            // statement would shift every field. The three flags go through
                            // StringToBoolean, so stored "True" or "true" gives true and anything
                            // else, e.g. "False" or "1", gives false.
                            ServiceInfo service = new ServiceInfo
                            {
                                service_id = result.GetString(0),
                                service_name = result.GetString(1),
                                service_name_sid = result.GetString(2),
                                service_icon = result.GetString(3),
                                service_default_option = ServiceManager.StringToBoolean(result.GetString(4)),
                                service_onoff_option = ServiceManager.StringToBoolean(result.GetString(5)),
                                service_show_popup = ServiceManager.StringToBoolean(result.GetString(6)),
                                service_popup_name = result.GetString(7)
                            };
                            return service;
                        }
                    }
                };
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every service_info row in reader order. An empty table gives an empty list,
        /// while a caught database error gives null, so callers must handle both.
        /// </summary>
        public List<ServiceInfo> GetServices()
        {
            string cmd = "select * from service_info;";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    using (SqliteDataReader result = sqlcmd.ExecuteReader())
                    {
                        List<ServiceInfo> services = new List<ServiceInfo>();
                        while (result.Read())
                        {
                            // Same positional mapping as GetService; the two must be changed
                            // together with the table layout.
                            ServiceInfo service = new ServiceInfo
                            {
                                service_id = result.GetString(0),
                                service_name = result.GetString(1),
                                service_name_sid = result.GetString(2),
                                service_icon = result.GetString(3),
                                service_default_option = ServiceManager.StringToBoolean(result.GetString(4)),
                                service_onoff_option = ServiceManager.StringToBoolean(result.GetString(5)),
                                service_show_popup = ServiceManager.StringToBoolean(result.GetString(6)),
                                service_popup_name = result.GetString(7)
                            };
                            services.Add(service);
                        }
                        return services;
                    }
                };
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }

            // Reached only after a caught error, since the success path returns from inside the
            // using blocks.
            return null;
        }

        /// <summary>
        /// Overwrites every non-key column of the row whose service_id matches the given object. If
        /// no row has that id, the statement changes nothing and raises no error, so this never
        /// creates a row; InsertService does that.
        /// </summary>
        public void UpdateService(ServiceInfo service)
        {
            StringBuilder cmd = new StringBuilder();

            try
            {
                cmd.Append("update service_info set ")
                    .Append("service_name").Append(" = @service_name, ")
                    .Append("service_name_sid").Append(" = @service_name_sid, ")
                    .Append("service_icon").Append(" = @service_icon, ")
                    .Append("service_default_option").Append(" = @service_default_option, ")
                    .Append("service_onoff_option").Append(" = @service_onoff_option, ")
                    .Append("service_show_popup").Append(" = @service_show_popup, ")
                    .Append("service_popup_name").Append(" = @service_popup_name ")
                    .Append("where ")
                    .Append("service_id").Append(" = @service_id;");

            }
            catch (ArgumentOutOfRangeException e)
            {
                // Reached only if appending would exceed the builder's maximum capacity; the
                // update is then skipped without touching the database.
                ComUtil.LOGE(e.Message);
                return;
            }

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd.ToString(), DbConnection))
                {
                    // Null strings are written as empty strings, so a later read returns "" rather
                    // than null for these fields.
                    sqlcmd.Parameters.AddWithValue("@service_name", service.service_name ?? string.Empty);
                    sqlcmd.Parameters.AddWithValue("@service_name_sid", service.service_name_sid ?? string.Empty);
                    sqlcmd.Parameters.AddWithValue("@service_icon", service.service_icon ?? string.Empty);
                    // bool.ToString gives "True" or "False", which StringToBoolean reads back
                    // through its "Tr" prefix check, e.g. true is stored as "True" and read as
                    // true.
                    sqlcmd.Parameters.AddWithValue("@service_default_option", service.service_default_option.ToString());
                    sqlcmd.Parameters.AddWithValue("@service_onoff_option", service.service_onoff_option.ToString());
                    sqlcmd.Parameters.AddWithValue("@service_show_popup", service.service_show_popup.ToString());
                    sqlcmd.Parameters.AddWithValue("@service_popup_name", service.service_popup_name ?? string.Empty);
                    // A null id becomes the empty string, which matches only a row stored with an
                    // empty id.
                    sqlcmd.Parameters.AddWithValue("@service_id", service.service_id ?? string.Empty);
                    ComUtil.LOGI("update all info:" + service.service_id);
                    sqlcmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets one whitelisted column of one service to the given text; an unknown key is logged
        /// and ignored.
        /// </summary>
        public void UpdateItem(string serviceId, string key, string value)
        {
            if (!IsColumn(key))
            {
                ComUtil.LOGE("invalid key:" + key);
                return;
            }

            // As in GetItem, the key enters the statement text only after IsColumn accepted it.
            string cmd = "update service_info set " + key + " = @value" +
                " where service_id = @service_id;";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    // The value is stored as given, so for a flag column the caller picks the
                    // text: "true" and "True" both read back as true, while "1" or "yes" read back
                    // as false. Since service_id is in COLUMNS, the id itself can be rewritten; a
                    // value already used by another row breaks the primary key and is only logged.
                    sqlcmd.Parameters.AddWithValue("@value", value ?? string.Empty);
                    sqlcmd.Parameters.AddWithValue("@service_id", serviceId ?? string.Empty);
                    ComUtil.LOGI("update info:" + value);
                    sqlcmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the service_info row for this id; service_list is not touched, so
        /// ServiceManager.DeleteService also calls DeleteServiceId. A missing id deletes nothing
        /// and raises no error.
        /// </summary>
        public void DeleteService(string serviceId)
        {
            string cmd = "delete from service_info where service_id = @service_id;";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    sqlcmd.Parameters.AddWithValue("@service_id", serviceId ?? string.Empty);
                    sqlcmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds a new service_info row from every field of the object. An id that already exists
        /// breaks the primary key, and the resulting SqliteException is only logged, leaving the
        /// existing row as it was; AddService checks IsExistService first and updates instead.
        /// </summary>
        public void InsertService(ServiceInfo service)
        {
            StringBuilder cmd = new StringBuilder();

            try
            {
                // Column names are written in single quotes, which SQLite accepts as identifiers
                // in an insert column list; the VALUES list follows the same order one to one.
                cmd.Append("insert into service_info ('")
                    .Append("service_id").Append("', '")
                    .Append("service_name").Append("', '")
                    .Append("service_name_sid").Append("', '")
                    .Append("service_icon").Append("', '")
                    .Append("service_default_option").Append("', '")
                    .Append("service_onoff_option").Append("', '")
                    .Append("service_show_popup").Append("', '")
                    .Append("service_popup_name").Append("') ")
                    .Append("VALUES (")
                    .Append("@service_id, ")
                    .Append("@service_name, ")
                    .Append("@service_name_sid, ")
                    .Append("@service_icon, ")
                    .Append("@service_default_option, ")
                    .Append("@service_onoff_option, ")
                    .Append("@service_show_popup, ")
                    .Append("@service_popup_name);");
            }
            catch (ArgumentOutOfRangeException e)
            {
                ComUtil.LOGE(e.Message);
                return;
            }

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd.ToString(), DbConnection))
                {
                    // Nulls become empty strings and flags go through bool.ToString, the same
                    // encoding UpdateService uses, so rows from both paths are read back alike by
                    // GetService.
                    sqlcmd.Parameters.AddWithValue("@service_id", service.service_id ?? string.Empty);
                    sqlcmd.Parameters.AddWithValue("@service_name", service.service_name ?? string.Empty);
                    sqlcmd.Parameters.AddWithValue("@service_name_sid", service.service_name_sid ?? string.Empty);
                    sqlcmd.Parameters.AddWithValue("@service_icon", service.service_icon ?? string.Empty);
                    sqlcmd.Parameters.AddWithValue("@service_default_option", service.service_default_option.ToString());
                    sqlcmd.Parameters.AddWithValue("@service_onoff_option", service.service_onoff_option.ToString());
                    sqlcmd.Parameters.AddWithValue("@service_show_popup", service.service_show_popup.ToString());
                    sqlcmd.Parameters.AddWithValue("@service_popup_name", service.service_popup_name ?? string.Empty);
                    ComUtil.LOGI("insert service info:" + service.service_id);
                    sqlcmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// True when service_info has a row with this id. A null id is looked up as the empty
        /// string, and a caught error reports false, the same as not found.
        /// </summary>
        public bool IsExistService(string serviceId)
        {
            string cmd = "select * from service_info where service_id = @service_id;";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    sqlcmd.Parameters.AddWithValue("@service_id", serviceId ?? string.Empty);
                    using (SqliteDataReader result = sqlcmd.ExecuteReader())
                    {
                        if (result.Read())
                        {
                            return true;
                        }
                    }
                };
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }

            return false;
        }

        /// <summary>
        /// Same check as IsExistService but against service_list, the id-only table; the two tables
        /// are written separately, so an id can be in one and not the other.
        /// </summary>
        public bool IsExistServiceId(string serviceId)
        {
            string cmd = "select * from service_list where service_id = @service_id;";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    sqlcmd.Parameters.AddWithValue("@service_id", serviceId ?? string.Empty);
                    using (SqliteDataReader result = sqlcmd.ExecuteReader())
                    {
                        if (result.Read())
                        {
                            return true;
                        }
                    }
                };
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns every id in service_list, an empty list for an empty table, or null after a
        /// caught error.
        /// </summary>
        public IList<string> GetServiceIdList()
        {
            string cmd = "select service_id from service_list";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    using (SqliteDataReader result = sqlcmd.ExecuteReader())
                    {
                        List<string> serviceIds = new List<string>();
                        while (result.Read())
                        {
                            serviceIds.Add(result.GetString(0));
                        }
                        return serviceIds;
                    }
                };
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the id from service_list only; the matching service_info row, if any, stays.
        /// </summary>
        public void DeleteServiceId(string serviceId)
        {
            string cmd = "delete from service_list where service_id = @service_id;";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    sqlcmd.Parameters.AddWithValue("@service_id", serviceId ?? string.Empty);
                    sqlcmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds one id to service_list. The column is the primary key, so inserting an id twice
        /// fails with a SqliteException that is logged and absorbed; ServiceManager checks
        /// IsExistServiceId before calling this.
        /// </summary>
        public void InsertServiceId(string serviceId)
        {
            string cmd = "insert into service_list ('service_id') VALUES (@service_id);";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    sqlcmd.Parameters.AddWithValue("@service_id", serviceId ?? string.Empty);
                    ComUtil.LOGI("insert into service_list:" + serviceId);
                    sqlcmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks each table separately and recreates only the one that is missing, so a file that
        /// lost one table gets just that table rebuilt while data in the other is kept.
        /// </summary>
        protected override void VerifyTable()
        {
            if (!IsExistTable("service_info"))
            {
                ComUtil.LOGE("recovery table: service_info");
                CreateServiceInfoTable();
            }

            if (!IsExistTable("service_list"))
            {
                ComUtil.LOGE("recovery table: service_list");
                CreateServiceIdTable();
            }
        }

        /// <summary>
        /// Both statements use if not exists, so tables that are already present are left alone;
        /// Migration can therefore call this after dropping only service_info without disturbing
        /// service_list.
        /// </summary>
        protected override void CreateTable()
        {
            CreateServiceInfoTable();
            CreateServiceIdTable();
        }

        /// <summary>
        /// Rebuilds service_info in the current layout while keeping its data: all rows are read
        /// into memory first, then the table is dropped, recreated through CreateTable and refilled
        /// through InsertService. Reading has to finish before the drop, because the drop discards
        /// the rows.
        /// </summary>
        protected override void Migration()
        {
            IList<ServiceInfo> FormerData = new List<ServiceInfo>();
            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand("select * from service_info", DbConnection))
                {
                    using (SqliteDataReader result = sqlcmd.ExecuteReader())
                    {
                        while (result.Read())
                        {
                            // Reads indexes 1 to 8, one position later than GetService, so the
                            // former table is taken to have an extra leading column before
                            // service_id that is not carried over.
                            ServiceInfo service = new ServiceInfo
                            {
                                service_id = result.GetString(1),
                                service_name = result.GetString(2),
                                service_name_sid = result.GetString(3),
                                service_icon = result.GetString(4),
                                service_default_option = ServiceManager.StringToBoolean(result.GetString(5)),
                                service_onoff_option = ServiceManager.StringToBoolean(result.GetString(6)),
                                service_show_popup = ServiceManager.StringToBoolean(result.GetString(7)),
                                service_popup_name = result.GetString(8)
                            };
                            FormerData.Add(service);
                        }
                    }
                };

                // Runs only after the reader's using block has closed it, and only if every row
                // was read without error, because an exception skips the rest of this try block.
                using (SqliteCommand sqlcmd = new SqliteCommand("drop table service_info", DbConnection))
                {
                    sqlcmd.ExecuteNonQuery();
                    ComUtil.LOGI("drop old service_info");
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE(e.Message);
                }
                else
                {
                    throw;
                }
            }

            // Runs even after a caught error; if the old table was not dropped, create table if
            // not exists leaves it as it is.
            CreateTable();

            // Rows collected before any failure are reinserted one by one; InsertService logs and
            // skips any row that fails, such as one with a duplicate id.
            foreach (var v in FormerData)
            {
                InsertService(v);
            }
        }

        /// <summary>
        /// Defines the service_info layout. Its column order is what select * returns, so it must
        /// stay in line with COLUMNS and the index reads in GetService and GetServices. service_id
        /// is the primary key, and the flag columns are declared BOOLEAN although the code writes
        /// them as text such as "True".
        /// </summary>
        private void CreateServiceInfoTable()
        {
            StringBuilder cmd = new StringBuilder();

            try
            {
                cmd.Append("create table if not exists service_info (")
                    .Append("service_id").Append(" NVARCHAR(1024) NOT NULL UNIQUE PRIMARY KEY, ")
                    .Append("service_name").Append(" NVARCHAR(1024) NULL, ")
                    .Append("service_name_sid").Append(" NVARCHAR(1024) NULL, ")
                    .Append("service_icon").Append(" NVARCHAR(2048) NULL, ")
                    .Append("service_default_option").Append(" BOOLEAN, ")
                    .Append("service_onoff_option").Append(" BOOLEAN, ")
                    .Append("service_show_popup").Append(" BOOLEAN, ")
                    .Append("service_popup_name").Append(" NVARCHAR(1024) NULL)");
            }
            catch (ArgumentOutOfRangeException e)
            {
                ComUtil.LOGE(e.Message);
                return;
            }

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd.ToString(), DbConnection))
                {
                    sqlcmd.ExecuteReader();
                    ComUtil.LOGI("create service_info table");
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
               	    ComUtil.LOGE("failed to create service_info table:" + e);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates the id-only service_list table with service_id as its primary key, so each id
        /// appears at most once.
        /// </summary>
        private void CreateServiceIdTable()
        {
            string cmd = "create table if not exists service_list (service_id NVARCHAR(1024) NOT NULL UNIQUE PRIMARY KEY)";

            try
            {
                using (SqliteCommand sqlcmd = new SqliteCommand(cmd, DbConnection))
                {
                    sqlcmd.ExecuteNonQuery();
                    ComUtil.LOGI("create service_list table");
                }
            }
            catch (Exception e)
            {
                if (e is SqliteException || e is System.InvalidOperationException)
                {
                    ComUtil.LOGE("failed to create service_list table:" + e);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Called by the base class after a successful retry; runs the controller's
        /// disclaimer-based registration and then its service verification.
        /// </summary>
        protected override void OnRetrySuccess()
        {
            ServiceController.RegisterServiceByDisclaimerAgree();
            ServiceController.VerifyService();
        }
    }
}
