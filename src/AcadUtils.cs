/*
 * Static helpers for an export to DWG, built on the AutoCAD .NET database API. They look up, build
 * and redefine block definitions, and read block, attribute, layer, text style, layout and xref
 * lists from side drawings. They also test polyline regions for containment, measure opening
 * rectangles from blocks, edit entries in REVIT extended data, and merge an exported drawing, with
 * its layout and viewport, into a target DWG. Methods that take a Transaction work inside the
 * caller's transaction and leave committing to it. Methods that take a file path open their own
 * document-less Database, make it HostApplicationServices.WorkingDatabase while reading, and fall
 * back to a Block_DWGS folder under ReviToDWG_App.getBaseDir, with template paths and flags taken
 * from ReviToDWG_App.configManager's current settings.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using LinkCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WinForms = System.Windows.Forms;

namespace RevitToDWG {
    public static class AcadUtils {
        ///-----------------------------------------------------------------------
        /// <summary>   List with the attributes of a block definition. </summary>
        ///
        /// <param name="blockName">                Name of the block. </param>
        /// <param name="db">                       DB where the symbol is located. </param>
        /// <param name="tr">                       Current transaction. </param>
        /// <param name="attribsList">              List containing the strings representing the tags. </param>
        /// <param name="attributesDefinitionList"> List containing the AttributesDefinitions. </param>
        ///
        /// <returns>   true if it succeeds, false if it fails. </returns>
        ///-----------------------------------------------------------------------
        public static bool getAttributesDefinitionList (string blockName, Database db, Transaction tr, out List<string> attribsList, out List<AttributeDefinition> attributesDefinitionList) {
            // Both lists are created before any early return, so callers get empty lists rather
            // than null when the block is missing or has no attributes.
            attribsList = new List<string> ();
            attributesDefinitionList = new List<AttributeDefinition> ();

            BlockTable bt = (BlockTable)tr.GetObject (db.BlockTableId, OpenMode.ForRead, false);
            BlockTableRecord blockDef = null;

            // bt.Has is checked first because the symbol table indexer throws when the name is not
            // present.
            if (!bt.Has (blockName))
                return false; // Symbol doesn't exists

            blockDef = (BlockTableRecord)tr.GetObject (bt [blockName], OpenMode.ForRead);
            // Only AttributeDefinition entities count; any other entity comes back null from the
            // cast and is skipped, so attribsList[i] is always the tag of
            // attributesDefinitionList[i].
            foreach (ObjectId idBlockDef in blockDef) {
                AttributeDefinition attDef = tr.GetObject (idBlockDef, OpenMode.ForRead, false) as AttributeDefinition;
                if (attDef == null)
                    continue;

                attribsList.Add (attDef.Tag);
                attributesDefinitionList.Add (attDef);
            }

            // A block that exists but holds no attribute definitions also yields false, so false
            // alone does not mean the block is missing.
            return (attribsList.Count > 0);
        }

        /// <summary>
        /// Returns the block table record id for blockName, or ObjectId.Null when the drawing has
        /// no such block; nothing is opened for write.
        /// </summary>
        public static ObjectId findBlockInCurDwg (string blockName, Database db, Transaction tr) {
            BlockTable bt = (BlockTable)tr.GetObject (db.BlockTableId, OpenMode.ForRead, false);
            BlockTableRecord blockDef = null;
            if (bt.Has (blockName)) {
                return bt [blockName];
            }

            return ObjectId.Null;
        }

        /// <summary>
        /// Moves extra entities into the definition that bl refers to. Each one is cloned, taken
        /// from world into block coordinates, appended to the definition and then erased where it
        /// was. Because the definition is shared, every other reference to the same block shows the
        /// added entities too. The originals must be database-resident and openable for write
        /// within tr, and blDef is opened for write here.
        /// </summary>
        public static void redefineBlock (Transaction tr, BlockReference bl, ObjectIdCollection additionalEntities) {
            BlockTableRecord blDef = tr.GetObject (bl.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;
            // The inverse of BlockTransform maps world points back into block space; with a
            // reference inserted at (100,50) and no rotation or scale, an entity at (110,50) lands
            // at (10,0) in the definition.
            Matrix3d mat = bl.BlockTransform.Inverse ();
            foreach (ObjectId id in additionalEntities) {
                Entity ent = tr.GetObject (id, OpenMode.ForWrite) as Entity;
                Entity newEnt = ent.Clone () as Entity;
                newEnt.TransformBy (mat);
                blDef.AppendEntity (newEnt);
                tr.AddNewlyCreatedDBObject (newEnt, true);
                ent.Erase ();
            }
        }

        /// <summary>
        /// Builds a new named block from existing entities and returns its id, or ObjectId.Null
        /// with message set when the name is rejected. Entities are cloned, transformed by mat,
        /// appended to the new record and erased from their old owner, so after the call they exist
        /// only inside the block. bt is upgraded to write, so it must be open in trans.
        /// </summary>
        public static ObjectId createBlock (Transaction trans, BlockTable bt, string blockName, Matrix3d mat, ObjectIdCollection entities, ref string message) {
            ObjectId btrId = ObjectId.Null;

            bt.UpgradeOpen ();
            BlockTableRecord btrRecord = new BlockTableRecord ();

            // Setting Name validates it; an invalid name throws before the record is added to the
            // table, so nothing is left in the database on that path.
            try {
                btrRecord.Name = blockName;
            } catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                message = ex.Message;
                return btrId;
            }
            // The record is put in the table and registered with the transaction before any entity
            // is appended, so that it has an id and an owning database to receive them.
            bt.Add (btrRecord); // Add the new block to the block table
            trans.AddNewlyCreatedDBObject (btrRecord, true);

            foreach (ObjectId entid in entities) {
                Entity ent = trans.GetObject (entid, OpenMode.ForWrite) as Entity;
                Entity newEnt = ent.Clone () as Entity;
                newEnt.TransformBy (mat);
                btrRecord.AppendEntity (newEnt);
                trans.AddNewlyCreatedDBObject (newEnt, true);
                ent.Erase ();
            }

            btrId = btrRecord.Id;

            return btrId;
        }

        /// <summary>
        /// Strips the subcategory group from Revit extended data. The first 16-bit integer equal to
        /// 3 marks it. The entry before the marker, the marker and the two entries after it, four
        /// in all, are dropped and a new buffer is returned. Example: with six values and the
        /// marker at index 2, only indices 0 and 5 remain. A null buffer gives null, and a buffer
        /// without the marker is returned unchanged as the same object.
        /// </summary>
        public static ResultBuffer removeSubCatReference (ResultBuffer xData) {
            Int16 iCode;
            TypedValue[] typedValues = null;
            if (xData != null) {
                typedValues = xData.AsArray ();
            } else {
                return null;
            }
            int iPos = -1;

            // Only the first marker found counts; any later marker with value 3 is copied to the
            // output with its neighbours.
            for (int i = 0; i < typedValues.Length; i++) {
                TypedValue tvXdata = typedValues [i];
                if (tvXdata.TypeCode == (Int16)DxfCode.ExtendedDataInteger16) {
                    iCode = Convert.ToInt16 (tvXdata.Value);
                    if (iCode == 3) {
                        iPos = i;
                        break;
                    }
                }
            }

            if (iPos == -1)
                return xData;

            ResultBuffer xDataNew = new ResultBuffer ();

            for (int i = 0; i < typedValues.Length; i++) {
                // The window iPos-1 to iPos+2 is inclusive; a marker at index 0 gives -1 to 2, so
                // only three real entries are dropped.
                if ((i >= (iPos - 1)) && ((i <= (iPos + 2)))) {
                    continue;
                }

                xDataNew.Add (typedValues [i]);
            }

            return xDataNew;
        }

        /// <summary>
        /// Finds a 16-bit integer 2 in the Revit extended data. When the value right after it does
        /// not read as catValue, that value is replaced by a string entry (code 1000) holding
        /// catValue and xData is rebuilt from the edited array. Example: catValue 42 with a
        /// following "40" becomes "42" and xData is replaced, while a following "42" leaves xData
        /// untouched. A null xData stays null.
        /// </summary>
        public static void checkAndUpdateCategoryValue (ref ResultBuffer xData, int catValue) {
            Int16 iCode;
            TypedValue[] typedValues = null;
            if (xData != null) {
                typedValues = xData.AsArray ();
            } else {
                return;
            }
            bool bFound = false;

            for (int i = 0; i < typedValues.Length; i++) {
                TypedValue tvXdata = typedValues [i];
                if (tvXdata.TypeCode == (Int16)DxfCode.ExtendedDataInteger16) {
                    iCode = Convert.ToInt16 (tvXdata.Value);
                    // A matching value does not stop the loop, so a later code 2 pair is still
                    // checked; only the first differing pair is rewritten. The value is read at i
                    // + 1, so the marker has to be followed by its value.
                    if (iCode == 2) {
                        tvXdata = typedValues [i + 1];
                        if (tvXdata.Value.ToString ().CompareTo (catValue.ToString ()) != 0) {
                            typedValues [i + 1] = new TypedValue ((Int16)1000, catValue.ToString ());
                            bFound = true;
                            break;
                        }
                    }
                }
            }

            // xData is reassigned only when a value changed; otherwise the caller keeps its
            // original buffer object.
            if (bFound) {
                xData = new ResultBuffer ();
                for (int i = 0; i < typedValues.Length; i++) {
                    xData.Add (typedValues [i]);
                }
            }
        }

        /// <summary>
        /// Copies the contents of a block reference into currentSpace. Each entity of the
        /// definition is cloned and moved by the reference's BlockTransform, so the copies sit
        /// where the reference shows them. The reference and its definition are left as they are,
        /// and currentSpace must be open for write in tr. The returned collection holds the ids of
        /// the new copies in the definition's entity order.
        /// </summary>
        public static ObjectIdCollection getEntsFromBlock (Transaction tr, BlockReference bl, BlockTableRecord currentSpace) {
            BlockTableRecord blDef = tr.GetObject (bl.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
            Matrix3d mat = bl.BlockTransform;

            ObjectIdCollection blCollection = new ObjectIdCollection ();
            foreach (ObjectId id in blDef) {
                Entity ent = tr.GetObject (id, OpenMode.ForRead) as Entity;
                Entity newEnt = ent.Clone () as Entity;
                newEnt.TransformBy (mat);
                currentSpace.AppendEntity (newEnt);
                tr.AddNewlyCreatedDBObject (newEnt, true);
                blCollection.Add (newEnt.ObjectId);
            }

            return blCollection;
        }

        ///-----------------------------------------------------------------------
        /// <summary>   Get the attributes List if it has. </summary>
        ///
        /// <param name="blockName">    Name of the block. </param>
        /// <param name="attribsList">  List containing the attributes or an empty list if the block doesn't has attributes definition. </param>
        ///
        /// <returns>   true if no error ocurr. </returns>
        ///-----------------------------------------------------------------------
        public static bool getAttributesList (string blockName, out List<string> attribsList) {
            // Collects attribute tags for blockName from outside the current drawing. A standalone
            // Block_DWGS\<blockName>.dwg under the base directory is tried first, and its model
            // space is read. Otherwise, when template use is enabled, the template drawing must
            // contain the block and that named definition is read. Returns false when neither
            // source applies, when the file cannot be read, or when no attribute definitions were
            // found.
            ConfigSettings cSets = ReviToDWG_App.configManager.GetCurSetting ();
            bool bRes = false;
            Database dbRead = null;
            string dwgPath;
            string actualTemplatePath = "";
            attribsList = new List<string> ();

            // There is a DWG with this name?
            dwgPath = ReviToDWG_App.getBaseDir () + "\\Block_DWGS\\" + blockName + ".dwg";
            bool bWasInTemplate;

            if (File.Exists (dwgPath)) {
                // bWasInTemplate is true here for the standalone Block_DWGS file, and below that
                // value selects model space instead of a named block definition.
                bWasInTemplate = true;
            } else {
                if (cSets.getbDoTemplateDWG ()) {
                    dwgPath = cSets.getPathTemplateDrawing ();
                    if (!FindBlockInTemplate (dwgPath, blockName, ref actualTemplatePath))
                        return false;

                    bWasInTemplate = false;
                    // actualTemplatePath is non-empty only when FindBlockInTemplate had to fall
                    // back to the Block_DWGS copy of the template; that copy is then the file
                    // opened.
                    if (actualTemplatePath.Length > 0)
                        dwgPath = actualTemplatePath;
                } else {
                    return bRes;                  
                }
            }

            // Database(false, true) makes an empty database with no document attached, ready to be
            // filled by ReadDwgFile.
            using (dbRead = new Database (false, true)) {
                try {
                    dbRead.ReadDwgFile (dwgPath, FileOpenMode.OpenTryForReadShare, true, "");
                } catch {
                    return false;
                }

                // The working database is given back before dbRead is disposed.
                Database dbWorking = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                // dbRead is made the working database while its objects are read, so calls that
                // rely on the working database see the side drawing.
                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbRead;

                using (Transaction tr = dbRead.TransactionManager.StartTransaction ()) {
                    // Open the block table 
                    BlockTable bt = (BlockTable)tr.GetObject (dbRead.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord blockDef = null;

                    if (bWasInTemplate) {
                        blockDef = (BlockTableRecord)tr.GetObject (bt [BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    } else {
                        // The name was confirmed by FindBlockInTemplate on the same file just
                        // before, so the indexer has a record to find.
                        blockDef = (BlockTableRecord)tr.GetObject (bt [blockName], OpenMode.ForRead);
                    }

                    foreach (ObjectId idAtt in blockDef) {
                        AttributeDefinition attDef = tr.GetObject (idAtt, OpenMode.ForRead) as AttributeDefinition;
                        if (attDef == null)
                            continue;

                        attribsList.Add (attDef.Tag);
                    }
                }
                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbWorking;
            }

            return (attribsList.Count > 0);
        }

        ///-----------------------------------------------------------------------
        /// <summary>   Query if is the dwg template has the block defined. </summary>
        ///
        /// <returns>   true or false. </returns>
        ///-----------------------------------------------------------------------
        private static bool FindBlockInTemplate (string dwgname, string blockname, ref string actualTemplatePath) {
            // Opens the template read-only and reports whether its block table has blockname. When
            // dwgname is not an existing file, the configured template path is looked up under
            // Block_DWGS instead, and that resolved path is written to actualTemplatePath so the
            // caller can open the same file. When dwgname exists, actualTemplatePath is cleared. A
            // missing file or a read failure gives false.
            bool bRes = false;
            Database dbRead = null;
            string dwgPath = dwgname;
            ConfigSettings cSets = ReviToDWG_App.configManager.GetCurSetting ();

            if (!File.Exists (dwgname)) {
                // if the user write the name of a DWG file from DWG folders
                string path = ReviToDWG_App.getBaseDir () + "\\Block_DWGS\\" + cSets.getPathTemplateDrawing ();
                if (!File.Exists (path))
                    return bRes;

                dwgPath = path;
                actualTemplatePath = dwgPath;
            } else {
                actualTemplatePath = "";
            }

            using (dbRead = new Database (false, true)) {
                try {
                    dbRead.ReadDwgFile (dwgPath, FileOpenMode.OpenTryForReadShare, true, "");
                } catch {
                    return false;
                }
                Database dbWorking = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbRead;

                using (Transaction tr = dbRead.TransactionManager.StartTransaction ()) {
                    // Open the block table 
                    BlockTable bt = (BlockTable)tr.GetObject (dbRead.BlockTableId, OpenMode.ForRead);
                    bRes = bt.Has (blockname);
                }
                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbWorking;
            }

            return bRes;
        }

        /// <summary>
        /// Lists the user-visible block names in the configured template drawing. Layout records,
        /// external references, overlays and names starting with '*' are skipped. The template path
        /// is used as given when it exists, else looked up under Block_DWGS. Returns true only when
        /// at least one name was collected.
        /// </summary>
        public static bool getBlockListFromTemplate (out List<string> blocksList) {
            bool bRes = false;
            Database dbRead = null;
            ConfigSettings cSets = ReviToDWG_App.configManager.GetCurSetting ();

            blocksList = new List<string> ();

            string dwgPath = cSets.getPathTemplateDrawing ();
            if (!File.Exists (dwgPath)) {
                // if the user write the name of a DWG file from DWG folders
                string path = ReviToDWG_App.getBaseDir () + "\\Block_DWGS\\" + dwgPath;
                if (!File.Exists (path))
                    return bRes;

                dwgPath = path;
            }

            using (dbRead = new Database (false, true)) {
                try {
                    dbRead.ReadDwgFile (dwgPath, FileOpenMode.OpenTryForReadShare, true, "");
                } catch {
                    return false;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbRead;

                using (Transaction tr = dbRead.TransactionManager.StartTransaction ()) {
                    BlockTable bt = (BlockTable)tr.GetObject (dbRead.BlockTableId, OpenMode.ForRead);

                    SymbolTableEnumerator LayEnum = bt.GetEnumerator ();
                    while (LayEnum.MoveNext ()) {
                        BlockTableRecord ent = tr.GetObject (LayEnum.Current, OpenMode.ForRead) as BlockTableRecord;
                        if (ent == null)
                            continue;
                        if (ent.IsLayout)
                            continue;
                        if (ent.IsFromExternalReference)
                            continue;
                        if (ent.IsFromOverlayReference)
                            continue;
                        string name = ent.Name;
                        // Checking the first character excludes *Model_Space, *Paper_Space and
                        // anonymous blocks such as *U12 in one test.
                        if (name.Substring(0, 1) == "*")
                            continue;

                        blocksList.Add (ent.Name);
                    }
                }
            }

            bRes = (blocksList.Count > 0);

            return bRes;
        }

        /// <summary>
        /// Resolves where blockName can be loaded from. A Block_DWGS\&lt;blockName&gt;.dwg file
        /// wins, setting bWasInTemplate to false and actualPath to that file. Otherwise, when
        /// template use is on and the template has the block, bWasInTemplate becomes true.
        /// actualPath changes only when FindBlockInTemplate reported a fallback path. When neither
        /// holds, false is returned, bWasInTemplate keeps its input value and actualPath still
        /// holds the standalone path.
        /// </summary>
        public static bool findBlock (string blockName, ref bool bWasInTemplate, ref string actualPath) {
            ConfigSettings cSets = ReviToDWG_App.configManager.GetCurSetting ();
            bool isInDwgList = false;
            string dwgPath;
            string actualTemplatePath = "";

            // There is a DWG with this name?
            dwgPath = ReviToDWG_App.getBaseDir () + "\\Block_DWGS\\" + blockName + ".dwg";
            actualPath = dwgPath;

            isInDwgList = File.Exists (dwgPath);

            if (isInDwgList)
                bWasInTemplate = false;

            if (!isInDwgList && cSets.getbDoTemplateDWG ()) {
                isInDwgList = FindBlockInTemplate (cSets.getPathTemplateDrawing (), blockName, ref actualTemplatePath);
                if (isInDwgList) {
                    bWasInTemplate = true;
                    if (actualTemplatePath.Length > 0)
                        actualPath = actualTemplatePath;
                }
            }

            return isInDwgList;
        }

        /// <summary>
        /// Makes a name usable for symbol tables by turning each listed character into '_' and
        /// trimming surrounding white space; " Door/Frame:A " becomes "Door_Frame_A". Besides the
        /// usual separators, the set includes a typographic quote and an acute accent. All other
        /// characters are left as they are.
        /// </summary>
        public static string checkBlockName (string blockNamePar) {
            string curName = blockNamePar;

            char[] invalidChars = { '\\', '<', '>', '/', '?', '“', ':', ';', '*', '|', ',', '=', '´' };

            foreach (char ch in invalidChars) {
                int i = curName.IndexOf (ch);
                // Each pass rebuilds the string and searches again from the start, so every
                // occurrence of ch is replaced, not only the first.
                while (i != -1) {
                    curName = curName.Substring (0, i) + "_" + curName.Substring (i + 1);
                    i = curName.IndexOf (ch);
                }
            }

            return curName.Trim ();
        }

        /// <summary>
        /// Creates a symbol-table block which has a single attribute definition.
        /// </summary>
        /// <returns>The new block's ID.</returns>
        public static ObjectId createAttributeBlock (Transaction trans, BlockTable bt, string blockName, string attName, ref string message) {
            // Like createBlock, but the new record holds only one AttributeDefinition tagged
            // attName, and no entities are moved. On a rejected name, message receives the
            // exception text and ObjectId.Null is returned before anything is added. Position,
            // prompt and default text of the attribute are not set here.
            ObjectId btrId = ObjectId.Null;

            bt.UpgradeOpen ();
            BlockTableRecord btrRecord = new BlockTableRecord ();

            try {
                btrRecord.Name = blockName;
            } catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                message = ex.Message;
                return btrId;
            }
            bt.Add (btrRecord); // Add the new block to the block table
            trans.AddNewlyCreatedDBObject (btrRecord, true);

            AttributeDefinition attDef = new AttributeDefinition ();
            // SetDatabaseDefaults uses bt.Database, the drawing receiving the block, so the
            // attribute takes that drawing's current layer, color and text settings.
            attDef.SetDatabaseDefaults (bt.Database);
            attDef.Tag = attName;
            btrRecord.AppendEntity (attDef);   // Add the attribute definition to the block
            trans.AddNewlyCreatedDBObject (attDef, true);

            // Return the block's ID
            btrId = btrRecord.Id;

            return btrId;
        }

        /// <summary>
        /// Returns the id of a layer named after layerNamePar, creating it when needed. The name is
        /// cleaned by checkBlockName and cut at the first carriage return, so "Walls:Ext" followed
        /// by a carriage return and a note gives layer Walls_Ext. An existing layer is returned as
        /// it is, with its own color. A new one is a clone of layer 0 with the new name and ACI
        /// color col. An empty name returns ObjectId.Null.
        /// </summary>
        public static ObjectId getLayerId (Transaction trans, Database db, string layerNamePar, int col) {
            ObjectId idLayer = ObjectId.Null;

            if (layerNamePar.Length == 0)
                return idLayer;

            // Agregar capa si no existe
            LayerTable lt;
            string layerName = checkBlockName (layerNamePar);
            int iPos = layerName.IndexOf ('\r');
            if (iPos != -1)
                layerName = layerName.Substring (0, iPos);
            lt = trans.GetObject (db.LayerTableId, OpenMode.ForRead) as LayerTable;
            if (lt.Has (layerName)) {
                return lt [layerName];
            } else {
                lt.UpgradeOpen ();
                // Cloning layer 0 carries over its other properties, such as linetype and
                // lineweight, so only the name and color of the new layer differ from it.
                LayerTableRecord ltr0 = trans.GetObject (lt ["0"], OpenMode.ForRead) as LayerTableRecord;

                LayerTableRecord ltr = (LayerTableRecord)ltr0.Clone ();
                ltr.Name = layerName;

                // col is narrowed to short and used as an AutoCAD Color Index value.
                ltr.Color = Color.FromColorIndex (ColorMethod.ByAci, (short)col);

                idLayer = lt.Add (ltr);
                trans.AddNewlyCreatedDBObject (ltr, true);

                return idLayer;
            }
        }

        /// <summary>
        /// Builds a true color from the three components, each cast to byte, and returns the color
        /// index read from its EntityColor.
        /// </summary>
        public static short getColorIndex (int r, int g, int b) {
            Color color = Color.FromRgb ((byte)r, (byte)g, (byte)b);
            short nColorIndex = color.EntityColor.ColorIndex;

            return nColorIndex;
        }

        // Create a Region from a point
        public static Region getRegionFromPoint (Point3d ptIns) {
            // Builds a tiny square region, 0.01 on a side, centred on ptIns in the XY plane, with
            // Z dropped. Example: ptIns (5,5,2) gives corners (4.995,4.995), (5.005,4.995),
            // (5.005,5.005) and (4.995,5.005). The closed polyline is exploded because
            // Region.CreateFromCurves takes a collection of curves. Returns null when region
            // creation throws, otherwise the first region built.
            Point2d pt = new Point2d (ptIns.X, ptIns.Y);

            Polyline poly = new Polyline (4);

            // The first offset moves from the centre to the lower-left corner; the next three go
            // right, up and left by 0.010 each.
            Vector2d vector = new Vector2d (-0.005, -0.005);
            pt += vector;

            poly.AddVertexAt (0, pt, 0.0, 0.0, 0.0);

            vector = new Vector2d (0.010, 0);
            pt += vector;

            poly.AddVertexAt (1, pt, 0.0, 0.0, 0.0);

            vector = new Vector2d (0, 0.010);
            pt += vector;

            poly.AddVertexAt (2, pt, 0.0, 0.0, 0.0);

            vector = new Vector2d (-0.010, 0);
            pt += vector;

            poly.AddVertexAt (3, pt, 0.0, 0.0, 0.0);

            poly.Closed = true;

            DBObjectCollection sourceDBOC = new DBObjectCollection ();
            poly.Explode (sourceDBOC);
            DBObjectCollection regions;
            try {
                regions = Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves (sourceDBOC);
            } catch {
                return null;
            }

            return regions [0] as Region;
        }

        // Creates a region from the ID of a polyline.
        public static Region pCreateRegionFromId (ObjectId idPoly, Transaction trans) {
            // Create curve segments first
            DBObjectCollection setPoly;
            // Turns a closed lightweight polyline into one region. Returns null when idPoly is not
            // a Polyline, or when its curves give anything other than exactly one region.
            // Exceptions thrown by CreateFromCurves pass to the caller.
            if (!createCurveSegments (out setPoly, idPoly, trans))
                return null;

            // Create region out of curves
            DBObjectCollection regions = Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves (setPoly);

            // Return region only if exactly one was created
            if (regions.Count != 1)
                return null;

            Region region = (Region)regions [0];

            return region;
        }

        // Create separate curve segments out of a polyline.
        // Returns false if the object is not a polyline.
        public static bool createCurveSegments (out DBObjectCollection setPoly, ObjectId IdObject, Transaction trans) {
            // Opens IdObject for read and, when it is a Polyline, explodes it into separate line
            // and arc segments placed in setPoly. Those segments are new objects not added to any
            // database. setPoly is always a fresh collection, and it is empty when false is
            // returned.
            Entity ent = null;
            Polyline poly = null;
            setPoly = new DBObjectCollection ();

            ent = trans.GetObject (IdObject, OpenMode.ForRead) as Entity;
            if (ent == null)
                return false;

            poly = ent as Polyline;
            if (poly == null)
                return false;

            poly.Explode (setPoly);

            return true;
        }

        /// <summary>
        /// Checks whether the polyline idInner lies inside the region pOuter; the wrong-inclusion
        /// result is computed but not passed back.
        /// </summary>
        public static bool bTestIfInside (Region pOuter, ObjectId idInner, ref bool bIntersect, ref bool bIsInside, Transaction trans) {
            bool bWrongInclusion = false;
            return bTestContainedOrInside (false, pOuter, idInner, ref bIntersect, ref bIsInside, ref bWrongInclusion, trans);
        }

        /// <summary>
        /// Checks whether pInner lies inside the polyline idOuter; bWrongInclusion reports the
        /// reverse case, where the polyline's area lies inside pInner.
        /// </summary>
        public static bool bTestIfContained (Region pInner, ObjectId idOuter, ref bool bIntersect, ref bool bIsContained, ref bool bWrongInclusion, Transaction trans) {
            return bTestContainedOrInside (true, pInner, idOuter, ref bIntersect, ref bIsContained, ref bWrongInclusion, trans);
        }

        /// <summary>
        /// Compares the areas of pReg1, of the region built from idOther and of their intersection.
        /// With bContainedTest, dArea1 is pReg1's area and dSumArea the other's; otherwise the
        /// roles swap, so dArea1 always belongs to the region expected to be inside. Returns false
        /// only when idOther gives no region, and separate shapes return true with all flags false.
        /// </summary>
        public static bool bTestContainedOrInside (bool bContainedTest, Region pReg1, ObjectId idOther, ref bool bIntersect, ref bool bIsInside, ref bool bWrongInclusion, Transaction trans) {
            bIntersect = false;
            bIsInside = false;
            bWrongInclusion = false;

            Region tempRegion;

            Region pReg2 = pCreateRegionFromId (idOther, trans);
            if (pReg2 == null)
                return false;

            double dArea1, dArea2, dSumArea;

            if (bContainedTest) {
                dArea1 = pReg1.Area;
                dSumArea = pReg2.Area;
            } else {
                dArea1 = pReg2.Area;
                dSumArea = pReg1.Area;
            }

            //these are copies so we don't modify the original
            tempRegion = (Region)pReg1.Clone ();
            tempRegion.BooleanOperation (BooleanOperationType.BoolIntersect, pReg2);

            double dUnion;
            // An empty intersection, as for separate shapes, skips every check and leaves all
            // flags false.
            if (!tempRegion.IsNull) {
                // When the intersection area equals the sum of both areas within 0.00001, true is
                // returned at once with every flag still false.
                if (Math.Abs (tempRegion.Area - (dArea1 + dSumArea)) < 0.00001) {
                    return true;
                }

                dUnion = tempRegion.Area;

                // Worked case for a containment test with inner area 4 and outer area 10.
                // Intersection 4 gives dDif1 0, so bIsInside. Intersection 10 gives dDif1 -6 but
                // dDif2 0, so bWrongInclusion. Intersection 2 leaves both differences large and,
                // being over 0.005, sets bIntersect.
                double dDif1 = dArea1 - dUnion;
                if (Math.Abs (dDif1) > 0.005) {
                    double dDif2 = dSumArea - dUnion;
                    if (Math.Abs (dDif2) > 0.005) {
                        if (Math.Abs (dUnion) > 0.005)
                            bIntersect = true;
                    } else {
                        bWrongInclusion = true;
                    }
                } else {
                    bIsInside = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the min and max point of the geometric rectangle that compound a block.
        /// </summary>
        /// <param name="blockId">      ID of the block. </param>
        /// <param name="bIsDoor">      if set to <c>true</c> [b is door]. </param>
        /// <param name="opWidth">      A valid width or 0 if width must be computed. </param>
        /// <param name="wallThickness">A valid thickness or 0 if thickness must be computed. </param>
        /// <param name="ptListe">      List with the geometric rectangle. </param>
        ///
        /// <returns></returns>
        public static bool getOpeningExtents (bool bIsDoor, double wallThickness, double opWidth, ObjectId blockId, out List<Point3d> ptListe, Transaction tr) {
            // Produces the four corners of an opening's footprint in block coordinates, ordered
            // lower-left, upper-left, upper-right, lower-right. When both wallThickness and
            // opWidth are above 0.001, the rectangle is centred on the origin: width 900 and
            // thickness 200 give (-450,-100), (-450,100), (450,100) and (450,-100). Otherwise the
            // corners are measured from the block's geometry by getDimensionsFromBlock, whose
            // result is returned.
            bool bRes = false;
            ptListe = new List<Point3d> ();

            if (wallThickness > 0.001 && opWidth > 0.001) {
                // simple rectangle
                Point3d ptBase = new Point3d (-opWidth * 0.5, -wallThickness * 0.5, 0);

                ptListe.Add (ptBase);

                ptBase = ptBase + new Vector3d (0, wallThickness, 0);
                ptListe.Add (ptBase);

                ptBase = ptBase + new Vector3d (opWidth, 0, 0);
                ptListe.Add (ptBase);

                ptBase = ptBase + new Vector3d (0, -wallThickness, 0);
                ptListe.Add (ptBase);

                bRes = true;
            } else {
                bRes = getDimensionsFromBlock (blockId, bIsDoor, ref wallThickness, ref opWidth, ref ptListe, tr);
            }

            return bRes;
        }

        /// <summary>
        /// Estimates an opening rectangle from a block definition. Lines lying flat and parallel to
        /// the X axis extend the extents, and for doors each arc facing +Z adds its end point
        /// nearer the X axis. For doors the Y range is then made to straddle the X axis, and a
        /// non-zero width replaces the measured X range by plus and minus half the width. Four
        /// corners are appended to ptListe in the order getOpeningExtents uses. Returns false only
        /// when the Y range has one sign and no height.
        /// </summary>
        public static bool getDimensionsFromBlock (ObjectId blockId, bool bIsDoor, ref double thickness,
            ref double width, ref List<Point3d> ptListe, Transaction tr) {
            bool bRes;
            Extents3d returnExtnt, bbContainer;

            // X is the infinite line through the origin along +X, so its distance to a point is
            // that point's absolute Y; t sets a 0.001 tolerance for both point and vector
            // comparisons.
            Line2d X = new Line2d (new Point2d (0, 0), new Vector2d (1, 0));
            Tolerance t = new Tolerance (0.001, 0.001);

            returnExtnt = new Extents3d ();
            bbContainer = new Extents3d ();

            BlockTableRecord block = tr.GetObject (blockId, OpenMode.ForRead) as BlockTableRecord;
            foreach (ObjectId id in block) {
                Entity ent = tr.GetObject (id, OpenMode.ForRead) as Entity;
                Autodesk.AutoCAD.Runtime.RXClass rxObj = ent.GetRXClass ();
                string type = rxObj.DxfName;

                bbContainer.AddExtents (ent.GeometricExtents);

                switch (type) {
                case "LINE":
                    Line line = ent as Line;

                    // Only flat lines parallel to the X axis are useful
                    Point3d ptStart = line.StartPoint;
                    Point3d ptEnd = line.EndPoint;
                    // Lines whose ends differ in Z by more than the tolerance are skipped, since
                    // only a flat XY footprint is measured.
                    if (Math.Abs (ptEnd.Z - ptStart.Z) > t.EqualVector)
                        continue;

                    Line2d linfo = new Line2d (new Point2d (ptStart.X, ptStart.Y), new Point2d (ptEnd.X, ptEnd.Y));
                    if (!linfo.IsParallelTo (X, t))
                        continue;
                    returnExtnt.AddExtents (ent.GeometricExtents);
                    break;

                case "ARC":
                    if (!bIsDoor)
                        continue;

                    Autodesk.AutoCAD.DatabaseServices.Arc arc = ent as Autodesk.AutoCAD.DatabaseServices.Arc;
                    Vector3d vNorm = new Vector3d (0d, 0d, 1d);
                    // Arcs whose normal is not +Z are skipped, so the angle formula below yields
                    // plan XY points.
                    if (!arc.Normal.IsCodirectionalTo (vNorm, t))
                        continue;

                    Point3d ptCenter = arc.Center;
                    double radio = arc.Radius;
                    double sa = arc.StartAngle;
                    double ea = arc.EndAngle;

                    // End points come from the centre plus radius times cosine and sine of the
                    // start and end angles. With centre (0,0), radius 900 and angles 0 and π/2
                    // they are (900,0) and (0,900); the first lies on the X axis and is the one
                    // added.
                    ptStart = new Point3d (ptCenter.X + radio * Math.Cos (sa), ptCenter.Y + radio * Math.Sin (sa), ptCenter.Z);
                    ptEnd = new Point3d (ptCenter.X + radio * Math.Cos (ea), ptCenter.Y + radio * Math.Sin (ea), ptCenter.Z);


                    Point2d p1 = new Point2d (ptStart.X, ptStart.Y);
                    Point2d p2 = new Point2d (ptEnd.X, ptEnd.Y);
                    if (X.GetDistanceTo (p1) < X.GetDistanceTo (p2)) {
                        returnExtnt.AddPoint (ptStart);
                    } else {
                        returnExtnt.AddPoint (ptEnd);
                    }

                    break;
                }
            }

            Point3d bbMin = returnExtnt.MinPoint;
            Point3d bbMax = returnExtnt.MaxPoint;

            double miny = Math.Min (bbMin.Y, bbMax.Y);
            double maxy = Math.Max (bbMin.Y, bbMax.Y);

            double minx = Math.Min (bbMin.X, bbMax.X);
            double maxx = Math.Max (bbMin.X, bbMax.X);

            // Door example: a collected Y range of 50 to 200 has one sign, so the larger magnitude
            // is mirrored and the range becomes -200 to 200. A non-door keeps 50 to 200. A range
            // such as -100 to 100 has differing signs and is kept unchanged.
            if (Math.Sign (miny) == Math.Sign (maxy)) {
                // If both sides are equal, just return false
                if (Math.Abs (miny - maxy) < t.EqualPoint)
                    return false;

                if (bIsDoor) {
                    if (Math.Abs (maxy) > Math.Abs (miny))
                        miny = -maxy;
                    else
                        maxy = -miny;
                }
            }

            // A given width overrides the measured X range; width 900 gives X from -450 to 450.
            if (Math.Abs (width) > 0.001) {
                minx = -width * 0.5;
                maxx = +width * 0.5;
            }

            Point3d pt = new Point3d (minx, miny, 0);
            ptListe.Add (pt);

            pt = new Point3d (minx, maxy, 0);
            ptListe.Add (pt);

            pt = new Point3d (maxx, maxy, 0);
            ptListe.Add (pt);

            pt = new Point3d (maxx, miny, 0);
            ptListe.Add (pt);

            bRes = true;

            return bRes;
        }

        /// <summary>
        /// Merges dwgToBeInserted into dwgTarget in three stages. The inserted file's Layout1 is
        /// imported into the target, and the target is saved. The target is then read again and a
        /// block taken from the inserted file is copied into model space, with the layout viewport
        /// rebuilt for layout merges. Finally the view is fitted and the file is saved in the DWG
        /// version from getFileVersionFromRevitAcadVersion. Any read or save error returns false.
        /// </summary>
        public static bool mergeDwgFilesTest (string dwgTarget, string dwgToBeInserted, bool bIsLayout, string LayoutNamePar, double scaleFactor, bool bDoTrans, Matrix3d transformMatrix) {
            bool bRes = false;
            ObjectIdCollection spaceIds = new ObjectIdCollection ();
            ObjectIdCollection idlist = new ObjectIdCollection ();
            Dictionary<ObjectId, ObjectIdCollection> dict = new Dictionary<ObjectId, ObjectIdCollection> ();

            string blockName;
            string LayoutName = "";
            string newName = "";
            bool bReName = false;

            // A leading '*' means: work on the default layout and rename it afterwards to the rest
            // of the string, so "*Sheet 1" uses Layout1 and renames it Sheet 1. Any other
            // non-empty value names the target layout directly.
            if (LayoutNamePar.Length > 0) {
                if (LayoutNamePar[0] == '*') {
                    newName = LayoutNamePar.Substring (1);
                    bReName = true;
                    LayoutName = "";
                } else {
                    LayoutName = LayoutNamePar;
                }
            }

            int iFinal = dwgToBeInserted.LastIndexOf ('\\');
            if (iFinal == -1) {
                iFinal = 0;
            }

            // The block name is the 36 characters following the last backslash of dwgToBeInserted,
            // so the file name part must be at least that long.
            blockName = dwgToBeInserted.Substring (iFinal + 1, 36);

            // Now, do the copy
            Database dbAdd;
            dbAdd = new Database (false, true);

            try {
                dbAdd.ReadDwgFile (dwgTarget, System.IO.FileShare.ReadWrite, true, "");
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                string erReport = ex.Message;
                return false;
            }

            Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbAdd;

            // Step 1: Create New Layout
            ImportLayout (ref dbAdd, "Layout1", dwgToBeInserted, LayoutName, scaleFactor);

            // Step 2: Save the drawing
            try {
                // Saving here writes the imported layout to disk before the database is disposed
                // and the file is read again.
                dbAdd.SaveAs (dwgTarget, getFileVersionFromRevitAcadVersion (ReviToDWG_App.AcadFileVersion));
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                string erReport = ex.Message;
                return false;
            }

            dbAdd.Dispose ();

            // Step 3: Re-open the drawing, and then merge the blocks
            dbAdd = new Database (false, true);

            try {
                dbAdd.ReadDwgFile (dwgTarget, System.IO.FileShare.ReadWrite, true, "");
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                string erReport = ex.Message;
                return false;
            }

            Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbAdd;

            using (Transaction tr = dbAdd.TransactionManager.StartTransaction ()) {
                BlockTable bt = tr.GetObject (dbAdd.BlockTableId, OpenMode.ForWrite) as BlockTable;
                // The definition behind this id is copied entity by entity into model space and
                // then erased, so only the copies remain in the drawing.
                ObjectId bId = PPUtils.insertBlockIntoDwg (dwgToBeInserted, blockName, false, ref bt, ref dbAdd);

                BlockTableRecord btr = tr.GetObject (bt [BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                BlockTableRecord newbtr = tr.GetObject (bId, OpenMode.ForRead) as BlockTableRecord;
                BlockTableRecordEnumerator EntEnum = newbtr.GetEnumerator ();
                while (EntEnum.MoveNext ()) {
                    Entity ent = tr.GetObject (EntEnum.Current, OpenMode.ForRead) as Entity;
                    Entity newEnt = (Entity)ent.Clone ();
                    // transformMatrix is applied only when bDoTrans is set and the merge is not a
                    // layout merge; for layouts the entities keep their coordinates.
                    if (bDoTrans) {
                        if (!bIsLayout)
                            newEnt.TransformBy (transformMatrix);
                    }

                    btr.AppendEntity (newEnt);
                    tr.AddNewlyCreatedDBObject (newEnt, true);
                }
                if (bDoTrans) {
                    if (!bIsLayout) {
                        Vector3d testv;
                        testv = transformMatrix.Translation;

                        // The target's insertion base point becomes the translation part of
                        // transformMatrix, so a pure move by (1000,500,0) sets Insbase to
                        // (1000,500,0).
                        dbAdd.Insbase = new Point3d (testv.X, testv.Y, testv.Z);
                    }
                }

                newbtr.UpgradeOpen ();
                newbtr.Erase ();

                if (bIsLayout) {
                    // The viewport work runs only when no explicit layout name was given, which
                    // includes the '*' rename case.
                    if (LayoutName.Length == 0) {
                        using (Database dbinsert = new Database (false, true)) {
                            try {
                                dbinsert.ReadDwgFile (dwgToBeInserted, System.IO.FileShare.ReadWrite, true, "");
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                                string erReport = ex.Message;
                                return false;
                            }

                            Viewport vp = null;

                            // base viewport
                            using (Transaction tr2 = dbinsert.TransactionManager.StartTransaction ()) {
                                ObjectId lotId = dbinsert.LayoutDictionaryId;
                                DBDictionary lotDict = tr2.GetObject (lotId, OpenMode.ForRead) as DBDictionary;
                                ObjectId layOutId = lotDict.GetAt ("Layout1");
                                Layout layOut = tr2.GetObject (layOutId, OpenMode.ForRead) as Layout;
                                ObjectId paperSpaceID = layOut.BlockTableRecordId;
                                BlockTableRecord paperSpace = tr2.GetObject (paperSpaceID, OpenMode.ForRead) as BlockTableRecord;

                                BlockTableRecordEnumerator LayoutEnum = paperSpace.GetEnumerator ();
                                // Only the first VIEWPORT met in the source Layout1 paper space is
                                // used.
                                while (LayoutEnum.MoveNext ()) {
                                    DBObject ent = tr2.GetObject (LayoutEnum.Current, OpenMode.ForRead);
                                    Autodesk.AutoCAD.Runtime.RXClass rxObj = ent.GetRXClass ();
                                    string type = rxObj.DxfName;
                                    if (type.CompareTo ("VIEWPORT") == 0) {
                                        vp = ent as Viewport;
                                        break;
                                    }
                                }
                            }

                            if (vp != null) {
                                Viewport vpOld = (Viewport)vp.Clone ();
                                spaceIds.Add (vp.ObjectId);

                                ObjectId lotId = dbAdd.LayoutDictionaryId;
                                DBDictionary lotDict = tr.GetObject (lotId, OpenMode.ForRead) as DBDictionary;

                                if (LayoutName.Length == 0)
                                    LayoutName = "Layout1";

                                ObjectId layOutId = lotDict.GetAt (LayoutName);

                                Layout layOut = tr.GetObject (layOutId, OpenMode.ForRead) as Layout;

                                ObjectId paperSpaceID = layOut.BlockTableRecordId;
                                BlockTableRecord paperSpace = tr.GetObject (paperSpaceID, OpenMode.ForRead) as BlockTableRecord;

                                Matrix3d scaleMT = Matrix3d.Scaling (scaleFactor, new Point3d (0, 0, 0));

                                // Copy the base viewport into the layout
                                paperSpace.UpgradeOpen ();
                                Viewport vpSource = tr.GetObject (spaceIds [0], OpenMode.ForRead) as Viewport;
                                Viewport vpNew = new Viewport ();
                                string layerName = vpSource.Layer;
                                ObjectId idLayer = getLayerId (tr, dbAdd, vpSource.Layer, vpSource.ColorIndex);
                                vpNew.SetDatabaseDefaults (dbAdd);
                                vpNew.TransformBy (scaleMT);
                                vpNew.CopyFrom (vpSource);
                                vpNew.LayerId = idLayer;
                                paperSpace.AppendEntity (vpNew);
                                tr.AddNewlyCreatedDBObject (vpNew, true);

                                // The loop stops at the first VIEWPORT in the target paper space,
                                // in the block record's entity order, and that one is erased
                                // below.
                                BlockTableRecordEnumerator LayoutEnum = paperSpace.GetEnumerator ();
                                ObjectId testId = ObjectId.Null;
                                while (LayoutEnum.MoveNext ()) {
                                    Entity ent = tr.GetObject (LayoutEnum.Current, OpenMode.ForWrite) as Entity;
                                    Autodesk.AutoCAD.Runtime.RXClass rxObj = ent.GetRXClass ();
                                    string type = rxObj.DxfName;
                                    if (type.CompareTo ("VIEWPORT") == 0) {
                                        if (testId.IsNull) {
                                            testId = LayoutEnum.Current;
                                            break;
                                        }
                                    }
                                }

                                if (!testId.IsNull) {
                                    Entity tempEnt = (Entity)tr.GetObject (testId, OpenMode.ForWrite);
                                    tempEnt.Erase ();
                                }
                            }
                        }
                    }
                }

                // A commit failure is shown through Utils.MsgForm and the method goes on with the
                // next transaction.
                try {
                    tr.Commit ();
                }
                catch {
                    Utils.MsgForm ("ERROR_COMMIT");
                }
            }

            using (Transaction tr = dbAdd.TransactionManager.StartTransaction ()) {
                ViewportTable vpt = tr.GetObject (dbAdd.ViewportTableId, OpenMode.ForRead) as ViewportTable;
                // *Active is the model-space viewport record, fitted to the drawing extents by
                // SetViewportToExtents.
                ViewportTableRecord vptr = tr.GetObject (vpt ["*Active"], OpenMode.ForWrite) as ViewportTableRecord;
                SetViewportToExtents (dbAdd, ref vptr);

                if (bIsLayout) {
                    // Clearing TileMode switches the drawing to paper space so the layout's own
                    // viewport can be adjusted.
                    dbAdd.TileMode = false;

                    LayoutManager acLayoutMgr = LayoutManager.Current;
                    if (acLayoutMgr.CurrentLayout.Length > 0) {
                        try {
                            // Errors from switching the current layout are caught and ignored, and
                            // the rest of the view setup still runs.
                            acLayoutMgr.CurrentLayout = LayoutName;
                        }
                        catch (System.SystemException ex) {
                            string erReport = ex.Message;
                        }

                        Extents3d layoutExtnt;
                        layoutExtnt = new Extents3d ();

                        Viewport vpCircu;
                        // PaperSpaceVportId names the overall paper-space viewport; its view is
                        // recentred on the layout content below.
                        vpCircu = tr.GetObject (dbAdd.PaperSpaceVportId, OpenMode.ForWrite) as Viewport;
                        if (vpCircu != null) {
                            ObjectId lotId = dbAdd.LayoutDictionaryId;
                            DBDictionary lotDict = tr.GetObject (lotId, OpenMode.ForRead) as DBDictionary;
                            if (LayoutName.Length == 0)
                                LayoutName = "Layout1";

                            ObjectId layOutId = lotDict.GetAt (LayoutName);

                            Layout layOut = tr.GetObject (layOutId, OpenMode.ForRead) as Layout;

                            ObjectId paperSpaceID = layOut.BlockTableRecordId;
                            BlockTableRecord paperSpace = tr.GetObject (paperSpaceID, OpenMode.ForRead) as BlockTableRecord;

                            BlockTableRecordEnumerator LayoutEnum = paperSpace.GetEnumerator ();
                            // Entities whose extents cannot be computed throw here and are
                            // skipped, so they do not stop the sum.
                            while (LayoutEnum.MoveNext ()) {
                                Entity ent = tr.GetObject (LayoutEnum.Current, OpenMode.ForRead) as Entity;
                                Extents3d entExtnt;
                                try {
                                    entExtnt = ent.GeometricExtents;
                                }
                                catch {
                                    continue;
                                }
                                layoutExtnt.AddExtents (entExtnt);
                            }

                            // Example: layout content spanning X 0 to 420 and Y 0 to 297 gives
                            // centre (210,148.5), and ViewHeight is then set to 297 so the full
                            // height fits.
                            Point3d extCenter = new Point3d ((layoutExtnt.MaxPoint.X + layoutExtnt.MinPoint.X) * 0.5, (layoutExtnt.MaxPoint.Y + layoutExtnt.MinPoint.Y) * 0.5, 0.0);

                            Point3d oldCenter = vpCircu.CenterPoint;
                            Vector3d oldViewDir = vpCircu.ViewDirection;
                            Point2d oldViewCent = vpCircu.ViewCenter;
                            Point3d oldViewTarg = vpCircu.ViewTarget;
                            double oldTwistAngle = vpCircu.TwistAngle;

                            double oldViewHeight = vpCircu.ViewHeight;
                            double oldViewWidth = vpCircu.ViewHeight * vpCircu.Width / vpCircu.Height;

                            double extWidth = layoutExtnt.MaxPoint.X - layoutExtnt.MinPoint.X;
                            double extHeight = layoutExtnt.MaxPoint.Y - layoutExtnt.MinPoint.Y;
                            double vpAspectRatio = vpCircu.Width / vpCircu.Height;

                            Matrix3d matWCStoDCS;
                            matWCStoDCS = Matrix3d.PlaneToWorld (oldViewDir);
                            matWCStoDCS = Matrix3d.Displacement (oldViewTarg - Point3d.Origin) * matWCStoDCS;
                            matWCStoDCS = Matrix3d.Rotation (-oldTwistAngle, oldViewDir, oldViewTarg) * matWCStoDCS;

                            Matrix3d matWCStoUCS = Matrix3d.Displacement (oldCenter - new Point3d (oldViewCent.X, oldViewCent.Y, 0.0));
                            matWCStoUCS = Matrix3d.Scaling (vpCircu.Height / vpCircu.ViewHeight, oldCenter) * matWCStoUCS;

                            Matrix3d matUCStoDCS = matWCStoDCS.Inverse ();
                            matUCStoDCS = matUCStoDCS.PreMultiplyBy (matWCStoUCS);
                            Matrix3d matDCStoUCS = matUCStoDCS.Inverse ();
                            Point3d newTestCenter = extCenter.TransformBy (matUCStoDCS);
                            newTestCenter = extCenter.TransformBy (matDCStoUCS);

                            vpCircu.ViewCenter = new Point2d (extCenter.X, extCenter.Y);
                            vpCircu.ViewHeight = extHeight;

                            vpCircu.UpdateDisplay ();

                            // The rename runs last, after LayoutName has been used to find the
                            // layout; errors from it are ignored.
                            if (bReName) {
                                try {
                                    acLayoutMgr.RenameLayout (LayoutName, newName);
                                }
                                catch (System.Exception ex) {
                                    string erReport = ex.Message;
                                }
                            }
                        }
                    }
                }

                try {
                    tr.Commit ();
                }
                catch {
                    Utils.MsgForm ("ERROR_COMMIT");
                }
            }

            // ok, save now
            try {

                // The final save overwrites dwgTarget in place.
                dbAdd.SaveAs (dwgTarget, getFileVersionFromRevitAcadVersion (ReviToDWG_App.AcadFileVersion));
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                string erReport = ex.Message;
                return false;
            }
            dbAdd.Dispose ();

            bRes = true;
            return bRes;
        }

        /// <summary>
        /// Performs the same merge as mergeDwgFilesTest, in a different order. Model-space content
        /// is copied first and committed. For layouts, ImportLayout then runs in its own
        /// transaction, and the source viewport is cloned in with WblockCloneObjects. The view
        /// fitting and a single save follow. After the first read succeeds, read, import and save
        /// failures dispose dbAdd and return false.
        /// </summary>
        public static bool mergeDwgFiles (string dwgTarget, string dwgToBeInserted, bool bIsLayout, string LayoutNamePar, double scaleFactor, bool bDoTrans, Matrix3d transformMatrix) {
            bool bRes = false;
            ObjectIdCollection spaceIds = new ObjectIdCollection ();
            ObjectIdCollection idlist = new ObjectIdCollection ();
            Dictionary<ObjectId, ObjectIdCollection> dict = new Dictionary<ObjectId, ObjectIdCollection> ();

            string blockName;
            string LayoutName = "";
            string newName = "";
            bool bReName = false;

            if (LayoutNamePar.Length > 0) {
                if (LayoutNamePar[0] == '*') {
                    newName = LayoutNamePar.Substring (1);
                    bReName = true;
                    LayoutName = "";
                } else {
                    LayoutName = LayoutNamePar;
                }
            }

            int iFinal = dwgToBeInserted.LastIndexOf ('\\');
            if (iFinal == -1) {
                iFinal = 0;
            }

            blockName = dwgToBeInserted.Substring (iFinal + 1, 36);

            // Now, do the copy
            Database dbAdd;
            dbAdd = new Database (false, true);

            try {
                dbAdd.ReadDwgFile (dwgTarget, System.IO.FileShare.ReadWrite, true, "");
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                string erReport = ex.Message;
                return false;
            }

            Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbAdd;

            using (Transaction tr = dbAdd.TransactionManager.StartTransaction ()) {
                BlockTable bt = tr.GetObject (dbAdd.BlockTableId, OpenMode.ForWrite) as BlockTable;
                // As in mergeDwgFilesTest, the definition behind this id is copied into model
                // space entity by entity and erased afterwards.
                ObjectId bId = PPUtils.insertBlockIntoDwg (dwgToBeInserted, blockName, false, ref bt, ref dbAdd);

                BlockTableRecord btr = tr.GetObject (bt [BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                BlockTableRecord newbtr = tr.GetObject (bId, OpenMode.ForRead) as BlockTableRecord;
                BlockTableRecordEnumerator EntEnum = newbtr.GetEnumerator ();
                while (EntEnum.MoveNext ()) {
                    Entity ent = tr.GetObject (EntEnum.Current, OpenMode.ForRead) as Entity;
                    Entity newEnt = (Entity)ent.Clone ();
                    if (bDoTrans) {
                        if (!bIsLayout)
                            newEnt.TransformBy (transformMatrix);
                    }

                    btr.AppendEntity (newEnt);
                    tr.AddNewlyCreatedDBObject (newEnt, true);
                }
                if (bDoTrans) {
                    if (!bIsLayout) {
                        Vector3d testv;
                        testv = transformMatrix.Translation;

                        dbAdd.Insbase = new Point3d (testv.X, testv.Y, testv.Z);
                    }
                }

                newbtr.UpgradeOpen ();
                newbtr.Erase ();
                // The model-space copy is committed before the layout import, which opens its own
                // transactions on the same database.
                try {
                    tr.Commit ();
                }
                catch {
                    Utils.MsgForm ("ERROR_COMMIT");
                }
            }

            if (bIsLayout) {
                using (Transaction tr = dbAdd.TransactionManager.StartTransaction ()) {
                    // ImportLayout returns false when the source has no Layout1; the open
                    // transaction and dbAdd are then disposed without a commit.
                    if (!ImportLayout (ref dbAdd, "Layout1", dwgToBeInserted, LayoutName, scaleFactor)) {
                        tr.Dispose ();
                        dbAdd.Dispose ();
                        return false;
                    }

                    try {
                        tr.Commit ();
                    }
                    catch {
                        Utils.MsgForm ("ERROR_COMMIT");
                    }
                }

                using (Transaction tr = dbAdd.TransactionManager.StartTransaction ()) {
                    // start: viewport rework
                    if (LayoutName.Length == 0) {
                        using (Database dbinsert = new Database (false, true)) {
                            try {
                                dbinsert.ReadDwgFile (dwgToBeInserted, System.IO.FileShare.ReadWrite, true, "");
                            }
                            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                                string erReport = ex.Message;
                                tr.Dispose ();
                                dbAdd.Dispose ();
                                return false;
                            }

                            Viewport vp = null;

                            // base viewport
                            using (Transaction tr2 = dbinsert.TransactionManager.StartTransaction ()) {
                                ObjectId lotId = dbinsert.LayoutDictionaryId;
                                DBDictionary lotDict = tr2.GetObject (lotId, OpenMode.ForRead) as DBDictionary;
                                ObjectId layOutId = lotDict.GetAt ("Layout1");
                                Layout layOut = tr2.GetObject (layOutId, OpenMode.ForRead) as Layout;
                                ObjectId paperSpaceID = layOut.BlockTableRecordId;
                                BlockTableRecord paperSpace = tr2.GetObject (paperSpaceID, OpenMode.ForRead) as BlockTableRecord;

                                BlockTableRecordEnumerator LayoutEnum = paperSpace.GetEnumerator ();
                                while (LayoutEnum.MoveNext ()) {
                                    DBObject ent = tr2.GetObject (LayoutEnum.Current, OpenMode.ForRead);
                                    Autodesk.AutoCAD.Runtime.RXClass rxObj = ent.GetRXClass ();
                                    string type = rxObj.DxfName;
                                    if (type.CompareTo ("VIEWPORT") == 0) {
                                        vp = ent as Viewport;
                                        break;
                                    }
                                }
                            }

                            if (vp != null) {
                                Viewport vpOld = (Viewport)vp.Clone ();
                                spaceIds.Add (vp.ObjectId);

                                ObjectId lotId = dbAdd.LayoutDictionaryId;
                                DBDictionary lotDict = tr.GetObject (lotId, OpenMode.ForRead) as DBDictionary;

                                if (LayoutName.Length == 0)
                                    LayoutName = "Layout1";

                                ObjectId layOutId = lotDict.GetAt (LayoutName);

                                Layout layOut = tr.GetObject (layOutId, OpenMode.ForRead) as Layout;

                                ObjectId paperSpaceID = layOut.BlockTableRecordId;
                                BlockTableRecord paperSpace = tr.GetObject (paperSpaceID, OpenMode.ForRead) as BlockTableRecord;

                                Matrix3d scaleMT = Matrix3d.Scaling (scaleFactor, new Point3d (0, 0, 0));

                                // Clone the viewports:
                                IdMapping mapping = new IdMapping ();
                                // WblockCloneObjects copies the source viewport from dbinsert into
                                // the target paper-space record; Ignore keeps the target's
                                // existing symbol records when names clash.
                                dbinsert.WblockCloneObjects (
                                    spaceIds,
                                    paperSpace.ObjectId,
                                    mapping,
                                    DuplicateRecordCloning.Ignore,
                                    false);
                                // The mapping pairs each source id with its clone. Ids that were
                                // not cloned are skipped, and each clone is scaled by scaleFactor
                                // about the origin.
                                foreach (ObjectId id in spaceIds) {
                                    if (!mapping.Contains (id))
                                        continue;
                                    ObjectId newid = mapping [id].Value;
                                    Entity lEntity = tr.GetObject (newid, OpenMode.ForWrite) as Entity;
                                    lEntity.TransformBy (scaleMT);
                                }

                                // After cloning, the first VIEWPORT in the target paper space, in
                                // entity order, is erased.
                                BlockTableRecordEnumerator LayoutEnum = paperSpace.GetEnumerator ();
                                ObjectId testId = ObjectId.Null;
                                while (LayoutEnum.MoveNext ()) {
                                    Entity ent = tr.GetObject (LayoutEnum.Current, OpenMode.ForWrite) as Entity;
                                    Autodesk.AutoCAD.Runtime.RXClass rxObj = ent.GetRXClass ();
                                    string type = rxObj.DxfName;
                                    if (type.CompareTo ("VIEWPORT") == 0) {
                                        if (testId.IsNull) {
                                            testId = LayoutEnum.Current;
                                            break;
                                        }
                                    }
                                }

                                if (!testId.IsNull) {
                                    Entity tempEnt = (Entity)tr.GetObject (testId, OpenMode.ForWrite);
                                    tempEnt.Erase ();
                                }
                            }
                        }
                    }

                    //end: viewport rework


                    try {
                        tr.Commit ();
                    }
                    catch {
                        Utils.MsgForm ("ERROR_COMMIT");
                    }
                }
            }

            using (Transaction tr = dbAdd.TransactionManager.StartTransaction ()) {
                ViewportTable vpt = tr.GetObject (dbAdd.ViewportTableId, OpenMode.ForRead) as ViewportTable;
                ViewportTableRecord vptr = tr.GetObject (vpt ["*Active"], OpenMode.ForWrite) as ViewportTableRecord;
                SetViewportToExtents (dbAdd, ref vptr);

                if (bIsLayout) {
                    dbAdd.TileMode = false;

                    LayoutManager acLayoutMgr = LayoutManager.Current;
                    if (acLayoutMgr.CurrentLayout.Length > 0) {
                        try {
                            acLayoutMgr.CurrentLayout = LayoutName;
                        }
                        catch (System.SystemException ex) {
                            string erReport = ex.Message;
                        }

                        Extents3d layoutExtnt;
                        layoutExtnt = new Extents3d ();

                        Viewport vpCircu;
                        vpCircu = tr.GetObject (dbAdd.PaperSpaceVportId, OpenMode.ForWrite) as Viewport;
                        if (vpCircu != null) {
                            ObjectId lotId = dbAdd.LayoutDictionaryId;
                            DBDictionary lotDict = tr.GetObject (lotId, OpenMode.ForRead) as DBDictionary;
                            if (LayoutName.Length == 0)
                                LayoutName = "Layout1";

                            ObjectId layOutId = lotDict.GetAt (LayoutName);

                            Layout layOut = tr.GetObject (layOutId, OpenMode.ForRead) as Layout;

                            ObjectId paperSpaceID = layOut.BlockTableRecordId;
                            BlockTableRecord paperSpace = tr.GetObject (paperSpaceID, OpenMode.ForRead) as BlockTableRecord;

                            BlockTableRecordEnumerator LayoutEnum = paperSpace.GetEnumerator ();
                            while (LayoutEnum.MoveNext ()) {
                                Entity ent = tr.GetObject (LayoutEnum.Current, OpenMode.ForWrite) as Entity;
                                Extents3d entExtnt;
                                try {
                                    entExtnt = ent.GeometricExtents;
                                }
                                catch {
                                    continue;
                                }
                                layoutExtnt.AddExtents (entExtnt);
                            }

                            Point3d extCenter = new Point3d ((layoutExtnt.MaxPoint.X + layoutExtnt.MinPoint.X) * 0.5, (layoutExtnt.MaxPoint.Y + layoutExtnt.MinPoint.Y) * 0.5, 0.0);

                            Point3d oldCenter = vpCircu.CenterPoint;
                            Vector3d oldViewDir = vpCircu.ViewDirection;
                            Point2d oldViewCent = vpCircu.ViewCenter;
                            Point3d oldViewTarg = vpCircu.ViewTarget;
                            double oldTwistAngle = vpCircu.TwistAngle;

                            double oldViewHeight = vpCircu.ViewHeight;
                            double oldViewWidth = vpCircu.ViewHeight * vpCircu.Width / vpCircu.Height;

                            double extWidth = layoutExtnt.MaxPoint.X - layoutExtnt.MinPoint.X;
                            double extHeight = layoutExtnt.MaxPoint.Y - layoutExtnt.MinPoint.Y;
                            double vpAspectRatio = vpCircu.Width / vpCircu.Height;

                            Matrix3d matWCStoDCS;
                            matWCStoDCS = Matrix3d.PlaneToWorld (oldViewDir);
                            matWCStoDCS = Matrix3d.Displacement (oldViewTarg - Point3d.Origin) * matWCStoDCS;
                            matWCStoDCS = Matrix3d.Rotation (-oldTwistAngle, oldViewDir, oldViewTarg) * matWCStoDCS;

                            Matrix3d matWCStoUCS = Matrix3d.Displacement (oldCenter - new Point3d (oldViewCent.X, oldViewCent.Y, 0.0));
                            matWCStoUCS = Matrix3d.Scaling (vpCircu.Height / vpCircu.ViewHeight, oldCenter) * matWCStoUCS;

                            Matrix3d matUCStoDCS = matWCStoDCS.Inverse ();
                            matUCStoDCS = matUCStoDCS.PreMultiplyBy (matWCStoUCS);
                            Matrix3d matDCStoUCS = matUCStoDCS.Inverse ();
                            Point3d newTestCenter = extCenter.TransformBy (matUCStoDCS);
                            newTestCenter = extCenter.TransformBy (matDCStoUCS);

                            // Only ViewCenter and ViewHeight are written to the viewport, taken
                            // from the layout content's extents centre and height.
                            vpCircu.ViewCenter = new Point2d (extCenter.X, extCenter.Y);
                            vpCircu.ViewHeight = extHeight;

                            vpCircu.UpdateDisplay ();

                            if (bReName) {
                                try {
                                    acLayoutMgr.RenameLayout (LayoutName, newName);
                                }
                                catch (System.Exception ex) {
                                    string erReport = ex.Message;
                                }
                            }
                        }
                    }
                }

                try {
                    tr.Commit ();
                }
                catch {
                    Utils.MsgForm ("ERROR_COMMIT");
                }
            }

            // ok, save now
            try {

                // Saved in the version from getFileVersionFromRevitAcadVersion; dbAdd is disposed
                // whether or not the save succeeds.
                dbAdd.SaveAs (dwgTarget, getFileVersionFromRevitAcadVersion (ReviToDWG_App.AcadFileVersion));
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                string erReport = ex.Message;
                dbAdd.Dispose ();
                return false;
            }
            dbAdd.Dispose ();

            bRes = true;
            return bRes;
        }

        /// <summary>
        /// Copies the paper-space content of layout layoutName from extFileName into acCurDb. The
        /// target is targetLayout when it is given, otherwise a layout named layoutName. Entities
        /// are cloned with WblockCloneObjects and scaled by scaleFactor about the origin. A newly
        /// made layout also takes the source layout's settings and, when needed, its named page
        /// setup. Returns false when the source has no such layout, and a read failure of
        /// extFileName is not caught here.
        /// </summary>
        static bool ImportLayout (ref Database acCurDb, string layoutName, string extFileName, string targetLayout, double scaleFactor) {
            bool bRes = true;

            // Import layout LayoutName from drawing ExtFileName into open DWG
            using (Database extDb = new Database (false, true)) {
                // OpenForReadAndAllShare lets the file be read while other programs keep it open.
                extDb.ReadDwgFile (extFileName, FileOpenMode.OpenForReadAndAllShare, true, "");

                using (Transaction tr = extDb.TransactionManager.StartTransaction ()) {
                    DBDictionary layoutDict = (DBDictionary)tr.GetObject (extDb.LayoutDictionaryId, OpenMode.ForRead);

                    if (layoutDict.Contains (layoutName)) {
                        Layout layout = (Layout)(layoutDict.GetAt (layoutName).GetObject (OpenMode.ForRead));

                        BlockTableRecord blockTableRecord = (BlockTableRecord)tr.GetObject (layout.BlockTableRecordId, OpenMode.ForRead);

                        // Copy all entities from pspace, except viewports, to new pspace btr
                        ObjectIdCollection entities = new ObjectIdCollection ();
                        int numViewports = 0;
                        foreach (ObjectId id in blockTableRecord) {
                            DBObject ent = tr.GetObject (id, OpenMode.ForRead);

                            Autodesk.AutoCAD.Runtime.RXClass rxObj = ent.GetRXClass ();
                            string type = rxObj.DxfName;

                            if (type == "VIEWPORT") {
                                Viewport vp = ent as Viewport;
                                numViewports++;
                                // Viewports with a non-zero LensLength are left out only when a
                                // target layout name is given; with an empty targetLayout, every
                                // viewport is copied.
                                if (vp.LensLength != 0 && targetLayout.Length > 0)     // not paper space
                                    continue;

                            }
                            entities.Add (id);
                        }

                        // Open new db's pspace block and get target layout info
                        using (Transaction newtr = acCurDb.TransactionManager.StartTransaction ()) {
                            DBDictionary lo = (DBDictionary)newtr.GetObject (acCurDb.LayoutDictionaryId, OpenMode.ForRead);
                            BlockTable bt = (BlockTable)newtr.GetObject (acCurDb.BlockTableId, OpenMode.ForWrite);

                            // If layout exists, erase all entities in it. Then copy new entities in.
                            // Else create a new layout.
                            // Then copy entities over.
                            BlockTableRecord pspace;
                            Layout Targetlayout;
                            bool bIsNew;

                            // An empty target name means the layout of the same name (Layout1).
                            if (lo.Contains (targetLayout.Length > 0 ? targetLayout : layoutName)) {
                                // An existing layout's paper-space block is reused with the
                                // entities it already holds, and the clones are added alongside
                                // them.
                                Targetlayout = (Layout)lo.GetAt (targetLayout.Length > 0 ? targetLayout : layoutName).GetObject (OpenMode.ForWrite);
                                pspace = (BlockTableRecord)newtr.GetObject (Targetlayout.BlockTableRecordId, OpenMode.ForWrite);
                                bIsNew = false;
                            } else {
                                pspace = new BlockTableRecord ();
                                // The new paper-space record is named from the source's layout
                                // count minus one: a source with Model, Layout1 and Layout2 gives
                                // *Paper_Space2.
                                int val = layoutDict.Count;
                                val--;
                                pspace.Name = "*Paper_Space" + val.ToString ();

                                bt.Add (pspace);
                                newtr.AddNewlyCreatedDBObject (pspace, true);

                                DBDictionary tempDic = (DBDictionary)newtr.GetObject (acCurDb.LayoutDictionaryId, OpenMode.ForWrite);

                                Targetlayout = new Layout ();
                                Targetlayout.LayoutName = layoutName;
                                // AddToLayoutDictionary registers the layout by name and links it
                                // to pspace; the new layout is named layoutName even when a
                                // targetLayout was asked for.
                                Targetlayout.AddToLayoutDictionary (acCurDb, pspace.ObjectId);
                                newtr.AddNewlyCreatedDBObject (Targetlayout, true);
                                bIsNew = true;
                            }

                            using (pspace) {
                                // Copy clone entities from ext db to pspace

                                // Clone the entities:
                                IdMapping mapping = new IdMapping ();
                                extDb.WblockCloneObjects (
                                    entities,
                                    pspace.ObjectId,
                                    mapping,
                                    DuplicateRecordCloning.Ignore,
                                    false);
                                // Example: factor 2 maps a point at (10,5) to (20,10), and
                                // viewports and other entities get the same transform.
                                Matrix3d scaleMT = Matrix3d.Scaling (scaleFactor, new Point3d (0, 0, 0));
                                int i = 0;
                                foreach (ObjectId id in entities) {
                                    if (!mapping.Contains (id))
                                        continue;
                                    ObjectId newid = mapping [id].Value;
                                    Entity ent = newtr.GetObject (newid, OpenMode.ForWrite) as Entity;
                                    Autodesk.AutoCAD.Runtime.RXClass rxObj = ent.GetRXClass ();
                                    string type = rxObj.DxfName;
                                    if (type.CompareTo ("VIEWPORT") == 0) {
                                        Viewport vp = ent as Viewport;
                                        vp.TransformBy (scaleMT);
                                        i++;
                                    } else {
                                        ent.TransformBy (scaleMT);
                                    }

                                }

                                using (Targetlayout) {
                                    // Only a new layout copies the source layout's settings; an
                                    // existing layout keeps its own.
                                    if (bIsNew)
                                        Targetlayout.CopyFrom (layout);

                                    // Copy or merge page setup if present
                                    DBDictionary newplotDict = (DBDictionary)newtr.GetObject (acCurDb.PlotSettingsDictionaryId, OpenMode.ForRead);

                                    // A named page setup missing from the target is created there
                                    // and filled from the source's plot settings of the same name;
                                    // an empty name, or one already present, is left alone.
                                    if (Targetlayout.PlotSettingsName != "") {
                                        if (!newplotDict.Contains (Targetlayout.PlotSettingsName)) {
                                            newplotDict.UpgradeOpen ();

                                            using (PlotSettings newps = new PlotSettings (Targetlayout.ModelType)) {
                                                newps.PlotSettingsName = Targetlayout.PlotSettingsName;
                                                newps.AddToPlotSettingsDictionary (acCurDb);
                                                newtr.AddNewlyCreatedDBObject (newps, true);

                                                DBDictionary extplotDict = (DBDictionary)tr.GetObject (extDb.PlotSettingsDictionaryId, OpenMode.ForRead);

                                                PlotSettings ps = (PlotSettings)extplotDict.GetAt (Targetlayout.PlotSettingsName).GetObject (OpenMode.ForRead);

                                                newps.CopyFrom (ps);
                                            }
                                        }
                                    }
                                }
                            }

                            newtr.Commit ();
                        }
                    } else {
                        bRes = false;
                    }

                    // The source transaction only read objects, so it is aborted rather than
                    // committed.
                    tr.Abort ();
                }
            }

            return bRes;
        }

        /// <summary>
        /// Fits a view record to the drawing extents. UpdateExt recomputes Extmin and Extmax, which
        /// are then taken into view coordinates by inverting the world-from-view matrix built from
        /// direction, target and twist. Height grows when the extents are relatively wider than the
        /// view: ratio 2 with extents 100 by 20 gives height 50 and width 100, while extents 40 by
        /// 30 keep height 30 and get width 60. The centre is the extents' midpoint in view
        /// coordinates.
        /// </summary>
        public static void SetViewportToExtents (Database db, ref ViewportTableRecord vtr) {
            db.UpdateExt (true);
            double ratio = vtr.Width / vtr.Height;

            Matrix3d view = Matrix3d.PlaneToWorld (vtr.ViewDirection);
            view = Matrix3d.Displacement (vtr.Target - Point3d.Origin) * view;
            view = Matrix3d.Rotation (-vtr.ViewTwist, vtr.ViewDirection, vtr.Target) * view;
            view = view.Inverse ();

            Extents3d ext;

            try {
                // When the stored extents cannot form a valid Extents3d, the method returns and
                // the view record is left unchanged.
                ext = new Extents3d (db.Extmin, db.Extmax);
            }
            catch {
                return;
            }

            ext.TransformBy (view);

            double width = ext.MaxPoint.X - ext.MinPoint.X;
            double height = ext.MaxPoint.Y - ext.MinPoint.Y;

            Point2d center = new Point2d (
                (ext.MaxPoint.X + ext.MinPoint.X) * 0.5,
                (ext.MaxPoint.Y + ext.MinPoint.Y) * 0.5
            );

            // view sized so that the screen fits the entire extent in XY plane 
            // though possibly with a 3d orientation
            if (width > height * ratio)
                height = width / ratio;

            vtr.Height = height;
            vtr.Width = height * ratio;
            vtr.CenterPoint = center;
            // The UCS icon is switched off for this view record.
            vtr.IconEnabled = false;
        }

        /// <summary>
        /// Returns the file paths of external references placed in dwgPath's model space, one entry
        /// per reference, so an xref inserted twice appears twice. Returns false when the file is
        /// missing, cannot be read or has no such references. References in paper space or nested
        /// inside blocks are not looked at.
        /// </summary>
        public static bool getXrefsListFromDwg (string dwgPath, out List<string> xRefsList) {
            bool bRes = false;
            Database dbRead = null;

            xRefsList = new List<string> ();

            if (!File.Exists (dwgPath))
                return false;

            using (dbRead = new Database (false, true)) {
                try {
                    dbRead.ReadDwgFile (dwgPath, FileOpenMode.OpenTryForReadShare, true, "");
                } catch {
                    return false;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbRead;

                using (Transaction tr = dbRead.TransactionManager.StartTransaction ()) {
                    // Open the block table 
                    BlockTable bt = (BlockTable)tr.GetObject (dbRead.BlockTableId, OpenMode.ForRead);

                    BlockTableRecord blockDef = (BlockTableRecord)tr.GetObject (bt [BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    foreach (ObjectId id in blockDef) {
                        BlockReference block = tr.GetObject (id, OpenMode.ForRead) as BlockReference;
                        if (block == null)
                            continue;

                        ObjectId btrId = block.BlockTableRecord;
                        BlockTableRecord btr = tr.GetObject (btrId, OpenMode.ForRead) as BlockTableRecord;

                        // IsFromExternalReference separates attached xrefs from ordinary block
                        // references; PathName is the path stored in the xref's block record.
                        if (btr.IsFromExternalReference) {
                            string path = btr.PathName;
                            xRefsList.Add (path);
                        }
                    }
                }
            }

            bRes = (xRefsList.Count > 0);
            dbRead.Dispose ();

            return bRes;
        }

        /// <summary>
        /// Runs the same scan on a drawing already open in tr, returning each xref reference's
        /// entity id alongside its path. Only model space is searched, and true means at least one
        /// reference was found.
        /// </summary>
        public static bool getObjectIdsFromXrefs (Transaction tr, ObjectId idBlockTable, out List<string> xRefsList, out List<ObjectId> xRefObjIds) {
            xRefsList = new List<string> ();
            xRefObjIds = new List<ObjectId> ();

            BlockTable bt = (BlockTable)tr.GetObject (idBlockTable, OpenMode.ForRead);

            BlockTableRecord blockDef = (BlockTableRecord)tr.GetObject (bt [BlockTableRecord.ModelSpace], OpenMode.ForRead);
            foreach (ObjectId id in blockDef) {
                BlockReference block = tr.GetObject (id, OpenMode.ForRead) as BlockReference;
                if (block == null)
                    continue;

                ObjectId btrId = block.BlockTableRecord;
                BlockTableRecord btr = tr.GetObject (btrId, OpenMode.ForRead) as BlockTableRecord;

                if (btr.IsFromExternalReference) {
                    string path = btr.PathName;

                    // Adding to both lists together keeps xRefObjIds[i] and xRefsList[i]
                    // describing the same reference.
                    xRefObjIds.Add (id);
                    xRefsList.Add (path);
                }
            }

            return (xRefObjIds.Count > 0);
        }

        /// <summary>
        /// Fills layers with each layer's name mapped to its description. When dwgname is not a
        /// file, the configured template path under Block_DWGS is tried instead of dwgname. Returns
        /// false only when no file can be found or read; a readable drawing always gives true.
        /// </summary>
        public static bool getLayersList (string dwgname, out Dictionary<string, string> layers) {
            layers = new Dictionary<string, string> ();
            bool bRes = false;
            Database dbRead;
            if (!System.IO.File.Exists (dwgname)) {
                // if the user write the name of a DWG file from DWG folders
                ConfigSettings cSets = ReviToDWG_App.configManager.GetCurSetting ();
                string path = ReviToDWG_App.getBaseDir () + "\\Block_DWGS\\" + cSets.getPathTemplateDrawing ();
                if (!System.IO.File.Exists (path))
                    return bRes;

                dwgname = path;
            }

            using (dbRead = new Database (false, true)) {
                try {
                    dbRead.ReadDwgFile (dwgname, FileOpenMode.OpenTryForReadShare, true, "");
                } catch {
                    return bRes;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbRead;

                using (Transaction tr = dbRead.TransactionManager.StartTransaction ()) {
                    LayerTable lt = tr.GetObject (dbRead.LayerTableId, OpenMode.ForRead) as LayerTable;
                    SymbolTableEnumerator LayEnum = lt.GetEnumerator ();
                    while (LayEnum.MoveNext ()) {
                        LayerTableRecord ent = tr.GetObject (LayEnum.Current, OpenMode.ForRead) as LayerTableRecord;
                        layers.Add (ent.Name, ent.Description);
                    }
                }
            }
            dbRead.Dispose ();
            return true;
        }

        /// <summary>
        /// Lists every text style name in the drawing and sets curStyle to the name of its current
        /// text style (Textstyle), or to an empty string when no record matches. Path fallback and
        /// return value work as in getLayersList.
        /// </summary>
        public static bool getStylesList (string dwgname, out List<string> styles, ref string curStyle) {
            styles = new List<string> ();
            bool bRes = false;
            Database dbRead;
            if (!System.IO.File.Exists (dwgname)) {
                // if the user write the name of a DWG file from DWG folders
                ConfigSettings cSets = ReviToDWG_App.configManager.GetCurSetting ();
                string path = ReviToDWG_App.getBaseDir () + "\\Block_DWGS\\" + cSets.getPathTemplateDrawing ();
                if (!System.IO.File.Exists (path))
                    return bRes;

                dwgname = path;
            }

            using (dbRead = new Database (false, true)) {
                try {
                    dbRead.ReadDwgFile (dwgname, FileOpenMode.OpenTryForReadShare, true, "");
                } catch {
                    return bRes;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbRead;

                ObjectId idCurText = dbRead.Textstyle;
                curStyle = "";

                using (Transaction tr = dbRead.TransactionManager.StartTransaction ()) {
                    TextStyleTable txtTable = tr.GetObject (dbRead.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                    SymbolTableEnumerator LayEnum = txtTable.GetEnumerator ();
                    while (LayEnum.MoveNext ()) {
                        TextStyleTableRecord ent = tr.GetObject (LayEnum.Current, OpenMode.ForRead) as TextStyleTableRecord;
                        styles.Add (ent.Name);
                        if (ent.ObjectId == idCurText)
                            curStyle = ent.Name;
                    }
                }
            }
            dbRead.Dispose ();
            return true;
        }

        ///-----------------------------------------------------------------------
        /// <summary>   Gets the list of layouts from dwg. </summary>
        ///
        /// <param name="dwgPath">          Full pathname of the dwg file. </param>
        /// <param name="layoutsList">      List of layouts names. </param>
        ///
        /// <returns>   true it the file exists. </returns>
        ///-----------------------------------------------------------------------
        public static bool getLayoutsListFromDwg (string dwgPath, ref List<string> layoutsList) {
            // Appends the names of all layouts except Model to layoutsList, which is not cleared
            // first. A path that is not an existing file is retried under Block_DWGS. Returns true
            // when layoutsList holds any name afterwards, including names the caller passed in.
            bool bRes = false;
            Database dbRead = null;
            // a template directly in Block_DWGS is stored as a bare name (ExpConfig butSelTemplate_Click)
            if (!File.Exists (dwgPath))
                dwgPath = ReviToDWG_App.getBaseDir () + "\\Block_DWGS\\" + dwgPath;

            using (dbRead = new Database (false, true)) {
                try {
                    dbRead.ReadDwgFile (dwgPath, FileOpenMode.OpenTryForReadShare, true, "");
                } catch {
                    return false;
                }

                Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase = dbRead;

                using (Transaction tr = dbRead.TransactionManager.StartTransaction ()) {
                    DBDictionary lays = tr.GetObject (dbRead.LayoutDictionaryId, OpenMode.ForRead, false) as DBDictionary;

                    foreach (DBDictionaryEntry item in lays) {
                        ObjectId layoutId = item.Value;
                        Layout lay = tr.GetObject (layoutId, OpenMode.ForRead) as Layout;

                        string sLayoutName = lay.LayoutName;
                        if (sLayoutName.CompareTo ("Model") == 0) {
                            // the model space is not offered as a layout
                        } else
                            layoutsList.Add (sLayoutName);
                    }
                }
            }

            bRes = layoutsList.Count() > 0;

            return bRes;
        }

        /// <summary>
        /// Resolves the template path as getBlockListFromTemplate does and returns its layout names
        /// through getLayoutsListFromDwg; a missing template gives an empty list and false.
        /// </summary>
        public static bool getLayoutsListFromTemplate (out List<string> layoutsList) {
            bool bRes = false;
            ConfigSettings cSets = ReviToDWG_App.configManager.GetCurSetting ();

            layoutsList = new List<string> ();

            string dwgPath = cSets.getPathTemplateDrawing ();
            if (!File.Exists (dwgPath)) {
                // if the user write the name of a DWG file from DWG folders
                string path = ReviToDWG_App.getBaseDir () + "\\Block_DWGS\\" + dwgPath;
                if (!File.Exists (path))
                    return bRes;

                dwgPath = path;
            }

            bRes = getLayoutsListFromDwg (dwgPath, ref layoutsList);

            return bRes;
        }

        /// <summary>
        /// Maps the program's version number to a DwgVersion for SaveAs. Only 3, 16, 22 and 28 are
        /// listed, and any other value, for example 10, gives AC1027.
        /// </summary>
        public static DwgVersion getFileVersionFromRevitAcadVersion (int iVers) {
            Dictionary<int, DwgVersion> supVers = new Dictionary<int, DwgVersion> () {
                { 3, DwgVersion.AC1021 },
                { 16, DwgVersion.AC1024 },
                { 22, DwgVersion.AC1027 },
                { 28, DwgVersion.AC1032 },
            };

            if (supVers.ContainsKey (iVers)) {
                return supVers [iVers];
            } else {
                return DwgVersion.AC1027;
            }
        }

        /// <summary>
        /// Moves entities of a block definition to idLayer, choosing them by the Revit subcategory
        /// from getEED_Info_Subcat. Mode 1 moves all. Mode 2 moves those with no subcategory (-1)
        /// or one in the list, mode 3 those not in the list, and mode 4 those in the list; any
        /// other mode moves none. With list {5,7}, subcategory 7 moves under modes 2 and 4, 9 only
        /// under 3, and -1 under 2 and 3.
        /// </summary>
        public static void modifyBlockLayers (Transaction tr, ObjectId idBlockDefinition, ObjectId idLayer, int SubCategoryMode, List<int> SubCategoryList) {
            BlockTableRecord BlockDefinition = tr.GetObject (idBlockDefinition, OpenMode.ForRead) as BlockTableRecord;
            bool bCanMod;
            foreach (ObjectId id in BlockDefinition) {
                bCanMod = false;
                Entity ent = tr.GetObject (id, OpenMode.ForRead) as Entity;
                if (ent == null)
                    continue;

                if (SubCategoryMode == 1) {
                    // Entities are opened for read and upgraded only when they will change, so
                    // untouched ones stay read-only.
                    ent.UpgradeOpen ();
                    ent.LayerId = idLayer;
                } else {
                    int iCat = getEED_Info_Subcat (ent);
                    switch (SubCategoryMode) {
                    case 2:
                        bCanMod = iCat == -1 || SubCategoryList.Contains (iCat);
                        break;
                    case 3:
                        bCanMod = !SubCategoryList.Contains (iCat);
                        break;
                    case 4:
                        bCanMod = SubCategoryList.Contains (iCat);
                        break;
                    }

                    if (bCanMod) {
                        //Creating new geometry: Changing layer of one of block's entities
                        ent.UpgradeOpen ();
                        ent.LayerId = idLayer;
                    }
                }
            }
        }

        /// <summary>
        /// Puts every entity of the block definition on idLayer. Those that had to move also get
        /// color 256, which is ByLayer; entities already on idLayer keep their color.
        /// </summary>
        public static void modifyAllBlockLayers (Transaction tr, ObjectId idBlockDefinition, ObjectId idLayer) {
            BlockTableRecord BlockDefinition = tr.GetObject (idBlockDefinition, OpenMode.ForRead) as BlockTableRecord;
            bool bCanMod;
            foreach (ObjectId id in BlockDefinition) {
                bCanMod = false;
                Entity ent = tr.GetObject (id, OpenMode.ForRead) as Entity;
                if (ent == null)
                    continue;

                if (ent.LayerId != idLayer) {
                    ent.UpgradeOpen ();
                    ent.LayerId = idLayer;
                    if (ent.ColorIndex != 256)
                        ent.ColorIndex = 256;
                }
            }

        }

        /// <summary>
        /// Makes a new block named blockName holding untransformed clones of every entity in
        /// idBlockDefinition, and returns the new record's id. The source definition is unchanged,
        /// and db's block table is opened for write.
        /// </summary>
        public static ObjectId cloneBlockDefinition (Transaction tr, ObjectId idBlockDefinition, string blockName, Database db) {
            ObjectId idNewBlockDef = ObjectId.Null;

            ObjectId BTdefinition = db.BlockTableId;
            BlockTable BT = tr.GetObject (BTdefinition, OpenMode.ForWrite) as BlockTable;
            BlockTableRecord BTR = new BlockTableRecord ();
            BTR.Name = blockName;
            idNewBlockDef = BT.Add (BTR);
            tr.AddNewlyCreatedDBObject (BTR, true);

            BlockTableRecord BlockDefinition = tr.GetObject (idBlockDefinition, OpenMode.ForRead) as BlockTableRecord;
            foreach (ObjectId id in BlockDefinition) {
                Entity Entity = tr.GetObject (id, OpenMode.ForRead) as Entity;
                Entity NewEnt = Entity.Clone () as Entity;
                BTR.AppendEntity (NewEnt);
                tr.AddNewlyCreatedDBObject (NewEnt, true);
            }

            return idNewBlockDef;
        }

        /// <summary>
        /// Reads the subcategory number from an entity's REVIT extended data. After a 16-bit
        /// integer 3, the next value is taken as text: if it has an underscore, the part after the
        /// first one is parsed, else the whole text. So "12_34" gives 34, "56" gives 56 and "abc"
        /// gives -1. No REVIT data or no marker gives -1. The break leaves only the switch, so the
        /// last marker in the buffer decides the result.
        /// </summary>
        public static int getEED_Info_Subcat (Entity ent) {
            ResultBuffer xData = ent.GetXDataForApplication ("REVIT");
            int nCatBloque = -1;

            TypedValue[] typedValues = null;

            if (xData != null) {
                typedValues = xData.AsArray ();
            } else {
                return -1;
            }

            for (int i = 0; i < typedValues.Length; i++) {
                TypedValue tvXdata = typedValues [i];

                if (tvXdata.TypeCode == (Int16)DxfCode.ExtendedDataInteger16) {
                    Int16 iCode = Convert.ToInt16 (tvXdata.Value);
                    switch (iCode) {
                    case 3:
                        tvXdata = typedValues [i + 1]; // Code 1000  
                        string value = tvXdata.Value.ToString ();
                        int iPos = value.IndexOf ('_');
                        if (iPos == -1) {
                            int n = -1;
                            try {
                                n = Convert.ToInt32 (tvXdata.Value);
                            } catch {
                                n = -1;
                            }

                            nCatBloque = n;
                        } else {
                            string sValue = value.Substring (iPos + 1);
                            int n;
                            try {
                                n = Convert.ToInt32 (sValue);
                            } catch {
                                n = -1;
                            }

                            nCatBloque = n;
                        }
                        break;
                    }
                }
            }
            return nCatBloque;
        }
    }
}
