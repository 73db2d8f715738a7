using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitCompat;
using Acad = Autodesk.AutoCAD.DatabaseServices;

namespace RevitToDWG
{
    /// <summary>
    /// The kinds of post-processing a configuration entry can drive.
    /// </summary>
    public enum postProcessingType
    {
        annotations,
        symbols,
        blocks,
    }

    /// <summary>
    /// Helpers shared by the export, its post-processing and the configuration dialogs.
    /// </summary>
    public static class PPUtils
    {
        /// <summary>
        /// The layer name layerName with the values given at export (componentValues, one per
        /// index in componentIndexes) put into their components, built after the layer standard
        /// for the category. "" for an empty name; the name itself without a layer standard.
        /// </summary>
        public static string buildFinalLayerName(LayerStandard lstd, string layerName, List<int> componentIndexes, List<string> componentValues, Category cat)
        {
            if (string.IsNullOrEmpty(layerName)) return "";
            if (lstd == null || lstd.getComponentsCount() == 0) return layerName;
            List<string> values;
            List<int> lengths;
            lstd.decomposeLayer(layerName, cat, out values, out lengths);
            for (int i = 0; i < componentIndexes.Count && i < componentValues.Count; i++)
            {
                int index = componentIndexes[i];
                if (index < 0 || index >= values.Count) continue;
                values[index] = componentValues[i];
                lengths[index] = componentValues[i].Length;
            }
            return lstd.composeLayerName(values, lengths, cat);
        }

        /// <summary>
        /// The category numbers (host BuiltInCategory) assigned to the component componentDbId.
        /// </summary>
        public static List<int> getCategoriesList(LayerStandard lstd, CategoryInfo_Components comp, int componentDbId)
        {
            return lstd.dict_CategoryInfo_Categories.Values.Where(c => c.Component_ID == componentDbId && !c.bToBeDeleted).Select(c => c.Category_ID).ToList();
        }

        /// <summary>
        /// The parameters found by the last getParametersList, by listed (prefixed) name.
        /// </summary>
        static Dictionary<string, ParameterInfo> lastParametersDict = new Dictionary<string, ParameterInfo>();

        public static Dictionary<string, ParameterInfo> getLastParametersDict()
        {
            return lastParametersDict;
        }

        /// <summary>
        /// Lists the parameter names of the elements of category (instance parameters with
        /// instancePrefix, with withTypes the parameters of their types with typePrefix) and of the
        /// elements of tagCategory (annotationPrefix). isFamily keeps only family instances,
        /// a non-empty familyName only the instances of that family. The list is sorted; the
        /// parameters' data are kept for getLastParametersDict.
        /// </summary>
        public static void getParametersList(Category category, Category tagCategory, out List<string> parameters, bool isFamily, bool withTypes,
            string familyName, Document doc, string instancePrefix, string typePrefix, string annotationPrefix)
        {
            lastParametersDict = new Dictionary<string, ParameterInfo>();
            if (category != null)
            {
                foreach (Element e in new FilteredElementCollector(doc).OfCategory((BuiltInCategory)category.Id.GetInt()).WhereElementIsNotElementType())
                {
                    if (isFamily && !(e is FamilyInstance)) continue;
                    ElementType type = doc.GetElement(e.GetTypeId()) as ElementType;
                    if (!string.IsNullOrEmpty(familyName) && (type == null || type.FamilyName != familyName)) continue;
                    addParameters(e, instancePrefix);
                    if (withTypes && type != null) addParameters(type, typePrefix);
                }
            }
            if (tagCategory != null)
            {
                foreach (Element e in new FilteredElementCollector(doc).OfCategory((BuiltInCategory)tagCategory.Id.GetInt()).WhereElementIsNotElementType())
                    addParameters(e, annotationPrefix);
            }
            parameters = lastParametersDict.Keys.OrderBy(k => k, StringComparer.CurrentCulture).ToList();
        }

        static void addParameters(Element e, string prefix)
        {
            foreach (Parameter p in e.Parameters)
            {
                string name = prefix + p.Definition.Name;
                if (lastParametersDict.ContainsKey(name)) continue;
                ParameterInfo info = new ParameterInfo();
                info.storageType = p.StorageType;
                info.parameterType = p.Definition.GetDataType();
                InternalDefinition def = p.Definition as InternalDefinition;
                info.builtInIntVal = def == null ? (int)BuiltInParameter.INVALID : (int)def.BuiltInParameter;
                info.parameterGuid = p.IsShared ? p.GUID : Guid.Empty;
                info.stringVal = p.AsValueString();
                lastParametersDict.Add(name, info);
            }
        }

        /// <summary>
        /// Fills grid with the parameter-to-attribute assignments of a category (and family) from
        /// the file filePrefix_category[_family].csv of the current configuration (its path is
        /// returned in csvFileName). The choices are the parameters of the category (see
        /// getParametersList; with tagProperties those of its elements as annotations) and the
        /// attributes of block blockName; with iComplexDefs > 0 the first column also offers a
        /// complex definition. A category that categoryMapping projects into another one uses
        /// the other one's assignments. False, after the message noAssignmentMsgKey, when the
        /// block has no attributes to assign to.
        /// </summary>
        public static bool ShowParameterAttributeAssignments(string categoryName, Category category, string blockName, bool isFamily, bool tagProperties,
            string familyName, ref DataGridView grid, Dictionary<BuiltInCategory, BuiltInCategory> categoryMapping, ref List<string> unusedEntries,
            Document doc, ResourceManager rm, CultureInfo culture, ref string csvFileName, string filePrefix, string noAssignmentMsgKey, int iComplexDefs)
        {
            BuiltInCategory bic = (BuiltInCategory)category.Id.GetInt();
            if (categoryMapping != null && categoryMapping.ContainsKey(bic))
            {
                Category mapped = doc.Settings.Categories.get_Item(categoryMapping[bic]);
                if (mapped != null)
                {
                    category = mapped;
                    categoryName = mapped.Name;
                }
            }

            List<string> attributes;
            if (!AcadUtils.getAttributesList(blockName, out attributes) || attributes.Count == 0)
            {
                Utils.MsgFormatString(noAssignmentMsgKey, categoryName);
                return false;
            }

            csvFileName = ReviToDWG_App.configManager.getCurConfigDir() + filePrefix + "_" + categoryName
                + (string.IsNullOrEmpty(familyName) ? "" : "_" + familyName) + ".csv";
            DataTable dt;
            if (!File.Exists(csvFileName) || !Utils.CreateTableFromCSV(csvFileName, out dt))
            {
                dt = new DataTable();
                foreach (string col in new[] { "Parameter", "Del", "Parameter2", "Attribute" }) dt.Columns.Add(col, typeof(string));
            }

            string instancePrefix = rm.GetString("PREFIX_INSTANCE", culture);
            string typePrefix = rm.GetString("PREFIX_TYPE", culture);
            string annotationPrefix = rm.GetString("PREFIX_ANNOTATION", culture);
            List<string> parameters;
            if (tagProperties)
                getParametersList(null, category, out parameters, isFamily, true, familyName, doc, instancePrefix, typePrefix, annotationPrefix);
            else
                getParametersList(category, null, out parameters, isFamily, true, familyName, doc, instancePrefix, typePrefix, annotationPrefix);

            List<string> firstColumn = new List<string>();
            if (iComplexDefs > 0) firstColumn.Add(@"@:Complex Def.");
            firstColumn.AddRange(parameters);
            List<List<string>> choices = new List<List<string>>
            {
                firstColumn,
                new List<string> { " ", ",", ";", "/", "_", "-" },
                parameters,
                attributes,
            };
            unusedEntries.Clear();
            if (!Utils.FillComboBoxGrid(ref grid, choices, dt, ref unusedEntries, true)) return false;
            grid.Columns[0].HeaderText = rm.GetString("PARAMETER", culture) + @"1";
            grid.Columns[1].HeaderText = @"Tr.";
            grid.Columns[2].HeaderText = rm.GetString("PARAMETER", culture) + @"2";
            grid.Columns[3].HeaderText = rm.GetString("ATTRIBUTE", culture);
            return true;
        }

        /// <summary>
        /// The material class of the wall: that of the material of the thickest layer of its type.
        /// "" when the type has no layers or the material is unknown.
        /// </summary>
        public static string getWallMaterial(UIDocument doc, Wall wall)
        {
            WallType type = wall.WallType;
            if (type == null) return "";
            CompoundStructure cs = type.GetCompoundStructure();
            if (cs == null) return "";
            CompoundStructureLayer thickest = null;
            foreach (CompoundStructureLayer layer in cs.GetLayers())
                if (thickest == null || layer.Width > thickest.Width) thickest = layer;
            if (thickest == null) return "";
            Material mat = doc.Document.GetElement(thickest.MaterialId) as Material;
            return mat == null ? "" : mat.MaterialClass;
        }

        /// <summary>
        /// Reads the DWG file dwgPath and adds its definition blockName (a template's block), else its
        /// model space, to db as the block definition blockName; the layers, text styles and blocks
        /// its entities use are taken over (records of the same name in db are kept). Returns the id
        /// of the new definition, ObjectId.Null if the file can't be read. bOpenForWrite is not
        /// needed by the stand-alone database and is ignored.
        /// </summary>
        public static Acad.ObjectId insertBlockIntoDwg(string dwgPath, string blockName, bool bOpenForWrite, ref Acad.BlockTable bt, ref Acad.Database db)
        {
            using (Acad.Database source = new Acad.Database(false, true))
            {
                try
                {
                    source.ReadDwgFile(dwgPath, FileShare.ReadWrite, true, "");
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    return Acad.ObjectId.Null;
                }
                using (Acad.Transaction trSource = source.TransactionManager.StartTransaction())
                using (Acad.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Acad.BlockTable btSource = (Acad.BlockTable)trSource.GetObject(source.BlockTableId, Acad.OpenMode.ForRead);
                    // a drawing that defines the block (a template) gives that definition, any other its model space
                    Acad.BlockTableRecord ms = (Acad.BlockTableRecord)trSource.GetObject(btSource[btSource.Has(blockName) ? blockName : Acad.BlockTableRecord.ModelSpace], Acad.OpenMode.ForRead);
                    Acad.BlockTableRecord btr = new Acad.BlockTableRecord();
                    btr.Name = blockName;
                    Acad.ObjectId id = bt.Add(btr);
                    tr.AddNewlyCreatedDBObject(btr, true);
                    // The model space is copied into the definition with what it refers to (layers, text styles, nested blocks).
                    Acad.ObjectIdCollection ids = new Acad.ObjectIdCollection();
                    foreach (Acad.ObjectId entId in ms) ids.Add(entId);
                    source.WblockCloneObjects(ids, id, new Acad.IdMapping(), Acad.DuplicateRecordCloning.Ignore, false);
                    tr.Commit();
                    return id;
                }
            }
        }

        /// <summary>
        /// The key of the entry of elems that the element matches: the entry of its type
        /// (category, family and type), else of its family (type empty), else of its category
        /// (family empty). "" if none matches. ppList is not consulted.
        /// </summary>
        public static string checkIfPassesOverridesDef(Element element, Dictionary<string, postProcessingElementsInfo> elems, List<postProcessingInfo> ppList)
        {
            if (element.Category == null) return "";
            int catId = element.Category.Id.GetInt();
            string family = "", type = "";
            ElementType elType = element is FamilyInstance fi ? fi.Symbol
                : ReviToDWG_App.gCommandData.Application.ActiveUIDocument.Document.GetElement(element.GetTypeId()) as ElementType;
            if (elType != null)
            {
                family = elType.FamilyName;
                type = elType.Name;
            }
            string key = "";
            int best = 0;
            foreach (KeyValuePair<string, postProcessingElementsInfo> pair in elems)
            {
                postProcessingElementsInfo info = pair.Value;
                if (info.CatIdIntVal != catId) continue;
                int level;
                if (string.IsNullOrEmpty(info.FamilyName)) level = 1;
                else if (info.FamilyName != family) continue;
                else if (string.IsNullOrEmpty(info.typeName)) level = 2;
                else if (info.typeName != type) continue;
                else level = 3;
                if (level > best)
                {
                    best = level;
                    key = pair.Key;
                }
            }
            return key;
        }
    }
}
