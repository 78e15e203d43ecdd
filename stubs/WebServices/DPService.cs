// Replacement of the delivery web service (Delivery.asmx), written from the delivery program's
// calls: its web methods compute their answers from the service's in-memory data (DeliveryStore.cs);
// the saves are in DeliverySaves.cs. Names, parameters and the XML namespace are those of the
// program's DeliveryWebAPI proxy.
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
    /// The delivery service. A store id of 0 or less means all stores; list parameters carry
    /// ids as strings or numbers; a priority list is comma-separated ids, empty for all.
    /// </summary>
    [WebService(Namespace = DPService.WebServiceNamespace)]
    [WebServiceBinding(Name = "DPServiceSoap", Namespace = DPService.WebServiceNamespace)]
    public partial class DPService : WebService
    {
        public const string WebServiceNamespace = "http://services.example/webservices/";

        /// <summary>
        /// The Authentication SOAP header of the current call; it is accepted as sent.
        /// </summary>
        public Authentication AuthenticationValue;

        #region Settings

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public bool DoAutoAddressVerification()
        {
            return Setting("AutoAddressVerification");
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public bool IsGPSDeviceLicensed()
        {
            // Stands for the licence record of the GPS device module: always refused, whatever the data holds.
            return false;
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public bool IsAdvantagePresent()
        {
            return Setting("AdvantagePresent");
        }

        private static bool Setting(string name)
        {
            lock (Sync)
            {
                DataRow row = Table("DeliverySetting").Rows.Find(name);
                string value = row == null ? string.Empty : Text(row, "VALUE").Trim().ToLowerInvariant();
                return value == "1" || value == "true" || value == "yes";
            }
        }

        #endregion

        #region Stores, employees, trucks, codes

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public StoreDataset LoadStore()
        {
            lock (Sync)
            {
                return Load<StoreDataset>(Rows("DeliveryStoreDetailsLoad", r => true));
            }
        }

        /// <summary>
        /// The main store: the one marked MAIN_STORE_IND, else the first.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public StoreDetailsDataset LoadMainStore()
        {
            lock (Sync)
            {
                List<DataRow> stores = Rows("DeliveryStoreDetailsLoad", r => true);
                return Load<StoreDetailsDataset>(stores.OrderByDescending(r => Int(r, "MAIN_STORE_IND")).Take(1));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public StoreDetailsDataset LoadStoreDetails(int storeId)
        {
            lock (Sync)
            {
                return Load<StoreDetailsDataset>(Rows("DeliveryStoreDetailsLoad", r => Int(r, "ID") == storeId));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public PriorityDataSet LoadPriority()
        {
            lock (Sync)
            {
                return Load<PriorityDataSet>(Rows("DELIVERY_PRIORITY_CODE", r => true).OrderBy(r => Int(r, "PRIORITY")));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public EmpDataset LoadEmp()
        {
            lock (Sync)
            {
                return Load<EmpDataset>(Rows("DeliveryDriverLoad", r => true).OrderBy(r => Text(r, "NAME")));
            }
        }

        /// <summary>
        /// The employees; PENDING_ROUTE_IND tells those that drive a route not yet returned.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public DriverEmpDataset LoadDriver()
        {
            lock (Sync)
            {
                return Load<DriverEmpDataset>(Rows("DeliveryDriverLoad", r => true).OrderBy(r => Text(r, "NAME")),
                    (employee, row) => row["PENDING_ROUTE_IND"] = Rows("DeliveryRouteLoad",
                        route => Int(route, "DRIVER_ID") == Int(employee, "ID") && Int(route, "COMPLETE_IND") == 1
                            && route.IsNull("TRUCK_RETURN_DATETIME")).Count > 0 ? 1 : 0);
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public TruckDataset LoadTruck()
        {
            lock (Sync)
            {
                return Load<TruckDataset>(Rows("DeliveryTruckLoad", r => true));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public DataSet LoadRemoteDevices()
        {
            return CopyOf("DeliveryRemoteDeviceLoad");
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public NoteCodeDataset LoadNoteCodes()
        {
            lock (Sync)
            {
                return Load<NoteCodeDataset>(Rows("DeliveryNoteCodeLoad", r => true));
            }
        }

        /// <summary>
        /// The tax codes (ID, DESCRIPTION) as a plain DataSet.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public DataSet GetTaxCodeList()
        {
            return CopyOf("DeliveryTaxCodeLoad");
        }

        private static DataSet CopyOf(string table)
        {
            lock (Sync)
            {
                DataSet ds = new DataSet(table + "DataSet");
                ds.Tables.Add(Table(table).Copy());
                return ds;
            }
        }

        #endregion

        #region Zones

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public ZoneDataset LoadZone()
        {
            lock (Sync)
            {
                return Load<ZoneDataset>(Rows("DeliveryZoneLoad", r => true).OrderBy(r => Text(r, "DELIVERY_ZONE_NAME")));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public ZoneDataset LoadZoneByID(object[] zones)
        {
            lock (Sync)
            {
                HashSet<int> ids = Ids(zones);
                return Load<ZoneDataset>(Rows("DeliveryZoneLoad", r => ids.Contains(Int(r, "DELIVERY_ZONE_ID"))));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public ZoneTypeDataset LoadZoneType()
        {
            lock (Sync)
            {
                return Load<ZoneTypeDataset>(Rows("DeliveryZoneTypeLoad", r => true));
            }
        }

        /// <summary>
        /// The outlines of those zones that have one (drawn on the map), with their colour,
        /// name, code and charge.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public ZoneMIFDataset LoadZoneMIF(object[] zones)
        {
            lock (Sync)
            {
                HashSet<int> ids = Ids(zones);
                return Load<ZoneMIFDataset>(
                    Rows("DeliveryZoneLoad", r => ids.Contains(Int(r, "DELIVERY_ZONE_ID")) && Text(r, "MIF_CONTENTS").Trim().Length > 0),
                    (zone, row) =>
                    {
                        row["DELIVERY_ZONE_CODE"] = zone["CODE"];
                        row["DELIVERY_ZONE_COLOR"] = Int(zone, "ZONE_COLOR");
                        row["DELIVERY_ZONE_CHARGE"] = zone.IsNull("DELIVERY_CHARGES") ? "0.00"
                            : ((decimal)zone["DELIVERY_CHARGES"]).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                        row["MIF_FILE_GROUP_ID"] = zone["DELIVERY_ZONE_ID"];
                    });
            }
        }

        /// <summary>
        /// Per zone, the orders of one store (date first, as the program calls it) by state,
        /// and the description of the most urgent priority among them.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public ZoneSummaryDataset LoadZoneSummaryStore(DateTime date, int storeId, string priorityIDList)
        {
            return ZoneSummary(date, storeId, priorityIDList);
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public ZoneSummaryDataset LoadZoneSummaryByDate(DateTime date, string priorityIDList)
        {
            return ZoneSummary(date, 0, priorityIDList);
        }

        private static ZoneSummaryDataset ZoneSummary(DateTime date, int storeId, string priorityIDList)
        {
            lock (Sync)
            {
                DataTable zones = Table("DeliveryZoneLoad");
                ZoneSummaryDataset ds = new ZoneSummaryDataset();
                DataTable summary = ds.Tables[0];
                IEnumerable<IGrouping<int, DataRow>> byZone = OrdersOf(date, storeId, Ids(priorityIDList))
                    .Where(o => !o.IsNull("DELIVERY_ZONE_ID"))
                    .GroupBy(o => Int(o, "DELIVERY_ZONE_ID"))
                    .OrderBy(g => Text(g.First(), "DELIVERY_ZONE_NAME"));
                foreach (IGrouping<int, DataRow> orders in byZone)
                {
                    DataRow zone = zones.Rows.Find(orders.Key);
                    DataRow row = summary.NewRow();
                    row["ZONE_ID"] = orders.Key;
                    row["ZONE_NAME"] = Text(orders.First(), "DELIVERY_ZONE_NAME");
                    row["DELIVERY_ZONE_CODE"] = zone != null ? zone["CODE"] : DBNull.Value;
                    foreach (string column in new[] { "NOT_DESIGNED", "DESIGNED", "NOT_DELIVERED", "ROUTED", "ON_TRUCK", "DELIVERED" })
                    {
                        row[column] = orders.Count(o => SummaryColumn(o) == column);
                    }
                    DataRow mostUrgent = orders.Where(o => !o.IsNull("PRIORITY")).OrderBy(o => Int(o, "PRIORITY")).FirstOrDefault();
                    row["HIGHEST_PRIORITY"] = mostUrgent != null ? Text(mostUrgent, "EXTENDED_PRIORITY") : string.Empty;
                    summary.Rows.Add(row);
                }
                ds.AcceptChanges();
                return ds;
            }
        }

        /// <summary>
        /// The summary column an order counts in: delivered, not delivered (failed and not
        /// rescheduled), on truck, routed, else designed or not designed.
        /// </summary>
        private static string SummaryColumn(DataRow order)
        {
            int status = Int(order, "ROUTE_STATUS_ID");
            if (Int(order, "DELIVERED_IND") == 1)
            {
                return "DELIVERED";
            }
            if (Int(order, "DELIVERY_STATUS_TYP_ID") == NotDelivered && status != Rescheduled)
            {
                return "NOT_DELIVERED";
            }
            if (status == OnTruck)
            {
                return "ON_TRUCK";
            }
            if (status == Routed)
            {
                return "ROUTED";
            }
            return Int(order, "DESIGNER_ID") == -1 ? "NOT_DESIGNED" : "DESIGNED";
        }

        #endregion

        #region Orders and items

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public OrderDataset LoadOrderByZone(object[] zones, DateTime deliveryDate, int storeId, bool designOrders, string priorityIDList)
        {
            lock (Sync)
            {
                return LoadOrders(OrdersOfZones(zones, deliveryDate, storeId, designOrders, priorityIDList), deliveryDate);
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public OrderDataset LoadOrderAllStore(object[] zones, DateTime deliveryDate, bool designOrders, string priorityIDList)
        {
            lock (Sync)
            {
                return LoadOrders(OrdersOfZones(zones, deliveryDate, 0, designOrders, priorityIDList), deliveryDate);
            }
        }

        /// <summary>
        /// The orders whose numbers are in a comma-separated list (",A,B").
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public OrderDataset LoadOrderByOrderList(string orders, DateTime deliveryDate, int storeId, bool designOrders)
        {
            lock (Sync)
            {
                HashSet<string> numbers = new HashSet<string>((orders ?? string.Empty).Split(',').Select(o => o.Trim()).Where(o => o.Length > 0));
                return LoadOrders(OrdersOf(deliveryDate, storeId, null)
                    .Where(o => numbers.Contains(Text(o, "USER_REFERENCE").Trim()) && (!designOrders || Int(o, "DESIGNER_ID") != -1)), deliveryDate);
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public OrderDataset LoadOrderByRoutes(object[] routeList, DateTime deliveryDate, int storeId)
        {
            lock (Sync)
            {
                return LoadOrders(OrdersOfRoutes(routeList), deliveryDate);
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public OrderDataset LoadOrderByZonesAndRoutes(object[] zones, DateTime deliveryDate, int storeId, object[] routeList)
        {
            lock (Sync)
            {
                return LoadOrders(OrdersOfZones(zones, deliveryDate, storeId, false, null).Union(OrdersOfRoutes(routeList)), deliveryDate);
            }
        }

        /// <summary>
        /// One order by its number, whatever its date and store; DELIVERY_DATE_IND tells whether
        /// it is due on the date asked.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public OrderDataset LoadOrder(DateTime deliveryDate, int storeId, string orderId)
        {
            lock (Sync)
            {
                string number = (orderId ?? string.Empty).Trim();
                return LoadOrders(Rows("DeliveryOrderLoad", o => Text(o, "USER_REFERENCE").Trim() == number), deliveryDate);
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public ItemDataset LoadItems(object[] invoiceList)
        {
            lock (Sync)
            {
                HashSet<int> tickets = Ids(invoiceList);
                return Load<ItemDataset>(Rows("DeliveryItemLoad", r => tickets.Contains(Int(r, "TICKET_ID"))));
            }
        }

        private static OrderDataset LoadOrders(IEnumerable<DataRow> orders, DateTime date)
        {
            return Load<OrderDataset>(orders.OrderBy(o => Int(o, "INVOICE_NO")),
                (order, row) => row["DELIVERY_DATE_IND"] = SameDay(order, "DELIVERY_DATE", date) ? "1" : "0");
        }

        /// <summary>
        /// The orders due on a date, of one store (0 or less: all), of the listed priorities
        /// (null: all).
        /// </summary>
        private static List<DataRow> OrdersOf(DateTime date, int storeId, HashSet<int> priorities)
        {
            string store = storeId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return Rows("DeliveryOrderLoad", o => SameDay(o, "DELIVERY_DATE", date)
                && (storeId <= 0 || Text(o, "STORE_ID").Trim() == store)
                && (priorities == null || priorities.Contains(Int(o, "DELIVERY_PRIORITY_CODE_ID"))));
        }

        private static IEnumerable<DataRow> OrdersOfZones(object[] zones, DateTime date, int storeId, bool designedOnly, string priorityIDList)
        {
            HashSet<int> ids = Ids(zones);
            return OrdersOf(date, storeId, Ids(priorityIDList))
                .Where(o => ids.Contains(Int(o, "DELIVERY_ZONE_ID")) && (!designedOnly || Int(o, "DESIGNER_ID") != -1));
        }

        /// <summary>
        /// The orders that are stops of the routes.
        /// </summary>
        private static IEnumerable<DataRow> OrdersOfRoutes(object[] routeList)
        {
            HashSet<int> routes = Ids(routeList);
            HashSet<int> invoices = new HashSet<int>(Rows("DeliveryRouteStopLoad", s => routes.Contains(Int(s, "ROUTE_ID")))
                .Select(s => Int(s, "INVOICE_ID")));
            return Rows("DeliveryOrderLoad", o => invoices.Contains(Int(o, "INVOICE_NO")));
        }

        #endregion

        #region Routes and stops

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public RouteDataset LoadRoute(object[] routes)
        {
            lock (Sync)
            {
                HashSet<int> ids = Ids(routes);
                return Load<RouteDataset>(Rows("DeliveryRouteLoad", r => ids.Contains(Int(r, "ROUTE_ID"))));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public RouteDataset LoadCompletedRoutes(object[] routes, int completeInd)
        {
            lock (Sync)
            {
                HashSet<int> ids = Ids(routes);
                return Load<RouteDataset>(Rows("DeliveryRouteLoad", r => ids.Contains(Int(r, "ROUTE_ID")) && Int(r, "COMPLETE_IND") == completeInd));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public RouteDataset LoadRouteByStore(int storeId, DateTime deliveryDate)
        {
            lock (Sync)
            {
                return Load<RouteDataset>(RoutesOf(storeId, deliveryDate));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public RouteStopDataset LoadStop(object[] routes)
        {
            lock (Sync)
            {
                HashSet<int> ids = Ids(routes);
                return Load<RouteStopDataset>(Rows("DeliveryRouteStopLoad", s => ids.Contains(Int(s, "ROUTE_ID")))
                    .OrderBy(s => Int(s, "ROUTE_ID")).ThenBy(s => Int(s, "STOP_NUMBER")));
            }
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public GPSDataset LoadGPSData(object[] routes)
        {
            lock (Sync)
            {
                HashSet<int> ids = Ids(routes);
                return Load<GPSDataset>(Rows("GPS", p => ids.Contains(Int(p, "ROUTE_ID"))));
            }
        }

        /// <summary>
        /// True when a route of that name (case and outer spaces aside) is on that date.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public bool IsRouteExists(DateTime deliveryDate, string routeName)
        {
            lock (Sync)
            {
                string name = (routeName ?? string.Empty).Trim();
                return Rows("DeliveryRouteLoad", r => SameDay(r, "ROUTE_DATE", deliveryDate)
                    && string.Equals(Text(r, "ROUTE_NAME").Trim(), name, StringComparison.OrdinalIgnoreCase)).Count > 0;
            }
        }

        /// <summary>
        /// The saved routes (not completed) of a store and date, or, given an order number, the
        /// saved routes of any date that stop at that order.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public RouteSummaryDataset LoadSavedRouteSummary(int storeID, DateTime date, string orderNumber)
        {
            lock (Sync)
            {
                string number = (orderNumber ?? string.Empty).Trim();
                IEnumerable<DataRow> routes = number.Length == 0
                    ? RoutesOf(storeID, date)
                    : Rows("DeliveryRouteLoad", r => (storeID <= 0 || Int(r, "STORE_ID") == storeID) && StopsAt(r, number));
                return RouteSummary(routes.Where(r => Int(r, "COMPLETE_IND") == 0), route => "SAVED");
            }
        }

        /// <summary>
        /// The completed routes of a store and date: on the truck, or returned.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public RouteSummaryDataset LoadInProgressRouteSummary(int storeID, DateTime date)
        {
            lock (Sync)
            {
                return RouteSummary(RoutesOf(storeID, date).Where(r => Int(r, "COMPLETE_IND") == 1),
                    route => route.IsNull("TRUCK_RETURN_DATETIME") ? "ON TRUCK" : "RETURNED");
            }
        }

        private static RouteSummaryDataset RouteSummary(IEnumerable<DataRow> routes, Func<DataRow, string> status)
        {
            return Load<RouteSummaryDataset>(routes, (route, row) =>
            {
                row["ID"] = route["ROUTE_ID"];
                row["NAME"] = route["ROUTE_NAME"];
                row["NUM_ORDERS"] = StopsOf(Int(route, "ROUTE_ID")).Count;
                row["STATUS"] = status(route);
            });
        }

        private static List<DataRow> RoutesOf(int storeId, DateTime date)
        {
            return Rows("DeliveryRouteLoad", r => SameDay(r, "ROUTE_DATE", date) && (storeId <= 0 || Int(r, "STORE_ID") == storeId));
        }

        private static List<DataRow> StopsOf(int routeId)
        {
            return Rows("DeliveryRouteStopLoad", s => Int(s, "ROUTE_ID") == routeId).OrderBy(s => Int(s, "STOP_NUMBER")).ToList();
        }

        /// <summary>
        /// Whether a route stops at an order number given whole ("1007/01") or as its sale id, the
        /// part before the '/' (the program's order searches take either).
        /// </summary>
        private static bool StopsAt(DataRow route, string orderNumber)
        {
            return StopsOf(Int(route, "ROUTE_ID")).Any(s => Text(s, "USER_REFERENCE").Trim() == orderNumber
                || Text(s, "USER_REFERENCE").Split('/')[0].Trim() == orderNumber);
        }

        /// <summary>
        /// The routes completed on the driver's phone, whose route files the program deletes.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public RouteCompletedDataSet RouteCompletedLoad()
        {
            lock (Sync)
            {
                return Load<RouteCompletedDataSet>(Rows("DeliveryRouteLoad",
                    r => Int(r, "UPLOAD_STATUS_ID") == CompletedByPhone && Text(r, "GPX_FILE").Length > 0));
            }
        }

        #endregion

        #region Truck return and failed deliveries

        /// <summary>
        /// The completed routes of a store and date for the truck return, optionally only those
        /// that stop at an order number.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public TruckReturnDataset LoadTruckReturn(int storeId, DateTime date, string orderNumber)
        {
            lock (Sync)
            {
                string number = (orderNumber ?? string.Empty).Trim();
                return Load<TruckReturnDataset>(RoutesOf(storeId, date)
                    .Where(r => Int(r, "COMPLETE_IND") == 1 && (number.Length == 0 || StopsAt(r, number))), TruckReturnRow);
            }
        }

        /// <summary>
        /// Completes a truck-return row from its route: the route's status note (-1 without),
        /// the orders still without a delivery status, and whether the phone set the driver.
        /// </summary>
        private static void TruckReturnRow(DataRow route, DataRow row)
        {
            DataRow note = route.IsNull("NOTE_CODE_ID") ? null : Table("DeliveryNoteCodeLoad").Rows.Find(route["NOTE_CODE_ID"]);
            row["NOTE_CODE_ID"] = note != null ? note["NOTE_CODE_ID"] : -1;
            row["NOTE_CODE_DESCRIPTION"] = note != null ? note["DESCRIPTION"] : DBNull.Value;
            row["ORDERS_REMAINING"] = StopsOf(Int(route, "ROUTE_ID")).Select(OrderOf)
                .Count(o => o != null && Int(o, "DELIVERED_IND") == 0 && o.IsNull("DELIVERY_STATUS_TYP_ID"));
            row["READ_ONLY_DRIVER"] = Int(route, "UPLOAD_STATUS_ID") == CompletedByPhone ? 1 : 0;
        }

        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public TruckStopDataset LoadTruckStop(int route)
        {
            lock (Sync)
            {
                DataRow routeRow = Table("DeliveryRouteLoad").Rows.Find(route);
                return Load<TruckStopDataset>(StopsOf(route).Select(s => new[] { s, OrderOf(s), routeRow }), TruckStopRow);
            }
        }

        /// <summary>
        /// Completes a truck-stop row (stop, its order, its route) with the names that differ
        /// and the order's note code and pool address.
        /// </summary>
        private static void TruckStopRow(DataRow[] sources, DataRow row)
        {
            DataRow stop = sources[0];
            DataRow order = sources[1];
            row["TICKET_ID"] = stop["INVOICE_ID"];
            if (!stop.IsNull("STATE_PROV_NAME"))
            {
                row["STATE_NAME"] = stop["STATE_PROV_NAME"];
            }
            if (row.IsNull("DELIVERED_IND"))
            {
                row["DELIVERED_IND"] = 0;
            }
            DataRow note = order == null || order.IsNull("NOTE_CODE_ID") ? null : Table("DeliveryNoteCodeLoad").Rows.Find(order["NOTE_CODE_ID"]);
            row["NOTE_CODE"] = note != null ? note["NOTE_CODE"] : DBNull.Value;
            row["NOTE_CODE_DESCRIPTION"] = note != null ? note["DESCRIPTION"] : DBNull.Value;
            DataRow zone = stop.IsNull("DELIVERY_ZONE_ID") ? null : Table("DeliveryZoneLoad").Rows.Find(stop["DELIVERY_ZONE_ID"]);
            row["POOL_ADDRESS"] = zone != null ? zone["POOL_ADDRESS"] : DBNull.Value;
        }

        /// <summary>
        /// The orders to follow up: not delivered, not rescheduled nor on a saved route, and
        /// either marked not delivered or left without a status on a returned truck.
        /// </summary>
        [WebMethod]
        [SoapHeader("AuthenticationValue")]
        public FailedOrderDataset LoadFailedDelivery()
        {
            lock (Sync)
            {
                return Load<FailedOrderDataset>(Rows("DeliveryOrderLoad", IsFailed), FailedOrderRow);
            }
        }

        private static bool IsFailed(DataRow order)
        {
            int status = Int(order, "ROUTE_STATUS_ID");
            if (Int(order, "DELIVERED_IND") == 1 || status == Rescheduled || status == Routed)
            {
                return false;
            }
            if (Int(order, "DELIVERY_STATUS_TYP_ID") == NotDelivered)
            {
                return true;
            }
            DataRow route = order.IsNull("ROUTE_ID") ? null : Table("DeliveryRouteLoad").Rows.Find(order["ROUTE_ID"]);
            return status == OnTruck && order.IsNull("DELIVERY_STATUS_TYP_ID") && route != null && !route.IsNull("TRUCK_RETURN_DATETIME");
        }

        private static void FailedOrderRow(DataRow order, DataRow row)
        {
            DataRow note = order.IsNull("NOTE_CODE_ID") ? null : Table("DeliveryNoteCodeLoad").Rows.Find(order["NOTE_CODE_ID"]);
            row["NOTE_CODE_DESCRIPTION"] = note != null ? note["DESCRIPTION"] : DBNull.Value;
            row["DELIVERY_STATUS"] = Int(order, "DELIVERY_STATUS_TYP_ID");
        }

        private static DataRow OrderOf(DataRow stop)
        {
            return stop.IsNull("INVOICE_ID") ? null : Table("DeliveryOrderLoad").Rows.Find(stop["INVOICE_ID"]);
        }

        #endregion
    }

    /// <summary>
    /// The SOAP header the program sends its user name and password in; it is accepted as sent.
    /// </summary>
    public class Authentication : SoapHeader
    {
        public string Username;
        public string Password;
    }
}
