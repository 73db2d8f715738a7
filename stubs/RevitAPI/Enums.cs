// Stand-in for the CAD host's API: the enumerations the add-in names, with the host's numbers
// where config files store them (BuiltInCategory, BuiltInParameter, StorageType).
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_Rooms = -2000160,
        OST_Levels = -2000240,
        OST_RoomTags = -2000480,
        OST_Phases = -2000290,
        OST_DoorTags = -2000460,
        OST_Cameras = -2000500,
        OST_ScheduleGraphics = -2000570,
        OST_WindowTags = -2000600,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        SHEET_NUMBER = -1007401,
        ROOM_NAME = -1006900,
        ROOM_NUMBER = -1006901,
    }

    public enum ViewType
    {
        Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, ProjectBrowser, Report,
        DraftingView, SystemBrowser, EngineeringPlan, AreaPlan, Section, Detail, CostReport, LoadsReport,
        ColumnSchedule, PanelSchedule, Internal,
    }

    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

    public enum CategoryType { Invalid = 0, Model = 1, Annotation = 2, Internal = 3, AnalyticalModel = 4 }

    public enum LayerCategoryType { Invalid = -1, Model, Annotation, Unsorted, Modifier, AnalyticalModel }

    public enum SpecialType { }

    public enum ModifierType { }

    public enum ExportUnit { Default, Inch, Foot, Millimeter, Centimeter, Meter }

    public enum ACADVersion { }

    public enum ImportExportFileFormat { DWG }

    public enum WallFunction { Interior, Exterior }

    public enum TransactionStatus { Started, Committed }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }
    public enum JournalingMode { UsingCommandData }

    /// <summary>
    /// These attribute constructors discard their argument in this stub. Revit's attributes keep
    /// it, for example as TransactionAttribute.Mode, and Revit reads it when it runs an external
    /// command.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class TransactionAttribute : System.Attribute { public TransactionAttribute(TransactionMode mode) { } }
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class RegenerationAttribute : System.Attribute { public RegenerationAttribute(RegenerationOption option) { } }
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class JournalingAttribute : System.Attribute { public JournalingAttribute(JournalingMode mode) { } }
}

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { English_USA, German, French }
}
