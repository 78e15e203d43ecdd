// Stand-in for the MapPoint 2004 ActiveX control wrapper (AxMapPoint), written from the program's calls;
// no vendor source was used. The mapping program is a host and renderer that cannot be had here, so this
// is a plain Control (not an AxHost, which would need the registered control): it holds one map object
// model that keeps what the program sets, raises the events the forms wire, and draws no map.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxMapPoint
{
	/// <summary>
	/// Arguments of the SelectionChange event: the object now selected and the one selected before.
	/// </summary>
	public class _IMappointCtrlEvents_SelectionChangeEvent
	{
		public object pNewSelection;
		public object pOldSelection;

		public _IMappointCtrlEvents_SelectionChangeEvent(object pNewSelection, object pOldSelection)
		{
			this.pNewSelection = pNewSelection;
			this.pOldSelection = pOldSelection;
		}
	}

	public delegate void _IMappointCtrlEvents_SelectionChangeEventHandler(object sender, _IMappointCtrlEvents_SelectionChangeEvent e);

	/// <summary>
	/// Arguments of the BeforeClick event: the mouse button (1 left, 2 right, 4 middle), the shift state
	/// (1 Shift, 2 Ctrl, 4 Alt), the position in the control, and cancel to stop the click.
	/// </summary>
	public class _IMappointCtrlEvents_BeforeClickEvent
	{
		public int button;
		public int shift;
		public int x;
		public int y;
		public bool cancel;

		public _IMappointCtrlEvents_BeforeClickEvent(int button, int shift, int x, int y, bool cancel)
		{
			this.button = button;
			this.shift = shift;
			this.x = x;
			this.y = y;
			this.cancel = cancel;
		}
	}

	public delegate void _IMappointCtrlEvents_BeforeClickEventHandler(object sender, _IMappointCtrlEvents_BeforeClickEvent e);

	/// <summary>
	/// The map control of the forms. ActiveMap is one map for the life of the control.
	/// </summary>
	public class AxMappointControl : Control, ISupportInitialize
	{
		private const string NO_MAP_TEXT = "map not available";

		private MapPoint.Map _activeMap;
		private MapPoint.Toolbars _toolbars;
		private AxHost.State _ocxState;

		public event _IMappointCtrlEvents_SelectionChangeEventHandler SelectionChange;
		public event _IMappointCtrlEvents_BeforeClickEventHandler BeforeClick;

		public AxMappointControl()
		{
			BackColor = Color.Gray;
			ForeColor = Color.White;
			SetStyle(ControlStyles.ResizeRedraw, true);
			_activeMap = new MapPoint.Map(this);
			_toolbars = new MapPoint.Toolbars();
			_activeMap.SelectionChanged += new MapPoint.Map.SelectionChangedHandler(OnMapSelectionChanged);
		}

		/// <summary>
		/// The map shown by the control.
		/// </summary>
		public MapPoint.Map ActiveMap
		{
			get { return _activeMap; }
		}

		/// <summary>
		/// The control's toolbars (which of them are shown).
		/// </summary>
		public MapPoint.Toolbars Toolbars
		{
			get { return _toolbars; }
		}

		/// <summary>
		/// The saved state the designer code assigns from the form's resources (null when the resources
		/// hold none). It is kept and not read: there is no control state to restore.
		/// </summary>
		public AxHost.State OcxState
		{
			get { return _ocxState; }
			set { _ocxState = value; }
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}

		private void OnMapSelectionChanged(object newSelection, object oldSelection)
		{
			if (SelectionChange != null)
			{
				SelectionChange(this, new _IMappointCtrlEvents_SelectionChangeEvent(newSelection, oldSelection));
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (BeforeClick != null)
			{
				int button = 0;
				if ((e.Button & MouseButtons.Left) != 0) button |= 1;
				if ((e.Button & MouseButtons.Right) != 0) button |= 2;
				if ((e.Button & MouseButtons.Middle) != 0) button |= 4;
				int shift = 0;
				if ((ModifierKeys & Keys.Shift) != 0) shift |= 1;
				if ((ModifierKeys & Keys.Control) != 0) shift |= 2;
				if ((ModifierKeys & Keys.Alt) != 0) shift |= 4;
				_IMappointCtrlEvents_BeforeClickEvent args = new _IMappointCtrlEvents_BeforeClickEvent(button, shift, e.X, e.Y, false);
				BeforeClick(this, args);
				if (args.cancel)
				{
					return;
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			TextRenderer.DrawText(e.Graphics, NO_MAP_TEXT, Font, ClientRectangle, ForeColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}
	}
}
