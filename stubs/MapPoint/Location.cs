// Stand-in for the MapPoint 2004 map object model (Location, FindResults), written from the program's calls;
// no vendor source was used. A location is a latitude/longitude pair on its map.
using System;
using System.Collections;

namespace MapPoint
{
	/// <summary>
	/// A place on the map, kept as latitude and longitude in degrees.
	/// </summary>
	public class Location
	{
		private readonly Map _map;
		private readonly double _latitude;
		private readonly double _longitude;
		private readonly double _altitude;
		private readonly string _name;

		internal Location(Map map, double latitude, double longitude, double altitude, string name)
		{
			_map = map;
			_latitude = latitude;
			_longitude = longitude;
			_altitude = altitude;
			_name = name;
		}

		/// <summary>
		/// The name of the place; for a position without a place name, its coordinates.
		/// </summary>
		public string Name
		{
			get { return _name != null ? _name : Map.FormatPosition(_latitude, _longitude); }
		}

		/// <summary>
		/// Centres the map view on this location at its altitude.
		/// </summary>
		public void GoTo()
		{
			_map.GoTo(_latitude, _longitude, _altitude);
		}

		/// <summary>
		/// The great-circle distance in miles to another location.
		/// </summary>
		public double DistanceTo(Location Location)
		{
			if (Location == null)
			{
				throw new ArgumentNullException("Location");
			}
			return Map.GreatCircle(_latitude, _longitude, Location._latitude, Location._longitude);
		}

		internal double Latitude
		{
			get { return _latitude; }
		}

		internal double Longitude
		{
			get { return _longitude; }
		}

		internal Map Map
		{
			get { return _map; }
		}
	}

	/// <summary>
	/// The places found by a search, in order.
	/// </summary>
	public class FindResults : IEnumerable
	{
		private readonly ArrayList _locations;

		internal FindResults(ArrayList locations)
		{
			_locations = locations;
		}

		public IEnumerator GetEnumerator()
		{
			return _locations.GetEnumerator();
		}
	}
}
