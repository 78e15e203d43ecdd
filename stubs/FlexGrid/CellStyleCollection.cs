// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.
// The grid's named styles, read from the style string the designer code passes:
// "Name{Key:Value;Key:Value;}\tName{...}\t". Only the colours are used (BackColor and ForeColor
// of the Normal, Fixed, Highlight and EmptyArea styles); other keys are kept but not applied.

using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1FlexGrid
{
	public class CellStyleCollection
	{
		private Dictionary<string, Dictionary<string, string>> _styles =
			new Dictionary<string, Dictionary<string, string>>();

		/// <summary>Reads a style string; null or an empty string gives the default look.</summary>
		public CellStyleCollection(string styleString)
		{
			if (styleString == null)
				return;
			foreach (string entry in styleString.Split('\t'))
			{
				int open = entry.IndexOf('{');
				int close = entry.LastIndexOf('}');
				if (open <= 0 || close < open)
					continue;
				Dictionary<string, string> keys = new Dictionary<string, string>();
				foreach (string pair in entry.Substring(open + 1, close - open - 1).Split(';'))
				{
					int colon = pair.IndexOf(':');
					if (colon > 0)
						keys[pair.Substring(0, colon).Trim()] = pair.Substring(colon + 1).Trim();
				}
				_styles[entry.Substring(0, open).Trim()] = keys;
			}
		}

		/// <summary>The colour a style gives for a key ("BackColor"/"ForeColor"), or the fallback.</summary>
		internal Color GetColor(string style, string key, Color fallback)
		{
			Dictionary<string, string> keys;
			string text;
			if (!_styles.TryGetValue(style, out keys) || !keys.TryGetValue(key, out text))
				return fallback;
			Color color = Color.FromName(text);
			if (color.IsKnownColor)
				return color;
			try
			{
				return ColorTranslator.FromHtml(text);
			}
			catch (System.Exception)
			{
				return fallback;
			}
		}
	}
}
