/*
 * Keeps the app's per-service notification settings in a local SQLite file through one shared
 * instance. Two tables are used: service_info holds one row per service with its name, icon, popup
 * name and three flags, while service_list holds only registered service ids. Every method builds
 * a command on the inherited DbConnection, binds values as parameters, and disposes the command
 * and reader before returning. Flags are written as the text of bool.ToString() and read back
 * through ServiceManager.StringToBoolean. The select * readers depend on the column order set in
 * CreateServiceInfoTable.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data.Common;
using System.Text;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    class ServiceDB : DBManager
    {
        // singleton pattern
        static ServiceDB dataManager = null;
        /// <summary>
        /// The instance is created on the first read of Instance and reused afterwards; the private
        /// constructor makes this property the only way to get an object.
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
        /// Passes the database path, a hidden file under Resource.SharedResPath, to DBManager
        /// together with the value 0.
        /// </summary>
        private ServiceDB() : base(Resource.SharedResPath + "/.notification-serviceapp.db", 0)
        {
            NotiLogger.Info("constructor");
        }

        /// <summary>
        /// Returns the text of one column of a service row, or null when no row has that id. The
        /// column name in key is spliced into the SQL text because parameters bind only values, not
        /// identifiers, so key must be an existing column such as service_onoff_option. Only the
        /// first matching row is read.
        /// </summary>
        public string GetItem(string serviceid, string key)
        {
            string query = "select " + key + " from service_info where service_id = @service_id;";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                // A null id is bound as an empty string, so it matches only a row stored with an
                // empty id, which InsertService produces for a null id.
                cmd.Parameters.AddWithValue("@service_id", serviceid ?? "");
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // GetString reads column 0 as text; a flag column comes back as the stored
                        // text, for example "True".
                        string value = reader.GetString(0);
                        NotiLogger.Info("key:" + key + ", value:" + value);
                        return value;
                    }
                }
            }
            return null;
        }

        public ServiceInfo GetService(string serviceId)
        {
            string query = "select * from service_info where service_id = @service_id;";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                cmd.Parameters.AddWithValue("@service_id", serviceId ?? "");
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // Indices follow the column order of service_info as created in
                        // CreateServiceInfoTable, from 0 service_id to 7 service_popup_name. Flag
                        // columns hold text such as "True", which StringToBoolean turns into true.
                        ServiceInfo service = new ServiceInfo
                        {
                            service_id = reader.GetString(0),
                            service_name = reader.GetString(1),
                            service_name_sid = reader.GetString(2),
                            service_icon = reader.GetString(3),
                            service_default_option = ServiceManager.StringToBoolean(reader.GetString(4)),
                            service_onoff_option = ServiceManager.StringToBoolean(reader.GetString(5)),
                            service_show_popup = ServiceManager.StringToBoolean(reader.GetString(6)),
                            service_popup_name = reader.GetString(7)
                        };
                        return service;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every service_info row, mapped as in GetService; an empty table gives an empty
        /// list.
        /// </summary>
        public List<ServiceInfo> GetServices()
        {
            string query = "select * from service_info;";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    List<ServiceInfo> serviceList = new List<ServiceInfo>();
                    while (reader.Read())
                    {
                        ServiceInfo service = new ServiceInfo
                        {
                            service_id = reader.GetString(0),
                            service_name = reader.GetString(1),
                            service_name_sid = reader.GetString(2),
                            service_icon = reader.GetString(3),
                            service_default_option = ServiceManager.StringToBoolean((reader.GetString(4))),
                            service_onoff_option = ServiceManager.StringToBoolean((reader.GetString(5))),
                            service_show_popup = ServiceManager.StringToBoolean((reader.GetString(6))),
                            service_popup_name = reader.GetString(7)
                        };

                        serviceList.Add(service);
                    }
                    return serviceList;
                }
            }
        }

        /// <summary>
        /// Overwrites every column except service_id for the row with the given id. When no row
        /// matches, the statement changes nothing and inserts nothing, so ServiceManager.AddService
        /// checks IsExistService before choosing this over InsertService.
        /// </summary>
        public void UpdateService(ServiceInfo service)
        {
            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append("update service_info set ")
            .Append("service_name = @service_name, ")
            .Append("service_name_sid = @service_name_sid, ")
            .Append("service_icon = @service_icon, ")
            .Append("service_default_option = @service_default_option, ")
            .Append("service_onoff_option = @service_onoff_option, ")
            .Append("service_show_popup = @service_show_popup, ")
            .Append("service_popup_name = @service_popup_name ")
            .Append("where ")
            .Append("service_id = @service_id;");

            using (SqliteCommand cmd = new SqliteCommand(queryBuilder.ToString(), DbConnection))
            {
                cmd.Parameters.AddWithValue("@service_name", service.service_name ?? "");
                cmd.Parameters.AddWithValue("@service_name_sid", service.service_name_sid ?? "");
                cmd.Parameters.AddWithValue("@service_icon", service.service_icon ?? "");
                // bool.ToString() stores "True" or "False"; SQLite keeps this as text in the
                // BOOLEAN column because it cannot be read as a number, and StringToBoolean
                // accepts it on the way back.
                cmd.Parameters.AddWithValue("@service_default_option", service.service_default_option.ToString());
                cmd.Parameters.AddWithValue("@service_onoff_option", service.service_onoff_option.ToString());
                cmd.Parameters.AddWithValue("@service_show_popup", service.service_show_popup.ToString());
                cmd.Parameters.AddWithValue("@service_popup_name", service.service_popup_name ?? "");
                cmd.Parameters.AddWithValue("@service_id", service.service_id ?? "");
                NotiLogger.Info("update all info:" + service.service_id);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sets one column, named by key, for one service. As in GetItem, key goes into the SQL
        /// text and value is bound as text, so a flag should be given in a form StringToBoolean
        /// reads, for example "true" from BooleanToString.
        /// </summary>
        public void UpdateItem(string serviceId, string key, string value)
        {
            string query = "update service_info set "
            + key + " = @value where service_id = @service_id;";
            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                cmd.Parameters.AddWithValue("@value", value ?? "");
                cmd.Parameters.AddWithValue("@service_id", serviceId ?? "");
                NotiLogger.Info("update info:" + value);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes only the service_info row; the matching service_list row is removed separately
        /// by DeleteServiceId.
        /// </summary>
        public void DeleteService(string serviceId)
        {
            string query = "delete from service_info where service_id = @service_id;";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                cmd.Parameters.AddWithValue("@service_id", serviceId ?? "");
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds a full service_info row. service_id is the primary key, so inserting an existing id
        /// raises a SqliteException; ServiceManager.AddService avoids this by checking
        /// IsExistService and updating instead.
        /// </summary>
        public void InsertService(ServiceInfo service)
        {
            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append("insert into service_info ")
            .Append("('service_id', ")
            .Append("'service_name', ")
            .Append("'service_name_sid', ")
            .Append("'service_icon', ")
            .Append("'service_default_option', ")
            .Append("'service_onoff_option', ")
            .Append("'service_show_popup', ")
            .Append("'service_popup_name') ")
            .Append("VALUES ")
            .Append("(@service_id, ")
            .Append("@service_name, ")
            .Append("@service_name_sid, ")
            .Append("@service_icon, ")
            .Append("@service_default_option, ")
            .Append("@service_onoff_option, ")
            .Append("@service_show_popup, ")
            .Append("@service_popup_name);");

            using (SqliteCommand cmd = new SqliteCommand(queryBuilder.ToString(), DbConnection))
            {
                cmd.Parameters.AddWithValue("@service_id", service.service_id ?? "");
                cmd.Parameters.AddWithValue("@service_name", service.service_name ?? "");
                cmd.Parameters.AddWithValue("@service_name_sid", service.service_name_sid ?? "");
                cmd.Parameters.AddWithValue("@service_icon", service.service_icon ?? "");
                cmd.Parameters.AddWithValue("@service_default_option", service.service_default_option.ToString());
                cmd.Parameters.AddWithValue("@service_onoff_option", service.service_onoff_option.ToString());
                cmd.Parameters.AddWithValue("@service_show_popup", service.service_show_popup.ToString());
                cmd.Parameters.AddWithValue("@service_popup_name", service.service_popup_name ?? "");
                NotiLogger.Info("insert service info:" + service.service_id);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// True when service_info has a row for the id; the row's columns are not read.
        /// </summary>
        public bool IsExistService(string serviceid)
        {
            string query = "select * from service_info where service_id = @service_id;";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                cmd.Parameters.AddWithValue("@service_id", serviceid ?? "");
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same check against service_list, which can differ from service_info because the two
        /// tables are written by separate calls.
        /// </summary>
        public bool IsExistServiceId(string serviceId)
        {
            string query = "select * from service_list where service_id = @service_id;";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                cmd.Parameters.AddWithValue("@service_id", serviceId ?? "");
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns all ids from service_list, or an empty list when there are none; the query asks
        /// for no order.
        /// </summary>
        public IList<string> GetServiceIdList()
        {
            string query = "select service_id from service_list";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    List<string> list = new List<string>();
                    while (reader.Read())
                    {
                        list.Add(reader.GetString(0));
                    }
                    return list;
                }
            }
        }

        public void DeleteServiceId(string serviceId)
        {
            string query = "delete from service_list where service_id = @service_id;";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                cmd.Parameters.AddWithValue("@service_id", serviceId ?? "");
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds an id to service_list; its primary key rejects a duplicate with a SqliteException,
        /// so AddService checks IsExistServiceId first.
        /// </summary>
        public void InsertServiceId(string serviceId)
        {
            string query = "insert into service_list ('service_id') VALUES (@service_id);";

            using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
            {
                cmd.Parameters.AddWithValue("@service_id", serviceId ?? "");
                NotiLogger.Info("insert into service_list:" + serviceId);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Both creates use if not exists, so calling this again leaves existing tables and rows
        /// untouched.
        /// </summary>
        protected override void CreateTable()
        {
            CreateServiceInfoTable();
            CreateServiceIdTable();
        }

        /// <summary>
        /// Rebuilds service_info in the current layout: all old rows are read into memory, then the
        /// table is dropped, recreated and refilled through InsertService. Old rows are read from
        /// columns 1 to 8, skipping column 0, so the old layout is expected to have one extra
        /// leading column that is not carried over. service_list keeps its rows.
        /// </summary>
        protected override void Migration()
        {
            IList<ServiceInfo> serviceList = new List<ServiceInfo>();
            using (SqliteCommand cmd = new SqliteCommand("select * from service_info", DbConnection))
            {
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ServiceInfo service = new ServiceInfo
                        {
                            service_id = reader.GetString(1),
                            service_name = reader.GetString(2),
                            service_name_sid = reader.GetString(3),
                            service_icon = reader.GetString(4),
                            service_default_option = ServiceManager.StringToBoolean(reader.GetString(5)),
                            service_onoff_option = ServiceManager.StringToBoolean(reader.GetString(6)),
                            service_show_popup = ServiceManager.StringToBoolean(reader.GetString(7)),
                            service_popup_name = reader.GetString(8)
                        };

                        serviceList.Add(service);
                    }
                }
            }

            //drop old table
            using (SqliteCommand cmd = new SqliteCommand("drop table service_info", DbConnection))
            {
                // The drop comes after the reader is closed and every row is copied; until the
                // reinserts finish, the in-memory list is the only copy of the data.
                cmd.ExecuteNonQuery();
                NotiLogger.Info("drop old service_info");
            }

            // Recreates service_info; the existing service_list is kept because its create uses if
            // not exists.
            CreateTable();

            foreach (ServiceInfo service in serviceList)
            {
                // Each row is written back with its flags as "True" or "False" text.
                InsertService(service);
            }
        }

        internal void CreateServiceInfoTable()
        {
            try
            {
                StringBuilder queryBuilder = new StringBuilder();
                // This column order fixes the indices used by GetService and GetServices; adding
                // or moving a column shifts them.
                queryBuilder.Append("create table if not exists service_info (")
                    .Append("service_id NVARCHAR(1024) NOT NULL UNIQUE PRIMARY KEY, ")
                    .Append("service_name NVARCHAR(1024) NULL, ")
                    .Append("service_name_sid NVARCHAR(1024) NULL, ")
                    .Append("service_icon NVARCHAR(2048) NULL, ")
                    .Append("service_default_option BOOLEAN, ")
                    .Append("service_onoff_option BOOLEAN, ")
                    .Append("service_show_popup BOOLEAN, ")
                    .Append("service_popup_name NVARCHAR(1024) NULL)");

                using (SqliteCommand cmd = new SqliteCommand(queryBuilder.ToString(), DbConnection))
                {
                    cmd.ExecuteReader();
                    NotiLogger.Info("create service_info table");
                }
            }
            catch (SqliteException e)
            {
                // Failures are only logged; the caller gets neither an exception nor a result to
                // check.
                NotiLogger.Error("Failed to create service_info table: " + e);
            }
        }

        internal void CreateServiceIdTable()
        {
            try
            {
                string query = "create table if not exists service_list (service_id NVARCHAR(1024) NOT NULL UNIQUE PRIMARY KEY)";

                using (SqliteCommand cmd = new SqliteCommand(query, DbConnection))
                {
                    cmd.ExecuteNonQuery();
                    NotiLogger.Info("create service_list table");
                }
            }
            catch (SqliteException e)
            {
                NotiLogger.Error("Failed to create service_list table: " + e);
            }
        }
    }
}
