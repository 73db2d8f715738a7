/*
 * Wraps one DataRow of a configuration table and exposes each column through typed getters and
 * setters that read and write that row directly. Strings come from ToString, flags from
 * Convert.ToBoolean and numbers from Convert.ToInt32. Four settings share the integer column
 * iMultiFlag and are unpacked and repacked through Utils helpers given a first bit and a bit
 * count. The layer assignment table is loaded from a per-configuration folder on first request and
 * kept until readLayerAssignmentFile runs again. Writing it back uses the same path.
 * LayerAssignment only holds the DataTable it is given and hands it out unchanged.
 */
using System;
using System.Data;

namespace RevitToDWG
{
    /// <summary>
    /// One configuration: a row of Configurations\ConfigSettings.csv. The getters and setters work
    /// on that row, so writing the table (ConfigManager.UpdateSettingsToFile) saves them.
    /// AutoCADVersion, SharedCoordinates, UpdateSpaceTagPosition and PostProcessRevitLinks are bit
    /// fields of the iMultiFlag column: bits 0-7 the AutoCAD version code, bit 8 shared
    /// coordinates, bit 9 space tag positions, bit 10 Revit links.
    /// </summary>
    public class ConfigSettings
    {
        /// <summary>
        /// Columns of ConfigSettings.csv, as ConfigExpImp writes them for a new exchange folder.
        /// </summary>
        public const string csvHeader = "Name:string;LayerStandard:string;bDoAnnotations:bool;bDoTemplateDWG:bool;pathTemplateDrawing:string;bDoWallPP:bool;ExpSettingName:string;ExportSpaces:bool;LayerSpace:string;LayerSubtraction:string;ColLayerSpace:int;ColLayerSub:int;bDoAutoAll:bool;bDoCategorySubstition:bool;bDoDoorWinProceccing:bool;bDoParts:bool;iUnitSetting:int;bDoWallLayers:bool;bDoCreateXrefs:bool;LayoutName:string;bDoBlocks:bool;DefaultSettingsForAnnotations:int;iMultiFlag:int;ExtDlls:string";

        /// <summary>
        /// The accessors read and write this row, which stays part of the table passed to the
        /// constructor. Setter changes therefore appear in that table, and writing the table saves
        /// them.
        /// </summary>
        DataRow row;
        /// <summary>
        /// Null until the first getLayerAssignment or readLayerAssignmentFile call fills it.
        /// </summary>
        LayerAssignment layerAssignment;

        /// <summary>
        /// rowIndex must be a valid index into configTable.Rows, or the indexer throws. Only the
        /// row is kept, not the table.
        /// </summary>
        public ConfigSettings(ref DataTable configTable, int rowIndex)
        {
            row = configTable.Rows[rowIndex];
        }

        /// <summary>
        /// str turns DBNull into an empty string. flag and num throw on DBNull or text they cannot
        /// convert, so an empty cell in a bool or int column makes its getter fail.
        /// </summary>
        string str(string col) { return row[col].ToString(); }
        bool flag(string col) { return Convert.ToBoolean(row[col]); }
        int num(string col) { return Convert.ToInt32(row[col]); }

        /// <summary>
        /// The column holds a signed int. The cast keeps the bit pattern, so a negative stored
        /// value simply has bit 31 set.
        /// </summary>
        uint multiFlag() { return (uint)num("iMultiFlag"); }
        int getBits(int first, int count) { return Utils.getMultiFlagValFromBitsDefinition(multiFlag(), first, count); }
        void setBits(int first, int count, int value)
        {
            // Read-modify-write of the whole column: only the given bit range is replaced and the
            // other fields are kept. For example, setSharedCoordinates(true) on 0x18 (version code
            // 24) should store 0x118 under the layout above.
            uint f = multiFlag();
            Utils.setMultiFlagValFromBitsDefinition(ref f, first, count, value);
            // Cast back to int so the value fits the int column of the table.
            row["iMultiFlag"] = (int)f;
        }

        public string getName() { return str("Name"); }

        public string getLayerStandardName() { return str("LayerStandard"); }
        public void setLayerStandardName(string name) { row["LayerStandard"] = name; }

        public bool getbDoAnnotations() { return flag("bDoAnnotations"); }
        public void setbDoAnnotations(bool b) { row["bDoAnnotations"] = b; }

        public bool getbDoTemplateDWG() { return flag("bDoTemplateDWG"); }
        public void setbDoTemplateDWG(bool b) { row["bDoTemplateDWG"] = b; }

        public string getPathTemplateDrawing() { return str("pathTemplateDrawing"); }
        public void setPathTemplateDrawing(string path) { row["pathTemplateDrawing"] = path; }

        public bool getbDoWallPP() { return flag("bDoWallPP"); }
        public void setbDoWallPP(bool b) { row["bDoWallPP"] = b; }

        public string getExpSettingName() { return str("ExpSettingName"); }
        public void setExpSettingName(string name) { row["ExpSettingName"] = name; }

        public bool getExportSpaces() { return flag("ExportSpaces"); }
        public void setExportSpaces(bool b) { row["ExportSpaces"] = b; }

        public string getLayerSpace() { return str("LayerSpace"); }
        public void setLayerSpace(string layer) { row["LayerSpace"] = layer; }

        public string getLayerSubtraction() { return str("LayerSubtraction"); }
        public void setLayerSubtraction(string layer) { row["LayerSubtraction"] = layer; }

        public int getColLayerSpace() { return num("ColLayerSpace"); }
        public void setColLayerSpace(int col) { row["ColLayerSpace"] = col; }

        public int getColLayerSub() { return num("ColLayerSub"); }
        public void setColLayerSub(int col) { row["ColLayerSub"] = col; }

        public bool getbDoAutoAll() { return flag("bDoAutoAll"); }
        public void setbDoAutoAll(bool b) { row["bDoAutoAll"] = b; }

        public bool getbDoCategorySubstition() { return flag("bDoCategorySubstition"); }
        public void setbDoCategorySubstition(bool b) { row["bDoCategorySubstition"] = b; }

        public bool getbDoDoorWinProceccing() { return flag("bDoDoorWinProceccing"); }
        public void setbDoDoorWinProceccing(bool b) { row["bDoDoorWinProceccing"] = b; }

        public int getiUnitSetting() { return num("iUnitSetting"); }
        public void setiUnitSetting(int unit) { row["iUnitSetting"] = unit; }

        public bool getbDoWallLayers() { return flag("bDoWallLayers"); }
        public void setbDoWallLayers(bool b) { row["bDoWallLayers"] = b; }

        public bool getbDoCreateXrefs() { return flag("bDoCreateXrefs"); }
        public void setbDoCreateXrefs(bool b) { row["bDoCreateXrefs"] = b; }

        public string getLayoutName() { return str("LayoutName"); }
        public void setLayoutName(string name) { row["LayoutName"] = name; }

        public bool getbDoBlocks() { return flag("bDoBlocks"); }
        public void setbDoBlocks(bool b) { row["bDoBlocks"] = b; }

        public int getDefaultSettingsForAnnotations() { return num("DefaultSettingsForAnnotations"); }
        public void setDefaultSettingsForAnnotations(int flags) { row["DefaultSettingsForAnnotations"] = flags; }

        /// <summary>
        /// Eight bits, so the version code can only range from 0 to 255.
        /// </summary>
        public int getAutoCADVersion() { return getBits(0, 8); }
        public void setAutoCADVersion(int version) { setBits(0, 8, version); }

        public bool getSharedCoordinates() { return getBits(8, 1) == 1; }
        public void setSharedCoordinates(bool b) { setBits(8, 1, b ? 1 : 0); }

        public bool getUpdateSpaceTagPosition() { return getBits(9, 1) == 1; }
        public void setUpdateSpaceTagPosition(bool b) { setBits(9, 1, b ? 1 : 0); }

        public bool getPostProcessRevitLinks() { return getBits(10, 1) == 1; }
        public void setPostProcessRevitLinks(bool b) { setBits(10, 1, b ? 1 : 0); }

        /// <summary>
        /// Rebuilt from getName() on every call, so reads and writes follow the row's current Name
        /// under the base directory's Configurations folder.
        /// </summary>
        string layerAssignmentPath()
        {
            return ReviToDWG_App.getBaseDir() + "\\Configurations\\" + getName() + "\\LayerAssignments.csv";
        }

        public LayerAssignment getLayerAssignment()
        {
            // The file is read only on the first call. Later calls return the same object even if
            // the file changed, until readLayerAssignmentFile is called again.
            if (layerAssignment == null) readLayerAssignmentFile();
            return layerAssignment;
        }

        /// <summary>
        /// (Re)reads LayerAssignments.csv; a missing file gives an empty table and false.
        /// </summary>
        public bool readLayerAssignmentFile()
        {
            DataTable t;
            bool ok = Utils.CreateTableFromCSV(layerAssignmentPath(), out t);
            // On failure, a table is built from LayerAssignment.csvHeader so callers always get
            // the expected columns. For example, 'Color:int' adds an int column Color and
            // 'Layer:string' a string column Layer.
            if (!ok)
            {
                t = new DataTable("LayerAssignments");
                foreach (string head in LayerAssignment.csvHeader.Split(';'))
                    t.Columns.Add(head.Split(':')[0], head.EndsWith(":int") ? typeof(int) : typeof(string));
            }
            // This replaces the cached object. Anyone still holding the earlier LayerAssignment
            // keeps the old table.
            layerAssignment = new LayerAssignment(t);
            return ok;
        }

        public bool writeLayerAssignmentFile()
        {
            // If nothing is cached yet, the file is loaded first. After a missing file, this
            // writes an empty table with the header columns.
            return Utils.CreateCSV_FromTable(getLayerAssignment().getDataTable(), layerAssignmentPath());
        }
    }

    /// <summary>
    /// The layer assignment of a configuration: the table of its LayerAssignments.csv, one row per
    /// category (host BuiltInCategory number) and special type.
    /// </summary>
    public class LayerAssignment
    {
        /// <summary>
        /// Uses the same 'name:type' entries separated by ';' as ConfigSettings.csvHeader.
        /// readLayerAssignmentFile builds its empty table from this.
        /// </summary>
        public const string csvHeader = "CatID:int;SpecialType:int;CategoryType:int;Layer:string;LayerSec:string;Color:int;ColorSec:int";

        /// <summary>
        /// Order matches csvHeader, so in a table built from that header (int)cols.Layer is the
        /// index of the Layer column.
        /// </summary>
        public enum cols { CatID, SpecialType, CategoryType, Layer, LayerSec, Color, ColorSec }

        DataTable table;

        public LayerAssignment(DataTable table)
        {
            // Keeps this very table, so edits made through getDataTable are what
            // writeLayerAssignmentFile saves.
            this.table = table;
        }

        public DataTable getDataTable()
        {
            return table;
        }
    }
}
