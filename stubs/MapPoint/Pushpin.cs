// Stand-in for the MapPoint 2004 map object model (Pushpin, DataSets, DataSet, Recordset), written from the
// program's calls; no vendor source was used. Pushpins keep what the program sets (name, symbol, note,
// balloon state) and data sets answer queries over their pushpins by position.
using System;
using System.Collections;

namespace MapPoint
{
	/// <summary>
	/// A named marker at a location, held by a data set.
	/// </summary>
	public class Pushpin
	{
		private DataSet _parent;
		private readonly Location _location;
		private string _name;
		private short _symbol;
		private string _note = string.Empty;
		private GeoBalloonState _balloonState = GeoBalloonState.geoDisplayNone;

		internal Pushpin(DataSet parent, Location location, string name)
		{
			_parent = parent;
			_location = location;
			_name = name == null ? string.Empty : name;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// The number of the pushpin's icon.
		/// </summary>
		public short Symbol
		{
			get { return _symbol; }
			set { _symbol = value; }
		}

		public Location Location
		{
			get { return _location; }
		}

		/// <summary>
		/// The text of the pushpin's balloon.
		/// </summary>
		public string Note
		{
			get { return _note; }
			set { _note = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Whether the balloon is shown (kept only: nothing is drawn).
		/// </summary>
		public GeoBalloonState BalloonState
		{
			get { return _balloonState; }
			set { _balloonState = value; }
		}

		/// <summary>
		/// Removes the pushpin from its data set.
		/// </summary>
		public void Delete()
		{
			if (_parent == null)
			{
				throw new InvalidOperationException("The pushpin has been deleted.");
			}
			_parent.Remove(this);
			_parent = null;
		}
	}

	/// <summary>
	/// The pushpin data sets of a map.
	/// </summary>
	public class DataSets : IEnumerable
	{
		private const string MY_PUSHPINS = "My Pushpins";

		private readonly Map _map;
		private readonly ArrayList _items = new ArrayList();

		internal DataSets(Map map)
		{
			_map = map;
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
		/// Sets the view to show every pushpin of every data set; with no pushpin the view stays.
		/// </summary>
		public void ZoomTo()
		{
			ArrayList locations = new ArrayList();
			foreach (DataSet dataSet in _items)
			{
				foreach (Pushpin pushpin in dataSet.Pushpins)
				{
					locations.Add(pushpin.Location);
				}
			}
			if (locations.Count > 0)
			{
				double width, height;
				_map.Frame(locations, out width, out height).GoTo();
			}
		}

		/// <summary>
		/// The data set that AddPushpin fills, created on first use.
		/// </summary>
		internal DataSet MyPushpins
		{
			get
			{
				foreach (DataSet dataSet in _items)
				{
					if (dataSet.Name == MY_PUSHPINS)
					{
						return dataSet;
					}
				}
				DataSet created = new DataSet(MY_PUSHPINS);
				_items.Add(created);
				return created;
			}
		}
	}

	/// <summary>
	/// A set of pushpins with queries over them.
	/// </summary>
	public class DataSet
	{
		private readonly string _name;
		private readonly ArrayList _pushpins = new ArrayList();

		internal DataSet(string name)
		{
			_name = name;
		}

		internal string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Every pushpin of the set.
		/// </summary>
		public Recordset QueryAllRecords()
		{
			return new Recordset((ArrayList)_pushpins.Clone());
		}

		/// <summary>
		/// The pushpins inside a shape: a freeform polygon or an automatic shape (rectangle or oval).
		/// </summary>
		public Recordset QueryShape(Shape Shape)
		{
			if (Shape == null)
			{
				throw new ArgumentNullException("Shape");
			}
			ArrayList found = new ArrayList();
			foreach (Pushpin pushpin in _pushpins)
			{
				if (Shape.Contains(pushpin.Location))
				{
					found.Add(pushpin);
				}
			}
			return new Recordset(found);
		}

		/// <summary>
		/// The pushpins within a radius (miles) of a location.
		/// </summary>
		public Recordset QueryCircle(Location Center, double Radius)
		{
			if (Center == null)
			{
				throw new ArgumentNullException("Center");
			}
			ArrayList found = new ArrayList();
			foreach (Pushpin pushpin in _pushpins)
			{
				if (Center.DistanceTo(pushpin.Location) <= Radius)
				{
					found.Add(pushpin);
				}
			}
			return new Recordset(found);
		}

		internal ArrayList Pushpins
		{
			get { return _pushpins; }
		}

		internal Pushpin Add(Location location, string name)
		{
			Pushpin pushpin = new Pushpin(this, location, name);
			_pushpins.Add(pushpin);
			return pushpin;
		}

		internal Pushpin Find(string name)
		{
			foreach (Pushpin pushpin in _pushpins)
			{
				if (pushpin.Name == name)
				{
					return pushpin;
				}
			}
			return null;
		}

		internal void Remove(Pushpin pushpin)
		{
			_pushpins.Remove(pushpin);
		}
	}

	/// <summary>
	/// A forward-only cursor over the pushpins a query found.
	/// </summary>
	public class Recordset
	{
		private readonly ArrayList _pushpins;
		private int _position;

		internal Recordset(ArrayList pushpins)
		{
			_pushpins = pushpins;
		}

		public bool EOF
		{
			get { return _position >= _pushpins.Count; }
		}

		public void MoveNext()
		{
			if (EOF)
			{
				throw new InvalidOperationException("The recordset is at its end.");
			}
			_position++;
		}

		public Pushpin Pushpin
		{
			get
			{
				if (EOF)
				{
					throw new InvalidOperationException("The recordset is at its end.");
				}
				return (Pushpin)_pushpins[_position];
			}
		}

		public Location Location
		{
			get { return Pushpin.Location; }
		}
	}
}
