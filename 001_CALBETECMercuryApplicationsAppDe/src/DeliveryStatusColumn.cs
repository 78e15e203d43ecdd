/*
 * Draws each row's cell in a DataGrid column as an icon chosen by a status value, rather than as
 * text. The status values come from the DeliveryStatuses list and are looked up by row number, so
 * that list must be set before the grid paints and must line up with the grid's rows. Any failure
 * while painting is logged as fatal and rethrown as a MercuryException.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Data.SqlClient;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    internal class DeliveryStatusColumn : DataGridTextBoxColumn
    {
		#region Member Variables
		private ImageList _icons;
        /// <summary>
        /// Indexed by grid row number, and each entry's ToString must parse to an integer index
        /// into _icons.
        /// </summary>
        private ArrayList _deliveryStatuses;
		#endregion Member Variables

		//--------------------------------------------------------------------
		// Public Properties
		//--------------------------------------------------------------------

        internal ArrayList DeliveryStatuses
        {
            set { _deliveryStatuses = value; }
            get { return _deliveryStatuses; }
        }

		//--------------------------------------------------------------------
		// Public Methods
		//--------------------------------------------------------------------

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="icons">List of images to display in column. Is assumed
		/// that icon ids are the indexes in the list.</param>
		internal DeliveryStatusColumn(System.Windows.Forms.ImageList icons) 
        {
			_icons = icons;
		}
		protected override void Paint(Graphics g, 
			Rectangle bounds, 
			CurrencyManager source, 
			int rowNum, 
			Brush backBrush, 
			Brush foreBrush,
			bool alignToRight)
		{
			try
			{
				Image thisIcon = null;
				Rectangle placement = new Rectangle(bounds.X,
					bounds.Y,
					bounds.Width,
					bounds.Height);

				// Paint background
				g.FillRectangle(backBrush, placement);
				
				// Paint text
				PaintText(g, bounds, String.Empty, false);

				// Paint the correct icon
                //--------------------------------
                thisIcon = null;
                Object ds = _deliveryStatuses[rowNum];
                // For example, if the entry for row 2 is "3", image 3 of the list is drawn at the
                // cell's top-left at its own size.
                thisIcon = _icons.Images[Int32.Parse(ds.ToString())];
				placement = new Rectangle(bounds.X, bounds.Y, 
					thisIcon.Size.Width, 
					thisIcon.Size.Height);
				g.FillRectangle(backBrush, placement);
				g.DrawImage(thisIcon, placement);
			}
			catch(MercuryException me)
			{
				String errMsgKey = Common.GetErrorDescription(ClientUIError.DeliveryStatusColumnErrorDisplayingData);
				Common.Log.Write(LogLevel.FATAL, errMsgKey, me);
				throw( new MercuryException(errMsgKey, me) );
			}
			catch(Exception ex)
			{
				// Covers failures such as an unset list, a row or icon index out of range, or a
				// status that is not numeric.
				String errMsgKey = Common.GetErrorDescription(ClientUIError.UIUnknown);
				Common.Log.Write(LogLevel.FATAL, errMsgKey, ex);
				throw( new MercuryException(errMsgKey, ex) );
			}
		}

        /// <summary>
        /// Only hides the text box; no edit is committed or cancelled here.
        /// </summary>
        protected override void ConcedeFocus()
        {
            // Set the text box visible = false.
            this.TextBox.Visible = false;
        }
    }
}
