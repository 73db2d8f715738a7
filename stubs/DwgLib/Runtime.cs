// Stand-in for the DWG library's runtime namespace (Autodesk.AutoCAD.Runtime): its exception type,
// run-time class info and the start-up call.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Error raised by the library (unreadable drawing, bad name, erased object...).</summary>
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    public class RXClass
    {
        internal RXClass(string name, string dxfName) { Name = name; DxfName = dxfName; }
        public string Name { get; }
        public string DxfName { get; }
    }

    public static class RuntimeSystem
    {
        /// <summary>Registers the host services (file lookup etc.); may be called again.</summary>
        public static void Initialize(HostApplicationServices host, int lcid)
        {
            HostApplicationServices.Current = host;
            HostApplicationServices.Lcid = lcid;
        }
    }
}
