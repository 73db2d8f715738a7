/*
 * Provides a button column whose cells are a subclass carrying an Enabled flag. An enabled cell
 * paints as a normal button. A disabled one paints its own background, border, inactive button
 * face and grey text. Nothing here stops clicks on disabled cells, so click handlers have to check
 * Enabled themselves.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Button column whose cells can be switched off: a cell with Enabled false is drawn greyed.
    /// </summary>
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            // Cells of new rows are cloned from this template, so they start enabled.
            CellTemplate = new DataGridViewDisableButtonCell();
        }
    }

    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        /// <summary>
        /// The setter does not repaint anything. The cell only looks different once the grid
        /// redraws it.
        /// </summary>
        public bool Enabled { get; set; } = true;

        // The grid copies the template for each new row, so the copy has to keep the flag.
        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.Enabled = Enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            using (SolidBrush back = new SolidBrush(cellStyle.BackColor)) graphics.FillRectangle(back, cellBounds);
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            // The button is inset 2 pixels on each side. For example, a 100x22 cell gives a 96x18
            // button at (X+2, Y+2).
            Rectangle button = new Rectangle(cellBounds.X + 2, cellBounds.Y + 2, cellBounds.Width - 4, cellBounds.Height - 4);
            ControlPaint.DrawButton(graphics, button, ButtonState.Inactive);
            // Only string values are drawn, in the system's grey text colour.
            if (formattedValue is string text)
                TextRenderer.DrawText(graphics, text, cellStyle.Font, button, SystemColors.GrayText);
        }
    }
}
