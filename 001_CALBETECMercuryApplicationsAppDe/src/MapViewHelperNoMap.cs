/*
 * Stands in for the map helper when no map control is in use. Most interface members do nothing or
 * return empty, null or false results, so callers can make the same calls as they would against a
 * real map. Two members still do work on the data. CreatePushpins marks every order row with a
 * fixed mapped status. The three-argument DrawRoute appends the selected orders to a new route tab
 * through RouteHelper.
 */
using System;
using System.Windows.Forms;
using System.Text;
using AxMapPoint;
using MapPoint;
using CALBETEC.Mercury.Common;
using CALBETEC.Mercury.Applications;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using System.Collections;
using System.Diagnostics;
using System.Data;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal class MapViewHelperNoMap : IMapViewHelper
	{
		/// <summary>
		/// Name of the column that CreatePushpins adds to DeliveryOrderLoad and fills in.
		/// </summary>
		const	string	MAPPED_STATUS = "MAPPED";



		/// <summary>
		/// A null control is expected here. A non-null one is only logged at Error level; it is
		/// neither stored nor rejected.
		/// </summary>
		internal MapViewHelperNoMap(AxMappointControl axMapPoint)
		{
			if (axMapPoint != null)
			{
				Common.Log.Write(LogLevel.Error, "NoMapViewHelper.cs:  Recieved a reference top MapPoint ActiveX which is not null");
			}
		}


		void IMapViewHelper.Zoom(string address)
		{
		}



		void IMapViewHelper.ShowMapNonZoom()
		{
		}



		void IMapViewHelper.ShowMap()
		{
		}



		void IMapViewHelper.ShowMap(string address)
		{
		}



		void IMapViewHelper.DrawZone(ZoneMIFDataset zoneMIFData)
		{
		}



		Location IMapViewHelper.DrawZone(ZoneMIFDataset.DeliveryZoneMIFLoadRow mifRow)
		{
			// Gives callers no Location, since nothing is drawn.
			return null;
		}



		void IMapViewHelper.ClearZones()
		{
		}



		void IMapViewHelper.OptimizeRoute(int option)
		{
		}



		void IMapViewHelper.OptimizePointToPoint(int option)
		{
		}



		void IMapViewHelper.RefreshPushpins(OrderDataset.DeliveryOrderLoadRow orderRow)
		{
		}



		StringBuilder IMapViewHelper.CreatePushpins(OrderDataset orderData)
		{
			OrderDataset.DeliveryOrderLoadRow row = null;

			Common.Log.Write(LogLevel.Debug, "NoMapViewHelper.cs: Creating dummy pushpins");

			// The column is added only when absent, so calling this a second time on the same
			// dataset does not fail on a duplicate column name.
			if (!orderData.DeliveryOrderLoad.Columns.Contains(MAPPED_STATUS))
			{
				orderData.DeliveryOrderLoad.Columns.Add(MAPPED_STATUS);
			}

			for (int i = 0; i < orderData.DeliveryOrderLoad.Rows.Count; i++)
			{
				row = orderData.DeliveryOrderLoad[i];

				// Every row gets the same fixed value, whatever its address, because no map lookup
				// takes place.
				row[MAPPED_STATUS] = 15;
			}

			return new StringBuilder();
		}



		void IMapViewHelper.DrawRoute(RouteHelper routeTabHelper)
		{
		}



		void IMapViewHelper.DrawRouteNonRoutedNonOrigin(RouteHelper routeTabHelper, int optimizationType)
		{
		}



		void IMapViewHelper.AddNewStop(RouteStopDataset orders, int numberOfRowsAdded, int optimizationType)
		{
		}



		void IMapViewHelper.DrawRoute(RouteStopDataset orders)
		{
		}



		void IMapViewHelper.HandleDrawRoute(RouteStopDataset orders, Address origin)
		{
		}



		bool IMapViewHelper.IsOriginPresent()
		{
			return false;
		}



		void IMapViewHelper.DrawPrioritySortedRoute(ArrayList sortedOrders)
		{
		}



		void IMapViewHelper.DrawRoute(RouteHelper routeTabHelper, ArrayList selectedOrders, int optimizationType)
		{
			int		tabId;
			// This placeholder is always replaced by the tab's stop count. If AddTab or
			// GetRouteStopDetails throws, the exception propagates and the value is never used.
			int		stopNumber = Int32.MinValue;

			Common.Log.Write(LogLevel.Debug, "NoMapViewHelper.cs: Drawing Dummy Route");

			try
			{
				// A new tab is created, and numbering continues after the stops it already holds.
				// For example, with 2 existing stops and 3 selected orders, the orders become
				// stops 3, 4 and 5.
				tabId = routeTabHelper.AddTab(new string [] {});
				stopNumber = routeTabHelper.GetRouteStopDetails(tabId).DeliveryRouteStopLoad.Rows.Count;
			}
			catch (MercuryException me)
			{
				throw me;
			}

			//Now perform mapping operations
			try
			{
				for (int index = 0; index < selectedOrders.Count; index++)
				{
					stopNumber += 1;
					// Each order key is the element's trimmed string form. A null element fails
					// here and ends up as an Unknown error.
					routeTabHelper.AddOrder(tabId,selectedOrders[index].ToString().Trim(), stopNumber);
				}

				Common.Log.Write(LogLevel.Debug, "MapViewHelper: Calling PopulateList(TabID) RouteHelper method.");

				// The list is populated only after all orders have been added to the tab.
				routeTabHelper.PopulateList(tabId);
			}
			catch (MercuryException me)
			{
				// MercuryExceptions are wrapped with the route-drawing description. Any other
				// exception falls through to the Unknown description below.
				string strErr = Common.GetErrorDescription(ClientComponentError.MapErrorDrawRoute);
				Common.Log.Write(LogLevel.Error, strErr, me);

				throw new MercuryException(strErr, me);
			}
			catch (Exception te)
			{
				string strErr = Common.GetErrorDescription(ClientComponentError.Unknown);
				Common.Log.Write(LogLevel.Error, strErr, te);

				throw new MercuryException(strErr, te);
			}

		}



		void IMapViewHelper.DeleteRoute(OrderDataset.DeliveryOrderLoadRow[] orderData)
		{
		}



		void IMapViewHelper.ToggleDetails(bool showDetails)
		{
		}



		void IMapViewHelper.RemoveOrigin()
		{
		}



		void IMapViewHelper.DrawOrigin(Address origin, int optimizationType)
		{
		}



		void IMapViewHelper.ChangeIcon(OrderDataset.DeliveryOrderLoadRow order)
		{
		}



		void IMapViewHelper.PrintMap()
		{
		}



		void IMapViewHelper.PrintDirections()
		{
		}



		void IMapViewHelper.GenerateMIF(Shape shapeItem, 
										out StringBuilder zoneMIFData,
										out string zoneMIDData) 
		{
			zoneMIFData = new StringBuilder();
			// Both outputs are set to empty values, so callers get no MIF or MID text.
			zoneMIDData = string.Empty;
		}



		void IMapViewHelper.DrawGPS(DataView routeGPS)
		{
		}



		ArrayList IMapViewHelper.GetActiveStops(StringBuilder invoiceList, string nonRoutedOrders)
		{
			return null;
		}



		string IMapViewHelper.GetOrdersInRoute(out string allOrders)
		{
			// The out parameter and the return value are both the empty string.
			allOrders = String.Empty;

			return allOrders;
		}



		void IMapViewHelper.ShowAllOrdersOnMap()
		{
		}



		void IMapViewHelper.RouteStopOperation(string stopToMove, int Operation)
		{
		}
	}
}
