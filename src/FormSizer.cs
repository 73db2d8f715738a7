using System.Drawing;
using System.Windows.Forms;

namespace RevitToDWG
{
    public static class FormSizer
    {
        /// <summary>
        /// The rectangle around the child controls of container, in its client coordinates.
        /// Hidden children count only with includeHidden.
        /// </summary>
        public static Rectangle GetOuterBounds(Control container, bool includeHidden)
        {
            Rectangle bounds = Rectangle.Empty;
            foreach (Control c in container.Controls)
            {
                if (!includeHidden && !c.Visible) continue;
                bounds = bounds.IsEmpty ? c.Bounds : Rectangle.Union(bounds, c.Bounds);
            }
            return bounds;
        }
    }
}
