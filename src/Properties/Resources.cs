// Pictures the forms read from the project resources. Only a blank placeholder is shipped.
namespace RevitToDWG.Properties
{
    internal static class Resources
    {
        // Door picture of the doors/windows tab (ExpConfig.pictureBox1).
        internal static System.Drawing.Bitmap Doors => new System.Drawing.Bitmap(200, 200);
    }
}
