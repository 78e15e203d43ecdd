/*
 * Drives a MapPoint map control for delivery planning: it places a pushpin for each order, draws
 * delivery zones from MIF text and writes MIF text from drawn shapes, builds routes from the
 * orders under a drawn selection shape, and draws the origin and a truck's GPS track. Every order
 * pin is named "reference | address city state postal", and an order's state lives in its pin's
 * symbol, looked up through _pushpinList, which ShowMapNonZoom must fill first. Zone shapes are
 * named by zone id, so unnamed shapes are treated as selections and deleted after use. Route
 * changes end with Calculate once two waypoints exist.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using MapPoint;
using DataSet = MapPoint.DataSet;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	/// <summary>
	/// Every method works on the control's ActiveMap; many wrap their work in SuspendLayout with a
	/// finally that calls ResumeLayout, and turn failures into a MercuryException carrying a logged
	/// error description.
	/// </summary>
	internal class MapViewHelper : IMapViewHelper
	{
		/// <summary>
		/// Index in the control's Toolbars collection of the zoom toolbar that ShowMapNonZoom makes
		/// visible; the next constant is the drawing toolbar's index.
		/// </summary>
		private const int	ZOOM_TOOLBAR	     = 2;
		private const int	DRAW_TOOLBAR	         = 3;
		/// <summary>
		/// Keywords of MIF lines, compared after ToUpper, so "Data", "Pen (1,1,0)", "Brush ..." and
		/// "Center ..." as GenerateMIF and Polygon write them all match.
		/// </summary>
		private const string MIF_LINE_DATA					= "DATA";
		private const string MIF_LINE_PEN					= "PEN";
		private const string MIF_LINE_BRUSH					= "BRUSH";
		private const string MIF_LINE_CENTER				= "CENTER";
		/// <summary>
		/// Number of copies passed to PrintOut by PrintMap and PrintDirections.
		/// </summary>
		private const int PRINT_NO_COPIES                  =  1;
		private const int HIGH_PRIOTIY						= 1;
		/// <summary>
		/// Altitude passed to GetLocation for each location built from a latitude and longitude.
		/// </summary>
		private const int ALTITUDE								= 100;
		private const double PI						            = 3.14159265358979;
		/// <summary>
		/// Value of DELIVERED_IND meaning delivered; the next constant is the value of VERIFIED_IND
		/// meaning verified, and InsertPushpin marks the address unverified for any other or null
		/// value.
		/// </summary>
		private const int DELIVERED_INDICATOR						= 1;
		private const int VERIFIED_INDICATOR						= 1;
		/// <summary>
		/// Column that CreatePushpins adds to the order table to hold each order's icon number, or
		/// its non-mapped status when the order could not be placed.
		/// </summary>
		private const string MAPPED_STATUS = "MAPPED";

		//Pushpin Types
		private enum PushpinIcons
		{
			/// <summary>
			/// Values run from 0 to 14 in declaration order; ShowMapNonZoom stores each as a short
			/// at the index of its own number, so _pushpinList[(int)Routed] holds 3 and a symbol
			/// read back with IndexOf gives the icon number. Inserting a member shifts the number
			/// of every later one.
			/// </summary>
			Default = 0,
			OnTruck,
			//Default Route
            RoutedHighPriority,
			Routed,
			Delivered,
			//Free Form
			DesignedHighPriority,
			Designed,
			//Multiple
			Multiple,
			//NotDesignedFreeForm
			NotDesignedHighPriority,
			NotDesigned,
			Origin,
            ZoneAddress,
            GPSTrack,
            TurckPosition,
			GPSTrail
		};
		/// <summary>
		/// The map control every method works on; set once by the constructor.
		/// </summary>
		private AxMapPoint.AxMappointControl _axMapPoint;
		/// <summary>
		/// One vertex of a free-form zone as GetRegion reads it from a MIF coordinate line, where
		/// longitude comes first.
		/// </summary>
		private struct DataPoint
		{
			internal double Latitude;
			internal double Longitude;
		}
		/// <summary>
		/// A zone as read from one MIF row: display texts from the row's columns, pen, brush and
		/// center from the lines after the vertices, and the vertices in DataPoints. A ColorCode of
		/// 0 leaves the drawn shape unfilled.
		/// </summary>
		private struct ZoneArea
		{
			internal string Name;
			internal string ZoneDisplayText;
			internal string ZoneDisplayCode;
			internal string ZoneDisplayDeliveryCharge;
			internal string PenData;
			internal string BrushData;
			internal double CenterLatitude;
			internal double CenterLongitude;
			internal ArrayList DataPoints;
			internal int ColorCode;
		}
		/// <summary>
		/// Lines of the MIF text being parsed and the index of the current line; DrawZone sets
		/// both, then GetRegion or DrawAutoShape advance the index from where it stopped, so these
		/// methods must run in that order on the same text.
		/// </summary>
		private string[] _mifTextLines;
		private int _lineIndex;

        /// <summary>
        /// Symbol number for each PushpinIcons member, filled once by ShowMapNonZoom; every symbol
        /// lookup indexes this list, and indexing an ArrayList that is still empty throws.
        /// </summary>
        private ArrayList _pushpinList = new ArrayList();
        /// <summary>
        /// Reference locations and distances that CalcPos computes on its first call and reuses on
        /// every later call, whichever map is passed to it.
        /// </summary>
        private MapPoint.Location _locNorthPole;
        private MapPoint.Location _locSouthPole;
        private MapPoint.Location _locSantaCruz;
        private double _halfEarth;
        private double _quarterEarth;
		/// <summary>
		/// Form whose cursor CreatePushpins turns into the wait cursor and restores afterwards;
		/// while unset, no cursor is touched.
		/// </summary>
		private Form _parent;
        #region Properties
        public ArrayList PushPinList
        {
            get { return _pushpinList; }
        }
        public Form Parent
        {
            set { _parent = value; }
        }
        #endregion

        /// <summary>
        /// Keeps the control only; the map is read through ActiveMap on each call, and symbol
        /// lookups work only after ShowMapNonZoom has run.
        /// </summary>
        internal MapViewHelper(AxMapPoint.AxMappointControl axMapPoint)
        {
            _axMapPoint = axMapPoint;
        }

		/// <summary>
		/// Implmentation to zoom to a location in the active map.
		/// </summary>
		/// <param name="address">
		/// Address of a place to be zoomed to.
		/// </param>
		void IMapViewHelper.Zoom(string address)
		{
			FindResults results;
			Location addrLocation = null;            

			// Find returns the best match for the text or null; when a match is found the place
			// search is repeated with the match's own name, otherwise with the raw address, its
			// newlines turned into spaces and trimmed.
			addrLocation = (Location) _axMapPoint.ActiveMap.Find(address);
			
			if (addrLocation != null) 
			{
				results = _axMapPoint.ActiveMap.FindPlaceResults(addrLocation.Name);
			}
			else 
			{
				results = _axMapPoint.ActiveMap.FindPlaceResults(address.Replace("\n"," ").Trim());
			}

			// Only the first result is used: the loop goes to it and breaks, and when the results
			// are empty the view stays where it is.
			foreach (Location position in results)
			{
				position.GoTo();
				break;
			}
		}

		#region Map display

		/// <summary>
		/// Implementation to show the map without moving its view.
		/// </summary>
		/// <remarks>
		/// Shows the zoom and drawing toolbars and gives every icon of PushpinIcons its symbol
		/// on the map, once per helper.
		/// </remarks>
		/// <exception cref="MercuryException">
		/// Exception generated for problems while loading the map.
		/// </exception>
		void IMapViewHelper.ShowMapNonZoom()
		{
			try
			{
				// Layout stays suspended while the toolbars change and the symbols are registered;
				// the finally resumes it even when a toolbar lookup throws and the error is
				// rethrown as the map-load error.
				_axMapPoint.SuspendLayout();
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Showing the map...");

				// The zoom toolbar moves the view; the drawing toolbar draws the shapes that
				// select orders for a route or outline a zone.
				object toolbarIndex = ZOOM_TOOLBAR;
				_axMapPoint.Toolbars.get_Item(ref toolbarIndex).Visible = true;
				toolbarIndex = DRAW_TOOLBAR;
				_axMapPoint.Toolbars.get_Item(ref toolbarIndex).Visible = true;

				// Each icon takes the map symbol of its own number. The state of an order is read
				// back from the symbol of its pushpin, so no two icons share a symbol.
				if (_pushpinList.Count == 0)
				{
					foreach (PushpinIcons icon in Enum.GetValues(typeof(PushpinIcons)))
					{
						_pushpinList.Add((short)icon);
					}
				}
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorLoadMap);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
			finally
			{
				_axMapPoint.ResumeLayout();
			}
		}

		/// <summary>
		/// Implementation to show the map with every pushpin on it in view.
		/// </summary>
		void IMapViewHelper.ShowMap()
		{
			((IMapViewHelper)this).ShowMapNonZoom();
			((IMapViewHelper)this).ShowAllOrdersOnMap();
		}

		/// <summary>
		/// Implementation to show the map zoomed to a place.
		/// </summary>
		/// <param name="address">
		/// Address, postal code, state or city of the place to be zoomed to.
		/// </param>
		void IMapViewHelper.ShowMap(string address)
		{
			((IMapViewHelper)this).ShowMapNonZoom();
			((IMapViewHelper)this).Zoom(address);
		}

		#endregion

		/// <summary>
		/// Implementation to draw zones on a map.
		/// </summary>
		/// <param name="zoneMIFData">
		/// ZoneMIFDataset holding MIF contents and MID information that needs to be used to
		/// generate the Mapping data that is to drawn on the map.
		/// </param>
		/// <exception cref="MercuryException">
		/// Exception generated for handling errors while drawing map.
		/// </exception>
		void IMapViewHelper.DrawZone(ZoneMIFDataset zoneMIFData)
		{
			try
			{
				_axMapPoint.SuspendLayout();
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Drawing the zones on the map...");
				// One slot per row; rows that are skipped keep a null slot, so the array stays
				// aligned with the row index.
				Location[] zoneLocations = new Location[zoneMIFData.DeliveryZoneMIFLoad.Rows.Count];
				
				for (int iterator=0; iterator<zoneMIFData.DeliveryZoneMIFLoad.Rows.Count; iterator++)
				{
					bool flag = false;
					// A zone is drawn only once: when a shape already carries the row's
					// DELIVERY_ZONE_ID as its name the row is skipped, so calling again with the
					// same rows adds no duplicate shapes.
					foreach (Shape shape in _axMapPoint.ActiveMap.Shapes)
					{
						if (shape.Name == zoneMIFData.DeliveryZoneMIFLoad[iterator].DELIVERY_ZONE_ID.ToString())
						{
							flag = true;
							break;
						}
					}

					// Rows without a MIF file group id are not drawn and leave their slot null.
					if (!flag && !zoneMIFData.DeliveryZoneMIFLoad[iterator].IsMIF_FILE_GROUP_IDNull())
					{
						zoneLocations[iterator] = ((IMapViewHelper)this).DrawZone(zoneMIFData.DeliveryZoneMIFLoad[iterator]);
					}
				}

				if (zoneLocations.Length > 0)
				{
					// Zooming depends on the first slot: when the first row was skipped or gave no
					// location, the view is not moved even if later rows were drawn.
					if (zoneLocations[0] != null)
					{ 
						if (zoneLocations.Length == 1) 
						{
							zoneLocations[0].GoTo();
						}
						else 
						{
							// Union takes only real locations, so the null slots of skipped rows
							// are left out; e.g. three rows with the second skipped zoom to the
							// union of the first and third.
							ArrayList drawnLocations = new ArrayList();
							foreach (Location zoneLocation in zoneLocations)
							{
								if (zoneLocation != null)
								{
									drawnLocations.Add(zoneLocation);
								}
							}
							_axMapPoint.ActiveMap.Union((Location[])drawnLocations.ToArray(typeof(Location))).GoTo();
						}
						// Steps one zoom level out from the view that fits the drawn zones.
						_axMapPoint.ActiveMap.ZoomOut();
					}
				}
			}
			catch (MercuryException me)
			{
				// A MercuryException from drawing a row is reported as a shape-load error and
				// anything else as an unknown error, both logged and rethrown wrapped.
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorShapeLoad);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
			finally
			{
				_axMapPoint.ResumeLayout();
			}
		}

		/// <summary>
		/// Implementation that draw one MIF row.
		/// </summary>
		/// <param name="mifRow">
		/// Row with MIF contents.
		/// </param>
		/// <returns>
		/// MapPoint location object.
		/// </returns>
		Location IMapViewHelper.DrawZone(ZoneMIFDataset.DeliveryZoneMIFLoadRow mifRow)
		{
			// Builds a ZoneArea from the row's columns, then finds the MIF data section and hands
			// the rest of the text to the region or autoshape reader through the shared line
			// cursor.
			ZoneArea zoneDetails = new ZoneArea();
			StringBuilder zoneMIFContents = new StringBuilder();
			zoneMIFContents.Append(mifRow.MIF_CONTENTS);
			zoneDetails.Name = mifRow.DELIVERY_ZONE_ID.ToString();
			zoneDetails.ColorCode = mifRow.DELIVERY_ZONE_COLOR;
			zoneDetails.ZoneDisplayText = mifRow.DELIVERY_ZONE_NAME;
			zoneDetails.ZoneDisplayDeliveryCharge = mifRow.DELIVERY_ZONE_CHARGE;
			// A null zone code becomes empty, which RenderPolygonShape uses to leave the code out
			// of the zone label.
			zoneDetails.ZoneDisplayCode = mifRow.IsDELIVERY_ZONE_CODENull() ? string.Empty : mifRow.DELIVERY_ZONE_CODE;

			string mifLines = zoneMIFContents.ToString();
			// Carriage returns are removed before splitting on newlines, so text with CRLF or LF
			// line endings gives the same lines.
			mifLines = mifLines.Replace("\r","");
			_mifTextLines = mifLines.Split('\n');
			if (_mifTextLines.Length >= 0)
			{
				bool dataFlag = true;
				_lineIndex = 0;
				// Scans for the line that is exactly DATA after ToUpper; a line with spaces around
				// the word does not match. When the end is reached without a match, dataFlag turns
				// false and the method returns null.
				while (_mifTextLines[_lineIndex].ToUpper() != MIF_LINE_DATA)
				{
					_lineIndex++;
					if (_lineIndex == _mifTextLines.Length)
					{
						dataFlag = false;
						break;
					}
				}
				if (dataFlag)
				{
					// Two steps past DATA: GenerateMIF writes "Data" followed by a line holding
					// one space, so the cursor lands on the shape line, e.g. "Region 1" or "Rect
					// ...".
					_lineIndex++;
					_lineIndex++;
					string textLine = _mifTextLines[_lineIndex];
					// Split with no arguments splits on whitespace, so the first word is the
					// keyword; REGION leads to GetRegion, and any other keyword to DrawAutoShape,
					// which reads this same line again.
					string[] obj = textLine.Trim().Split();
					if (obj[0].ToUpper() == "REGION")
					{
						Common.Log.Write(LogLevel.Debug, "MapViewHelper: Calling the GetRegion method to draw a fee hand shape...");
						// GetRegion reads the vertex count, the vertices and the pen, brush and
						// center lines, filling zoneDetails through ref and leaving the cursor on
						// the center line.
						GetRegion(ref zoneDetails);
						_lineIndex++;
						Common.Log.Write(LogLevel.Debug, "MapViewHelper: Drawing the free hand zone on the map...");
						return RenderPolygonShape(ref zoneDetails);
					}
					else
					{
						return DrawAutoShape(zoneDetails);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Implementation for clearing any zones on the map.
		/// </summary>
		/// <exception cref="MercuryException">
		/// Exception generated for handling errors while operating on drawing the map.
		/// </exception>
		void IMapViewHelper.ClearZones()
		{
			try
			{
				_axMapPoint.SuspendLayout();
				// Deletes every shape on the map, zones and selection shapes alike; a failure is
				// only logged at debug level, so callers get no exception from the deletions.
				foreach (Shape shape in _axMapPoint.ActiveMap.Shapes)
				{
					shape.Delete();
				}
			}
			catch (Exception e)
			{
				Common.Log.Write(LogLevel.Debug, e);
			}
			finally
			{
				_axMapPoint.ResumeLayout();
			}
		}

		/// <summary>
		/// Implementation to optimize a route on the map.
		/// </summary>
		/// <param name="option">
		/// Option for optimization.
		/// </param>
		void IMapViewHelper.OptimizeRoute(int option)
		{
			// Sets one segment preference on every waypoint, then lets MapPoint reorder the
			// waypoints and recalculates; with a single waypoint the preference is set but nothing
			// is reordered or calculated.
			if (_axMapPoint.ActiveMap != null) 
			{
				Route route = _axMapPoint.ActiveMap.ActiveRoute;
				GeoSegmentPreferences optimizationOption = 0;
				// Set optimization option
				if (route.Waypoints.Count != 0) 
				{
					// Distance maps to 0, the enum's default value, and Time to
					// geoSegmentShortest; any other option also leaves 0.
					if (option == (int)OptimizationType.Distance) 
					{
						optimizationOption = 0;// Fastest(Shortest) Route
					} 
					else if (option == (int)OptimizationType.Time) 
					{
						optimizationOption = GeoSegmentPreferences.geoSegmentShortest;
					}
					foreach (Waypoint waypoint in route.Waypoints)
					{
						waypoint.SegmentPreferences = optimizationOption;
					}
					
					if (route.Waypoints.Count > 1) 
					{
						Common.Log.Write(LogLevel.Debug, "Optimization Start Time: " + DateTime.Now.ToString());
						// Optimize reorders the waypoints and Calculate then builds the driving
						// route in the new order; the two log lines around it time the reordering.
						route.Waypoints.Optimize();
						Common.Log.Write(LogLevel.Debug, "Optimization End Time: " + DateTime.Now.ToString());
						route.Calculate();
					}
				}
			}
		}
		/// <summary>
		/// Works like OptimizeRoute without the Optimize call: the waypoints keep their order and
		/// only their segment preference changes before the route is recalculated. Option 1 gives 0
		/// and option 2 gives geoSegmentShortest, and the two log lines are written back to back.
		/// </summary>
		void IMapViewHelper.OptimizePointToPoint(int option)
		{
			if (_axMapPoint.ActiveMap != null) 
			{
				Route route = _axMapPoint.ActiveMap.ActiveRoute;
				GeoSegmentPreferences optimizationOption = 0;
				// Set optimization option
				if (route.Waypoints.Count != 0) 
				{
					if (option == 1) 
					{
						optimizationOption = 0;// Fastest(Shortest) Route
					} 
					else if (option == 2) 
					{
						optimizationOption = GeoSegmentPreferences.geoSegmentShortest;
					}
					foreach (Waypoint waypoint in route.Waypoints)
					{
						waypoint.SegmentPreferences = optimizationOption;
					}
					
					if (route.Waypoints.Count > 1) 
					{
						Common.Log.Write(LogLevel.Debug, "Optimization Start Time: " + DateTime.Now.ToString());
						Common.Log.Write(LogLevel.Debug, "Optimization End Time: " + DateTime.Now.ToString());
						route.Calculate();
					}
				}
			}
		}


		/// <summary>
		/// Implementation for refreshing pushins based on new changes.
		/// </summary>
		/// <param name="orderRow">
		/// Order row with order information.
		/// </param>
		void IMapViewHelper.RefreshPushpins(OrderDataset.DeliveryOrderLoadRow orderRow)
		{
			string addr;
			Pushpin pushpin;
			try
			{
				// Builds the name every order pin carries, "REFERENCE | ADDRESS CITY STATE
				// POSTAL", with newlines in the address turned into spaces so it equals the name
				// InsertPushpin gave the pin.
				addr = (orderRow.USER_REFERENCE.ToString() + " | " 
							 + orderRow.ADDRESS.ToString().Replace("\n" , " ") + " "
							 + orderRow.CITY_NAME.ToString() + " "
							 + orderRow.STATE_NAME.ToString() + " "
							+ orderRow.POSTAL_CODE);

				// FindPushpin matches on that name; when no pin carries it nothing is deleted, so
				// refreshing an order that was never placed does nothing.
				pushpin = _axMapPoint.ActiveMap.FindPushpin(addr);
				if (pushpin != null) 
				{
					pushpin.Delete();
				}
			}
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorPrintManifest);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.RouteHelperErrorPrintManifest);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
		}

		#region Pushpins

		/// <summary>
		/// Implementation to place a pushpin for every order on the map.
		/// </summary>
		/// <remarks>
		/// An order is placed at its latitude and longitude, or else at its address found on the
		/// map. Each order row gets a MAPPED column: the icon its pushpin was given, or for an
		/// order that could not be placed the non-mapped status the order tree shows (11, or 12
		/// for a priority order).
		/// </remarks>
		/// <param name="orderData">
		/// Orders to be placed on the map.
		/// </param>
		/// <returns>
		/// Order numbers, separated by spaces, of the orders that could not be placed.
		/// </returns>
		/// <exception cref="MercuryException">
		/// Exception generated for problems while placing the pushpins.
		/// </exception>
		StringBuilder IMapViewHelper.CreatePushpins(OrderDataset orderData)
		{
			// Collects the references of orders that could not be placed, separated by single
			// spaces with none in front, e.g. "A100 A205".
			StringBuilder nonMappedOrders = new StringBuilder();
			OrderDataset.DeliveryOrderLoadRow order;
			Location addrLocation;
			Pushpin pushpin;
			string addr;
			Cursor parentCursor = null;
			try
			{
				_axMapPoint.SuspendLayout();
				// The form showing the map waits while its orders are placed, and gets its own
				// cursor back afterwards.
				if (_parent != null)
				{
					parentCursor = _parent.Cursor;
					_parent.Cursor = Cursors.WaitCursor;
				}
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Creating the pushpins of the orders...");

				// The column is added only when missing, so the same orders can be placed again
				// after a refresh.
				if (!orderData.DeliveryOrderLoad.Columns.Contains(MAPPED_STATUS))
				{
					orderData.DeliveryOrderLoad.Columns.Add(MAPPED_STATUS);
				}

				for (int iterator=0; iterator < orderData.DeliveryOrderLoad.Rows.Count; iterator++)
				{
					order = orderData.DeliveryOrderLoad[iterator];
					addr = (order.USER_REFERENCE.ToString() + " | " 
						+ order.ADDRESS.ToString().Replace("\n" , " ") + " "
						+ order.CITY_NAME.ToString() + " "
						+ order.STATE_NAME.ToString() + " "
						+ order.POSTAL_CODE);

					// A pushpin placed before for the order is replaced, so the new one shows the
					// order's current state.
					((IMapViewHelper)this).RefreshPushpins(order);

					addrLocation = null;
					// Coordinates are tried first; GetCoordinateLocation returns null for missing
					// or non-numeric text, and only then is the address searched, with a comma
					// between city and state.
					if (!order.IsLATITUDENull() && !order.IsLONGITUDENull())
					{
						addrLocation = GetCoordinateLocation(order.LATITUDE, order.LONGITUDE);
					}
					if (addrLocation == null)
					{
						addrLocation = (Location) _axMapPoint.ActiveMap.Find(order.ADDRESS.Replace("\n" , " ") + " "
							+ order.CITY_NAME + "," + order.STATE_NAME + " " + order.POSTAL_CODE);
					}

					if (addrLocation != null)
					{
						// InsertPushpin names the pin with addr and picks its symbol from the
						// order's state; the pin is then found by that name so its symbol can be
						// read back.
						InsertPushpin(addrLocation, order, (int)PushpinIcons.Default);
						pushpin = _axMapPoint.ActiveMap.FindPushpin(addr);
						// IndexOf finds the boxed short equal to the symbol, which sits at the
						// index of the same number, so a Routed pin with symbol 3 stores 3.
						order[MAPPED_STATUS] = _pushpinList.IndexOf(pushpin.Symbol);
					}
					else
					{
						// GetNonMappedStatus gives 11 for an order without priority and 12 for one
						// with priority, and the order's reference joins the returned list.
						order[MAPPED_STATUS] = GetNonMappedStatus(order);
						if (nonMappedOrders.Length > 0)
						{
							nonMappedOrders.Append(" ");
						}
						nonMappedOrders.Append(order.USER_REFERENCE);
					}
				}
				return nonMappedOrders;
			}
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorAddOrderPushpin);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
			finally
			{
				if (_parent != null)
				{
					_parent.Cursor = parentCursor;
				}
				_axMapPoint.ResumeLayout();
			}
		}

		#endregion

		/// <summary>
		/// Implmentation for drawing multipline routes on the map.
		/// </summary>
		/// <param name="routeTabHelper">
		/// Route tab object to add orders to each tab on the route.
		/// </param>
		void IMapViewHelper.DrawRoute(RouteHelper routeTabHelper)
		{
			Recordset rs;
			Shape convexShape = null;
			Route route = _axMapPoint.ActiveMap.ActiveRoute;
			// Numbers of new stops continue after the waypoints already on the route; origMark is
			// 1 when an origin waypoint exists and is subtracted so that stop numbers count orders
			// only.
			int stopNumber = route.Waypoints.Count;
            int newStopNumber;
			int origMark = (((IMapViewHelper)this).IsOriginPresent()) == true ? 1: 0;
			route.DriverProfile.DrivingCost = 0;			

			try
			{
				_axMapPoint.SuspendLayout();
				// Goes thru shapes drawn on the map to get into rs(list of all pushpins under the shape)
				try
				{
					// Picks the selection shape: only the last shape in the collection is
					// selected, and only when it has no name, since zone shapes drawn here carry
					// their zone id as name. When that shape is named, Selection keeps whatever
					// was selected before.
					int iteratorCount = 1;
					int shapesCount = _axMapPoint.ActiveMap.Shapes.Count;
					foreach (Shape shape in _axMapPoint.ActiveMap.Shapes)
					{
						if ((iteratorCount == shapesCount) && (shape.Name == String.Empty))
						{
							shape.Select();
							break;
						}
						iteratorCount++;
					}

					// The cast throws when the selection is not a shape, which is reported as a
					// shape-selection error.
					convexShape = (Shape) _axMapPoint.ActiveMap.Selection;
				}   
				catch (Exception e) 
				{
					string msgErrorShapeSelection = Common.GetErrorDescription(ClientComponentError.MapErrorShapeSelection);
					Common.Log.Write(LogLevel.Error, msgErrorShapeSelection, e);
					throw new MercuryException(msgErrorShapeSelection, e);
				}

				// Read the datasets that we selected from
				try
				{
					// IsAddedToRoute throws before any tab is added when an order under the shape
					// already has a routed icon or a dataset has no records under it; AddTab then
					// returns the number that addresses the new tab below.
					IsAddedToRoute();
					newStopNumber = routeTabHelper.AddTab();
				}
				catch (MercuryException me)
				{
					throw me;
				}

				foreach (DataSet data in _axMapPoint.ActiveMap.DataSets)
				{
					try 
					{
						rs = data.QueryShape(convexShape);
					}
					catch (Exception e) 
					{
						string msg = Common.GetErrorDescription(ClientComponentError.MapErrorShapeNotFound);
						Common.Log.Write(LogLevel.Error, msg, e);
						//Error - Unable to select the order present in the shape
						throw new MercuryException(msg, e);
					}

					// An empty result for any dataset deletes the selection shape and stops the
					// whole operation with the no-orders error.
					if (rs.EOF)	// No orders are there in the selected shape
					{
						if (convexShape != null) 
						{
							convexShape.Delete();
						}
						string msg = Common.GetErrorDescription(ClientComponentError.MapErrorNoOrdersUnderShape);
						Common.Log.Write(LogLevel.Error, msg);
						throw new MercuryException(msg);	//Error - Select the orders again
					}
					else
					{
						try
						{
							while (!rs.EOF)
							{
								// The origin pin is skipped so it never becomes a stop.
								if (rs.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Origin]))
								{
									// Worked example: three waypoints with an origin give
									// stopNumber 3 and origMark 1; the first order makes
									// stopNumber 4 and stop 3, unless the route stop table already
									// holds 3 rows, in which case stopNumber becomes 5 and the
									// order is stop 4.
									stopNumber++;
									if ((stopNumber - origMark) == routeTabHelper.RouteStops.DeliveryRouteStopLoad.Rows.Count)
									{
										stopNumber++;
									}
									routeTabHelper.AddOrder(newStopNumber, rs.Pushpin.Name, (stopNumber - origMark));
									RouteStopDataset routeStopDataset = routeTabHelper.GetRouteStopDetails(newStopNumber);
									// Finds the stop row whose rebuilt name equals the pin's name
									// and gives the pin a routed icon, the high-priority one when
									// PRIORITY is set; this key uses STATE_PROV_NAME, so it
									// matches only when that equals the order's STATE_NAME.
									foreach (RouteStopDataset.DeliveryRouteStopLoadRow row in routeStopDataset.DeliveryRouteStopLoad.Rows)
									{
										string addr = (row.USER_REFERENCE.ToString() + " | " 
											+ row.ADDRESS.ToString().Replace("\n" , " ") + " "
											+ row.CITY_NAME.ToString() + " "
											+ row.STATE_PROV_NAME.ToString() + " "
											+ row.POSTAL_CODE);
										if (addr == rs.Pushpin.Name)
										{
											if (!(row.IsPRIORITYNull()))
											{
												rs.Pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]);
											}
											else
											{
												rs.Pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]);
											}
											break;
										}
									}
									// The waypoint takes the pin's name, which is how
									// FindWaypoint, RouteStopOperation and GetActiveStops identify
									// the stop later.
									route.Waypoints.Add(rs.Location, rs.Pushpin.Name);
								}
								rs.MoveNext();
							}
						}
						catch (MercuryException me)
						{
							// Failures while adding stops are wrapped as a draw-route error, or as
							// an unknown error for exceptions other than MercuryException.
							string msg = Common.GetErrorDescription(ClientComponentError.MapErrorDrawRoute);
							Common.Log.Write(LogLevel.Error, msg, me);
							throw new MercuryException(msg, me);
						}
						catch (Exception e)
						{
							string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
							Common.Log.Write(LogLevel.Error, msg, e);

							throw new MercuryException(msg, e);
						}
					}
				}

				// The selection shape is removed before the tab's list is filled and the route
				// recalculated.
				if (convexShape != null) 
				{
					convexShape.Delete();
				}
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Calling PopulateList(TabID) RouteHelper method.");
				routeTabHelper.PopulateList(newStopNumber);
				if (route.Waypoints.Count > 1) 
				{
					route.Calculate();
				}
			}
			finally 
			{
				// Runs even after an error: every unnamed shape is deleted, so no selection shape
				// remains on the map while the named zone shapes stay.
				foreach (Shape shape in _axMapPoint.ActiveMap.Shapes)
				{
					if (shape.Name.Equals(String.Empty))
					{
						shape.Delete();
					}
				}
				_axMapPoint.ResumeLayout();
			}
		}

        /// <summary>
        /// Adds the orders under the unnamed shapes to a new tab like DrawRoute, but without the
        /// IsAddedToRoute check: pins with either routed icon and the origin are skipped instead of
        /// failing, every shape is walked, and each new waypoint gets the segment preference chosen
        /// from optimizationType.
        /// </summary>
        void IMapViewHelper.DrawRouteNonRoutedNonOrigin(RouteHelper routeTabHelper, int optimizationType)
        {
            Recordset rs;
            Shape convexShape = null;
            Route route = _axMapPoint.ActiveMap.ActiveRoute;
            int newStopNumber;
            int stopNumber = route.Waypoints.Count;
            int origMark = (((IMapViewHelper)this).IsOriginPresent()) == true ? 1 : 0;
            GeoSegmentPreferences optimizationOption = 0;

            route.DriverProfile.DrivingCost = 0;			

            // Goes thru shapes drawn on the map to get into rs(list of all pushpins under the shape)
            try
            {
                _axMapPoint.SuspendLayout();
                if (optimizationType == (int)OptimizationType.Distance) 
                {
                    optimizationOption = 0;// Fastest(Shortest) Route
                } 
                else if (optimizationType == (int)OptimizationType.Time) 
                {
                    optimizationOption = GeoSegmentPreferences.geoSegmentShortest;
                }
                try
                {
                    int shapesCount = _axMapPoint.ActiveMap.Shapes.Count;
                    newStopNumber = routeTabHelper.AddTab();

                    // Numbering starts no lower than the count of stop rows the new tab already
                    // holds; e.g. 2 waypoints but 4 rows make the first new order number 5 before
                    // origMark is subtracted.
                    if (stopNumber < routeTabHelper.GetRouteStopDetails(newStopNumber).DeliveryRouteStopLoad.Rows.Count)
                    {
                        stopNumber = routeTabHelper.GetRouteStopDetails(newStopNumber).DeliveryRouteStopLoad.Rows.Count;
                    }

                    foreach (Shape shape in _axMapPoint.ActiveMap.Shapes)
                    {
                        // Only unnamed shapes are selected, but Selection is read after every
                        // shape, named ones included, and each dataset is queried under it.
                        if (shape.Name.Equals(String.Empty))
                        {
                            shape.Select();
                        }
                        convexShape = (Shape) _axMapPoint.ActiveMap.Selection;

                        foreach (DataSet data in _axMapPoint.ActiveMap.DataSets)
                        {
                            rs = data.QueryShape(convexShape);
                            while (!rs.EOF)
                            {
                                if ((rs.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]))
                                    && (rs.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]))
                                    && (rs.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Origin])))
                                {
                                    stopNumber++;
                                    // The same skip of one number as in DrawRoute, counted here
                                    // against the new tab's stop rows.
                                    if ((stopNumber - origMark) == routeTabHelper.GetRouteStopDetails(newStopNumber).DeliveryRouteStopLoad.Rows.Count)
                                    {
                                        stopNumber++;
                                    }
                                    routeTabHelper.AddOrder(newStopNumber, rs.Pushpin.Name, (stopNumber - origMark));
                                    RouteStopDataset routeStopDataset = routeTabHelper.GetRouteStopDetails(newStopNumber);
                                    foreach (RouteStopDataset.DeliveryRouteStopLoadRow row in routeStopDataset.DeliveryRouteStopLoad.Rows)
                                    {
                                        string addr = (row.USER_REFERENCE.ToString() + " | " 
                                            + row.ADDRESS.ToString().Replace("\n" , " ") + " "
                                            + row.CITY_NAME.ToString() + " "
                                            + row.STATE_PROV_NAME.ToString() + " "
                                            + row.POSTAL_CODE);
                                        if (addr == rs.Pushpin.Name)
                                        {
                                            if (!(row.IsPRIORITYNull()))
                                            {
                                                rs.Pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]);
                                            }
                                            else
                                            {
                                                rs.Pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]);
                                            }
                                            break;
                                        }
                                    }
                                    
                                    // Each added waypoint carries the chosen preference, so its
                                    // segment follows the requested optimization when the route is
                                    // calculated.
                                    Waypoint newwayPoint = route.Waypoints.Add(rs.Location, rs.Pushpin.Name);
                                    newwayPoint.SegmentPreferences = optimizationOption;
                                }
                                rs.MoveNext();
                            }
                        }
                    } 
                }
                catch (Exception e) 
                {
                    // Any error while walking the shapes is logged as a shape-selection error; the
                    // outer catch then wraps that MercuryException again as a draw-route error.
                    string msgErrorShapeSelection = Common.GetErrorDescription(ClientComponentError.MapErrorShapeSelection);
                    Common.Log.Write(LogLevel.Error, msgErrorShapeSelection, e);
                    throw new MercuryException(msgErrorShapeSelection, e);
                }

                Common.Log.Write(LogLevel.Debug, "MapViewHelper: Calling PopulateList(TabID) RouteHelper method.");
                routeTabHelper.PopulateList(newStopNumber);
                if (route.Waypoints.Count > 1) 
                {
                    route.Calculate();
                }
            }
            catch (MercuryException me)
            {
                string msg = Common.GetErrorDescription(ClientComponentError.MapErrorDrawRoute);
                Common.Log.Write(LogLevel.Error, msg, me);
                throw new MercuryException(msg, me);
            }
            catch (Exception e)
            {
                string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
                Common.Log.Write(LogLevel.Error, msg, e);

                throw new MercuryException(msg, e);
            }
            finally 
            {
                // As in DrawRoute, every unnamed shape is deleted even after an error.
                foreach (Shape shape in _axMapPoint.ActiveMap.Shapes)
                {
                    if (shape.Name.Equals(String.Empty))
                    {
                        shape.Delete();
                    }
                }
                _axMapPoint.ResumeLayout();
            }
        }


        /// <summary>
        /// Adds to the active route, in STOP_NUMBER order, each stop row that has no waypoint of
        /// its name yet and whose pushpin is on the map, moving each new waypoint up into place;
        /// existing waypoints and rows without a pin are left as they are.
        /// </summary>
        void IMapViewHelper.AddNewStop(RouteStopDataset orders, int numberOfRowsAdded, int optimizationType)
        {
            GeoSegmentPreferences optimizationOption = 0;
            Pushpin pushpinAddr ;
            Waypoint newwayPoint;
            _axMapPoint.SuspendLayout();
            Route route = _axMapPoint.ActiveMap.ActiveRoute;
            DataView dv = orders.DeliveryRouteStopLoad.DefaultView;
            // Sorting the default view orders the rows by stop number, so iterator is each row's
            // rank; the sort stays set on the table's DefaultView after the call.
            dv.Sort = orders.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;

            for(int iterator=0; iterator < dv.Count; iterator++)
            {
                RouteStopDataset.DeliveryRouteStopLoadRow addrData = (RouteStopDataset.DeliveryRouteStopLoadRow)(dv[iterator].Row);
                string addr = (addrData.USER_REFERENCE.ToString() + " | " 
                    + addrData.ADDRESS.ToString().Replace("\n" , " ") + " "
                    + addrData.CITY_NAME.ToString() + " "
                    + addrData.STATE_PROV_NAME.ToString() + " "
                    + addrData.POSTAL_CODE);
                // FindWaypoint matches the stop's pin name, so stops already on the route are not
                // added twice.
                if (FindWaypoint(route, addr) == null)
                {
                    pushpinAddr = _axMapPoint.ActiveMap.FindPushpin(addr);

                    if (pushpinAddr != null)
                    {
                        // On-truck and delivered pins keep their icons; other pins get a routed
                        // icon, the high-priority one when PRIORITY is set.
                        if ((pushpinAddr.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.OnTruck]))
                            && (pushpinAddr.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Delivered])))
                        {
                            if (!(addrData.IsPRIORITYNull()))
                            {
                                pushpinAddr.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]);
                            }
                            else
                            {
                                pushpinAddr.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]);
                            }
                        }
                        if (optimizationType == (int)OptimizationType.Distance) 
                        {
                            optimizationOption = 0;// Fastest(Shortest) Route
                        } 
                        else if (optimizationType == (int)OptimizationType.Time) 
                        {
                            optimizationOption = GeoSegmentPreferences.geoSegmentShortest;
                        }

                        // Add puts the waypoint last; it is then moved up Count - iterator - 2
                        // times and lands at list position iterator + 2. E.g. with 5 waypoints the
                        // row of rank 1 makes 6, moves up 3 times and ends at position 3.
                        newwayPoint = route.Waypoints.Add(pushpinAddr.Location, addr);
                        if ((iterator + 1) < (route.Waypoints.Count - 1))
                        {
                            int reorderArrayLength  = (route.Waypoints.Count - 1) - iterator - 1;
                            for (int counter = 0; counter < reorderArrayLength; counter++)
                            {
                                newwayPoint.Reorder(GeoOrderCmd.geoMoveUp);
                            }
                        }
                        newwayPoint.SegmentPreferences = optimizationOption;
                    }
                }
            }
            // The route is recalculated once after all additions, and only when at least two
            // waypoints exist.
            if (route.Waypoints.Count > 1)
            {
                route.Calculate();
            }  
            _axMapPoint.ResumeLayout();
        }

        /// <summary>
        /// Returns the first waypoint whose name equals uniqueID exactly, case included, or null
        /// when none does.
        /// </summary>
        private Waypoint FindWaypoint(Route route, string uniqueID)
        {
            foreach (Waypoint point  in route.Waypoints)
            {
                if (point.Name == uniqueID)
                {
                    return point;
                }
            }
            return null;
        }


		/// <summary>
		/// Implementation to draw a route using the OrderDataset as source.
		/// </summary>
		/// <param name="orders">
		/// Dataset used as source to draw a route.
		/// </param>
		void IMapViewHelper.DrawRoute(RouteStopDataset orders)
		{
			try 
			{
				_axMapPoint.SuspendLayout();
				if (_axMapPoint.ActiveMap != null) 
				{
					int stopCounter = 0;
					Route route = _axMapPoint.ActiveMap.ActiveRoute;
					// Clear removes every waypoint, so the route afterwards holds only the stops
					// found below.
					route.Clear();	
					route.DriverProfile.DrivingCost = 0;			
	             
					Common.Log.Write(LogLevel.Debug, "MapViewHelper: Drawing route using RouteStop dataset.");
					DataView dv = orders.DeliveryRouteStopLoad.DefaultView;
					dv.Sort = orders.DeliveryRouteStopLoad.STOP_NUMBERColumn.ColumnName;

					for(int iterator=0; iterator < dv.Count; iterator++)
					{
						RouteStopDataset.DeliveryRouteStopLoadRow addrData = (RouteStopDataset.DeliveryRouteStopLoadRow)(dv[iterator].Row);
						string addr = (addrData.USER_REFERENCE.ToString() + " | " 
							+ addrData.ADDRESS.ToString().Replace("\n" , " ") + " "
							+ addrData.CITY_NAME.ToString() + " "
							+ addrData.STATE_PROV_NAME.ToString() + " "
							+ addrData.POSTAL_CODE);
						
						// Rows whose pushpin is missing are skipped and do not advance
						// stopCounter, so the remaining stops get consecutive positions.
						Pushpin pushpinAddr = _axMapPoint.ActiveMap.FindPushpin(addr);
						if (pushpinAddr != null)
						{
							if ((pushpinAddr.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.OnTruck]))
								&& (pushpinAddr.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Delivered])))
							{
								if (!(addrData.IsPRIORITYNull()))
								{
									pushpinAddr.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]);
								}
								else
								{
									pushpinAddr.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]);
								}
							}
							
							Waypoint newwayPoint = route.Waypoints.Add(pushpinAddr.Location, addr);
							// Both branches give stopCounter + 1, since the second runs only when
							// STOP_NUMBER equals it; stop numbers 1, 2 and 4 therefore become
							// positions 1, 2 and 3.
							if((stopCounter + 1) != addrData.STOP_NUMBER)
							{
								newwayPoint.ListPosition = stopCounter + 1;
							}
							else
							{
								newwayPoint.ListPosition = addrData.STOP_NUMBER;
							}
							stopCounter++;
						}
					}

					if (route.Waypoints.Count != 0 && route.Waypoints.Count > 1) 
					{
						route.Calculate();
					}
				}
			}
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorDrawRoute);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
			finally 
			{
				_axMapPoint.ResumeLayout();
			}
		}

		/// <summary>
		/// Implementation to draw a route from its stops, starting at its origin.
		/// </summary>
		/// <param name="orders">
		/// Stops of the route.
		/// </param>
		/// <param name="origin">
		/// Address the route starts from.
		/// </param>
		void IMapViewHelper.HandleDrawRoute(RouteStopDataset orders, Address origin)
		{
			Common.Log.Write(LogLevel.Debug, "MapViewHelper: Drawing the route with its origin.");
			// DrawRoute rebuilds the route without the origin, so the origin is put back in front
			// of the stops. The caller sets the route's own optimization afterwards, so the origin
			// takes the default segment preference here (Distance gives 0).
			((IMapViewHelper)this).DrawRoute(orders);
			((IMapViewHelper)this).DrawOrigin(origin, (int)OptimizationType.Distance);
		}

		/// <summary>
		/// Implmentation to check for Orgin on the route.
		/// </summary>
		/// <returns>
		/// True indicates Origin is on the route.
		/// </returns>
		bool IMapViewHelper.IsOriginPresent()
		{
			// Case-insensitive match on the name ORIGIN that DrawOrigin gives its waypoint;
			// AdjustToInvalidOrigin and GetActiveStops compare with "Origin" case-sensitively
			// instead.
			foreach (Waypoint waypoint in _axMapPoint.ActiveMap.ActiveRoute.Waypoints)
			{
				if (waypoint.Name.ToUpper() == "ORIGIN")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Rebuilds the route in the order of sortedOrders behind the origin: each entry's text is
		/// split on commas, the first part names the pushpin and a second part of "1" marks it high
		/// priority, e.g. "NAME,1". Entries whose pin is missing are skipped.
		/// </summary>
		void IMapViewHelper.DrawPrioritySortedRoute(ArrayList sortedOrders)
		{
			Route route = _axMapPoint.ActiveMap.ActiveRoute;
			_axMapPoint.SuspendLayout();
			// Delete the existing waypoints except origin
			foreach (Waypoint waypoint in route.Waypoints)
			{
				// Every waypoint other than the origin is deleted, so the origin stays first and
				// the sorted stops follow it.
				if (waypoint.Name.ToUpper() != "ORIGIN")
				{
					waypoint.Delete();
				}
			}

			for (int counter=0; counter<sortedOrders.Count; counter++)
			{
				string[] orderReferences = sortedOrders[counter].ToString().Split(',');
				Pushpin pushpinAddr = _axMapPoint.ActiveMap.FindPushpin(orderReferences[0]);
				if (pushpinAddr != null)
				{
					if (orderReferences[1] == "1")
					{
						pushpinAddr.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]);
					}
					else
					{
						pushpinAddr.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]);
					}
					// Waypoints are appended in list order, so the route follows the order of
					// sortedOrders.
					route.Waypoints.Add(pushpinAddr.Location, pushpinAddr.Name);
				}
			}
			if (route.Waypoints.Count > 1) 
			{
				route.Calculate();
			}
			_axMapPoint.ResumeLayout();
		}
		/// <summary>
		/// Implementation to draw a route using the selected orders.
		/// </summary>
		/// <param name="selectedOrders">
		/// Orders used as source to draw a route.
		/// </param>
		void IMapViewHelper.DrawRoute(RouteHelper routeTabHelper, ArrayList selectedOrders, int optimizationType)
		{
			// Each selected entry is a pushpin name; every entry is added to a new tab with a stop
			// number, but only entries whose pin is on the map become waypoints.
			Route route = _axMapPoint.ActiveMap.ActiveRoute;
			
			int stopNumber = route.Waypoints.Count;
			route.DriverProfile.DrivingCost = 0;	
			GeoSegmentPreferences optimizationOption = 0;
			int origMark = (((IMapViewHelper)this).IsOriginPresent()) == true ? 1: 0;
            int tabPosition;

            try
            {
                // The tab is added before layout is suspended, and a failure here is rethrown as
                // it came.
                tabPosition = routeTabHelper.AddTab();
                // Numbering starts no lower than the stop rows the new tab already holds.
                if (stopNumber < routeTabHelper.GetRouteStopDetails(tabPosition).DeliveryRouteStopLoad.Rows.Count)
                {
                    stopNumber = routeTabHelper.GetRouteStopDetails(tabPosition).DeliveryRouteStopLoad.Rows.Count;
                }
            }
            catch (MercuryException me)
            {
                throw me;
            }
            // Handle Optimization Here: add to waypoint
			try
			{
                _axMapPoint.SuspendLayout();
				if (optimizationType == (int)OptimizationType.Distance) 
				{
					optimizationOption = 0;// Fastest(Shortest) Route
				} 
				else if (optimizationType == (int)OptimizationType.Time) 
				{
					optimizationOption = GeoSegmentPreferences.geoSegmentShortest;
				}
				for(int iterator=0; iterator < selectedOrders.Count; iterator++)
				{
					stopNumber++;
					// Stop numbers advance even for entries without a pin, so those still take a
					// number; when stopNumber - origMark equals the tab's stop row count, one
					// number is skipped.
					if ((stopNumber - origMark) == routeTabHelper.GetRouteStopDetails(tabPosition).DeliveryRouteStopLoad.Rows.Count)
					{
						stopNumber++;
					}
					Pushpin pushpinAddr = _axMapPoint.ActiveMap.FindPushpin(selectedOrders[iterator].ToString());
					if (pushpinAddr != null)
					{
						routeTabHelper.AddOrder(tabPosition, pushpinAddr.Name, (stopNumber - origMark));
						// Quotes in the entry are doubled for the DataTable filter, so A'1 becomes
						// 'A''1'; the first matching row's priority picks the routed icon, and
						// with no match the pin keeps its icon.
						DataRow[] rows = routeTabHelper.RouteStops.DeliveryRouteStopLoad.Select("USER_REFERENCE = '" 
							+ selectedOrders[iterator].ToString().Replace("'", "''") + "'");
						if (rows.Length > 0)
						{
							if (!(((RouteStopDataset.DeliveryRouteStopLoadRow)rows[0]).IsPRIORITYNull()))
							{
								pushpinAddr.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]);
							}
							else
							{
								pushpinAddr.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]);
							}
						}
						Waypoint newwayPoint = route.Waypoints.Add(pushpinAddr.Location, pushpinAddr.Name);
						newwayPoint.SegmentPreferences = optimizationOption;
					}
					else
					{
						// Without a pin the order is still added to the tab under its trimmed
						// text, but no waypoint is made.
						routeTabHelper.AddOrder(tabPosition, selectedOrders[iterator].ToString().Trim(), (stopNumber - origMark));
					} 

				}
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Calling PopulateList(TabID) RouteHelper method.");
				routeTabHelper.PopulateList(tabPosition);

				if (route.Waypoints.Count != 0 && route.Waypoints.Count > 1) 
				{
					route.Calculate();
				}
			} 
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorDrawRoute);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
			finally 
			{
				_axMapPoint.ResumeLayout();
			}
		}


		/// <summary>
		/// Implementation to delete a route on the map and update icon pushpins.
		/// </summary>
		/// <param name="orderData">
		/// Order information that is placed on the route.
		/// </param>
		void IMapViewHelper.DeleteRoute(OrderDataset.DeliveryOrderLoadRow[] orderData)
		{
			// Delete the route pushpins and turn it to normal pushpins
			try
			{
				_axMapPoint.SuspendLayout();
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Deleting the active route on the map.");
				Route route = _axMapPoint.ActiveMap.ActiveRoute;
				// Clear empties the route, origin included; each row's pin then gets the icon
				// ChangeIcon derives from that row's state, so each pin shows what its row
				// records.
				route.Clear();
				foreach (OrderDataset.DeliveryOrderLoadRow row in orderData)
				{
					((IMapViewHelper)this).ChangeIcon(row);
				}
			} 
			finally 
			{
				_axMapPoint.ResumeLayout();
			}
		}

		/// <summary>
		/// Implementation to show or hide balloon details on pushpins.
		/// </summary>
		/// <param name="showDetails">
		/// True indicates balloon details are shown. False indicates balloon details are hidden.
		/// </param>
		void IMapViewHelper.ToggleDetails(bool showDetails)
		{
			Recordset rSet;
			GeoBalloonState balloonStatus;
			if (showDetails)
			{
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Displaying pushpin details.");
				balloonStatus = GeoBalloonState.geoDisplayBalloon;
			}
			else
			{
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Hiding pushpin details");
				balloonStatus = GeoBalloonState.geoDisplayNone;
			}

			// Every record of every dataset is visited; GPS track and truck-position pins keep
			// their balloon state, while all other pins are shown or hidden together.
			foreach (DataSet data in _axMapPoint.ActiveMap.DataSets)
			{
				rSet = data.QueryAllRecords();
				while (!rSet.EOF)
				{
					if (rSet.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.GPSTrack])
						&& (rSet.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.TurckPosition])))
					{
						rSet.Pushpin.BalloonState = balloonStatus;
					}
					rSet.MoveNext();
				}
			}
		}

		/// <summary>
		/// Implementation to remove an Origin from the map if one is there.
		/// </summary>
		void IMapViewHelper.RemoveOrigin()
		{
			// The origin is found by its pin named "Origin"; when no such pin exists nothing is
			// removed, not even an origin waypoint. Otherwise the first waypoint named ORIGIN in
			// any case is deleted, then the pin.
			Pushpin origin = _axMapPoint.ActiveMap.FindPushpin("Origin");
			if (origin != null)
			{
				foreach (Waypoint wayPoint in _axMapPoint.ActiveMap.ActiveRoute.Waypoints)
				{
					if (wayPoint.Name.ToUpper() == "ORIGIN")
					{
						wayPoint.Delete();
						break;
					}
				}
				origin.Delete();
			}
		}

		#region Origin and GPS

		/// <summary>
		/// Implementation to put the origin on the map and at the start of the route.
		/// </summary>
		/// <param name="origin">
		/// Address the route starts from.
		/// </param>
		/// <param name="optimizationType">
		/// Optimization of the way from the origin to the first stop.
		/// </param>
		/// <exception cref="MercuryException">
		/// Exception generated when the origin address is not found or the origin cannot be added
		/// to the route.
		/// </exception>
		void IMapViewHelper.DrawOrigin(Address origin, int optimizationType)
		{
			Location originLocation;
			GeoSegmentPreferences optimizationOption = 0;
			try
			{
				_axMapPoint.SuspendLayout();
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Drawing the origin on the map...");

				// Only one origin is on the map and on the route; the one drawn before goes first,
				// even when the new address is not found.
				((IMapViewHelper)this).RemoveOrigin();

				// A verified origin carries its latitude and longitude; otherwise its address is
				// looked up on the map.
				string address = (origin.Address1 + " " + origin.City + "," + origin.State + " "
					+ origin.PostalCode).Replace("\n" , " ");
				originLocation = GetCoordinateLocation(origin.Latitude, origin.Longitude);
				if (originLocation == null)
				{
					originLocation = (Location) _axMapPoint.ActiveMap.Find(address);
				}
				if (originLocation == null)
				{
					// This MercuryException is caught below and reported as the origin-address
					// error; other failures, such as adding the waypoint, become the
					// cannot-be-added error.
					throw new MercuryException("MapViewHelper: Origin address not found: " + address);
				}

				Pushpin pushpin = _axMapPoint.ActiveMap.AddPushpin(originLocation, "Origin");
				pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Origin]);
				pushpin.BalloonState = GeoBalloonState.geoDisplayNone;
				pushpin.Note = "Origin\n" + address + "\n" + origin.Country;

				if (optimizationType == (int)OptimizationType.Distance) 
				{
					optimizationOption = 0;// Fastest(Shortest) Route
				} 
				else if (optimizationType == (int)OptimizationType.Time) 
				{
					optimizationOption = GeoSegmentPreferences.geoSegmentShortest;
				}

				// The origin is the first waypoint; the stops keep their order behind it.
				Route route = _axMapPoint.ActiveMap.ActiveRoute;
				Waypoint originWaypoint = route.Waypoints.Add(originLocation, "Origin");
				// ListPosition 1 moves the waypoint from the end, where Add put it, to the front.
				originWaypoint.ListPosition = 1;
				originWaypoint.SegmentPreferences = optimizationOption;
				if (route.Waypoints.Count > 1) 
				{
					route.Calculate();
				}
			}
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorOriginAddress);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorOriginCannotBeAddedToTheRoute);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
			finally
			{
				_axMapPoint.ResumeLayout();
			}
		}

		/// <summary>
		/// Implementation to draw the GPS track of a route: a pushpin at every position the truck
		/// reported, the last one showing where the truck is.
		/// </summary>
		/// <param name="routeGPS">
		/// GPS positions of one route, in the order they were reported.
		/// </param>
		/// <exception cref="MercuryException">
		/// Exception generated for problems while drawing the track.
		/// </exception>
		void IMapViewHelper.DrawGPS(DataView routeGPS)
		{
			Recordset rs;
			Pushpin pushpin = null;
			try
			{
				_axMapPoint.SuspendLayout();
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Drawing the GPS track on the map...");

				// The track drawn before, of this or another route, is removed first.
				foreach (DataSet data in _axMapPoint.ActiveMap.DataSets)
				{
					rs = data.QueryAllRecords();
					while (!rs.EOF)
					{
						if (rs.Pushpin.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.GPSTrack])
							|| (rs.Pushpin.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.TurckPosition])))
						{
							rs.Pushpin.Delete();
						}
						rs.MoveNext();
					}
				}

				// Rows are taken in the view's order, so the caller's sort decides which position
				// counts as the last one.
				for (int iterator=0; iterator < routeGPS.Count; iterator++)
				{
					GPSDataset.GPSRow gpsRow = (GPSDataset.GPSRow)routeGPS[iterator].Row;
					// A report without a position is left out.
					if (!gpsRow.IsLATITUDENull() && !gpsRow.IsLONGITUDENull())
					{
						Location position = GetCoordinateLocation(gpsRow.LATITUDE, gpsRow.LONGITUDE);
						if (position != null)
						{
							// Pins are named "GPS n" from the row's position in the view counted
							// from 1, skipped rows included; e.g. when the second row has no
							// position the pins are GPS 1 and GPS 3.
							pushpin = _axMapPoint.ActiveMap.AddPushpin(position, "GPS " + (iterator + 1).ToString());
							pushpin.BalloonState = GeoBalloonState.geoDisplayNone;
							pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.GPSTrack]);
						}
					}
				}
				// The last position reported is where the truck is now.
				if (pushpin != null)
				{
					pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.TurckPosition]);
				}
			}
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorDrawRoute);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
			finally
			{
				_axMapPoint.ResumeLayout();
			}
		}

		#endregion

		/// <summary>
		/// Implmentation to change a pushpin icon based on order delivery status.
		/// </summary>
		/// <param name="order">
		/// Order ot change icon for.
		/// </param>
		void IMapViewHelper.ChangeIcon(OrderDataset.DeliveryOrderLoadRow order)
		{
			string addr;
			Pushpin pushpin;
			try
			{
				if (order != null)
				{
					addr = (order.USER_REFERENCE.ToString() + " | " 
						+ order.ADDRESS.ToString().Replace("\n" , " ") + " "
						+ order.CITY_NAME.ToString() + " "
						+ order.STATE_NAME.ToString() + " "
						+ order.POSTAL_CODE);

					pushpin = _axMapPoint.ActiveMap.FindPushpin(addr);
					// The checks below are not exclusive and run in turn, so the last one that
					// holds decides the icon: designer state first, then routed, on truck,
					// delivered. E.g. a designed order with ROUTE_STATUS_ID 1 and DELIVERED_IND 1
					// ends Delivered; pins at the same spot are then checked for the Multiple
					// icon.
					if (pushpin != null)
					{
                        //Not Designed
                        if (order.DESIGNER_ID == -1)
                        {
                            if(!(order.IsPRIORITYNull()))
                            {
                                pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.NotDesignedHighPriority]);
                            }
                            else
                            {
                                pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.NotDesigned]);
                            }
                        }
                        //Designed
						if (order.DESIGNER_ID == 1)
						{
							if(!(order.IsPRIORITYNull()))
							{
								pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.DesignedHighPriority]);
							}
							else
							{
								pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Designed]);
							}
						}
                        //Routed or not routed
						if (!(order.IsROUTE_STATUS_IDNull())&&(order.ROUTE_STATUS_ID == 1))
						{
							if(!(order.IsPRIORITYNull()))
							{
								pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]);
							}
							else
							{
								pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]);
							}
						}
                        //Routed but out for delivery
						if ((!(order.IsROUTE_STATUS_IDNull())) && (order.ROUTE_STATUS_ID == 2) && (order.DELIVERED_IND == 0))
						{
							pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.OnTruck]);
						}
                        //Delivered
						if (order.DELIVERED_IND == DELIVERED_INDICATOR)
						{
							pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Delivered]);
						}
						//Handle multiple pushpins on same address
						UpdateMultiplePushpinIcon(order);
					}
				}
			}
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorChangeIcon);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
		}

		/// <summary>
		/// Implementation for printing the map.
		/// </summary>
		/// <exception cref="MercuryException">
		/// Exception generated for problems while printing map.
		/// </exception>
		void IMapViewHelper.PrintMap()
		{
			try
			{
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Printing the active map...");
				// Prints one portrait copy of the full page at normal quality.
				_axMapPoint.ActiveMap.PrintOut(null, null, PRINT_NO_COPIES,
					GeoPrintArea.geoPrintFullPage, GeoPrintQuality.geoPrintQualityNormal,
					GeoPrintOrientation.geoPrintPortrait, false, false, false, false);
			}
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorPrintMap);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
		}

		/// <summary>
		/// Implementation to print driving directions.
		/// </summary>
		/// <exception cref="MercuryException">
		/// Exception generated for problem encoutered while printing directions.
		/// </exception>
		void IMapViewHelper.PrintDirections()
		{
			try
			{
				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Printing the driving directions...");
				// Prints one landscape copy of the route's driving directions at normal quality.
				_axMapPoint.ActiveMap.PrintOut(null, "Driving Directions", PRINT_NO_COPIES,
					GeoPrintArea.geoPrintDirections, GeoPrintQuality.geoPrintQualityNormal,
					GeoPrintOrientation.geoPrintLandscape, false, false, false, false);
			}
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorPrintDirections);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
		}

		/// <summary>
		/// Implementation for generating MIF contents.
		/// </summary>
		/// <param name="shapeItem">
		/// Shape number for which the MIF contents are generated.
		/// </param>
		/// <param name="zoneMIFData">
		/// MIF contents string from generating.
		/// </param>
		/// <param name="zoneMIDData">
		/// MID contents string from generating.
		/// </param>
		void IMapViewHelper.GenerateMIF(Shape shapeItem, out StringBuilder zoneMIFData, out string zoneMIDData)
		{
			try
			{
				zoneMIFData = new StringBuilder();
				zoneMIDData = string.Empty;

				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Creating the MIF file header contents...");
				// Writes the header every zone uses: five MID columns, then a Data line followed
				// by a line holding one space, which DrawZone later steps over to reach the shape
				// line.
				zoneMIFData.Append("Version 300\n");
				zoneMIFData.Append("Charset \"WindowsLatin1\"\n");
				zoneMIFData.Append("Delimiter \",\"\n");
				zoneMIFData.Append("CoordSys Earth Projection 1, 0\n");
				zoneMIFData.Append("Columns 5\n");
				zoneMIFData.Append("  Name Char(30)\n");
				zoneMIFData.Append("  ID Integer\n");
				zoneMIFData.Append("  ShapeProperty Long\n");
				zoneMIFData.Append("  ShapeProperty2 Long\n");
				zoneMIFData.Append("  ShapeText Char(255)\n");
				zoneMIFData.Append("Data\n");
				zoneMIFData.Append(" \n");

				// Free-form shapes become a Region through Polygon, with a MID line of "Region_1",
				// 1, fill color, shape type and quoted name; autoshapes become a Rect or Ellipse
				// through AutoShape; any other shape type leaves only the header and an empty MID
				// string.
				if (shapeItem.Type == GeoShapeType.geoFreeform)
				{
					Polygon(shapeItem, zoneMIFData);
					zoneMIDData = "\"Region_1\",1," + shapeItem.Fill.ForeColor.ToString() + "," + (int)GeoShapeType.geoFreeform
						+ ",\"" + shapeItem.Name + "\"\n";
				}
				else if(shapeItem.Type == GeoShapeType.geoAutoShape)
				{
					AutoShape(shapeItem, zoneMIFData, ref zoneMIDData);
				}
			}	
			catch (MercuryException me)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorGenerateMIFFile);
				Common.Log.Write(LogLevel.Error, msg, me);
				throw new MercuryException(msg, me);
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
		}

		/// <summary>
		/// Implementation for returning active stop count and order number list.
		/// </summary>
		/// <param name="invoiceList">
		/// Invoice list with stop Numbers.
		/// </param>
		/// <param name="nonRoutedOrders">
		/// List of non routed orders.
		/// </param>
		/// <returns>
		/// Array of structures that hold stop names and stop numbers.
		/// </returns>
		ArrayList IMapViewHelper.GetActiveStops(StringBuilder invoiceList, string nonRoutedOrders)
		{
			ArrayList stopList;
			StopList stopInfo ;
			int adjustForInvalidOrigin = 0;
			try
			{
				stopList = new ArrayList();
				stopInfo = new StopList();
				Route route = _axMapPoint.ActiveMap.ActiveRoute;
				Pushpin origin = _axMapPoint.ActiveMap.FindPushpin("Origin");
				// When an origin pin exists and an origin waypoint is on the route, stop numbers
				// are shifted down by one, so the first stop behind the origin, at list position
				// 2, gets number 1.
				if (origin != null)
				{
					adjustForInvalidOrigin = AdjustToInvalidOrigin(route);
				}
				foreach (Waypoint waypoint in route.Waypoints)
				{
					if (waypoint.Name != "Origin")
					{
						stopInfo.StopName = waypoint.Name;
						stopInfo.StopNumber = waypoint.ListPosition - adjustForInvalidOrigin;
						stopList.Add(stopInfo);
					}
				}
				string[] orders = invoiceList.ToString().Split(' ');
				// The invoice list is split on single spaces and empty parts are skipped; IndexOf
				// is a substring search, so a reference contained in a longer non-routed reference
				// also counts as non-routed.
				for(int iterator=0; iterator < orders.Length ; iterator++)
				{
					// An order is added only when IndexOf returns -1, that is when the reference
					// is not in the non-routed list.
					if ((nonRoutedOrders.IndexOf(orders[iterator].Trim()) < 0) && (!orders[iterator].Trim().Equals(String.Empty)))
					{
						stopInfo.StopName  = orders[iterator].Trim(); 
						// Orders added here are numbered after the route's stops, e.g. with 4
						// stops listed the next is 5.
						stopInfo.StopNumber = stopList.Count + 1;
						stopList.Add(stopInfo);
					}
				}
				return stopList;
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, msg, e);

				throw new MercuryException(msg, e);
			}
		}

		/// <summary>
		/// Impmentation to get Order Numbers in current route.
		/// </summary>
		/// <param name="allOrders">
		/// All orders that were drawn on map.
		/// </param>
		/// <returns>
		/// Orders that are in the current route.
		/// </returns>
		string IMapViewHelper.GetOrdersInRoute(out string allOrders)
		{
			// Returns the references under the selection shape whose pins have a routed icon, and
			// through allOrders every reference under it; both lists are joined with ", ".
			string invoiceNumberSequence = String.Empty;
			Recordset rs;
			allOrders = String.Empty;
			try 
			{
				int shapesCount = _axMapPoint.ActiveMap.Shapes.Count;
				foreach (Shape shape in _axMapPoint.ActiveMap.Shapes)
				{
					// Unnamed shapes are selected, and the current selection is queried once for
					// each shape in the collection.
					if (shape.Name.Equals(String.Empty))
					{
						shape.Select();
					}

					Shape convexShape = (Shape) _axMapPoint.ActiveMap.Selection;
					Shape convexShape2 = (Shape) _axMapPoint.ActiveMap.Selection;
					foreach (DataSet data in _axMapPoint.ActiveMap.DataSets)
					{
						try 
						{
							// A query failure or an empty result returns an empty string at once
							// for the routed list, while allOrders keeps what was gathered so far.
							rs = data.QueryShape(convexShape2);
						}
						catch (Exception ex) 
						{
							string msgErrorFindingShape = Common.GetErrorDescription(ClientComponentError.MapErrorShapeNotFound);
							Common.Log.Write(LogLevel.Error, msgErrorFindingShape, ex);
							invoiceNumberSequence = String.Empty;
							return invoiceNumberSequence;
						}

						if(rs.EOF)
						{
							string msgErrorNoOrdersUnderShape = Common.GetErrorDescription(ClientComponentError.MapErrorNoOrdersUnderShape);
							Common.Log.Write(LogLevel.Error, msgErrorNoOrdersUnderShape);
							invoiceNumberSequence = String.Empty;
							return invoiceNumberSequence;
						}

						while (!rs.EOF)
						{

							string invNumberStCode = rs.Pushpin.Name;

							int pastLastSpace = -1;

							// The reference is the text before " | ": the bar's index minus one
							// drops the space in front of it, e.g. "A100 | ..." gives "A100". A
							// name without a bar is kept whole.
							pastLastSpace = invNumberStCode.IndexOf("|", 0, invNumberStCode.Length - 1);

							if (pastLastSpace != -1)
							{
								invNumberStCode = invNumberStCode.Substring(0, pastLastSpace - 1);
							}

							if ((rs.Pushpin.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]))
								|| rs.Pushpin.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]))
							{
								invoiceNumberSequence = invoiceNumberSequence + invNumberStCode + ", ";
							}
							allOrders = allOrders + invNumberStCode + ", ";
							rs.MoveNext();
						}
					}
				}
				// RemoveCommasStartEnd drops the trailing ", ", so "A1, A2, " becomes "A1, A2".
				if (allOrders.Length > 0)
				{
					allOrders = RemoveCommasStartEnd(allOrders);
				}
				if (invoiceNumberSequence.Length > 0)
				{
					invoiceNumberSequence = RemoveCommasStartEnd(invoiceNumberSequence);
				}
				return invoiceNumberSequence;
			}
			catch (Exception e)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorShapeSelection);
				Common.Log.Write(LogLevel.Error, msg, e);
				throw new MercuryException(msg, e);
			}
		}

		/// <summary>
		/// Implementation to display all orders in current route.
		/// </summary>
		void  IMapViewHelper.ShowAllOrdersOnMap()
		{
			// Zooms to fit the records of all datasets; with no datasets the view stays.
			if (_axMapPoint.ActiveMap.DataSets != null) 
			{
				if (_axMapPoint.ActiveMap.DataSets.Count > 0) 
				{
					_axMapPoint.ActiveMap.DataSets.ZoomTo();
				}
			}
		}

		private void Polygon(Shape shapeItem, StringBuilder zoneMIFData)
		{
			// The extremes start at 999 and -999 so the first vertex replaces them; they give the
			// center line written last.
			double xCoor = 0, xMax = -999, xMin = 999;
			double yCoor = 0, yMax = -999, yMin = 999;
			IList shapeVertices = (IList)shapeItem.Vertices;

			Common.Log.Write(LogLevel.Debug, "MapViewHelper: Creating the MIF file body contents...");

			zoneMIFData.Append("Region 1\n");
			zoneMIFData.Append("  " + (shapeVertices.Count + 1) + "\n");

			Location location = null;

			for (int i=0; i < shapeVertices.Count; i++)
			{
				location = (Location)shapeVertices[i];
				CalcPos(_axMapPoint.ActiveMap, location, ref xCoor, ref yCoor);
				// Each line holds longitude then latitude rounded to 6 places, the order in which
				// GetRegion reads them back.
				zoneMIFData.Append(Math.Round(yCoor, 6) + " " + Math.Round(xCoor, 6) + "\n");
				xMax = xCoor > xMax ? xCoor : xMax;
				xMin = xCoor < xMin ? xCoor : xMin;
				yMax = yCoor > yMax ? yCoor : yMax;
				yMin = yCoor < yMin ? yCoor : yMin;
			}

			// The ring is closed by repeating the first vertex, which is why the count written
			// above is Count + 1.
			CalcPos(_axMapPoint.ActiveMap, (Location)shapeVertices[0], ref xCoor, ref yCoor);
			zoneMIFData.Append(Math.Round(yCoor, 6) + " " + Math.Round(xCoor, 6) + "\n");
			// Fixed pen and brush lines; RenderPolygonShape reads back only the pen's first value,
			// the line weight.
			zoneMIFData.Append("    Pen (1,1,0) \n");
			zoneMIFData.Append("    Brush (2,10079385,16777215) \n");
			// The center is the middle of the bounding box, written longitude first; e.g.
			// longitudes -100 and -98 give -99.
			zoneMIFData.Append("    Center " + Math.Round((yMax + yMin) / 2, 6) + " " + Math.Round((xMax + xMin) / 2, 6) + " \n");
		}

		private void AutoShape(Shape shapeItem, StringBuilder zoneMIFData, ref string zoneMIDData)
		{
			double xCoor = 0, xMax = 0, xMin = 0;
			double yCoor = 0, yMax = 0, yMin = 0;
			double centerX =0;
			double centerXLongitude = 0,lastRow = 0,secondRow = 0;
			double top = 0, topLeft = 0, bottom = 0, bottomRight = 0;

			Location radialLocation, heightRadialLocation, topLocation, sideLocation;
			double distanceVertical, distanceHorizontal;

			Map maps = _axMapPoint.ActiveMap;

			//Locate the target
			shapeItem.Location.GoTo();

			// The view is centered on the shape first, so the screen positions below are measured
			// around it; xCoor and yCoor receive the center's latitude and longitude.
			CalcPos(maps, shapeItem.Location, ref xCoor, ref yCoor);

			//Get the radius location of the cicle from the center.
			int locationX = maps.LocationToX(shapeItem.Location);
			int locationY = maps.LocationToY(shapeItem.Location);
			// Locations on the screen edges in line with the center (top, left, bottom and right)
			// are converted to degrees along with the top-to-bottom and left-to-right distances;
			// the shape's height and width as a share of those distances then scale the degree
			// offsets from the center.
			radialLocation = maps.XYToLocation(locationX, 0);

			//Convert the radius location into longitude and latitude.
			CalcPos(maps, radialLocation, ref centerX, ref lastRow);
			heightRadialLocation =  maps.XYToLocation(0, locationY);
			CalcPos(maps, heightRadialLocation, ref centerXLongitude, ref secondRow);

			//Locate the verical and horizontal distance
			topLocation = maps.XYToLocation(locationX, maps.Height);
			CalcPos(maps, topLocation, ref bottom, ref topLeft);

			sideLocation = maps.XYToLocation(maps.Width, locationY);
			CalcPos(maps, sideLocation, ref top, ref bottomRight);

			distanceVertical = radialLocation.DistanceTo(topLocation);
			distanceHorizontal =  heightRadialLocation.DistanceTo(sideLocation);

			xMin = xCoor - ((shapeItem.Height / distanceVertical) * (xCoor - centerX));
			yMax = xCoor - ((shapeItem.Height / distanceVertical) *(xCoor - bottom));
			yMin = yCoor - ((shapeItem.Width / distanceHorizontal) *(yCoor - bottomRight));
			xMax = yCoor - ((shapeItem.Width / distanceHorizontal) *(yCoor - secondRow));

			// A rectangle writes a Rect line and an oval or radius shape an Ellipse line, each
			// with a MID line holding the line color, the line weight and the shape name; another
			// autoshape type writes no shape line and leaves the MID string as it was.
			if (shapeItem.AutoShapeType == GeoAutoShapeType.geoShapeRectangle)
			{
				zoneMIFData.Append("Rect "+ Math.Round(xMax, 6)+" "+Math.Round(yMax, 6) +" "
					+Math.Round(yMin, 6)+" "+Math.Round(xMin, 6)+"\n");
				zoneMIDData = "\"Rect_" + Convert.ToInt32(1) + "\"," + Convert.ToInt32(1) 
					+ "," + shapeItem.Line.ForeColor.ToString()+ "," + shapeItem.Line.Weight.ToString() 
					+ ",\"" + shapeItem.Name+ "\"" + "\n";
			}
			else if((int)shapeItem.AutoShapeType  == (int)GeoAutoShapeType.geoShapeRadius 
				|| shapeItem.AutoShapeType  == GeoAutoShapeType.geoShapeOval)
			{
				zoneMIFData.Append("Ellipse "+ Math.Round(xMax, 6)+" "+Math.Round(yMax, 6) +" "
					+Math.Round(yMin, 6)+" "+Math.Round(xMin, 6)+"\n");
				zoneMIDData = "\"Ellipse_" + Convert.ToInt32(1) + "\"," + Convert.ToInt32(1) 
					+ "," + shapeItem.Line.ForeColor.ToString()+ "," + shapeItem.Line.Weight.ToString() 
					+ ",\"" + shapeItem.Name+ "\"" + "\n";
			}
			// The pen and brush lines are written for every autoshape.
			zoneMIFData.Append("    Pen (1,2,0) \n");
			zoneMIFData.Append("    Brush (2,16777215,16777215) \n");
		}

		private Location RenderPolygonShape(ref ZoneArea zoneInfo)
		{
			Location rectCentered = null;
			DataPoint dp;
			Location[] polyPoints;
			long count = zoneInfo.DataPoints.Count;
			Map mapCurrent = _axMapPoint.ActiveMap;
			Shape pShapePolygon = null;

			if(count > 0)
			{
				polyPoints = new Location[zoneInfo.DataPoints.Count];
				// Each vertex becomes a map location at the fixed altitude; a null from
				// GetLocation leaves that slot null.
				for(int index=0; index < zoneInfo.DataPoints.Count; index++)
				{
					dp = (DataPoint)zoneInfo.DataPoints[index];
					rectCentered = mapCurrent.GetLocation(dp.Latitude, dp.Longitude, ALTITUDE);
					if (rectCentered != null) 
					{
						polyPoints[index] = rectCentered;
					}
				}

				// Draw the shape on the map
				pShapePolygon = mapCurrent.Shapes.AddPolyline(polyPoints);
				pShapePolygon.Fill.ForeColor = zoneInfo.ColorCode;
				// A color code of 0 means no fill; any other value fills the shape in that color.
				if(zoneInfo.ColorCode != 0)
				{
					pShapePolygon.Fill.Visible = true;
				}
				else
				{
					pShapePolygon.Fill.Visible = false;
				}


				// The pen text "(1,1,0)" loses its "(" and is split on commas, so the first value
				// 1 becomes the line weight.
				string[] pen = (zoneInfo.PenData).Replace("(","").Split(',');
				int weight = Convert.ToInt32(pen[0]);
				pShapePolygon.Line.Weight = weight;

				// Change Z-order
				pShapePolygon.ZOrder(GeoZOrderCmd.geoSendBehindRoads);
				// The shape goes behind the roads and then behind all other shapes.
				pShapePolygon.ZOrder(GeoZOrderCmd.geoSendToBack);

				// The label reads "name (code),  Charges: charge", or leaves out the code part
				// when the code is empty.
				if (zoneInfo.ZoneDisplayCode != "")
				{
					pShapePolygon.Text = zoneInfo.ZoneDisplayText + " (" + zoneInfo.ZoneDisplayCode + "),  Charges: "  + zoneInfo.ZoneDisplayDeliveryCharge;
				}
				else
				{
					pShapePolygon.Text = zoneInfo.ZoneDisplayText + ",  Charges: "  + zoneInfo.ZoneDisplayDeliveryCharge;
				}
				pShapePolygon.SizeVisible = true;

				// Zoom To the shape
				rectCentered = mapCurrent.Union(polyPoints);
				// The returned location is the union of all vertices, which DrawZone uses to fit
				// the zones in view.
				rectCentered.GoTo();
			}

			// Naming the shape with the zone id lets DrawZone skip this zone next time and keeps
			// it out of the cleanup of unnamed selection shapes.
			pShapePolygon.Name = zoneInfo.Name;			

			return rectCentered;
		}

		private void GetRegion(ref ZoneArea zoneInfo)
		{
			DataPoint dp;
			dp = new DataPoint();

			// Starts on the shape line and steps to the vertex count line, e.g. "  5" for four
			// corners closed by a repeated first point.
			_lineIndex++;
			string textLine = _mifTextLines[_lineIndex];
			string[] obj = textLine.Trim().Split();

			//Information on number of vertices
			long vertices = Convert.ToInt32(obj[0]);
			zoneInfo.DataPoints = new ArrayList();
			// Reads exactly that many lines; each must hold the two numbers separated by one space
			// with no space in front, as Polygon writes them. DataPoint is a struct, so each Add
			// boxes a copy and reusing dp is sound.
			for(int iterator=1; iterator <= vertices; iterator++)
			{
				_lineIndex++;
				textLine = _mifTextLines[_lineIndex];
				string[] pointRow = textLine.Split(' ');
				dp.Longitude = Convert.ToDouble(pointRow[0]);
				dp.Latitude = Convert.ToDouble(pointRow[1]);
				zoneInfo.DataPoints.Add(dp);
			}
			// The three lines after the vertices are expected to be Pen, Brush and Center; each
			// keyword is checked, and a line that does not match leaves its field unset while the
			// cursor still moves on.
			_lineIndex++;
			textLine = _mifTextLines[_lineIndex];
			string[] penLine = textLine.Trim().Split(' ');

			if (penLine[0].ToUpper() == MIF_LINE_PEN)
			{
				// Keeps the text after the keyword, e.g. "(1,1,0)".
				zoneInfo.PenData = penLine[1];
			}
			_lineIndex++;
			textLine = _mifTextLines[_lineIndex];
			string[] brushLine = textLine.Trim().Split(' ');

			if (brushLine[0].ToUpper() == MIF_LINE_BRUSH)
			{
				zoneInfo.BrushData = brushLine[1];
			}
			_lineIndex++;
			textLine = _mifTextLines[_lineIndex];
			string[] centerLine = textLine.Trim().Split(' ');

			if (centerLine[0].ToUpper() == MIF_LINE_CENTER)
			{
				// Center values come longitude first, matching the vertex lines.
				zoneInfo.CenterLongitude = Convert.ToDouble(centerLine[1]);
				zoneInfo.CenterLatitude = Convert.ToDouble(centerLine[2]);
			}
		}
		/// <summary>
		/// Acts on the first waypoint with exactly the given name: MoveUp and MoveDown shift it one
		/// place, Delete removes it, and any other value leaves it; the route is recalculated when
		/// at least two waypoints remain.
		/// </summary>
		void IMapViewHelper.RouteStopOperation(string stopToMove, int Operation)
		{
			_axMapPoint.SuspendLayout();
			Route route = _axMapPoint.ActiveMap.ActiveRoute;
			foreach (Waypoint point  in route.Waypoints)
			{
				if (point.Name == stopToMove)
				{
					if (Operation == (int)RouteStopReordering.MoveUp)
					{
						point.Reorder(GeoOrderCmd.geoMoveUp);
						break;
					}
					else if (Operation == (int)RouteStopReordering.MoveDown)
					{
						point.Reorder(GeoOrderCmd.geoMoveDown);
						break;
					}
					else if (Operation == (int)RouteStopReordering.Delete)
					{
						point.Delete();
						break;
					}
					break;
				}
			}
			if (_axMapPoint.ActiveMap.ActiveRoute.Waypoints.Count > 1)
			{
				_axMapPoint.ActiveMap.ActiveRoute.Calculate();
			}
			_axMapPoint.ResumeLayout();
		}

        /// <summary>
        /// Converts a map location to latitude and longitude in degrees using only distances
        /// measured on the map, treating the earth as a sphere.
        /// </summary>
        private void CalcPos(Map activeMap, Location locationX, ref double latitude, ref double longitude)
        {
            try 
            {
                const int ALTITUDE = 100;
                const double PI = 3.14159265358979;
                // The first call measures pole to pole with the map's own Distance, so all later
                // distances are in the same units and cancel out in the ratios below.
                if (_locNorthPole == null) 
                {
                    _locNorthPole =  activeMap.GetLocation(90.0, 0.0, ALTITUDE);
                    _locSouthPole = activeMap.GetLocation(-90.0, 0.0, ALTITUDE);
                    _locSantaCruz = activeMap.GetLocation (0.0, -90.0, ALTITUDE);
                    _halfEarth = activeMap.Distance(_locNorthPole, _locSouthPole);
                    _quarterEarth = _halfEarth / 2.0;
                }
                // Latitude from the distance to the North Pole as a share of pole to pole: a point
                // halfway gives 90 - 90 = 0, one a quarter of the way gives 90 - 45 = 45.
                latitude = 90.0 - 180.0 * activeMap.Distance(_locNorthPole, locationX)/ _halfEarth;
                // r is the distance to the point of the same latitude on the prime meridian;
                // turned into an angle as r * PI / halfEarth, the spherical law of cosines gives
                // the longitude difference as an arccos between 0 and 180 degrees.
                double r = activeMap.Distance(activeMap.GetLocation(latitude, 0.0, ALTITUDE), locationX);  
                double lat = latitude/180.0 * PI;
                longitude = 180.0 * Math.Acos((Math.Cos( r*2.0*PI/(2.0*_halfEarth) ) - Math.Sin(lat) * Math.Sin(lat)) / (Math.Cos(lat) * Math.Cos(lat)))/ PI;
                // Arccos gives no sign, so a point within a quarter circumference of latitude 0,
                // longitude -90 is taken as west and negated; e.g. latitude 0, longitude -45 is 45
                // degrees from that point, less than 90, so the result is -45.
                if (activeMap.Distance(_locSantaCruz, locationX) < _quarterEarth) 
                {
                    longitude = -longitude;
                }
            }
            catch (Exception e)
            {
                string msg = Common.GetErrorDescription(ClientComponentError.MapErrorCalculatePosition);
                Common.Log.Write(LogLevel.Error, msg, e);
                throw new MercuryException(msg, e);
            }
        }

		/// <summary>
		/// Checks the current selection before DrawRoute adds a tab: throws with the names of the
		/// pins under it that have a routed icon, or, when none are routed, with the no-orders
		/// error if any dataset returns no records.
		/// </summary>
		private void IsAddedToRoute()
		{
			bool isMapped = false;
			Recordset rs;
			Shape convexShape = (Shape) _axMapPoint.ActiveMap.Selection;
			string pushpinName = string.Empty;
            foreach (DataSet data in _axMapPoint.ActiveMap.DataSets)
			{
				try 
				{
					rs = data.QueryShape(convexShape);
				}
				catch (Exception e) 
				{
					string msg = Common.GetErrorDescription(ClientComponentError.MapErrorShapeNotFound);
					Common.Log.Write(LogLevel.Error, msg, e);
					throw new MercuryException(msg, e);
				}
				if (rs.EOF)
				{
					isMapped = true;
				}
				while (!rs.EOF)
				{
					if ((rs.Pushpin.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]))
						|| rs.Pushpin.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]))
					{
						pushpinName = pushpinName + rs.Pushpin.Name + ", ";
					}
					rs.MoveNext();
				}
				// Names are joined with ", " and the trailing separator is dropped.
				if (pushpinName.EndsWith(", "))
				{
					pushpinName = pushpinName.Substring(0, (pushpinName.Length - 2));
				}
			}
			if (pushpinName != string.Empty)
			{
                string msg = Common.GetErrorDescription(ClientComponentError.MapErrorAddedToRoute);
				// The names follow the error description after "Invoice No: ".
				msg = msg + "\nInvoice No: " + pushpinName;
				Common.Log.Write(LogLevel.Error, msg);
				throw new MercuryException(msg);
			}
			if (isMapped == true)
			{
				string msg = Common.GetErrorDescription(ClientComponentError.MapErrorNoOrdersUnderShape);
				Common.Log.Write(LogLevel.Error, msg);
				throw new MercuryException(msg);
			}
		}

		/// <summary>
		/// Location of a latitude and longitude held as text, as the orders, origins and GPS
		/// positions carry them (e.g. "39.8017").
		/// </summary>
		/// <returns>
		/// The location, or null when either value is missing or not a number.
		/// </returns>
		private Location GetCoordinateLocation(string latitudeText, string longitudeText)
		{
			double latitude, longitude;
			// The invariant culture makes the point the decimal separator, so "39.8017" parses on
			// any machine while "39,8017" gives null.
			if (latitudeText == null || longitudeText == null
				|| !double.TryParse(latitudeText.Trim(), System.Globalization.NumberStyles.Float,
					System.Globalization.CultureInfo.InvariantCulture, out latitude)
				|| !double.TryParse(longitudeText.Trim(), System.Globalization.NumberStyles.Float,
					System.Globalization.CultureInfo.InvariantCulture, out longitude))
			{
				return null;
			}
			return _axMapPoint.ActiveMap.GetLocation(latitude, longitude, ALTITUDE);
		}

		private void InsertPushpin(Location addrLocation,  OrderDataset.DeliveryOrderLoadRow order, int pushPinIcon)
		{
			string strExtPrtDesc       = String.Empty;
			string strRouteStatus      = String.Empty;
			string strDlvySts          = String.Empty;
			string strAdrs = (order.USER_REFERENCE.ToString() + " | " 
				+ order.ADDRESS.ToString().Replace("\n" , " ") + " "
				+ order.CITY_NAME.ToString() + " "
				+ order.STATE_NAME.ToString() + " "
				+ order.POSTAL_CODE);

			Pushpin pushpin;

			// The pin is named with the same reference-and-address key used by every later lookup,
			// and the name is set again right after adding.
			pushpin = _axMapPoint.ActiveMap.AddPushpin(addrLocation, strAdrs);
			pushpin.Name = strAdrs;
			// The balloon starts hidden; the icon is then chosen in order of precedence:
			// delivered, out for delivery (route status 2, not delivered), routed (status 1), then
			// designed (DESIGNER_ID 1) or not designed (-1) unless the pin turned Multiple; any
			// other state keeps the symbol AddPushpin gave.
			pushpin.BalloonState  = GeoBalloonState.geoDisplayNone;

			//Set Pushpin Icon
			if (pushpin != null)
			{
				//Delivered
				if (order.DELIVERED_IND == DELIVERED_INDICATOR)
				{
					pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Delivered]);
				}
				//Out For Delivery
				else if((!(order.IsROUTE_STATUS_IDNull())) && (order.ROUTE_STATUS_ID == 2) && (order.DELIVERED_IND == 0))
				{
					pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.OnTruck]);
				}
				//Routed
				else if (!(order.IsROUTE_STATUS_IDNull())&&(order.ROUTE_STATUS_ID == 1))
				{
					if(!(order.IsPRIORITYNull()))
					{
						pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]);
					}
					else
					{
						pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]);
					}
				}
				//Designed
				else if (order.DESIGNER_ID == 1)
				{
					//if Pushpin is not multiple
					if (!(this.UpdateMultiplePushpinIcon(pushpin)))
					{  
						if(!(order.IsPRIORITYNull()))
						{
							pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.DesignedHighPriority]);
						}
						else
						{
							pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Designed]);
						}
					}
				}
                //Non Designed
                else if (order.DESIGNER_ID == -1)
                {
                    // if Pushpin is not multiple
                    if (!(this.UpdateMultiplePushpinIcon(pushpin)))
                    {
                        if(!(order.IsPRIORITYNull()))
                        {
                            pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.NotDesignedHighPriority]);
                        }
                        else
                        {
                            pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.NotDesigned]);
                        }
                    }
                }

				// The note lists zone, address, country, priority text, route status text and
				// delivery status on separate lines; priority and route status stay empty when
				// their columns are null.
				if (!(order.IsPRIORITYNull()))
				{
					strExtPrtDesc = order.EXTENDED_PRIORITY.Trim();
				}

				if (!(order.IsROUTE_STATUS_IDNull()))
				{
					if (!(order.IsROUTE_STATUS_DESCRIPTIONNull()))
					{
						strRouteStatus = order.ROUTE_STATUS_DESCRIPTION.Trim();
					}
				}
				strDlvySts = (order.DELIVERED_IND == 1) ? "Delivered" : "Not Delivered";


				pushpin.Note = "Zone : " + order.DELIVERY_ZONE_NAME + "\n"
					+ order.ADDRESS.Trim() + ' '
					+ order.CITY_NAME.Trim() + ' '
					+ order.STATE_NAME.Trim() + ' '
					+ order.POSTAL_CODE.Trim() + '\n'
					+ order.COUNTRY_NAME.Trim() 
					+ "\nPriority: " + strExtPrtDesc
					+ "\nRoute Status: " + strRouteStatus
					+ "\nDelivery Status: " + strDlvySts;
				// The address counts as unverified when VERIFIED_IND is null or anything but 1.
				if (!(order.IsVERIFIED_INDNull()))
				{
					if (order.VERIFIED_IND != VERIFIED_INDICATOR)
					{
						pushpin.Note += "\nUnverified Address";
					}
				}
				else 
				{
					pushpin.Note += "\nUnverified Address";
				}
			}
		}
		/// <summary>
		/// Looks in the first dataset only, as the loop breaks after one pass, for a pin other than
		/// the order's own at exactly the same converted position; that pin and the order's pin
		/// both get the Multiple icon, except routed, on-truck and delivered pins, which keep
		/// theirs. Nothing happens when the order has no pin.
		/// </summary>
		private void UpdateMultiplePushpinIcon(OrderDataset.DeliveryOrderLoadRow order)
		{
			double xCoorBase = 0, xCoorComp = 0;
			double yCoorBase = 0, yCoorComp = 0;
			Recordset rs = null;
            
            foreach (DataSet data in _axMapPoint.ActiveMap.DataSets)
			{
				//Go thru each pushpin corresponding to each order
				string pushpinAddr  = (order.USER_REFERENCE.ToString() + " | " 
				+ order.ADDRESS.ToString().Replace("\n" , " ") + " "
				+ order.CITY_NAME.ToString() + " "
				+ order.STATE_NAME.ToString() + " "
				+ order.POSTAL_CODE);
				Pushpin basePoint = _axMapPoint.ActiveMap.FindPushpin(pushpinAddr);
				if (basePoint == null)
				{
					break;
				}
				//For every pushpin select all pushpins with in a circle/ellipse
				rs = data.QueryAllRecords();
				Location origLoc = basePoint.Location;
				while (!rs.EOF)
				{
					if (rs.Pushpin.Name != basePoint.Name)
					{
						xCoorBase = 0;
						yCoorBase = 0;
						xCoorComp = 0;
						yCoorComp = 0;
						//Convert the long and lat to decimal for comparision
						CalcPos(_axMapPoint.ActiveMap, origLoc, ref xCoorBase,
							ref yCoorBase);
						CalcPos(_axMapPoint.ActiveMap, rs.Pushpin.Location, ref xCoorComp,
							ref yCoorComp);
						// The CalcPos results must be exactly equal; pins at nearly the same spot
						// do not count.
						if ((xCoorComp == xCoorBase) && (yCoorComp == yCoorBase))  
						{
							//Multiple Pushpins
							if((rs.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]))
								&& (rs.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]))
								&& (rs.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.OnTruck]))
								&& (rs.Pushpin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Delivered])))
							{
								rs.Pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Multiple]);
							}
							
							// The scan stops at the first coincident pin whether or not the base
							// pin changed.
							if((basePoint.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]))
								|| (basePoint.Symbol  == Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]))
								|| (basePoint.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.OnTruck]))
								|| (basePoint.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.Delivered])))
							{
								break;
							}
							else
							{
								basePoint.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Multiple]);
								break;
							}
						}
					}
					rs.MoveNext();
				}
				break;
			}
		}
		/// <summary>
		/// Works like the order overload but starts from a pin and returns true only when that pin
		/// itself was turned Multiple, which tells InsertPushpin to keep the Multiple icon.
		/// </summary>
		private bool UpdateMultiplePushpinIcon(Pushpin newOrder)
		{
			double xCoorBase = 0, xCoorComp = 0;
			double yCoorBase = 0, yCoorComp = 0;
			Recordset rs = null;

			Pushpin orderPin = null;
			bool returnValue = false;
			
			foreach (DataSet data in _axMapPoint.ActiveMap.DataSets)
			{
				//Go thru each pushpin corresponding to each order
				Pushpin basePoint = newOrder;
				
				if (basePoint == null)
				{
					break;
				}
				//For every pushpin select all pushpins with in a circle/ellipse
				rs = data.QueryCircle(newOrder.Location, 0.1); // 0.1 Mile search radius
				Location origLoc = basePoint.Location;
				while (!rs.EOF)
				{
					orderPin = rs.Pushpin;
					if (orderPin.Name != basePoint.Name)
					{
						xCoorBase = 0;
						yCoorBase = 0;
						xCoorComp = 0;
						yCoorComp = 0;
						//Convert the long and lat to decimal for comparision
						CalcPos(_axMapPoint.ActiveMap, origLoc, ref xCoorBase,
							ref yCoorBase);
						CalcPos(_axMapPoint.ActiveMap, orderPin.Location, ref xCoorComp,
							ref yCoorComp);
						if ((xCoorComp == xCoorBase) && (yCoorComp == yCoorBase))  
						{
							//Multiple Pushpins
							if((orderPin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]))
								&& (orderPin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority])) 
								&& (orderPin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.OnTruck]))
								&& (orderPin.Symbol != Convert.ToInt16(_pushpinList[(int)PushpinIcons.Delivered])))
							{
								rs.Pushpin.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Multiple]);
							}
							
							if((basePoint.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.Routed]))
								|| (basePoint.Symbol  == Convert.ToInt16(_pushpinList[(int)PushpinIcons.RoutedHighPriority]))
								|| (basePoint.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.OnTruck]))
								|| (basePoint.Symbol == Convert.ToInt16(_pushpinList[(int)PushpinIcons.Delivered])))
							{
								break;
							}
							else
							{
								basePoint.Symbol = Convert.ToInt16(_pushpinList[(int)PushpinIcons.Multiple]);
								returnValue = true;
								break;
							}
						}
					}
					rs.MoveNext();
				}
				break;
			}
			return returnValue;
		}

		/// <summary>
		/// Reads a Rect or Ellipse line at the cursor, e.g. "Rect a b c d", as the longitude and
		/// latitude of two opposite corners, and draws a matching shape centered on the union of
		/// the corner ring and sized by the distances from the first corner to its neighbours.
		/// </summary>
		private Location DrawAutoShape(ZoneArea zoneDetails)
		{
			string textLine;
			double centerX =0, centerY =0, width =0, height =0;
			const int ALTITUDE = 100;
			Map maps = _axMapPoint.ActiveMap;
			Shape shape = null;

			textLine = _mifTextLines[_lineIndex];
			string[] textRow = textLine.Trim().Split();

			centerY = Convert.ToDouble(textRow[1]);
			centerX = Convert.ToDouble(textRow[2]);
			width = Convert.ToDouble(textRow[3]); 
			height =Convert.ToDouble(textRow[4]); 
			// The ring repeats its first corner; coords[1] shares the first corner's latitude and
			// coords[3] its longitude, so their distances from coords[0] give the width and
			// height.
			Location[] coords = new Location[5];

			coords[0] = maps.GetLocation(centerX,centerY,ALTITUDE);
			coords[1] = maps.GetLocation(centerX,width,ALTITUDE);
			coords[2] = maps.GetLocation(height,width,ALTITUDE);
			coords[3] = maps.GetLocation(height,centerY, ALTITUDE);
			coords[4] = maps.GetLocation(centerX,centerY,ALTITUDE);

			Location locationCenter =  maps.Union(coords);
			width = coords[0].DistanceTo(coords[1]); //Width
			height = coords[0].DistanceTo(coords[3]); // Height

			switch(textRow[0].ToUpper())
			{
				case "RECT":
					Common.Log.Write(LogLevel.Debug, "MapViewHelper: Drawing the rectangle shaped zone on the map...");
					shape = _axMapPoint.ActiveMap.Shapes.AddShape(GeoAutoShapeType.geoShapeRectangle,locationCenter,width,height);
					break;
				case "ELLIPSE":
					Common.Log.Write(LogLevel.Debug, "MapViewHelper: Drawing the circle shaped zone on the map...");
					shape = _axMapPoint.ActiveMap.Shapes.AddShape(GeoAutoShapeType.geoShapeOval,locationCenter,width,height);
					break;
			}

			// The next line is read as the Pen line; its first value sets the line weight, e.g.
			// "(1,2,0)" gives 1.
			_lineIndex++;
			textLine = _mifTextLines[_lineIndex];
			string[] obj = textLine.Trim().Split(' ');
			if (obj[0].ToUpper() == MIF_LINE_PEN)
			{
				int penWeight = Convert.ToInt32(obj[1].Replace("(","").Split(',')[0]);
				shape.Line.Weight = penWeight;
			}

			shape.Fill.ForeColor = zoneDetails.ColorCode;
			if(zoneDetails.ColorCode != 0)
			{
				shape.Fill.Visible = true;
			}
			else
			{
				shape.Fill.Visible = false;
			}
			// The zone id as name lets DrawZone skip this zone next time and keeps the cleanup of
			// unnamed shapes from deleting it.
			shape.Name = zoneDetails.Name;
			// Change Z-order
			shape.ZOrder(GeoZOrderCmd.geoSendBehindRoads);
			shape.ZOrder(GeoZOrderCmd.geoSendToBack);
			// The returned center is what DrawZone zooms to.
			return locationCenter;
		}
		/// <summary>
		/// Returns 11 for an order without priority and 12 for one with priority, the numbers of
		/// ZoneAddress and GPSTrack, used here as status values.
		/// </summary>
		private int GetNonMappedStatus(OrderDataset.DeliveryOrderLoadRow row)
		{
			if (row.IsPRIORITYNull())
			{
				return (int)PushpinIcons.ZoneAddress;
			}
			else
			{
				return (int)PushpinIcons.GPSTrack;
			}
		}

		/// <summary>
		/// Trims whitespace, then drops one leading and one trailing comma: "A1, A2, " becomes "A1,
		/// A2" while the inner separators stay.
		/// </summary>
		private string RemoveCommasStartEnd(string stringToFormat)
		{
			string formattedString = stringToFormat.Trim();
			if (formattedString.StartsWith(","))
			{
				formattedString = formattedString.Substring(1, formattedString.Length - 1);
			}
			if (formattedString.EndsWith(","))
			{
				formattedString = formattedString.Substring(0, formattedString.Length - 1);
			}
			return formattedString;
		}
		/// <summary>
		/// Returns 1 when a waypoint is named exactly "Origin", otherwise 0; GetActiveStops
		/// subtracts it from list positions.
		/// </summary>
		private int AdjustToInvalidOrigin(Route activeRoute)
		{
			int adjustmentNumber = 0;
			foreach (Waypoint waypoint in activeRoute.Waypoints)
			{
				if (waypoint.Name.Equals("Origin"))
				{
					return 1;
				}
			}
			return adjustmentNumber;
		}
	}
}
