// Stand-in for the XCtrls BitmapButton control, written from the program's calls; no vendor source was
// used. It is a Button that draws its text as a Button does and, over it, the image set for its state
// (normal, focused, mouse over, pressed, disabled). The border and shadow settings are kept only.
using System.Drawing;
using System.Windows.Forms;

namespace XCtrls
{
	/// <summary>
	/// A button showing one image per state.
	/// </summary>
	public class BitmapButton : Button
	{
		private const int IMAGE_MARGIN = 3;

		private Image _imageNormal;
		private Image _imageFocused;
		private Image _imageMouseOver;
		private Image _imagePressed;
		private Image _imageInactive;
		private bool _stretchImage;
		private bool _offsetPressedContent;
		private bool _mouseOver;
		private bool _pressed;

		public Color BorderColor { get; set; }
		public bool FocusRectangleEnabled { get; set; }
		public Color ImageBorderColor { get; set; }
		public bool ImageBorderEnabled { get; set; }
		public bool ImageDropShadow { get; set; }
		public Color InnerBorderColor { get; set; }
		public Color InnerBorderColor_Focus { get; set; }
		public Color InnerBorderColor_MouseOver { get; set; }
		public bool TextDropShadow { get; set; }

		/// <summary>The image in the normal state, and for any state without its own image.</summary>
		public Image ImageNormal
		{
			get { return _imageNormal; }
			set { _imageNormal = value; Invalidate(); }
		}

		public Image ImageFocused
		{
			get { return _imageFocused; }
			set { _imageFocused = value; Invalidate(); }
		}

		public Image ImageMouseOver
		{
			get { return _imageMouseOver; }
			set { _imageMouseOver = value; Invalidate(); }
		}

		public Image ImagePressed
		{
			get { return _imagePressed; }
			set { _imagePressed = value; Invalidate(); }
		}

		/// <summary>The image while the button is disabled.</summary>
		public Image ImageInactive
		{
			get { return _imageInactive; }
			set { _imageInactive = value; Invalidate(); }
		}

		/// <summary>Whether the image fills the button instead of being centred at its own size.</summary>
		public bool StretchImage
		{
			get { return _stretchImage; }
			set { _stretchImage = value; Invalidate(); }
		}

		/// <summary>Whether the image moves down and right by a pixel while pressed.</summary>
		public bool OffsetPressedContent
		{
			get { return _offsetPressedContent; }
			set { _offsetPressedContent = value; Invalidate(); }
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			_mouseOver = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			_mouseOver = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				_pressed = true;
				Invalidate();
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnEnabledChanged(System.EventArgs e)
		{
			Invalidate();
			base.OnEnabledChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Image image = CurrentImage();
			if (image == null)
			{
				return;
			}
			Rectangle area = Rectangle.Inflate(ClientRectangle, -IMAGE_MARGIN, -IMAGE_MARGIN);
			if (area.Width <= 0 || area.Height <= 0)
			{
				return;
			}
			Rectangle target;
			if (_stretchImage)
			{
				target = area;
			}
			else
			{
				target = new Rectangle(area.X + (area.Width - image.Width) / 2, area.Y + (area.Height - image.Height) / 2,
					image.Width, image.Height);
			}
			if (_pressed && _offsetPressedContent)
			{
				target.Offset(1, 1);
			}
			e.Graphics.DrawImage(image, target);
		}

		private Image CurrentImage()
		{
			Image image = null;
			if (!Enabled)
			{
				image = _imageInactive;
			}
			else if (_pressed)
			{
				image = _imagePressed;
			}
			else if (_mouseOver)
			{
				image = _imageMouseOver;
			}
			if (image == null && Enabled && Focused)
			{
				image = _imageFocused;
			}
			return image != null ? image : _imageNormal;
		}
	}
}
