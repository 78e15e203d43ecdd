// Replacement of the delivery web service, written from the delivery program's calls: the web
// methods that write the program's changes back into the service's in-memory data.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using ServiceHost.DeliveryData;
using static ServiceHost.Delivery.DeliveryStore;

namespace ServiceHost.Delivery
{
    /// <summary>
    /// Each save takes the changed rows of the dataset sent (added, modified, deleted) and
    /// answers the same dataset: saved rows accepted, with the ids given to new rows; rows whose
    /// stored data changed since they were loaded are not saved and carry a row error, unless
    /// overWrite is set.
    /// </summary>
    public partial class DPService
    {
        private static readonly string[] ZoneDerivedColumns = { "DELIVERY_ZONE_ID", "ZONENAMECODE", "ZONE_TYP_DESCRIPTION", "ZONE_USED_IND" };
        private static readonly string[] TruckStopSaved = { "DELIVERY_STATUS_TYP_ID", "NOTE_CODE_ID", "COMMENT", "DELIVERY_DATE" };
        private static readonly string[] FailedOrderSaved = { "NOTE_CODE_ID", "COMMENT", "DELIVERY_DATE" };
        private static readonly string[] TruckReturnSaved = { "DRIVER_ID", "TRUCK_DEPART_DATETIME", "TRUCK_RETURN_DATETIME", "TRUCK_MILAGE", "NOTE_CODE_ID" };

        #region Zones and orders

        /// <summary>
        /// Inserts, updates and deletes zones; a new zone gets the next free id.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public void SaveZone(ref ZoneDataset zone, bool overWrite)
        {
            lock (Sync)
            {
                DataTable sent = zone.Tables[0];
                DataTable stored = Table("DeliveryZoneLoad");
                string[] columns = sent.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Except(ZoneDerivedColumns).ToArray();
                List<int> taken = sent.Rows.Cast<DataRow>().Select(r => (int)r["DELIVERY_ZONE_ID", Version(r)]).ToList();
                foreach (DataRow row in Changed(sent))
                {
                    if (row.RowState == DataRowState.Added)
                    {
                        int id = NextId("DeliveryZoneLoad", "DELIVERY_ZONE_ID", taken);
                        taken.Add(id);
                        DataRow added = stored.NewRow();
                        CopyColumns(row, added, columns);
                        added["DELIVERY_ZONE_ID"] = id;
                        stored.Rows.Add(added);
                        row["DELIVERY_ZONE_ID"] = id;
                        MarkSaved(row);
                        continue;
                    }
                    DataRow current = stored.Rows.Find(row["DELIVERY_ZONE_ID", Version(row)]);
                    if (current == null && row.RowState == DataRowState.Modified)
                    {
                        MarkConflict(row);
                        continue;
                    }
                    if (current != null && !overWrite && Conflicts(row, current, columns))
                    {
                        MarkConflict(row);
                        continue;
                    }
                    if (row.RowState == DataRowState.Deleted)
                    {
                        if (current != null)
                        {
                            stored.Rows.Remove(current);
                        }
                    }
                    else
                    {
                        CopyColumns(row, current, columns);
                    }
                    MarkSaved(row);
                }
                DeriveAll(Data);
            }
        }

        /// <summary>
        /// Stores the zone of changed orders (the program moves orders between zones).
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public void UpdateOrderData(ref OrderDataset orderData, bool overWrite)
        {
            lock (Sync)
            {
                foreach (DataRow row in Changed(orderData.Tables[0]).Where(r => r.RowState == DataRowState.Modified))
                {
                    DataRow order = Table("DeliveryOrderLoad").Rows.Find(row["INVOICE_NO"]);
                    if (order == null || (!overWrite && Conflicts(row, order, "DELIVERY_ZONE_ID")))
                    {
                        MarkConflict(row);
                        continue;
                    }
                    CopyColumns(row, order, "DELIVERY_ZONE_ID");
                    MarkSaved(row);
                }
                DeriveAll(Data);
            }
        }

        #endregion

        #region Routes

        /// <summary>
        /// Saves routes and their stops. New routes get the next free ids, which their stops
        /// follow; a saved or changed route's stops replace those stored; a deleted route loses
        /// its stops. Orders on a route are marked routed (on truck once the route is complete),
        /// orders taken off a route not routed.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public void SaveRoute(ref RouteDataset routes, ref RouteStopDataset stops, bool overWrite)
        {
            lock (Sync)
            {
                DataTable sentRoutes = routes.Tables[0];
                DataTable sentStops = stops.Tables[0];
                DataTable stored = Table("DeliveryRouteLoad");
                string[] columns = sentRoutes.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(c => c != "ROUTE_ID").ToArray();
                List<int> taken = sentRoutes.Rows.Cast<DataRow>().Select(r => (int)r["ROUTE_ID", Version(r)])
                    .Concat(sentStops.Rows.Cast<DataRow>().Select(s => (int)s["ROUTE_ID", Version(s)])).ToList();

                // Program's route id -> saved route id, of the routes whose stops are replaced.
                Dictionary<int, int> saved = new Dictionary<int, int>();
                HashSet<int> refused = new HashSet<int>();
                foreach (DataRow row in Changed(sentRoutes))
                {
                    int id = (int)row["ROUTE_ID", Version(row)];
                    if (row.RowState == DataRowState.Added)
                    {
                        int newId = NextId("DeliveryRouteLoad", "ROUTE_ID", taken);
                        taken.Add(newId);
                        DataRow added = stored.NewRow();
                        CopyColumns(row, added, columns);
                        added["ROUTE_ID"] = newId;
                        stored.Rows.Add(added);
                        saved[id] = newId;
                        continue;
                    }
                    DataRow current = stored.Rows.Find(id);
                    if ((current == null && row.RowState == DataRowState.Modified)
                        || (current != null && !overWrite && Conflicts(row, current, columns)))
                    {
                        MarkConflict(row);
                        refused.Add(id);
                        continue;
                    }
                    if (row.RowState == DataRowState.Deleted)
                    {
                        if (current != null)
                        {
                            ReplaceStops(id, null, new DataRow[0]);
                            stored.Rows.Remove(current);
                        }
                    }
                    else
                    {
                        CopyColumns(row, current, columns);
                        saved[id] = id;
                    }
                }

                // Routes left as they were whose stops changed.
                foreach (DataRow stop in Changed(sentStops))
                {
                    int id = (int)stop["ROUTE_ID", Version(stop)];
                    if (!saved.ContainsKey(id) && !refused.Contains(id) && stored.Rows.Find(id) != null)
                    {
                        saved[id] = id;
                    }
                }

                foreach (KeyValuePair<int, int> route in saved)
                {
                    DataRow[] routeStops = sentStops.Rows.Cast<DataRow>()
                        .Where(s => s.RowState != DataRowState.Deleted && (int)s["ROUTE_ID"] == route.Key).ToArray();
                    ReplaceStops(route.Value, stored.Rows.Find(route.Value), routeStops);
                }

                // Answer: new ids in place, saved rows accepted.
                foreach (DataRow row in Changed(sentRoutes))
                {
                    int id = (int)row["ROUTE_ID", Version(row)];
                    if (refused.Contains(id))
                    {
                        continue;
                    }
                    if (row.RowState == DataRowState.Added)
                    {
                        row["ROUTE_ID"] = saved[id];
                    }
                    MarkSaved(row);
                }
                foreach (DataRow stop in Changed(sentStops))
                {
                    int id = (int)stop["ROUTE_ID", Version(stop)];
                    if (refused.Contains(id))
                    {
                        continue;
                    }
                    if (stop.RowState != DataRowState.Deleted && saved.ContainsKey(id))
                    {
                        stop["ROUTE_ID"] = saved[id];
                    }
                    MarkSaved(stop);
                }
                DeriveAll(Data);
            }
        }

        /// <summary>
        /// Replaces the stored stops of a route by the stops sent, and marks the orders: those
        /// left off the route not routed, those on it routed or on truck (a new attempt: an
        /// earlier delivery status is cleared). A null route only removes.
        /// </summary>
        private static void ReplaceStops(int routeId, DataRow route, DataRow[] newStops)
        {
            DataTable storedStops = Table("DeliveryRouteStopLoad");
            DataTable orders = Table("DeliveryOrderLoad");
            foreach (DataRow old in StopsOf(routeId))
            {
                storedStops.Rows.Remove(old);
            }
            foreach (DataRow order in orders.Rows.Cast<DataRow>().Where(o => Int(o, "ROUTE_ID") == routeId).ToArray())
            {
                if (!newStops.Any(s => Int(s, "INVOICE_ID") == Int(order, "INVOICE_NO")))
                {
                    order["ROUTE_ID"] = DBNull.Value;
                    order["ROUTE_STATUS_ID"] = NotRouted;
                }
            }
            foreach (DataRow stop in newStops)
            {
                DataRow added = storedStops.NewRow();
                CopyInto(added, stop);
                added["ROUTE_ID"] = routeId;
                storedStops.Rows.Add(added);

                DataRow order = stop.IsNull("INVOICE_ID") ? null : orders.Rows.Find(stop["INVOICE_ID"]);
                if (order == null || Int(order, "DELIVERED_IND") == 1)
                {
                    continue;
                }
                if (Int(order, "ROUTE_ID") != routeId)
                {
                    order["ROUTE_ID"] = routeId;
                    order["DELIVERY_STATUS_TYP_ID"] = DBNull.Value;
                    order["NOTE_CODE_ID"] = DBNull.Value;
                    order["DATE_DELIVERED"] = DBNull.Value;
                }
                order["ROUTE_STATUS_ID"] = Int(route, "COMPLETE_IND") == 1 ? OnTruck : Routed;
            }
        }

        /// <summary>
        /// Reopens a completed route for changes (true: back to saved, its orders routed) or puts
        /// it back on the truck (false). False when the route is unknown, or reopening a route
        /// that is not on the truck.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public bool ModifyRouteAndTicketStatus(int routeID, bool modifyData)
        {
            lock (Sync)
            {
                DataRow route = Table("DeliveryRouteLoad").Rows.Find(routeID);
                if (route == null || (modifyData && (Int(route, "COMPLETE_IND") != 1 || !route.IsNull("TRUCK_RETURN_DATETIME"))))
                {
                    return false;
                }
                route["COMPLETE_IND"] = modifyData ? 0 : 1;
                foreach (DataRow order in Rows("DeliveryOrderLoad", o => Int(o, "ROUTE_ID") == routeID && Int(o, "DELIVERED_IND") == 0))
                {
                    order["ROUTE_STATUS_ID"] = modifyData ? Routed : OnTruck;
                }
                DeriveAll(Data);
                return true;
            }
        }

        #endregion

        #region Truck return and failed deliveries

        /// <summary>
        /// Stores the delivery status of stops on their orders; a stop rescheduled (route status
        /// 3) moves its order to the new date.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public void SaveDeliveryStatus(ref TruckStopDataset deliveryStatus, bool overWrite)
        {
            lock (Sync)
            {
                foreach (DataRow row in Changed(deliveryStatus.Tables[0]).Where(r => r.RowState == DataRowState.Modified))
                {
                    DataRow order = Table("DeliveryOrderLoad").Rows.Find(row["TICKET_ID"]);
                    if (order == null || (!overWrite && Conflicts(row, CurrentView<TruckStopDataset>(view => TruckStopView(row, view)), TruckStopSaved)))
                    {
                        MarkConflict(row);
                        continue;
                    }
                    bool hasStatus = !row.IsNull("DELIVERY_STATUS_TYP_ID");
                    CopyColumns(row, order, "DELIVERY_STATUS_TYP_ID", "NOTE_CODE_ID", "COMMENT");
                    order["DATE_DELIVERED"] = hasStatus ? row["DATE_DELIVERED"] : DBNull.Value;
                    order["DELIVERED_IND"] = hasStatus && Int(row, "DELIVERY_STATUS_TYP_ID") == Delivered ? 1 : 0;
                    if (Int(row, "ROUTE_STATUS_ID") == Rescheduled && !row.IsNull("DELIVERY_DATE"))
                    {
                        Reschedule(order, (DateTime)row["DELIVERY_DATE"]);
                    }
                    MarkSaved(row);
                }
                DeriveAll(Data);
            }
        }

        /// <summary>
        /// Stores the follow-up of failed deliveries on their orders: the status chosen (delivered
        /// closes the order), note and comment; a row rescheduled (route status 3) moves its
        /// order to the new date.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public void Reroute(ref FailedOrderDataset reRoute, bool overWrite)
        {
            lock (Sync)
            {
                foreach (DataRow row in Changed(reRoute.Tables[0]).Where(r => r.RowState == DataRowState.Modified))
                {
                    string number = Text(row, "USER_REFERENCE").Trim();
                    DataRow order = Rows("DeliveryOrderLoad", o => Text(o, "USER_REFERENCE").Trim() == number).FirstOrDefault();
                    if (order == null || (!overWrite && Conflicts(row, CurrentView<FailedOrderDataset>(view => { CopyInto(view, order); FailedOrderRow(order, view); }), FailedOrderSaved)))
                    {
                        MarkConflict(row);
                        continue;
                    }
                    CopyColumns(row, order, "NOTE_CODE_ID", "COMMENT");
                    if (!row.IsNull("DELIVERY_STATUS") && Int(row, "DELIVERY_STATUS") != 0)
                    {
                        order["DELIVERY_STATUS_TYP_ID"] = Int(row, "DELIVERY_STATUS");
                        order["DELIVERED_IND"] = Int(row, "DELIVERY_STATUS") == Delivered ? 1 : 0;
                    }
                    if (Int(row, "ROUTE_STATUS_ID") == Rescheduled && !row.IsNull("DELIVERY_DATE"))
                    {
                        Reschedule(order, (DateTime)row["DELIVERY_DATE"]);
                    }
                    MarkSaved(row);
                }
                DeriveAll(Data);
            }
        }

        /// <summary>
        /// Stores the truck return of routes (driver, times, mileage, status). A route status
        /// applies to the route's orders still without one: delivered, or not delivered (moved
        /// to the row's delivery date when it has one).
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public void SaveTruckReturn(ref TruckReturnDataset truckReturn, bool overWrite)
        {
            lock (Sync)
            {
                foreach (DataRow row in Changed(truckReturn.Tables[0]).Where(r => r.RowState == DataRowState.Modified))
                {
                    DataRow route = Table("DeliveryRouteLoad").Rows.Find(row["ROUTE_ID"]);
                    if (route == null || (!overWrite && Conflicts(row, CurrentView<TruckReturnDataset>(view => { CopyInto(view, route); TruckReturnRow(route, view); }), TruckReturnSaved)))
                    {
                        MarkConflict(row);
                        continue;
                    }
                    CopyColumns(row, route, "DRIVER_ID", "DRIVER_NAME", "TRUCK_DEPART_DATETIME", "TRUCK_RETURN_DATETIME",
                        "START_MILEAGE", "FINISH_MILEAGE", "TRUCK_MILAGE");
                    DataRow driver = route.IsNull("DRIVER_ID") ? null : Table("DeliveryDriverLoad").Rows.Find(route["DRIVER_ID"]);
                    if (driver != null)
                    {
                        route["DRIVER_NAME"] = driver["NAME"];
                        route["USER_ID"] = driver["USER_ID"];
                    }

                    DataRow note = Int(row, "NOTE_CODE_ID") <= 0 ? null : Table("DeliveryNoteCodeLoad").Rows.Find(row["NOTE_CODE_ID"]);
                    route["NOTE_CODE_ID"] = note != null ? note["NOTE_CODE_ID"] : DBNull.Value;
                    if (note != null)
                    {
                        foreach (DataRow order in StopsOf(Int(route, "ROUTE_ID")).Select(OrderOf)
                            .Where(o => o != null && Int(o, "DELIVERED_IND") == 0 && o.IsNull("DELIVERY_STATUS_TYP_ID")))
                        {
                            order["DELIVERY_STATUS_TYP_ID"] = note["DELIVERY_STATUS_TYP_ID"];
                            order["NOTE_CODE_ID"] = note["NOTE_CODE_ID"];
                            if (Int(note, "DELIVERY_STATUS_TYP_ID") == Delivered)
                            {
                                order["DELIVERED_IND"] = 1;
                                order["DATE_DELIVERED"] = route["TRUCK_RETURN_DATETIME"];
                            }
                            else if (!row.IsNull("DELIVERY_DATE"))
                            {
                                Reschedule(order, (DateTime)row["DELIVERY_DATE"]);
                            }
                        }
                    }
                    MarkSaved(row);
                }
                DeriveAll(Data);
            }
        }

        /// <summary>
        /// Moves an order to a new delivery date, off its route, to be routed again.
        /// </summary>
        private static void Reschedule(DataRow order, DateTime date)
        {
            order["DELIVERY_DATE"] = date.Date;
            order["ROUTE_STATUS_ID"] = Rescheduled;
            order["ROUTE_ID"] = DBNull.Value;
            order["DATE_DELIVERED"] = DBNull.Value;
        }

        /// <summary>
        /// The truck-stop row of a sent row as it would load now (its stop, order and route).
        /// </summary>
        private static void TruckStopView(DataRow sent, DataRow row)
        {
            DataRow stop = Table("DeliveryRouteStopLoad").Rows.Find(new[] { sent["STOP_NUMBER"], sent["ROUTE_ID"] });
            DataRow order = Table("DeliveryOrderLoad").Rows.Find(sent["TICKET_ID"]);
            DataRow route = Table("DeliveryRouteLoad").Rows.Find(sent["ROUTE_ID"]);
            CopyInto(row, stop ?? sent, order, route);
            TruckStopRow(new[] { stop ?? sent, order, route }, row);
        }

        /// <summary>
        /// A row of a fresh typed dataset, filled as its loader fills it, to compare with a row
        /// the program sent back.
        /// </summary>
        private static DataRow CurrentView<T>(Action<DataRow> fill) where T : DataSet, new()
        {
            DataRow row = new T().Tables[0].NewRow();
            fill(row);
            return row;
        }

        /// <summary>
        /// The version of a row that holds its key: the original one once it is deleted.
        /// </summary>
        private static DataRowVersion Version(DataRow row)
        {
            return row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
        }

        #endregion
    }
}
