// Tests of the delivery program's CommonWorker loads against the delivery service of ServiceHost.
using System;
using System.Linq;
using CALBETEC.Mercury.Applications.AppDelivery;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using Xunit;

namespace AppDelivery.Tests
{
    /// <summary>
    /// Tests in the "Services" collection share its fixture, and xUnit runs them one after another
    /// rather than in parallel.
    /// </summary>
    [Collection("Services")]
    public class CommonWorkerTests
    {
        /// <summary>
        /// Every expected store, zone and count below belongs to this date; a different day gives
        /// different rows.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2030, 5, 20);

        [Fact]
        public void LoadStoreThenZoneSummaryOfADay_GivesTheStoresAndTheOrdersPerZone()
        {
            WorkerReply stores = new WorkerReply();
            // The worker answers through the callback; Wait returns once the reply has arrived,
            // and only then are Success and Data read.
            new CommonWorker().LoadStore(stores.Callback);
            stores.Wait();

            Assert.True(stores.Success);
            StoreDataset storeData = Assert.IsType<StoreDataset>(stores.Data[0]);
            // Arrays are compared element by element, so the stores must come back in this order
            // as well as with these names.
            Assert.Equal(new[] { "North Store", "South Store" },
                storeData.DeliveryStoreLoad.Cast<StoreDataset.DeliveryStoreLoadRow>().Select(s => s.STORE_NAME).ToArray());

            WorkerReply summary = new WorkerReply();
            new CommonWorker().LoadZoneSummary(Day, "", summary.Callback);
            summary.Wait();

            Assert.True(summary.Success);
            ZoneSummaryDataset.DeliveryZoneSummaryLoadRow[] zones =
                Assert.IsType<ZoneSummaryDataset>(summary.Data[0]).DeliveryZoneSummaryLoad.Cast<ZoneSummaryDataset.DeliveryZoneSummaryLoadRow>().ToArray();
            // Fixing the zone order here is what lets zones[0] stand for Harbor and zones[1] for
            // Hills in the counts that follow.
            Assert.Equal(new[] { "Harbor", "Hills" }, zones.Select(z => z.ZONE_NAME).ToArray());
            Assert.Equal(1, zones[0].NOT_DESIGNED);
            Assert.Equal(1, zones[0].DESIGNED);
            Assert.Equal("Before Noon", zones[0].HIGHEST_PRIORITY);
            Assert.Equal(1, zones[1].DELIVERED);
        }

        [Fact]
        public void LoadZoneSummaryOfOneStore_CountsOnlyThatStoresOrders()
        {
            // The worker takes the store first, the web method the date first.
            WorkerReply summary = new WorkerReply();
            new CommonWorker().LoadZoneSummary(2, Day, "", summary.Callback);
            summary.Wait();

            Assert.True(summary.Success);
            // Assert.Single fails if Harbor also comes back, so it proves that store 2's filter
            // leaves out the other store's zones.
            ZoneSummaryDataset.DeliveryZoneSummaryLoadRow zone =
                Assert.Single(Assert.IsType<ZoneSummaryDataset>(summary.Data[0]).DeliveryZoneSummaryLoad.Cast<ZoneSummaryDataset.DeliveryZoneSummaryLoadRow>());
            Assert.Equal("Hills", zone.ZONE_NAME);
            Assert.Equal(1, zone.DELIVERED);
        }
    }
}
