/*
 * Starts asynchronous Delivery Web API requests for stores, priorities, the main store, store
 * details, zone summaries and employees, and routes each reply back to a caller-supplied
 * AsynchronousCallback. Each entry point reads the shared service from Common.DeliveryWebAPI,
 * stores the caller's callback in _methodCaller, and calls the matching Begin method with a
 * private completion handler and the service itself as state. When the request completes, that
 * handler calls the matching End method and passes either the result or the caught exception to
 * Common.ReturnResults. Failures while starting a request are logged and rethrown as
 * MercuryException, while failures while completing one go through ReturnResults instead. All
 * requests share one _methodCaller, so a second call made before the first reply arrives replaces
 * the callback that the first reply will use.
 */
using System;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// One instance keeps one pending caller callback, so callers that need overlapping requests
    /// must wait for each reply or use separate instances.
    /// </summary>
    class CommonWorker
    {
        /// <summary>
        /// Holds the callback of the most recently started request. Every entry point writes it and
        /// every completion handler reads it, so only one caller can be served at a time.
        /// </summary>
        AsynchronousCallback _methodCaller;

        /// <summary>
        /// Constructor
        /// </summary>
        internal CommonWorker()
        {

        }

        /// <summary>
        /// Calls a DeliveryWebAPI with the LoadStore method and defines a callback
        /// listener method
        /// </summary>
        internal void LoadStore(AsynchronousCallback callback)
        {
            // Only the synchronous start of the request is guarded here; errors raised while the
            // reply is being completed surface later in LoadStoreCallback.
            try
            {
                // The service instance is read once per call and later passed as the async state,
                // so begin and end both use this same object.
                DeliveryWebAPI.DPService deliveryAPIService = Common.DeliveryWebAPI;

                AsyncCallback asyncCallback = new AsyncCallback(LoadStoreCallback);

                // The callback is stored before the Begin call so that it is already in place if
                // the request completes, even synchronously, before BeginLoadStore returns.
                _methodCaller = callback;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Calling LoadStore() Delivery Web API method.");

                // The service object is the state argument, so LoadStoreCallback can read it back
                // from IAsyncResult.AsyncState and call EndLoadStore on the instance that began
                // the call.
                deliveryAPIService.BeginLoadStore(asyncCallback, deliveryAPIService);
            }
            catch (MercuryException mercuryException)
            {
                // A MercuryException raised while starting gets the operation-specific
                // description. This clause must stay ahead of the general Exception clause, which
                // would otherwise catch it.
                string displayMessage = Common.GetErrorDescription(ClientComponentError.CommonWorkerErrorLoadStore);
                Common.Log.Write(LogLevel.ERROR,displayMessage, mercuryException);

                // The original exception is kept as the inner exception, so callers always receive
                // a MercuryException but can still reach the cause.
                throw new MercuryException(displayMessage, mercuryException);
            }
            catch (Exception exception)
            {
                // Any other exception is reported with the Unknown description, not an
                // operation-specific one.
                string displayMessage = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.ERROR,displayMessage, exception);

                throw new MercuryException(displayMessage, exception);
            }
        }

        /// <summary>
        /// Calls a DeliveryWebAPI with the LoadPriority method and defines a callback
        /// listener method
        /// </summary>
        internal void LoadPriority(AsynchronousCallback callback)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = Common.DeliveryWebAPI;

                AsyncCallback asyncCallback = new AsyncCallback(LoadPriorityCallback);

                _methodCaller = callback;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Calling LoadPriority() Delivery Web API method.");

                // Same start sequence as LoadStore. LoadPriorityCallback completes it using the
                // service passed as state.
                deliveryAPIService.BeginLoadPriority(asyncCallback, deliveryAPIService);
            }
            catch (MercuryException mercuryException)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.CommonWorkerErrorLoadStore);
                Common.Log.Write(LogLevel.ERROR, displayMessage, mercuryException);

                throw new MercuryException(displayMessage, mercuryException);
            }
            catch (Exception exception)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.ERROR, displayMessage, exception);

                throw new MercuryException(displayMessage, exception);
            }
        }

        /// <summary>
        /// Starts the LoadMainStore request with the same store-callback-then-begin sequence as
        /// LoadStore. LoadMainStoreCallback completes it.
        /// </summary>
        internal void LoadMainStore(AsynchronousCallback callback)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = Common.DeliveryWebAPI;

                AsyncCallback asyncCallback = new AsyncCallback(LoadMainStoreCallback);

                _methodCaller = callback;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Calling LoadStore() Delivery Web API method.");

                // The parameterless BeginLoadMainStore takes only the completion handler and the
                // state.
                deliveryAPIService.BeginLoadMainStore(asyncCallback, deliveryAPIService);
            }
            catch (MercuryException mercuryException)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.CommonWorkerErrorLoadStore);
                Common.Log.Write(LogLevel.ERROR, displayMessage, mercuryException);

                throw new MercuryException(displayMessage, mercuryException);
            }
            catch (Exception exception)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.ERROR, displayMessage, exception);

                throw new MercuryException(displayMessage, exception);
            }
        }

        /// <summary>
        /// Calls a DeliveryWebAPI with the LoadStoreDetails method and defines a callback
        /// listener method
        /// </summary>
        internal void LoadStore(int storeId, AsynchronousCallback callback)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = Common.DeliveryWebAPI;

                AsyncCallback asyncCallback = new AsyncCallback(LoadStoreDetailsCallback);

                _methodCaller = callback;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Calling LoadStore() Delivery Web API method.");

                // No check is made on storeId here. An error the service reports when the call
                // completes reaches the caller through LoadStoreDetailsCallback, not as an
                // exception from this method.
                deliveryAPIService.BeginLoadStoreDetails(storeId, asyncCallback, deliveryAPIService);
            }
            catch (MercuryException mercuryException)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.CommonWorkerErrorLoadStoreDetails);
                Common.Log.Write(LogLevel.ERROR,displayMessage, mercuryException);

                throw new MercuryException(displayMessage, mercuryException);
            }
            catch (Exception exception)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.ERROR,displayMessage, exception);

                throw new MercuryException(displayMessage, exception);
            }
        }

        /// <summary>
        /// Calls a DeliveryWebAPI with the LoadZoneSummaryStore method and defines a callback
        /// listener method
        /// </summary>
        internal void LoadZoneSummary(int storeId, DateTime date, string priorityIDList, AsynchronousCallback callback)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = Common.DeliveryWebAPI;

                AsyncCallback asyncCallback = new AsyncCallback(LoadZoneSummaryStoreCallback);

                _methodCaller = callback;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Calling LoadZoneSummaryStore() Delivery Web API method.");

                // BeginLoadZoneSummaryStore takes the date before storeId, which is the reverse of
                // this method's parameter order. priorityIDList is forwarded unchanged.
                deliveryAPIService.BeginLoadZoneSummaryStore(date, storeId, priorityIDList, asyncCallback, deliveryAPIService);
            }
            catch (MercuryException mercuryException)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.CommonWorkerErrorLoadZoneSummary);
                Common.Log.Write(LogLevel.ERROR,displayMessage, mercuryException);

                throw new MercuryException(displayMessage, mercuryException);
            }
            catch (Exception exception)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.ERROR,displayMessage, exception);

                throw new MercuryException(displayMessage, exception);
            }
        }

        /// <summary>
        /// Calls a DeliveryWebAPI with the LoadZoneSummaryByDate method and defines a callback
        /// listener method
        /// </summary>
        internal void LoadZoneSummary(DateTime date, string priorityIDList, AsynchronousCallback callback)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = Common.DeliveryWebAPI;

                AsyncCallback asyncCallback = new AsyncCallback(LoadZoneSummaryDateCallback);

                _methodCaller = callback;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Calling LoadZoneSummaryByDate() Delivery Web API method.");

                // Without a storeId, the request goes to the date-only LoadZoneSummaryByDate
                // operation, which LoadZoneSummaryDateCallback completes.
                deliveryAPIService.BeginLoadZoneSummaryByDate(date, priorityIDList, asyncCallback, deliveryAPIService);
            }
            catch (MercuryException mercuryException)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.CommonWorkerErrorLoadZoneSummary);
                Common.Log.Write(LogLevel.ERROR,displayMessage, mercuryException);

                throw new MercuryException(displayMessage, mercuryException);
            }
            catch (Exception exception)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.ERROR,displayMessage, exception);

                throw new MercuryException(displayMessage, exception);
            }
        }


        /// <summary>
        /// Calls a DeliveryWebAPI with the LoadEmp method and defines a callback
        /// listener method
        /// </summary>
        internal void LoadEmp(AsynchronousCallback callback)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = Common.DeliveryWebAPI;

                AsyncCallback asyncCallback = new AsyncCallback(LoadEmpCallback);

                _methodCaller = callback;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Calling LoadEmp() Delivery Web API method.");

                // Same start sequence as LoadStore. LoadEmpCallback completes it.
                deliveryAPIService.BeginLoadEmp(asyncCallback, deliveryAPIService);
            }
            catch (MercuryException mercuryException)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.CommonWorkerErrorLoadEmp);
                Common.Log.Write(LogLevel.ERROR, displayMessage, mercuryException);

                throw new MercuryException(displayMessage, mercuryException);
            }
            catch (Exception exception)
            {
                string displayMessage = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.ERROR, displayMessage, exception);

                throw new MercuryException(displayMessage, exception);
            }
        }


        /// <summary>
        /// Accepts a generic object for the return type of the LoadStore method
        /// </summary>
        private void LoadStoreCallback(IAsyncResult ar)
        {
            try
            {
                // The cast holds only because every Begin call in this class passes the service
                // object as its last, state argument. Any other state would throw
                // InvalidCastException here, and the catch below would report it.
                DeliveryWebAPI.DPService deliveryAPIService = (DeliveryWebAPI.DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Retrieving result from the LoadStore() Delivery Web API method.");

                // EndLoadStore returns the reply or rethrows an error raised during the call. On
                // success, the result goes to ReturnResults with a null exception and 0 as the
                // error code, together with the stored callback.
                Common.ReturnResults(deliveryAPIService.EndLoadStore(ar), null, 0, _methodCaller);
            }
            catch (Exception exception)
            {
                // The handler may run on a thread other than the caller's, so the exception is not
                // rethrown. Instead, a null result, the exception and this operation's error code
                // are handed to ReturnResults.
                Common.ReturnResults(null, exception, ClientComponentError.CommonWorkerErrorLoadStore, _methodCaller);
            }
        }

        /// <summary>
        /// Accepts a generic object for the return type of the LoadPriority method
        /// </summary>
        private void LoadPriorityCallback(IAsyncResult ar)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = (DeliveryWebAPI.DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Retrieving result from the LoadPriority() Delivery Web API method.");

                // Success path mirrors LoadStoreCallback: EndLoadPriority's result, a null
                // exception and 0 go to the stored callback.
                Common.ReturnResults(deliveryAPIService.EndLoadPriority(ar), null, 0, _methodCaller);
            }
            catch (Exception exception)
            {
                // A failure while ending the priority request is reported with the
                // priority-specific error code.
                Common.ReturnResults(null, exception, ClientComponentError.CommonWorkerErrorLoadPriority, _methodCaller);
            }
        }

        private void LoadMainStoreCallback(IAsyncResult ar)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = (DeliveryWebAPI.DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Retrieving result from the LoadStore() Delivery Web API method.");

                // EndLoadMainStore must receive the same IAsyncResult that BeginLoadMainStore
                // produced, which is the one this handler was given.
                Common.ReturnResults(deliveryAPIService.EndLoadMainStore(ar), null, 0, _methodCaller);
            }
            catch (Exception exception)
            {
                Common.ReturnResults(null, exception, ClientComponentError.CommonWorkerErrorLoadStore, _methodCaller);
            }
        }

        /// <summary>
        /// Accepts a generic object for the return type of the LoadStoreDetails method
        /// </summary>
        private void LoadStoreDetailsCallback(IAsyncResult ar)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = (DeliveryWebAPI.DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Retrieving result from the LoadStore() Delivery Web API method.");

                // The details result goes to whichever callback _methodCaller holds now, which is
                // the latest caller's if another request started meanwhile.
                Common.ReturnResults(deliveryAPIService.EndLoadStoreDetails(ar), null, 0, _methodCaller);
            }
            catch (Exception exception)
            {
                Common.ReturnResults(null, exception, ClientComponentError.CommonWorkerErrorLoadStoreDetails, _methodCaller);
            }
        }

        /// <summary>
        /// Accepts a generic object for the return type of the LoadZoneSummaryStore method
        /// </summary>
        private void LoadZoneSummaryStoreCallback(IAsyncResult ar)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = (DeliveryWebAPI.DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Retrieving result from the LoadZoneSummaryStore() Delivery Web API method.");

                // Completes the store-specific zone summary started by the four-argument
                // LoadZoneSummary overload.
                Common.ReturnResults(deliveryAPIService.EndLoadZoneSummaryStore(ar), null, 0, _methodCaller);
            }
            catch (Exception exception)
            {
                // Both zone summary handlers report failures with the same zone-summary error
                // code, so the code alone does not show which overload failed.
                Common.ReturnResults(null, exception, ClientComponentError.CommonWorkerErrorLoadZoneSummary, _methodCaller);
            }
        }

        /// <summary>
        /// Accepts a generic object for the return type of the LoadZoneSummaryByDate method
        /// </summary>
        private void LoadZoneSummaryDateCallback(IAsyncResult ar)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = (DeliveryWebAPI.DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Retrieving result from the LoadZoneSummaryByDate() Delivery Web API method.");

                // Completes the date-only zone summary request. Its result is passed on unchanged,
                // with no conversion in this class.
                Common.ReturnResults(deliveryAPIService.EndLoadZoneSummaryByDate(ar), null, 0, _methodCaller);
            }
            catch (Exception exception)
            {
                Common.ReturnResults(null, exception, ClientComponentError.CommonWorkerErrorLoadZoneSummary, _methodCaller);
            }
        }


        /// <summary>
        /// Accepts a generic object for the return type of the LoadEmp method
        /// </summary>
        private void LoadEmpCallback(IAsyncResult ar)
        {
            try
            {
                DeliveryWebAPI.DPService deliveryAPIService = (DeliveryWebAPI.DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.DEBUG, "CommonWorker: Retrieving result from LoadEmp() Delivery Web API method.");

                // EndLoadEmp's result goes to ReturnResults unchanged, with a null exception and 0
                // as the error code.
                Common.ReturnResults(deliveryAPIService.EndLoadEmp(ar), null, 0, _methodCaller);
            }
            catch (Exception exception)
            {
                // As in the other handlers, a null result and the exception go to the same stored
                // callback, so the caller receives both success and failure through one entry
                // point.
                Common.ReturnResults(null, exception, ClientComponentError.RoutingWorkerErrorLoadDriver, _methodCaller);
            }
        }


    }
}
