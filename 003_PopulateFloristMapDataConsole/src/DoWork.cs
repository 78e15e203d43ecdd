/*
 * Fills in latitude and longitude for address-zone records and florist records by sending each
 * stored address to the address verification web service and writing back the coordinates of a
 * matching result. DoWorkConstructor loads the lists chosen by Mode and walks each one record by
 * record. Zones go through the blocking ValidateAddress call inside PopulateCoordinates. Florists
 * go through ValidateAddressAsync, with UpdateCoordinates as the completion handler. Both paths
 * share the row index, the counter and the current-row fields, and they signal progress through
 * _gotoNext and _done, which the constructor's wait loops poll.
 */
using System;
using PopulateFloristMapDataConsole.AddressWebAPI;
using CALBETEC.Mercury.Common;
using System.Collections;

namespace PopulateFloristMapDataConsole
{
    /// <summary>
    /// All run state lives in instance fields, so one instance handles one run. DoWorkConstructor
    /// is an ordinary method and must be called after Mode and ReverifyDir are set.
    /// </summary>
    public class DoWork
    {
        #region private members

        /// <summary>
        /// Although static, this is replaced with a new proxy before the florist pass, so the
        /// ValidateAddressCompleted subscription made there is the one that fires for florist
        /// calls.
        /// </summary>
        private static AddressVerificationService _addressVerificationService;
        private Authentication _addressVerCredentials;
        private FloristCoordinateDataAccess _dataAccesspointer;
        private FloristCoordinateDataSet _FloristList;
        private FloristCoordinateDataSet _UnverifiedFlorists;
        private AddressDataSet _AddressZoneList; 
        private AddressDataSet _UnverifiedAddressZones;
        /// <summary>
        /// Index of the row being processed in whichever list _bVerifyingFlorists selects. It is
        /// advanced together with _count after each record, whether the record succeeds or fails.
        /// </summary>
        private int _lastIndx;
        private bool _bRetry;
        private int _count;
        /// <summary>
        /// _floristRecord and _addressRecord hold the current row between PopulateCoordinates and
        /// UpdateCoordinates; the completion handler reads the row from here rather than from the
        /// event args.
        /// </summary>
        private FloristCoordinateDataSet.GetEmptyFloristCoordinatesRow _floristRecord;
        private AddressDataSet.FindAddressesRow _addressRecord;
        /// <summary>
        /// _done ends the constructor's wait loop, and _gotoNext asks that loop to call
        /// PopulateCoordinates for the next row.
        /// </summary>
        private bool _done;
        private bool _bVerifyingFlorists;
        private bool _gotoNext;
        /// <summary>
        /// Mode value: 1 processes shop-only florists, 2 processes all florists, 3 processes
        /// address zones only, and any other value processes zones and then all florists.
        /// </summary>
        private int _updateType;
        private bool _reverifyDir;
        #endregion

        #region public properties
        /// <summary>
        /// This is write-only and is read only by DoWorkConstructor, so it has an effect only when
        /// set before that call.
        /// </summary>
        public int Mode
        {
            set { _updateType = value; }
        }
        
        /// <summary>
        /// When true, and florists are processed under a mode other than 1, all stored coordinates
        /// are cleared before the florist list is loaded.
        /// </summary>
        public bool ReverifyDir
        {
            set { _reverifyDir = value; }
        }
        #endregion

        public void DoWorkConstructor()
        {
            System.Console.WriteLine("Beginning Address Verification");
            _dataAccesspointer = new FloristCoordinateDataAccess();
            _UnverifiedFlorists = new FloristCoordinateDataSet();
            _addressVerificationService = new AddressVerificationService();
            _addressVerCredentials = new PopulateFloristMapDataConsole.AddressWebAPI.Authentication();
            _addressVerCredentials.Username = "<username>";
            _addressVerCredentials.Password = "<password>";
            _addressVerificationService.AuthenticationValue = _addressVerCredentials;
            // Timeout is in milliseconds, so each call may take up to five minutes.
            _addressVerificationService.Timeout = 300000;

            try
            {
                _bVerifyingFlorists = false;
                // Modes 1 and 2 skip the zone pass.
                if (_updateType != 1 && _updateType != 2)
                {
                    _UnverifiedAddressZones = new AddressDataSet();
                    _AddressZoneList = _dataAccesspointer.GetAddressZoneList();
                    // A null or empty zone list skips the zone pass entirely and leaves _done
                    // untouched.
                    if (_AddressZoneList != null && _AddressZoneList.FindAddresses.Rows.Count != 0)
                    {
                        // This handler does not fire in the zone pass, because zone rows use the
                        // blocking ValidateAddress call.
                        _addressVerificationService.ValidateAddressCompleted += new ValidateAddressCompletedEventHandler(UpdateCoordinates);
                        _lastIndx = 0;
                        _bRetry = false;
                        _count = 0;
                        _done = false;
                        // Zone records are verified synchronously. Each one, whether it succeeds
                        // or fails, sets _gotoNext and this loop starts the next record.
                        PopulateCoordinates();
                        while (!_done)
                        {
                            if (_gotoNext)
                            {
                                _gotoNext = false;
                                PopulateCoordinates();
                            }
                        }
                    }
                }

                
                // Setting this flag before rows are loaded makes PopulateCoordinates read florist
                // rows and take the async path.
                _bVerifyingFlorists = true;
                // A fresh proxy, given the same credentials and timeout, carries just the one
                // completion subscription added below.
                _addressVerificationService = new AddressVerificationService();
                _addressVerCredentials = new PopulateFloristMapDataConsole.AddressWebAPI.Authentication();
                _addressVerCredentials.Username = "<username>";
                _addressVerCredentials.Password = "<password>";
                _addressVerificationService.AuthenticationValue = _addressVerCredentials;
                _addressVerificationService.Timeout = 300000;

                if (_updateType != 3)
                {
                    if (_updateType == 1)
                    {
                        _FloristList = _dataAccesspointer.GetShopOnlyFloristList();
                    }
                    else
                    {
                        if (_reverifyDir)
                        {
                            // This runs before the list is fetched.
                            _dataAccesspointer.ClearAllLatLong();
                            
                        }
                        _FloristList = _dataAccesspointer.GetFloristList();
                    }

                    if (_FloristList != null && _FloristList.GetEmptyFloristCoordinates.Rows.Count != 0)
                    {
                        _addressVerificationService.ValidateAddressCompleted += new ValidateAddressCompletedEventHandler(UpdateCoordinates);
                        _lastIndx = 0;
                        _bRetry = false;
                        _count = 0;
                        _done = false;
                        _gotoNext = false;
                        PopulateCoordinates();
                        // On success, UpdateCoordinates chains the next call itself. This loop
                        // only restarts processing after a failure sets _gotoNext, and it exits
                        // once _done is set.
                        while (!_done)
                        {
                            if (_gotoNext)
                            {
                                _gotoNext = false;
                                PopulateCoordinates();
                            }
                        }
                        // This is reached only after the florist loop has set _done.
                        _dataAccesspointer.ClearInvalidLatLong();
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error has occurred.");
                _dataAccesspointer.LogMessage(LogLevel.ERROR, String.Format("PopulateCoordConsole has experienced an error: {0}", e.Message));
            }
        }

        #region Private functions

        private ArrayList _executionTimes = new ArrayList();
        private void PopulateCoordinates()
        {
            _dataAccesspointer.LogMessage(LogLevel.DEBUG, String.Format("Populate Coordinates has started", new object[0]));

            // The current row is picked by _lastIndx. This read sits outside the try below, so an
            // exception here propagates to the caller.
            if (_bVerifyingFlorists)
            {
                _floristRecord = (FloristCoordinateDataSet.GetEmptyFloristCoordinatesRow)_FloristList.GetEmptyFloristCoordinates.Rows[_lastIndx];
            }
            else
            {
                _addressRecord = (AddressDataSet.FindAddressesRow)_AddressZoneList.FindAddresses.Rows[_lastIndx];
            }
            try
            {
                if (!_bRetry)
                {
                    // A fresh Guid gives each pending async call its own userState token.
                    Guid id = Guid.NewGuid();

                    if (_bVerifyingFlorists)
                    {
                        // This returns at once and the result arrives in UpdateCoordinates. The
                        // member number is sent as the firm name so that the handler can pick the
                        // candidate whose FirmName echoes it back.
                        _addressVerificationService.ValidateAddressAsync(
                            _floristRecord.MEMBER_NUMBER,
                            _floristRecord.IsADDRESSNull() ? "" : _floristRecord.ADDRESS,
                            string.Empty,
                            _floristRecord.IsNAMENull() ? "" : _floristRecord.NAME,
                            _floristRecord.IsINITIALSNull() ? "" : _floristRecord.INITIALS,
                            _floristRecord.IsZIPNull() ? "" : _floristRecord.ZIP,
                            string.Empty,
                            false,
                            id);
                          
                    }
                    else
                    {
                        bool _bUpdateZone = false;
                        AddressResult addressResult = 
                            _addressVerificationService.ValidateAddress(
                            _addressRecord.FIRM_NAME,
                            _addressRecord.IsaddressNull() ? "" : _addressRecord.address,
                            string.Empty,
                            _addressRecord.CITY_name,
                            _addressRecord.state_prov_abbrev,
                            _addressRecord.postal_code,
                            string.Empty,
                            false);

                        // Only a result with more than one item is searched. Every candidate whose
                        // FirmName equals the zone's and whose latitude is not the string "0.0"
                        // overwrites the coordinates, so the last such candidate wins. For
                        // example, with three items where the first and third match the name and
                        // the second has latitude "0.0", the third one's coordinates are kept.
                        if (addressResult.NumberOfItems > 1)
                        {
                            foreach (MatchedAddress match in addressResult.AddressMatched)
                            {
                                if (!match.Latitude.Equals("0.0") && (match.FirmName == _addressRecord.FIRM_NAME))
                                {
                                    _addressRecord.LATITUDE  = match.Latitude ;
                                    _addressRecord.LONGITUDE  = match.Longitude ;
                                    _bUpdateZone = true;                                                                        
                                }
                            }
                        }
                        else
                        {
                            // With one or no items the coordinates are cleared on the row, but the
                            // row is not written, because _bUpdateZone stays false.
                            _addressRecord.LATITUDE = null;
                            _addressRecord.LONGITUDE = null;
                        }

                        if(_bUpdateZone)
                        {
                            _dataAccesspointer.UpdateAddressZones(_addressRecord);
                            Console.WriteLine("Address verified for zone {0}", _addressRecord.FIRM_NAME);
                        }
                        else
                        {
                            Console.WriteLine("Address not verified for zone {0}", _addressRecord.FIRM_NAME);
                        }

                        // The counter and the index advance in step whether or not the zone was
                        // updated.
                        _bRetry = false;
                        _count++;
                        _lastIndx++;

                        System.Console.WriteLine("Record number {0}", _count);

                        if (_count < _AddressZoneList.FindAddresses.Rows.Count)
                        {                            
                            // The wait loop in DoWorkConstructor starts the next record.
                            _gotoNext = true;
                        }
                        else
                        {
                            _dataAccesspointer.LogMessage(LogLevel.DEBUG, String.Format("Updating Address Zones has Finished", new object[0]));

                            Console.WriteLine("Finished");
                            _done = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is logged, the record is counted and skipped, and processing continues
                // or finishes by the same row-count test as the success paths.
                if (_bVerifyingFlorists)
                {
                    _dataAccesspointer.LogMessage(LogLevel.ERROR, String.Format("Unable to verify address for Member Number {0} error : {1}", _floristRecord.MEMBER_NUMBER, e.ToString()));
                }
                else
                {
                    _dataAccesspointer.LogMessage(LogLevel.ERROR, String.Format("Unable to verify address for Address Zone {0} error : {1}", _addressRecord.FIRM_NAME, e.ToString()));
                }
                _bRetry = false;
                _count++;
                _lastIndx++;

                System.Console.WriteLine("Record number {0}", _count);

                // This compares against the row count of whichever list is active.
                if (_count < (_bVerifyingFlorists ? _FloristList.GetEmptyFloristCoordinates.Rows.Count : _AddressZoneList.FindAddresses.Rows.Count))
                {
                    _gotoNext = true;
                }
                else
                {
                    _dataAccesspointer.LogMessage(LogLevel.DEBUG, _bVerifyingFlorists ? String.Format( "Populate Coordinates has Finished",new object[0]) 
                        : String.Format("Updating Address Zones has Finished", new object[0]));

                    System.Console.WriteLine("Finished");
                    _done = true;
                }
            }
        }

        /// <summary>
        /// Runs when a ValidateAddressAsync call finishes and applies the florist match rules. It
        /// then writes the coordinates, advances the counters and directly starts the next record,
        /// or sets _done once the list is exhausted.
        /// </summary>
        private void UpdateCoordinates(object sender, ValidateAddressCompletedEventArgs e)
        {
            bool _bUpdate = false;
            // The catch below uses this snapshot to tell whether this record was already counted.
            int startCount = _count;
            AddressResult addressResult = new AddressResult();
            addressResult.AddressMatched = new MatchedAddress[30];
            
            try
            {
                // A failed call is reported to the console and then treated like an unmatched
                // record: it is counted and passed over.
                if (e.Error != null)
                {
                    Console.WriteLine(String.Format("Error occurred trying to validate address for {0}: {1}\n{2}\n{3}", (_bVerifyingFlorists ? _floristRecord.MEMBER_NUMBER : _addressRecord.FIRM_NAME), e.Error.Message, (null != e.Error.InnerException) ? e.Error.InnerException.Message : "", e.Error.StackTrace.ToString()));
                }
                else
                {
                    // Reading Result throws if the call was cancelled, which sends control to the
                    // catch below.
                    addressResult = e.Result;

                    if (addressResult.NumberOfItems > 1)
                    {
                        foreach (MatchedAddress match in addressResult.AddressMatched)
                        {
                            // This follows the same rule as the zone pass, but matches against the
                            // member number that was sent as the firm name. The last qualifying
                            // candidate wins.
                            if (!match.Latitude.Equals("0.0") && (match.FirmName == _floristRecord.MEMBER_NUMBER ) )
                            {
                                _floristRecord.LATITUDE = match.Latitude ;
                                _floristRecord.LONGITUDE = match.Longitude ;
                                _bUpdate = true;                                         
                            }
                        }
                    }
                    else
                    {
                        _floristRecord.LATITUDE = null;
                        _floristRecord.LONGITUDE = null;
                    }
                }
                               
                if (_bUpdate)
                {
                    // The coordinates are passed as strings together with the address, or an empty
                    // string when the address is null.
                    _dataAccesspointer.UpdateCoordinates(_floristRecord.MEMBER_NUMBER.ToString() , 
                        _floristRecord.LATITUDE.ToString () , 
                        _floristRecord.LONGITUDE.ToString (), _floristRecord.IsADDRESSNull() ? "" : _floristRecord.ADDRESS);
                    System.Console.WriteLine("Address verified for shop {0}", _floristRecord.MEMBER_NUMBER.ToString());
                }
                else
                {
                    System.Console.WriteLine("Address not verified for shop {0}", _floristRecord.MEMBER_NUMBER);
                }

                _bRetry = false;
                _count++;
                _lastIndx++;

                System.Console.WriteLine("Record number {0}", _count);

                if (_count < _FloristList.GetEmptyFloristCoordinates.Rows.Count )
                {                    
                    // The next call is chained from inside this handler instead of through
                    // _gotoNext, so each florist call starts only after the previous one has
                    // completed.
                    PopulateCoordinates();
                }
                else
                {
                    _dataAccesspointer.LogMessage(LogLevel.DEBUG,String.Format("Populate Coordinates has Finished", new object[0]));

                    System.Console.WriteLine("Finished");
                    _done = true;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Unable to update coordinates: {0}", ex.Message);
                // If the failure came before the counters moved, they are advanced so the record
                // is skipped. If it came after, for example in the chained call, they are left as
                // they are so no further record is skipped.
                if (_count == startCount)
                {
                    _count++;
                    _lastIndx++;
                }
                // The next record is handed back to the constructor's loop rather than started by
                // calling PopulateCoordinates here.
                if (_count < _FloristList.GetEmptyFloristCoordinates.Rows.Count)
                {
                    _gotoNext = true;
                }
                else
                {
                    _done = true;
                }
            }
        }
        #endregion
    }
}
