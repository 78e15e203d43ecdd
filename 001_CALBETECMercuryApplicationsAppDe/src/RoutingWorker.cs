using System;
using System.Collections;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// Besides the pending caller delegate the class keeps no state, so one instance can serve
    /// successive requests; the proxy is fetched again on every request rather than held by the
    /// instance.
    /// </summary>
    internal class RoutingWorker
    {
        /// <summary>
        /// Assigned by every request method just before its Begin call and read by every completion
        /// method when it fires. It is null until the first request and is never cleared, so after
        /// a result is delivered it still points at the last delegate.
        /// </summary>
        private AsynchronousCallback _methodCaller;

        /// <summary>
        /// Nothing to set up here, because neither the proxy nor the delegate is needed until a
        /// request method runs.
        /// </summary>
        internal RoutingWorker()
        {
        }

        #region Routing

        /// <summary>
        /// Starts an asynchronous zone lookup for the IDs in zones and returns at once; the data
        /// reaches callback later through LoadZoneCallback. The ArrayList is flattened to object[]
        /// for the proxy, so an empty list sends an empty array, and a null list fails inside the
        /// try and surfaces as a MercuryException built from the Unknown description.
        /// </summary>
        internal void LoadZone(ArrayList zones, AsynchronousCallback callback)
        {
            // Everything from fetching the proxy to issuing Begin sits inside the try, so any
            // failure to start the request is logged and rethrown as MercuryException rather than
            // escaping as a raw exception.
            try
            {
                // Read once and reused below both as the object that issues Begin and as the async
                // state, so the completion method calls End on this same instance without reading
                // Common.DeliveryWebAPI again.
                DPService webservice = Common.DeliveryWebAPI;
                // The proxy invokes this delegate when the request completes, which may be on a
                // different thread from the one that called LoadZone.
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadZoneCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadZoneByID() Delivery Web API method.");
                // The last argument is the async state that LoadZoneCallback casts back to
                // DPService. The delegate field was already assigned above, so even when this line
                // throws, the previously stored delegate has been replaced.
                webservice.BeginLoadZoneByID(zones.ToArray(), asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                // A MercuryException raised while starting the call gets the zone-specific
                // description, so both the log entry and the new exception name the failed
                // operation; the original is kept as the inner exception.
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadZone);
                Common.Log.Write(LogLevel.Fatal, s, es);
                // Rethrowing a fresh MercuryException means callers of these request methods only
                // see that type, with the original chained as the inner exception.
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                // Any other exception, such as a NullReferenceException from a null zones list, is
                // described with the generic Unknown text instead of the zone text.
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads orders for the given zones, delivery date and store, with designOrders and
        /// priorityIDList forwarded unchanged; the result comes back through
        /// LoadOrderByZoneCallback.
        /// </summary>
        internal void LoadOrder(ArrayList zones, DateTime deliveryDate, int storeId, bool designOrders, string priorityIDList, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadOrderByZoneCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadOrderByZone() Delivery Web API method.");
                // No parsing or validation of storeId, designOrders or priorityIDList happens
                // here; a null or empty priorityIDList goes out exactly as given.
                webservice.BeginLoadOrderByZone(zones.ToArray(), deliveryDate, storeId, designOrders, priorityIDList, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                // All six LoadOrder overloads share the RoutingWorkerErrorLoadOrder description,
                // so this text alone does not tell which overload failed to start.
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadOrder);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Overload that selects orders by a single orders string instead of a zone list, for one
        /// store and date; completion is handled by LoadOrderByOrderListCallback.
        /// </summary>
        internal void LoadOrder(string orders, DateTime deliveryDate, int storeId, bool designOrders, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadOrderByOrderListCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadOrderByOrderList() Delivery Web API method.");
                // The orders string is neither trimmed nor null-checked, unlike orderId in the
                // single-order overload, so padding or null reaches the service exactly as passed.
                webservice.BeginLoadOrderByOrderList(orders, deliveryDate, storeId, designOrders, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadOrder);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Overload without a storeId that requests orders across all stores; its completion goes
        /// to LoadOrderAllStoreCallback. It differs from the zone-and-store overload only by the
        /// missing int, so adding or removing a parameter here can change which overload existing
        /// calls bind to.
        /// </summary>
        internal void LoadOrder(ArrayList zones, DateTime deliveryDate, bool designOrders, string priorityIDList, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadOrderAllStoreCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadOrderByZone() Delivery Web API method.");
                // Same zone array, date, design flag and priority list as the store-specific
                // version, minus storeId.
                webservice.BeginLoadOrderAllStore(zones.ToArray(), deliveryDate, designOrders, priorityIDList, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadOrder);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads orders for the given routes on a delivery date for one store. Its signature
        /// differs from the zone overloads only in argument count and types, so the ArrayList here
        /// is a route list, not zones.
        /// </summary>
        internal void LoadOrder(ArrayList routeList, DateTime deliveryDate, int storeId, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadOrderByRoutesCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadOrderByRoutes() Delivery Web API method.");
                // The route list is flattened to object[]; an empty list sends an empty array, and
                // a null list fails here and is reported with the Unknown description.
                webservice.BeginLoadOrderByRoutes(routeList.ToArray(), deliveryDate, storeId, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadOrder);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads one order identified by orderId for a date and store, delivered through
        /// LoadOrderCallback.
        /// </summary>
        internal void LoadOrder(DateTime deliveryDate, int storeId, string orderId, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadOrderCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadOrder() Delivery Web API method.");
                // orderId is trimmed before sending, so " 123 " goes out as "123"; a null orderId
                // throws NullReferenceException at this point, which the general catch reports
                // with the Unknown description.
                webservice.BeginLoadOrder(deliveryDate, storeId, orderId.Trim(), asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadOrder);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads orders matching both a zone list and a route list for one store and date; both
        /// lists are converted to object[], so either one being null fails before the request
        /// starts.
        /// </summary>
        internal void LoadOrder(ArrayList zone, DateTime deliveryDate, int storeId, ArrayList routeList, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadOrderByZonesAndRoutesCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadOrder() Delivery Web API method.");
                // Arguments go out as zones, date, store, routes, while this method takes them as
                // zones, date, store, routes, callback; keep both orders aligned if either list
                // changes.
                webservice.BeginLoadOrderByZonesAndRoutes(zone.ToArray(),
                  deliveryDate,
                  storeId,
                  routeList.ToArray(),
                  asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadOrder);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads line items for the invoices in invoiceList; results arrive through
        /// LoadItemsCallback.
        /// </summary>
        internal void LoadItems(ArrayList invoiceList, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadItemsCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadItems() Delivery Web API method.");
                // An empty invoiceList sends an empty array, and a null one fails here and is
                // reported with the Unknown description.
                webservice.BeginLoadItems(invoiceList.ToArray(), asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadItems);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads route records for the given routes. The other two LoadRoute overloads fetch
        /// completed routes or all routes of one store, and all three share the
        /// RoutingWorkerErrorLoadRoute description.
        /// </summary>
        internal void LoadRoute(ArrayList routes, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadRouteCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadRoute() Delivery Web API method.");
                webservice.BeginLoadRoute(routes.ToArray(), asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadRoute);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Variant that passes completeInd straight to the completed-routes call; the int is
        /// neither checked nor mapped here, so its meaning is whatever the service gives it.
        /// </summary>
        internal void LoadRoute(ArrayList routes, int completeInd, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadRouteCompleteCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadRouteCompleted() Delivery Web API method.");
                // Begin and End must stay paired: LoadRouteCompleteCallback calls
                // EndLoadCompletedRoutes, matching this BeginLoadCompletedRoutes.
                webservice.BeginLoadCompletedRoutes(routes.ToArray(), completeInd, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadRoute);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads all routes for one store on one delivery date, so no route list is needed;
        /// completion is handled by LoadRouteByStoreCallback.
        /// </summary>
        internal void LoadRoute(int storeId, DateTime deliveryDate, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadRouteByStoreCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadCompletedRoutes() Delivery Web API method.");
                webservice.BeginLoadRouteByStore(storeId, deliveryDate, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadRoute);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Fetches the saved route summary for a store, date and orderNumber; orderNumber is sent
        /// without trimming, in contrast with the single-order LoadOrder overload.
        /// </summary>
        internal void LoadSavedRouteSummary(int storeID, DateTime date, string orderNumber, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadSavedRouteSummaryCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadSavedRouteSummary() Delivery Web API method.");
                // Parameters go out in the same order they arrive: store, date, order number, then
                // callback and state.
                webservice.BeginLoadSavedRouteSummary(storeID, date, orderNumber, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadSavedRouteSummary);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Fetches the in-progress route summary for a store and date, delivered through
        /// LoadInProgressRouteSummaryCallback.
        /// </summary>
        internal void LoadInProgressRouteSummary(int storeID, DateTime date, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadInProgressRouteSummaryCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadInProgressRouteSummary() Delivery Web API method.");
                webservice.BeginLoadInProgressRouteSummary(storeID, date, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadInProgressRouteSummary);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads stops for the given routes; it takes the same route list shape as LoadRoute and
        /// LoadGPS.
        /// </summary>
        internal void LoadStop(ArrayList routes, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadStopCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadStop() Delivery Web API method.");
                webservice.BeginLoadStop(routes.ToArray(), asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadStop);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Requests the driver list with no filter argument, so the only input is the delegate that
        /// receives the result through LoadDriverCallback.
        /// </summary>
        internal void LoadDriver(AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadDriverCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadDriver() Delivery Web API method.");
                webservice.BeginLoadDriver(asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadDriver);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Requests the truck list with no filter argument; the result reaches the delegate through
        /// LoadTruckCallback.
        /// </summary>
        internal void LoadTruck(AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadTruckCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadTruck() Delivery Web API method.");
                webservice.BeginLoadTruck(asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadTruck);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Requests the remote device list with no filter argument; the result reaches the delegate
        /// through LoadRemoteDevicesCallback.
        /// </summary>
        internal void LoadRemoteDevices(AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadRemoteDevicesCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadRemoteDevices() Delivery Web API method.");
                webservice.BeginLoadRemoteDevices(asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadRemoteDevices);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Asks whether a route named routeName already exists on deliveryDate. The answer comes
        /// only through IsRouteExistsCallback, so callers must wait for the delegate rather than
        /// reading a return value.
        /// </summary>
        internal void IsRouteExists(DateTime deliveryDate, string routeName, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.IsRouteExistsCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling IsRouteExists() Delivery Web API method.");
                webservice.BeginIsRouteExists(deliveryDate, routeName, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorIsRouteExists);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Sends the route and stop datasets for saving, with overWrite passed straight through.
        /// Unlike the load methods, success is delivered by invoking the delegate directly with the
        /// two datasets returned by the service.
        /// </summary>
        internal void Save(RouteDataset routes, RouteStopDataset stops, bool overWrite, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.SaveRouteCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling SaveRoute() Delivery Web API method.");
                webservice.BeginSaveRoute(routes, stops, overWrite, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorSaveRoute);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Changes the status of a route and its tickets by routeID, with modifyData passed
        /// through. Its error handling departs from the other methods: the MercuryException branch
        /// uses a fixed message, and its completion reports errors with a string rather than an
        /// error code.
        /// </summary>
        internal void ModifyRouteAndTicketStatus(int routeID, bool modifyData, AsynchronousCallback callback)
        {
            try
            {
                DPService  webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.ModifyRouteAndTicketStatusCallback);
                   //store off the callback until the call back method is called
                _methodCaller = callback;

                        //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling ModifyRouteAndTicketStatus() Delivery Web API method.");
                webservice.BeginModifyRouteAndTicketStatus(routeID, modifyData, asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                // A literal message is used instead of Common.GetErrorDescription, so this text
                // does not come from the shared error table and any change to its wording is made
                // here.
                string s = "Routing Worker Error:Calling ModifyRouteAndTicketStatusData.";
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        /// <summary>
        /// Loads GPS data for the given routes; results come back through LoadGPSDataCallback.
        /// </summary>
        internal void LoadGPS(ArrayList routes, AsynchronousCallback callback)
        {
            try
            {
                DPService webservice = Common.DeliveryWebAPI;
                AsyncCallback asyncCallback = new AsyncCallback(this.LoadGPSDataCallback);
                //store off the callback until the call back method is called
                _methodCaller = callback;

                //call the service
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Calling LoadGPSData() Delivery Web API method.");
                // A null routes list fails here and is reported with the Unknown description; an
                // empty one sends an empty array.
                webservice.BeginLoadGPSData(routes.ToArray(), asyncCallback, webservice);
            }
            catch (MercuryException es)
            {
                string s = Common.GetErrorDescription(ClientComponentError.RoutingWorkerErrorLoadGPSData);
                Common.Log.Write(LogLevel.Fatal, s, es);
                throw new MercuryException(s, es);
            }
            catch (Exception ex)
            {
                string s = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, s, ex);
                throw new MercuryException(s, ex);
            }
        }

        #endregion //routing

        #region Web Service CallBack
        /// <summary>
        /// Runs when the zone request finishes. End both returns the data and rethrows any error
        /// from the service or transport, so keeping it inside the try turns a remote failure into
        /// an error report to the caller instead of an unhandled exception on the callback thread.
        /// </summary>
        private void LoadZoneCallback(IAsyncResult ar)
        {
            try
            {
                // Recovers the proxy passed as async state in LoadZone, so End is called on the
                // same instance that issued Begin.
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadZoneByID() Delivery Web API method.");
                // The literal 0 converts implicitly to the error enum, so this reports success
                // with no exception and no error code. The delegate used is whichever one
                // _methodCaller holds when this runs, not necessarily the one given to LoadZone.
                Common.ReturnResults(service.EndLoadZoneByID(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                // On failure the result is null and the exception plus the zone error code go to
                // the same delegate; nothing is rethrown, so the caller learns of the failure only
                // this way.
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadZone, this._methodCaller);
            }
        }

        /// <summary>
        /// Same shape as the other completion methods: End on the proxy taken from the async state,
        /// then ReturnResults with the data or the exception.
        /// </summary>
        private void LoadGPSDataCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadGPSData() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadGPSData(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadZone, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the zone-and-store order load; the End result is forwarded unchanged,
        /// with any exception tagged as an order-load error.
        /// </summary>
        private void LoadOrderByZoneCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadOrderByZone() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadOrderByZone(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadOrder, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the order-list load; the orders string request started in the string
        /// overload of LoadOrder ends here.
        /// </summary>
        private void LoadOrderByOrderListCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadOrderByOrderList() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadOrderByOrderList(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadOrder, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the all-store order load; any exception, including one from the cast or
        /// End, is reported with the order-load code.
        /// </summary>
        private void LoadOrderAllStoreCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadOrderAllStore() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadOrderAllStore(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadOrder, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the route-based order load; the data from End is passed through without
        /// inspection.
        /// </summary>
        private void LoadOrderByRoutesCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadOrderByRoutes() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadOrderByRoutes(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadOrder, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the single-order load started with a trimmed orderId.
        /// </summary>
        private void LoadOrderCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadOrder() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadOrder(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadOrder, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the combined zone-and-route order load; End must be the ByZonesAndRoutes
        /// variant to match the Begin call.
        /// </summary>
        private void LoadOrderByZonesAndRoutesCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadOrderByZonesAndRoutes() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadOrderByZonesAndRoutes(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadOrder, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the item load; errors are tagged with the items code rather than the
        /// order code.
        /// </summary>
        private void LoadItemsCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadItems() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadItems(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadItems, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the plain route load by route list.
        /// </summary>
        private void LoadRouteCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadRoute() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadRoute(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadRoute, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the completed-routes load started by the completeInd overload of
        /// LoadRoute.
        /// </summary>
        private void LoadRouteCompleteCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadRouteCompleted() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadCompletedRoutes(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadRoute, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the all-routes-of-a-store load; shares the route error code with the
        /// other two route completions.
        /// </summary>
        private void LoadRouteByStoreCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadRouteByStore() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadRouteByStore(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadRoute, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the saved route summary; its error code is specific to that summary.
        /// </summary>
        private void LoadSavedRouteSummaryCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadSavedRouteSummary() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadSavedRouteSummary(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadSavedRouteSummary, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the in-progress route summary; its error code is separate from the
        /// saved-summary one.
        /// </summary>
        private void LoadInProgressRouteSummaryCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadInProgressRouteSummary() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadInProgressRouteSummary(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadInProgressRouteSummary, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the stop load; errors carry the stop code.
        /// </summary>
        private void LoadStopCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadStop() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadStop(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadStop, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the driver list; errors carry the driver code.
        /// </summary>
        private void LoadDriverCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadDriver() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadDriver(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadDriver, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the truck list; errors carry the truck code.
        /// </summary>
        private void LoadTruckCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadTruck() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadTruck(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadTruck, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the remote device list; errors carry the remote-device code.
        /// </summary>
        private void LoadRemoteDevicesCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from LoadRemoteDevices() Delivery Web API method.");
                Common.ReturnResults(service.EndLoadRemoteDevices(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorLoadRemoteDevices, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for the route-existence check; the value from End is handed on without
        /// interpretation, so how it is read is left to the receiving delegate.
        /// </summary>
        private void IsRouteExistsCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from IsRouteExists() Delivery Web API method.");

                Common.ReturnResults(service.EndIsRouteExists(ar), null, 0, this._methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.RoutingWorkerErrorIsRouteExists, this._methodCaller);
            }
        }

        /// <summary>
        /// EndSaveRoute yields its data through two out parameters, so success is reported by
        /// invoking the delegate directly with true, a new AsynchronousError and an object[]
        /// holding routes then stops; callers read the datasets by that position.
        /// </summary>
        private void SaveRouteCallback(IAsyncResult ar)
        {
            try
            {
                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from SaveRoute() Delivery Web API method.");

                // The null initial values are always overwritten on a normal return, because an
                // out parameter must be assigned by EndSaveRoute before it returns.
                RouteDataset routes = null;
                RouteStopDataset stops = null;
                service.EndSaveRoute(ar, out routes, out stops);
                // If the delegate itself throws here, the catch blocks below report that exception
                // to the same delegate through ReturnResults, so the delegate can be invoked twice
                // for one save.
                _methodCaller(true, new AsynchronousError(), new object[] {routes, stops });

            }
            catch (MercuryException mex){
                // A MercuryException from EndSaveRoute or from the delegate is tagged with the
                // save-route error code.
                Common.ReturnResults(null, mex, ClientComponentError.RoutingWorkerErrorSaveRoute, this._methodCaller);
            }
            catch (Exception ex)
            {
                // Every other exception is tagged Unknown, whereas the load completions use their
                // own operation's code for all exceptions.
                Common.ReturnResults(null, ex, ClientComponentError.Unknown, this._methodCaller);
            }
        }

        /// <summary>
        /// Completion for ModifyRouteAndTicketStatus; on success it forwards the End result through
        /// ReturnResults like the load completions.
        /// </summary>
        private void ModifyRouteAndTicketStatusCallback(IAsyncResult ar)
        {
            try
            {

                DPService service = (DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "RoutingWorker: Retrieving result from ModifyRouteAndTicketStatus() Delivery Web API method.");
                Common.ReturnResults(service.EndModifyRouteAndTicketStatus(ar), null, 0, this._methodCaller);
                
            }
            catch (Exception ex)
            {                
                    // Here ReturnResults receives a message string instead of a
                    // ClientComponentError value, so the description reaching the delegate comes
                    // from this text rather than the error table.
                    Common.ReturnResults(null, ex, "RoutingWorker:Error:Retrieving result from ModifyRouteAndTicketStatus().", this._methodCaller);
            }
        }

        #endregion
    }
}
