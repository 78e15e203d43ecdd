// Tests of the delivery program's Truck Return, Truck Return Details and Follow Up Deliveries as
// their user works them from the main window, behind the licence check, against ServiceHost started
// with the tests' own data (TestData.TruckReturn.xml).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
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
    /// The service host with the truck-return data.
    /// </summary>
    public sealed class TruckReturnHostFixture : ServiceHostFixture
    {
        public TruckReturnHostFixture() : base("TestData.TruckReturn.xml")
        {
        }
    }

    /// <summary>
    /// Tests in this collection share one TruckReturnHostFixture instance, which xunit creates
    /// before the first of them and disposes after the last. They also run one after another, so
    /// they never interleave on the shared host or on the static Common settings.
    /// </summary>
    [CollectionDefinition("TruckReturn")]
    public class TruckReturnCollection : ICollectionFixture<TruckReturnHostFixture>
    {
    }

    /// <summary>
    /// Each test works on its own rows: Route A's stops (details), Route B (truck return save),
    /// Route C (redelivery of a failed stop), the two failed orders (follow-up).
    /// </summary>
    [Collection("TruckReturn")]
    public class TruckReturnJobTests : IDisposable
    {
        /// <summary>
        /// The fixed day the routes of the test data belong to. The constructor sets it on the main
        /// window's date picker, and the service reads use it again, so the windows and the reads
        /// look at the same day.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2030, 7, 1);
        /// <summary>
        /// Upper bound of each Until wait. Past it, a TimeoutException names what was being waited
        /// for.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Created on the test thread, which therefore owns its handle. Every Invoke and
        /// BeginInvoke below runs on that thread, and it only runs them while AsUser pumps
        /// messages.
        /// </summary>
        private readonly DeliverySnapshotUI _window;
        /// <summary>
        /// Forms found by Opened, so Dispose can dispose those a test left undisposed.
        /// </summary>
        private readonly List<Form> _opened = new List<Form>();

        /// <summary>
        /// Opens the main window as StartApplication does once the licence check and sign-in have
        /// passed, with the rights to return trucks and follow up deliveries, on the routes' day.
        /// </summary>
        public TruckReturnJobTests()
        {
            // Common holds static state, so each test sets it again before building the window.
            // Only these two permissions are granted, both at FULL, and the enabled checks on the
            // menu entry and the toolbar button rely on them.
            Common.EmployeeID = 1;
            Common.Permissions = new[]
            {
                new Permission(MercuryResource.DELIVERY_RETURN, PermissionLevel.FULL),
                new Permission(MercuryResource.DELIVERY_FOLLOW_UP, PermissionLevel.FULL)
            };
            _window = new DeliverySnapshotUI();
            _window.IntializeForm();
            _window.Show();
            // Readiness is judged by the store list holding two entries and the refresh button
            // being enabled again.
            WaitFor(() => Field<ComboBox>(_window, "cboStoreId").Items.Count == 2 && MainWindowReady(), "the main window's first load");
            Field<DateTimePicker>(_window, "dtpDeliveryDate").Value = Day;
            // After the date changes, the refresh button being enabled again is taken as the sign
            // that the day has loaded.
            WaitFor(MainWindowReady, "the main window's load of " + Day.ToShortDateString());
        }

        /// <summary>
        /// Forms opened during the test are disposed before the main window, skipping those already
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            foreach (Form form in _opened.Where(f => !f.IsDisposed))
                form.Dispose();
            _window.Close();
            _window.Dispose();
        }

        [Fact]
        public void TruckReturn_FromTheMenu_ListsTheDaysRoutesAndFindsOneByItsOrderNumber()
        {
            // These are filled on the user's thread and asserted only after AsUser returns, once
            // every window of the test is closed.
            string[] routes = null;
            string[] stops = null;
            string selectedStop = null;
            AsUser(() =>
            {
                TruckReturnUI truckReturn = OpenTruckReturn();
                C1FlexGrid grid = Field<C1FlexGrid>(truckReturn, "grdRoutes");
                // Route, driver, start mileage.
                routes = Rows(grid, 1, 2, 5);

                // The sale id of Route B's first order, then Enter: the one route found opens its
                // stops, the bare sale 5105 among them.
                TextBox orderNumber = Field<TextBox>(truckReturn, "txtorderNumber");
                // Controls are touched only on the windows' thread, which is why the text is set
                // through OnWindow.
                OnWindow(() => orderNumber.Text = "5103");
                // Start rather than OnWindow, because the handler opens the details window and a
                // blocking Invoke would not return while it is shown. The '\r' key press stands
                // for Enter.
                Start(() => Invoke(truckReturn, "txtorderNumber_KeyPress", orderNumber, new KeyPressEventArgs('\r')));
                TruckReturnStopsUI details = Opened<TruckReturnStopsUI>();
                C1FlexGrid stopGrid = Field<C1FlexGrid>(details, "grdRouteStops");
                // Three grid rows are the header plus two stops. The status list must also be
                // filled before the stops count as loaded.
                Until(() => stopGrid.Enabled && stopGrid.Rows.Count == 3 && Field<ComboBox>(details, "cboDeliveryStatus").Items.Count > 0, "the stops of Route B");
                stops = Rows(stopGrid, 2, 3);
                // RowSel is the row the search selected, so this reads the order number of the
                // stop it found.
                selectedStop = OnWindow(() => Convert.ToString(stopGrid[stopGrid.RowSel, 2]));
                CloseDetails(truckReturn, details);
                // Two rows are the header plus the one route found, so the search still filters
                // the list after the reload that CloseDetails waits for.
                Assert.Equal(2, OnWindow(() => grid.Rows.Count));
                Close(truckReturn);
            });

            // One string per route in the grid's order, each made of name, driver and start
            // mileage.
            Assert.Equal(new[] { "Route A|Ann Driver|500", "Route B|Bo Courier|900", "Route C|Ann Driver|1200" }, routes);
            // The first stop carries a "/1" suffix while the bare sale id has none.
            Assert.Equal(new[] { "5103/1|Ed Lane", "5105|Ivy Park" }, stops);
            Assert.Equal("5103/1", selectedStop);
        }

        [Fact]
        public void TruckReturnSave_RefusesAMileageBelowTheStart_ThenSendsReturnTimeMileageAndStatus()
        {
            string warning = null;
            AsUser(() =>
            {
                TruckReturnUI truckReturn = OpenTruckReturn();
                C1FlexGrid grid = Field<C1FlexGrid>(truckReturn, "grdRoutes");
                // Grid row 2 holds Route B, because row 0 is the header and the routes follow in
                // order A, B, C.
                const int routeB = 2;
                OnWindow(() =>
                {
                    // Column 6 is edited through a DateTimePicker editor. AddHours(13.5) gives
                    // 13:30 on Day, and FinishEditing commits the value into the cell.
                    grid.StartEditing(routeB, 6);
                    ((DateTimePicker)grid.Editor).Value = Day.AddHours(13.5);
                    grid.FinishEditing();
                });
                // 850 is below Route B's start mileage of 900 seen in the list, so the first save
                // must be refused.
                EnterMileage(grid, routeB, "850");
                // Status "Delivered" (a delivered type) only informs that the open orders count as delivered.
                Start(() => Pick(grid, routeB, 8, "Delivered"));
                Answer("OK");
                OnWindow(() => grid.FinishEditing());

                Start(() => Field<Button>(truckReturn, "cmdSave").PerformClick());
                // The refused save asks a Yes/No question. "No" turns it down, and the returned
                // text is asserted below.
                warning = Answer("No");
                Until(() => grid.Enabled, "the list after the refused save");
                // 960 is above the start mileage of 900, so this time the save goes through.
                EnterMileage(grid, routeB, "960");
                Start(() => Field<Button>(truckReturn, "cmdSave").PerformClick());
                Assert.Equal(Common.GetErrorDescription(ClientUIError.UIDataSuccessfullySaved), Answer("OK"));
                Close(truckReturn);
            });

            Assert.Contains("Route B: " + Common.GetErrorDescription(ClientUIError.TruckReturnErrorInvalidMileage), warning);
            // Read back from the service through the program's worker rather than the windows, so
            // the assertions see what was stored.
            TruckReturnDataset.DeliveryTruckReturnLoadRow saved = LoadTruckReturn().Single(r => r.ROUTE_NAME == "Route B");
            Assert.Equal(960, saved.TRUCK_MILAGE);
            Assert.Equal(Day.AddHours(13.5), saved.TRUCK_RETURN_DATETIME);
            Assert.Equal(1, saved.NOTE_CODE_ID);
            // No orders remain open, because the chosen status makes the route's open orders count
            // as delivered.
            Assert.Equal(0, saved.ORDERS_REMAINING);
        }

        [Fact]
        public void TruckReturnDetails_FromTheDetailsButton_RecordsAScannedStopAsDelivered()
        {
            string[] stops = null;
            AsUser(() =>
            {
                TruckReturnUI truckReturn = OpenTruckReturn();
                // Row 1 is Route A; three grid rows are the header plus its two stops.
                TruckReturnStopsUI details = OpenDetails(truckReturn, 1, 3);
                C1FlexGrid stopGrid = Field<C1FlexGrid>(details, "grdRouteStops");
                // Taken before any edit, these are the stops as first loaded.
                stops = Rows(stopGrid, 2, 3);

                // The ~ key opens the scan box; the scanned sale id opens the status of its stop.
                Start(() => Invoke(details, "ProcessCmdKey", new Message(), Keys.Oemtilde));
                ScanInput scan = Opened<ScanInput>();
                OnWindow(() => scan.txtScanInput.Text = "5101");
                Start(() => scan.AcceptButton.PerformClick());
                // Once the grid's editor is a ComboBox on row 1, the scanned stop's status cell is
                // open for editing.
                Until(() => stopGrid.Editor is ComboBox && stopGrid.Row == 1, "the status of the scanned stop");
                // The list is already open on row 1, column 6, so Pick does not start editing
                // again. This status opens no dialog in the details, so a blocking OnWindow is
                // enough.
                OnWindow(() => Pick(stopGrid, 1, 6, "Delivered"));
                OnWindow(() => stopGrid.FinishEditing());

                Start(() => Field<Button>(details, "cmdSave").PerformClick());
                // The other stop keeps its proposed time but has no status.
                Assert.Equal("The Time Delivered will not be saved without a delivery status.", Answer("OK"));
                Assert.Equal(Common.GetErrorDescription(ClientUIError.UIDataSuccessfullySaved), Answer("OK"));
                Until(() => stopGrid.Enabled, "the stops after the save");
                CloseDetails(truckReturn, details);
                Close(truckReturn);
            });

            Assert.Equal(new[] { "5101/1|Cy Moss", "5102/1|Di Fox" }, stops);
            // The stops of route id 1, which are the two listed above.
            TruckStopDataset.DeliveryTruckStopLoadRow[] saved = LoadTruckStop(1);
            Assert.Equal(2, saved.Single(s => s.USER_REFERENCE == "5101/1").DELIVERY_STATUS_TYP_ID);
            // The unscanned stop was saved without any status.
            Assert.True(saved.Single(s => s.USER_REFERENCE == "5102/1").IsDELIVERY_STATUS_TYP_IDNull());
        }

        [Fact]
        public void TruckReturnDetails_OpenedTwice_ShowsTheRoutesStopsBothTimes()
        {
            string[] first = null;
            string[] second = null;
            AsUser(() =>
            {
                TruckReturnUI truckReturn = OpenTruckReturn();
                // Each call opens the details anew, waits for a paint and closes them, so the
                // second call shows what a reopened window draws.
                first = ShownStops(truckReturn, 1, 3);
                second = ShownStops(truckReturn, 1, 3);
                Close(truckReturn);
            });

            Assert.Equal(new[] { "5101/1|Cy Moss", "5102/1|Di Fox" }, first);
            Assert.Equal(first, second);
        }

        [Fact]
        public void FailedStop_RedeliveredOnALaterDate_ReachesTheServiceRescheduled()
        {
            // Measured from today rather than from Day, so the redelivery date is always later
            // than the date the tests run on.
            DateTime redelivery = DateTime.Today.AddDays(3);
            AsUser(() =>
            {
                TruckReturnUI truckReturn = OpenTruckReturn();
                // Row 3 is Route C; two grid rows are the header plus its single stop.
                TruckReturnStopsUI details = OpenDetails(truckReturn, 3, 2);
                C1FlexGrid stopGrid = Field<C1FlexGrid>(details, "grdRouteStops");
                // A not-delivered status asks for the redelivery date.
                Start(() => Pick(stopGrid, 1, 6, "Nobody home"));
                Redeliver(redelivery);
                OnWindow(() => stopGrid.FinishEditing());

                Start(() => Field<Button>(details, "cmdSave").PerformClick());
                Assert.Equal(Common.GetErrorDescription(ClientUIError.UIDataSuccessfullySaved), Answer("OK"));
                Until(() => stopGrid.Enabled, "the stops after the save");
                CloseDetails(truckReturn, details);
                Close(truckReturn);
            });

            TruckStopDataset.DeliveryTruckStopLoadRow stop = LoadTruckStop(3).Single();
            // The stop now carries the redelivery date, along with the route status, status type
            // and note code the service stored for it.
            Assert.Equal(redelivery, stop.DELIVERY_DATE);
            Assert.Equal(3, stop.ROUTE_STATUS_ID);
            Assert.Equal(1, stop.DELIVERY_STATUS_TYP_ID);
            Assert.Equal("NH", stop.NOTE_CODE);
        }

        [Fact]
        public void FollowUpDeliveries_FromTheToolbar_ReschedulesOneFailedOrderAndClosesTheOther()
        {
            // Five days ahead, which keeps this order's date apart from the stop rescheduled by
            // the other test.
            DateTime redelivery = DateTime.Today.AddDays(5);
            string[] listed = null;
            string[] remaining = null;
            AsUser(() =>
            {
                ToolBar toolBar = Field<ToolBar>(_window, "tlbDelivery");
                // The button is taken by position, so a change in the toolbar's order would make
                // this test click another button.
                ToolBarButton followUp = toolBar.Buttons[4];
                Assert.True(OnWindow(() => followUp.Enabled));
                // The protected OnButtonClick is invoked through reflection, as a click would;
                // Start keeps the user's thread free while the screen it opens is shown.
                Start(() => Invoke(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(followUp)));
                FailedDeliveriesUI failed = Opened<FailedDeliveriesUI>();
                DataGrid grid = Field<DataGrid>(failed, "grdOrders");
                ComboBox status = Field<ComboBox>(failed, "cboDeliveryStatus");
                // The screen has loaded once the grid is enabled and bound and the status list is
                // filled.
                Until(() => grid.Enabled && grid.DataSource != null && status.Items.Count > 0, "the failed deliveries");
                // The bound table is kept so the reload after the save can be recognised by a
                // change of reference.
                DataTable orders = OnWindow(() => (DataTable)grid.DataSource);
                listed = OnWindow(() => orders.Rows.Cast<DataRow>().Select(r => r["USER_REFERENCE"] + "|" + r["NOTE_CODE_DESCRIPTION"]).ToArray());

                // Rows are chosen by their place in the table, which assumes the grid shows the
                // rows in the table's order.
                OnWindow(() => grid.CurrentRowIndex = Array.IndexOf(listed, "5201/1|Nobody home"));
                Start(() => Field<Button>(failed, "cmdRedelivery").PerformClick());
                Redeliver(redelivery);

                // A click in the status cell of the other order opens its status list.
                OnWindow(() =>
                {
                    grid.CurrentRowIndex = Array.IndexOf(listed, "5202/1|Nobody home");
                    // The click lands 5 pixels inside the status cell in column 6. The protected
                    // mouse handlers are called directly, all within one call on the windows'
                    // thread, and then the status list is set.
                    System.Drawing.Rectangle cell = grid.GetCellBounds(grid.CurrentRowIndex, 6);
                    MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0);
                    Invoke(grid, "OnMouseDown", click);
                    Invoke(grid, "OnMouseUp", click);
                    status.SelectedIndex = status.FindStringExact("Delivered");
                });

                Start(() => Field<Button>(failed, "cmdSave").PerformClick());
                Assert.Equal(Common.GetErrorDescription(ClientUIError.UIDataSuccessfullySaved), Answer("OK"));
                // Only a table other than the one kept earlier shows that the list has reloaded
                // after the save.
                Until(() => grid.Enabled && grid.DataSource != orders, "the failed deliveries after the save");
                remaining = OnWindow(() => ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => (string)r["USER_REFERENCE"]).ToArray());
                OnWindow(() => Field<Button>(failed, "cmdClose").PerformClick());
            });

            Assert.Contains("5201/1|Nobody home", listed);
            Assert.Contains("5202/1|Nobody home", listed);
            // Both orders are gone from the failed list: one was rescheduled, the other marked
            // delivered.
            Assert.DoesNotContain("5201/1", remaining);
            Assert.DoesNotContain("5202/1", remaining);
            OrderDataset.DeliveryOrderLoadRow rescheduled = LoadOrder("5201/1", redelivery);
            // A DELIVERY_DATE_IND of "1" means the order is due on the day asked for, here the
            // redelivery date.
            Assert.Equal("1", rescheduled.DELIVERY_DATE_IND);
            Assert.Equal(3, rescheduled.ROUTE_STATUS_ID);
            Assert.Equal(1, LoadOrder("5202/1", Day).DELIVERED_IND);
        }

        #region Steps of the user

        /// <summary>
        /// Route Management, Truck Return, and waits for the day's routes.
        /// </summary>
        private TruckReturnUI OpenTruckReturn()
        {
            MenuItem menu = Field<MenuItem>(_window, "mnuTruckReturn");
            // Fails early if the menu entry is disabled, instead of timing out while waiting for a
            // window.
            Assert.True(OnWindow(() => menu.Enabled));
            Start(() => menu.PerformClick());
            TruckReturnUI truckReturn = Opened<TruckReturnUI>();
            C1FlexGrid grid = Field<C1FlexGrid>(truckReturn, "grdRoutes");
            // Four rows are the header plus the three routes of the day.
            Until(() => grid.Enabled && grid.Rows.Count == 4, "the routes of the day");
            return truckReturn;
        }

        /// <summary>
        /// Selects a route of the truck return and opens its details with the Details button.
        /// </summary>
        private TruckReturnStopsUI OpenDetails(TruckReturnUI truckReturn, int route, int gridRows)
        {
            C1FlexGrid grid = Field<C1FlexGrid>(truckReturn, "grdRoutes");
            // Grid rows count from 1 after the header, so the route number given is its grid row.
            OnWindow(() => grid.Select(route, 1));
            Start(() => Field<Button>(truckReturn, "cmdDetails").PerformClick());
            TruckReturnStopsUI details = Opened<TruckReturnStopsUI>();
            C1FlexGrid stopGrid = Field<C1FlexGrid>(details, "grdRouteStops");
            // gridRows includes the header row.
            Until(() => stopGrid.Enabled && stopGrid.Rows.Count == gridRows
                && Field<ComboBox>(details, "cboDeliveryStatus").Items.Count > 0, "the stops of the route");
            return details;
        }

        /// <summary>
        /// Opens the details of a route and closes them once their stops are drawn; the stops shown.
        /// </summary>
        private string[] ShownStops(TruckReturnUI truckReturn, int route, int gridRows)
        {
            TruckReturnStopsUI details = OpenDetails(truckReturn, route, gridRows);
            C1FlexGrid stopGrid = Field<C1FlexGrid>(details, "grdRouteStops");
            bool drawn = false;
            OnWindow(() =>
            {
                // The handler and the flag both run on the windows' thread, because Until reads
                // the condition through OnWindow. Invalidate forces a paint, so the rows are read
                // only after the grid has drawn them.
                stopGrid.Paint += (sender, e) => drawn = true;
                stopGrid.Invalidate();
            });
            Until(() => drawn, "the stops to be drawn");
            string[] stops = Rows(stopGrid, 2, 3);
            CloseDetails(truckReturn, details);
            return stops;
        }

        /// <summary>
        /// Escape in the details, and waits for the truck return's reload that follows.
        /// </summary>
        private void CloseDetails(TruckReturnUI truckReturn, TruckReturnStopsUI details)
        {
            C1FlexGrid grid = Field<C1FlexGrid>(truckReturn, "grdRoutes");
            // The bound source is kept so the reload can be seen as a change of reference; a
            // reload that kept the same object would end in a timeout.
            object shown = OnWindow(() => grid.DataSource);
            OnWindow(() => Field<Button>(details, "cmdClose").PerformClick());
            Until(() => !details.Visible && grid.DataSource != shown && grid.Enabled, "the routes after the details");
        }

        /// <summary>
        /// Escape, once the list is loaded.
        /// </summary>
        private void Close(TruckReturnUI truckReturn)
        {
            Button close = Field<Button>(truckReturn, "cmdClose");
            // The close button is pressed only once it is enabled, which is taken as the routes
            // having loaded.
            Until(() => close.Enabled, "the routes to load");
            OnWindow(() => close.PerformClick());
            Until(() => !truckReturn.Visible, "the truck return to close");
        }

        /// <summary>
        /// A later date in the redelivery dialog, and OK.
        /// </summary>
        private void Redeliver(DateTime date)
        {
            RedeliverUI redeliver = Opened<RedeliverUI>();
            OnWindow(() =>
            {
                Field<RadioButton>(redeliver, "optDifferent").Checked = true;
                Field<DateTimePicker>(redeliver, "dtpDeliveryDate").Value = date;
                Field<Button>(redeliver, "cmdOk").PerformClick();
            });
            // The dialog is shown modally. Once Modal is false its loop has ended, and the code
            // that opened it has received the date.
            Until(() => !redeliver.Modal, "the redelivery date to be taken");
        }

        /// <summary>
        /// Opens a cell's list (unless open) and picks an entry.
        /// </summary>
        private static void Pick(C1FlexGrid grid, int row, int col, string entry)
        {
            // Editing starts only when no editor is open or it sits on another cell, so a list
            // that is already open is kept as it is.
            if (grid.Editor == null || grid.Row != row || grid.Col != col)
                grid.StartEditing(row, col);
            ComboBox list = (ComboBox)grid.Editor;
            // FindStringExact returns -1 for an entry not found, and setting that leaves nothing
            // selected.
            list.SelectedIndex = list.FindStringExact(entry);
        }

        private void EnterMileage(C1FlexGrid grid, int row, string mileage)
        {
            OnWindow(() =>
            {
                // Column 7 holds the return mileage; the text is typed into the editor and then
                // committed.
                grid.StartEditing(row, 7);
                grid.Editor.Text = mileage;
                grid.FinishEditing();
            });
        }

        #endregion

        #region Running the windows

        /// <summary>
        /// Runs the user's steps on a thread of their own while this thread, the windows' own,
        /// handles their messages (modal windows included). Windows the steps leave open are
        /// closed; the main window's reload after a closed screen is waited for.
        /// </summary>
        private void AsUser(Action steps)
        {
            Exception failure = null;
            // Windows can only be reached from this thread through Invoke and BeginInvoke. Those
            // calls run only while the loop below pumps messages, so pumping is what keeps them
            // from blocking for good.
            Thread user = new Thread(() =>
            {
                try
                {
                    steps();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    // Runs even when a step fails, so no dialog is left open to block the reload
                    // wait or the next test.
                    CloseLeftWindows();
                }
            });
            // A background thread cannot keep the test process alive if its steps hang.
            user.IsBackground = true;
            user.Start();
            while (user.IsAlive)
            {
                // DoEvents also dispatches the calls queued by Invoke and BeginInvoke, modal
                // windows' messages included.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            // Closing a screen makes the main window reload, and the next test starts only after
            // that reload.
            WaitFor(MainWindowReady, "the main window's reload");
        }

        private void CloseLeftWindows()
        {
            // At most 20 rounds. Each round takes the most recently opened visible window other
            // than the main one, and the loop stops as soon as none is left.
            for (int i = 0; i < 20; i++)
            {
                Form top = OnWindow(() => Application.OpenForms.Cast<Form>().LastOrDefault(f => f != _window && f.Visible));
                if (top == null)
                    return;
                // BeginInvoke is used because closing can end a modal loop, and a blocking Invoke
                // would wait on it. A "No" button is preferred so that questions are turned down.
                _window.BeginInvoke((MethodInvoker)(() =>
                {
                    Button no = top.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "No");
                    if (no != null)
                        no.PerformClick();
                    else
                        top.Close();
                }));
                // Gives the window time to close before the next round looks again.
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Starts an action on the windows' thread without waiting: it may open a modal window.
        /// </summary>
        private void Start(Action action)
        {
            // BeginInvoke returns at once, leaving the user's thread free to deal with any modal
            // window the action opens.
            _window.BeginInvoke(action);
        }

        private T OnWindow<T>(Func<T> function)
        {
            // Invoke blocks until the function has run on the windows' thread, and it returns the
            // result as object.
            return (T)_window.Invoke(function);
        }

        private void OnWindow(Action action)
        {
            _window.Invoke(action);
        }

        /// <summary>
        /// The window of that kind once it shows.
        /// </summary>
        private T Opened<T>() where T : Form
        {
            T form = null;
            // The last visible form of the type is the most recently opened one. It is recorded so
            // that Dispose can dispose it.
            Until(() => (form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible)) != null, typeof(T).Name);
            _opened.Add(form);
            return form;
        }

        /// <summary>
        /// Waits for the next message box, presses its button and returns its message, once the
        /// code that showed it goes on (its modal loop has ended).
        /// </summary>
        private string Answer(string button)
        {
            Form box = null;
            // Message boxes are found by the name of their form type. The field read below holds
            // the box's text.
            Until(() => (box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm")) != null, "a message");
            string message = OnWindow(() => Field<string>(box, "msgbox_text"));
            // The '&' mnemonic markers are stripped before the button text is compared. Single
            // throws unless exactly one button matches.
            Start(() => box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == button).PerformClick());
            Until(() => !box.Modal, "the message to close");
            return message;
        }

        /// <summary>
        /// Waits, from the user's thread, until the condition (checked on the windows' thread) holds.
        /// </summary>
        private void Until(Func<bool> condition, string what)
        {
            // Meant for the user's thread only: on the windows' thread the Sleep would stop the
            // message pump that the condition waits on.
            DateTime end = DateTime.Now + Timeout;
            // The condition is checked on the windows' thread every 50 ms until it holds or the
            // deadline passes.
            while (!OnWindow(condition))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Timed out waiting for " + what + ".");
                Thread.Sleep(50);
            }
        }

        private bool MainWindowReady()
        {
            // An enabled refresh button is taken as the sign that the main window has finished
            // loading.
            return Field<Button>(_window, "cmdRefresh").Enabled;
        }

        #endregion

        #region Reading the service and the windows

        private static TruckReturnDataset.DeliveryTruckReturnLoadRow[] LoadTruckReturn()
        {
            // Read directly through the program's worker rather than the windows, so the
            // assertions see what the service stored.
            TruckReturnDataset data = Load<TruckReturnDataset>(reply => new TruckReturnWorker().LoadTruckReturn(0, Day, string.Empty, reply));
            return data.DeliveryTruckReturnLoad.Cast<TruckReturnDataset.DeliveryTruckReturnLoadRow>().ToArray();
        }

        private static TruckStopDataset.DeliveryTruckStopLoadRow[] LoadTruckStop(int route)
        {
            TruckStopDataset data = Load<TruckStopDataset>(reply => new TruckReturnWorker().LoadTruckStop(route, reply));
            return data.DeliveryTruckStopLoad.Cast<TruckStopDataset.DeliveryTruckStopLoadRow>().ToArray();
        }

        /// <summary>
        /// An order, with DELIVERY_DATE_IND "1" when it is due on the day given.
        /// </summary>
        private static OrderDataset.DeliveryOrderLoadRow LoadOrder(string orderNumber, DateTime day)
        {
            OrderDataset data = Load<OrderDataset>(reply => new RoutingWorker().LoadOrder(day, 0, orderNumber, reply));
            // Single throws unless the service returns exactly one row for that order and day.
            return data.DeliveryOrderLoad.Cast<OrderDataset.DeliveryOrderLoadRow>().Single();
        }

        /// <summary>
        /// The data rows of a grid, their cells of the columns joined by '|'.
        /// </summary>
        private string[] Rows(C1FlexGrid grid, params int[] cols)
        {
            // Row 0 is the header, so with 3 rows Range(1, 2) reads rows 1 and 2. Convert.ToString
            // turns a null cell into an empty string.
            return OnWindow(() => Enumerable.Range(1, grid.Rows.Count - 1)
                .Select(r => string.Join("|", cols.Select(c => Convert.ToString(grid[r, c])))).ToArray());
        }

        #endregion
    }
}
