// Stand-in for the MapPoint 2004 map object model (Shapes, Shape, FillFormat, LineFormat), written from the
// program's calls; no vendor source was used. Shapes keep their geometry (the vertices of a freeform
// polygon, or the centre and size of an automatic shape) and what the program sets on them; nothing is
// drawn. The order of the collection is the stacking order, the topmost last.
using System;
using System.Collections;

namespace MapPoint
{
	/// <summary>
	/// The shapes drawn on a map.
	/// </summary>
	public class Shapes : IEnumerable
	{
		private readonly Map _map;
		private readonly ArrayList _items = new ArrayList();

		internal Shapes(Map map)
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
		/// Adds a rectangle, oval or radius circle centred on a location, its width and height in miles.
		/// </summary>
		public Shape AddShape(GeoAutoShapeType Type, Location Center, double Width, double Height)
		{
			if (Center == null)
			{
				throw new ArgumentNullException("Center");
			}
			Shape shape = new Shape(_map, this, GeoShapeType.geoAutoShape, Type, null, Center, Width, Height);
			_items.Add(shape);
			return shape;
		}

		/// <summary>
		/// Adds a freeform polygon through an array of locations.
		/// </summary>
		public Shape AddPolyline(object ArrayOfLocations)
		{
			IEnumerable items = ArrayOfLocations as IEnumerable;
			if (items == null)
			{
				throw new ArgumentException("An array of locations is expected.", "ArrayOfLocations");
			}
			ArrayList vertices = new ArrayList();
			foreach (object item in items)
			{
				Location location = item as Location;
				if (location == null)
				{
					throw new ArgumentException("Every element must be a location.", "ArrayOfLocations");
				}
				vertices.Add(location);
			}
			if (vertices.Count < 2)
			{
				throw new ArgumentException("A polyline needs at least two locations.", "ArrayOfLocations");
			}
			double width, height;
			Location frame = _map.Frame(vertices, out width, out height);
			Shape shape = new Shape(_map, this, GeoShapeType.geoFreeform, 0,
				(Location[])vertices.ToArray(typeof(Location)), frame, width, height);
			_items.Add(shape);
			return shape;
		}

		internal void Remove(Shape shape)
		{
			_items.Remove(shape);
		}

		internal void SendToBack(Shape shape)
		{
			_items.Remove(shape);
			_items.Insert(0, shape);
		}
	}

	/// <summary>
	/// A shape on the map.
	/// </summary>
	public class Shape
	{
		private readonly Map _map;
		private Shapes _parent;
		private readonly GeoShapeType _type;
		private readonly GeoAutoShapeType _autoShapeType;
		private readonly Location[] _vertices;
		private readonly Location _location;
		private readonly double _width;
		private readonly double _height;
		private readonly FillFormat _fill = new FillFormat();
		private readonly LineFormat _line = new LineFormat();
		private string _name = string.Empty;
		private string _text = string.Empty;
		private bool _sizeVisible;

		internal Shape(Map map, Shapes parent, GeoShapeType type, GeoAutoShapeType autoShapeType,
			Location[] vertices, Location location, double width, double height)
		{
			_map = map;
			_parent = parent;
			_type = type;
			_autoShapeType = autoShapeType;
			_vertices = vertices;
			_location = location;
			_width = width;
			_height = height;
		}

		/// <summary>
		/// The name; a new shape has an empty name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value == null ? string.Empty : value; }
		}

		public GeoShapeType Type
		{
			get { return _type; }
		}

		/// <summary>
		/// The kind of an automatic shape.
		/// </summary>
		public GeoAutoShapeType AutoShapeType
		{
			get { return _autoShapeType; }
		}

		/// <summary>
		/// The vertices of a freeform shape, as an array of Location.
		/// </summary>
		public object Vertices
		{
			get
			{
				if (_vertices == null)
				{
					throw new InvalidOperationException("Only a freeform shape has vertices.");
				}
				return _vertices.Clone();
			}
		}

		public FillFormat Fill
		{
			get { return _fill; }
		}

		public LineFormat Line
		{
			get { return _line; }
		}

		/// <summary>
		/// The label of the shape (kept only: nothing is drawn).
		/// </summary>
		public string Text
		{
			get { return _text; }
			set { _text = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Whether the shape's size is labelled (kept only).
		/// </summary>
		public bool SizeVisible
		{
			get { return _sizeVisible; }
			set { _sizeVisible = value; }
		}

		/// <summary>Height in miles (of the bounding box for a freeform shape).</summary>
		public double Height
		{
			get { return _height; }
		}

		/// <summary>Width in miles (of the bounding box for a freeform shape).</summary>
		public double Width
		{
			get { return _width; }
		}

		/// <summary>
		/// The centre of the shape.
		/// </summary>
		public Location Location
		{
			get { return _location; }
		}

		/// <summary>
		/// Makes this shape the map's selection.
		/// </summary>
		public void Select()
		{
			CheckNotDeleted();
			_map.SetSelection(this);
		}

		/// <summary>
		/// Removes the shape from the map (and from the selection).
		/// </summary>
		public void Delete()
		{
			CheckNotDeleted();
			_parent.Remove(this);
			_parent = null;
			if (_map.Selection == this)
			{
				_map.SetSelection(null);
			}
		}

		/// <summary>
		/// Sends the shape to the back of the stack; sending it behind the roads changes nothing here.
		/// </summary>
		public void ZOrder(GeoZOrderCmd ZOrderCmd)
		{
			CheckNotDeleted();
			switch (ZOrderCmd)
			{
				case GeoZOrderCmd.geoSendToBack:
					_parent.SendToBack(this);
					break;
				case GeoZOrderCmd.geoSendBehindRoads:
					// There are no roads: the stacking order stays.
					break;
			}
		}

		/// <summary>
		/// Whether a location lies inside the shape.
		/// </summary>
		internal bool Contains(Location location)
		{
			if (_type == GeoShapeType.geoFreeform)
			{
				// Ray casting in the longitude/latitude plane; the polygon is taken as closed.
				bool inside = false;
				double x = location.Longitude, y = location.Latitude;
				for (int i = 0, j = _vertices.Length - 1; i < _vertices.Length; j = i++)
				{
					double xi = _vertices[i].Longitude, yi = _vertices[i].Latitude;
					double xj = _vertices[j].Longitude, yj = _vertices[j].Latitude;
					if (((yi > y) != (yj > y)) && (x < (xj - xi) * (y - yi) / (yj - yi) + xi))
					{
						inside = !inside;
					}
				}
				return inside;
			}
			if (_type == GeoShapeType.geoAutoShape)
			{
				double dx = (location.Longitude - _location.Longitude) * Map.MILES_PER_DEGREE * Math.Cos(Map.ToRadians(_location.Latitude));
				double dy = (location.Latitude - _location.Latitude) * Map.MILES_PER_DEGREE;
				double halfWidth = _width / 2.0, halfHeight = _height / 2.0;
				if (_autoShapeType == GeoAutoShapeType.geoShapeRectangle)
				{
					return Math.Abs(dx) <= halfWidth && Math.Abs(dy) <= halfHeight;
				}
				if (halfWidth <= 0 || halfHeight <= 0)
				{
					return false;
				}
				return (dx * dx) / (halfWidth * halfWidth) + (dy * dy) / (halfHeight * halfHeight) <= 1.0;
			}
			return false;
		}

		private void CheckNotDeleted()
		{
			if (_parent == null)
			{
				throw new InvalidOperationException("The shape has been deleted.");
			}
		}
	}

	/// <summary>
	/// The fill of a shape: colour (an RGB value as the program stores it) and visibility.
	/// </summary>
	public class FillFormat
	{
		private int _foreColor;
		private bool _visible;

		public int ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
	}

	/// <summary>
	/// The outline of a shape: colour and weight.
	/// </summary>
	public class LineFormat
	{
		private int _foreColor;
		private int _weight = 1;

		public int ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		public int Weight
		{
			get { return _weight; }
			set { _weight = value; }
		}
	}
}
