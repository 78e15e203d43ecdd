// Tests of the delivery program's main window (Delivery Snapshot) as its user works it, behind the
// licence check: the zone summary of a store and date with its TOTALS row, the priority filter,
// and Create Routes opening the route builder with the ticked zones' orders; against ServiceHost
// started with the tests' own data (TestData.MainWindow.xml).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using CALBETEC.Mercury.Applications.AppDelivery;
using CALBETEC.Mercury.Common;
using Xunit;
using static AppDelivery.Tests.ProgramWindows;

namespace AppDelivery.Tests
{
    /// <summary>
    /// The service host with the main window's data.
    /// </summary>
    public sealed class MainWindowHostFixture : ServiceHostFixture
    {
        public MainWindowHostFixture() : base("TestData.MainWindow.xml")
        {
        }
    }

    [CollectionDefinition("MainWindow")]
    public class MainWindowCollection : ICollectionFixture<MainWindowHostFixture>
    {
    }

    [Collection("MainWindow")]
    public class MainWindowJobTests : IDisposable
    {
        private static readonly DateTime Day = new DateTime(2030, 6, 10);
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        private readonly DeliverySnapshotUI _window;
        private readonly C1FlexGrid _grid;

        /// <summary>
        /// Opens the main window as StartApplication does once the licence check and sign-in have
        /// passed, and waits for its first load (stores, priorities, today's summary).
        /// </summary>
        public MainWindowJobTests()
        {
            Common.EmployeeID = 1;
            Common.Permissions = new[] { new Permission(MercuryResource.DELIVERY_ROUTES, PermissionLevel.FULL) };
            _window = new DeliverySnapshotUI();
            _window.IntializeForm();
            _window.Show();
            _grid = Field<C1FlexGrid>(_window, "grdOrders");
            WaitFor(() => Field<ComboBox>(_window, "cboStoreId").Items.Count == 3
                && Field<MultiSelectComboBox>(_window, "_ctlMultiSelectComboBox").AllItems.Count == 2
                && Field<Button>(_window, "cmdRefresh").Enabled, "the first load of the main window");
        }

        public void Dispose()
        {
            // A load still under way would call back into a closed window.
            WaitFor(() => Field<Button>(_window, "cmdRefresh").Enabled, "the main window's last load");
            _window.Close();
            _window.Dispose();
        }

        [Fact]
        public void StartBehindTheLicenceCheck_ShowsTheZoneSummaryOfTheDateWithTotals()
        {
            ShowDate(Day);

            Assert.Equal(new[] { "TOTALS:", "Harbor (HB)", "Hills (HL)", "Mill (ML)" }, GridColumn(1));
            Assert.Equal(new[] { 9, 4, 4, 1 }, Enumerable.Range(1, 4).Select(RowTotal).ToArray());
        }

        [Fact]
        public void PlainConfiguration_LeavesTheGpsDeviceButtonOffTheToolbar()
        {
            // Address verification is on in the data; the service refuses the GPS device licence.
            Assert.False(Field<ToolBar>(_window, "tlbDelivery").Buttons.Contains(Field<ToolBarButton>(_window, "tbbGPSDevice")));
        }

        [Fact]
        public void ZoneSummaryOfOneStore_CountsItsOrdersByStatusAndTotalsEachStatus()
        {
            ShowDate(Day);
            // North Store (store 1): Harbor 3001-3003, Hills 3005-3006.
            ComboBox stores = Field<ComboBox>(_window, "cboStoreId");
            stores.SelectedIndex = 1;
            WaitFor(() => _grid.Rows.Count == 4 && RowTotal(1) == 5, "the summary of North Store");
            Assert.Equal(new[] { "TOTALS:", "Harbor (HB)", "Hills (HL)" }, GridColumn(1));

            // Columns: not designed, designed, not delivered, routed, on truck, delivered.
            Assert.Equal(new[] { "1", "1", "0", "1", "0", "0" }, Counts(2));
            Assert.Equal(new[] { "0", "0", "1", "0", "0", "1" }, Counts(3));
            Assert.Equal(new[] { "1", "1", "1", "1", "0", "1" }, Counts(1));
            Assert.Equal("Before Noon", _grid[2, 8]);
        }

        [Fact]
        public void PriorityFilter_KeepsOnlyTheOrdersOfTheChosenPriorities()
        {
            ShowDate(Day);
            MultiSelectComboBox priorities = Field<MultiSelectComboBox>(_window, "_ctlMultiSelectComboBox");
            Button dropDown = Field<Button>(priorities, "cmdDropDown");
            ListBox list = Field<ListBox>(priorities, "lstItems");

            // The arrow opens the list, the user ticks a priority and closes the list with the arrow.
            dropDown.PerformClick();
            Assert.True(list.Visible);
            list.SetSelected(list.Items.IndexOf("Before Noon"), true);
            dropDown.PerformClick();
            Assert.False(list.Visible);
            // Before Noon: 3001 (Harbor, not designed), 3005 (Hills, not delivered), 3007 (Hills, designed);
            // Mill has none.
            WaitFor(() => RowTotal(1) == 3, "the summary of the Before Noon orders");

            Assert.Equal(new[] { "TOTALS:", "Harbor (HB)", "Hills (HL)" }, GridColumn(1));
            Assert.Equal(new[] { "1", "0", "0", "0", "0", "0" }, Counts(2));
            Assert.Equal(new[] { "0", "1", "1", "0", "0", "0" }, Counts(3));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CreateRoutes_OpensTheRouteBuilderWithTheTickedZonesOrders(bool enableMap)
        {
            ShowDate(Day);
            Field<CheckBox>(_window, "chkEnableMap").Checked = enableMap;
            // The user ticks Harbor and Hills; Mill stays unticked.
            _grid.SetCellCheck(2, 1, CheckEnum.Checked);
            _grid.SetCellCheck(3, 1, CheckEnum.Checked);

            Dictionary<string, string[]> tree = null;
            object mapHelper = null;
            string error = null;
            RunWhileModal(() =>
            {
                CreateRoutesUI builder = Application.OpenForms.OfType<CreateRoutesUI>().FirstOrDefault();
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f != builder);
                if (box != null)
                {
                    error = Field<string>(box, "msgbox_text");
                    return true;
                }
                TreeView orders = builder == null ? null : Field<TreeView>(builder, "trvOrders");
                if (orders == null || orders.Nodes.Cast<TreeNode>().Sum(z => z.Nodes.Count) < 8)
                    return false;
                tree = orders.Nodes.Cast<TreeNode>().ToDictionary(z => z.Text,
                    z => z.Nodes.Cast<TreeNode>().Select(o => o.Tag.ToString()).OrderBy(o => o).ToArray());
                mapHelper = Field<object>(builder, "_mapHelper");
                return true;
            }, () => Field<Button>(_window, "cmdCreateRoutes").PerformClick());

            Assert.Null(error);
            Assert.NotNull(tree);
            Assert.Equal(new[] { "Harbor(HB)", "Hills(HL)" }, tree.Keys.ToArray());
            Assert.Equal(new[] { "3001", "3002", "3003", "3004" }, tree["Harbor(HB)"]);
            Assert.Equal(new[] { "3005", "3006", "3007", "3008" }, tree["Hills(HL)"]);
            Assert.IsType(enableMap ? typeof(MapViewHelper) : typeof(MapViewHelperNoMap), mapHelper);
        }

        [Fact]
        public void CreateRoutesWithNoZoneTicked_SaysToSelectAZone()
        {
            ShowDate(Day);
            Field<Button>(_window, "cmdSelectAll").PerformClick();
            Field<Button>(_window, "cmdDeSellectAll").PerformClick();

            string message = null;
            RunWhileModal(() =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !(f is DeliverySnapshotUI));
                if (box == null)
                    return false;
                message = Field<string>(box, "msgbox_text");
                return true;
            }, () => Field<Button>(_window, "cmdCreateRoutes").PerformClick());

            Assert.Contains(Common.GetMessageDescription(ClientUIMessage.DeliverySnapshotMsgSelectZone), message);
            Assert.Empty(Application.OpenForms.OfType<CreateRoutesUI>());
        }

        /// <summary>
        /// Picks the date as the user does and waits for its summary.
        /// </summary>
        private void ShowDate(DateTime day)
        {
            Field<DateTimePicker>(_window, "dtpDeliveryDate").Value = day;
            WaitFor(() => _grid.Rows.Count == 5 && RowTotal(1) == 9, "the summary of " + day.ToShortDateString());
        }

        /// <summary>
        /// The six status counts of a grid row (columns 2 to 7).
        /// </summary>
        private string[] Counts(int row)
        {
            return Enumerable.Range(2, 6).Select(c => Convert.ToString(_grid[row, c])).ToArray();
        }

        private int RowTotal(int row)
        {
            return Counts(row).Sum(c => c.Length == 0 ? 0 : int.Parse(c));
        }

        private string[] GridColumn(int col)
        {
            return Enumerable.Range(1, _grid.Rows.Count - 1).Select(r => Convert.ToString(_grid[r, col])).ToArray();
        }

        /// <summary>
        /// Starts an action that opens a modal window and, from a timer of the modal loop, runs the
        /// check until it returns true; then closes every modal window left, until the action ends.
        /// </summary>
        private static void RunWhileModal(Func<bool> check, Action open)
        {
            DateTime end = DateTime.Now + Timeout;
            bool passed = false;
            bool closing = false;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 100;
                timer.Tick += (sender, e) =>
                {
                    if (!closing)
                    {
                        passed = check();
                        closing = passed || DateTime.Now > end;
                    }
                    if (closing)
                    {
                        foreach (Form modal in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                            modal.Close();
                    }
                };
                timer.Start();
                open();
            }
            Assert.True(passed, "The modal window did not show what was awaited.");
        }
    }
}
