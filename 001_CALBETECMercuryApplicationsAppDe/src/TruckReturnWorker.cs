/*
 * Wraps asynchronous Delivery Web API requests for truck returns, truck stops, note codes and
 * delivery status. Each internal method stores the caller's AsynchronousCallback in _methodCaller
 * and then starts a Begin call on the DPService from Common.DeliveryWebAPI, passing that same
 * service as the async state. When the request completes, the matching private callback casts
 * AsyncState back to DPService, calls the End method and hands the result or the exception to the
 * stored callback. One field holds the pending callback, so each instance expects one outstanding
 * request; a second call started before the first completes sends both completions to the newer
 * callback.
 */
using System;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal class TruckReturnWorker
	{
		#region Member Variables

		/// <summary>
		/// Written by every Load and Save method just before its Begin call, and read later by the
		/// completion callback, which may run on another thread. It is never cleared, so it keeps
		/// the last caller's delegate.
		/// </summary>
		AsynchronousCallback _methodCaller;

		#endregion
		
		internal TruckReturnWorker()
		{
		}

		#region Internal Methods

		/// <summary>
		/// Returns as soon as the request is started; the truck return data reaches the caller only
		/// through callback. Only failures while starting the request are thrown here, as a
		/// MercuryException; failures of the request itself reach the callback instead.
		/// </summary>
		internal void LoadTruckReturn(int storeId, DateTime date, string orderNumber, AsynchronousCallback callback)
		{
			try
			{
				// The service object is passed again as the state argument of the Begin call, so
				// the callback can finish the request on that same instance.
				DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
				AsyncCallback callbackDelegate = new AsyncCallback(this.LoadTruckReturnCallback);

				// Save a reference to the calling thread
				_methodCaller = callback;
				
				Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Calling LoadTruckReturn() Delivery Web API method.");
				// The final argument becomes ar.AsyncState in LoadTruckReturnCallback.
				webService.BeginLoadTruckReturn(storeId, date, orderNumber, callbackDelegate, webService);
			}
			catch (MercuryException me)
			{
				// A MercuryException gets the operation-specific description, while any other
				// exception falls to the Unknown description below; both are logged and then
				// wrapped, so callers only ever see MercuryException from this method.
				string errorDescription = Common.GetErrorDescription(ClientComponentError.TruckReturnWorkerErrorLoadTruckReturn);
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
		/// Same start-then-callback pattern as LoadTruckReturn, keyed only by the route number.
		/// </summary>
		internal void LoadTruckStop(int route, AsynchronousCallback callback)
		{
			try
			{
				DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
				AsyncCallback callbackDelegate = new AsyncCallback(this.LoadTruckStopCallback);

				// Save a reference to the calling thread
				_methodCaller = callback;
				
				Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Calling LoadTruckStop() Delivery Web API method.");
				webService.BeginLoadTruckStop(route, callbackDelegate, webService);
			}
			catch (MercuryException me)
			{
				string errorDescription = Common.GetErrorDescription(ClientComponentError.TruckReturnWorkerErrorLoadTruckStop);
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
        /// Takes no request arguments; the note code list arrives through callback once
        /// LoadNoteCodesCallback runs.
        /// </summary>
        internal void LoadNoteCodes(AsynchronousCallback callback)
        {
            try
            {
                DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
                AsyncCallback callbackDelegate = new AsyncCallback(this.LoadNoteCodesCallback);

                // Save a reference to the calling thread
                _methodCaller = callback;

                Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Calling LoadNoteCodes() Delivery Web API method.");
                webService.BeginLoadNoteCodes(callbackDelegate, webService);
            }
            catch (MercuryException me)
            {
                string errorDescription = Common.GetErrorDescription(ClientComponentError.TruckReturnWorkerErrorLoadTruckStop);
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
		/// overWrite is passed through unchanged to the service. The callback receives the dataset
		/// that the service returns through its out parameter, not the dataset sent in.
		/// </summary>
		internal void SaveDeliveryStatus(TruckStopDataset deliveryStatus, bool overWrite, AsynchronousCallback callback)
		{
			try
			{
				DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
				AsyncCallback callbackDelegate = new AsyncCallback(this.SaveDeliveryStatusCallback);

				// Save a reference to the calling thread
				_methodCaller = callback;
				
				Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Calling SaveDeliveryStatus() Delivery Web API method.");
				webService.BeginSaveDeliveryStatus(deliveryStatus, overWrite, callbackDelegate, webService);
			}
			catch (MercuryException me)
			{
				string errorDescription = Common.GetErrorDescription(ClientComponentError.TruckReturnWorkerErrorSaveDeliveryStatus);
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

		internal void SaveTruckReturn(TruckReturnDataset truckReturn, bool overWrite, AsynchronousCallback callback)
		{
			try
			{
				DeliveryWebAPI.DPService webService = Common.DeliveryWebAPI;
				AsyncCallback callbackDelegate = new AsyncCallback(this.SaveTruckReturnCallback);

				// Save a reference to the calling thread
				_methodCaller = callback;
				
				Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Calling SaveTruckReturn() Delivery Web API method.");
				webService.BeginSaveTruckReturn(truckReturn, overWrite, callbackDelegate, webService);
			}
			catch (MercuryException me)
			{
				string errorDescription = Common.GetErrorDescription(ClientComponentError.TruckReturnWorkerErrorSaveTruckReturn);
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

		#endregion

		#region Private Methods
		
		/// <summary>
		/// Runs when the web request completes. On success the End result is passed with a null
		/// exception and error code 0. Any exception, including one thrown by EndLoadTruckReturn
		/// for a failed request, is passed with the error code, so the caller learns of failure
		/// through its callback rather than a throw.
		/// </summary>
		private void LoadTruckReturnCallback(IAsyncResult ar)
		{
			try
			{
				DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;
				Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Retrieving result from LoadTruckReturn() Delivery Web API method.");
				// EndLoadTruckReturn must be called on the same service instance that began the
				// request, which is why the instance travels in AsyncState.
				Common.ReturnResults(webService.EndLoadTruckReturn(ar), null, 0, _methodCaller);
			}
			catch (Exception ex)
			{
				Common.ReturnResults(null, ex, ClientComponentError.TruckReturnWorkerErrorLoadTruckReturn, _methodCaller);
			}
		}

		/// <summary>
		/// Mirrors LoadTruckReturnCallback: result with code 0 on success, exception with an error
		/// code on failure.
		/// </summary>
		private void LoadTruckStopCallback(IAsyncResult ar)
		{
			try
			{
				DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;
				Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Retrieving result from LoadTruckStop() Delivery Web API method.");
				Common.ReturnResults(webService.EndLoadTruckStop(ar), null, 0, _methodCaller);
			}
			catch (Exception ex)
			{
				Common.ReturnResults(null, ex, ClientComponentError.TruckReturnWorkerErrorLoadTruckStop, _methodCaller);
			}
		}

        /// <summary>
        /// Same completion pattern as the other load callbacks, ending the note codes request.
        /// </summary>
        private void LoadNoteCodesCallback(IAsyncResult ar)
        {
            try
            {
                DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;
                Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Retrieving result from LoadNoteCodes() Delivery Web API method.");
                Common.ReturnResults(webService.EndLoadNoteCodes(ar), null, 0, _methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.TruckReturnWorkerErrorLoadTruckStop, _methodCaller);
            }
        }

		/// <summary>
		/// Unlike the load callbacks, the success path invokes _methodCaller directly instead of
		/// going through Common.ReturnResults.
		/// </summary>
		private void SaveDeliveryStatusCallback(IAsyncResult ar)
		{
			try
			{
				// Retrieve the WS instance and set to the same type
				DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;

				// Obtain the data set as a result from the WS
				Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Retrieving result from SaveDeliveryStatus() Delivery Web API method.");
				TruckStopDataset dataSet;
				// The returned dataset comes back only through the out parameter of the End
				// method.
				webService.EndSaveDeliveryStatus(ar, out dataSet);

				// Call the requestors callback delegate passing it the resultant data set.
				_methodCaller.Invoke(true, new AsynchronousError(), new object[]{dataSet});
			}
			catch (MercuryException me)
			{
				// A MercuryException is reported with the save-specific code; any other exception
				// falls to the next handler and is reported as Unknown.
				Common.ReturnResults(null, me, ClientComponentError.TruckReturnWorkerErrorSaveDeliveryStatus, _methodCaller);
			}
			catch (Exception ex)
			{
				Common.ReturnResults(null, ex, ClientComponentError.Unknown, _methodCaller);
			}
		}

		/// <summary>
		/// Same shape as SaveDeliveryStatusCallback. On success the caller gets true, an empty
		/// AsynchronousError and a one-element object array holding the returned
		/// TruckReturnDataset.
		/// </summary>
		private void SaveTruckReturnCallback(IAsyncResult ar)
		{
			try
			{
				// Retrieve the WS instance and set to the same type
				DeliveryWebAPI.DPService webService = (DeliveryWebAPI.DPService)ar.AsyncState;

				// Obtain the data set as a result from the WS
				Common.Log.Write(LogLevel.Debug, "TruckReturnWorker: Retrieving result from SaveTruckReturn() Delivery Web API method.");
				TruckReturnDataset dataSet;
				// Throws here if the request failed, sending control to the handlers below.
				webService.EndSaveTruckReturn(ar, out dataSet);

				// Call the requestors callback delegate passing it the resultant data set.
				_methodCaller.Invoke(true, new AsynchronousError(), new object[]{dataSet});
			}
			catch (MercuryException me)
			{
				Common.ReturnResults(null, me, ClientComponentError.TruckReturnWorkerErrorSaveTruckReturn, _methodCaller);
			}
			catch (Exception ex)
			{
				Common.ReturnResults(null, ex, ClientComponentError.Unknown, _methodCaller);
			}
		}

		#endregion
	}
}
