/*
 * Serves as the base form for the delivery application and supplies the application name and
 * resource ID to MercuryApplicationBase. The constructor runs the designer setup, passes this
 * form's Log to Common, and then calls Common.Initialize. The static SetHelpKeyword builds the
 * path to deliveryf1.chm under the Mercury application path and maps each DeliveryHelpIds value to
 * one topic page for F1 help on a control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Xsl;
using CALBETEC.Mercury.Common;


namespace CALBETEC.Mercury.Applications.AppDelivery
{
	internal class DeliveryApplicationBase : MercuryApplicationBase
	{

        /// <summary>
        /// Stays null because InitializeComponent never creates it, so Dispose checks it before
        /// use.
        /// </summary>
        private System.ComponentModel.Container components = null;
        internal DeliveryApplicationBase()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Common receives the Log before Common.Initialize runs, so keep these two lines in
			// this order.
			Common.Log = this.Log;
			Common.Initialize();
		}

        protected override int GetMercuryResourceID()
        {
            return 0;
        }

        protected override string GetApplicationName()
        {
            return "AppDelivery";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Components are released only on an explicit Dispose; when disposing is false, only
            // the base class cleanup runs.
            if ( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		/// <summary>
		/// Opens'n'sets the help file
		/// </summary>
		internal static void SetHelpKeyword(Control cont, HelpProvider helpProvider1, DeliveryHelpIds deliveryDialog) 
		{
			// If the path is "C:\Apps", a backslash is added, giving "C:\Apps\deliveryf1.chm". A
			// path that already ends in "/" or "\" is used as is.
			string tmpChm = LocalConfiguration.GetMercuryApplicationPath() ;
			if (!tmpChm.EndsWith("/") && !tmpChm.EndsWith("\\")) 
			{
				tmpChm = tmpChm + "\\";
			}

			helpProvider1.HelpNamespace = tmpChm + "deliveryf1.chm";
			// With the Topic navigator, the keyword set below is opened as a page inside the help
			// file.
			helpProvider1.SetHelpNavigator(cont, HelpNavigator.Topic);
			// Each listed value sets one page. Any other value leaves the help file and navigator
			// set but no keyword assigned by this call.
			switch(deliveryDialog)
			{
				case DeliveryHelpIds.DeliverySnapShot: 
					helpProvider1.SetHelpKeyword(cont, "delivery_snapshot.htm");
					break;
				case DeliveryHelpIds.CreateRoutes:
					helpProvider1.SetHelpKeyword(cont, "create_routes.htm");
					break;
				case DeliveryHelpIds.CreateZone:
					helpProvider1.SetHelpKeyword(cont, "create_zone.htm");
					break;
				case DeliveryHelpIds.FollowUpDelivery:
					helpProvider1.SetHelpKeyword(cont, "follow_up_delivery.htm");
					break;
				case DeliveryHelpIds.AddZone:
					helpProvider1.SetHelpKeyword(cont, "add_zone.htm");
					break;
				case DeliveryHelpIds.AddOrder:
					helpProvider1.SetHelpKeyword(cont, "add_order.htm");
					break;
				case DeliveryHelpIds.Reports:
					helpProvider1.SetHelpKeyword(cont, "reports.htm");
					break;
				case DeliveryHelpIds.SelectRoutes:
					helpProvider1.SetHelpKeyword(cont, "select_routes.htm");
					break;
				case DeliveryHelpIds.SelectSavedRoutes:
					helpProvider1.SetHelpKeyword(cont, "select_saved_routes.htm");
					break;
				case DeliveryHelpIds.TruckReturn:
					helpProvider1.SetHelpKeyword(cont, "truck_return.htm");
					break;
				case DeliveryHelpIds.TruckReturnDetails:
					helpProvider1.SetHelpKeyword(cont, "truck_return_details.htm");
					break;
				case DeliveryHelpIds.OptimizeRoute:
					helpProvider1.SetHelpKeyword(cont, "optimize_route_options.htm");
					break;
				case DeliveryHelpIds.RoutingProgress:
					helpProvider1.SetHelpKeyword(cont, "routing_progress.htm");
					break;
				case DeliveryHelpIds.RenameRoute:
					helpProvider1.SetHelpKeyword(cont, "Rename_route.htm");
					break;
				case DeliveryHelpIds.RouteOrigin:
					helpProvider1.SetHelpKeyword(cont, "Route_origin.htm");
					break;
                case DeliveryHelpIds.OrderDetails:
                    helpProvider1.SetHelpKeyword(cont, "order_details.htm");
                    break;
                case DeliveryHelpIds.Redelivery:
                    helpProvider1.SetHelpKeyword(cont, "redelivery.htm");
                    break;
                case DeliveryHelpIds.CompleteRoute:
                    helpProvider1.SetHelpKeyword(cont, "complete_route.htm");
                    break;
			}

		}

        #region Component Designer generated code
		
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 205);
			this.Name = "DeliveryApplicationBase";
			this.Text = "DeliveryApplicationBase";

		}
		#endregion
	}
}
