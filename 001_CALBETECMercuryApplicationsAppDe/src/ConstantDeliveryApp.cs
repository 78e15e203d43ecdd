/*
 * Declares the shared names and shapes of the delivery client, and none of it contains executable
 * code. It holds status and icon enums with fixed integers, and small structs that carry address,
 * stop, zone and order data from step to step. It also holds numbered error and message codes,
 * laid out in separate blocks per screen or worker, and delegate signatures for callbacks, message
 * boxes and control updates. Last comes the map-drawing contract that screens call through. Most
 * code enums count up implicitly, so inserting a member in the middle of a run shifts every later
 * value; new codes are added at the end of a block or given an explicit number.
 */
using System;
using System.Windows.Forms;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// Constant to track delivered status of a failed order
    /// </summary>
    internal enum DeliveryStatus
    {
        /// <summary>
        /// NotDelivered is 0, so a zero-initialised DeliveryStatus field reads as not delivered.
        /// </summary>
        NotDelivered = 0,
        Delivered = 1
    }

    /// <summary>
    /// Constant to track designed status of a order
    /// </summary>
    internal enum DesignedStatus
    {
        /// <summary>
        /// NotDesigned is -1 rather than 0, so default(DesignedStatus) is 0, a value matching
        /// neither member; an uninitialised field does not compare equal to NotDesigned.
        /// </summary>
        NotDesigned = -1,
        Designed = 1
    }

    /// <summary>
    /// Constant to track the routed status of a failed order
    /// </summary>
    internal enum RouteStatus
    {
        /// <summary>
        /// The four states are numbered 0 to 3, and NotRouted, being 0, is also what a default
        /// RouteStatus holds.
        /// </summary>
        NotRouted = 0,
        Routed = 1,
        OnTruck = 2,
        ReRouted = 3
    }


    internal enum RouteStopReordering
    {
        /// <summary>
        /// The three values 0 to 2 name the edits a stop list accepts: moving a stop one place up,
        /// one place down, or removing it.
        /// </summary>
        MoveUp = 0,
        MoveDown = 1,
        Delete = 2
    }

    /// <summary>
    /// Members have no explicit values, so Store is 0, None is 1 and Other is 2; a default Origin
    /// is therefore Store, not None.
    /// </summary>
    public enum Origin
    {
        Store,
        None,
        Other
    }

    /// <summary>
    /// Time is 1 and Distance is 2; no member has 0, so a default OptimizationType matches neither.
    /// </summary>
    internal enum OptimizationType
    {
        Time = 1,
        Distance = 2
    }

    /// <summary>
    /// Each icon state has its own fixed integer from 0 to 15, with separate members for selected
    /// and high-priority forms; None is 0 and thus also the default.
    /// </summary>
    internal enum TreeIcon
    {
        None = 0,
        RoutedOrder = 1,
        DesignedOrder = 2,
        DesignedOrderSelected = 3,
        NotDesignedOrder = 4,
        NotDesignedOrderSelected = 5,
        DesignedOrderHighPriority = 6,
        DesignedOrderHighPrioritySelected = 7,
        NotDesignedOrderHighPriority = 8,
        NotDesignedOrderHighPrioritySelected = 9,
        RoutedOrderHighPriority = 10,
        NonMappedOrder = 11,
        NonMapedOrderHighPriority = 12,
        NonMappedOrderSelected = 13,
        NonMappedOrderHighPrioritySelected = 14,
        MappedOrder = 15
    }

    /// <summary>
    /// This structure is used to pass the address data.
    /// </summary>
    internal struct Address
    {
        /// <summary>
        /// Every field is a string, coordinates included, so Longitude and Latitude must be parsed
        /// before any arithmetic; an unset Address has every field null.
        /// </summary>
        internal string Address1;
        internal string City;
        internal string State;
        internal string PostalCode;
        internal string Country;
        internal string Longitude;
        internal string Latitude;
    }

    /// <summary>
    /// This structure is used to pass the Stop data.
    /// </summary>
    internal struct StopList
    {
        /// <summary>
        /// A default StopList has StopNumber 0 and a null StopName.
        /// </summary>
        internal string StopName;
        internal int StopNumber;
    }

    internal struct Zone
    {
        /// <summary>
        /// Orders is an ArrayList reference, so copying a Zone copies only the reference and both
        /// copies read and change the same list; in a default Zone it is null and must be assigned
        /// before use.
        /// </summary>
        internal string ZoneID;
        internal string MIFData;
        internal System.Collections.ArrayList Orders;
    }

    /// <summary>
    /// This structure is used to pass the OrderInfo data.
    /// </summary>
    internal struct OrderInfo
    {
        internal string InvoiceNo;
        internal string RecepientName;
        /// <summary>
        /// RecepientAddress is a nested struct, so it is copied whole with the OrderInfo, and
        /// editing a copy's address leaves the original untouched.
        /// </summary>
        internal Address RecepientAddress;
        internal int StopNo;
        internal string ZoneId;
        internal int priority;
        /// <summary>
        /// This DeliveryStatus is a string field, not the enum of the same name; inside this struct
        /// the simple name finds the field, so reaching the enum from here needs a qualified name.
        /// </summary>
        internal string DeliveryStatus;
    }
    /// <summary>
    /// Coordinates stay strings as in Address, so a pair can be moved between the two types field
    /// by field without conversion.
    /// </summary>
    internal struct LatLon
    {
        internal string Longitude;
        internal string Latitude;
    }

    /// <summary>
    /// Both fields are strings, so a numeric code from one of the enums below has to be turned into
    /// text to be stored in Code.
    /// </summary>
    internal struct AsynchronousError
    {
        internal string Code;
        internal string Description;
    }

    /// <summary>
    /// Every member has an explicit, distinct number from 0 to 17, so reordering the lines changes
    /// no value.
    /// </summary>
    internal enum DeliveryHelpIds
    {
        DeliverySnapShot = 0,
        CreateZone = 1,
        CreateRoutes = 2,
        TruckReturn = 3, 
        TruckReturnDetails = 4,
        Reports = 5,
        SelectRoutes = 6,
        SelectSavedRoutes = 7,
        FollowUpDelivery = 8,
        AddZone = 9,
        AddOrder = 10,
        OptimizeRoute = 11,
        RoutingProgress = 12,
        RenameRoute = 13,
        RouteOrigin = 14,
        OrderDetails = 15,
        Redelivery = 16,
        CompleteRoute = 17,
    }

    


    /// <summary>
    /// all the constant error codes are listed here
    /// </summary>
    internal enum ClientUIError
    {
        //Add order error numbers
        AddOrderErrorLoadOrder = 100,
        /// <summary>
        /// An implicit member takes the previous value plus one, so AddOrderErrorInvalidID is 101.
        /// </summary>
        AddOrderErrorInvalidID,

        //Add zone error numbers
        AddZoneErrorLoadZone = 200,

        //Create Routes error numbers
        CreateRouteErrorLoadOrder = 300,
        /// <summary>
        /// The create-route run counts up from 300 through CreateRouteErrorValidateSavedRoutes at
        /// 328; blank lines inside a group do not skip numbers.
        /// </summary>
        CreateRouteErrorSaveRoute,
        CreateRouteErrorLoadRoute,
        CreateRouteErrorLoadRouteStops,
        
        CreateRouteErrorPrintMap,
        CreateRouteErrorPrintManifest,
        CreateRouteErrorDeleteRoute,
        CreateRouteErrorCreateRoute,

        CreateRouteErrorLoadZonesMIF,
        CreateRouteErrorAddedToRoute,
        CreateRouteErrorLoadItemData,
        CreateRouteErrorLoadStoreAddress,
        CreateRouteErrorMoveStopUp,
        CreateRouteErrorMoveStopDown,
        
        CreateRouteErrorOptimizeRoute,
        CreateRouteErrorAddZones,
        CreateRouteErrorAddOrder,
        
        CreateRouteErrorDrawRoute,
        
        CreateRouteErrorAddOrigin,
        CreateRouteErrorCompleteRoute,
        CreateRouteErrorOptimizeEmptyRoute,
        CreateRouteErrorPrintDirections,
        CreateRouteErrorPrintEmptyRoute,
        CreateRouteErrorCompleteEmptyRoute,
        CreateRouteErrorShowToolTip,
        CreateRouteShowChangeZoneWarning,
        CreateRoutePastDeliveryDateWarning,
        CreateRouteFutureDeliveryDateWarning,
        CreateRouteErrorValidateSavedRoutes,

        //Create Zone error numbers
        CreateZoneErrorLoad = 400,
        /// <summary>
        /// CreateZoneErrorLoadZones is 401 and the run continues without gaps through
        /// AddressVerificationBroken at 462, still below the next block at 500.
        /// </summary>
        CreateZoneErrorLoadZones,
        CreateZoneErrorPopulateZones,
        CreateZoneErrorLoadZoneMIF,
        CreateZoneErrorDisplayZonesOnMap,
        CreateZoneErrorLoadZoneType,
        CreateZoneErrorPopulateZoneType,
        CreateZoneErrorBindData,
        CreateZoneErrorNewZone,
        CreateZoneErrorValidateZone,
        CreateZoneErrorSaveZone,
        CreateZoneErrorDeleteZone,
        CreateZoneErrorRemoveZip,
        CreateZoneErrorDisplayZones,
        CreateZoneErrorVerifyZip,
        CreateZoneErrorEmptyZip,
        CreateZoneErrorAddZip,
        CreateZoneErrorSelectZone,
        CreateZoneErrorSelectZoneType,
        CreateZoneErrorInvalidStreet,
        CreateZoneErrorInvalidZoneName,
        CreateZoneErrorInvalidZoneType,
        CreateZoneErrorInvalidCity,
        CreateZoneErrorInvalidState,
        CreateZoneErrorInvalidPostalCode,
        CreateZoneErrorAddressVerificationFailedMsg,
        CreateZoneErrorAddressVerificationFailed,
        CreateZoneErrorContinueUnverifiedAddress,
        CreateZoneErrorMissingDrawing,
        CreateZoneErrorMultipleDrawing,
        CreateZoneErrorNoZipCodes,
        CreateZoneErrorInvalidZoneCode,
        CreateZoneErrorZipVerificationFailedMsg,
        CreateZoneErrorContinueUnverifiedZip,
        CreateZoneErrorZipVerificationFailed,
        CreateZoneErrorInvalidZipForVerification,
        CreateZoneErrorZipInvalid,
        CreateZoneConfirmDelete,
        CreateZoneSuccessfullySaved,
        CreateZoneErrorDeliveryChargeLessThanZero,
        CreateZoneErrorDeliveryChargeZero,
        CreateZoneErrorDeliveryChargeExceedMaximum,
        CreateZoneErrorDuplicateCode,
        CreateZoneErrorUSZipCodeInvalid,
        CreateZoneErrorMapTypeOval,
        CreateZoneErrorMapTypeCircle,
        CreateZoneErrorMapTypeRectangle,
        CreateZoneErrorDeliveryChargeEmpty,
        CreateZoneErrorMapTypeLine,
        CreateZoneErrorExitMercuryClient,
        CreateZoneErrorInvalidZoneCodeCharacters,
        CreateZoneErrorContinueCanadianZip,
        CreateZoneErrorCreateZoneClickNameNotEmpty,
        CreateZoneSuccessfullyDeleted,
        CreateZoneErrorMapTypeTextBox,
        CreateZoneClearDialog,
        CreateZoneWrongTool,
        CreateZoneErrorInvalidPoolStreet,
        CreateZoneErrorInvalidPoolCity,
        CreateZoneErrorInvalidPoolState,
        CreateZoneErrorInvalidPoolPostalCode,
        CreateZoneErrorPoolAddressVerificationFailedMsg,
        //Pop up of map indicating that the address verification is broken
        AddressVerificationBroken,

        //Delivery Snapshot error numbers
        DeliverySnapshotErrorLoading = 500,
        DeliverySnapshotErrorLoadStore,
        DeliverySnapshotErrorLoadWindow,
        DeliverySnapshotErrorLoadZoneSummary,
        DeliverySnapshotErrorLoadCreateRoute,
        DeliverySnapshotErrorEndApplication,
        DeliverySnapshotAbout,
        DeliverySnapshotErrorPopulateStore,
        DeliverySnapshotErrorLoadPriority,
        DeliverySnapshotErrorPopulatePriority,

        //Follow Up Delivery
        FollowUpDeliveryErrorLoadDialog = 601,
        /// <summary>
        /// Follow-up delivery codes start at 601 rather than 600, so
        /// FollowUpDeliveryErrorCloseDialog is 602 and the run ends at 614.
        /// </summary>
        FollowUpDeliveryErrorCloseDialog,
        FollowUpDeliveryErrorLoadRouteSummaryCb,
        FollowUpDeliveryErrorLoadDeliveryStatusCb,
        FollowUpDeliveryErrorPopulateRoutes,
        FollowUpDeliveryErrorPopulateStatus,
        FollowUpDeliveryErrorRefreshData,
        FollowUpDeliveryErrorStatusChanged,
        FollowUpDeliveryErrorRefreshClicked,
        FollowUpDeliveryErrorSaveData,
        FollowUpDeliveryErrorTriggerReport,
        FollowUpDeliveryErrorInitDataGrid,
        FollowUpDeliveryWarnSave,
        FollowUpDeliveryErrorRedeliveyDialog,

        //Optimize Options
        OptimizeOptionsErrorOptimize = 700,

        //Redelivery
        RedeliveryErrorLoadDialog = 801,
        RedeliveryErrorApplyingDate,
        RedeliveryErrorEscaping,
        RedeliveryErrorInvalidDate,

        //Rename Route
        RenameRouteErrorIsNameExist = 900,

        //Route Details
        RouteDetailsErrorLoadTruck = 1000,
        RouteDetailsErrorLoadRemoteDevice,
        RouteDetailsErrorLoadDriver,
        RouteDetailsErrorLoadUI,
        RouteDetailsErrorInvalidStartMileage,
        RouteDetailsInvalidMileage,

        //Route In Progress
        RoutesInProgessErrorInvokeRouteWorkerLoadRoute = 1100,
        RoutesInProgessErrorInvokeRouteWorkerLoadOrder, 
        RoutesInProgessErrorPopulateOrdersTreeDelegage,
        RoutesInProgessErrorPopulateOrdersTree,
        RoutesInProgessErrorInvokeRouteWorkerLoadStop, 
        RoutesInProgessErrorPopulateRoutesListDelegate,
        RoutesInProgessErrorPopulateRoutesList,
        RoutesInProgessErrorPrintMap,
        RoutesInProgessErrorPrintManifest,
        RoutesInProgessErrorLoadItemData,
        RoutesInProgessPrintManifestSuccess,
        RoutesInProgessErrorLoadStoreOrigin,
        RoutesInProgessErrorLoadGPS,
        RoutesInProgressSuccessDirections,
        
        // Route Origin
        RouteOrigingErrorLoadStore = 1200,
        RouteOrigingErrorStreet,
        RouteOrigingErrorCity,
        RouteOrigingErrorState,
        RouteOrigingErrorZipCode,
        RouteOrigingErrorCountry,

        //Saved Route
        SavedRoutesErrorLoadRoutes = 1300,
        SavedRoutesErrorLoadZoneSummary,
        SavedRoutesErrorLoadRouteStops,
        SavedRoutesErrorLoadOrders,
        SavedRoutesErrorLoad,

        //Truck Return
        TruckReturnErrorLoadDialog = 1400,
        TruckReturnErrorLoadStore,
        TruckReturnErrorLoadTruckReturn,
        TruckReturnErrorLoadDriver,
        TruckReturnErrorSave,
        TruckReturnErrorStoreCombo = 1405,
        TruckReturnErrorLeftDt = 1405,
        TruckReturnErrorArvDt = 1406,
        TruckReturnErrorDt = 1407,
        TruckReturnErrorDtGdRt = 1408,
        TruckReturnErrorDetails = 1409,
        TruckReturnErrorClose = 1410,
        TruckReturnErrorPrintRoute = 1411,
        TruckReturnErrorRefresh = 1412,
        TruckReturnErrorDriverCombo = 1413,
        TruckReturnErrorDtGdMRow = 1414,
        TruckReturnErrorDtGd1Row = 1415,
        TruckReturnErrorRefreshData = 1416,
        /// <summary>
        /// TruckReturnErrorRefreshData above is 1416, so the implicit run resumes here at 1417 and
        /// ends with TruckReturnErrorUserWarnInvalidInstructions at 1430.
        /// </summary>
        TruckReturnErrorPopulateStore,
        TruckReturnErrorPopulateDriver,
        TruckReturnErrorPopulateGrid,
        TruckReturnErrorInitDataGrid,
        TruckReturnWarnSaveData,
        TruckReturnErrorInvalidData,
        TruckReturnErrorNoDepartDate,
        TruckReturnErrorNoTruckMileage,
        TruckReturnErrorDepartLReturn,
        TruckReturnErrorUserWarnInvalid,
        TruckReturnErrorInvalidMileage,
        TruckReturnErrorUserWarnRouteComplete,
        TruckReturnErrorInvalidTruckMileage,
        TruckReturnErrorUserWarnInvalidInstructions,

        //Truck Stop
        TruckStopErrorLoadDialog = 1500,
        TruckStopErrorSave,
        TruckStopErrorDt,
        TruckStopErrorRefresh,
        TruckStopErrorDelStatusCombo,
        TruckStopErrorClose,
        TruckStopErrorLoadTruckStop,
        TruckStopErrorLoadDelStatus,
        TruckStopErrorPopulateStatus,
        TruckStopErrorPopulateGrid,
        TruckStopErrorInitDataGrid,
        TruckStopWarnSaveData,
        TruckStopErrorInvalidData,
        TruckStopErrorDeliveryStatusNotSpecified,
        TruckStopErrorDeliveryStatusIncorrect,
        TruckStopErrorUserWarnRouteComplete,
        TruckStopErrorDeliveryStatusChange,

        //UI Utilities
        UIUnknown = 1600,
        UIDataUpdated,
        /// <summary>
        /// This enum also holds codes that are not failures, such as this success notice at 1602 or
        /// CreateZoneSuccessfullySaved, so a value from it does not by itself mean an error.
        /// </summary>
        UIDataSuccessfullySaved,

        //Delivery Status Column
        DeliveryStatusColumnErrorDisplayingData = 1701,

        //Select Routes
        SelectRoutesErrorLoadStoreData = 1801,
        SelectRoutesErrorLoadRouteSummaryData,
        SelectRoutesErrorPopulateRoutesData,
        SelectRoutesErrorInvokeRouteWorkerLoad,
        SelectRoutesErrorNoRoutesSelected,

        //Reports
        ReportsUIErrorLoadDialog = 1901,
        ReportsUISelectReport,
        ReportsUIErrorCloseDialog,
        ReportsUIErrorOpenReport,

        //Address Verification
        AddressVerificationErrorVerifyAddress = 2100,
        AddressVerificationErrorGetCityState,
        AddressVerificationErrorValidateAddressPopulateGrid,
        AddressVerificationErrorPopulateGrid,
        AddressVerificationErrorCmdOK_Click,
        AddressVerificationErrorValidatePostalCode,
        
        //City Region Selector
        CityRegionSelectorErrorPopulateList = 2200,
        CityRegionSelectorErrorValidatePostalCodePopulateList,
        CityRegionSelectorErrorValidatePostalCode,
        CityRegionSelectorErrorcmdOK_Click,
        CityRegionSelectorErrorlistViewAddress_MouseDown,
        CityRegionSelectorErrorlistViewAddress_DoubleClick,

        //Postal Code Selector
        PostalCodeSelectorErrorPopulateList = 2300,
        PostalCodeSelectorErrorVerifyPostalCodePopulateList,
        PostalCodeSelectorErrorVerifyPostalCode,
        PostalCodeSelectorErrorcmdOK_Click,
        PostalCodeSelectorErrorlistViewPostalCode_MouseDown,
        PostalCodeSelectorErrorlistViewPostalCode_DoubleClick,

        //Optimize Options
        OptimizeOptionsSeveralMinutes = 2400,
        /// <summary>
        /// Both entries here carry explicit numbers, 2400 and 2401, set apart from
        /// OptimizeOptionsErrorOptimize at 700 under a heading of the same name.
        /// </summary>
        OptimizeOptions10Minutes = 2401,

        //OrderDetails
        OrderDetailsErrorLoadItems = 2500,

        //ChangeZone
        ChangeZoneErrorUpdatingZone = 2600,

        /// <summary>
        /// The closing block starts at 5000, so ErrorStartDeliveryApplication is 5001,
        /// ErrorMapPointNotFound 5002 and DpErrorCode 5003.
        /// </summary>
        ErrorInitializingWebServices = 5000,
        ErrorStartDeliveryApplication,
        ErrorMapPointNotFound,
        DpErrorCode
    }

   

    /// <summary>
    /// Error codes used in ClientComponents library
    /// </summary>
    internal enum ClientComponentError
    {
        // No error: the workers report a successful call with 0
        Success = 0,
        // Map components
        MapErrorShapeLoad = 100,
        /// <summary>
        /// Map codes count up from MapErrorShapeLoad at 100, so MapErrorLoadMap is 101 and
        /// MapErrorOriginCannotBeAddedToTheRoute is 119.
        /// </summary>
        MapErrorLoadMap,
        MapErrorAddOrderPushpin,
        MapErrorDrawRoute,
        MapErrorChangeIcon,
        MapErrorPrintMap,
        MapErrorPrintDirections,
        MapErrorGenerateMIFFile,
        MapErrorCalculatePosition,
        MapErrorShapeSelection,
        MapErrorShapeNotFound,
        MapErrorAddedToRoute,
        MapErrorOriginAddress,
        MapErrorPrintDirectionsSingleStop,
        MapErrorNoOrdersUnderShape,
        MapErrorAddedToRouteContinue,
        MapErrorAllOrdersAdded,
        MapErrorSingleOrderAddedToRoute,
        MapErrorAllOrdersInZoneAdded,
        MapErrorOriginCannotBeAddedToTheRoute,

        // Route Helper
        RouteHelperErrorAddStops = 200,
        RouteHelperErrorDeleteStops,
        RouteHelperErrorPrintManifest,
        RouteHelperErrorRouteEmpty,
        RouteHelperErrorMoveUpStops,
        RouteHelperErrorMoveDownStops,
        RouteHelperErrorRouteManifest,
        RouteHelperErrorSelectStop,
       
        // Tree Helper
        TreeHelperErrorPopulateList = 300,
        TreeHelperPressCtrlRightClick,
        
        // Address worker
        AddressWorkerErrorVerifyAddress = 400,
        AddressWorkerErrorGetCityStateByPostalCode,
        AddressWorkerErrorVerifyPostalCode,
        AddressWorkerErrorVerifyAddressAndAssignZone,
        AddressWorkerErrorVerifyAddressUI,
        AddressWorkerErrorVerifyPostalCodeUI,
        AddressWorkerErrorInvalidPostalCode,

        //Common Worker
        CommonWorkerErrorLoadStore = 500,
        CommonWorkerErrorLoadStoreDetails,
        CommonWorkerErrorLoadZoneSummary,
        CommonWorkerErrorLoadEmp,
        CommonWorkerErrorLoadPriority,
       
        //Delivery Worker 
        DeliveryWorkerErrorLoadFailedDelivery  = 600,
        DeliveryWorkerErrorReroute,


       // Routing Worker
        RoutingWorkerErrorLoadOrder = 701,
        /// <summary>
        /// Routing worker codes start at 701, so RoutingWorkerErrorLoadRoute is 702 and
        /// RoutingWorkerErrorLoadGPSData is 713.
        /// </summary>
        RoutingWorkerErrorLoadRoute,
        RoutingWorkerErrorLoadSavedRouteSummary,
        RoutingWorkerErrorLoadInProgressRouteSummary,
        RoutingWorkerErrorLoadStop,
        RoutingWorkerErrorLoadDriver,
        RoutingWorkerErrorLoadTruck,
        RoutingWorkerErrorLoadZone,
        RoutingWorkerErrorLoadRemoteDevices,
        RoutingWorkerErrorIsRouteExists,
        RoutingWorkerErrorSaveRoute,
        RoutingWorkerErrorLoadItems,
        RoutingWorkerErrorLoadGPSData,

        // Truck Return Worker
        TruckReturnWorkerErrorLoadTruckReturn = 800,
        TruckReturnWorkerErrorLoadTruckStop,
        TruckReturnWorkerErrorLoadNoteCodes,
        TruckReturnWorkerErrorSaveDeliveryStatus,
        TruckReturnWorkerErrorSaveTruckReturn,

        // Zone Creation Worker
        ZoneCreationWorkerErrorLoadZone = 900,
        ZoneCreationWorkerErrorSaveZone,
        ZoneCreationWorkerErrorLoadMIF,
        ZoneCreationWorkerErrorLoadZoneType,

        // Worker generic errors
        WorkerErrorLoadData = 1000,

        
        //Exception handler
        Unknown = 9000,
    }


    /// <summary>
    /// message id come here
    /// </summary>
    internal enum ClientUIMessage
    {
        //Add Order
        AddOrderMsgEnterOrderNo = 100,
        /// <summary>
        /// The same integer can appear in this enum, ClientUIError and ClientComponentError; 100 is
        /// AddOrderMsgEnterOrderNo here, AddOrderErrorLoadOrder and MapErrorShapeLoad there, so a
        /// bare number only makes sense together with its enum type.
        /// </summary>
        AddOrderMsgOrderRouted,
        AmbiguitieOrderIds,
        OrderAlreadyDelivered,
        OrderNotWithinRouteDateRange,
        OrderNotForThisStore,

        //Add Zone
        AddOrderMsgSelectZone = 200,

        //Create Routes 
        CreateRouteMsgPrintedManifest = 300,
        CreateRouteMsgWarnDeleteTab,
        CreateRouteMsgWarnRename,
        CreateRouteMsgRouteSaved,
        CreateRouteMsgWarnInvalidOrderID,
        CreateRouteMsgSaveRoute,
        CreateRouteMsgRoutesNotSaved,
        CreateRouteMsgSelectCompletedRoute, // msg for selecting a completed route
        CreateRouteMsgEmptyRoute, // warning for no stops in route even though the list is not empty
        CreateRouteMsgEmptyRouteOrigin, // warning for getting an origin in the route while there are no stops in route
        CreateRouteShowDetails,
        CreateRouteHideDetails,
        CreateRouteDeleteStop,
        CreateRoutePushpinAddress,
        CreateRoutePrintedMap,
        /// <summary>
        /// This member is pinned at 316 while CreateRoutePrintedMap before it is 314, so 315 names
        /// no message, and the three members after it become 317, 318 and 319.
        /// </summary>
        CreateRouteMsgSingleOrderOnly = 316,
        CreateRouteErrorRouteEmpty,
        CreateRouteErrorRouteHasSingleStop,
        CreateRouteValidData,

        //DeliverySnapShot
        DeliverySnapshotMsgSelectZone = 500,

        //RenameRoute
        RenameRouteMsgNameExists = 900,
        RenameRouteMsgInvalidEntry,
        RenameRouteMsgInvalidName,

        //RouteDetails
        RouteDetailsMsgInvalidEntry = 1000,
        
        //RouteOrigin
        RouteOriginMsgInvalidAddress = 1200,
        RouteOriginCanada,

        //SavedRoutes
        SavedRoutesMsgRefreshRoute = 1300,
        SavedRoutesFormCaption,
                
        //Build GPX 
        BuildGPXValidData = 1600,
        BuildGPXNoValidData,
        BuildGPXNoValidOriginData,

        // this is a special message that is displayed when the app is already running
        DeliveryAppRunning = 3000,
    }


    //Asynchronous Enums. These are being used to perform our worker tasks asynchronously
    //delegate defs.
    internal delegate void AsynchronousCallback(bool success, AsynchronousError error, params Object[] data);
    /// <summary>
    /// Its sender and EventArgs parameters match System.EventHandler, so any method written for
    /// that signature can be wrapped in this delegate.
    /// </summary>
    public delegate void ListBoxVisibleHandler  (object sender, System.EventArgs e);


    /// <summary>
    /// Returns void, unlike the two button variants below, so the button the user presses is not
    /// handed back through it.
    /// </summary>
    internal delegate void DelegateMessageBox(IWin32Window owner, string message, string text);

    /// <summary>
    /// The two button variants differ only in the leading owner window; both return DialogResult so
    /// the caller can branch on the answer, and their parameter order follows MessageBox.Show's
    /// text, caption, buttons, icon and default button overload.
    /// </summary>
    internal delegate DialogResult DelegateModalButtonMessageBox(IWin32Window owner, string message, string text, MessageBoxButtons messageButtons, MessageBoxIcon messageIcon, MessageBoxDefaultButton defaultButton);
    internal delegate DialogResult DelegateButtonMessageBox(string message, string text, MessageBoxButtons messageButtons, MessageBoxIcon messageIcon, MessageBoxDefaultButton defaultButton);
    /// <summary>
    /// SetCursorDelegate and EnableControlDelegate name the control to act on, while
    /// EnableControlsDelegate takes only the flag, so its target must itself know which controls it
    /// changes.
    /// </summary>
    internal delegate void SetCursorDelegate(Control control, Cursor cursor);
    internal delegate void EnableControlDelegate(Control control, bool enable);
    internal delegate void EnableControlsDelegate(bool enable);

    
    
    /// <summary>
    /// This interface contains methods to map web functionality to enable simple to call
    /// methods in mapping webpages. 
    /// e.g. ShowMap()
    /// </summary>
    internal interface IMapViewHelper
    {
        void Zoom(string address);
        void ShowMapNonZoom();
        void ShowMap();
        void ShowMap(string address);
        /// <summary>
        /// DrawZone has two overloads: one takes a whole ZoneMIFDataset and returns nothing, the
        /// other takes a single DeliveryZoneMIFLoadRow and returns a MapPoint.Location.
        /// </summary>
        void DrawZone(DeliveryWebAPI.ZoneMIFDataset zoneMIFData);
        MapPoint.Location DrawZone(DeliveryWebAPI.ZoneMIFDataset.DeliveryZoneMIFLoadRow mifRow);
        void ClearZones();
        void OptimizeRoute(int option);
        void OptimizePointToPoint(int option);
        /// <summary>
        /// RefreshPushpins works on one order row and returns nothing, whereas CreatePushpins takes
        /// the whole OrderDataset and returns its output as a StringBuilder.
        /// </summary>
        void RefreshPushpins(DeliveryWebAPI.OrderDataset.DeliveryOrderLoadRow orderRow);
        System.Text.StringBuilder CreatePushpins(DeliveryWebAPI.OrderDataset orderData);
        /// <summary>
        /// DrawRoute is overloaded on a RouteHelper, on a RouteStopDataset, and on a RouteHelper
        /// with an ArrayList of selected orders and an int optimization type; an implementer must
        /// supply all three.
        /// </summary>
        void DrawRoute(RouteHelper routeTabHelper);
        void DrawRouteNonRoutedNonOrigin(RouteHelper routeTabHelper, int optimizationType);
        void AddNewStop(DeliveryWebAPI.RouteStopDataset orders, int numberOfRowsAdded, int optimizationType);
        void DrawRoute(DeliveryWebAPI.RouteStopDataset orders);
        void HandleDrawRoute(DeliveryWebAPI.RouteStopDataset orders, Address origin);
        bool IsOriginPresent();
        void DrawPrioritySortedRoute(System.Collections.ArrayList sortedOrders);
        void DrawRoute(RouteHelper routeTabHelper, System.Collections.ArrayList selectedOrders, int optimizationType);
        void DeleteRoute(DeliveryWebAPI.OrderDataset.DeliveryOrderLoadRow[] orderData);
        void ToggleDetails(bool showDetails);
        void RemoveOrigin();
        /// <summary>
        /// DrawOrigin and HandleDrawRoute receive the origin as an Address struct, so the
        /// implementation gets its own copy of the fields and changes to it do not reach the
        /// caller.
        /// </summary>
        void DrawOrigin(Address origin, int optimizationType);
        void ChangeIcon(DeliveryWebAPI.OrderDataset.DeliveryOrderLoadRow order);
        void PrintMap();
        void PrintDirections();
        /// <summary>
        /// GenerateMIF returns through two out parameters, MIF text in a StringBuilder and MID text
        /// in a string, so every implementation must assign both on each path out.
        /// </summary>
        void GenerateMIF(MapPoint.Shape shapeItem, out System.Text.StringBuilder zoneMIFData, out string zoneMIDData);
        void DrawGPS(System.Data.DataView routeGPS);
        System.Collections.ArrayList GetActiveStops(System.Text.StringBuilder invoiceList, string nonRoutedOrders);
        /// <summary>
        /// GetOrdersInRoute returns one string and hands back a second through out allOrders, which
        /// an implementation must assign before returning.
        /// </summary>
        string GetOrdersInRoute(out string allOrders);
        void ShowAllOrdersOnMap();
        void RouteStopOperation(string stopToMove, int Operation);
    }
}
