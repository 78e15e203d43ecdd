namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// What the user enters when completing a route in RouteDetailsUI: the route name, truck,
    /// driver, start mileage and what to print or send. The dialog writes into the instance it is
    /// given, and the caller reads it back after the dialog closes.
    /// </summary>
    internal class RouteDetails
    {
        internal string name;
        internal int truckID;
        internal string truckName;
        internal int driverID;
        internal int user_ID;
        internal string user_Name;
        internal int startMileage;
        internal bool printManifest;
        internal bool printDirections;
        internal bool downloadToPhone;
        internal bool printBarCodes;
    }
}
