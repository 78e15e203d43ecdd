/*
 * Acts as a multi-select drop-down. A read-only text box shows the chosen item descriptions, and a
 * MultiSimple list box below it appears when the control grows from 20 to 92 pixels high. AllItems
 * fills the list rows together with a parallel ID list, so list index i maps to an ID, and
 * GetSelectedItems turns the selected indices back into items through that ID. SelectedItems goes
 * the other way and pushes a selection into the list and the text. The button and a click on the
 * text box toggle the list and flip _showListBox. Closing the list rebuilds the text and can raise
 * the custom visibility event.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CALBETEC.Mercury.Common;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// Summary description for MultiSelectComboBoxCtrl.
    /// </summary>
    public class MultiSelectComboBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Collapsed height, matching the 20-pixel text box.
        /// </summary>
        private const int INITIAL_CONTROL_SIZE = 20;
        /// <summary>
        /// Expanded height, enough for the list box placed at y 22 with a height of 69.
        /// </summary>
        private const int CONTROL_SIZE_WITH_LISTBOX = 92;
        /// <summary>
        /// Placed between descriptions, never after the last one.
        /// </summary>
        private const string COMMA_SEPARATOR = ", ";

        private System.Windows.Forms.TextBox txtSelectedItems;
        private System.Windows.Forms.Button cmdDropDown;
        //Required designer variable.
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// True means the next toggle closes the list. Load sets it while the list is still hidden,
        /// so the first toggle after load runs the closing branch and leaves the list hidden.
        /// </summary>
        private bool _showListBox;
        private System.Collections.ArrayList _allItems = new System.Collections.ArrayList();
        /// <summary>
        /// The setter replaces this reference, so callers share the list they pass in.
        /// </summary>
        private System.Collections.ArrayList _selectedItems = new System.Collections.ArrayList();
        private System.Windows.Forms.ErrorProvider _errorProvider = new ErrorProvider();
        private System.Windows.Forms.ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Parallel to the list box rows: entry i is the ID of row i. Items whose Description is
        /// null are left out of both.
        /// </summary>
        private System.Collections.ArrayList _alItemIDs = new ArrayList();
        private System.Windows.Forms.ListBox lstItems;
        private bool _showList;

        /// <summary>
        /// Subscribed through the public MultiSelectComboBoxCustomEvent accessors.
        /// </summary>
        private event ListBoxVisibleHandler ListBoxVisibleChangedEvent;

        public MultiSelectComboBox()
        {
            InitializeComponent();

            Graphics g = CreateGraphics();
            // At 120 DPI the button is widened by 3 pixels toward the left.
            if (g.DpiX == 120)
            {
                cmdDropDown.Left = cmdDropDown.Left - 3;
                cmdDropDown.Width = cmdDropDown.Width + 3;
            }
        }

        public void Clear()
        {
            _allItems.Clear();
            _selectedItems.Clear();
            txtSelectedItems.Text = String.Empty;
            lstItems.Items.Clear();
        }

        /// <summary>
        /// Selects the first item in the combo box, and updates the text box
        /// to reflect the change.
        /// </summary>
        public void SelectFirstItem()
        {
            // Needs at least one list row.
            lstItems.SetSelected(0, true);
            GetSelectedItemsToTextBox();
        }

        /// <summary>
        /// Hides the list without raising the visibility event; GetSelectedItemsToTextBox has
        /// already set the height back to 20.
        /// </summary>
        public void Collapse()
        {
            GetSelectedItemsToTextBox();
            lstItems.Visible = false;
            _showListBox = false;
        }

        /// <summary>
        /// The button ends up at the text box's right edge: with width 200 and a 16-pixel button it
        /// sits at x 184. At 120 DPI each call widens the button by another 3 pixels.
        /// </summary>
        public void SetWidth(int width)
        {
            Width = width;
            txtSelectedItems.Width = width;
            lstItems.Width = width;
            Graphics g = CreateGraphics();
            if (g.DpiX == 120)
            {
                cmdDropDown.Left = cmdDropDown.Left - 3;
                cmdDropDown.Width = cmdDropDown.Width + 3;
            }
            cmdDropDown.Location = new System.Drawing.Point(txtSelectedItems.Location.X + txtSelectedItems.Width - cmdDropDown.Width, cmdDropDown.Location.Y);
        }
        public ArrayList SelectedItems
        {
            get
            {
                return this._selectedItems;
            }
            set
            {
                // Marks each item's row as selected and rewrites the text; see SetSelectedItems
                // for what happens to IDs that have no row.
                _selectedItems = value;
                SetSelectedItems();
                _showListBox = false;
            }
        }

        public ArrayList AllItems
        {
            get { return _allItems; }
            // The list box rows are replaced with the IDs, so that row and ID stay aligned.
            set
            {
                // Rebuilds the rows from descriptions and _alItemIDs from the matching IDs in the
                // same order. _selectedItems is not changed.
                _allItems = value;
                _alItemIDs.Clear();
                lstItems.Items.Clear();
                foreach (SingleMultiSelectComboBoxItem oItem in _allItems)
                {
                    if (oItem.Description != null)
                    {
                        lstItems.Items.Add(oItem.Description);
                        _alItemIDs.Add(oItem.ID);
                    }
                }
                _showListBox = false;
            }
        }

        public ErrorProvider ErrorProvider
        {
            // Cleared whenever the list is opened.
            get { return this._errorProvider; }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        public event ListBoxVisibleHandler MultiSelectComboBoxCustomEvent
        {
            // Both accessors pass the handler on to the private event.
            add { ListBoxVisibleChangedEvent += new ListBoxVisibleHandler(value); }
            remove { ListBoxVisibleChangedEvent -= new ListBoxVisibleHandler(value); }
        }
        private void GetSelectedItems()
        {
            // Rebuilt from the list's selected indices in ascending order: index, then ID through
            // _alItemIDs, then the first item in _allItems with that ID. Duplicate IDs resolve to
            // the first match.
            _selectedItems.Clear();
            string strListBoxItem = String.Empty;
            int intListBoxItemIndex = -1;
            int intListBoxItemID = -1;
            foreach (object o in lstItems.SelectedIndices)
            {
                if (o != null)
                {
                    intListBoxItemIndex = (int)o;
                    intListBoxItemID = (int)_alItemIDs[intListBoxItemIndex];
                    foreach (SingleMultiSelectComboBoxItem item in _allItems)
                    {
                        if (item.ID == intListBoxItemID)
                        {
                            _selectedItems.Add(item);
                            break;
                        }
                    }
                }
            }
        }

        private void GetSelectedItemsToTextBox()
        {
            string strListBoxItem = null;
            int intListBoxItemCount = 1;

            GetSelectedItems();

            foreach (SingleMultiSelectComboBoxItem oListBoxItem in _selectedItems)
            {
                strListBoxItem += oListBoxItem.Description;
                // The counter matches Count only at the last item, so A, B, C gives "A, B, C". An
                // empty selection gives an empty string.
                if (this._selectedItems.Count != intListBoxItemCount)
                {
                    strListBoxItem += COMMA_SEPARATOR;
                    intListBoxItemCount += 1;
                }
            }

            if (strListBoxItem == null)
                strListBoxItem = String.Empty;

            this.txtSelectedItems.Text = strListBoxItem;

            // Writing the text also collapses the control.
            this.Height = INITIAL_CONTROL_SIZE;
        }

        /// <summary>
        /// Same as the parameterless overload, but also raises ListBoxVisibleChangedEvent when
        /// somebody has subscribed.
        /// </summary>
        private void GetSelectedItemsToTextBox(object sender, System.EventArgs e)
        {
            string strListBoxItem = null;
            int intListBoxItemCount = 1;

            GetSelectedItems();

            foreach (SingleMultiSelectComboBoxItem oListBoxItem in _selectedItems)
            {
                strListBoxItem += oListBoxItem.Description;
                if (this._selectedItems.Count != intListBoxItemCount)
                {
                    strListBoxItem += COMMA_SEPARATOR;
                    intListBoxItemCount += 1;
                }
            }

            if (strListBoxItem == null)
                strListBoxItem = String.Empty;

            this.txtSelectedItems.Text = strListBoxItem;

            this.Height = INITIAL_CONTROL_SIZE;

            // The control is passed as sender, along with the caller's event args.
            if (ListBoxVisibleChangedEvent != null)
                ListBoxVisibleChangedEvent(this, e);

        }
        private void SetSelectedItems()
        {
            // Clears the list selection first, so only the items in _selectedItems stay selected.
            // An item whose ID has no row makes IndexOf return -1, which SetSelected rejects with
            // an exception.
            this.lstItems.ClearSelected();

            string strListBoxItem = null;
            int intListBoxItemCount = 1;
            int intListBoxIndex;

            foreach (SingleMultiSelectComboBoxItem oListBoxItem in _selectedItems)
            {
                strListBoxItem += oListBoxItem.Description;

                if (this._selectedItems.Count != intListBoxItemCount)
                {
                    strListBoxItem += COMMA_SEPARATOR;
                    intListBoxItemCount += 1;
                }

                intListBoxIndex = this._alItemIDs.IndexOf(oListBoxItem.ID);
                this.lstItems.SetSelected(intListBoxIndex, true);
            }

            txtSelectedItems.Text = strListBoxItem;
        }

        private void cmdDropDown_Click(object sender, System.EventArgs e)
        {
            if (!_showListBox)
            {
                // Grows the control and brings it to the front so the list can show over sibling
                // controls. The list selection is synced from _selectedItems again only when the
                // text is not blank.
                this.Height = CONTROL_SIZE_WITH_LISTBOX;
                lstItems.Visible = true;
                BringToFront();
                if (txtSelectedItems.Text.Trim() != String.Empty)
                    SetSelectedItems();

                this._errorProvider.SetError(this, String.Empty);
            }
            else
            {

                // Closing reads the list selection into the text and raises the visibility event.
                GetSelectedItemsToTextBox(this, e);
                lstItems.Visible = false;
            }
            _showListBox = !_showListBox;
        }

        private void MultiSelectComboBoxCtrl_Load(object sender, System.EventArgs e)
        {
            this.Height = INITIAL_CONTROL_SIZE;
            // Zero delays make the tooltip appear at once.
            _toolTip.InitialDelay = 0;
            _toolTip.ReshowDelay = 0;

            _showListBox = true;
        }

        /// <summary>
        /// Same toggle as the button, but it closes through the overload that raises no event, and
        /// then raises the event after either branch.
        /// </summary>
        private void txtSelectedItems_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!_showListBox)
            {
                this.Height = CONTROL_SIZE_WITH_LISTBOX;
                lstItems.Visible = true;
                BringToFront();
                if (txtSelectedItems.Text.Trim() != String.Empty)
                    SetSelectedItems();

                this._errorProvider.SetError(this, String.Empty);
            }
            else
            {

                GetSelectedItemsToTextBox();
                lstItems.Visible = false;
            }

            // Raised on both open and close, when a handler has been added.
            if (ListBoxVisibleChangedEvent != null)
                ListBoxVisibleChangedEvent(this, e);

            _showListBox = !_showListBox;
        }

        private void txtSelectedItems_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                string st = string.Empty;
                int no = 1;

                // Builds a tooltip with one description per line; the counter only advances for
                // non-null items.
                foreach (SingleMultiSelectComboBoxItem item in this._selectedItems)
                {
                    if (item != null)
                    {
                        st += item.Description;
                        if (this._selectedItems.Count != no)
                            st += "\n";
                        no += 1;
                    }//end of if
                }// end of for
                this._toolTip.SetToolTip(this.txtSelectedItems, st);
            }//end of try
            catch (NullReferenceException n)
            {
                throw new NullReferenceException(n.Message);
            }
        }

        private void MultiSelectComboBoxCtrl_Leave(object sender, System.EventArgs e)
        {
            // The click handler toggles first: an open list is read back and the event raised,
            // while a closed one is briefly opened and synced. Both cases then collapse.
            cmdDropDown_Click(sender, e);
            this.Height = INITIAL_CONTROL_SIZE;
            lstItems.Visible = false;
            _showListBox = false;
        }

        private void MultiSelectComboBox_EnabledChanged(object sender, System.EventArgs e)
        {
            // txtSelectedItems.Enabled is false whenever this control is disabled, so the back
            // color follows the control's state.
            if (this.txtSelectedItems.Enabled)
                this.txtSelectedItems.BackColor = Color.White;
            else
                this.txtSelectedItems.BackColor = Color.FromKnownColor(KnownColor.ControlLight);
        }

        private void txtSelectedItems_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The key and modifier names are compared as strings. Ctrl+A selects every row, but
            // the text only changes when the list closes. Ctrl+D clears every row and the text.
            // Both need the list to be visible and more than one item.
            if (this.lstItems.Visible && this._allItems.Count > 1)
            {
                if (((object)e.KeyCode).ToString() == "A" && ((object)e.Modifiers).ToString() == "Control")
                {
                    for (int x = 0; x < lstItems.Items.Count; x++)
                    {
                        this.lstItems.SetSelected(x, true);
                    }
                }
                else if (((object)e.KeyCode).ToString() == "D" && ((object)e.Modifiers).ToString() == "Control")
                {
                    for (int x = 0; x < lstItems.Items.Count; x++)
                    {
                        this.lstItems.SetSelected(x, false);
                    }
                    txtSelectedItems.Text = string.Empty;
                }
            }
        }

        private void lstItems_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Same Ctrl+A and Ctrl+D handling as the text box, for keys typed while the list has
            // focus.
            if (this.lstItems.Visible && this._allItems.Count > 1)
            {
                if (((object)e.KeyCode).ToString() == "A" && ((object)e.Modifiers).ToString() == "Control")
                {
                    for (int x = 0; x < lstItems.Items.Count; x++)
                    {
                        this.lstItems.SetSelected(x, true);
                    }
                }
                else if (((object)e.KeyCode).ToString() == "D" && ((object)e.Modifiers).ToString() == "Control")
                {
                    for (int x = 0; x < lstItems.Items.Count; x++)
                    {
                        this.lstItems.SetSelected(x, false);
                    }
                    txtSelectedItems.Text = string.Empty;
                }
            }
        }

        private void cmdDropDown_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Same Ctrl+A and Ctrl+D handling, for keys typed while the button has focus.
            if (this.lstItems.Visible && this._allItems.Count > 1)
            {
                if (((object)e.KeyCode).ToString() == "A" && ((object)e.Modifiers).ToString() == "Control")
                {
                    for (int x = 0; x < lstItems.Items.Count; x++)
                    {
                        this.lstItems.SetSelected(x, true);
                    }
                }
                else if (((object)e.KeyCode).ToString() == "D" && ((object)e.Modifiers).ToString() == "Control")
                {
                    for (int x = 0; x < lstItems.Items.Count; x++)
                    {
                        this.lstItems.SetSelected(x, false);
                    }
                    txtSelectedItems.Text = string.Empty;
                }
            }
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSelectComboBox));
            this.txtSelectedItems = new System.Windows.Forms.TextBox();
            this.lstItems = new System.Windows.Forms.ListBox();
            this.cmdDropDown = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtSelectedItems
            // 
            this.txtSelectedItems.BackColor = System.Drawing.SystemColors.Window;
            this.txtSelectedItems.Location = new System.Drawing.Point(0, 0);
            this.txtSelectedItems.Name = "txtSelectedItems";
            this.txtSelectedItems.ReadOnly = true;
            this.txtSelectedItems.Size = new System.Drawing.Size(140, 20);
            this.txtSelectedItems.TabIndex = 0;
            this.txtSelectedItems.MouseMove += new System.Windows.Forms.MouseEventHandler(this.txtSelectedItems_MouseMove);
            this.txtSelectedItems.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtSelectedItems_KeyUp);
            this.txtSelectedItems.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtSelectedItems_MouseUp);
            // 
            // lstItems
            // 
            this.lstItems.BackColor = System.Drawing.SystemColors.Window;
            this.lstItems.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lstItems.Location = new System.Drawing.Point(0, 22);
            this.lstItems.Name = "lstItems";
            this.lstItems.ScrollAlwaysVisible = true;
            this.lstItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstItems.Size = new System.Drawing.Size(140, 69);
            this.lstItems.TabIndex = 1;
            this.lstItems.TabStop = false;
            this.lstItems.Visible = false;
            this.lstItems.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstItems_KeyUp);
            // 
            // cmdDropDown
            // 
            this.cmdDropDown.BackColor = System.Drawing.SystemColors.ControlLight;
            this.cmdDropDown.Image = ((System.Drawing.Image)(resources.GetObject("cmdDropDown.Image")));
            this.cmdDropDown.Location = new System.Drawing.Point(122, 2);
            this.cmdDropDown.Name = "cmdDropDown";
            this.cmdDropDown.Size = new System.Drawing.Size(16, 17);
            this.cmdDropDown.TabIndex = 2;
            this.cmdDropDown.TabStop = false;
            this.cmdDropDown.UseVisualStyleBackColor = false;
            this.cmdDropDown.Click += new System.EventHandler(this.cmdDropDown_Click);
            this.cmdDropDown.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cmdDropDown_KeyUp);
            // 
            // MultiSelectComboBox
            // 
            this.Controls.Add(this.cmdDropDown);
            this.Controls.Add(this.lstItems);
            this.Controls.Add(this.txtSelectedItems);
            this.Name = "MultiSelectComboBox";
            this.Size = new System.Drawing.Size(140, 92);
            this.Load += new System.EventHandler(this.MultiSelectComboBoxCtrl_Load);
            this.Leave += new System.EventHandler(this.MultiSelectComboBoxCtrl_Leave);
            this.EnabledChanged += new System.EventHandler(this.MultiSelectComboBox_EnabledChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
