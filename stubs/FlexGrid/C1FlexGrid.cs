// Replacement of the C1FlexGrid control, written from the program's calls; not the vendor's code.

namespace C1.Win.C1FlexGrid
{
	/// <summary>The grid control the forms create (see C1FlexGridBase for all it does).</summary>
	public class C1FlexGrid : C1FlexGridBase
	{
		public C1FlexGrid()
		{
		}
	}
}
