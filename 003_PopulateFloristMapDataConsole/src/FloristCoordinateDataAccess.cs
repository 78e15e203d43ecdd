/*
 * Finds stores that have no coordinates, clears stored coordinates, and writes new latitude and
 * longitude back to stores and to address zones. Store work uses the Database chosen by the base
 * constructor, while zone work uses Database.Addresses. The rows GetFloristList returns carry the
 * quote-stripped ADDRESS, and UpdateCoordinates accepts that form when matching a row. Every
 * method catches and logs its own exceptions. List methods then return an empty typed dataset and
 * update methods return false, so a failure reaches callers as an empty list or a false result.
 */
using System;
using System.Data;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Common.Data;
using PopulateFloristMapDataConsole;

namespace PopulateFloristMapDataConsole
{
    public class FloristCoordinateDataAccess : FloristCoordinateComponentBase
    {
        public FloristCoordinateDataAccess()
        {
          
        }

        /// <summary>
        /// Returns record type 'R' stores whose LONGITUDE is null and whose MEMBER_SUFFIX does not
        /// start with Z; only LONGITUDE is tested, so a store with a latitude but no longitude is
        /// still listed. The left joins keep stores with no city or state, and those rows have null
        /// NAME and INITIALS.
        /// </summary>
        public FloristCoordinateDataSet GetFloristList()
        {
            try
            {
                // Quotes and doubled backticks are stripped from ADDRESS here. UpdateCoordinates
                // matches on the stored ADDRESS or its stripped form, so a listed address still
                // finds its row.
                string sqlFet = "SELECT [STORE].[MEMBER_NUMBER],"+
                                "replace(replace([STORE].[ADDRESS],'''',''),'``', '') as ADDRESS,"+
                                "[CITY].[NAME],[STATE].[INITIALS],[STORE].[ZIP],[STORE].[LATITUDE],[STORE].[LONGITUDE] FROM " +
                                "[CALBETEC].[CALBETEC].[STORE] LEFT OUTER JOIN [CALBETEC].[CITY] ON [STORE].[CITY_ID] =  [CITY].[ID] " +
                                "LEFT OUTER JOIN [CALBETEC].[STATE] ON [CITY].[STATE_ID] = [STATE].[ID] " +
                                "WHERE [STORE].[RECORD_TYPE] = 'R' AND [STORE].[LONGITUDE] IS NULL AND [STORE].[MEMBER_SUFFIX] NOT LIKE 'Z%'"; 

                // If the cast fails, the general catch below logs the InvalidCastException and the
                // method returns an empty dataset.
                return (FloristCoordinateDataSet)DataAccess.ExecuteDataset(Database, CommandType.Text, sqlFet, new FloristCoordinateDataSet());
            }
            catch (MercuryException MErr) { Log.Write(LogLevel.Error, MErr.ToString()); }
            catch (Exception ex) { Log.Write(LogLevel.Error, ex.ToString()); }
            
            return new FloristCoordinateDataSet(); //empty dataset if an error is encountered
        }

        /// <summary>
        /// Inner-joins STORE_ORDER_ROUTING on both member number and suffix with WIRE_SERVICE_ID =
        /// 1, which drops stores without such a routing row and repeats a store once per matching
        /// row. It has no Z-suffix filter.
        /// </summary>
        public FloristCoordinateDataSet GetShopOnlyFloristList()
        {
            try
            {
                string sqlFet = "SELECT [STORE].[MEMBER_NUMBER],replace(replace([STORE].[ADDRESS],'''',''),'``', '') as ADDRESS, [CITY].[NAME],[STATE].[INITIALS],[STORE].[ZIP],[STORE].[LATITUDE],[STORE].[LONGITUDE] FROM " +
                                "[CALBETEC].[CALBETEC].[STORE] LEFT OUTER JOIN [CALBETEC].[CITY] ON [STORE].[CITY_ID] = [CITY].[ID] " +
                                "LEFT OUTER JOIN [CALBETEC].[STATE] ON [CITY].[STATE_ID] = [STATE].[ID] " +
                                "INNER JOIN [STORE].[CALBETEC].[STORE_ORDER_ROUTING] ON [STORE].[CALBETEC].[STORE_ORDER_ROUTING].[MEMBER_NUMBER]" +
                                " = [CALBETEC].[STORE].[MEMBER_NUMBER] AND [STORE].[CALBETEC].[STORE_ORDER_ROUTING].[MEMBER_SUFFIX] = [CALBETEC].[STORE].[MEMBER_SUFFIX] " +
                                "WHERE [STORE].[RECORD_TYPE] = 'R' AND [STORE].[LONGITUDE] IS NULL AND [STORE].[CALBETEC].[STORE_ORDER_ROUTING].[WIRE_SERVICE_ID] = 1";

                return (FloristCoordinateDataSet)DataAccess.ExecuteDataset(Database, CommandType.Text, sqlFet, new FloristCoordinateDataSet());
            }
            catch (MercuryException MErr) { Log.Write(LogLevel.Error, MErr.ToString()); }
            catch (Exception ex) { Log.Write(LogLevel.Error, ex.ToString()); }
            
            return new FloristCoordinateDataSet(); //empty dataset if an error is encountered
        }

        /// <summary>
        /// The stored procedure decides which coordinates count as invalid; its result is discarded
        /// and errors are only logged.
        /// </summary>
        public void ClearInvalidLatLong()
        {
            try
            {
                DataAccess.ExecuteDataset(Database, CommandType.StoredProcedure, "ClearInvalidFloristLatLong");
            }
            catch (MercuryException MErr) { Log.Write(LogLevel.Error, MErr.ToString()); }
            catch (Exception ex) { Log.Write(LogLevel.Error, ex.ToString()); }
        }
        /// <summary>
        /// With no WHERE clause this nulls coordinates on every store, so a later GetFloristList
        /// lists every record type 'R' store whose suffix does not start with Z.
        /// </summary>
        public void ClearAllLatLong()
        {
            try
            {
                string updateQuery = "update calbetec.store set latitude = null, longitude = null";

                DataAccess.ExecuteDataset(Database, CommandType.Text, updateQuery);
            }
            catch (MercuryException MErr) { Log.Write(LogLevel.Error, MErr.ToString()); }
            catch (Exception ex) { Log.Write(LogLevel.Error, ex.ToString()); }

            
        }

        /// <summary>
        /// Returns true once ExecuteScalar finishes without throwing, even when no row matched,
        /// because the affected row count is never checked.
        /// </summary>
        public bool UpdateCoordinates(string memberCode, string latitiude, string longitude, string address)
        {
            bool updateResult = false;
            try
            {
                // {3} appears twice, so both address comparisons get the same escaped value.
                // Example: stored "O'Neil St" is listed as "ONeil St", which fails the first test
                // and matches the stripped second test.
                string updateQuery = "UPDATE [CALBETEC].[STORE] SET [STORE].[LATITUDE] = '{0}' , [STORE].[LONGITUDE] = '{1}' WHERE [STORE].[MEMBER_NUMBER] = '{2}' AND ([STORE].[ADDRESS] = '{3}' OR replace(replace([STORE].[ADDRESS],'''',''),'``', '') = '{3}')";
                // Argument order must follow the placeholders: latitude {0}, longitude {1}, member
                // {2}, address {3}.
                updateQuery = string.Format(updateQuery, SqlText(latitiude), SqlText(longitude), SqlText(memberCode), SqlText(address));
                DataAccess.ExecuteScalar(Database,CommandType.Text,updateQuery);

                updateResult = true;
            }
            catch(MercuryException MErr)
            {
                Log.Write(LogLevel.Error, string.Format("Error occurred trying to update coordinates for member {0}: {1}",memberCode, MErr.ToString()));
            }
            catch (Exception ex) 
            {
                Log.Write(LogLevel.Error, string.Format("Error occurred trying to update coordinates for member {0}: {1}", memberCode, ex.ToString()));
            }
            return updateResult;
        }

        /// <summary>
        /// Lets callers write to this component's Log at the level they choose.
        /// </summary>
        public void LogMessage(LogLevel lvl, string msg)
        {
            Log.Write(lvl, msg);
        }

        /// <summary>
        /// Reads 'H' addresses from the Addresses database into the AddressDataSet shape, filling
        /// DESCRIPTION and PRIMARY_IND with constants.
        /// </summary>
        public AddressDataSet GetAddressZoneList()
        {
            try
            {
                string sqlFet = "SELECT " +
                                "'Other' AS 'DESCRIPTION'," +
                                "[COUNTRY].[ABBREV] AS 'COUNTRY_ABBREV'," +
                                "[STATE_PROV].[ABBREV] AS 'STATE_PROV_ABBREV'," +
                                "[CITY].[CITY_NAME]," +
                                "0 AS 'PRIMARY_IND'," +
                                "[ADDRESS].[ADDRESS]," +
                                "[ADDRESS].[POSTAL_CODE]," +
                                "[ADDRESS].[VERIFIED_IND]," +
                                "[ADDRESS].[LATITUDE]," +
                                "[ADDRESS].[LONGITUDE]," +
                                "CAST([ADDRESS].[ID] AS VARCHAR) AS 'FIRM_NAME' FROM [ADDRESS] LEFT OUTER JOIN [CITY] ON " +
                                "[ADDRESS].[CITY_ID] = [CITY].[ID] LEFT OUTER JOIN [STATE_PROV] ON [CITY].[STATE_PROV_ID] = " +
                                "[STATE_PROV].[ID] LEFT OUTER JOIN [COUNTRY] ON [COUNTRY].[ID] = [ADDRESS].[COUNTRY_ID] WHERE " +
                                "[ADDRESS].[INDV_ORG_TYP_CD] = 'H'";

                return (CALBETEC.Mercury.Common.AddressDataSet)DataAccess.ExecuteDataset(Database.Addresses, CommandType.Text, sqlFet, new AddressDataSet());
            }
            catch (MercuryException MErr) { Log.Write(LogLevel.Error, MErr.ToString()); }
            catch (Exception ex) { Log.Write(LogLevel.Error, ex.ToString()); }

            return new AddressDataSet(); //empty dataset if an error is encountered
        }


        /// <summary>
        /// Writes a zone row's LATITUDE and LONGITUDE back to ADDRESS by the ID carried in
        /// FIRM_NAME. It returns true when no exception occurs, whether or not a row changed.
        /// </summary>
        public bool UpdateAddressZones(AddressDataSet.FindAddressesRow updatedZone)
        {
            bool updateResult = false;
            try
            {
                // Logged at Debug level before the update, so the values appear even if the update
                // then fails.
                Log.Write(LogLevel.Debug, string.Format("ID: {0}, LAT: {1}, LONG: {2}", updatedZone.FIRM_NAME, updatedZone.LATITUDE, updatedZone.LONGITUDE));
                string updateQuery = "UPDATE [ADDRESS] SET [LATITUDE] = '{0}', [LONGITUDE] = '{1}' WHERE [ID] = '{2}'";
                updateQuery = string.Format(updateQuery, SqlText(updatedZone.LATITUDE), SqlText(updatedZone.LONGITUDE), SqlText(updatedZone.FIRM_NAME));

                DataAccess.ExecuteScalar(Database.Addresses, CommandType.Text, updateQuery);

                updateResult = true;
            }
            catch (MercuryException MErr)
            {
                Log.Write(LogLevel.Error, string.Format("Error occurred trying to update coordinates for zone {0}: {1}", updatedZone.FIRM_NAME, MErr.ToString()));
            }
            catch (Exception ex)
            {
                Log.Write(LogLevel.Error, string.Format("Error occurred trying to update coordinates for zone {0}: {1}", updatedZone.FIRM_NAME, ex.ToString()));
            }
            return updateResult;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal, e.g.
        /// "O'Neil" becomes "O''Neil".
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
    
}
