using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using RevitCompat;

namespace RevitToDWG
{
    /// <summary>
    /// A layer standard: the components a layer name is built from, in order. Stored as
    /// LayerStandards\&lt;name&gt;.csv (one row per component, columns as in cols) and the folder
    /// LayerStandards\&lt;name&gt;\ with Values_&lt;component&gt;.csv (value lists), Mapping_&lt;component&gt;.csv
    /// (host item to value) and the category info CategoryInfo_Components/_Categories/_MappingTable.csv.
    /// A delimited component (not FixedSize) is followed by its delimiter unless it is the last
    /// one present; a FixedSize component has no separator and is filled up to its length with the
    /// first character of its delimiter.
    /// </summary>
    public class LayerStandard : IEnumerable<LayerStandardComponent>
    {
        /// <summary>
        /// Where a component takes its value from. The order is that of getContextList().
        /// </summary>
        public enum context { Constant, UserDefinedPerCategory, UserDefinedPerCategoryAndRepresentation, UserDefinedPerExport, Material, Parameter, Projection, Scale, Status, UserAndHeaderText, UserDefined }

        /// <summary>
        /// Which values a component accepts. The order is that of getValuesList().
        /// </summary>
        public enum values { Any, Constant, FixedList, ContextList }

        public enum cols { Component, Length, FixedSize, Delimiter, Optional, Omittable, Context, Values, Structural, Automatic }

        public enum mappintablecolumns { Revit, Layerstandard }

        string name = "";
        string catInfoName = "";
        bool loaded;
        DataTable components;
        List<LayerStandardComponent> comps = new List<LayerStandardComponent>();
        Dictionary<string, DataTable> valueTables = new Dictionary<string, DataTable>();
        Dictionary<string, DataTable> mappingTables = new Dictionary<string, DataTable>();

        public Dictionary<string, int> dict_ComponentNameToDatabaseId = new Dictionary<string, int>();
        public Dictionary<int, CategoryInfo_Components> dict_CategoryInfo_Components = new Dictionary<int, CategoryInfo_Components>();
        public Dictionary<int, CategoryInfo_Categories> dict_CategoryInfo_Categories = new Dictionary<int, CategoryInfo_Categories>();
        public Dictionary<int, CategoryInfo_MappingTableEntry> dict_CategoryInfo_MappingTable = new Dictionary<int, CategoryInfo_MappingTableEntry>();
        public Dictionary<int, string> dict_RowToName = new Dictionary<int, string>();
        public int iCountNew_CategoryInfo_Components;

        public LayerStandard()
        {
            components = new DataTable();
            createColumns(ref components);
        }

        static string dirOf(string stdName)
        {
            return ReviToDWG_App.getBaseDir() + "\\LayerStandards\\" + stdName;
        }

        /// <summary>
        /// Reads the standard of that name; false when its file is missing.
        /// </summary>
        internal bool load(string stdName)
        {
            DataTable t;
            if (!Utils.CreateTableFromCSV(dirOf(stdName) + ".csv", out t)) return false;
            name = stdName;
            catInfoName = stdName;
            setDataTable(t);
            foreach (LayerStandardComponent c in comps)
            {
                string comp = c.getComponentName();
                if (Utils.CreateTableFromCSV(dirOf(name) + "\\Values_" + comp + ".csv", out t)) valueTables[comp] = t;
                if (Utils.CreateTableFromCSV(dirOf(name) + "\\Mapping_" + comp + ".csv", out t)) mappingTables[comp] = t;
            }
            readCategoryInfo();
            loaded = true;
            return true;
        }

        public IEnumerator<LayerStandardComponent> GetEnumerator()
        {
            return comps.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public string getName()
        {
            return name;
        }

        /// <summary>
        /// Renames the standard in memory; save() then writes it under the new name.
        /// </summary>
        public void setName(string newName, bool bForSave)
        {
            name = newName;
        }

        /// <summary>
        /// Category info is read from the standard of that name (the source of a copy).
        /// </summary>
        public void setPathCategoryInfoFile(string sourceStandardName)
        {
            catInfoName = sourceStandardName;
        }

        public bool isLoaded()
        {
            return loaded;
        }

        public static void createColumns(ref DataTable t)
        {
            foreach (cols c in Enum.GetValues(typeof(cols)))
            {
                Type type = c == cols.Length ? typeof(int) :
                    (c == cols.FixedSize || c == cols.Optional || c == cols.Omittable || c == cols.Structural || c == cols.Automatic) ? typeof(bool) : typeof(string);
                t.Columns.Add(c.ToString(), type);
            }
        }

        public bool hasColumn(cols col)
        {
            return components.Columns.Contains(col.ToString());
        }

        /// <summary>
        /// Replaces the component definitions (one row per component, columns as in cols).
        /// </summary>
        public void setDataTable(DataTable componentsTable)
        {
            components = componentsTable;
            comps = components.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => new LayerStandardComponent(this, r)).ToList();
            dict_RowToName.Clear();
            for (int i = 0; i < comps.Count; i++) dict_RowToName[i] = comps[i].getComponentName();
        }

        public int getComponentsCount()
        {
            return comps.Count;
        }

        public LayerStandardComponent getComponent(int index)
        {
            return index >= 0 && index < comps.Count ? comps[index] : null;
        }

        public LayerStandardComponent getComponent(string componentName)
        {
            return comps.FirstOrDefault(c => c.getComponentName() == componentName);
        }

        public static List<string> getContextList()
        {
            return Enum.GetNames(typeof(context)).Select(n => ReviToDWG_App.rm.GetString("L_CONTEXT_OPT_" + n, ReviToDWG_App.GetCulture()) ?? n).ToList();
        }

        public static List<string> getValuesList()
        {
            return Enum.GetNames(typeof(values)).Select(n => ReviToDWG_App.rm.GetString("L_STD_VALUE_" + n, ReviToDWG_App.GetCulture()) ?? n).ToList();
        }

        // -- value lists and mapping tables

        /// <summary>
        /// The values of a component (columns Value, Desc; a context list also Context before
        /// them); an empty table when none are defined.
        /// </summary>
        public DataTable getComponentValuesTable(string componentName)
        {
            if (valueTables.ContainsKey(componentName)) return valueTables[componentName];
            DataTable t = new DataTable(componentName);
            LayerStandardComponent c = getComponent(componentName);
            if (c != null && c.getValues() == values.ContextList) t.Columns.Add("Context", typeof(string));
            t.Columns.Add("Value", typeof(string));
            t.Columns.Add("Desc", typeof(string));
            return t;
        }

        public void setComponentValuesTable(string componentName, DataTable valuesTable)
        {
            valueTables[componentName] = valuesTable;
        }

        /// <summary>
        /// The mapping of host items to values of a component (columns Revit, Layerstandard); an
        /// empty table when none is defined.
        /// </summary>
        public DataTable getMappingTable(string componentName)
        {
            if (mappingTables.ContainsKey(componentName)) return mappingTables[componentName];
            DataTable t = new DataTable(componentName);
            foreach (string n in Enum.GetNames(typeof(mappintablecolumns))) t.Columns.Add(n, typeof(string));
            return t;
        }

        /// <summary>
        /// Stores the mapping table and writes it at once when the standard is on disk under its
        /// name (a new standard or a copy writes it with save()).
        /// </summary>
        public void setMappingTable(string componentName, DataTable mappingTable)
        {
            mappingTables[componentName] = mappingTable;
            if (!loaded || name != catInfoName) return;
            Directory.CreateDirectory(dirOf(name));
            Utils.CreateCSV_FromTable(mappingTable, dirOf(name) + "\\Mapping_" + componentName + ".csv");
        }

        // -- storing

        /// <summary>
        /// Writes the components, value lists, category info and (where not yet there) the mapping
        /// tables under the current name. Unsaved category info (negative ids) gets new ids.
        /// </summary>
        public void save()
        {
            string dir = dirOf(name);
            Directory.CreateDirectory(dir);
            Utils.CreateCSV_FromTable(components, dir + ".csv");
            foreach (LayerStandardComponent c in comps)
            {
                string comp = c.getComponentName();
                if (valueTables.ContainsKey(comp)) Utils.CreateCSV_FromTable(valueTables[comp], dir + "\\Values_" + comp + ".csv");
                if (mappingTables.ContainsKey(comp) && !File.Exists(dir + "\\Mapping_" + comp + ".csv"))
                    Utils.CreateCSV_FromTable(mappingTables[comp], dir + "\\Mapping_" + comp + ".csv");
            }

            // new ids for unsaved entries; entries of components no longer there are dropped
            List<string> names = comps.Select(c => c.getComponentName()).ToList();
            Dictionary<int, int> newIds = new Dictionary<int, int>();
            int next = dict_CategoryInfo_Components.Keys.Concat(new int[] { 0 }).Max();
            foreach (KeyValuePair<int, CategoryInfo_Components> p in dict_CategoryInfo_Components.ToList())
                if (names.Contains(p.Value.Component)) newIds[p.Key] = p.Key > 0 ? p.Key : ++next;
            dict_CategoryInfo_Components = dict_CategoryInfo_Components.Where(p => newIds.ContainsKey(p.Key)).ToDictionary(p => newIds[p.Key], p => p.Value);
            dict_ComponentNameToDatabaseId = dict_CategoryInfo_Components.ToDictionary(p => p.Value.Component, p => p.Key);
            List<CategoryInfo_Categories> cats = dict_CategoryInfo_Categories.Values.Where(c => !c.bToBeDeleted && newIds.ContainsKey(c.Component_ID)).ToList();
            cats.ForEach(c => c.Component_ID = newIds[c.Component_ID]);
            List<CategoryInfo_MappingTableEntry> maps = dict_CategoryInfo_MappingTable.Values.Where(m => !m.bToBeDeleted && newIds.ContainsKey(m.Component_ID)).ToList();
            maps.ForEach(m => m.Component_ID = newIds[m.Component_ID]);
            int id = 0;
            dict_CategoryInfo_Categories = cats.ToDictionary(c => ++id, c => c);
            id = 0;
            dict_CategoryInfo_MappingTable = maps.ToDictionary(m => ++id, m => m);
            iCountNew_CategoryInfo_Components = 0;

            Utils.CreateCSV_FromTable(toTable(dict_CategoryInfo_Components), dir + "\\CategoryInfo_Components.csv");
            Utils.CreateCSV_FromTable(toTable(dict_CategoryInfo_Categories), dir + "\\CategoryInfo_Categories.csv");
            Utils.CreateCSV_FromTable(toTable(dict_CategoryInfo_MappingTable), dir + "\\CategoryInfo_MappingTable.csv");
            catInfoName = name;
            loaded = true;
        }

        /// <summary>
        /// Deletes the file and folder of the standard.
        /// </summary>
        public void delete()
        {
            File.Delete(dirOf(name) + ".csv");
            Utils.removeDirectory(dirOf(name));
        }

        // -- category info

        /// <summary>
        /// Public fields as columns (besides the flags), the key as column ID.
        /// </summary>
        static DataTable toTable<T>(Dictionary<int, T> dict)
        {
            DataTable t = new DataTable();
            t.Columns.Add("ID", typeof(int));
            FieldInfo[] fields = typeof(T).GetFields().Where(f => f.Name != "bModified" && f.Name != "bToBeDeleted").ToArray();
            foreach (FieldInfo f in fields) t.Columns.Add(f.Name, f.FieldType == typeof(Guid) ? typeof(string) : f.FieldType);
            foreach (KeyValuePair<int, T> p in dict)
            {
                DataRow r = t.NewRow();
                r["ID"] = p.Key;
                foreach (FieldInfo f in fields) r[f.Name] = f.FieldType == typeof(Guid) ? f.GetValue(p.Value).ToString() : f.GetValue(p.Value);
                t.Rows.Add(r);
            }
            return t;
        }

        static Dictionary<int, T> fromFile<T>(string path) where T : new()
        {
            Dictionary<int, T> dict = new Dictionary<int, T>();
            DataTable t;
            if (!Utils.CreateTableFromCSV(path, out t)) return dict;
            foreach (DataRow r in t.Rows)
            {
                T item = new T();
                foreach (FieldInfo f in typeof(T).GetFields())
                    if (t.Columns.Contains(f.Name))
                        f.SetValue(item, f.FieldType == typeof(Guid) ? (object)(r[f.Name].ToString().Length == 0 ? Guid.Empty : new Guid(r[f.Name].ToString())) : r[f.Name]);
                dict[(int)r["ID"]] = item;
            }
            return dict;
        }

        /// <summary>
        /// (Re)reads the category info (from the standard set by setPathCategoryInfoFile).
        /// </summary>
        public void readCategoryInfo()
        {
            string dir = dirOf(catInfoName);
            dict_CategoryInfo_Components = fromFile<CategoryInfo_Components>(dir + "\\CategoryInfo_Components.csv");
            dict_CategoryInfo_Categories = fromFile<CategoryInfo_Categories>(dir + "\\CategoryInfo_Categories.csv");
            dict_CategoryInfo_MappingTable = fromFile<CategoryInfo_MappingTableEntry>(dir + "\\CategoryInfo_MappingTable.csv");
            dict_ComponentNameToDatabaseId = dict_CategoryInfo_Components.ToDictionary(p => p.Value.Component, p => p.Key);
            iCountNew_CategoryInfo_Components = 0;
        }

        /// <summary>
        /// Empty category info for a new standard, whose first component "component1" is entered
        /// by the dialog under id -1.
        /// </summary>
        public void initCategoryInfo()
        {
            dict_CategoryInfo_Components.Clear();
            dict_CategoryInfo_Categories.Clear();
            dict_CategoryInfo_MappingTable.Clear();
            dict_ComponentNameToDatabaseId.Clear();
            CategoryInfo_Components first = new CategoryInfo_Components();
            first.Component = "component1";
            first.DefineByCatUsed = true;
            dict_CategoryInfo_Components.Add(-1, first);
            iCountNew_CategoryInfo_Components = 1;
        }

        public CategoryInfo_Components getCategoryInfo_Component(string componentName)
        {
            int id;
            if (!dict_ComponentNameToDatabaseId.TryGetValue(componentName, out id)) return null;
            return dict_CategoryInfo_Components.ContainsKey(id) ? dict_CategoryInfo_Components[id] : null;
        }

        public bool isForAllCategories(string componentName)
        {
            CategoryInfo_Components info = getCategoryInfo_Component(componentName);
            return info == null || info.AllCategories;
        }

        public bool getDefineByCatUsed(string componentName)
        {
            CategoryInfo_Components info = getCategoryInfo_Component(componentName);
            return info != null && info.DefineByCatUsed;
        }

        /// <summary>
        /// Category numbers (host BuiltInCategory) assigned to the component.
        /// </summary>
        public List<int> getCategoriesList(string componentName)
        {
            int id;
            if (!dict_ComponentNameToDatabaseId.TryGetValue(componentName, out id)) return new List<int>();
            return PPUtils.getCategoriesList(this, null, id);
        }

        public bool bHasCategoryDependantComponents()
        {
            return comps.Any(c => !isForAllCategories(c.getComponentName()));
        }

        /// <summary>
        /// True when a non-constant component is used for the category; otherwise the category
        /// gets the constant layer value.
        /// </summary>
        public bool checkIfIsConfigurableForCategory(Category cat)
        {
            return comps.Any(c => c.getContext() != context.Constant && c.bIsUsedByCategory(cat));
        }

        /// <summary>
        /// The layer name built from the constant components used for the category; "" when
        /// there are none.
        /// </summary>
        public string getConstantLayerValue(Category cat)
        {
            List<string> vals = comps.Select(c => c.getContext() == context.Constant || c.getValues() == values.Constant ? c.getDefaultLayerName() : "").ToList();
            if (vals.All(v => v.Length == 0)) return "";
            return composeLayerName(vals, vals.Select(v => v.Length > 0 ? 1 : 0).ToList(), cat);
        }

        public void updateComponentName(string oldName, string newName)
        {
            int id;
            if (dict_ComponentNameToDatabaseId.TryGetValue(oldName, out id))
            {
                dict_ComponentNameToDatabaseId.Remove(oldName);
                dict_ComponentNameToDatabaseId[newName] = id;
                if (dict_CategoryInfo_Components.ContainsKey(id)) dict_CategoryInfo_Components[id].Component = newName;
            }
            foreach (int row in dict_RowToName.Keys.ToList())
                if (dict_RowToName[row] == oldName) dict_RowToName[row] = newName;
            foreach (Dictionary<string, DataTable> tables in new[] { valueTables, mappingTables })
            {
                if (!tables.ContainsKey(oldName)) continue;
                tables[newName] = tables[oldName];
                tables.Remove(oldName);
            }
        }

        public void RemoveEntriesReferringToComponent(int componentDbId)
        {
            dict_CategoryInfo_Components.Remove(componentDbId);
            foreach (int k in dict_CategoryInfo_Categories.Where(p => p.Value.Component_ID == componentDbId).Select(p => p.Key).ToList())
                dict_CategoryInfo_Categories.Remove(k);
            foreach (int k in dict_CategoryInfo_MappingTable.Where(p => p.Value.Component_ID == componentDbId).Select(p => p.Key).ToList())
                dict_CategoryInfo_MappingTable.Remove(k);
        }

        // -- layer names

        /// <summary>
        /// Start and length of each component in layerName (length 0 = not present). Components
        /// not used for cat (when given) take no characters.
        /// </summary>
        internal List<int[]> splitLayer(string layerName, Category cat)
        {
            List<int[]> spans = new List<int[]>();
            int last = -1;
            for (int i = 0; i < comps.Count; i++)
                if (cat == null || comps[i].bIsUsedByCategory(cat)) last = i;
            int pos = 0;
            for (int i = 0; i < comps.Count; i++)
            {
                LayerStandardComponent c = comps[i];
                if (pos >= layerName.Length || (cat != null && !c.bIsUsedByCategory(cat)))
                {
                    spans.Add(new int[] { pos, 0 });
                    continue;
                }
                int end;
                string delim = c.getDelimiter();
                if (c.isFixedSize()) end = Math.Min(pos + c.getLength(), layerName.Length);
                else
                {
                    end = (i == last || delim.Length == 0) ? -1 : layerName.IndexOf(delim, pos, StringComparison.Ordinal);
                    if (end < 0) end = layerName.Length;
                    // a wildcard ("??") is the place of a later component whose value is found at
                    // export: an omittable component with a value of its own is then missing
                    if (c.isOmittable() && i < last && end > pos && layerName.Substring(pos, end - pos).Trim('?').Length == 0 &&
                        (c.getContext() == context.UserDefinedPerCategory || c.getContext() == context.UserDefinedPerCategoryAndRepresentation || c.getContext() == context.Constant))
                    {
                        spans.Add(new int[] { pos, 0 });
                        continue;
                    }
                }
                spans.Add(new int[] { pos, end - pos });
                pos = end + (!c.isFixedSize() && end < layerName.Length ? delim.Length : 0);
            }
            return spans;
        }

        /// <summary>
        /// Splits a layer name into one value and one length per component (length 0 = not
        /// present; fill characters of fixed-size components are removed). Returns the number of
        /// components.
        /// </summary>
        public int decomposeLayer(string layerName, Category cat, out List<string> compValues, out List<int> compLengths)
        {
            layerName = layerName ?? "";
            List<int[]> spans = splitLayer(layerName, cat);
            compValues = new List<string>();
            compLengths = new List<int>();
            for (int i = 0; i < spans.Count; i++)
            {
                string v = layerName.Substring(spans[i][0], spans[i][1]);
                if (comps[i].isFixedSize() && comps[i].getDelimiter().Length > 0) v = v.TrimEnd(comps[i].getDelimiter()[0]);
                compValues.Add(v);
                compLengths.Add(spans[i][1]);
            }
            return spans.Count;
        }

        /// <summary>
        /// Builds a layer name from one value per component. A length of 0 marks a value as
        /// missing: an omittable component is then left out together with its delimiter.
        /// Components not used for cat (when given) and empty values at the end are left out.
        /// </summary>
        public string composeLayerName(List<string> compValues, List<int> compLengths, Category cat)
        {
            List<string[]> parts = new List<string[]>();
            for (int i = 0; i < comps.Count; i++)
            {
                LayerStandardComponent c = comps[i];
                if (cat != null && !c.bIsUsedByCategory(cat)) continue;
                string v = i < compValues.Count && compValues[i] != null ? compValues[i] : "";
                int len = i < compLengths.Count ? compLengths[i] : v.Length;
                if (len == 0 && c.isOmittable()) continue;
                if (len == 0) v = "";
                parts.Add(c.isFixedSize() ? new string[] { c.getCorrectLayerName(v), "" } : new string[] { v, c.getDelimiter() });
            }
            // empty values at the end are not present: no delimiter is left before them
            while (parts.Count > 0 && parts[parts.Count - 1][0].Length == 0) parts.RemoveAt(parts.Count - 1);
            string name = "";
            for (int k = 0; k < parts.Count; k++) name += parts[k][0] + (k < parts.Count - 1 ? parts[k][1] : "");
            return name;
        }
    }

    /// <summary>
    /// One component of a layer standard: a row of its component table.
    /// </summary>
    public class LayerStandardComponent
    {
        LayerStandard lstd;
        string name;
        int length;
        bool fixedSize, optional, omittable, structural, automatic;
        string delimiter;
        LayerStandard.context con;
        LayerStandard.values val;

        internal LayerStandardComponent(LayerStandard lstd, DataRow r)
        {
            this.lstd = lstd;
            Func<LayerStandard.cols, object> get = c => r.Table.Columns.Contains(c.ToString()) && r[c.ToString()] != DBNull.Value ? r[c.ToString()] : null;
            name = Convert.ToString(get(LayerStandard.cols.Component) ?? "");
            length = Convert.ToInt32(get(LayerStandard.cols.Length) ?? 0);
            fixedSize = Convert.ToBoolean(get(LayerStandard.cols.FixedSize) ?? false);
            delimiter = Convert.ToString(get(LayerStandard.cols.Delimiter) ?? "");
            optional = Convert.ToBoolean(get(LayerStandard.cols.Optional) ?? false);
            omittable = Convert.ToBoolean(get(LayerStandard.cols.Omittable) ?? false);
            structural = Convert.ToBoolean(get(LayerStandard.cols.Structural) ?? false);
            automatic = Convert.ToBoolean(get(LayerStandard.cols.Automatic) ?? false);
            Enum.TryParse(Convert.ToString(get(LayerStandard.cols.Context) ?? ""), out con);
            Enum.TryParse(Convert.ToString(get(LayerStandard.cols.Values) ?? ""), out val);
        }

        public string getComponentName() { return name; }
        public LayerStandard.context getContext() { return con; }
        public LayerStandard.values getValues() { return val; }
        public int getLength() { return length; }
        public string getDelimiter() { return delimiter; }
        public bool isFixedSize() { return fixedSize; }
        public bool isOptional() { return optional; }
        public bool isOmittable() { return omittable; }
        public bool isAutomatic() { return automatic; }
        public bool isStructural() { return structural; }

        /// <summary>
        /// The constant value of the component (first row of its values table), else "".
        /// </summary>
        public string getDefaultLayerName()
        {
            if (con != LayerStandard.context.Constant && val != LayerStandard.values.Constant) return "";
            DataTable t = lstd.getComponentValuesTable(name);
            if (t.Rows.Count == 0) return "";
            return getCorrectLayerName(t.Rows[0][t.Columns.Contains("Value") ? "Value" : t.Columns[0].ColumnName].ToString());
        }

        /// <summary>
        /// The wildcard that stands for a value found at export: one '?' per character.
        /// </summary>
        public string getWildcardLayerName()
        {
            return new string('?', length);
        }

        /// <summary>
        /// The value cut to the component length; a fixed-size value is filled up with the first
        /// character of the delimiter.
        /// </summary>
        public string getCorrectLayerName(string value)
        {
            if (length > 0 && value.Length > length) value = value.Substring(0, length);
            if (fixedSize && delimiter.Length > 0) value = value.PadRight(length, delimiter[0]);
            return value;
        }

        /// <summary>
        /// True when the component applies to the category: all categories, the category type
        /// (when defined by type), or the category (or its parent) is assigned.
        /// </summary>
        public bool bIsUsedByCategory(Category cat)
        {
            CategoryInfo_Components info = lstd.getCategoryInfo_Component(name);
            if (info == null || info.AllCategories || cat == null) return true;
            if (info.DefineByCategoryType)
                return (cat.CategoryType == CategoryType.Model && info.Model) ||
                    (cat.CategoryType == CategoryType.Annotation && info.Annotation) ||
                    (cat.CategoryType == CategoryType.AnalyticalModel && info.Analytical);
            List<int> ids = lstd.getCategoriesList(name);
            return ids.Contains(cat.Id.GetInt()) || (cat.Parent != null && ids.Contains(cat.Parent.Id.GetInt()));
        }
    }
}
