// Tests of the route builder (CreateRoutesUI) as its user works it, behind the licence check: the
// main window's Create Routes opens it on the day's zones, orders go onto a route, the route is
// saved; then the rules it rests on (moving and removing stops, a route name already used that
// day, an order's place among its zone's orders); against ServiceHost started with the tests' own
// data (TestData.Routes.xml).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALBETEC.Mercury.Applications.AppDelivery;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;
using Xunit;
using static AppDelivery.Tests.ProgramWindows;

namespace AppDelivery.Tests
{
    /// <summary>
    /// The service host with the route builder's data.
    /// </summary>
    public sealed class RouteBuilderHostFixture : ServiceHostFixture
    {
        public RouteBuilderHostFixture() : base("TestData.Routes.xml")
        {
        }
    }

    [CollectionDefinition("RouteBuilder")]
    public class RouteBuilderCollection : ICollectionFixture<RouteBuilderHostFixture>
    {
    }

    [Collection("RouteBuilder")]
    public class RouteBuilderJobTests : IDisposable
    {
        private static readonly DateTime Day = new DateTime(2030, 7, 1);
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        private readonly DeliverySnapshotUI _window;
        private CreateRoutesUI _builder;

        /// <summary>
        /// Opens the main window as StartApplication does once the licence check and sign-in have
        /// passed, shows the test day and ticks all its zones.
        /// </summary>
        public RouteBuilderJobTests()
        {
            Common.EmployeeID = 1;
            Common.Permissions = new[] { new Permission(MercuryResource.DELIVERY_ROUTES, PermissionLevel.FULL) };
            _window = new DeliverySnapshotUI();
            _window.IntializeForm();
            _window.Show();
            C1.Win.C1FlexGrid.C1FlexGrid grid = Field<C1.Win.C1FlexGrid.C1FlexGrid>(_window, "grdOrders");
            WaitFor(() => Field<ComboBox>(_window, "cboStoreId").Items.Count == 2 && Field<Button>(_window, "cmdRefresh").Enabled, "the first load");
            Field<DateTimePicker>(_window, "dtpDeliveryDate").Value = Day;
            WaitFor(() => grid.Rows.Count == 6 && Field<Button>(_window, "cmdRefresh").Enabled, "the zones of the day");
            Field<Button>(_window, "cmdSelectAll").PerformClick();
        }

        public void Dispose()
        {
            _window.Close();
            _window.Dispose();
        }

        [Fact]
        public void PutOrdersOnTwoNewRoutesAndSave_TheServiceHoldsEachRouteWithItsOwnStops()
        {
            string saved = null;
            string[] second = null;
            RunBuilder(
                () => AddToRoute("4104", "mniAddRoute"),
                () => AddToRoute("4105", "cmdAddToRoute"),
                // The second new route, before the first is saved.
                () => Ready && SelectTab("New Route"),
                () => AddToRoute("4108", "mniAddRoute"),
                () => Ready && (second = StopOrder()).Length == 1 && Click(_builder, "cmdSave"),
                () => (saved = AnswerBox(DialogResult.OK)) != null);

            Assert.Equal(Common.GetMessageDescription(ClientUIMessage.CreateRouteMsgRouteSaved), saved);
            Assert.Equal(new[] { "1:4108" }, second);
            RouteDataset routes = (RouteDataset)Call(r => new RoutingWorker().LoadRoute(0, Day, r))[0];
            Assert.Equal(new[] { "1:4104", "2:4105" }, SavedStops(routes, "Route 1"));
            Assert.Equal(new[] { "1:4108" }, SavedStops(routes, "Route 2"));
        }

        private static string[] SavedStops(RouteDataset routes, string name)
        {
            RouteDataset.DeliveryRouteLoadRow route = routes.DeliveryRouteLoad.Cast<RouteDataset.DeliveryRouteLoadRow>().Single(r => r.ROUTE_NAME == name);
            Assert.True(route.ROUTE_ID > 1);
            RouteStopDataset stops = (RouteStopDataset)Call(r => new RoutingWorker().LoadStop(new ArrayList { route.ROUTE_ID }, r))[0];
            return stops.DeliveryRouteStopLoad.Cast<RouteStopDataset.DeliveryRouteStopLoadRow>().Select(s => s.STOP_NUMBER + ":" + s.USER_REFERENCE).ToArray();
        }

        [Fact]
        public void MoveStopsUpAndDown_TheRouteKeepsItsNewOrderNumberedFromOne()
        {
            string[] afterUp = null, afterDown = null;
            RunBuilder(
                () => AddToRoute("4101", "mniAddRoute"),
                () => AddToRoute("4102", "mniAddRoute"),
                () => AddToRoute("4103", "mniAddRoute"),
                () => SelectStop("4103") && Click(_builder, "cmdStopMoveUp"),
                () => (afterUp = StopOrder())[1] == "2:4103",
                () => SelectStop("4101") && Click(_builder, "cmdStopMoveDown"),
                () => (afterDown = StopOrder())[0] == "1:4103");

            Assert.Equal(new[] { "1:4101", "2:4103", "3:4102" }, afterUp);
            Assert.Equal(new[] { "1:4103", "2:4101", "3:4102" }, afterDown);
        }

        [Fact]
        public void RenameARoute_ANameUsedThatDayOrNoNameIsRefusedWithItsMessage()
        {
            string used = null, empty = null, before = null, after = null;
            RunBuilder(
                () => AddToRoute("4107", "mniAddRoute"),
                () => Ready && (before = Field<TabControl>(_builder, "tabRoute").SelectedTab.Text) != null && Click(_builder, "mniRename"),
                () => Rename("morning run"),
                () => (used = AnswerBox(DialogResult.OK)) != null,
                () => Rename(""),
                () => (empty = AnswerBox(DialogResult.OK)) != null,
                () => Application.OpenForms.OfType<RenameRouteUI>().Any() && Click(Application.OpenForms.OfType<RenameRouteUI>().First(), "cmdEscape"),
                () => Ready && (after = Field<TabControl>(_builder, "tabRoute").SelectedTab.Text) != null);

            Assert.Equal(Common.GetMessageDescription(ClientUIMessage.RenameRouteMsgNameExists), used);
            Assert.Equal(Common.GetMessageDescription(ClientUIMessage.RenameRouteMsgInvalidEntry), empty);
            Assert.StartsWith("Route ", before);
            Assert.Equal(before, after);
        }

        [Fact]
        public void RemoveAStop_ItsOrderIsNoLongerRoutedAndTheOthersCloseUp()
        {
            string[] stops = null;
            int icon = -1;
            RunBuilder(
                () => AddToRoute("4101", "mniAddRoute"),
                () => AddToRoute("4102", "mniAddRoute"),
                () => AddToRoute("4103", "mniAddRoute"),
                () => SelectStop("4102") && Click(_builder, "cmdRemoveOrder"),
                () => AnswerBox(DialogResult.Yes) != null,
                () => Ready && (stops = StopOrder()).Length == 2 && (icon = OrderNode("4102").ImageIndex) >= 0);

            Assert.Equal(new[] { "1:4101", "2:4103" }, stops);
            Assert.Equal((int)TreeIcon.DesignedOrder, icon);
        }

        [Fact]
        public void AddOrderByAnUnknownNumber_SaysTheOrderCannotBeLoadedAndAddsNothing()
        {
            string message = null;
            string[] stops = null;
            RunBuilder(
                () => Ready && Click(_builder, "cmdAddOrder"),
                () => Application.OpenForms.OfType<AddOrderUI>().Any() && EnterOrder("9999"),
                () => (message = AnswerBox(DialogResult.OK)) != null,
                () => Application.OpenForms.OfType<AddOrderUI>().First().Enabled && Click(Application.OpenForms.OfType<AddOrderUI>().First(), "cmdEscape"),
                () => Ready && (stops = StopOrder()) != null);

            Assert.Equal(Common.GetErrorDescription(ClientUIError.AddOrderErrorLoadOrder), message);
            Assert.Empty(stops);
        }

        [Fact]
        public void OrdersAddedToTheTree_EachGoesAfterTheOrdersOfItsZoneWithALowerPriority()
        {
            TreeView tree = new TreeView();
            TreeViewHelper helper = new TreeViewHelper(tree);
            helper.Populate(ZoneOrders("101:1", "102:5"));

            // The orders added hold the two shown again, with two more of the same zone.
            helper.AddOrders(ZoneOrders("101:1", "102:5", "103:2", "104:3"));

            Assert.Equal(new[] { "101", "103", "104", "102" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Tag.ToString()));
        }

        /// <summary>
        /// Orders of zone 1, each given as "order:priority".
        /// </summary>
        private static OrderDataset ZoneOrders(params string[] orders)
        {
            OrderDataset data = new OrderDataset();
            foreach (string order in orders)
            {
                OrderDataset.DeliveryOrderLoadRow row = data.DeliveryOrderLoad.NewDeliveryOrderLoadRow();
                row.USER_REFERENCE = order.Split(':')[0];
                row.INVOICE_NO = int.Parse(row.USER_REFERENCE);
                row.PRIORITY = short.Parse(order.Split(':')[1]);
                row.EXTENDED_PRIORITY = row.POSTAL_CODE = row.CITY_NAME = row.STATE_NAME = row.DELIVERY_ZONE_NAME = "";
                row.DELIVERY_ZONE_ID = 1;
                row.DESIGNER_ID = 7;
                row.DELIVERED_IND = 0;
                data.DeliveryOrderLoad.AddDeliveryOrderLoadRow(row);
            }
            return data;
        }

        /// <summary>
        /// The builder is open with its orders and waits for the user.
        /// </summary>
        private bool Ready
        {
            get
            {
                return _builder != null && !Application.OpenForms.Cast<Form>().Any(f => f.Modal && f != _builder)
                    && Field<Button>(_builder, "cmdSave").Enabled && Field<TreeView>(_builder, "trvOrders").Nodes.Count > 0;
            }
        }

        /// <summary>
        /// Clicks Create Routes and, from a timer of the builder's modal loop, runs the steps in turn,
        /// each until it returns true; then closes the builder without saving what is left.
        /// </summary>
        private void RunBuilder(params Func<bool>[] steps)
        {
            DateTime end = DateTime.Now + Timeout;
            int step = 0;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 100;
                timer.Tick += (sender, e) =>
                {
                    _builder = Application.OpenForms.OfType<CreateRoutesUI>().FirstOrDefault();
                    if (step < steps.Length && DateTime.Now < end)
                    {
                        if (steps[step]())
                            step++;
                    }
                    else if (AnswerBox(DialogResult.No) == null && _builder != null && !_builder.Disposing)
                    {
                        _builder.BeginInvoke(new MethodInvoker(_builder.Close));
                    }
                };
                timer.Start();
                Field<Button>(_window, "cmdCreateRoutes").PerformClick();
            }
            Assert.True(step == steps.Length, "The builder stopped at step " + step + ".");
            // The main window reloads its summary once the builder has closed.
            WaitFor(() => Field<Button>(_window, "cmdRefresh").Enabled, "the summary after the builder");
        }

        /// <summary>
        /// Selects an order in the tree and adds it to the selected route with a menu item or button.
        /// </summary>
        private bool AddToRoute(string order, string control)
        {
            if (!Ready)
                return false;
            Field<TreeView>(_builder, "trvOrders").SelectedNode = OrderNode(order);
            return Click(_builder, control);
        }

        /// <summary>
        /// Makes a stop the current row of the stop grid, as a click on it does.
        /// </summary>
        private bool SelectStop(string order)
        {
            if (!Ready)
                return false;
            DataGrid grid = Field<DataGrid>(_builder, "grdOrders");
            System.Data.DataView stops = (System.Data.DataView)grid.DataSource;
            grid.CurrentRowIndex = Enumerable.Range(0, stops.Count).First(i => stops[i]["USER_REFERENCE"].ToString() == order);
            return true;
        }

        private bool SelectTab(string name)
        {
            TabControl tabs = Field<TabControl>(_builder, "tabRoute");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(t => t.Text == name);
            return true;
        }

        private static bool EnterOrder(string number)
        {
            AddOrderUI addOrder = Application.OpenForms.OfType<AddOrderUI>().First();
            Field<TextBox>(addOrder, "txtOrderNumber").Text = number;
            return Click(addOrder, "cmdOk");
        }

        private bool Rename(string name)
        {
            RenameRouteUI rename = Application.OpenForms.OfType<RenameRouteUI>().FirstOrDefault();
            if (rename == null || Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm"))
                return false;
            Field<TextBox>(rename, "txtRouteName").Text = name;
            return Click(rename, "cmdOK");
        }

        /// <summary>
        /// The stops of the selected route as "stop number:order", in stop order.
        /// </summary>
        private string[] StopOrder()
        {
            RouteHelper routes = Field<RouteHelper>(_builder, "_routeTabHelper");
            return routes.GetRouteStopDetails(Field<TabControl>(_builder, "tabRoute").SelectedIndex).DeliveryRouteStopLoad
                .Cast<RouteStopDataset.DeliveryRouteStopLoadRow>().OrderBy(s => s.STOP_NUMBER).Select(s => s.STOP_NUMBER + ":" + s.USER_REFERENCE).ToArray();
        }

        private TreeNode OrderNode(string order)
        {
            return Field<TreeView>(_builder, "trvOrders").Nodes.Cast<TreeNode>().SelectMany(z => z.Nodes.Cast<TreeNode>())
                .First(o => o.Tag.ToString().Trim() == order);
        }

        /// <summary>
        /// Clicks a button or menu item once the current timer tick is over, so that a dialog it
        /// opens runs its own loop.
        /// </summary>
        private static bool Click(Form form, string control)
        {
            object target = Field<object>(form, control);
            form.BeginInvoke(new MethodInvoker(() =>
            {
                if (target is Button)
                    ((Button)target).PerformClick();
                else
                    ((MenuItem)target).PerformClick();
            }));
            return true;
        }

        /// <summary>
        /// Answers the open message box and returns its text, or returns null if none is open.
        /// </summary>
        private static string AnswerBox(DialogResult answer)
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            if (box == null)
                return null;
            box.DialogResult = answer;
            return Field<string>(box, "msgbox_text");
        }

        /// <summary>
        /// Runs a worker call and waits for its callback's data.
        /// </summary>
        private static object[] Call(Action<AsynchronousCallback> call)
        {
            WorkerReply reply = new WorkerReply();
            call(reply.Callback);
            Assert.True(reply.Wait().Success);
            return reply.Data;
        }
    }
}
