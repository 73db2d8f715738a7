using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Static helpers: messages by resource key, the ';'-separated CSV files with a typed header
    /// ("Name:type"), folders, names, bit flags and the assignment grids.
    /// </summary>
    public class Utils
    {
        // -- messages (texts from WinFormStrings in the current culture)

        static string text(string key)
        {
            return ReviToDWG_App.rm.GetString(key, ReviToDWG_App.GetCulture());
        }

        public static void MsgForm(string key)
        {
            MessageBox.Show(text(key));
        }

        public static void MsgFormatString(string key, string arg)
        {
            MessageBox.Show(string.Format(text(key), arg));
        }

        public static void MsgFormat2String(string key, string arg1, string arg2)
        {
            MessageBox.Show(string.Format(text(key), arg1, arg2));
        }

        /// <summary>
        /// bWarning shows the warning icon instead of the question icon.
        /// </summary>
        public static DialogResult MsgYesNoForm(string key, bool bWarning)
        {
            return MessageBox.Show(text(key), text("YESNO_CAPTION"), MessageBoxButtons.YesNo,
                bWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Question);
        }

        public static DialogResult MsgYesNoForm1(string key, string arg, bool bWarning)
        {
            return MessageBox.Show(string.Format(text(key), arg), text("YESNO_CAPTION"), MessageBoxButtons.YesNo,
                bWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Question);
        }

        // -- CSV files: first line "Name:type;Name:type;...", types string, int, bool, double

        static Type csvType(string name)
        {
            switch (name.Trim().ToLower())
            {
                case "int": return typeof(int);
                case "bool": return typeof(bool);
                case "double": return typeof(double);
                default: return typeof(string);
            }
        }

        static string csvTypeName(Type t)
        {
            if (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(uint)) return "int";
            if (t == typeof(bool)) return "bool";
            if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) return "double";
            return "string";
        }

        static object csvValue(string s, Type t)
        {
            if (t == typeof(string)) return s;
            s = s.Trim();
            if (t == typeof(bool)) return s == "1" || s == "T" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (t == typeof(int)) return s.Length == 0 ? 0 : Convert.ToInt32(s, CultureInfo.InvariantCulture);
            return s.Length == 0 ? 0.0 : Convert.ToDouble(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cells of a line; a cell in double quotes may hold ';' (a doubled quote stands for one).
        /// </summary>
        static List<string> csvCells(string line)
        {
            List<string> cells = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (ch == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"') cur.Append(line[++i]);
                else if (ch == '"') quoted = !quoted;
                else if (ch == ';' && !quoted)
                {
                    cells.Add(cur.ToString());
                    cur.Clear();
                }
                else cur.Append(ch);
            }
            cells.Add(cur.ToString());
            return cells;
        }

        /// <summary>
        /// A cell as written: in double quotes when it holds ';' or '"'.
        /// </summary>
        static string csvCell(string s)
        {
            return s.IndexOfAny(new[] { ';', '"' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Reads a CSV file into a table with typed columns. Gives false and a null table when the
        /// file is missing or cannot be read.
        /// </summary>
        public static bool CreateTableFromCSV(string path, out DataTable table)
        {
            table = null;
            try
            {
                if (!File.Exists(path)) return false;
                string[] lines = File.ReadAllLines(path, Encoding.UTF8);
                if (lines.Length == 0) return false;
                DataTable t = new DataTable(Path.GetFileNameWithoutExtension(path));
                foreach (string head in lines[0].Split(';'))
                {
                    int i = head.IndexOf(':');
                    t.Columns.Add(i < 0 ? head : head.Substring(0, i), i < 0 ? typeof(string) : csvType(head.Substring(i + 1)));
                }
                for (int l = 1; l < lines.Length; l++)
                {
                    if (lines[l].Length == 0) continue;
                    List<string> cells = csvCells(lines[l]);
                    DataRow row = t.NewRow();
                    for (int c = 0; c < t.Columns.Count; c++)
                        row[c] = csvValue(c < cells.Count ? cells[c] : "", t.Columns[c].DataType);
                    t.Rows.Add(row);
                }
                t.AcceptChanges();
                table = t;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a table as CSV with a typed header; rows marked deleted are left out.
        /// </summary>
        public static bool CreateCSV_FromTable(DataTable table, string path)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Join(";", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + csvTypeName(c.DataType))));
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    sb.AppendLine(string.Join(";", row.ItemArray.Select(v => csvCell(Convert.ToString(v, CultureInfo.InvariantCulture)))));
                }
                File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Brings a ConfigSettings table to the current columns in their order: missing columns are
        /// added with empty values, so rows of two tables can be copied by ItemArray.
        /// </summary>
        public static void checkAndUpdateConfigTable(ref DataTable configTable)
        {
            DataTable t = new DataTable(configTable.TableName);
            foreach (string head in ConfigSettings.csvHeader.Split(';'))
            {
                string[] nt = head.Split(':');
                t.Columns.Add(nt[0], csvType(nt[1]));
            }
            foreach (DataRow old in configTable.Rows)
            {
                if (old.RowState == DataRowState.Deleted) continue;
                DataRow row = t.NewRow();
                foreach (DataColumn c in t.Columns)
                    row[c] = configTable.Columns.Contains(c.ColumnName) ? old[c.ColumnName] : csvValue("", c.DataType);
                t.Rows.Add(row);
            }
            configTable = t;
        }

        /// <summary>
        /// Checks that path holds the Block_DWGS, Configurations and LayerStandards folders.
        /// bCorrectVersion tells whether Configurations\ConfigSettings.csv is there.
        /// </summary>
        public static bool checkRTD_Path(string path, bool bSilent, ref bool bCorrectVersion)
        {
            foreach (string sub in new string[] { "Block_DWGS", "Configurations", "LayerStandards" })
            {
                if (!Directory.Exists(path + "\\" + sub))
                {
                    if (!bSilent) MsgFormatString("DIR_MISSING_IN_CONFIG", path + "\\" + sub);
                    return false;
                }
            }
            bCorrectVersion = File.Exists(path + "\\Configurations\\ConfigSettings.csv");
            return true;
        }

        public static bool removeDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool CheckWritePermission(string dir)
        {
            try
            {
                string probe = Path.Combine(dir, Guid.NewGuid().ToString() + ".tmp");
                File.WriteAllText(probe, "");
                File.Delete(probe);
                return true;
            }
            catch
            {
                return false;
            }
        }

        // -- names

        /// <summary>
        /// Replaces characters that file names cannot hold with '_'.
        /// </summary>
        public static string checkFileName(string name, bool b)
        {
            foreach (char c in Path.GetInvalidFileNameChars().Concat("\\/:*?\"<>|"))
                name = name.Replace(c, '_');
            return name;
        }

        /// <summary>
        /// Removes characters that DWG layer names cannot hold.
        /// </summary>
        public static string checkLayerName(LayerStandard lstd, string layerName)
        {
            return new string(layerName.Where(c => "<>/\\\":;?*|,=`".IndexOf(c) < 0).ToArray());
        }

        /// <summary>
        /// Character range [iStart, iEnd) of component componentIndex in layerName; false when the
        /// name does not reach that component.
        /// </summary>
        public static bool findStartEndPosForLayerComponent(LayerStandard lstd, string layerName, int componentIndex, ref int iStart, ref int iEnd)
        {
            List<int[]> spans = lstd.splitLayer(layerName, null);
            if (componentIndex < 0 || componentIndex >= spans.Count || spans[componentIndex][1] == 0) return false;
            iStart = spans[componentIndex][0];
            iEnd = iStart + spans[componentIndex][1];
            return true;
        }

        /// <summary>
        /// One entry per component: true when the layer name holds a value for it.
        /// </summary>
        public static List<bool> compsUsed(string layerName, LayerStandard lstd)
        {
            return lstd.splitLayer(layerName, null).Select(s => s[1] > 0).ToList();
        }

        public static bool bLayerStandardHasOmittableComponents(LayerStandard lstd)
        {
            return lstd.Any(c => c.isOmittable());
        }

        // -- numbers and bit flags

        public static bool dblEq(double a, double b)
        {
            return Math.Abs(a - b) < 1e-9;
        }

        public static int getMultiFlagValFromBitsDefinition(uint flags, int firstBit, int bitCount)
        {
            uint mask = (1u << bitCount) - 1;
            return (int)((flags >> firstBit) & mask);
        }

        public static void setMultiFlagValFromBitsDefinition(ref uint flags, int firstBit, int bitCount, int value)
        {
            uint mask = ((1u << bitCount) - 1) << firstBit;
            flags = (flags & ~mask) | (((uint)value << firstBit) & mask);
        }

        /// <summary>
        /// Default annotation settings packed in one int: bit 0 b1, bit 1 b2, bits 2-3 the option
        /// for unassigned attributes (0..3), bit 4 b3, bit 5 b4, bit 6 b5.
        /// </summary>
        public static void GetFlagForAnnotation(int flag, ref bool b1, ref bool b2, ref int unassignedOption, ref bool b3, ref bool b4, ref bool b5)
        {
            uint f = (uint)flag;
            b1 = getMultiFlagValFromBitsDefinition(f, 0, 1) == 1;
            b2 = getMultiFlagValFromBitsDefinition(f, 1, 1) == 1;
            unassignedOption = getMultiFlagValFromBitsDefinition(f, 2, 2);
            b3 = getMultiFlagValFromBitsDefinition(f, 4, 1) == 1;
            b4 = getMultiFlagValFromBitsDefinition(f, 5, 1) == 1;
            b5 = getMultiFlagValFromBitsDefinition(f, 6, 1) == 1;
        }

        public static int CaluclateFlagForAnnotation(bool b1, bool b2, int unassignedOption, bool b3, bool b4, bool b5)
        {
            uint f = 0;
            setMultiFlagValFromBitsDefinition(ref f, 0, 1, b1 ? 1 : 0);
            setMultiFlagValFromBitsDefinition(ref f, 1, 1, b2 ? 1 : 0);
            setMultiFlagValFromBitsDefinition(ref f, 2, 2, unassignedOption);
            setMultiFlagValFromBitsDefinition(ref f, 4, 1, b3 ? 1 : 0);
            setMultiFlagValFromBitsDefinition(ref f, 5, 1, b4 ? 1 : 0);
            setMultiFlagValFromBitsDefinition(ref f, 6, 1, b5 ? 1 : 0);
            return (int)f;
        }

        /// <summary>
        /// Block auto-name format "c|sep1|f|sep2|t|sep3|x": c, f, t are 1/0 for category, family and
        /// type name; x is "N" (no automatic suffix), "1" (numbering) or "0" (object id). False and
        /// the outputs unchanged when the format has another shape; otherwise format is rewritten
        /// in this normal form.
        /// </summary>
        public static bool analyseAutoFormatString(ref string format, ref string sep1, ref string sep2, ref string sep3,
            ref bool useCategory, ref bool useFamily, ref bool useType, ref bool bAutoSuffix, ref bool useNumbering)
        {
            string[] f = (format ?? "").Split('|');
            if (f.Length != 7) return false;
            string flags = f[0] + f[2] + f[4];
            if (flags.Any(c => c != '0' && c != '1') || (f[6] != "N" && f[6] != "0" && f[6] != "1")) return false;
            useCategory = f[0] == "1";
            sep1 = f[1];
            useFamily = f[2] == "1";
            sep2 = f[3];
            useType = f[4] == "1";
            sep3 = f[5];
            bAutoSuffix = f[6] != "N";
            if (bAutoSuffix) useNumbering = f[6] == "1";
            format = string.Join("|", f);
            return true;
        }

        // -- door/window settings and assignment grids

        /// <summary>
        /// Reads Door_Win_Settings.csv (columns Type, bForDoor, Value). The block list holds the
        /// door blocks O, U, R, L then the window blocks O, U, R, L.
        /// </summary>
        public static bool ReadDoorWinSettings(string configDir, out List<string> doorWinAndBlockList,
            out bool doorUnitIsCM, out bool winUnitIsCM, out bool doorIsFamily, out bool winIsFamily,
            out bool doorPoly, out bool winPoly, out string doorPolyLayer, out string winPolyLayer,
            out bool doorExplode, out bool winExplode, out int doorPrecision, out int winPrecision,
            out string doorAnnoFamily, out string winAnnoFamily, out string errResKey)
        {
            Dictionary<string, string> v = new Dictionary<string, string>();
            DataTable t;
            bool ok = CreateTableFromCSV(configDir + "Door_Win_Settings.csv", out t);
            if (ok)
                foreach (DataRow r in t.Rows)
                    v[r["Type"].ToString() + ((bool)r["bForDoor"] ? "D" : "W")] = r["Value"].ToString();
            Func<string, string> get = k => v.ContainsKey(k) ? v[k] : "";
            doorWinAndBlockList = new List<string>();
            foreach (string side in new string[] { "D", "W" })
                foreach (string b in new string[] { "BO", "BU", "BR", "BL" })
                    doorWinAndBlockList.Add(get(b + side));
            doorUnitIsCM = get("UnitD") == "CM";
            winUnitIsCM = get("UnitW") == "CM";
            doorIsFamily = get("FvsAD") == "T";
            winIsFamily = get("FvsAW") == "T";
            doorPoly = get("POLYD") == "T";
            winPoly = get("POLYW") == "T";
            doorPolyLayer = get("PLAYERD");
            winPolyLayer = get("PLAYERW");
            doorExplode = get("ExplodeD") == "T";
            winExplode = get("ExplodeW") == "T";
            int.TryParse(get("PrecisionD"), out doorPrecision);
            int.TryParse(get("PrecisionW"), out winPrecision);
            doorAnnoFamily = get("AnnoFamilyD");
            winAnnoFamily = get("AnnoFamilyW");
            errResKey = ok ? "" : "ERR_DOOR_WIN_CFG";
            return ok;
        }

        /// <summary>
        /// Parameter names are stored with the prefixes "T:" (type) and "I:" (instance); in memory
        /// they carry the prefixes of the current language.
        /// </summary>
        public static void changeLaguageSpecificPrefixForParameters(ref DataTable table, int column)
        {
            foreach (DataRow r in table.Rows)
            {
                string s = r[column].ToString();
                if (s.StartsWith("T:")) r[column] = ReviToDWG_App.rm.GetString("PREFIX_TYPE", ReviToDWG_App.GetCulture()) + s.Substring(2);
                else if (s.StartsWith("I:")) r[column] = ReviToDWG_App.rm.GetString("PREFIX_INSTANCE", ReviToDWG_App.GetCulture()) + s.Substring(2);
            }
        }

        /// <summary>
        /// Adds the columns that older Annotation_Assignments.csv files lack and writes the file
        /// back when it had to change.
        /// </summary>
        public static void Check_Annotation_Assignments_Definition(string csvPath, ref DataTable table)
        {
            bool changed = false;
            foreach (string head in "Process:bool;Auto:bool;Category:int;Block:string;AnnoSettingsFlag:int".Split(';'))
            {
                string[] nt = head.Split(':');
                if (table.Columns.Contains(nt[0])) continue;
                DataColumn c = table.Columns.Add(nt[0], csvType(nt[1]));
                foreach (DataRow r in table.Rows) r[c] = csvValue("", c.DataType);
                changed = true;
            }
            if (changed) CreateCSV_FromTable(table, csvPath);
        }

        /// <summary>
        /// One combo-box column per list of choices (plus a button column when there are four or
        /// more lists and bButtonColumn is set); a data row whose values are not all among the
        /// choices goes to unusedEntries as "a;b;c;d". A complex definition row (first value
        /// "@:...") keeps the tag id of its third column.
        /// </summary>
        public static bool FillComboBoxGrid(ref DataGridView grid, List<List<string>> choicesPerColumn, DataTable data, ref List<string> unusedEntries, bool bButtonColumn)
        {
            grid.Rows.Clear();
            grid.Columns.Clear();
            foreach (List<string> choices in choicesPerColumn)
            {
                DataGridViewComboBoxColumn col = new DataGridViewComboBoxColumn();
                col.Items.AddRange(choices.Distinct().Cast<object>().ToArray());
                grid.Columns.Add(col);
            }
            if (bButtonColumn && choicesPerColumn.Count >= 4) grid.Columns.Add(new DataGridViewButtonColumn());
            if (data == null) return true;
            foreach (DataRow r in data.Rows)
            {
                if (r.RowState == DataRowState.Deleted) continue;
                List<string> vals = new List<string>();
                for (int c = 0; c < choicesPerColumn.Count; c++)
                    vals.Add(c < data.Columns.Count ? r[c].ToString() : "");
                // a complex definition ("@:...") holds its tag id in the third column
                bool complexDef = vals[0].StartsWith("@") && vals.Count > 2;
                bool ok = true;
                for (int c = 0; c < vals.Count; c++)
                    if (vals[c].Length > 0 && !choicesPerColumn[c].Contains(vals[c]) && !(complexDef && c == 2)) ok = false;
                if (!ok)
                {
                    unusedEntries.Add(string.Join(";", vals.Select(csvCell)));
                    continue;
                }
                int i = grid.Rows.Add();
                if (complexDef && vals[2].Length > 0 && !choicesPerColumn[2].Contains(vals[2]))
                    ((DataGridViewComboBoxCell)grid.Rows[i].Cells[2]).Items.Add(vals[2]);
                for (int c = 0; c < vals.Count; c++)
                    if (vals[c].Length > 0) grid.Rows[i].Cells[c].Value = vals[c];
            }
            return true;
        }

        /// <summary>
        /// Writes the grid's first headers.Count columns and then the unused entries to the CSV;
        /// bQuote puts every grid value in double quotes.
        /// </summary>
        public static void saveAssignments(List<string> headers, ref DataGridView grid, string csvPath, ref List<string> unusedEntries, bool bQuote)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join(";", headers.Select(h => h + ":string")));
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.IsNewRow) continue;
                List<string> vals = new List<string>();
                for (int c = 0; c < headers.Count; c++)
                {
                    object v = row.Cells[c].Value;
                    vals.Add(bQuote ? "\"" + Convert.ToString(v).Replace("\"", "\"\"") + "\"" : csvCell(Convert.ToString(v)));
                }
                if (vals.All(s => s.Length == 0 || s == "\"\"")) continue;
                sb.AppendLine(string.Join(";", vals));
            }
            foreach (string entry in unusedEntries) sb.AppendLine(entry);
            File.WriteAllText(csvPath, sb.ToString(), Encoding.UTF8);
        }
    }
}

namespace Revit2dwg
{
    /// <summary>
    /// The same helpers under the name the post-processing file uses (reviToDWG_App.2.cs).
    /// </summary>
    public class Utils : RevitToDWG.Utils
    {
    }
}
