/*
 * Starts asynchronous calls on the delivery web service to load failed deliveries, reroute a
 * failed order and update order data, then passes each outcome to a caller-supplied
 * AsynchronousCallback. Each internal method stores the caller's callback in one shared field and
 * begins the service call, passing the service proxy as the async state. The matching private
 * callback casts that state back, ends the call and hands the result or the error to the stored
 * callback. Since only one callback is held, a call that finishes after another has started
 * reports to the most recently stored callback. Errors raised while starting a call are logged and
 * rethrown as MercuryException.
 */
namespace CALBETEC.Mercury.Applications.AppDelivery {
    using System;

    using CALBETEC.Mercury.Common;
    using AppDelivery.DeliveryWebAPI;

    /// <summary>
    /// Calls the delivery web service asynchronously and returns the results to a callback.
    /// </summary>
    internal class DeliveryWorker {
        #region Private variables
        /// <summary>
        /// The callback for the call in flight, which every completion callback reads. Each
        /// internal method overwrites it.
        /// </summary>
        private AsynchronousCallback _methodCaller = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        internal DeliveryWorker() {
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Retrieves the all failed delivery.
        /// </summary>
        internal void LoadFailedDelivery(AsynchronousCallback callback) {
            try {
                DPService service = Common.DeliveryWebAPI;
                System.AsyncCallback callBack = new System.AsyncCallback(LoadFailedDeliveryCallback);

                // Stored before the Begin call because the completion callback reads this field
                // and may run as soon as the call completes, possibly before Begin returns.
                _methodCaller = callback;
                Common.Log.Write(LogLevel.Debug, "DeliveryWorker: Calling LoadFailedDelivery() Delivery Web API method.");
                // The proxy is passed as the async state so LoadFailedDeliveryCallback can call
                // EndLoadFailedDelivery on the same instance that started the call.
                service.BeginLoadFailedDelivery(callBack, service);
            }
            catch (CALBETEC.Mercury.Common.MercuryException me) {
                string msg = Common.GetErrorDescription(ClientComponentError.DeliveryWorkerErrorLoadFailedDelivery);
                Common.Log.Write(LogLevel.Error, msg, me);
                throw new MercuryException(msg, me);
            }
            catch (Exception e) {
                string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Error, msg, e);
                throw new MercuryException(msg, e);
            }
        }
        /// <summary>
        /// Reroutes the failed order.
        /// </summary>
        internal void Reroute(FailedOrderDataset reRoute, bool overWrite, AsynchronousCallback callback) {
            try {
                DPService service = Common.DeliveryWebAPI;
                System.AsyncCallback callBack = new System.AsyncCallback(RerouteCallback);

                _methodCaller = callback;
                Common.Log.Write(LogLevel.Debug, "DeliveryWorker: Calling Reroute() Delivery Web API method.");
                // The dataset and overwrite flag go to the service unchanged. The proxy again
                // travels as the async state for RerouteCallback.
                service.BeginReroute(reRoute, overWrite, callBack, service);
            }
            catch (CALBETEC.Mercury.Common.MercuryException me) {
                string msg = Common.GetErrorDescription(ClientComponentError.DeliveryWorkerErrorReroute);
                Common.Log.Write(LogLevel.Error, msg, me);
                throw new MercuryException(msg, me);
            }
            catch (Exception e) {
                string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Error, msg, e);
                throw new MercuryException(msg, e);
            }
        }

        /// <summary>
        /// Updates the order data.
        /// </summary>
        internal void UpdateOrderData(OrderDataset orderData, bool overWrite, AsynchronousCallback callback) {
            try {

                DPService service = Common.DeliveryWebAPI;
                System.AsyncCallback callBack = new System.AsyncCallback(UpdateOrderDataCallback);

                _methodCaller = callback;
                Common.Log.Write(LogLevel.Debug, "DeliveryWorker: Calling Reroute() Delivery Web API method.");
                // Completion is handled by UpdateOrderDataCallback, which receives the updated
                // OrderDataset through the out parameter of EndUpdateOrderData.
                service.BeginUpdateOrderData(orderData, overWrite, callBack, service);
            }
            catch (CALBETEC.Mercury.Common.MercuryException me) {
                string msg = Common.GetErrorDescription(ClientComponentError.DeliveryWorkerErrorReroute);
                Common.Log.Write(LogLevel.Error, msg, me);
                throw new MercuryException(msg, me);
            }
            catch (Exception e) {
                string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Error, msg, e);
                throw new MercuryException(msg, e);
            }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Runs when the service call completes. Any failure here is reported through the stored
        /// callback instead of being thrown.
        /// </summary>
        private void LoadFailedDeliveryCallback(IAsyncResult ar) {
            try {
                DPService service = (DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.Debug, "DeliveryWorker: Retrieving result from the LoadFailedDelivery() Delivery Web API method.");
                // On success the result goes to ReturnResults with a null exception and error code
                // 0.
                Common.ReturnResults(service.EndLoadFailedDelivery(ar), null, 0, _methodCaller);
            }
            catch (Exception ex) {
                // Any exception from ending the call, including a fault returned by the service,
                // is passed to the caller with the LoadFailedDelivery error code.
                Common.ReturnResults(null, ex, ClientComponentError.DeliveryWorkerErrorLoadFailedDelivery, _methodCaller);
            }
        }
        /// <summary>
        /// Ends the reroute call and reports the FailedOrderDataset that EndReroute returns through
        /// its out parameter.
        /// </summary>
        private void RerouteCallback(IAsyncResult ar) {
            try {
                FailedOrderDataset dataSet = null;

                DPService service = (DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.Debug, "DeliveryWorker: Retrieving result from Reroute() Delivery Web API method.");
                service.EndReroute(ar, out dataSet);
                // Success calls the stored callback directly with true, an empty AsynchronousError
                // and the returned dataset, rather than going through ReturnResults.
                this._methodCaller(true, new AsynchronousError(), dataSet);
            }
            catch (CALBETEC.Mercury.Common.MercuryException me) {
                // A MercuryException is reported with the reroute error code, and any other
                // exception with Unknown.
                Common.ReturnResults(null, me, ClientComponentError.DeliveryWorkerErrorReroute, _methodCaller);
            }
            catch (Exception ex) {
                Common.ReturnResults(null, ex, ClientComponentError.Unknown, _methodCaller);
            }
        }
        /// <summary>
        /// Mirrors RerouteCallback for the order data update, reporting the OrderDataset returned
        /// by EndUpdateOrderData.
        /// </summary>
        private void UpdateOrderDataCallback(IAsyncResult ar) {
            try {
                OrderDataset dataSet = null;

                DPService service = (DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.Debug, "DeliveryWorker: Retrieving result from Reroute() Delivery Web API method.");
                service.EndUpdateOrderData(ar, out dataSet);
                // As in RerouteCallback, success reports true with an empty AsynchronousError and
                // the dataset.
                this._methodCaller(true, new AsynchronousError(), dataSet);
            }
            catch (CALBETEC.Mercury.Common.MercuryException me) {
                Common.ReturnResults(null, me, ClientComponentError.DeliveryWorkerErrorReroute, _methodCaller);
            }
            catch (Exception ex) {
                Common.ReturnResults(null, ex, ClientComponentError.Unknown, _methodCaller);
            }
        }
        #endregion
    }
}
