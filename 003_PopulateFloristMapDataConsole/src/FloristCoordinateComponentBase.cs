/*
 * Gives derived data components a base constructor that selects the Network database.
 */
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Common.Data;

namespace PopulateFloristMapDataConsole
{
    public class FloristCoordinateComponentBase : MercuryDataComponentBase
    {
        internal FloristCoordinateComponentBase() : base(Database.Network)
        {
        }
    }
}
