/*
 * Wraps asynchronous Delivery Web API requests for zones, zone MIF data, tax codes and zone types,
 * and for saving a zone. Each internal method stores the caller's AsynchronousCallback in
 * _methodCaller, then starts a Begin call on the DPService from Common.DeliveryWebAPI, passing the
 * service as the async state. The matching private callback ends the request on that instance and
 * passes the result or the exception to the stored callback. Because the pending callback lives in
 * one field, a second request started before the first completes replaces it, and both completions
 * go to the newer caller.
 */
using System;
using System.Collections;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal class ZoneCreationWorker
	{
		#region Member Variables

		/// <summary>
		/// Set just before each Begin call and read by the completion callback, possibly on another
		/// thread; it is not reset afterwards.
		/// </summary>
		AsynchronousCallback _methodCaller;

		#endregion
		
		internal ZoneCreationWorker()
		{
		}

        #region Internal Methods

		/// <summary>
		/// Starts the zone request and returns immediately; the zones are delivered later through
		/// callback by LoadZoneCallback.
		/// </summary>
		internal void LoadZone(AsynchronousCallback callback)
		{
			try
			{
				DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
				AsyncCallback callbackDelegate = new AsyncCallback(this.LoadZoneCallback);

                // Save a reference to the calling thread
				_methodCaller = callback;
				
				Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Calling LoadZone() Delivery Web API method.");
                webService.BeginLoadZone(callbackDelegate, webService);

			}
			catch (MercuryException me)
            {
                // Failures while starting the request are logged and rethrown as MercuryException,
                // with this specific description when the cause is a MercuryException and the
                // Unknown description otherwise.
                string errorDescription = Common.GetErrorDescription(ClientComponentError.ZoneCreationWorkerErrorLoadZone);
                Common.Log.Write(LogLevel.Error,
                    errorDescription, me);
                throw new MercuryException(errorDescription, me);
            }
            catch (Exception ex)
            {
                string errorDescription = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Error,
                    errorDescription, ex);
                throw new MercuryException(errorDescription, ex); 

            }
		}

		/// <summary>
		/// The zones list is copied into an object array for the service. An empty list sends an
		/// empty array. A null list throws NullReferenceException at ToArray, which the general
		/// handler logs and rethrows as a MercuryException with the Unknown description.
		/// </summary>
		internal void LoadMIF(ArrayList zones, AsynchronousCallback callback)
		{
			try
			{
				DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
				AsyncCallback callbackDelegate = new AsyncCallback(this.LoadMIFCallback);

                // Save a reference to the calling thread
				_methodCaller = callback;
				
				Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Calling LoadZone() Delivery Web API method.");
                webService.BeginLoadZoneMIF(zones.ToArray(), callbackDelegate, webService);

			}
			catch (MercuryException me)
            {
                string errorDescription = Common.GetErrorDescription(ClientComponentError.ZoneCreationWorkerErrorLoadMIF);
                Common.Log.Write(LogLevel.Error,
                    errorDescription, me);
                throw new MercuryException(errorDescription, me);
            }
            catch (Exception ex)
            {
                string errorDescription = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Error,
                    errorDescription, ex);
                throw new MercuryException(errorDescription, ex); 

            }
		}

        /// <summary>
        /// Same start pattern, but a MercuryException while starting is described by a fixed
        /// literal text rather than by Common.GetErrorDescription.
        /// </summary>
        internal void LoadTaxCodeList(AsynchronousCallback callback)
        {
            try
            {
                DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
                AsyncCallback callbackDelegate = new AsyncCallback(this.LoadTaxCodeListCallback);

                // Save a reference to the calling thread
                _methodCaller = callback;

                Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Calling GetTaxCodeList() Delivery Web API method.");
                webService.BeginGetTaxCodeList(callbackDelegate, webService);

            }
            catch (MercuryException me)
            {
                string errorDescription = "ZoneCreationWorker - error getting Tax Code list";
                Common.Log.Write(LogLevel.Error,
                    errorDescription, me);
                throw new MercuryException(errorDescription, me);
            }
            catch (Exception ex)
            {
                string errorDescription = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Error,
                    errorDescription, ex);
                throw new MercuryException(errorDescription, ex);

            }
        }

        /// <summary>
        /// Completes the tax code request. On success the result goes to the caller with a null
        /// exception and code 0.
        /// </summary>
        private void LoadTaxCodeListCallback(IAsyncResult ar)
        {
            try
            {
                DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;

                Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Retrieving result from GetTaxCodeList() Delivery Web API.");

                Common.ReturnResults(webService.EndGetTaxCodeList(ar), null, 0, _methodCaller);
            }
            catch (Exception ex)
            {
                // Failures use the Common.ReturnResults variant that takes a message string in
                // place of a ClientComponentError code.
                Common.ReturnResults(null, ex, "Error calling WS GetTaxCodeList", _methodCaller);
            }
        }

        /// <summary>
        /// Starts the zone type request; LoadZoneTypeCallback delivers the result.
        /// </summary>
        internal void LoadZoneType(AsynchronousCallback callback)
		{
			try
			{
				DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
				AsyncCallback callbackDelegate = new AsyncCallback(this.LoadZoneTypeCallback);

                // Save a reference to the calling thread
				_methodCaller = callback;
				
				Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Calling LoadZoneType() Delivery Web API method.");
                webService.BeginLoadZoneType(callbackDelegate, webService);

			}
			catch (MercuryException me)
            {
                string errorDescription = Common.GetErrorDescription(ClientComponentError.ZoneCreationWorkerErrorLoadZoneType);
                Common.Log.Write(LogLevel.Error,
                    errorDescription, me);
                throw new MercuryException(errorDescription, me);
            }
            catch (Exception ex)
            {
                string errorDescription = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Error,
                    errorDescription, ex);
                throw new MercuryException(errorDescription, ex); 

            }
		}

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs when the zone request completes. Any exception, including one from EndLoadZone for
        /// a failed request, is handed to the caller's callback with the zone error code instead of
        /// being thrown.
        /// </summary>
        private void LoadZoneCallback(IAsyncResult ar)
		{
			try
			{
				DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Retrieving result from LoadZone() Delivery Web API method.");
				Common.ReturnResults(webService.EndLoadZone(ar), null, 0, _methodCaller);
			}
			catch (Exception ex)
			{
				Common.ReturnResults(null, ex, ClientComponentError.ZoneCreationWorkerErrorLoadZone, _methodCaller);
			}
		}

		/// <summary>
		/// Ends the MIF request on the service instance carried in AsyncState and reports the
		/// result or the exception through Common.ReturnResults.
		/// </summary>
		private void LoadMIFCallback(IAsyncResult ar)
		{
			try
			{
				DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Retrieving result from LoadZoneMIF() Delivery Web API method.");
				Common.ReturnResults(webService.EndLoadZoneMIF(ar), null, 0, _methodCaller);
			}
			catch (Exception ex)
			{
				Common.ReturnResults(null, ex, ClientComponentError.ZoneCreationWorkerErrorLoadZone, _methodCaller);
			}
		}

		/// <summary>
		/// Same completion pattern as LoadZoneCallback, ending the zone type request.
		/// </summary>
		private void LoadZoneTypeCallback(IAsyncResult ar)
		{
			try
			{
				DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Retrieving result from LoadZoneType() Delivery Web API method.");
				Common.ReturnResults(webService.EndLoadZoneType(ar), null, 0, _methodCaller);
			}
			catch (Exception ex)
			{
				Common.ReturnResults(null, ex, ClientComponentError.ZoneCreationWorkerErrorLoadZoneType, _methodCaller);
			}
		}

		/// <summary>
		/// overWrite is forwarded unchanged to BeginSaveZone. The caller receives the ZoneDataset
		/// returned by the service, which may differ from the one passed in.
		/// </summary>
		internal void SaveZone(ZoneDataset zone, bool overWrite, AsynchronousCallback callback)
		{
			try
			{
				// Get the Web Service instance
				DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
				AsyncCallback callbackDelegate = new AsyncCallback(this.SaveZoneCallback);

				// Must be assigned before BeginSaveZone, since the request can complete and run
				// SaveZoneCallback before this method returns.
				_methodCaller = callback;

                // Send the call to the web service asynchronously.
                Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Calling SaveZone() Delivery Web API method.");
				webService.BeginSaveZone(zone, overWrite, callbackDelegate, webService);
			}
			catch (MercuryException me)
			{
				string errorDescription = Common.GetErrorDescription(ClientComponentError.ZoneCreationWorkerErrorSaveZone);
				Common.Log.Write(LogLevel.Error, errorDescription, me);
				throw new MercuryException(errorDescription, me);
			}
			catch (Exception ex)
			{
				string errorDescription = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, errorDescription, ex);
				throw new MercuryException(errorDescription, ex);
			}
		}
		/// <summary>
		/// Callback method passed to the Web Service's async method. 
		/// This will asynchronously return the result from the web service.
		/// </summary>
		private void SaveZoneCallback(IAsyncResult ar)
		{
			// Success invokes _methodCaller directly with true, an empty AsynchronousError and a
			// one-element object array holding the returned dataset. Failures go through
			// Common.ReturnResults: a MercuryException with the SaveZone code, and any other
			// exception with Unknown.
			try
			{
				// Retrieve the WS instance and set to the same type
				DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;

                // Obtain the data set as a result from the WS
                Common.Log.Write(LogLevel.Debug, "ZoneCreationWorker: Retrieving result from SaveZone() Delivery Web API method.");
				ZoneDataset dataSet;
				// Throws if the request failed. The saved dataset is available only through the
				// out parameter.
				webService.EndSaveZone(ar, out dataSet);

				// Call the requestors callback delegate passing it the resultant data set.
				_methodCaller.Invoke(true, new AsynchronousError(), new object[]{dataSet});
			}
			catch (MercuryException me)
			{
				Common.ReturnResults(null, me, ClientComponentError.ZoneCreationWorkerErrorSaveZone, _methodCaller);
			}
			catch (Exception ex)
			{
				Common.ReturnResults(null, ex, ClientComponentError.Unknown, _methodCaller);
			}
		}

		#endregion
	}
}
