// Tests of the delivery program's RoutingWorker saves and loads against the delivery service of ServiceHost.
using System;
using System.Collections;
using System.Linq;
using CALBETEC.Mercury.Applications.AppDelivery;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using Xunit;

namespace AppDelivery.Tests
{
    /// <summary>
    /// Belonging to the Services collection makes xunit build one ServiceHostFixture before these
    /// tests, so the program's settings already point at the started host, and keeps these tests
    /// from running in parallel with the others of that collection.
    /// </summary>
    [Collection("Services")]
    public class RoutingWorkerTests
    {
        [Fact]
        public void LoadOrderByOrderList_GivesTheListedOrdersOfTheDay()
        {
            // Each call gets its own WorkerReply, because its event is set once and never reset.
            WorkerReply orders = new WorkerReply();
            new RoutingWorker().LoadOrder(",2001,2003", new DateTime(2030, 5, 20), 0, false, orders.Callback);
            // The worker answers through the callback, possibly on another thread, so without this
            // wait Success and Data could still be unset when the asserts run.
            orders.Wait();

            Assert.True(orders.Success);
            // The returned user references are sorted first, so the test does not depend on the
            // order in which the service lists the rows.
            Assert.Equal(new[] { "2001", "2003" },
                Assert.IsType<OrderDataset>(orders.Data[0]).DeliveryOrderLoad.Cast<OrderDataset.DeliveryOrderLoadRow>()
                    .Select(o => o.USER_REFERENCE).OrderBy(o => o).ToArray());
        }

        [Fact]
        public void SaveNewRouteWithAStop_ThenLoadRouteAndStops_ShowsItUnderItsNewId()
        {
            RouteDataset routes = new RouteDataset();
            RouteDataset.DeliveryRouteLoadRow route = routes.DeliveryRouteLoad.NewDeliveryRouteLoadRow();
            route.ROUTE_NAME = "Hills Morning";
            route.ROUTE_DATE = new DateTime(2030, 5, 21);
            route.STORE_ID = 1;
            route.COMPLETE_IND = 0;
            routes.DeliveryRouteLoad.AddDeliveryRouteLoadRow(route);

            RouteStopDataset stops = new RouteStopDataset();
            RouteStopDataset.DeliveryRouteStopLoadRow stop = stops.DeliveryRouteStopLoad.NewDeliveryRouteStopLoadRow();
            stop.STOP_NUMBER = 1;
            // The stop is linked to the route by whatever id the new, unsaved row holds; the
            // checks after saving expect the saved stop to carry the same id as the saved route.
            stop.ROUTE_ID = route.ROUTE_ID;
            stop.INVOICE_ID = 2004;
            stop.USER_REFERENCE = "2004";
            stops.DeliveryRouteStopLoad.AddDeliveryRouteStopLoadRow(stop);

            WorkerReply saved = new WorkerReply();
            new RoutingWorker().Save(routes, stops, false, saved.Callback);
            saved.Wait();

            Assert.True(saved.Success);
            RouteDataset savedRoutes = Assert.IsType<RouteDataset>(saved.Data[0]);
            Assert.False(savedRoutes.HasErrors);
            // A positive id is taken as the sign that the service assigned one, and it is then the
            // key for both loads below.
            int routeId = savedRoutes.DeliveryRouteLoad[0].ROUTE_ID;
            Assert.True(routeId > 0);
            Assert.Equal(routeId, Assert.IsType<RouteStopDataset>(saved.Data[1]).DeliveryRouteStopLoad[0].ROUTE_ID);

            WorkerReply loadedRoutes = new WorkerReply();
            new RoutingWorker().LoadRoute(new ArrayList { routeId.ToString() }, loadedRoutes.Callback);
            loadedRoutes.Wait();
            RouteDataset.DeliveryRouteLoadRow loadedRoute =
                Assert.Single(Assert.IsType<RouteDataset>(loadedRoutes.Data[0]).DeliveryRouteLoad.Cast<RouteDataset.DeliveryRouteLoadRow>());
            Assert.Equal("Hills Morning", loadedRoute.ROUTE_NAME);

            WorkerReply loadedStops = new WorkerReply();
            new RoutingWorker().LoadStop(new ArrayList { routeId.ToString() }, loadedStops.Callback);
            loadedStops.Wait();
            RouteStopDataset.DeliveryRouteStopLoadRow loadedStop =
                Assert.Single(Assert.IsType<RouteStopDataset>(loadedStops.Data[0]).DeliveryRouteStopLoad.Cast<RouteStopDataset.DeliveryRouteStopLoadRow>());
            // Invoice and stop number show that the stop's fields came back, not just one row.
            Assert.Equal(2004, loadedStop.INVOICE_ID);
            Assert.Equal(1, loadedStop.STOP_NUMBER);
        }
    }
}
