// Stand-in for the MapPoint 2004 map object model (Map), written from the program's calls; no vendor source
// was used. It holds no map data: locations are latitude/longitude pairs, distances are great-circle miles
// (the program's QueryCircle radius is in miles), finding places by text finds nothing, and nothing is
// drawn or printed. The view (centre and altitude) is kept so that zooming and screen positions agree.
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace MapPoint
{
	/// <summary>
	/// One map: its pushpin data sets, shapes, route, selection and view.
	/// </summary>
	public class Map
	{
		internal delegate void SelectionChangedHandler(object newSelection, object oldSelection);

		/// <summary>Mean earth radius in miles.</summary>
		internal const double EARTH_RADIUS = 3958.7613;
		/// <summary>Miles per degree of latitude.</summary>
		internal const double MILES_PER_DEGREE = EARTH_RADIUS * Math.PI / 180.0;

		private const double MIN_ALTITUDE = 0.01;
		private const double MAX_ALTITUDE = 20000.0;

		private readonly Control _host;
		private readonly DataSets _dataSets;
		private readonly Shapes _shapes;
		private readonly Route _activeRoute;
		private object _selection;
		private bool _saved = true;
		// The view: the centre of the window and the altitude, which is taken as the height of the
		// window in miles.
		private double _centerLatitude = 39.5;
		private double _centerLongitude = -98.35;
		private double _altitude = 2000.0;

		internal event SelectionChangedHandler SelectionChanged;

		internal Map(Control host)
		{
			_host = host;
			_dataSets = new DataSets(this);
			_shapes = new Shapes(this);
			_activeRoute = new Route();
		}

		public Route ActiveRoute
		{
			get { return _activeRoute; }
		}

		public DataSets DataSets
		{
			get { return _dataSets; }
		}

		public Shapes Shapes
		{
			get { return _shapes; }
		}

		/// <summary>
		/// The selected object (a Shape after Shape.Select), or null.
		/// </summary>
		public object Selection
		{
			get { return _selection; }
		}

		/// <summary>
		/// Whether the map counts as saved (a flag only: there is no map file to save).
		/// </summary>
		public bool Saved
		{
			get { return _saved; }
			set { _saved = value; }
		}

		/// <summary>Height of the map window in pixels.</summary>
		public int Height
		{
			get { return Math.Max(1, _host.ClientSize.Height); }
		}

		/// <summary>Width of the map window in pixels.</summary>
		public int Width
		{
			get { return Math.Max(1, _host.ClientSize.Width); }
		}

		/// <summary>
		/// The location at a latitude and longitude in degrees; the altitude (miles) is the view height
		/// used when the location is gone to.
		/// </summary>
		public Location GetLocation(double Latitude, double Longitude, double Altitude)
		{
			return new Location(this, Latitude, Longitude, Altitude, null);
		}

		/// <summary>
		/// The great-circle distance in miles between two locations.
		/// </summary>
		public double Distance(Location StartLocation, Location EndLocation)
		{
			if (StartLocation == null || EndLocation == null)
			{
				throw new ArgumentNullException(StartLocation == null ? "StartLocation" : "EndLocation");
			}
			return GreatCircle(StartLocation.Latitude, StartLocation.Longitude, EndLocation.Latitude, EndLocation.Longitude);
		}

		/// <summary>
		/// A location whose view frames all the given locations (an array of Location; null entries are
		/// skipped).
		/// </summary>
		public Location Union(object ArrayOfLocations)
		{
			IEnumerable items = ArrayOfLocations as IEnumerable;
			if (items == null)
			{
				throw new ArgumentException("An array of locations is expected.", "ArrayOfLocations");
			}
			ArrayList locations = new ArrayList();
			foreach (object item in items)
			{
				Location location = item as Location;
				if (location != null)
				{
					locations.Add(location);
				}
			}
			if (locations.Count == 0)
			{
				throw new ArgumentException("The array holds no location.", "ArrayOfLocations");
			}
			double width, height;
			return Frame(locations, out width, out height);
		}

		/// <summary>
		/// Adds a pushpin at a location to the map's own pushpin set (created by the first call).
		/// </summary>
		public Pushpin AddPushpin(Location AtLocation, string Name)
		{
			if (AtLocation == null)
			{
				throw new ArgumentNullException("AtLocation");
			}
			return _dataSets.MyPushpins.Add(AtLocation, Name);
		}

		/// <summary>
		/// The first pushpin of any data set with exactly this name, or null.
		/// </summary>
		public Pushpin FindPushpin(string Name)
		{
			foreach (DataSet dataSet in _dataSets)
			{
				Pushpin pushpin = dataSet.Find(Name);
				if (pushpin != null)
				{
					return pushpin;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds a place or address by its text. There is no geographic data here, so nothing is found
		/// and null is returned.
		/// </summary>
		public object Find(string Text)
		{
			return null;
		}

		/// <summary>
		/// Finds places by their text. There is no geographic data here, so the results are empty.
		/// </summary>
		public FindResults FindPlaceResults(string Name)
		{
			return new FindResults(new ArrayList());
		}

		/// <summary>Halves the view altitude.</summary>
		public void ZoomIn()
		{
			_altitude = Math.Max(MIN_ALTITUDE, _altitude / 2.0);
		}

		/// <summary>Doubles the view altitude.</summary>
		public void ZoomOut()
		{
			_altitude = Math.Min(MAX_ALTITUDE, _altitude * 2.0);
		}

		/// <summary>
		/// The horizontal window position of a location in the current view.
		/// </summary>
		public int LocationToX(Location Location)
		{
			double dx = (Location.Longitude - _centerLongitude) * MILES_PER_DEGREE * Math.Cos(ToRadians(_centerLatitude));
			return (int)Math.Round(Width / 2.0 + dx / MilesPerPixel);
		}

		/// <summary>
		/// The vertical window position of a location in the current view.
		/// </summary>
		public int LocationToY(Location Location)
		{
			double dy = (Location.Latitude - _centerLatitude) * MILES_PER_DEGREE;
			return (int)Math.Round(Height / 2.0 - dy / MilesPerPixel);
		}

		/// <summary>
		/// The location at a window position in the current view.
		/// </summary>
		public Location XYToLocation(int X, int Y)
		{
			double latitude = _centerLatitude + (Height / 2.0 - Y) * MilesPerPixel / MILES_PER_DEGREE;
			double longitude = _centerLongitude
				+ (X - Width / 2.0) * MilesPerPixel / (MILES_PER_DEGREE * Math.Cos(ToRadians(_centerLatitude)));
			return new Location(this, Math.Max(-90.0, Math.Min(90.0, latitude)), NormalizeLongitude(longitude), _altitude, null);
		}

		/// <summary>
		/// Printing the map or its directions. There is no map picture to print, so this only writes a
		/// line saying so to the console.
		/// </summary>
		public void PrintOut(string OutputFileName, string Title, int Copies, GeoPrintArea PrintArea,
			GeoPrintQuality PrintQuality, GeoPrintOrientation PrintOrientation, bool Collate,
			bool IncludeLegend, bool IncludeOverview, bool IncludeStripMaps)
		{
			Console.WriteLine("map not available: nothing printed (" + PrintArea + (Title == null ? "" : ", " + Title) + ")");
		}

		#region Internal helpers

		private double MilesPerPixel
		{
			get { return _altitude / Height; }
		}

		internal void GoTo(double latitude, double longitude, double altitude)
		{
			_centerLatitude = latitude;
			_centerLongitude = longitude;
			if (altitude > 0)
			{
				_altitude = Math.Max(MIN_ALTITUDE, Math.Min(MAX_ALTITUDE, altitude));
			}
		}

		internal void SetSelection(object selection)
		{
			object old = _selection;
			if (old == selection)
			{
				return;
			}
			_selection = selection;
			if (SelectionChanged != null)
			{
				SelectionChanged(selection, old);
			}
		}

		/// <summary>
		/// A location at the middle of the bounding box of the locations, with an altitude that shows
		/// the whole box, and the box's width and height in miles.
		/// </summary>
		internal Location Frame(IList locations, out double width, out double height)
		{
			double north = -90, south = 90, east = -180, west = 180;
			foreach (Location location in locations)
			{
				north = Math.Max(north, location.Latitude);
				south = Math.Min(south, location.Latitude);
				east = Math.Max(east, location.Longitude);
				west = Math.Min(west, location.Longitude);
			}
			double latitude = (north + south) / 2.0;
			double longitude = (east + west) / 2.0;
			height = (north - south) * MILES_PER_DEGREE;
			width = (east - west) * MILES_PER_DEGREE * Math.Cos(ToRadians(latitude));
			double altitude = Math.Max(MIN_ALTITUDE, Math.Max(height, width * Height / Width) * 1.1);
			return new Location(this, latitude, longitude, altitude, null);
		}

		internal static double GreatCircle(double latitude1, double longitude1, double latitude2, double longitude2)
		{
			double phi1 = ToRadians(latitude1);
			double phi2 = ToRadians(latitude2);
			double dPhi = phi2 - phi1;
			double dLambda = ToRadians(longitude2 - longitude1);
			double a = Math.Sin(dPhi / 2) * Math.Sin(dPhi / 2)
				+ Math.Cos(phi1) * Math.Cos(phi2) * Math.Sin(dLambda / 2) * Math.Sin(dLambda / 2);
			return 2.0 * EARTH_RADIUS * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
		}

		internal static double ToRadians(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}

		internal static double NormalizeLongitude(double longitude)
		{
			while (longitude > 180.0) longitude -= 360.0;
			while (longitude < -180.0) longitude += 360.0;
			return longitude;
		}

		internal static string FormatPosition(double latitude, double longitude)
		{
			return latitude.ToString("0.######", CultureInfo.InvariantCulture) + ", "
				+ longitude.ToString("0.######", CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
