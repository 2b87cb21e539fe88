/*
 * Numbers each row in its row header from 1 upwards, right-aligned and vertically centred in a
 * RowHeadersWidth-wide rectangle at the row's bounds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace b4_MK_MK_Msg_Out_Configuration
{
    /// <summary>
    /// DataGridView, das im Zeilenkopf jeder Zeile deren Nummer (ab 1) anzeigt.
    /// </summary>
    public class DataGridViewNummer : DataGridView
    {
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            // Calls the base first, so the number is drawn over the row that was already painted.
            base.OnRowPostPaint(e);
            Rectangle zeilenkopf = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), Font, zeilenkopf, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }
    }
}
