/*
 * Shows a small dialog where the user types a new route name, and hands the result back through
 * the caller's own StringBuilder. Pressing OK, or Enter in the text box, trims the name, rejects
 * empty names and names with path-like characters, then asks RoutingWorker asynchronously whether
 * the name exists for the delivery date. Its callback moves to the UI thread, where
 * UpdateRouteName also checks the unsaved added or modified rows in the RouteHelper dataset. The
 * shared StringBuilder is overwritten and the form closed only when both checks find the name
 * free; failures are logged and shown in a message box.
 */
#region

using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;

#endregion

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// The UI for the Rename Route.
    /// </summary>
    internal class RenameRouteUI : Form
    {
        /// <summary>
        /// Delegate to call the update function in the main thread.
        /// </summary>
        /// <param name="routeExists">is route exists</param>
        private delegate void loadDataDelegate(bool routeExists);
        private const int ENTER_KEY = 13;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdEscape;
        private System.Windows.Forms.TextBox txtRouteName;
        private System.Windows.Forms.Label lblRouteName;
        private System.Windows.Forms.GroupBox grpRename;
        /// <summary>
        /// Owned by the caller and shared with it: read once in the constructor to fill the text
        /// box, and overwritten in place only when a rename succeeds, so the caller reads the
        /// outcome from this same instance.
        /// </summary>
        private System.Text.StringBuilder _routeName = null;
        private RoutingWorker _routeWorker = null;
        private Int32 _storeID = -1;
        private DateTime _deliveryDate;
        /// <summary>
        /// Supplies RouteInformation, whose unsaved changes are checked because the server lookup
        /// cannot see names not yet saved to the database.
        /// </summary>
        private RouteHelper _routeHelper;
        private System.Windows.Forms.HelpProvider helpProvider1;

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RenameRouteUI));
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdEscape = new System.Windows.Forms.Button();
			this.txtRouteName = new System.Windows.Forms.TextBox();
			this.lblRouteName = new System.Windows.Forms.Label();
			this.grpRename = new System.Windows.Forms.GroupBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.grpRename.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmdOK
			// 
			this.cmdOK.AccessibleDescription = resources.GetString("cmdOK.AccessibleDescription");
			this.cmdOK.AccessibleName = resources.GetString("cmdOK.AccessibleName");
			this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdOK.Anchor")));
			this.cmdOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdOK.BackgroundImage")));
			this.cmdOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdOK.Dock")));
			this.cmdOK.Enabled = ((bool)(resources.GetObject("cmdOK.Enabled")));
			this.cmdOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdOK.FlatStyle")));
			this.cmdOK.Font = ((System.Drawing.Font)(resources.GetObject("cmdOK.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdOK, resources.GetString("cmdOK.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdOK, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdOK.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdOK, resources.GetString("cmdOK.HelpString"));
			this.cmdOK.Image = ((System.Drawing.Image)(resources.GetObject("cmdOK.Image")));
			this.cmdOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOK.ImageAlign")));
			this.cmdOK.ImageIndex = ((int)(resources.GetObject("cmdOK.ImageIndex")));
			this.cmdOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdOK.ImeMode")));
			this.cmdOK.Location = ((System.Drawing.Point)(resources.GetObject("cmdOK.Location")));
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdOK.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdOK, ((bool)(resources.GetObject("cmdOK.ShowHelp"))));
			this.cmdOK.Size = ((System.Drawing.Size)(resources.GetObject("cmdOK.Size")));
			this.cmdOK.TabIndex = ((int)(resources.GetObject("cmdOK.TabIndex")));
			this.cmdOK.Text = resources.GetString("cmdOK.Text");
			this.cmdOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOK.TextAlign")));
			this.cmdOK.Visible = ((bool)(resources.GetObject("cmdOK.Visible")));
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdEscape
			// 
			this.cmdEscape.AccessibleDescription = resources.GetString("cmdEscape.AccessibleDescription");
			this.cmdEscape.AccessibleName = resources.GetString("cmdEscape.AccessibleName");
			this.cmdEscape.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdEscape.Anchor")));
			this.cmdEscape.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdEscape.BackgroundImage")));
			this.cmdEscape.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdEscape.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdEscape.Dock")));
			this.cmdEscape.Enabled = ((bool)(resources.GetObject("cmdEscape.Enabled")));
			this.cmdEscape.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdEscape.FlatStyle")));
			this.cmdEscape.Font = ((System.Drawing.Font)(resources.GetObject("cmdEscape.Font")));
			this.helpProvider1.SetHelpKeyword(this.cmdEscape, resources.GetString("cmdEscape.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.cmdEscape, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cmdEscape.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.cmdEscape, resources.GetString("cmdEscape.HelpString"));
			this.cmdEscape.Image = ((System.Drawing.Image)(resources.GetObject("cmdEscape.Image")));
			this.cmdEscape.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdEscape.ImageAlign")));
			this.cmdEscape.ImageIndex = ((int)(resources.GetObject("cmdEscape.ImageIndex")));
			this.cmdEscape.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdEscape.ImeMode")));
			this.cmdEscape.Location = ((System.Drawing.Point)(resources.GetObject("cmdEscape.Location")));
			this.cmdEscape.Name = "cmdEscape";
			this.cmdEscape.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdEscape.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.cmdEscape, ((bool)(resources.GetObject("cmdEscape.ShowHelp"))));
			this.cmdEscape.Size = ((System.Drawing.Size)(resources.GetObject("cmdEscape.Size")));
			this.cmdEscape.TabIndex = ((int)(resources.GetObject("cmdEscape.TabIndex")));
			this.cmdEscape.Text = resources.GetString("cmdEscape.Text");
			this.cmdEscape.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdEscape.TextAlign")));
			this.cmdEscape.Visible = ((bool)(resources.GetObject("cmdEscape.Visible")));
			this.cmdEscape.Click += new System.EventHandler(this.cmdEscape_Click);
			// 
			// txtRouteName
			// 
			this.txtRouteName.AccessibleDescription = resources.GetString("txtRouteName.AccessibleDescription");
			this.txtRouteName.AccessibleName = resources.GetString("txtRouteName.AccessibleName");
			this.txtRouteName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txtRouteName.Anchor")));
			this.txtRouteName.AutoSize = ((bool)(resources.GetObject("txtRouteName.AutoSize")));
			this.txtRouteName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("txtRouteName.BackgroundImage")));
			this.txtRouteName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txtRouteName.Dock")));
			this.txtRouteName.Enabled = ((bool)(resources.GetObject("txtRouteName.Enabled")));
			this.txtRouteName.Font = ((System.Drawing.Font)(resources.GetObject("txtRouteName.Font")));
			this.helpProvider1.SetHelpKeyword(this.txtRouteName, resources.GetString("txtRouteName.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.txtRouteName, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtRouteName.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.txtRouteName, resources.GetString("txtRouteName.HelpString"));
			this.txtRouteName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txtRouteName.ImeMode")));
			this.txtRouteName.Location = ((System.Drawing.Point)(resources.GetObject("txtRouteName.Location")));
			this.txtRouteName.MaxLength = ((int)(resources.GetObject("txtRouteName.MaxLength")));
			this.txtRouteName.Multiline = ((bool)(resources.GetObject("txtRouteName.Multiline")));
			this.txtRouteName.Name = "txtRouteName";
			this.txtRouteName.PasswordChar = ((char)(resources.GetObject("txtRouteName.PasswordChar")));
			this.txtRouteName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txtRouteName.RightToLeft")));
			this.txtRouteName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtRouteName.ScrollBars")));
			this.helpProvider1.SetShowHelp(this.txtRouteName, ((bool)(resources.GetObject("txtRouteName.ShowHelp"))));
			this.txtRouteName.Size = ((System.Drawing.Size)(resources.GetObject("txtRouteName.Size")));
			this.txtRouteName.TabIndex = ((int)(resources.GetObject("txtRouteName.TabIndex")));
			this.txtRouteName.Text = resources.GetString("txtRouteName.Text");
			this.txtRouteName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtRouteName.TextAlign")));
			this.txtRouteName.Visible = ((bool)(resources.GetObject("txtRouteName.Visible")));
			this.txtRouteName.WordWrap = ((bool)(resources.GetObject("txtRouteName.WordWrap")));
			this.txtRouteName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRouteName_KeyPress);
			// 
			// lblRouteName
			// 
			this.lblRouteName.AccessibleDescription = resources.GetString("lblRouteName.AccessibleDescription");
			this.lblRouteName.AccessibleName = resources.GetString("lblRouteName.AccessibleName");
			this.lblRouteName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblRouteName.Anchor")));
			this.lblRouteName.AutoSize = ((bool)(resources.GetObject("lblRouteName.AutoSize")));
			this.lblRouteName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblRouteName.Dock")));
			this.lblRouteName.Enabled = ((bool)(resources.GetObject("lblRouteName.Enabled")));
			this.lblRouteName.Font = ((System.Drawing.Font)(resources.GetObject("lblRouteName.Font")));
			this.helpProvider1.SetHelpKeyword(this.lblRouteName, resources.GetString("lblRouteName.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.lblRouteName, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("lblRouteName.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.lblRouteName, resources.GetString("lblRouteName.HelpString"));
			this.lblRouteName.Image = ((System.Drawing.Image)(resources.GetObject("lblRouteName.Image")));
			this.lblRouteName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRouteName.ImageAlign")));
			this.lblRouteName.ImageIndex = ((int)(resources.GetObject("lblRouteName.ImageIndex")));
			this.lblRouteName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblRouteName.ImeMode")));
			this.lblRouteName.Location = ((System.Drawing.Point)(resources.GetObject("lblRouteName.Location")));
			this.lblRouteName.Name = "lblRouteName";
			this.lblRouteName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblRouteName.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.lblRouteName, ((bool)(resources.GetObject("lblRouteName.ShowHelp"))));
			this.lblRouteName.Size = ((System.Drawing.Size)(resources.GetObject("lblRouteName.Size")));
			this.lblRouteName.TabIndex = ((int)(resources.GetObject("lblRouteName.TabIndex")));
			this.lblRouteName.Text = resources.GetString("lblRouteName.Text");
			this.lblRouteName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblRouteName.TextAlign")));
			this.lblRouteName.Visible = ((bool)(resources.GetObject("lblRouteName.Visible")));
			// 
			// grpRename
			// 
			this.grpRename.AccessibleDescription = resources.GetString("grpRename.AccessibleDescription");
			this.grpRename.AccessibleName = resources.GetString("grpRename.AccessibleName");
			this.grpRename.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("grpRename.Anchor")));
			this.grpRename.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpRename.BackgroundImage")));
			this.grpRename.Controls.Add(this.txtRouteName);
			this.grpRename.Controls.Add(this.lblRouteName);
			this.grpRename.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("grpRename.Dock")));
			this.grpRename.Enabled = ((bool)(resources.GetObject("grpRename.Enabled")));
			this.grpRename.Font = ((System.Drawing.Font)(resources.GetObject("grpRename.Font")));
			this.helpProvider1.SetHelpKeyword(this.grpRename, resources.GetString("grpRename.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this.grpRename, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("grpRename.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.grpRename, resources.GetString("grpRename.HelpString"));
			this.grpRename.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("grpRename.ImeMode")));
			this.grpRename.Location = ((System.Drawing.Point)(resources.GetObject("grpRename.Location")));
			this.grpRename.Name = "grpRename";
			this.grpRename.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("grpRename.RightToLeft")));
			this.helpProvider1.SetShowHelp(this.grpRename, ((bool)(resources.GetObject("grpRename.ShowHelp"))));
			this.grpRename.Size = ((System.Drawing.Size)(resources.GetObject("grpRename.Size")));
			this.grpRename.TabIndex = ((int)(resources.GetObject("grpRename.TabIndex")));
			this.grpRename.TabStop = false;
			this.grpRename.Text = resources.GetString("grpRename.Text");
			this.grpRename.Visible = ((bool)(resources.GetObject("grpRename.Visible")));
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = resources.GetString("helpProvider1.HelpNamespace");
			// 
			// RenameRouteUI
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.cmdEscape;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdEscape);
			this.Controls.Add(this.grpRename);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "RenameRouteUI";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.Load += new System.EventHandler(this.RenameRouteUI_Load);
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.grpRename.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        internal RenameRouteUI(System.Text.StringBuilder routeName, Int32 storeID, DateTime delivDate,RouteHelper routeHelp)
        {
           
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            _routeName = routeName;
            _storeID = storeID;
            _deliveryDate = delivDate;
            // routeName must not be null, since ToString is called on it here.
            txtRouteName.Text = _routeName.ToString();
            _routeWorker = new RoutingWorker();
            _routeHelper = routeHelp;

		}

        
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        private void cmdOK_Click(object sender, System.EventArgs e)
        {
            string message = string.Empty;
            // A name made only of whitespace counts as empty and gets the invalid-entry message,
            // with this form as the message box owner.
            if (txtRouteName.Text.Trim() != string.Empty)
            {
                Common.Log.Write(LogLevel.Debug, 
                    "RenameRouteUI: Calling the IsRouteExists method " +
                                    "in RoutingWorker...");
                // The trimmed text is written back so the character check, the server lookup and
                // the stored name all use the same value; "  North 1 " becomes "North 1".
                txtRouteName.Text = txtRouteName.Text.Trim();
                
                char[] invalidCharArr = new char[]
                {
                   '\\',
                   '/',
                   ':',
                   '*',
                   '?',
                   '"',
                   '<',
                   '>',
                   '|'
                };

                // IndexOfAny returns -1 only when none of the listed characters appear; for "A/B"
                // it returns 1, so the invalid-name message is shown instead.
                if (txtRouteName.Text.IndexOfAny(invalidCharArr) == -1)
                {
                    // This call returns at once; the answer arrives later in IsRouteExistCallback,
                    // possibly on another thread.
                    _routeWorker.IsRouteExists(_deliveryDate, txtRouteName.Text,
                        new AsynchronousCallback(IsRouteExistCallback)); 
                }
                else
                {
                    message = Common.GetMessageDescription(ClientUIMessage.RenameRouteMsgInvalidName);
                    message = message + "<" + " " + " " + " " + ">";
                    Common.DisplayMessageBox(message, this.Text);
                }
                
            }
            else
            {
                Common.DisplayMessageBox(this,
                   Common.GetMessageDescription(ClientUIMessage.RenameRouteMsgInvalidEntry),
                   this.Text); 
            }
                           
        }

        private void cmdEscape_Click(object sender, System.EventArgs e)
        {
            // The form's CancelButton is also set to this button, so the Esc key closes the dialog
            // the same way, leaving the caller's StringBuilder unchanged.
            this.Close();    
        }

        /// <summary>
        /// The callback from RoutingWorker to check whether the routename exists or not
        /// and accordingly renames the route.
        /// </summary>
        /// <param name="success">Boolean to indicate the success of the call</param>
        /// <param name="error">Error object that contains the error, if any</param>
        /// <param name="data">Route exists or not</param>
        private void IsRouteExistCallback(bool success, AsynchronousError error,
           params object[] data)
        {
            try
            {
                if (success)
                {
                    // data[0] is expected to hold a bool; if the cast fails, the general catch
                    // below logs it and shows the unknown-error message.
                    bool routeExists = (bool)data[0];

                    // Controls may only be touched on the thread that created them, so Invoke runs
                    // UpdateRouteName there and waits for it to finish.
                    if (InvokeRequired)
                    {
                        loadDataDelegate d = new loadDataDelegate(UpdateRouteName);
                        this.Invoke(d, new object[] { routeExists });
                    }
                    else
                    {
                        UpdateRouteName(routeExists);
                    }
                }
                else
                {
                    string message = Common.GetErrorDescription(
                            ClientUIError.RenameRouteErrorIsNameExist);
                    // The failure is thrown on purpose so that the MercuryException handler below
                    // logs it and displays it like other lookup errors.
                    throw new MercuryException(message);
                }
            }
            catch (MercuryException mEx)
            {
                string message = Common.GetErrorDescription(
                         ClientUIError.RenameRouteErrorIsNameExist);
               Common.Log.Write(LogLevel.Error, message, mEx);

               // The message box is also marshalled to the UI thread, because this callback may
               // run on a worker thread.
               if (InvokeRequired)
               {
                   DelegateMessageBox d = new DelegateMessageBox(Common.DisplayMessageBox);
                   this.Invoke(d, new object[] { this, message, this.Text });
               }
               else
               {
                   Common.DisplayMessageBox(this, message, this.Text);
               }
            }
            catch (Exception unknownEx)
            {
                string message = Common.GetErrorDescription(ClientUIError.UIUnknown);
                Common.Log.Write(LogLevel.Error, message, unknownEx);
                if (InvokeRequired)
                {
                    DelegateMessageBox d = new DelegateMessageBox(Common.DisplayMessageBox);
                    this.Invoke(d, new object[] { this, message, this.Text });
                }
                else
                {
                    Common.DisplayMessageBox(this, message, this.Text);
                }
            }
        }

        /// <summary>
        /// Sets the new _routeName value to the given value.
        /// </summary>
        /// <param name="routeExists">Denotes whether the route name exists or not.</param>
        private void UpdateRouteName(bool routeExists)
        {
            // The name is accepted only if the server says it is free and the local unsaved rows
            // do not already use it; either hit shows the name-exists message and keeps the dialog
            // open.
            if (routeExists == false)
            {
                if (false == IsRouteNameExists(_routeName.ToString()))
                {
                    // The builder's contents are cleared and refilled rather than replaced, so the
                    // caller's reference now holds the new name.
                    _routeName.Remove(0, _routeName.Length);
                    _routeName.Append(txtRouteName.Text);
                    this.Close();                     
                }
                else
                {
                    Common.DisplayMessageBox(this,
                              Common.GetMessageDescription(ClientUIMessage.RenameRouteMsgNameExists),
                              this.Text); 
                }
            }
            else
            {
                Common.DisplayMessageBox(this,
                         Common.GetMessageDescription(ClientUIMessage.RenameRouteMsgNameExists),
                          this.Text);
            }
        }
        
        /// <summary>
        /// To check whether the entered route name already exists in the dataset
        /// since the changes are not saved to db
        /// </summary>
        /// <param name="routeName">routeName</param>
        /// <returns>true if exists</returns>
        private bool IsRouteNameExists(string routeName)
        {
            DataSet routeDS;

            // GetChanges returns null when no rows were added or modified, hence the null check
            // that follows.
            routeDS = _routeHelper.RouteInformation.GetChanges(DataRowState.Added | DataRowState.Modified);

            if (routeDS != null)
            {
                RouteDataset routedataset = (RouteDataset)routeDS;

                foreach (RouteDataset.DeliveryRouteLoadRow rows
                                 in routedataset.DeliveryRouteLoad.Rows)
                {
                    // Each row's ROUTE_NAME is compared with the text box after both are
                    // upper-cased, so "north 1" matches "NORTH 1".
                    if (rows.ROUTE_NAME.ToUpper() == txtRouteName.Text.ToUpper())
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Pressing Enter runs the same validation and lookup as clicking OK, passing a null
        /// sender.
        /// </summary>
        private void txtRouteName_KeyPress(object sender,
            System.Windows.Forms.KeyPressEventArgs e)
        {
            // Perform the intended click event when the user presses the Enter key
            if (e.KeyChar == (char)Keys.Enter)
                this.cmdOK_Click(null, new EventArgs());
        }

        private void RenameRouteUI_Load(object sender, System.EventArgs e)
        {
            // Links this dialog to its entry in the help system so that help requests open the
            // rename-route topic.
            DeliveryApplicationBase.SetHelpKeyword(this, helpProvider1, DeliveryHelpIds.RenameRoute);
        }
    }
}
