/*
 * Holds one Revit parameter's description in plain public fields: its kind, whether it is a type
 * or shared parameter, its built-in integer value, GUID text, name, storage and display-unit
 * codes, family name and group id. The constructor sets every field, and the fields stay writable
 * afterwards.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices; 
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Architecture;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.Internal.PropertyInspector;
using Autodesk.Windows;


using System.Runtime;

namespace RevitToDWG
{
    public class rvt_parameter
    {
        public int builtin_intval;

        public int storage_type_enum;

        public int display_unit_type_enum;

        public int group_ID;

        /// <summary>
        /// Says where the parameter comes from; each instance keeps one of these values in
        /// type_enum.
        /// </summary>
        public enum par_type_enum
        {
            BuiltIn,
            Family, 
            Project
        }
        public par_type_enum type_enum;

        public bool bIsType;

        public bool bIsShared;

        /// <summary>
        /// The GUID is kept as text, not parsed.
        /// </summary>
        public string guid_str;

        public string name;

        public string Family_Name;

        /// <summary>
        /// Copies each argument into its matching field without checks, so null strings and
        /// out-of-range integer codes are stored as given.
        /// </summary>
        public rvt_parameter(bool bIsType_p, bool bIsShared_p, int builtin_intval_p, string guid_str_p, string name_p, par_type_enum type_enum_p, int storage_type_enum_p, int display_unit_type_enum_p, string Family_Name_p, int group_ID_p)
        {
            this.bIsType = bIsType_p;
            this.bIsShared = bIsShared_p;
            this.builtin_intval = builtin_intval_p;
            this.guid_str = guid_str_p;
            this.name = name_p;
            this.type_enum = type_enum_p;
            this.storage_type_enum = storage_type_enum_p;  // 0 none, 1 integer, 2 double, 3 string ,4 ElementId
            this.display_unit_type_enum = display_unit_type_enum_p;
            this.Family_Name = Family_Name_p;
            this.group_ID = group_ID_p;
        }

    }
}
