// Stand-in for namespaces of the DWG library that the add-in only imports (nothing of them is
// used): one placeholder type each, named so that it clashes with nothing.
namespace Autodesk.AutoCAD.ApplicationServices { public static class DwgLibAppServicesNs { } }
namespace Autodesk.AutoCAD.Windows { public static class DwgLibWindowsNs { } }
namespace Autodesk.AutoCAD.Interop { public static class DwgLibInteropNs { } }
namespace Autodesk.AutoCAD.Interop.Common { public static class DwgLibInteropCommonNs { } }
namespace Autodesk.AutoCAD.Internal { public static class DwgLibInternalNs { } }
namespace Autodesk.AutoCAD.Internal.PropertyInspector { public static class DwgLibPropertyInspectorNs { } }
namespace Autodesk.AutoCAD.GraphicsInterface { public static class DwgLibGraphicsInterfaceNs { } }
namespace Autodesk.AutoCAD.BoundaryRepresentation { public static class DwgLibBrepNs { } }
namespace ACADBRXApp { public static class DwgLibBrxAppNs { } }
namespace LinkCommon { public static class DwgLibLinkCommonNs { } }
