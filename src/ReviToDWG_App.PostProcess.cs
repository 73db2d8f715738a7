using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using RevitCompat;

using ArxType = Autodesk.AutoCAD.DatabaseServices;

namespace RevitToDWG;

public partial class ReviToDWG_App
{
   /// <summary>
   /// Post-processes the DWG just exported for viewProcessed, after the current configuration,
   /// and saves it in the configured version. Called once per view right after the export. The
   /// processed entry is taken out of dwgsExported/viewTypesExported, so the same view can be
   /// exported again in this session. On a failure postProcessingComplete stays false and
   /// lastDwgProcessed stays open; the Idling handler then reports it and saves what there is.
   /// </summary>
   public static void PostProcess(UIDocument doc)
   {
      Tuple<ElementId, String> exported = dwgsExported.LastOrDefault(t => t.Item1.Equals(viewProcessed));
      if (exported == null)
      {
         // The export of this view failed. If it was the last view, nobody else closes the progress.
         if (bLastViewProcessed) closeProgress();
         return;
      }
      // FileExported resets postProcessingComplete only for the last view of a batch; every
      // finished view sets it again.
      bool bLastView = !postProcessingComplete;
      String path = exported.Item2;
      bool bSheet = viewTypesExported[viewProcessed] == ViewType.DrawingSheet;
      dwgsExported.Remove(exported);
      viewTypesExported.Remove(viewProcessed);
      postProcessingComplete = false;
      Document dbDoc = doc.Document;
      ConfigSettings cs = configManager.GetCurSetting();
      try
      {
         if (DlgProgress == null)
         {
            DlgProgress = new ProgressDisplay();
            DlgProgress.setDwgTotal("0");
            DlgProgress.Show();
         }
         DlgProgress.incrementDwgsTotal();
         DlgProgress.setDwgNr((++dwgsNr).ToString());
         DlgProgress.setDwgProcessed(path);
         DlgProgress.setContent(rm.GetString(bSheet ? "CONTENT_LAYOUT" : "CONTENT_MAIN_MODEL", curCulture));
         DlgProgress.setProcessStep(rm.GetString("MSG_ANALYZING", curCulture));

         Database db = new Database(false, true);
         db.ReadDwgFile(path, FileShare.ReadWrite, true, "");
         HostApplicationServices.WorkingDatabase = db;
         lastDwgProcessed = db;
         dictBlockAttsDefinitions.Clear();
         using (ArxType.Transaction tr = db.TransactionManager.StartTransaction())
         {
            processDatabase(doc, db, tr, cs, path, true);
            tr.Commit();
         }
         db.SaveAs(path, AcadUtils.getFileVersionFromRevitAcadVersion(AcadFileVersion));
         db.Dispose();
         lastDwgProcessed = null;
         if (cs.getbDoTemplateDWG()) postProcessTemplate(dbDoc, cs, path, bSheet);
         postProcessingComplete = true;
      }
      catch (System.Exception ex)
      {
         if (log != null) log.WriteLine("PostProcess failed for " + path + ": " + ex.Message);
      }
      if (bLastView && postProcessingComplete) closeProgress();
   }

   static int dwgsNr = 0;

   /// <summary>
   /// The steps on one open DWG (the exported one, or one of its xrefs when bMain is false).
   /// </summary>
   static void processDatabase(UIDocument doc, Database db, ArxType.Transaction tr, ConfigSettings cs, String path, bool bMain)
   {
      Document dbDoc = doc.Document;
      List<Tuple<ObjectId, Element>> ents = indexEntities(dbDoc, db, tr);
      LayerStandard lstd = configManager.getCurrentLayerStandard();
      if (cs.getbDoCategorySubstition())
      {
         DlgProgress.setProcessStep(rm.GetString("MSG_PROCESS_SYMBOLS", curCulture));
         processSymbols(dbDoc, db, tr, ents, lstd);
      }
      if (layersForParameterizedCategories.Values.Any(l => l.Length > 0))
      {
         DlgProgress.setProcessStep(rm.GetString("PROGRESS_PARAMETRIC_LAYERS", curCulture));
         processParametricLayers(dbDoc, db, tr, ents, lstd);
      }
      postProcessSteps(doc, db, tr, ents, lstd, cs);
      if (cs.getbDoCreateXrefs()) processXrefs(doc, db, tr, cs, path, bMain);
   }

   static void closeProgress()
   {
      dwgsNr = 0;
      if (DlgProgress == null) return;
      DlgProgress.Hide();
      DlgProgress.Dispose();
      DlgProgress = null;
   }

   /// <summary>
   /// Entities of model and paper space that carry REVIT xdata of an element of the model, with
   /// that element; fills PostProcessContent (category → element → entities).
   /// </summary>
   static List<Tuple<ObjectId, Element>> indexEntities(Document dbDoc, Database db, ArxType.Transaction tr)
   {
      List<Tuple<ObjectId, Element>> ents = new List<Tuple<ObjectId, Element>>();
      PostProcessContent = new Dictionary<Category, Dictionary<ElementId, ObjectIdCollection>>();
      bool bLinks = configManager.GetCurSetting().getPostProcessRevitLinks();
      BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
      foreach (ObjectId btrId in bt)
      {
         BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
         if (!btr.IsLayout) continue;
         foreach (ObjectId id in btr)
         {
            Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
            if (ent == null) continue;
            ElementId elId = ElementId.InvalidElementId, typeId = ElementId.InvalidElementId;
            BuiltInCategory cat = (BuiltInCategory)(-1), subCat = (BuiltInCategory)(-1);
            // a linked model's elements ("id_linkId") are read only with getPostProcessRevitLinks, in
            // the link's xref, whose document is then dbDoc
            ElementId elIdLink = null;
            if (!(bLinks ? getEED_Info_ext(ent, ref elId, ref elIdLink, ref cat, ref subCat, ref typeId) : getEED_Info(ent, ref elId, ref cat, ref subCat, ref typeId))) continue;
            Element el = dbDoc.GetElement(elId);
            if (el == null || el.Category == null) continue;
            ents.Add(new Tuple<ObjectId, Element>(id, el));
            if (!PostProcessContent.ContainsKey(el.Category)) PostProcessContent.Add(el.Category, new Dictionary<ElementId, ObjectIdCollection>());
            Dictionary<ElementId, ObjectIdCollection> byElement = PostProcessContent[el.Category];
            if (!byElement.ContainsKey(elId)) byElement.Add(elId, new ObjectIdCollection());
            byElement[elId].Add(id);
         }
      }
      return ents;
   }

   /// <summary>
   /// SymbolLayerAssignments.csv: per category, family and type a layer and colour, and a new
   /// category (catIdNew) that replaces the category in the entity's REVIT xdata.
   /// </summary>
   static void processSymbols(Document dbDoc, Database db, ArxType.Transaction tr, List<Tuple<ObjectId, Element>> ents, LayerStandard lstd)
   {
      DataTable dt;
      if (!Utils.CreateTableFromCSV(configManager.getCurConfigDir() + "SymbolLayerAssignments.csv", out dt)) return;
      Dictionary<string, symbolElements> symbols = new Dictionary<string, symbolElements>();
      Dictionary<string, int> newCats = new Dictionary<string, int>();
      Dictionary<string, postProcessingElementsInfo> ppElements = new Dictionary<string, postProcessingElementsInfo>();
      foreach (DataRow row in dt.Rows)
      {
         symbolElements se = new symbolElements();
         se.CatIdIntVal = (int)row["catId"];
         se.FamilyName = row["familyName"].ToString();
         se.typeName = row["typeName"].ToString();
         se.Layer = row["Layer"].ToString();
         se.col = (int)row["col"];
         se.elements = new List<ElementId>();
         Category cat = getCategory(dbDoc, se.CatIdIntVal);
         se.CategoryName = cat == null ? "" : cat.Name;
         string key = se.CatIdIntVal + "_" + se.FamilyName + "_" + se.typeName;
         symbols[key] = se;
         newCats[key] = (int)row["catIdNew"];
         ppElements[key] = new postProcessingElementsInfo(se);
      }
      Dictionary<string, ppDictSymbolStruct> groups = new Dictionary<string, ppDictSymbolStruct>();
      List<postProcessingInfo> ppList = new List<postProcessingInfo>();
      foreach (Tuple<ObjectId, Element> t in ents)
      {
         string key = "";
         if (!overrideProcessingSymbolAndBlock(t.Item2, ppList, ppElements, ref key)) continue;
         if (!groups.ContainsKey(key)) groups.Add(key, new ppDictSymbolStruct { keySymbols = key, entsList = new List<ObjectId>() });
         groups[key].entsList.Add(t.Item1);
         symbols[key].elements.Add(t.Item2.Id);
      }
      foreach (ppDictSymbolStruct g in groups.Values)
      {
         symbolElements se = symbols[g.keySymbols];
         Category cat = getCategory(dbDoc, se.CatIdIntVal);
         string layerName = PPUtils.buildFinalLayerName(lstd, se.Layer, iComponentIndexForLayerSunstitution, layerSubstituteionValue, cat);
         if (layerName.Length == 0) layerName = se.Layer;
         ObjectId idLayer = AcadUtils.getLayerId(tr, db, layerName, se.col);
         int catIdNew = newCats[g.keySymbols];
         foreach (ObjectId id in g.entsList)
         {
            Entity ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
            if (!idLayer.IsNull)
            {
               ent.LayerId = idLayer;
               // Block contents without a subcategory of their own follow the symbol's layer.
               BlockReference br = ent as BlockReference;
               if (br != null) AcadUtils.modifyBlockLayers(tr, br.BlockTableRecord, idLayer, 2, new List<int>());
            }
            if (catIdNew != se.CatIdIntVal)
            {
               ResultBuffer rb = ent.GetXDataForApplication("REVIT");
               AcadUtils.checkAndUpdateCategoryValue(ref rb, catIdNew);
               ent.XData = AcadUtils.removeSubCatReference(rb);
            }
         }
      }
   }

   /// <summary>
   /// Entities on the layer of a category whose layer name holds '$' placeholders of parameter
   /// components go to the layer with the element's parameter values filled in.
   /// </summary>
   static void processParametricLayers(Document dbDoc, Database db, ArxType.Transaction tr, List<Tuple<ObjectId, Element>> ents, LayerStandard lstd)
   {
      foreach (Tuple<ObjectId, Element> t in ents)
      {
         Element el = t.Item2;
         string template;
         if (!layersForParameterizedCategories.TryGetValue(el.Category.Name, out template) || template.IndexOf('$') == -1) continue;
         Entity ent = (Entity)tr.GetObject(t.Item1, OpenMode.ForRead);
         if (ent.Layer != template) continue;
         string layerName = template;
         foreach (LayerStandardComponent comp in lstd)
         {
            // Only the parameter components of this category hold a '$' run in its layer name.
            if (comp.getContext() != LayerStandard.context.Parameter || !comp.bIsUsedByCategory(el.Category)) continue;
            int iPos = layerName.IndexOf('$');
            if (iPos == -1) break;
            int n = 1;
            while (iPos + n < layerName.Length && layerName[iPos + n] == '$') n++;
            string val = getParameterLayerValue(dbDoc, el, lstd, comp.getComponentName()) ?? "";
            if (n > 1) val = comp.getCorrectLayerName(val);
            layerName = layerName.Substring(0, iPos) + val + layerName.Substring(iPos + n);
         }
         LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(ent.LayerId, OpenMode.ForRead);
         ObjectId idLayer = AcadUtils.getLayerId(tr, db, layerName, ltr.Color.ColorIndex);
         if (idLayer.IsNull) continue;
         ent.UpgradeOpen();
         ent.LayerId = idLayer;
      }
   }

   /// <summary>
   /// Layer text of a parameter component for an element: the parameter's value (of the element
   /// or its type), or the mapping-table entry its value falls into; otherwise the default.
   /// </summary>
   static string getParameterLayerValue(Document dbDoc, Element el, LayerStandard lstd, string compName)
   {
      CategoryInfo_Components ci = lstd.getCategoryInfo_Component(compName);
      if (ci == null) return "";
      Element owner = ci.IsTypeParameter ? dbDoc.GetElement(el.GetTypeId()) : el;
      Parameter par = null;
      if (owner != null)
         foreach (Parameter p in owner.Parameters)
            if (p.Definition.Name == ci.ParameterName) { par = p; break; }
      if (par == null || !par.HasValue) return ci.DefaultValue;
      if (ci.UseParameterValue) return (par.StorageType == StorageType.String ? par.AsString() : par.AsValueString()) ?? ci.DefaultValue;
      int compId;
      if (!lstd.dict_ComponentNameToDatabaseId.TryGetValue(compName, out compId)) return ci.DefaultValue;
      foreach (CategoryInfo_MappingTableEntry m in lstd.dict_CategoryInfo_MappingTable.Values)
      {
         if (m.Component_ID != compId || m.bToBeDeleted) continue;
         bool bMatch = false;
         switch (m.iStorageType)
         {
            case 1: bMatch = par.AsInteger() >= m.Value_Int_Lower && par.AsInteger() <= m.Value_Int_Upper; break;
            case 2:
               // as the mapping dialog reads it: the digits of the value string
               double d;
               if (double.TryParse(new string((par.AsValueString() ?? "").Where(ch => "0123456789.".Contains(ch)).ToArray()), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                  bMatch = d >= m.Value_Double_Lower - m.Double_Eps && d <= m.Value_Double_Upper + m.Double_Eps;
               break;
            case 3: bMatch = par.AsString() == m.Value_String; break;
            case 4: bMatch = par.AsValueString() == m.Value_String; break;
            case 5: bMatch = (par.AsInteger() != 0) == m.Value_Boolean; break;
         }
         if (bMatch) return m.LayerValue;
      }
      return ci.DefaultValue;
   }

   static Category getCategory(Document dbDoc, int catId)
   {
      try { return dbDoc.Settings.Categories[(BuiltInCategory)catId]; }
      catch { return null; }
   }
}
