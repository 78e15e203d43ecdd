// Replacement of the framework's MercuryResource, written from the program's calls.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// Parts of the programs that a user's permissions give access to.
	/// </summary>
	public enum MercuryResource
	{
		/// <summary>Creating and opening delivery routes.</summary>
		DELIVERY_ROUTES = 1,
		/// <summary>Managing delivery zones.</summary>
		DELIVERY_ZONES,
		/// <summary>Follow-up of failed deliveries.</summary>
		DELIVERY_FOLLOW_UP,
		/// <summary>Delivery reports.</summary>
		DELIVERY_REPORTS,
		/// <summary>Following routes in progress.</summary>
		DELIVERY_MONITOR,
		/// <summary>Truck return.</summary>
		DELIVERY_RETURN
	}
}
