// Replacement of the delivery web service, written from the delivery program's calls: its data,
// one in-memory DataSet filled once from the host's data file, and the helpers its web methods
// share to read rows out of it into the typed datasets and to write rows back.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using ServiceHost.DeliveryData;

namespace ServiceHost.Delivery
{
    /// <summary>
    /// The delivery service's data. Each table has the columns of the typed dataset it feeds
    /// (same table name) plus the columns the service keeps beside them; tables of its own are
    /// DeliveryTaxCodeLoad, DeliverySetting and DeliveryRemoteDeviceLoad. Callers hold
    /// <see cref="Sync"/> while they read or write <see cref="Data"/>.
    /// </summary>
    internal static class DeliveryStore
    {
        // Order route status (ROUTE_STATUS_ID) as the program uses it.
        internal const int NotRouted = 0;
        internal const int Routed = 1;
        internal const int OnTruck = 2;
        internal const int Rescheduled = 3;

        // Delivery status type (DELIVERY_STATUS_TYP_ID) of the note codes.
        internal const int NotDelivered = 1;
        internal const int Delivered = 2;

        // Zone delivery type of pool zones, zone creation type of zones drawn on the map.
        internal const int PoolDeliveryType = 5;
        internal const int MapZoneType = 2;

        // Upload status of a route that the driver completed on the phone.
        internal const int CompletedByPhone = 5;

        internal static readonly object Sync = new object();

        private static DataSet _data;

        /// <summary>
        /// The data, read from the host's data file on first use.
        /// </summary>
        internal static DataSet Data
        {
            get
            {
                if (_data == null)
                {
                    DataSet data = CreateSchema();
                    ServiceData.Fill(data);
                    data.AcceptChanges();
                    DeriveAll(data);
                    _data = data;
                }
                return _data;
            }
        }

        internal static DataTable Table(string name)
        {
            return Data.Tables[name];
        }

        #region Schema

        private static DataSet CreateSchema()
        {
            DataSet ds = new DataSet("ServiceData");
            AddTable(ds, new StoreDetailsDataset().Tables[0], "ID", "ID:int", "MAIN_STORE_IND:int");
            AddTable(ds, new PriorityDataSet().Tables[0], "ID", "DELIVERY_PRIORITY_CODE", "PRIORITY:short", "HIGH_PRIORITY_IND:int");
            AddTable(ds, new ZoneTypeDataset().Tables[0], "ID");
            AddTable(ds, new ZoneDataset().Tables[0], null);
            AddTable(ds, new OrderDataset().Tables[0], null,
                "DELIVERY_DATE:date", "ROUTE_ID:int", "DELIVERY_STATUS_TYP_ID:int", "NOTE_CODE_ID:int", "COMMENT",
                "DATE_DELIVERED:date", "CUSTOMER_NAME", "CUSTOMER_PHONE_NUMBER");
            AddTable(ds, new ItemDataset().Tables[0], null);
            AddTable(ds, new RouteDataset().Tables[0], null,
                "DRIVER_ID:int", "TRUCK_ID:int", "START_MILEAGE:int", "FINISH_MILEAGE:int", "TRUCK_MILAGE:int",
                "TRUCK_RETURN_DATETIME:date", "NOTE_CODE_ID:int", "UPLOAD_STATUS_ID:int", "GPX_FILE");
            AddTable(ds, new RouteStopDataset().Tables[0], null);
            AddTable(ds, new GPSDataset().Tables[0], "ID", "LATITUDE", "LONGITUDE");
            AddTable(ds, new NoteCodeDataset().Tables[0], "NOTE_CODE_ID");
            AddTable(ds, new DriverEmpDataset().Tables[0], null);
            AddTable(ds, new TruckDataset().Tables[0], "ID");
            AddTable(ds, NewTable("DeliveryTaxCodeLoad", "ID:int", "DESCRIPTION"), "ID");
            AddTable(ds, NewTable("DeliverySetting", "NAME", "VALUE"), "NAME");
            AddTable(ds, NewTable("DeliveryRemoteDeviceLoad", "ID:int", "NAME"), "ID");
            return ds;
        }

        /// <summary>
        /// Adds a plain table shaped like <paramref name="shape"/> (its columns, all allowing
        /// null, and its primary key unless <paramref name="key"/> names one) with the extra
        /// columns "NAME" or "NAME:type" that the shape lacks.
        /// </summary>
        private static void AddTable(DataSet ds, DataTable shape, string key, params string[] extra)
        {
            DataTable table = NewTable(shape.TableName, extra);
            foreach (DataColumn column in shape.Columns)
            {
                if (!table.Columns.Contains(column.ColumnName))
                {
                    table.Columns.Add(column.ColumnName, column.DataType);
                }
            }
            string[] keyColumns = key != null ? new[] { key } : shape.PrimaryKey.Select(c => c.ColumnName).ToArray();
            table.PrimaryKey = keyColumns.Select(c => table.Columns[c]).ToArray();
            ds.Tables.Add(table);
        }

        private static DataTable NewTable(string name, params string[] columns)
        {
            DataTable table = new DataTable(name);
            foreach (string spec in columns)
            {
                string[] parts = spec.Split(':');
                Type type = typeof(string);
                if (parts.Length > 1)
                {
                    switch (parts[1])
                    {
                        case "int": type = typeof(int); break;
                        case "short": type = typeof(short); break;
                        case "date": type = typeof(DateTime); break;
                    }
                }
                table.Columns.Add(parts[0], type);
            }
            return table;
        }

        #endregion

        #region Derived columns

        /// <summary>
        /// Recomputes the columns that repeat other rows' data: a zone's name-and-code, type
        /// description and use; an order's zone, priority and route status text.
        /// </summary>
        internal static void DeriveAll(DataSet data)
        {
            DataTable orders = data.Tables["DeliveryOrderLoad"];
            DataTable zones = data.Tables["DeliveryZoneLoad"];
            foreach (DataRow zone in zones.Rows)
            {
                zone["ZONENAMECODE"] = NameAndCode(Text(zone, "DELIVERY_ZONE_NAME"), Text(zone, "CODE"));
                DataRow type = data.Tables["DeliveryZoneTypeLoad"].Rows.Find(zone["ZONE_TYP_ID"]);
                zone["ZONE_TYP_DESCRIPTION"] = type != null ? type["DESCRIPTION"] : DBNull.Value;
                zone["ZONE_USED_IND"] = orders.Select("DELIVERY_ZONE_ID = " + zone["DELIVERY_ZONE_ID"]).Length > 0 ? 1 : 0;
            }

            foreach (DataRow order in orders.Rows)
            {
                if (order.IsNull("DELIVERED_IND")) order["DELIVERED_IND"] = 0;
                if (order.IsNull("DESIGNER_ID")) order["DESIGNER_ID"] = -1;
                if (order.IsNull("ROUTE_STATUS_ID")) order["ROUTE_STATUS_ID"] = NotRouted;

                DataRow zone = order.IsNull("DELIVERY_ZONE_ID") ? null : zones.Rows.Find(order["DELIVERY_ZONE_ID"]);
                order["ZONE_ID"] = order["DELIVERY_ZONE_ID"];
                order["DELIVERY_ZONE_NAME"] = zone != null ? zone["DELIVERY_ZONE_NAME"] : DBNull.Value;
                order["ZONE_CODE"] = zone != null ? zone["CODE"] : DBNull.Value;
                order["ZONENAMECODE"] = zone != null ? zone["ZONENAMECODE"] : DBNull.Value;
                order["POOL_ZONE_IND"] = zone != null && Int(zone, "DELIVERY_TYP_ID") == PoolDeliveryType ? 1 : 0;

                DataRow priority = order.IsNull("DELIVERY_PRIORITY_CODE_ID") ? null
                    : data.Tables["DELIVERY_PRIORITY_CODE"].Rows.Find(order["DELIVERY_PRIORITY_CODE_ID"]);
                order["PRIORITY"] = priority != null ? priority["PRIORITY"] : DBNull.Value;
                order["EXTENDED_PRIORITY"] = priority != null ? priority["PRINT_DESCRIPTION"] : DBNull.Value;
                order["PRIORITY_CODE"] = priority != null && Int(priority, "HIGH_PRIORITY_IND") == 1
                    ? priority["DELIVERY_PRIORITY_CODE"] : DBNull.Value;

                order["ROUTE_STATUS_DESCRIPTION"] = RouteStatusText(Int(order, "ROUTE_STATUS_ID"));
            }
            data.AcceptChanges();
        }

        internal static string NameAndCode(string name, string code)
        {
            return code.Trim().Length == 0 ? name : name + " (" + code.Trim() + ")";
        }

        private static string RouteStatusText(int status)
        {
            switch (status)
            {
                case Routed: return "ROUTED";
                case OnTruck: return "ON TRUCK";
                case Rescheduled: return "RESCHEDULED";
                default: return "NOT ROUTED";
            }
        }

        #endregion

        #region Reading rows

        /// <summary>
        /// The rows of a table of the data that pass the test, in key order.
        /// </summary>
        internal static List<DataRow> Rows(string table, Func<DataRow, bool> test)
        {
            return Table(table).Rows.Cast<DataRow>().Where(test).ToList();
        }

        /// <summary>
        /// A typed dataset of the rows, each row built by <see cref="CopyInto"/> from its source
        /// rows (first source with a value wins), then completed by <paramref name="finish"/>.
        /// </summary>
        internal static T Load<T>(IEnumerable<DataRow[]> rows, Action<DataRow[], DataRow> finish) where T : DataSet, new()
        {
            T ds = new T();
            DataTable target = ds.Tables[0];
            foreach (DataRow[] sources in rows)
            {
                DataRow row = target.NewRow();
                CopyInto(row, sources);
                if (finish != null)
                {
                    finish(sources, row);
                }
                target.Rows.Add(row);
            }
            ds.AcceptChanges();
            return ds;
        }

        internal static T Load<T>(IEnumerable<DataRow> rows) where T : DataSet, new()
        {
            return Load<T>(rows.Select(r => new[] { r }), null);
        }

        internal static T Load<T>(IEnumerable<DataRow> rows, Action<DataRow, DataRow> finish) where T : DataSet, new()
        {
            return Load<T>(rows.Select(r => new[] { r }), (s, t) => finish(s[0], t));
        }

        /// <summary>
        /// Sets each column of <paramref name="target"/> from the first source row that has a
        /// column of that name with a value.
        /// </summary>
        internal static void CopyInto(DataRow target, params DataRow[] sources)
        {
            foreach (DataColumn column in target.Table.Columns)
            {
                foreach (DataRow source in sources)
                {
                    if (source != null && source.Table.Columns.Contains(column.ColumnName) && !source.IsNull(column.ColumnName))
                    {
                        target[column] = source[column.ColumnName];
                        break;
                    }
                }
            }
        }

        #endregion

        #region Writing rows

        /// <summary>
        /// True when the row sent was loaded from values that the data no longer has: one of the
        /// columns (pairs "SENT=STORED" or one name for both) differs between the sent row's
        /// original version and the stored row.
        /// </summary>
        internal static bool Conflicts(DataRow sent, DataRow stored, params string[] columns)
        {
            if (!sent.HasVersion(DataRowVersion.Original))
            {
                return false;
            }
            foreach (string pair in columns)
            {
                string[] names = pair.Split('=');
                string sentName = names[0];
                string storedName = names[names.Length - 1];
                if (Comparable(sent[sentName, DataRowVersion.Original]) != Comparable(stored[storedName]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the current values of the columns (pairs "SENT=STORED" or one name for both)
        /// from the sent row into the stored row.
        /// </summary>
        internal static void CopyColumns(DataRow sent, DataRow stored, params string[] columns)
        {
            foreach (string pair in columns)
            {
                string[] names = pair.Split('=');
                stored[names[names.Length - 1]] = sent[names[0]];
            }
        }

        /// <summary>
        /// Marks a sent row that was not saved because the data changed since it was loaded;
        /// the caller sees it through HasErrors and may send it again to overwrite.
        /// </summary>
        internal static void MarkConflict(DataRow sent)
        {
            sent.RowError = "The data was changed by another user since it was loaded.";
        }

        /// <summary>
        /// Marks a sent row as saved: accepted, and without the error of an earlier refusal.
        /// </summary>
        internal static void MarkSaved(DataRow sent)
        {
            sent.ClearErrors();
            sent.AcceptChanges();
        }

        /// <summary>
        /// The changed rows of a sent table (snapshot, so rows may be accepted meanwhile).
        /// </summary>
        internal static DataRow[] Changed(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Unchanged).ToArray();
        }

        /// <summary>
        /// The next free id of an int column: above every id of the table and of the given ids.
        /// </summary>
        internal static int NextId(string table, string column, IEnumerable<int> alsoTaken)
        {
            int max = Table(table).Rows.Cast<DataRow>().Select(r => Int(r, column)).DefaultIfEmpty(0).Max();
            return Math.Max(max, alsoTaken.DefaultIfEmpty(0).Max()) + 1;
        }

        #endregion

        #region Values

        internal static string Text(DataRow row, string column)
        {
            return row.IsNull(column) ? string.Empty : Convert.ToString(row[column], CultureInfo.InvariantCulture);
        }

        internal static int Int(DataRow row, string column)
        {
            return row.IsNull(column) ? 0 : Convert.ToInt32(row[column], CultureInfo.InvariantCulture);
        }

        internal static bool SameDay(DataRow row, string column, DateTime date)
        {
            return !row.IsNull(column) && ((DateTime)row[column]).Date == date.Date;
        }

        /// <summary>
        /// The ids of a list parameter: its items are sent as strings or as numbers.
        /// </summary>
        internal static HashSet<int> Ids(object[] items)
        {
            HashSet<int> ids = new HashSet<int>();
            foreach (object item in items ?? new object[0])
            {
                int id;
                if (item != null && int.TryParse(item.ToString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }

        /// <summary>
        /// The ids of a comma-separated list; null (no filter) when the list is empty.
        /// </summary>
        internal static HashSet<int> Ids(string list)
        {
            HashSet<int> ids = Ids((list ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            return ids.Count == 0 ? null : ids;
        }

        private static string Comparable(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }
            if (value is decimal || value is double || value is float)
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
