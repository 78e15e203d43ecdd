// Stand-in for Microsoft Excel's automation interface (the type library's Excel namespace and the
// interop assembly's Microsoft.Office.Interop.Excel namespace), written from the program's calls; no
// vendor source was used. Excel is a host program that cannot be had here: this keeps the workbooks the
// program opens in memory, and printing writes the active sheet as text to a file in the temp folder.
using System;
using System.Collections;
using System.IO;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// The application's members.
	/// </summary>
	public interface _Application
	{
		bool Visible { get; set; }
		global::Excel.Workbooks Workbooks { get; }
		void Quit();
	}
}

namespace Excel
{
	public interface Application : Microsoft.Office.Interop.Excel._Application
	{
	}

	/// <summary>
	/// A new, invisible application with no workbook open.
	/// </summary>
	public class ApplicationClass : Application
	{
		private readonly Workbooks _workbooks = new Workbooks();
		private bool _visible;

		/// <summary>
		/// Whether the application window is shown (kept only: there is no window).
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		public Workbooks Workbooks
		{
			get { return _workbooks; }
		}

		/// <summary>
		/// Ends the application, closing its workbooks without saving.
		/// </summary>
		public void Quit()
		{
			_workbooks.CloseAll();
		}
	}

	/// <summary>
	/// The open workbooks.
	/// </summary>
	public class Workbooks
	{
		private readonly ArrayList _items = new ArrayList();

		internal Workbooks()
		{
		}

		/// <summary>
		/// Opens a workbook file. The file must exist, but its contents cannot be read here: the workbook
		/// opens with one empty sheet. The other arguments are accepted and not used.
		/// </summary>
		public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
			object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter,
			object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
		{
			if (!File.Exists(Filename))
			{
				throw new FileNotFoundException("The workbook file was not found.", Filename);
			}
			Workbook workbook = new Workbook(this, Path.GetFileName(Filename));
			_items.Add(workbook);
			return workbook;
		}

		internal void Remove(Workbook workbook)
		{
			_items.Remove(workbook);
		}

		internal void CloseAll()
		{
			_items.Clear();
		}
	}

	/// <summary>
	/// An open workbook with its sheet.
	/// </summary>
	public class Workbook
	{
		private static int _printCount;

		private readonly Workbooks _parent;
		private readonly string _name;
		private readonly Worksheet _activeSheet = new Worksheet();

		internal Workbook(Workbooks parent, string name)
		{
			_parent = parent;
			_name = name;
		}

		/// <summary>
		/// The sheet in use, a Worksheet.
		/// </summary>
		public object ActiveSheet
		{
			get { return _activeSheet; }
		}

		/// <summary>
		/// Prints the active sheet: its cells from A1 to the last one written, one line per row with the
		/// cells separated by tabs (line breaks inside a cell become " | "), go to a new text file in the
		/// temp folder, whose name is written to the console. The arguments are accepted and not used.
		/// </summary>
		public object PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter,
			object PrintToFile, object Collate, object PrToFileName)
		{
			int number = System.Threading.Interlocked.Increment(ref _printCount);
			string path = Path.Combine(Path.GetTempPath(), "excel-printout-"
				+ DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + number + ".txt");
			File.WriteAllText(path, _activeSheet.ToText());
			Console.WriteLine("printed " + _name + " to " + path);
			return null;
		}

		/// <summary>
		/// Closes the workbook. Nothing is ever saved: there is no workbook file to write.
		/// </summary>
		public void Close(object SaveChanges, object Filename, object RouteWorkbook)
		{
			_parent.Remove(this);
		}
	}
}
