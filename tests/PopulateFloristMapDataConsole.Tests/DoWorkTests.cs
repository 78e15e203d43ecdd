// Tests of the console's jobs: DoWork run as Main runs it, against the address service that
// ServiceHostFixture starts and SQLite databases made from each test's own rows.
using System;
using System.IO;
using System.Threading;
using CALBETEC.Mercury.Common.Data;
using Mono.Data.Sqlite;
using Xunit;

namespace PopulateFloristMapDataConsole.Tests
{
    /// <summary>
    /// Tests of this collection share one address host and run one after another, which keeps the
    /// static DataAccess.DatabaseFolder from changing under a running test; xunit makes a new
    /// instance, and so a new folder, for each test.
    /// </summary>
    [Collection("AddressService")]
    public class DoWorkTests : IDisposable
    {
        // Coordinates of the addresses in TestData.xml, as the databases then hold them.
        private const string Alpha = "61.2181 -149.9003";
        private const string Beta = "39.7392 -104.9903";
        private const string Gamma = "33.749 -84.388";

        /// <summary>
        /// Each test appends its own STORE and STORE_ORDER_ROUTING rows to this script; city 4 is
        /// the one used for an address the service does not place.
        /// </summary>
        private const string NetworkSchema =
            "CREATE TABLE STATE (ID INTEGER PRIMARY KEY, INITIALS TEXT);" +
            "CREATE TABLE CITY (ID INTEGER PRIMARY KEY, NAME TEXT, STATE_ID INTEGER);" +
            "CREATE TABLE STORE (MEMBER_NUMBER TEXT, MEMBER_SUFFIX TEXT, RECORD_TYPE TEXT, ADDRESS TEXT, CITY_ID INTEGER, ZIP TEXT, LATITUDE REAL, LONGITUDE REAL);" +
            "CREATE TABLE STORE_ORDER_ROUTING (MEMBER_NUMBER TEXT, MEMBER_SUFFIX TEXT, WIRE_SERVICE_ID INTEGER);" +
            "INSERT INTO STATE VALUES (1, 'AK'), (2, 'CO'), (3, 'GA'), (4, 'NW');" +
            "INSERT INTO CITY VALUES (1, 'Alpha', 1), (2, 'Beta', 2), (3, 'Gamma', 3), (4, 'Nowhere', 4);";

        /// <summary>
        /// The cities repeat those of NetworkSchema with the same ids, so a store row and an
        /// address row can name the same city.
        /// </summary>
        private const string AddressesSchema =
            "CREATE TABLE COUNTRY (ID INTEGER PRIMARY KEY, ABBREV TEXT);" +
            "CREATE TABLE STATE_PROV (ID INTEGER PRIMARY KEY, ABBREV TEXT);" +
            "CREATE TABLE CITY (ID INTEGER PRIMARY KEY, CITY_NAME TEXT, STATE_PROV_ID INTEGER);" +
            "CREATE TABLE ADDRESS (ID INTEGER PRIMARY KEY, INDV_ORG_TYP_CD TEXT, ADDRESS TEXT, CITY_ID INTEGER, COUNTRY_ID INTEGER, POSTAL_CODE TEXT, VERIFIED_IND INTEGER, LATITUDE REAL, LONGITUDE REAL);" +
            "INSERT INTO COUNTRY VALUES (1, 'US');" +
            "INSERT INTO STATE_PROV VALUES (1, 'AK'), (2, 'CO'), (3, 'GA'), (4, 'NW');" +
            "INSERT INTO CITY VALUES (1, 'Alpha', 1), (2, 'Beta', 2), (3, 'Gamma', 3), (4, 'Nowhere', 4);";

        private readonly string _folder;

        public DoWorkTests()
        {
            string testFolder = Path.GetDirectoryName(new Uri(typeof(DoWorkTests).Assembly.CodeBase).LocalPath);
            // A fresh GUID in the folder name keeps runs and leftover folders from colliding.
            _folder = Path.Combine(Path.GetTempPath(), "PopulateFloristMapDataConsole.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            // The clearing script goes into the same folder DataAccess is pointed at, beside the
            // scripts each test writes; the mode 2 test depends on it.
            File.Copy(Path.Combine(testFolder, "Network.ClearInvalidFloristLatLong.sql"), Path.Combine(_folder, "Network.ClearInvalidFloristLatLong.sql"));
            DataAccess.DatabaseFolder = _folder;
        }

        public void Dispose()
        {
            // The recursive delete also removes any .db files the run made.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void Mode3_GivesTheHomeAddressesCoordinatesAndLeavesTheFloristsAlone()
        {
            // Address 3 has type 'I' rather than 'H', and the test expects it to stay without
            // coordinates.
            WriteDatabases(
                "INSERT INTO STORE VALUES ('100', '00', 'R', '1 Main St', 1, '99501', NULL, NULL);",
                "INSERT INTO ADDRESS VALUES (1, 'H', '1 Main St', 1, 1, '99501', 0, NULL, NULL);" +
                "INSERT INTO ADDRESS VALUES (2, 'H', '2 Oak Ave', 2, 1, '80202', 0, NULL, NULL);" +
                "INSERT INTO ADDRESS VALUES (3, 'I', '3 Pine Rd', 3, 1, '30303', 0, NULL, NULL);");

            Run(3, false);

            Assert.Equal(Alpha, Zone(1));
            Assert.Equal(Beta, Zone(2));
            Assert.Null(Zone(3));
            // Mode 3 leaves the STORE table untouched, so a store at the same address as address 1
            // keeps no coordinates.
            Assert.Null(Florist("100"));
        }

        [Fact]
        public void Mode2_GivesFloristsCoordinatesAndClearsInvalidOnes()
        {
            // Store 400 sits at the address that gives Gamma (33.749 -84.388) yet keeps its 33.7
            // -84.4, so a store that already has a valid pair is not looked up again without
            // reverify.
            WriteDatabases(
                "INSERT INTO STORE VALUES ('100', '00', 'R', '1 Main St', 1, '99501', NULL, NULL);" +
                "INSERT INTO STORE VALUES ('200', '00', 'R', '2 Oak Ave', 2, '80202', 0, 0);" +
                "INSERT INTO STORE VALUES ('300', '00', 'R', '3 Pine Rd', 3, '30303', 95, 200);" +
                "INSERT INTO STORE VALUES ('400', '00', 'R', '3 Pine Rd', 3, '30303', 33.7, -84.4);" +
                "INSERT INTO STORE VALUES ('500', 'Z1', 'R', '1 Main St', 1, '99501', NULL, NULL);",
                "INSERT INTO ADDRESS VALUES (1, 'H', '1 Main St', 1, 1, '99501', 0, NULL, NULL);");

            Run(2, false);

            Assert.Equal(Alpha, Florist("100"));
            // ClearInvalidFloristLatLong: zero and out-of-range pairs are cleared, a valid one stays.
            Assert.Null(Florist("200"));
            // 95 is beyond the latitude range of ±90 and 200 beyond the longitude range of ±180.
            Assert.Null(Florist("300"));
            Assert.Equal("33.7 -84.4", Florist("400"));
            // Z suffixes are not listed; mode 2 leaves the address zones alone.
            Assert.Null(Florist("500"));
            Assert.Null(Zone(1));
        }

        [Fact]
        public void Mode2Reverify_VerifiesEveryFloristAgain()
        {
            // An empty address script still gives Addresses.db its tables, just with no ADDRESS
            // rows.
            WriteDatabases(
                "INSERT INTO STORE VALUES ('100', '00', 'R', '1 Main St', 1, '99501', 1.5, 2.5);" +
                "INSERT INTO STORE VALUES ('200', '00', 'R', '2 Oak Ave', 2, '80202', NULL, NULL);",
                string.Empty);

            Run(2, true);

            // With reverify the existing 1.5 2.5 is replaced, unlike store 400 in the mode 2 test,
            // which keeps its pair.
            Assert.Equal(Alpha, Florist("100"));
            Assert.Equal(Beta, Florist("200"));
        }

        [Fact]
        public void Mode1_VerifiesOnlyTheShopOnlyFloristsOfWireService1()
        {
            // Only the routing wire service and suffix differ between the stores; all three start
            // without coordinates.
            WriteDatabases(
                "INSERT INTO STORE VALUES ('100', '00', 'R', '1 Main St', 1, '99501', NULL, NULL);" +
                "INSERT INTO STORE VALUES ('200', '00', 'R', '2 Oak Ave', 2, '80202', NULL, NULL);" +
                "INSERT INTO STORE VALUES ('300', 'Z1', 'R', '3 Pine Rd', 3, '30303', NULL, NULL);" +
                "INSERT INTO STORE_ORDER_ROUTING VALUES ('100', '00', 1), ('200', '00', 2), ('300', 'Z1', 1);",
                string.Empty);

            Run(1, false);

            Assert.Equal(Alpha, Florist("100"));
            // Store 200 is routed to wire service 2, so mode 1 skips it.
            Assert.Null(Florist("200"));
            // Unlike mode 2, where the Z1 store 500 stays empty, mode 1 verifies this Z1 store
            // because it is routed to wire service 1.
            Assert.Equal(Gamma, Florist("300"));
        }

        [Fact]
        public void UnknownAddresses_StayWithoutCoordinatesAndTheNextRecordsAreVerified()
        {
            // Any mode other than 1, 2 and 3 runs the zones and then the florists.
            WriteDatabases(
                "INSERT INTO STORE VALUES ('100', '00', 'R', '9 Unknown Way', 4, NULL, NULL, NULL);" +
                // A store without an address is still matched by its postal code.
                "INSERT INTO STORE VALUES ('150', '00', 'R', NULL, 1, '99501', NULL, NULL);" +
                "INSERT INTO STORE VALUES ('200', '00', 'R', '2 Oak Ave', 2, '80202', NULL, NULL);",
                "INSERT INTO ADDRESS VALUES (1, 'H', '9 Unknown Way', 4, 1, '', 0, NULL, NULL);" +
                "INSERT INTO ADDRESS VALUES (2, 'H', '1 Main St', 1, 1, '99501', 0, NULL, NULL);");

            Run(0, false);

            // Address 1 has an empty postal code and an address the service cannot place; address
            // 2 after it still gets Alpha, so one failed lookup does not stop the run.
            Assert.Null(Zone(1));
            Assert.Equal(Alpha, Zone(2));
            Assert.Null(Florist("100"));
            Assert.Equal(Beta, Florist("200"));
        }

        /// <summary>
        /// Runs DoWork as Main does, failing the test if it has not finished within two minutes.
        /// </summary>
        private static void Run(int mode, bool reverify)
        {
            // A new DoWork for each run, so Mode and ReverifyDir from another test cannot carry
            // over.
            DoWork work = new DoWork();
            work.Mode = mode;
            work.ReverifyDir = reverify;
            Thread thread = new Thread(work.DoWorkConstructor);
            // A background thread cannot keep the test process alive if DoWork hangs and Join
            // gives up.
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "DoWork did not finish.");
        }

        /// <summary>
        /// Writes the scripts that DataAccess makes Network.db and Addresses.db from.
        /// </summary>
        private void WriteDatabases(string networkRows, string addressRows)
        {
            // The schema ends with a semicolon and each row string is a list of full statements,
            // so the joined text stays a valid script.
            File.WriteAllText(Path.Combine(_folder, "Network.sql"), NetworkSchema + networkRows);
            File.WriteAllText(Path.Combine(_folder, "Addresses.sql"), AddressesSchema + addressRows);
        }

        private string Florist(string memberNumber)
        {
            // In SQLite, || yields NULL if either side is NULL, so a store with no latitude or
            // longitude reads as null rather than a half pair.
            return Coordinates("Network", "SELECT LATITUDE || ' ' || LONGITUDE FROM STORE WHERE MEMBER_NUMBER = @key", memberNumber);
        }

        private string Zone(int id)
        {
            return Coordinates("Addresses", "SELECT LATITUDE || ' ' || LONGITUDE FROM ADDRESS WHERE ID = @key", id);
        }

        /// <summary>
        /// "latitude longitude" of one row, or null when it has none (or the database was never made).
        /// </summary>
        private string Coordinates(string database, string sql, object key)
        {
            string path = Path.Combine(_folder, database + ".db");
            if (!File.Exists(path))
                return null;
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                connection.Open();
                // A parameter takes the key as given, a string member number or an integer id,
                // without quoting it into the SQL.
                command.Parameters.AddWithValue("@key", key);
                object value = command.ExecuteScalar();
                // ExecuteScalar gives null when no row matches and DBNull when the row's pair is
                // NULL; both count as no coordinates.
                return value == null || value is DBNull ? null : (string)value;
            }
        }
    }
}
