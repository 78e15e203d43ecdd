namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// The start point of one route: a store (StoreID), an address typed by the user
    /// (OriginAddress), or no origin at all (noneSelected). One instance is kept per route tab.
    /// </summary>
    internal class RouteOrigin
    {
        /// <summary>
        /// An address origin; Address1 stays null while the origin is a store or none.
        /// </summary>
        internal Address OriginAddress;
        /// <summary>
        /// The store the route starts from; 0 when the origin is not a store.
        /// </summary>
        internal int StoreID;
        /// <summary>
        /// True when the user chose to have no origin.
        /// </summary>
        internal bool noneSelected;
    }
}
