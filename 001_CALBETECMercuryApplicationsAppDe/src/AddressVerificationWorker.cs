/*
 * Checks and standardises postal addresses against a remote address web service, handing each
 * result to a UI callback of type AsynchronousCallback. VerifyAddress uppercases the input and
 * classifies the postal code with IsNumber. For a US-style code it first fetches the matching
 * city/state pairs, lets the user pick one in a dialog when several come back, and then validates
 * the corrected address; other codes go straight to validation. VerifyPostalCode is a separate
 * single-step lookup. The callbacks share the _methodCaller field, which the city/state step swaps
 * out and later restores from _temporaryMethodCaller[0], so one instance tracks a single request
 * at a time.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// Summary description for AddressVerificationWorker.
    /// </summary>
    internal class AddressVerificationWorker
    {
        #region Constants
        /// <summary>
        /// Length of the matched-address array allocated in VerifyAddressCallback before the
        /// service result replaces that variable.
        /// </summary>
        private const int NUMBER_OF_ADDRESSES = 30;
			
        private const int NUMBER_OF_ZONES = 25;
			
        /// <summary>
        /// Length of the arrays allocated in GetCityStateByPostalCodeCallback and
        /// VerifyPostalCodeCallback before the service results replace them.
        /// </summary>
        private const int NUMBER_OF_CITY_STATES = 100;
			
        #endregion // Constants

        #region Instance variables
        /// <summary>
        /// The callback that the next completed service call reports to; each public method sets
        /// it, and the city/state step of VerifyAddress temporarily points it at
        /// GetCityStateCalledByVerifyAddressCallback.
        /// </summary>
        private AsynchronousCallback _methodCaller;
        #endregion // Instance variables

        #region Instance variables for callback events

        /// <summary>
        /// Created by VerifyAddress and read again in GetCityStateCalledByVerifyAddressCallback, so
        /// that callback depends on VerifyAddress having run first.
        /// </summary>
        private ConfigDP _dpConfig;
        /// <summary>
        /// The city/state chosen by the selector form during the last VerifyAddress flow; exposed
        /// through SelectedCityState and null when nothing was selected.
        /// </summary>
        private CityState _selectedCityStatePostalCode;
        private CityState[] _cityStateReturned;
        /// <summary>
        /// Uppercased working copy of the address; IsNumber rewrites its postal code and country in
        /// place, and a selected city/state overwrites its city, state and postal code before
        /// validation.
        /// </summary>
        private Address _inputAddress;

        /// <summary>
        /// Slot 0 is the only one used in this file; it keeps the callback that was current before
        /// GetCityStateByPostalCode replaced _methodCaller.
        /// </summary>
        private AsynchronousCallback[] _temporaryMethodCaller =
            new AsynchronousCallback[5];

        /// <summary>
        /// Shared service proxy from Common; it is also passed as the async state of every Begin
        /// call so each callback can call the matching End method on it.
        /// </summary>
        private AddressVerificationService _addressService;
        /// <summary>
        /// Owner window for the city/state selection dialog.
        /// </summary>
        private Control _parentWindow;
        #endregion // Instance variables for callback events

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        internal AddressVerificationWorker()
        {
            _addressService = Common.AddressVerificationWebAPI;
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// The postal code and the country are sent to the below function
        /// to check if they are numeric
        /// </summary>
        internal bool IsNumber(ref string postalCode, ref string country)
        {
            // Returns true for a US code (five leading digits, or at least three digits followed
            // by a non-digit) and for the six-character Canadian pattern
            // letter-digit-letter-digit-letter-digit; the code is cut to the recognised part and
            // country is set. With fewer than five characters the first three are read without a
            // length check, so the caller must pass at least three.
            bool returnBool = false;
            if(postalCode.Length >= 5)
            {
                // Scans the first five characters; a non-digit at position 3 or 4 still counts as
                // a three-digit US prefix, e.g. "123AB" becomes "123" and true, while "12A45"
                // stops at position 2 with false.
                for(int i = 0; i < 5; i++)
                {
                    if(postalCode[i] <= '9' && postalCode[i] >= '0')
                    {
                        returnBool = true;
                    }
                    else
                    {
                        if(i>=3)
                        {
                            returnBool=true;
                            postalCode = postalCode.Substring(0,3);
                            break;
                        }
                        returnBool=false;
                        break;
                    }
                }
            }
            else
            {
                // Shorter codes only need three leading digits, e.g. "1234" passes and is later
                // cut to "123".
                for(int i = 0; i < 3; i++)
                {
                    if(postalCode[i] <= '9' && postalCode[i] >= '0')
                    {
                        returnBool = true;
                    }
                    else
                    {
                        returnBool=false;
                        break;
                    }
                }
            }			
            // A code shortened to three digits above now has length 3 and also lands in this
            // branch.
            if(returnBool && postalCode.Length < 5)
            {
                country = "USA";
                postalCode = postalCode.Substring(0,3);
            }
            else if(returnBool)
            {
                country = "USA";
                // E.g. "12345-6789" becomes "12345".
                postalCode = postalCode.Substring(0,5);
            }
            else if(postalCode.Length >= 6)
            {
                // Requires positions 0, 2 and 4 to be non-digits each followed by a digit, e.g.
                // "K1A0B1" gives CANADA and true; any break in the pattern leaves false.
                for(int i = 0; i < 6; i=i+2)
                {
                    if(!(postalCode[i] <= '9' && postalCode[i] >= '0'))
                    {
                        if(postalCode[i+1] <= '9' && postalCode[i+1] >= '0')
                        {
                            returnBool = true;
                            continue;
                        }
                    }
                    returnBool = false;
                    break;
                }						
                if(returnBool)
                {
                    country = "CANADA";
                    postalCode = postalCode.Substring(0,6);
                }
                else if(postalCode.Length >= 7 && !(postalCode[0] <= '9' && postalCode[0] >= '0'))
                {
                    if(postalCode[1] <= '9' && postalCode[1] >= '0')
                    {
                        if(!(postalCode[2] <= '9' && postalCode[2] >= '0'))
                        {
                            if(postalCode[3] == ' ' && postalCode[4] <= '9' && postalCode[4] >= '0')
                            {
                                if(!(postalCode[5] <= '9' && postalCode[5] >= '0'))
                                {
                                    if(postalCode[6] <= '9' && postalCode[6] >= '0')
                                    {
                                        country = "CANADA";
                                        postalCode = postalCode.Substring(0,7);
                                    }
                                }								
                            }
                        }
                    }
                }
            }
            return returnBool;
        }
        /// <summary>
        /// This verifies the address passed.
        /// then, it determines if the address fits the USPS standards and 
        /// to  what degree it matches.
        /// </summary>
        /// <param name="add">The Address object containing the users input.</param>
        /// <param name="parent">The owner window</param>
        /// <param name="callback">The method on the UI that will be of the same type as 
        ///     the one called from here when it is time to return results.</param>
        internal void VerifyAddress(Address add, Control parent, AsynchronousCallback callback)
        {
            // Only the start of the request runs here; its failures are wrapped in
            // MercuryException and thrown to the caller, whereas service failures arrive later
            // through the callbacks.
            try
            {
                bool isNumber = false;
                _parentWindow = parent;
                AsyncCallback cb = new AsyncCallback(this.VerifyAddressCallback);
                _dpConfig = new ConfigDP();
                // Saves the previous callback before installing the UI callback;
                // GetCityStateByPostalCode repeats this save, which leaves the UI callback in slot
                // 0.
                _temporaryMethodCaller[0] = _methodCaller;
                _methodCaller = callback;

                // Each field is uppercased into the working copy; a null field throws and is
                // reported through the generic catch below.
                _inputAddress.Address1 = add.Address1.ToUpper();
                _inputAddress.City = add.City.ToUpper();
                _inputAddress.State = add.State.ToUpper();
                _inputAddress.PostalCode = add.PostalCode.ToUpper();
                _inputAddress.Country = add.Country.ToUpper();

                // IsNumber reads at least three characters, so shorter codes skip it and go
                // straight to validation.
                if(_inputAddress.PostalCode.Length >= 3)
                    isNumber = IsNumber(ref _inputAddress.PostalCode, ref _inputAddress.Country);

                // A US result goes through the city/state lookup first; a code like "K1A0B1", for
                // which IsNumber returns true with CANADA, and any unrecognised code are validated
                // directly.
                if (isNumber && _inputAddress.PostalCode.Length != 0 && _inputAddress.Country != "CANADA")
                {
                    //Determine if the state, city and postal code are OK before making the call
                    //to the ValidateAddress() Address Service web service.
                    Common.Log.Write(LogLevel.Debug, "AddressVerificationWorker: Calling the GetCityStateByPostalCode method of the Address Verification Worker class...");
                    // The lookup completes in GetCityStateCalledByVerifyAddressCallback, which
                    // restores the UI callback and then starts validation itself.
                    GetCityStateByPostalCode(_inputAddress.PostalCode, _inputAddress.Country, new AsynchronousCallback(this.GetCityStateCalledByVerifyAddressCallback));
                }
                else
                {
                    Common.Log.Write(LogLevel.Debug, "AddressVerificationWorker: Calling ValidateAddress() Address Web API method.");
                    // Empty strings fill the second and fourth arguments; the result arrives in
                    // VerifyAddressCallback with the service as async state.
                    _addressService.BeginValidateAddress("",
                        _inputAddress.Address1,
                        "",
                        _inputAddress.City,
                        _inputAddress.State,
                        _inputAddress.PostalCode,
                        _inputAddress.Country,
                        _dpConfig.UpgradeToMostProbableMatch,
                        cb,
                        _addressService); 
                }
            }
            catch (MercuryException me) 
            {
                string error = Common.GetErrorDescription(ClientComponentError.AddressWorkerErrorVerifyAddress);
                Common.Log.Write(LogLevel.Fatal, error, me);
                throw new MercuryException(error, me);  
            }
            catch(Exception ex)
            {
                string error = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, error, ex);
                throw new MercuryException(error, ex);
            }
        }

        /// <summary>
        /// This get the actual city/state for the postal code entered
        /// </summary>
        /// <param name="postalCode">postalCode</param>
        /// <param name="country">country</param>
        /// <param name="callback">callback</param>
        internal void GetCityStateByPostalCode(string postalCode, 
            string country, AsynchronousCallback callback)
        {
            // Saves the current callback in slot 0 and installs the given one; when reached from
            // VerifyAddress the saved callback is the UI callback.
            try{
                AsyncCallback getCityStateCallback = new AsyncCallback(this.GetCityStateByPostalCodeCallback);
                _temporaryMethodCaller[0] = _methodCaller;
                _methodCaller = callback;
                
                Common.Log.Write(LogLevel.Debug, "AddressVerificationWorker: Calling BeginGetCityStateByPostalCode() Address Web API method.");
                // Completion runs GetCityStateByPostalCodeCallback.
                _addressService.BeginGetCityStateByPostalCode(postalCode, 
                    country, 
                    getCityStateCallback, 
                    _addressService);
            }
            catch (MercuryException me)
            {
                string error = Common.GetErrorDescription(ClientComponentError.AddressWorkerErrorGetCityStateByPostalCode);
                Common.Log.Write(LogLevel.Fatal, error, me);
                throw new MercuryException(error, me);  
            }
            catch(Exception ex)
            {
                string error = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, error, ex);
                throw new MercuryException(error, ex);
            }
        }
        /// <summary>
        /// This verifies the address passed.
        /// </summary>
        /// <param name="postalCode">The input address containing 
        ///     the users input.</param>
        /// <param name="country">The Country of the input address</param>
        /// <param name="parent">The owner window</param>
        /// <param name="callback">The method on the UI that will be of the same type as 
        ///     the one called from here when it is time to return results.</param>
        internal void VerifyPostalCode(string postalCode, string country, Control parent, AsynchronousCallback callback)
		{
			try
			{
                _parentWindow = parent;
				AsyncCallback cb = new AsyncCallback(this.VerifyPostalCodeCallback);
				// Overwrites _methodCaller without saving it in _temporaryMethodCaller, so a
				// VerifyAddress request still pending on this instance loses its callback.
				_methodCaller = callback;

                Common.Log.Write(LogLevel.Debug, "AddressVerificationWorker: Calling VerifyPostalCode() Address Web API method.");
                // Completion runs VerifyPostalCodeCallback.
                _addressService.BeginVerifyPostalCode(postalCode,
					country,
					cb,
					_addressService); 
			}
			catch (MercuryException me) 
			{
                string error = Common.GetErrorDescription(ClientComponentError.AddressWorkerErrorVerifyPostalCode);
                Common.Log.Write(LogLevel.Fatal, error, me);
                throw new MercuryException(error, me);  
			}
			catch(Exception ex)
			{
                string error = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Fatal, error, ex);
                throw new MercuryException(error, ex);
			}
		}
        #endregion // Methods

        #region Callbacks

        /// <summary>
        /// VerifyAddressCallback
        /// </summary>
        /// <param name="ar">Async result</param>
        private void VerifyAddressCallback(IAsyncResult ar)
        {	
            try 
            {
                AddressResult returnedAddress = new AddressResult();
                returnedAddress.AddressMatched = new MatchedAddress[NUMBER_OF_ADDRESSES];

                // Get the state from the IAsyncResult object. 
                AddressVerificationService serv = (AddressVerificationService)ar.AsyncState;

                Common.Log.Write(LogLevel.Debug, "AddressVerificationWorker: Retrieving result from the ValidateAddress() Address Web API method.");
                // EndValidateAddress raises any fault of the remote call here, where the catches
                // below turn it into a callback result instead of an exception.
                returnedAddress = serv.EndValidateAddress(ar);

                // Success is reported with an empty AsynchronousError and the AddressResult as the
                // single data item.
                _methodCaller(true, new AsynchronousError(), returnedAddress);
            }
            catch(System.Web.Services.Protocols.SoapException soapEx)
            {
                //Handle when Address Verification Service reports soapEx fault due to Address not valid.
                string errStr = soapEx.Detail.InnerText.Replace('\n',' ').Trim();
                // The fault detail text, with newlines turned into spaces and trimmed, becomes the
                // error text given to the current callback.
                Common.ReturnResults(null, soapEx, errStr, _methodCaller);
            }
            catch (Exception ex)
            {
                Common.ReturnResults(null, ex, ClientComponentError.AddressWorkerErrorVerifyAddress, _methodCaller);
            }
        }

		/// <summary>
		/// Completion handler for the city/state lookup started by VerifyAddress; it receives
		/// whatever GetCityStateByPostalCodeCallback or the failure path passes on.
		/// </summary>
		private void GetCityStateCalledByVerifyAddressCallback(bool success, 
			AsynchronousError error, params object[] data)
		{	
			try 
			{
				// Restored first so that every outcome below, including errors passed to
				// Common.ReturnResults, goes to the UI callback rather than back into this method.
				_methodCaller = _temporaryMethodCaller[0];

				if (success)
				{
					//Get back the list of City/States from the UI control.
					_cityStateReturned = new CityState[data.Length];
					// Each data item is cast to CityState; an item of another type throws and is
					// reported through the generic catch.
					for (int i = 0; i < data.Length; i++)
					{
						_cityStateReturned[i] = (CityState)data[i];
					}

                   CityRegionSelectorUI CityStateSelectForm = new CityRegionSelectorUI();
					// An empty result skips populating the form, so the form's own selection
					// decides the outcome.
					if(_cityStateReturned.Length > 0)
					{
                        Common.Log.Write(LogLevel.Debug, "AddressVerificationWorker: Calling the PopulateListWithCityState() method of the Address Verification Worker Class.");
						CityStateSelectForm.PopulateListWithCityState(_cityStateReturned);
					}				
					// A single match is taken without showing the dialog; two or more open the
					// modal selector owned by _parentWindow.
					if(_cityStateReturned.Length > 1)
					{
						CityStateSelectForm.ShowDialog(_parentWindow);
					}
                    _selectedCityStatePostalCode = CityStateSelectForm.SelectedCityStatePostalCode;
                    // With a selection, the chosen city, state and postal code replace the user's
                    // values and the address is validated, finishing in VerifyAddressCallback with
                    // the restored UI callback.
                    if(_selectedCityStatePostalCode != null)
                    {
						_inputAddress.City = _selectedCityStatePostalCode.CityName;
                        _inputAddress.State = _selectedCityStatePostalCode.StateName;
                        _inputAddress.PostalCode = _selectedCityStatePostalCode.PostalCode;							

						AsyncCallback cb = new AsyncCallback(VerifyAddressCallback);
                        Common.Log.Write(LogLevel.Debug,"AddressVerificationWorker: Calling ValidateAddress() Address Web API method.");
                        _addressService.BeginValidateAddress("",
                            _inputAddress.Address1,
                            "",
                            _inputAddress.City,
                            _inputAddress.State,
                            _inputAddress.PostalCode,
                            _inputAddress.Country,
                            _dpConfig.UpgradeToMostProbableMatch,
                            cb,
                            _addressService);
                    }
                    else
                    {
                        // No selection is reported as an invalid postal code with null data; the
                        // flag passed is the incoming success value, which is true in this branch.
                        AsynchronousError myError = new AsynchronousError();
                        myError.Description = Common.GetErrorDescription(ClientComponentError.AddressWorkerErrorInvalidPostalCode);
                        myError.Code = "";
                        Common.Log.Write(LogLevel.Fatal,myError.Description);
                        _methodCaller(success, myError, null);
                    }
				}
				else
				{
                    // A failed lookup is forwarded to the UI callback with its original error.
                    Common.Log.Write(LogLevel.Fatal, error.Description);
					_methodCaller(success, error, null);
				}
                
			}
			catch (MercuryException me) 
			{
                // Errors here are not rethrown, since this runs as a callback; they go to the
                // restored UI callback instead.
                string errorDescription = Common.GetErrorDescription(ClientComponentError.AddressWorkerErrorVerifyAddressUI);
                Common.Log.Write(LogLevel.Fatal, errorDescription, me);
                Common.ReturnResults(null, me, errorDescription, _methodCaller);  
			}
			catch(Exception ex)
			{
                string errorDescription = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Fatal, errorDescription, ex);
                Common.ReturnResults(null, ex, errorDescription, _methodCaller);
			}
		}

		/// <summary>
		///		Callback method for the BeginGetCityStateByPostalCode() method.
		/// </summary>
		private void GetCityStateByPostalCodeCallback(IAsyncResult ar)
		{	
			try 
			{
                CityState[] cityState = new CityState[NUMBER_OF_CITY_STATES];
				// Get the state from the IAsyncResult object. 
				AddressVerificationService addService = (AddressVerificationService)ar.AsyncState;

                Common.Log.Write(LogLevel.Debug, "AddressVerificationWorker: Retrieving result from the GetCityStateByPostalCode() Address Web API method.");
				// The returned array is passed as the callback's params argument, and
				// GetCityStateCalledByVerifyAddressCallback casts each data item to CityState.
				cityState = addService.EndGetCityStateByPostalCode(ar);
				
                _methodCaller(true, new AsynchronousError(), cityState);
			}
			catch(System.Web.Services.Protocols.SoapException soapEx)
			{
                //Handle when Address Verification Service reports soapEx fault due to Address not valid.
                string errStr = soapEx.Detail.InnerText.Replace('\n',' ').Trim();
                // The fault detail text, flattened to one line, is the error text given to the
                // current callback.
                Common.ReturnResults(null, soapEx, errStr, _methodCaller);
			}
			catch (Exception ex)
			{
                Common.ReturnResults(null, ex, ClientComponentError.AddressWorkerErrorGetCityStateByPostalCode, _methodCaller);
			}
		}

		/// <summary>
		///		Callback method for the BeginVerifyPostalCode() method.
		/// </summary>
		private void VerifyPostalCodeCallback(IAsyncResult ar)
		{	
			try 
			{
                System.Collections.ArrayList postalCodeList = new System.Collections.ArrayList();
                object[] cityState = new object[NUMBER_OF_CITY_STATES];

				// Get the state from the IAsyncResult object.
                AddressVerificationService serv = (AddressVerificationService)ar.AsyncState;

                Common.Log.Write(LogLevel.Debug, "AddressVerificationWorker: Retrieving result from the VerifyPostalCode() Address Web API method.");
				cityState = serv.EndVerifyPostalCode(ar);

                // Every returned entry is copied into an ArrayList, which is passed as a single
                // data item, unlike the city/state lookup that passes its array as the data
                // itself.
                for(int i = 0; i < cityState.Length; i++)
                    postalCodeList.Add(cityState[i]);

                _methodCaller(true, new AsynchronousError(), postalCodeList);
			}
			catch (System.Web.Services.Protocols.SoapException soapEx)
			{
                //Handle when Address Verification Service reports soapEx fault due to Postal Code not valid.
                string errStr = soapEx.Detail.InnerText.Replace('\n',' ').Trim();
                // The fault detail text, flattened to one line, is the error text given to the
                // current callback.
                Common.ReturnResults(null, soapEx, errStr, _methodCaller);
			}
			catch (Exception ex)
			{
                Common.ReturnResults(null, ex, ClientComponentError.AddressWorkerErrorVerifyPostalCode, _methodCaller);
			}
		}
        #endregion

        #region Properties

        /// <summary>
        /// Null until a VerifyAddress flow has reached the selection step with a chosen entry, and
        /// null again after a flow in which nothing was selected.
        /// </summary>
        internal CityState SelectedCityState
        {
            get
            {
                return _selectedCityStatePostalCode;
            }
        }

        #endregion
    }
}
