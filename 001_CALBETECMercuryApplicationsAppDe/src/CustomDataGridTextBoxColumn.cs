using System.Windows.Forms;

namespace CALBETEC.Mercury.Applications.AppDelivery
{
    /// <summary>
    /// Text column of the route builder's stops grid; it shows the column's value as text with
    /// the Format, FormatInfo and NullText the designer sets.
    /// </summary>
    internal class CustomDataGridTextBoxColumn : DataGridTextBoxColumn
    {
    }
}
