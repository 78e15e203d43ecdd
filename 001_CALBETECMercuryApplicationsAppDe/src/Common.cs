using System;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// Summary description for Common.
    /// </summary>
    internal sealed class Common
    {
        /// <summary>
        /// All-stores marker, the same -1 that SavedRoutesUI puts in place of a zero store id.
        /// </summary>
        internal const int ALL_STORES = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        internal Common()
        {

        }

        #region Custom Properties

        /// <summary>
        /// Returns current Log singleton reference
        /// </summary>
        internal static Log Log
        {
            get
            {
                // Stays null until something assigns it. Every helper here writes to Log, so it
                // must be set before any of them is called.
                return _log;
            }
            set
            {
                _log = value;
            }

        }


        /// <summary>
        /// Returns Employee ID associated with current session
        /// </summary>
        internal static int EmployeeID
        {
            get
            {
                return _employeeID;
            }
            set
            {
                _employeeID = value;
            }
        }

        /// <summary>
        ///The user permissions
        /// </summary>
        internal static Permission[] Permissions
        {
            get
            {
                return _permissions;
            }
            set
            {
                _permissions = value;
            }
        }

        /// <summary>
        /// Returns Configuration DataProvider
        /// </summary>
        internal static ConfigDP Configuration
        {
            get
            {
                return _configDP;
            }
        }

        /// <summary>
        /// Returns Configuration WebAPI
        /// </summary>
        internal static DPService DeliveryWebAPI
        {
            get
            {
                return _deliveryService;
            }
        }

        internal static AddressVerificationService AddressVerificationWebAPI
        {
            get
            {
                return _addressService;
            }
        }
        #endregion

        #region Custom Methods

        /// <summary>
        /// Constructs Configuration DataProvider affiliated with this component
        /// </summary>
        internal static void Initialize()
        {
            // Both services and the config provider are null until this runs, and their properties
            // just return the fields. Call it once at startup before any web call.
            _deliveryService = SetupService();
            _addressService = SetupAddressService();
            _configDP = new ConfigDP();
        }

        /// <summary>
        /// Constructs a ClientComponentError decription based on passed in enumeration
        /// </summary>
        internal static string GetErrorDescription(ClientComponentError errorCode)
        {
            // All three lookups cast the enum to int and go through GetErrorText. A value outside
            // the enum gives "Resource not found." rather than throwing.
            return GetErrorText(typeof(ClientComponentError), (int)errorCode);
        }

        /// <summary>
        /// Constructs a ClientUIMessage decription based on passed in enumeration
        /// </summary>
        internal static string GetMessageDescription(ClientUIMessage messageCode)
        {
            return GetErrorText(typeof(ClientUIMessage), (int)messageCode);
        }

        /// <summary>
        /// Constructs a ClientUIError decription based on passed in enumeration
        /// </summary>
        internal static string GetErrorDescription(ClientUIError errorCode)
        {
            return GetErrorText(typeof(ClientUIError), (int)errorCode);
        }

        /// <summary>
        /// Used to standardize the way results from the business services are populated and returned to the
        /// front-end
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ex"></param>
        /// <param name="errorReturnedByWebService"></param>
        /// <param name="methodCaller"></param>
        internal static void ReturnResults(object data, Exception ex, string errorReturnedByWebService, AsynchronousCallback methodCaller)
        {
            AsynchronousError asyncError = new AsynchronousError();
            // This overload always reports failure: results is never set to true. Only call it
            // when the web service returned an error.
            bool results = false;


            try
            {
                Log.Write(LogLevel.Debug, "UI Common: Packaging asynchronous callback result...");

                //Packages the retrieved order results data & error message into a two dimensional object array and retrieves the success flag ...

                //AppDataProvider inheritance hierarchy is not complete - internally we package our own 'errors'...

                asyncError.Code = string.Empty;
                asyncError.Description = errorReturnedByWebService;
                Log.Write(LogLevel.Error, errorReturnedByWebService, ex);
            }
            catch (Exception e)
            {
                Log.Write(LogLevel.Error, GetErrorDescription(ClientComponentError.Unknown), e);
            }
            finally
            {
                // The callback runs in finally, so the caller is always notified even if logging
                // throws. Exceptions thrown by the callback itself are not caught here.
                methodCaller(results, asyncError, data);
            }

        }

        /// <summary>
        /// This overload reports success only when componentError is Success. Any other code sets
        /// results to false and puts the resource text in the error description.
        /// </summary>
        internal static void ReturnResults(object data, Exception ex, ClientComponentError componentError, AsynchronousCallback methodCaller)
        {
            AsynchronousError asyncError = new AsynchronousError();
            // Default result set for a successful operation
            bool results = true;

            string errorCode = string.Empty;


            try
            {
                Log.Write(LogLevel.Debug, "UI Common: Packaging asynchronous callback result...");

                //Packages the retrieved order results data & error message into a two dimensional object array and retrieves the success flag ...

                //AppDataProvider inheritance hierarchy is not complete - internally we package our own 'errors'...
                if (componentError != ClientComponentError.Success)
                {
                    results = false;
                    errorCode = GetErrorDescription(componentError);
                    asyncError.Code = string.Empty;
                    asyncError.Description = errorCode;
                    Log.Write(LogLevel.Error, errorCode, ex);
                }


            }
            catch (Exception e)
            {
                Log.Write(LogLevel.Error, GetErrorDescription(ClientComponentError.Unknown), e);
            }
            finally
            {
                // Data is passed back even on failure. Callbacks should check the success flag
                // before using it.
                methodCaller(results, asyncError, data);
            }
        }

        /// <summary>
        /// Standardize the way message box methods are called and handled in the front end
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        internal static void DisplayMessageBox(string message, string caption)
        {
            MercuryMessageBox.Show(message, caption);
        }

        /// <summary>
        /// Standardize the way message box methods are called and handled in the front end
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        internal static void DisplayMessageBox(IWin32Window owner, string message, string caption)
        {
            MercuryMessageBox.Show(owner, message, caption);
        }

        /// <summary>
        /// Standardize the way message box methods are called and handled in the front end
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="messageButtons"></param>
        /// <param name="messageIcon"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        internal static DialogResult DisplayMessageBox(string message, string caption, MessageBoxButtons messageButtons, MessageBoxIcon messageIcon, MessageBoxDefaultButton defaultButton)
        {
            return MercuryMessageBox.Show(message, caption, messageButtons, messageIcon, defaultButton);
        }

        /// <summary>
        /// Standarize the way message box methods are called and handled in the front end
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="messageButtons"></param>
        /// <param name="messageIcon"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        internal static DialogResult DisplayMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons messageButtons, MessageBoxIcon messageIcon, MessageBoxDefaultButton defaultButton)
        {
            return MercuryMessageBox.Show(owner, message, caption, messageButtons, messageIcon, defaultButton);
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Retrieves the current enumeration description from the resource file
        /// </summary>
        /// <param name="enumType"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private static string GetErrorText(Type enumType, int errorCode)
        {

            string errorString = string.Empty;
            string description = string.Empty;

            try
            {
                Log.Write(LogLevel.Debug, "UI Common: Retrieving message from the resource file...");

                // Retrieve key from global collection of registered resource code
                if (Enum.IsDefined(enumType, errorCode))
                {
                    // Resource keys follow the pattern "IDLS_" plus the enum member name. For
                    // example, ClientUIError.UIUnknown looks up "IDLS_UIUnknown". A missing key
                    // makes ResourceManager return null, not the fallback text.
                    errorString = "IDLS_" + Enum.GetName(enumType, errorCode) + "";
                    description = _resourceManager.GetString(errorString);
                }
                else
                {
                    description = "Resource not found.";
                    _log.Write(LogLevel.Error, description);
                }
            }
            catch (Exception e)
            {
                // Any lookup failure, including a missing resources file, ends in a generic
                // message instead of an exception.
                description = MercuryException.GetErrorDescription(MercuryErrorCode.Unknown);
                _log.Write(LogLevel.Error, description, e);
            }

            return description;
        }

        /// <summary>
        /// Configures web service to operate synchronously against the service layer.
        /// </summary>
        /// <returns></returns>
        private static DPService SetupService()
        {

            CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI.Authentication authentication;
            GeneralSystemConfiguration generalSystemConfiguration;

            generalSystemConfiguration = new GeneralSystemConfiguration();
            DPService dp = new DPService();

            Log.Write(LogLevel.Debug, "UI Common: Setup Delivery Web Service connection...");
            // The endpoint comes from configuration, while the credentials below are fixed in code
            // and shared by both services.
            dp.Url = generalSystemConfiguration.DeliveryWebServiceURL;

            // Modify this to make the web service use SQUID authentication
            authentication = new CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI.Authentication();
            authentication.Username = "SQUID_SYSTEM";
            authentication.Password = "<SERVICE_PASSWORD>";
            dp.AuthenticationValue = authentication;

            return dp;
        }

        /// <summary>
        /// Configures Address Verification web service to operate synchronously against the service layer.
        /// </summary>
        /// <returns></returns>
        private static AddressVerificationService SetupAddressService()
        {

            CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.Authentication authentication;
            GeneralSystemConfiguration generalSystemConfiguration;

            generalSystemConfiguration = new GeneralSystemConfiguration();
            AddressVerificationService addressVerificationService = new AddressVerificationService();

            Log.Write(LogLevel.Debug, "UI Common: Setup Address Verification Web Service connection...");
            addressVerificationService.Url = generalSystemConfiguration.AddressVerificationWebServiceURL;

            // Modify this to make the web service use SQUID authentication
            authentication = new CALBETEC.Mercury.Applications.AppDelivery.AddressWebAPI.Authentication();
            authentication.Username = "SQUID_SYSTEM";
            authentication.Password = "<SERVICE_PASSWORD>";
            addressVerificationService.AuthenticationValue = authentication;

            return addressVerificationService;
        }

       
        #endregion

        #region Custom Member Variables

        private static Log _log = null;

        private static Permission[] _permissions = null;
     
        private static int _employeeID = 0;

        private static ConfigDP _configDP = null;

        private static DPService _deliveryService = null;

        private static AddressVerificationService _addressService = null;

        /// <summary>
        /// Base name must match the embedded CommonStrings resource in this assembly, or every
        /// GetString lookup fails.
        /// </summary>
        private static ResourceManager _resourceManager = new ResourceManager("CALBETEC.Mercury.Applications.AppDelivery.CommonStrings", Assembly.GetExecutingAssembly());

        #endregion


    }
}
