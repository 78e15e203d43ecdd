// Stand-in for the MapPoint 2004 map object model (Route, Waypoints, Waypoint, DriverProfile), written from the
// program's calls; no vendor source was used. The route keeps its stops in order; reordering, deleting and
// optimising change that order. There are no roads, so calculating a route checks it and computes nothing.
using System;
using System.Collections;

namespace MapPoint
{
	/// <summary>
	/// The route of a map: its ordered stops and driver profile.
	/// </summary>
	public class Route
	{
		private readonly Waypoints _waypoints;
		private readonly DriverProfile _driverProfile = new DriverProfile();

		internal Route()
		{
			_waypoints = new Waypoints();
		}

		public Waypoints Waypoints
		{
			get { return _waypoints; }
		}

		public DriverProfile DriverProfile
		{
			get { return _driverProfile; }
		}

		/// <summary>
		/// Calculates the route. A route needs at least two stops; with no road data nothing more is
		/// computed.
		/// </summary>
		public void Calculate()
		{
			if (_waypoints.Count < 2)
			{
				throw new InvalidOperationException("A route needs at least two stops to be calculated.");
			}
		}

		/// <summary>
		/// Removes every stop.
		/// </summary>
		public void Clear()
		{
			_waypoints.Clear();
		}
	}

	/// <summary>
	/// The driver's settings (kept only).
	/// </summary>
	public class DriverProfile
	{
		private double _drivingCost;

		public double DrivingCost
		{
			get { return _drivingCost; }
			set { _drivingCost = value; }
		}
	}

	/// <summary>
	/// The stops of a route, in route order.
	/// </summary>
	public class Waypoints : IEnumerable
	{
		private readonly ArrayList _items = new ArrayList();

		internal Waypoints()
		{
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)_items.Clone()).GetEnumerator();
		}

		/// <summary>
		/// Adds a stop at the end of the route, at a Location or at a Pushpin's location.
		/// </summary>
		public Waypoint Add(object Anchor, string Name)
		{
			Location location = Anchor as Location;
			if (location == null && Anchor is Pushpin)
			{
				location = ((Pushpin)Anchor).Location;
			}
			if (location == null)
			{
				throw new ArgumentException("A location or pushpin is expected.", "Anchor");
			}
			Waypoint waypoint = new Waypoint(this, location, Name);
			_items.Add(waypoint);
			return waypoint;
		}

		/// <summary>
		/// Reorders the stops between the first and the last, which stay in place, to shorten the
		/// trip: from the first stop, each next stop is the nearest one not yet visited.
		/// </summary>
		public void Optimize()
		{
			if (_items.Count < 4)
			{
				return;
			}
			Waypoint last = (Waypoint)_items[_items.Count - 1];
			ArrayList remaining = new ArrayList(_items.GetRange(1, _items.Count - 2));
			ArrayList ordered = new ArrayList();
			ordered.Add(_items[0]);
			Waypoint current = (Waypoint)_items[0];
			while (remaining.Count > 0)
			{
				Waypoint nearest = null;
				double nearestDistance = double.MaxValue;
				foreach (Waypoint candidate in remaining)
				{
					double distance = current.Location.DistanceTo(candidate.Location);
					if (distance < nearestDistance)
					{
						nearest = candidate;
						nearestDistance = distance;
					}
				}
				remaining.Remove(nearest);
				ordered.Add(nearest);
				current = nearest;
			}
			ordered.Add(last);
			_items.Clear();
			_items.AddRange(ordered);
		}

		internal int IndexOf(Waypoint waypoint)
		{
			return _items.IndexOf(waypoint);
		}

		internal void Move(Waypoint waypoint, int index)
		{
			_items.Remove(waypoint);
			_items.Insert(index, waypoint);
		}

		internal void Remove(Waypoint waypoint)
		{
			_items.Remove(waypoint);
		}

		internal void Clear()
		{
			foreach (Waypoint waypoint in _items)
			{
				waypoint.Detach();
			}
			_items.Clear();
		}
	}

	/// <summary>
	/// One stop of a route.
	/// </summary>
	public class Waypoint
	{
		private Waypoints _parent;
		private readonly Location _location;
		private readonly string _name;
		private GeoSegmentPreferences _segmentPreferences;

		internal Waypoint(Waypoints parent, Location location, string name)
		{
			_parent = parent;
			_location = location;
			_name = name == null ? string.Empty : name;
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// The 1-based position of the stop in the route; setting it moves the stop there.
		/// </summary>
		public int ListPosition
		{
			get
			{
				CheckNotDeleted();
				return _parent.IndexOf(this) + 1;
			}
			set
			{
				CheckNotDeleted();
				if (value < 1 || value > _parent.Count)
				{
					throw new ArgumentOutOfRangeException("value", value, "The position must be between 1 and the number of stops.");
				}
				_parent.Move(this, value - 1);
			}
		}

		/// <summary>
		/// How the segment from this stop is driven (kept only: there are no roads).
		/// </summary>
		public GeoSegmentPreferences SegmentPreferences
		{
			get { return _segmentPreferences; }
			set { _segmentPreferences = value; }
		}

		/// <summary>
		/// Moves the stop one place up or down; at the start or end of the route it stays.
		/// </summary>
		public void Reorder(GeoOrderCmd OrderCmd)
		{
			CheckNotDeleted();
			int index = _parent.IndexOf(this);
			if (OrderCmd == GeoOrderCmd.geoMoveUp && index > 0)
			{
				_parent.Move(this, index - 1);
			}
			else if (OrderCmd == GeoOrderCmd.geoMoveDown && index < _parent.Count - 1)
			{
				_parent.Move(this, index + 1);
			}
		}

		/// <summary>
		/// Removes the stop from the route.
		/// </summary>
		public void Delete()
		{
			CheckNotDeleted();
			_parent.Remove(this);
			_parent = null;
		}

		internal Location Location
		{
			get { return _location; }
		}

		internal void Detach()
		{
			_parent = null;
		}

		private void CheckNotDeleted()
		{
			if (_parent == null)
			{
				throw new InvalidOperationException("The waypoint has been deleted.");
			}
		}
	}
}
