// Stand-in for the MapPoint 2004 map object model (Toolbars, Toolbar), written from the program's calls;
// no vendor source was used. The control's toolbars are numbered from 1; a toolbar keeps whether it is
// shown, and nothing is drawn.
using System;

namespace MapPoint
{
	/// <summary>
	/// The toolbars of the map control, numbered from 1.
	/// </summary>
	public class Toolbars
	{
		private const int TOOLBAR_COUNT = 4;

		private readonly Toolbar[] _items;

		internal Toolbars()
		{
			_items = new Toolbar[TOOLBAR_COUNT];
			for (int i = 0; i < _items.Length; i++)
			{
				_items[i] = new Toolbar();
			}
		}

		public int Count
		{
			get { return _items.Length; }
		}

		/// <summary>
		/// The toolbar at a number from 1 to Count.
		/// </summary>
		public Toolbar get_Item(ref object Index)
		{
			int number = Convert.ToInt32(Index);
			if (number < 1 || number > _items.Length)
			{
				throw new ArgumentOutOfRangeException("Index", Index, "The toolbar number must be between 1 and the number of toolbars.");
			}
			return _items[number - 1];
		}
	}

	/// <summary>
	/// One toolbar of the map control.
	/// </summary>
	public class Toolbar
	{
		private bool _visible;

		/// <summary>
		/// Whether the toolbar is shown (kept only: nothing is drawn); a toolbar starts hidden.
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
	}
}
