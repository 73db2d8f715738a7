using Autodesk.Revit.DB;

namespace RevitCompat
{
    /// <summary>
    /// The integer of an element id: newer host versions keep it as a long (ElementId.Value).
    /// </summary>
    public static class ElementIdExtensions
    {
        public static int GetInt(this ElementId id)
        {
            return (int)id.Value;
        }
    }
}
