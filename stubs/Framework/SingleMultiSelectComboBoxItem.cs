// Stand-in for the framework's SingleMultiSelectComboBoxItem, written from the program's calls.

namespace CALBETEC.Mercury.Common
{
	/// <summary>
	/// One entry of a multi-select combo box: the id the program works with and the text the
	/// list shows.
	/// </summary>
	public class SingleMultiSelectComboBoxItem
	{
		private int _id;
		private string _description;

		/// <summary>
		/// The id of the entry.
		/// </summary>
		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// The text shown for the entry.
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
	}
}
