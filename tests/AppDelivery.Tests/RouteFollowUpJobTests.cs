// Tests of the delivery program's route follow-up jobs as their user works them, behind the licence
// check: completing a route in the route builder (saved as complete with its driver, its manifest
// printed, its GPX file written), saved routes found and changed, routing progress (from the
// SHOW_GPS start and from the main window, with Modify Route) and the GPS Device button; against
// ServiceHost started with the tests' own data (TestData.RouteFollowUp.xml).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using CALBETEC.Mercury.Applications.AppDelivery;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;
using Xunit;
using static AppDelivery.Tests.ProgramWindows;

namespace AppDelivery.Tests
{
    /// <summary>
    /// The service host with the route follow-up data.
    /// </summary>
    public sealed class RouteFollowUpHostFixture : ServiceHostFixture
    {
        /// <summary>
        /// Passes the test data file name to the base fixture. xUnit builds a collection fixture
        /// once per collection, so every test marked RouteFollowUp works against this one host and
        /// its data.
        /// </summary>
        public RouteFollowUpHostFixture() : base("TestData.RouteFollowUp.xml")
        {
        }
    }

    /// <summary>
    /// Classes marked [Collection("RouteFollowUp")] receive the shared RouteFollowUpHostFixture,
    /// and xUnit runs the tests of one collection one after another, not in parallel.
    /// </summary>
    [CollectionDefinition("RouteFollowUp")]
    public class RouteFollowUpCollection : ICollectionFixture<RouteFollowUpHostFixture>
    {
    }

    /// <summary>
    /// xUnit builds a new instance of this class for each test, so the constructor and Dispose run
    /// around every test, and _started and _files belong to that one test. The host fixture is
    /// shared, though, so routes changed by one test stay changed for the next.
    /// </summary>
    [Collection("RouteFollowUp")]
    public class RouteFollowUpJobTests : IDisposable
    {
        /// <summary>
        /// The delivery day of the test data. Every date picker the tests set and every worker
        /// query they make uses it.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2030, 7, 1);
        /// <summary>
        /// Used both as the store id passed to the workers and as the SelectedIndex of the store
        /// combo boxes, so the combo's order must line up with the store ids in the test data.
        /// </summary>
        private const int NorthStore = 1;

        /// <summary>
        /// Read once per test. Printout keeps only printout files written from one second before
        /// this instant, so manifests printed by earlier tests are not matched.
        /// </summary>
        private readonly DateTime _started = DateTime.Now;
        /// <summary>
        /// The current directory at construction. Dispose restores it, and PlaceManifestTemplate
        /// copies the template from it.
        /// </summary>
        private readonly string _folder = Environment.CurrentDirectory;
        // Files a test put beside the program (Application.StartupPath, the test runner's folder
        // here) or that the program wrote there; removed afterwards.
        private readonly List<string> _files = new List<string>();

        /// <summary>
        /// Common is static, so each test resets the signed-in employee and gives full rights on
        /// routes and the monitor. This undoes whatever a previous test, such as the SHOW_GPS one,
        /// loaded.
        /// </summary>
        public RouteFollowUpJobTests()
        {
            Common.EmployeeID = 1;
            Common.Permissions = new[]
            {
                new Permission(MercuryResource.DELIVERY_ROUTES, PermissionLevel.FULL),
                new Permission(MercuryResource.DELIVERY_MONITOR, PermissionLevel.FULL)
            };
        }

        /// <summary>
        /// The directory is restored first so that whatever runs after this uses the same relative
        /// paths as before the test.
        /// </summary>
        public void Dispose()
        {
            // BuildGPX moves the current folder into the GPX folder.
            Environment.CurrentDirectory = _folder;
            // Common.Configuration is reached through the static Common, so a licence flag left on
            // would carry into the next test's windows.
            LicenseGpsDevice(Common.Configuration, false);
            foreach (string file in _files)
            {
                // File.Delete does not throw when the file is already gone, as happens when the
                // program itself deleted it.
                File.Delete(file);
                // Walks up from the file's folder and removes each empty folder, stopping at a
                // non-empty one, at one already removed, or at the startup folder. For example,
                // StartupPath\GPSdata\X\f.gpx removes X, then GPSdata if it is empty, then stops
                // because StartupPath's own length is not greater.
                for (string dir = Path.GetDirectoryName(file); dir.Length > Application.StartupPath.Length
                    && Directory.Exists(dir) && !Directory.EnumerateFileSystemEntries(dir).Any(); dir = Path.GetDirectoryName(dir))
                    Directory.Delete(dir);
            }
        }

        /// <summary>
        /// Works the builder from ticking a zone to completing the route. It then checks the
        /// service's route and stops, the truck return, the printed manifest and the GPX file.
        /// </summary>
        [Fact]
        public void CompleteRoute_SavesTheRouteCompleteWithItsDriver_PrintsItsManifestAndWritesItsGpxFile()
        {
            // Completion with Print Manifest checked prints from this template, so it must be in
            // place before the window opens.
            PlaceManifestTemplate();
            DeliverySnapshotUI main = OpenMainWindow();
            // The completion writes the GPX file behind the GPS device licence check (the main
            // window made the configuration that the builder reads).
            LicenseGpsDevice(Common.Configuration, true);
            C1FlexGrid zones = Field<C1FlexGrid>(main, "grdOrders");
            // These locals are filled inside the script's steps and only read by the assertions
            // after Run returns.
            CreateRoutesUI builder = null;
            RouteDetailsUI details = null;
            string routeName = null;
            string gpx = null;
            string typedDriverPhone = null;

            // Each When waits for the window state that the next user action needs. The builder is
            // only used once its Close button is enabled and its order tree is filled.
            Script script = new Script()
                .Then(() =>
                {
                    // The user ticks Harbor and clicks Create Routes.
                    int harbor = Enumerable.Range(zones.Rows.Fixed, zones.Rows.Count - zones.Rows.Fixed)
                        .Single(r => Convert.ToString(zones[r, 1]).StartsWith("Harbor"));
                    // Column 1 holds both the zone's name, matched by prefix, and its check box.
                    // Single throws when no row or several rows match, which Tick records as the
                    // script's error.
                    zones.SetCellCheck(harbor, 1, CheckEnum.Checked);
                    Field<Button>(main, "cmdCreateRoutes").PerformClick();
                })
                .When(() => (builder = Open<CreateRoutesUI>()) != null && Field<Button>(builder, "cmdClose").Enabled
                    && Field<TreeView>(builder, "trvOrders").Nodes.Count > 0, () => AddToRoute(builder, "5001"))
                .When(() => Stops(builder).Length == 1, () => AddToRoute(builder, "5002"))
                .When(() => Stops(builder).Length == 2, () =>
                {
                    // The route's name is the text of the builder's selected tab. It keys the GPX
                    // file name, the service row and the manifest lookup.
                    routeName = Field<TabControl>(builder, "tabRoute").SelectedTab.Text;
                    // The route's GPX file of an earlier completion, longer than the new one.
                    gpx = Path.Combine(Application.StartupPath, "GPSdata", "Sam Wheeler", "Mon_Jul01_2030_" + routeName + ".gpx");
                    // Recorded before the file is written, so Dispose removes it even if the test
                    // fails midway.
                    _files.Add(gpx);
                    Directory.CreateDirectory(Path.GetDirectoryName(gpx));
                    // Ten thousand characters, longer than the file the completion writes. The
                    // EndsWith("</gpx>") check only passes if the program replaces the old content
                    // rather than writing over its start and leaving the tail.
                    File.WriteAllText(gpx, new string('x', 10000));
                    // Print Map answers with a message box, which the following Answer step clicks
                    // and records.
                    Field<Button>(builder, "cmdPrintMap").PerformClick();
                })
                .Answer("OK")
                .Then(() => Field<Button>(builder, "cmdCompleteRoute").PerformClick())
                .When(() => (details = Open<RouteDetailsUI>()) != null && Field<ComboBox>(details, "cboDriverName").Items.Count > 0, () =>
                {
                    ComboBox drivers = Field<ComboBox>(details, "cboDriverName");
                    // A driver without a phone, chosen by typing the start of the name.
                    drivers.Text = "Lee";
                    Invoke(details, "cboDriverName_KeyUp", drivers, new KeyEventArgs(Keys.E));
                    CheckBox phone = Field<CheckBox>(details, "chkDownloadToPhone");
                    // Joined with "|" so that one Assert.Equal checks the completed name and both
                    // states of the phone box.
                    typedDriverPhone = drivers.Text + "|" + phone.Enabled + "|" + phone.Checked;
                    // FindStringExact returns -1 when the name is absent, which would leave no
                    // driver selected.
                    drivers.SelectedIndex = drivers.FindStringExact("Sam Wheeler");
                    // This mileage is read back later as START_MILEAGE of the route's truck
                    // return.
                    Field<TextBox>(details, "txtStartMileage").Text = "1200";
                    Field<CheckBox>(details, "chkPrintManifest").Checked = true;
                    Field<Button>(details, "cmdComplete").PerformClick();
                })
                // The builder closes once every route is complete.
                .WhenSettled(() => Open<CreateRoutesUI>() == null && Field<Button>(main, "cmdRefresh").Enabled, () => main.Close());
            // Run blocks, pumping messages, until every step has been taken or an error or the
            // timeout stops it.
            script.Run();

            // Only the Print Map box was answered. Unexpected being empty shows that no other box
            // appeared.
            Assert.Equal(new[] { Common.GetMessageDescription(ClientUIMessage.CreateRoutePrintedMap) }, script.Messages);
            Assert.Empty(script.Unexpected);
            Assert.Equal("Lee Walker|False|False", typedDriverPhone);
            // Routes() asks the service directly, so this checks what was saved rather than what
            // the windows show.
            RouteDataset.DeliveryRouteLoadRow route = Routes().DeliveryRouteLoad.Cast<RouteDataset.DeliveryRouteLoadRow>().Single(r => r.ROUTE_NAME == routeName);
            Assert.Equal(1, route.COMPLETE_IND);
            Assert.Equal("Sam Wheeler", route.DRIVER_NAME);
            Assert.Equal(new[] { "5001", "5002" }, StopsOf(route.ROUTE_ID));
            // Truck Return of the day has the route with the driver and start mileage of the dialog.
            WorkerReply truckReturn = new WorkerReply();
            // The worker replies through the callback. WaitFor pumps messages until the reply has
            // arrived.
            new TruckReturnWorker().LoadTruckReturn(NorthStore, Day, string.Empty, truckReturn.Callback);
            Script.WaitFor(() => truckReturn.Data != null);
            TruckReturnDataset.DeliveryTruckReturnLoadRow returned = ((TruckReturnDataset)truckReturn.Data[0])
                .DeliveryTruckReturnLoad.Cast<TruckReturnDataset.DeliveryTruckReturnLoadRow>().Single(r => r.ROUTE_ID == route.ROUTE_ID);
            Assert.Equal(2, returned.DRIVER_ID);
            Assert.Equal(1200, returned.START_MILEAGE);

            // Printout picks the single manifest printed in this test that contains the route's
            // trip line.
            string manifest = Printout("TRIP NUMBER: " + routeName);
            Assert.Contains("TRUCK DRIVER: 103, Sam Wheeler", manifest);
            // The leading "\n" anchors each stop line at the start of a line. Fields are
            // tab-separated: stop number, zone, order, then customer and address.
            Assert.Contains("\n1\tHarbor  HB\t5001\tAnn Reed | 3 DOCK ST", manifest);
            Assert.Contains("TOT PRODUCTS: 1 | 1 - Dozen red roses", manifest);
            Assert.Contains("\n2\tHarbor  HB\t5002\tBo Park | 8 PIER RD", manifest);
            Assert.Contains("TOT PRODUCTS: 3 | 2 - Orchid in ceramic pot | 1 - Greeting card", manifest);
            Assert.Contains("TOTAL ZONES: 1    TOTAL ORDERS: 2    TOTAL STOPS: 2", manifest);

            // The file at the same path that was filled with x before completion now holds the GPX
            // track.
            string track = File.ReadAllText(gpx);
            Assert.EndsWith("</gpx>", track.TrimEnd());
            Assert.Contains("<rtept lat=\"39.6601\" lon=\"-70.2501\">", track);
            Assert.Contains("<name>2-Bo Park on 8 PIER RD</name>", track);
        }

        /// <summary>
        /// Finds a saved route by one of its orders, moves its first stop down in the editor and
        /// saves. The service then checks the new stop order.
        /// </summary>
        [Fact]
        public void SavedRoutes_FoundByOrderNumber_OpenWithTheirStops_AndTheChangedStopOrderIsSaved()
        {
            DeliverySnapshotUI main = OpenMainWindow();
            SelectRoutesNonCompletedUI list = null;
            SavedRoutesUI editor = null;
            ListViewItem found = null;
            string[] listed = null, tabs = null, stops = null, moved = null;

            Script script = new Script()
                .Then(() => ClickToolBar(main, 2))
                .When(() => (list = Open<SelectRoutesNonCompletedUI>()) != null && Field<ComboBox>(list, "cboStores").DataSource != null,
                    () => Field<ComboBox>(list, "cboStores").SelectedIndex = NorthStore)
                .When(() => Routes(list).Length > 0, () =>
                {
                    // Recorded before the search so the assertions see the store's full list.
                    listed = Routes(list);
                    Field<TextBox>(list, "txtOrderNumber").Text = "5004";
                    Field<Button>(list, "btnSearchOrder").PerformClick();
                })
                // The routes that stop at the order are listed ticked.
                .When(() => Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().Any(i => i.Checked), () =>
                {
                    // The first list item is taken as the found route. The assertions check that
                    // its text is the route that stops at order 5004.
                    found = Field<ListView>(list, "listViewRoutes").Items[0];
                    Field<Button>(list, "cmdOk").PerformClick();
                })
                .When(() => (editor = Open<SavedRoutesUI>()) != null && Field<Button>(editor, "cmdSave").Enabled && Stops(editor).Length == 2, () =>
                {
                    // The editor shows a tab for the opened route plus an empty New Route tab, as
                    // the assertions expect.
                    tabs = Field<TabControl>(editor, "tabRoute").TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
                    stops = Stops(editor);
                    DataGrid grid = Field<DataGrid>(editor, "grdOrders");
                    // Row 0 is made both current and selected before Move Down. moved then shows
                    // it swapped with the second stop.
                    grid.CurrentRowIndex = 0;
                    grid.Select(0);
                    Field<Button>(editor, "cmdStopMoveDown").PerformClick();
                    moved = Stops(editor);
                    Field<Button>(editor, "cmdSave").PerformClick();
                })
                .Answer("OK")
                .When(() => Field<Button>(editor, "cmdSave").Enabled, () => Field<Button>(editor, "cmdClose").PerformClick())
                // The list reloads once the editor is closed.
                .When(() => Open<SavedRoutesUI>() == null && Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().All(i => i != found),
                    () => Field<Button>(list, "cmdEscape").PerformClick())
                .WhenSettled(() => Open<SelectRoutesNonCompletedUI>() == null && Field<Button>(main, "cmdRefresh").Enabled, () => main.Close());
            // The later steps wait for Save to be enabled again after the saved message, then for
            // the editor to close. The list's items must all differ from found, which shows it was
            // rebuilt.
            script.Run();

            Assert.Equal(new[] { "Morning 2 SAVED" }, listed);
            Assert.Equal("Morning", found.Text);
            Assert.Equal(new[] { "Morning", "New Route" }, tabs);
            Assert.Equal(new[] { "5003", "5004" }, stops);
            Assert.Equal(new[] { "5004", "5003" }, moved);
            Assert.Equal(new[] { Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgRouteSaved) }, script.Messages);
            Assert.Empty(script.Unexpected);
            // Reads the stops of the saved route from the service, ordered by stop number, to
            // confirm the new order was stored.
            Assert.Equal(new[] { "5004", "5003" }, StopsOf(21));
        }

        /// <summary>
        /// Opens the route list as the SHOW_GPS start does, picks the test day and North Store, and
        /// opens the Afternoon route's progress. It then checks its orders, stops and GPS pushpins,
        /// the Refresh button and timer reloads, and both printouts.
        /// </summary>
        [Fact]
        public void RoutingProgress_FromTheShowGpsStart_ShowsTheRouteWithItsStopsAndGpsTrack_RefreshesAndPrints()
        {
            // StartApplication with "<employee id> SHOW_GPS": the permissions of the employee, then
            // the in-progress route list of today as the only window.
            Common.EmployeeID = 1;
            // Permissions come from the service here, unlike the fixed list the constructor sets.
            Common.Permissions = Security.LoadPermissions(1);
            PlaceManifestTemplate();
            // Started on today's date, for which the test data has no routes, so the first step
            // changes the date to the test day.
            RoutesUI list = new RoutesUI(DateTime.Now);
            list.StartPosition = FormStartPosition.CenterScreen;
            RouteProgressUI progress = null;
            ListViewItem[] shown = null;
            object gps = null;
            string[] listed = null, orders = null, tabs = null, stops = null;
            bool tracked = false;

            Script script = new Script()
                // Today's list of all stores is empty; the user picks the day, then North Store.
                .When(() => Field<ComboBox>(list, "cboStores").DataSource != null && !Field<Button>(list, "cmdOk").Enabled,
                    () => Field<DateTimePicker>(list, "dtpDate").Value = Day)
                .When(() => Routes(list).Contains("Afternoon 2 ON TRUCK"), () =>
                {
                    // Snapshot of the items for the whole day. A reload creates new ListViewItem
                    // objects, so a list sharing no item with this snapshot has been rebuilt for
                    // the chosen store.
                    shown = Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().ToArray();
                    Field<ComboBox>(list, "cboStores").SelectedIndex = NorthStore;
                })
                .When(() => Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().Any()
                    && !Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().Intersect(shown).Any(), () =>
                {
                    // This list is for North Store only. The assertions expect routes on the truck
                    // and returned, but not the saved Morning route.
                    listed = Routes(list);
                    // OK with no route ticked is answered with a message.
                    Field<Button>(list, "cmdOk").PerformClick();
                })
                .Answer("OK")
                .Then(() =>
                {
                    // Single throws if Afternoon is not listed exactly once, and Tick turns that
                    // into the script's error.
                    Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().Single(i => i.Text == "Afternoon").Checked = true;
                    Field<Button>(list, "cmdOk").PerformClick();
                })
                .When(() => (progress = Open<RouteProgressUI>()) != null && (gps = Field<object>(progress, "_GPSInformation")) != null
                    && Field<Button>(progress, "cmdRefresh").Enabled, () =>
                {
                    // Order numbers are gathered from the tags of the order nodes under each zone
                    // node and sorted, so the check does not depend on the zone order.
                    orders = Field<TreeView>(progress, "trvOrders").Nodes.Cast<TreeNode>()
                        .SelectMany(z => z.Nodes.Cast<TreeNode>()).Select(o => o.Tag.ToString()).OrderBy(o => o).ToArray();
                    tabs = Field<TabControl>(progress, "tabRoute").TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
                    // The progress window keeps its stops in grdRoutes rather than the default
                    // grdOrders.
                    stops = Stops(progress, "grdRoutes");
                    MapPoint.Map map = Field<AxMapPoint.AxMappointControl>(progress, "axMappoint").ActiveMap;
                    // FindPushpin returns null for a name not on the map. Finding the first and
                    // third GPS pins shows that the track was drawn.
                    tracked = map.FindPushpin("GPS 1") != null && map.FindPushpin("GPS 3") != null;
                    // Refresh replaces _GPSInformation with a new object. The next step waits for
                    // a reference that differs from the one captured above.
                    Field<Button>(progress, "cmdRefresh").PerformClick();
                })
                // Refresh reloads the orders and the GPS track; so does the timer.
                .When(() => Field<object>(progress, "_GPSInformation") != gps && Field<Button>(progress, "cmdRefresh").Enabled, () =>
                {
                    gps = Field<object>(progress, "_GPSInformation");
                    // The new object is captured and the timer shortened to 200 ms. The next step
                    // then only passes once the timer, not the button, has replaced
                    // _GPSInformation again.
                    Field<Timer>(progress, "_timer").Interval = 200;
                })
                .When(() => Field<object>(progress, "_GPSInformation") != gps, () => Field<Button>(progress, "cmdPrintDirections").PerformClick())
                .Answer("OK")
                .Then(() => Field<Button>(progress, "cmdPrintManifest").PerformClick())
                .Answer("OK")
                .Then(() => Field<Button>(progress, "cmdClose").PerformClick())
                .When(() => Open<RouteProgressUI>() == null, () => Field<Button>(list, "cmdEscape").PerformClick());
            // Shown before Run so its loading starts. Run's message pumping carries the loading
            // and the steps forward.
            list.Show();
            script.Run();

            Assert.Contains("Afternoon 2 ON TRUCK", listed);
            Assert.Contains("Evening 1 RETURNED", listed);
            Assert.DoesNotContain(listed, r => r.StartsWith("Morning"));
            Assert.Equal(new[] { "5005", "5006" }, orders);
            Assert.Equal(new[] { "Afternoon" }, tabs);
            Assert.Equal(new[] { "5005", "5006" }, stops);
            Assert.True(tracked, "the GPS track is on the map");
            // The messages in the order the Answer steps met them: OK with no route ticked, then
            // Print Directions, then Print Manifest.
            Assert.Equal(new[]
            {
                Common.GetErrorDescription(ClientUIError.SelectRoutesErrorNoRoutesSelected),
                Common.GetErrorDescription(ClientUIError.RoutesInProgressSuccessDirections),
                Common.GetErrorDescription(ClientUIError.RoutesInProgessPrintManifestSuccess)
            }, script.Messages);
            Assert.Empty(script.Unexpected);
            // The manifest printed from the progress window lists stops from two zones with the
            // route's own driver.
            string manifest = Printout("TRIP NUMBER: Afternoon");
            Assert.Contains("TRUCK DRIVER: ddriver, Dana Driver", manifest);
            Assert.Contains("\n1\tHarbor  HB\t5005\tEd Lane", manifest);
            Assert.Contains("\n2\tHills  HL\t5006\tFlo Hart", manifest);
        }

        /// <summary>
        /// Checks that Modify Route refuses a returned route. An Afternoon route opened in the
        /// editor is off the truck while edited and back on the truck after the editor closes
        /// unsaved.
        /// </summary>
        [Fact]
        public void ModifyRoute_ReopensOnlyARouteOnTheTruck_AndPutsItBackOnTheTruckWhenClosedUnsaved()
        {
            DeliverySnapshotUI main = OpenMainWindow();
            RoutesUI list = null;
            SavedRoutesUI editor = null;
            string[] tabs = null, relisted = null;
            ListViewItem[] shown = null;
            // The service's routes while the route is edited.
            WorkerReply whileEdited = new WorkerReply();

            Script script = new Script()
                .Then(() => ClickToolBar(main, 1))
                .When(() => (list = Open<RoutesUI>()) != null && Routes(list).Contains("Evening 1 RETURNED"), () =>
                {
                    // Evening is RETURNED, so Modify Route answers with the refusal whose text the
                    // assertions check.
                    Check(list, "Evening");
                    Field<Button>(list, "cmdModifyRoute").PerformClick();
                })
                .Answer("OK")
                .Then(() =>
                {
                    // Evening is unticked so only Afternoon is checked when Modify Route is
                    // clicked again.
                    Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().Single(i => i.Text == "Evening").Checked = false;
                    Check(list, "Afternoon");
                    Field<Button>(list, "cmdModifyRoute").PerformClick();
                })
                .When(() => (editor = Open<SavedRoutesUI>()) != null && Field<Button>(editor, "cmdSave").Enabled && Stops(editor).Length == 2, () =>
                {
                    tabs = Field<TabControl>(editor, "tabRoute").TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();
                    // Asks the service for the routes while the editor is still open. The reply is
                    // checked later for the route's COMPLETE_IND at that moment.
                    new RoutingWorker().LoadRoute(NorthStore, Day, whileEdited.Callback);
                })
                .When(() => whileEdited.Data != null, () =>
                {
                    // Snapshot taken before closing, so the next step can tell when the list has
                    // been rebuilt with new items.
                    shown = Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().ToArray();
                    // Closed without saving. The following asserts expect the route to be restored
                    // rather than changed.
                    Field<Button>(editor, "cmdClose").PerformClick();
                })
                // The route goes back on the truck and the list reloads.
                .When(() => Open<SavedRoutesUI>() == null && Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().Any()
                    && !Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().Intersect(shown).Any(), () =>
                {
                    relisted = Routes(list);
                    Field<Button>(list, "cmdEscape").PerformClick();
                })
                .WhenSettled(() => Open<RoutesUI>() == null && Field<Button>(main, "cmdRefresh").Enabled, () => main.Close());
            script.Run();

            Assert.Equal(new[] { "Only Route with \"On Truck\" status can be updated." }, script.Messages);
            Assert.Empty(script.Unexpected);
            Assert.Equal(new[] { "Afternoon", "New Route" }, tabs);
            // FindByROUTE_ID looks up by primary key. A missing route returns null and the test
            // fails on the property access.
            Assert.Equal(0, ((RouteDataset)whileEdited.Data[0]).DeliveryRouteLoad.FindByROUTE_ID(22).COMPLETE_IND);
            Assert.Contains("Afternoon 2 ON TRUCK", relisted);
            // After closing unsaved, the service again reports the route complete, back on the
            // truck.
            Assert.Equal(1, Routes().DeliveryRouteLoad.Cast<RouteDataset.DeliveryRouteLoadRow>().Single(r => r.ROUTE_ID == 22).COMPLETE_IND);
        }

        /// <summary>
        /// Places two GPX files, opens the main window with the GPS device licence on, and clicks
        /// the GPS Device button. The test expects only the file of the route completed by phone to
        /// be deleted, followed by a message box.
        /// </summary>
        [Fact]
        public void GpsDevice_DeletesTheGpxFilesOfTheRoutesCompletedByPhone_ThenTellsTheLoaderIsMissing()
        {
            // One file for the route completed by phone and one for the route still on the truck.
            // The assertions expect only the first to be deleted.
            string byPhone = Path.Combine(Application.StartupPath, "GPSdata", "Sam Wheeler", "Mon_Jul01_2030_Evening.GPX");
            string onTruck = Path.Combine(Application.StartupPath, "GPSdata", "Dana Driver", "Mon_Jul01_2030_Afternoon.gpx");
            foreach (string file in new[] { byPhone, onTruck })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "<gpx/>");
                // Both files are recorded before the button is used, so Dispose removes whichever
                // one the program leaves behind.
                _files.Add(file);
            }
            // true sets the licence flag on the window's own configuration before it is
            // initialised, which is when the toolbar is built.
            DeliverySnapshotUI main = OpenMainWindow(true);
            ToolBar toolBar = Field<ToolBar>(main, "tlbDelivery");
            ToolBarButton gpsDevice = Field<ToolBarButton>(main, "tbbGPSDevice");
            bool shown = false;

            Script script = new Script()
                .Then(() =>
                {
                    // Behind the GPS device licence check the button is shown (address verification is on).
                    shown = toolBar.Buttons.Contains(gpsDevice);
                    // The button's index is looked up rather than fixed, since the toolbar's
                    // buttons depend on the licence check.
                    ClickToolBar(main, toolBar.Buttons.IndexOf(gpsDevice));
                })
                .Answer("OK")
                .When(() => Field<Button>(main, "cmdRefresh").Enabled, () => main.Close());
            script.Run();

            Assert.True(shown, "the GPS Device button is on the toolbar");
            Assert.False(File.Exists(byPhone));
            Assert.True(File.Exists(onTruck));
            // The one box the button shows is answered and its text checked against the UIUnknown
            // description.
            Assert.Equal(new[] { Common.GetErrorDescription(ClientUIError.UIUnknown) }, script.Messages);
            Assert.Empty(script.Unexpected);
        }

        #region The program's windows

        /// <summary>
        /// The manifest's template beside the program, which is the test runner here.
        /// </summary>
        private void PlaceManifestTemplate()
        {
            // Application.StartupPath is where the program looks for the template, and under the
            // test runner that is the runner's folder.
            string template = Path.Combine(Application.StartupPath, "RouteManifestTemplate.xls");
            // Only a copy the test made is recorded, so Dispose never deletes a template that was
            // already there.
            if (!File.Exists(template))
            {
                File.Copy(Path.Combine(_folder, "RouteManifestTemplate.xls"), template);
                _files.Add(template);
            }
        }

        /// <summary>
        /// Opens the main window as StartApplication does once the licence check has passed, on the
        /// test day and North Store; with gpsDeviceLicensed, behind the GPS device licence check too.
        /// </summary>
        private static DeliverySnapshotUI OpenMainWindow(bool gpsDeviceLicensed = false)
        {
            DeliverySnapshotUI main = new DeliverySnapshotUI();
            // Set before IntializeForm so that whatever the form builds from the configuration
            // sees the chosen licence state.
            LicenseGpsDevice(Field<object>(main, "_configDP"), gpsDeviceLicensed);
            main.IntializeForm();
            main.Show();
            ComboBox stores = Field<ComboBox>(main, "cboStoreId");
            C1FlexGrid zones = Field<C1FlexGrid>(main, "grdOrders");
            // cmdRefresh being enabled is used throughout as the sign that a load has finished.
            // Here the three entries of the store list must also be present.
            Script.WaitFor(() => stores.Items.Count == 3 && Field<Button>(main, "cmdRefresh").Enabled);
            Field<DateTimePicker>(main, "dtpDeliveryDate").Value = Day;
            Script.WaitFor(() => zones.Rows.Count == 4 && Field<Button>(main, "cmdRefresh").Enabled);
            // The summary of all stores counts South Store's order too.
            string allStores = Summary(zones);
            stores.SelectedIndex = NorthStore;
            Script.WaitFor(() => zones.Rows.Count == 4 && Summary(zones) != allStores && Field<Button>(main, "cmdRefresh").Enabled);
            return main;
        }

        /// <summary>
        /// Joins every cell, fixed rows included, with "|", so any change of text or count changes
        /// the string.
        /// </summary>
        private static string Summary(C1FlexGrid zones)
        {
            return string.Join("|", Enumerable.Range(0, zones.Rows.Count)
                .SelectMany(r => Enumerable.Range(0, zones.Cols.Count).Select(c => Convert.ToString(zones[r, c]))));
        }

        private static void ClickToolBar(DeliverySnapshotUI main, int button)
        {
            ToolBar toolBar = Field<ToolBar>(main, "tlbDelivery");
            // Calls the private click handler directly with event args built for the button at
            // that index.
            Call(main, "toolBar_ButtonClick", toolBar, new ToolBarButtonClickEventArgs(toolBar.Buttons[button]));
        }

        /// <summary>
        /// Selects an order in the builder's tree and adds it to the route (the tree's Add Route).
        /// </summary>
        private static void AddToRoute(CreateRoutesUI builder, string order)
        {
            TreeView tree = Field<TreeView>(builder, "trvOrders");
            // Only order nodes under the zone nodes are searched. Single throws when the order is
            // missing or appears twice.
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(z => z.Nodes.Cast<TreeNode>()).Single(o => o.Tag.ToString() == order);
            // The menu handler acts on the tree's selected node set just above.
            Call(builder, "mniAddRoute_Click", builder, EventArgs.Empty);
        }

        private static void Check(RoutesUI list, string route)
        {
            Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>().Single(i => i.Text == route).Checked = true;
        }

        /// <summary>
        /// The routes listed: name, number of orders and status.
        /// </summary>
        private static string[] Routes(RoutesUI list)
        {
            // Each item becomes name, order count and status, for example "Afternoon 2 ON TRUCK".
            return Field<ListView>(list, "listViewRoutes").Items.Cast<ListViewItem>()
                .Select(i => i.Text + " " + i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray();
        }

        /// <summary>
        /// The orders of the stop grid, in stop order.
        /// </summary>
        private static string[] Stops(Form form, string grid = "grdOrders")
        {
            // The cast yields null while the grid is unbound or bound to something else. An empty
            // array then keeps conditions such as Length == 2 false instead of throwing.
            DataView stops = Field<DataGrid>(form, grid).DataSource as DataView;
            return stops == null ? new string[0] : stops.Cast<DataRowView>().Select(s => s["USER_REFERENCE"].ToString()).ToArray();
        }

        /// <summary>
        /// The text of the manifest that the Excel stand-in printed during the test.
        /// </summary>
        private string Printout(string mark)
        {
            // Keeps the temp files written from one second before the test began. Single throws
            // unless exactly one of them contains the mark.
            return new DirectoryInfo(Path.GetTempPath()).GetFiles("excel-printout-*.txt")
                .Where(f => f.LastWriteTime >= _started.AddSeconds(-1))
                .Select(f => File.ReadAllText(f.FullName)).Single(t => t.Contains(mark));
        }

        #endregion

        #region The service's data

        // The windows' late replies are let in while the test waits for its own.

        private static RouteDataset Routes()
        {
            // A fresh worker call made for the test itself, separate from any request a window has
            // under way.
            WorkerReply reply = new WorkerReply();
            new RoutingWorker().LoadRoute(NorthStore, Day, reply.Callback);
            Script.WaitFor(() => reply.Data != null);
            // Assert.IsType both checks the first reply item and returns it typed.
            return Assert.IsType<RouteDataset>(reply.Data[0]);
        }

        private static string[] StopsOf(int route)
        {
            WorkerReply reply = new WorkerReply();
            // LoadStop takes the route ids as strings in an ArrayList.
            new RoutingWorker().LoadStop(new ArrayList { route.ToString() }, reply.Callback);
            Script.WaitFor(() => reply.Data != null);
            // Ordered by STOP_NUMBER, so the array is the saved stop order.
            return Assert.IsType<RouteStopDataset>(reply.Data[0]).DeliveryRouteStopLoad.Cast<RouteStopDataset.DeliveryRouteStopLoadRow>()
                .OrderBy(s => s.STOP_NUMBER).Select(s => s.USER_REFERENCE).ToArray();
        }

        #endregion

        #region Driving the forms

        /// <summary>
        /// Forms that are closed or hidden but still in OpenForms are skipped. Null means no
        /// visible form of that type.
        /// </summary>
        private static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
        }

        /// <summary>
        /// The test's own call that sets the program's GPS device licence flag (the value ConfigDP
        /// read from IsGPSDeviceLicensed, which the service always refuses).
        /// </summary>
        private static void LicenseGpsDevice(object configuration, bool licensed)
        {
            // Writes the private field directly on the given ConfigDP instance, so it affects only
            // the windows that use that instance.
            typeof(ConfigDP).GetField("_gpsDeviceLicensed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(configuration, licensed);
        }

        private static void Call(object target, string name, params object[] args)
        {
            // DeclaredOnly on each type up the chain finds private handlers declared on a base
            // class too, which a single GetMethod on the derived type does not return.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    method.Invoke(target, args);
                    return;
                }
            }
            // Reached only when no type in the chain declares the method.
            throw new MissingMethodException(target.GetType().Name, name);
        }

        /// <summary>
        /// The user's steps, each taken once its condition holds. They are run from a timer, so
        /// they go on while a step's modal dialog is open. A message box that no step answers is
        /// kept in Unexpected and closed.
        /// </summary>
        private sealed class Script
        {
            /// <summary>
            /// Budget for a whole script. WaitFor allows ten seconds more, so Run's wait outlasts
            /// the script deadline and the detailed timeout error is thrown instead of the generic
            /// assert.
            /// </summary>
            private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(90);

            /// <summary>
            /// Each step holds its condition, its action, and whether it is allowed to run while a
            /// message box is open.
            /// </summary>
            private readonly Queue<Tuple<Func<bool>, Action, bool>> _steps = new Queue<Tuple<Func<bool>, Action, bool>>();
            /// <summary>
            /// A hidden control whose handle lets BeginInvoke queue actions on the UI thread.
            /// </summary>
            private readonly Control _invoker = new Control();
            private Exception _error;
            private int _taken;

            internal readonly List<string> Messages = new List<string>();
            internal readonly List<string> Unexpected = new List<string>();

            internal Script When(Func<bool> condition, Action action)
            {
                _steps.Enqueue(Tuple.Create(condition, action, false));
                return this;
            }

            /// <summary>
            /// A step whose condition must hold for half a second: back in a window, once the
            /// dialog it showed has returned and the reload that follows has ended.
            /// </summary>
            internal Script WhenSettled(Func<bool> condition, Action action)
            {
                // MaxValue means the condition does not currently hold. Now minus MaxValue is
                // negative, so the check stays false until since is set.
                DateTime since = DateTime.MaxValue;
                return When(() =>
                {
                    if (!condition())
                        since = DateTime.MaxValue;
                    else if (since == DateTime.MaxValue)
                        since = DateTime.Now;
                    // For example, a condition true from 0 ms, false at 300 ms and true again at
                    // 350 ms only fires after 850 ms. Any false reading restarts the count.
                    return DateTime.Now - since > TimeSpan.FromMilliseconds(500);
                }, action);
            }

            internal Script Then(Action action)
            {
                // A condition that always holds, so the action runs on the next tick that finds no
                // unanswered message box.
                return When(() => true, action);
            }

            /// <summary>
            /// Keeps the text of the next message box and clicks its button.
            /// </summary>
            internal Script Answer(string button)
            {
                // true marks this step as the one allowed to meet an open box.
                _steps.Enqueue(Tuple.Create<Func<bool>, Action, bool>(() => MessageBox() != null, () =>
                {
                    Form box = MessageBox();
                    // The box's text is read from its private msgbox_text field.
                    Messages.Add(Field<string>(box, "msgbox_text"));
                    // "&" marks a mnemonic and is removed before comparing, so "OK" matches "&OK".
                    // First throws if no button has that text.
                    box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
                }, true));
                return this;
            }

            internal void Run()
            {
                // BeginInvoke needs a window handle, so the handle is created here on the UI
                // thread.
                _invoker.CreateControl();
                DateTime deadline = DateTime.Now + Timeout;
                using (Timer timer = new Timer())
                {
                    timer.Interval = 50;
                    // The deadline is fixed when Run starts and shared by every tick.
                    timer.Tick += (sender, e) => Tick(deadline);
                    timer.Start();
                    // WaitFor's DoEvents is what lets the timer tick on this thread.
                    WaitFor(() => _steps.Count == 0 || _error != null);
                }
                // An exception from any condition or action, or the timeout, is rethrown here so
                // the test fails with its details.
                if (_error != null)
                    throw new Xunit.Sdk.XunitException(_error.ToString());
            }

            internal static void WaitFor(Func<bool> condition)
            {
                // Ten seconds longer than Timeout, so a running script reports its own timeout
                // first.
                DateTime deadline = DateTime.Now + Timeout + TimeSpan.FromSeconds(10);
                while (!condition())
                {
                    Assert.True(DateTime.Now < deadline, "The program did not get there in time.");
                    // Lets the program's windows, their worker replies and the script's timer run
                    // between checks.
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
            }

            private static Form MessageBox()
            {
                // Message boxes are found by the type name of their form, and only while visible.
                return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
            }

            private void Tick(DateTime deadline)
            {
                // After the last step or an error, any box is closed with its first button so the
                // closing windows are not held up.
                Form box = MessageBox();
                if (_steps.Count == 0 || _error != null)
                {
                    // Boxes shown while the windows close after an error.
                    if (box != null)
                        box.Controls.OfType<Button>().First().PerformClick();
                    return;
                }
                if (DateTime.Now > deadline)
                {
                    // The message names the step that was waited for, counted from zero, and every
                    // box text seen so far.
                    _error = new TimeoutException("Step " + _taken + " did not come; messages: "
                        + string.Join(" / ", Messages.Concat(Unexpected)));
                    _invoker.BeginInvoke((MethodInvoker)delegate
                    {
                        // Forms are closed newest first, copied to a list because closing changes
                        // OpenForms.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
                            form.Close();
                    });
                    return;
                }
                // Peek leaves the step queued until its condition holds.
                Tuple<Func<bool>, Action, bool> step = _steps.Peek();
                // A box that the current step does not answer is recorded in Unexpected and
                // dismissed with its first button.
                if (box != null && !step.Item3)
                {
                    Unexpected.Add(Field<string>(box, "msgbox_text"));
                    box.Controls.OfType<Button>().First().PerformClick();
                    return;
                }
                try
                {
                    // A condition that throws, for example Single finding no match, ends the
                    // script with that error.
                    if (!step.Item1())
                        return;
                }
                catch (Exception ex)
                {
                    _error = ex;
                    return;
                }
                // The step is taken off the queue before its action runs, so a later tick cannot
                // run it a second time.
                _steps.Dequeue();
                _taken++;
                // Taken outside the tick: a step that opens a modal dialog would stop the timer.
                _invoker.BeginInvoke((MethodInvoker)delegate
                {
                    try
                    {
                        // An exception here is recorded, and the next tick stops the script.
                        step.Item2();
                    }
                    catch (Exception ex)
                    {
                        _error = ex;
                    }
                });
            }
        }

        #endregion
    }
}
