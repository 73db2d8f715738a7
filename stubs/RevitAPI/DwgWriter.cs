// Stand-in for the CAD host's DWG export (Document.Export): writes the elements shown in the
// given views into one drawing through the DWG library stand-in (without MergedViews, a sheet's
// placed views each into a drawing of their own, referenced from the sheet as xrefs; a linked model
// shown in a view likewise into a drawing of its own, its elements' id xdata "id_linkId"). Each element becomes one entity
// (a block reference for a family instance, whose block holds its type's geometry; a polyline or
// line otherwise; a text for a tag or text element), on the layer and colour the options' export
// layer table gives its category or subcategory, with "REVIT" xdata: 1070 1 -> element id,
// 1070 2 -> category, 1070 3 -> subcategory, 1070 5 -> type id (each value a 1000 string).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Revit.DB.Architecture;
using Acad = Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>Name of the layer table entry for room boundaries (exported when ExportingAreas is set).</summary>
        internal string roomPolylineCategory = "Room Polylines";

        public bool Export(string folder, string name, ICollection<ElementId> views, DWGExportOptions options)
        {
            string path = Path.Combine(folder, name);
            if (!Path.GetExtension(path).Equals(".dwg", StringComparison.OrdinalIgnoreCase)) path += ".dwg";
            // The host reports a failed write (an invalid layer name, say) as its own exception.
            try { new DwgWriter(this, options).Write(views.Select(GetElement).OfType<View>(), path); }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) { throw new Exceptions.ApplicationException(ex.Message); }
            application?.OnFileExported(this, path);
            return true;
        }
    }

    class DwgWriter
    {
        readonly Document doc;
        readonly DWGExportOptions options;
        readonly ExportLayerTable table;
        readonly double factor;    // model millimetres to the target unit
        readonly Database db = new Database(true, true);
        Acad.Transaction tr;
        BlockTable blocks;
        LayerTable layers;
        string path;
        ElementId linkId;          // set when writing a linked model: the host's link instance

        public DwgWriter(Document doc, DWGExportOptions options)
        {
            this.doc = doc;
            this.options = options;
            table = options.GetExportLayerTable();
            switch (options.TargetUnit)
            {
                case ExportUnit.Centimeter: factor = 0.1; break;
                case ExportUnit.Meter: factor = 0.001; break;
                case ExportUnit.Foot: factor = 1 / 304.8; break;
                case ExportUnit.Inch: factor = 1 / 25.4; break;
                default: factor = 1; break;
            }
        }

        public void Write(IEnumerable<View> views, string path)
        {
            this.path = path;
            using (tr = db.TransactionManager.StartTransaction())
            {
                blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                var apps = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForWrite);
                if (!apps.Has("REVIT")) { var app = new RegAppTableRecord { Name = "REVIT" }; apps.Add(app); tr.AddNewlyCreatedDBObject(app, true); }
                var model = (BlockTableRecord)tr.GetObject(blocks[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                // A sheet brings the views placed on it (merged into it, else each in a DWG of its own
                // that the sheet references as an xref); each element is written once, as its view shows it.
                var written = new HashSet<ElementId>();
                List<View> placed = views.SelectMany(v => v.placedViews.Select(doc.GetElement).OfType<View>()).ToList();
                foreach (View view in views.Concat(options.MergedViews ? placed : new List<View>()))
                    foreach (Element e in view.shown.Where(written.Add).Select(doc.GetElement).Where(e => e != null))
                        foreach (Entity ent in Entities(e, view))
                        {
                            model.AppendEntity(ent);
                            tr.AddNewlyCreatedDBObject(ent, true);
                        }
                if (!options.MergedViews)
                    foreach (View view in placed)
                    {
                        string xrefName = Path.GetFileNameWithoutExtension(path) + "-View-" + view.Name;
                        new DwgWriter(doc, options).Write(new[] { view }, Path.Combine(Path.GetDirectoryName(path), xrefName + ".dwg"));
                        var xref = new BlockTableRecord { Name = xrefName, PathName = xrefName + ".dwg" };
                        blocks.Add(xref);
                        tr.AddNewlyCreatedDBObject(xref, true);
                        var br = new BlockReference(Point3d.Origin, xref.ObjectId);
                        model.AppendEntity(br);
                        tr.AddNewlyCreatedDBObject(br, true);
                    }
                tr.Commit();
            }
            DwgVersion version = (int)options.FileVersion >= 28 ? DwgVersion.AC1032 : (int)options.FileVersion >= 22 ? DwgVersion.AC1027
                : (int)options.FileVersion >= 16 ? DwgVersion.AC1024 : DwgVersion.AC1021;
            db.SaveAs(path, version);
        }

        IEnumerable<Entity> Entities(Element e, View view)
        {
            // Walls are cut in plans and sections; everything else is seen in projection.
            bool cut = e is Wall && (view.ViewType == ViewType.FloorPlan || view.ViewType == ViewType.Section);
            Matrix3d place = Matrix3d.Displacement(new Vector3d(e.x * factor, e.y * factor, 0));
            switch (e)
            {
                case IndependentTag _:
                case SpatialElementTag _:
                    yield return Tag(e, TagText(e), view);
                    break;
                case FamilyInstance fi when fi.Symbol != null:
                    var br = new BlockReference(new Point3d(e.x * factor, e.y * factor, 0), Block(fi.Symbol, view)) { Rotation = e.rotation * Math.PI / 180 };
                    yield return Style(br, e, null, cut);
                    break;
                case Wall w when w.curves.Count > 0 && w.WallType != null && w.WallType.GetCompoundStructure().GetWidth() > 0:
                    yield return Style(WallOutline(w.curves[0], w.WallType.GetCompoundStructure().GetWidth()), e, null, cut);
                    break;
                case RevitLinkInstance li when !options.MergedViews:
                    yield return Style(LinkXref(li), e, null, false);
                    break;
                case RevitLinkInstance _:
                    break;
                case Room _:
                    if (options.ExportingAreas)
                        foreach (Curve2D c in e.curves)
                            yield return Style(Draw(c, Matrix3d.Identity), e, null, false, doc.roomPolylineCategory);
                    break;
                default:
                    if (e.text != null) yield return Tag(e, e.text, view);
                    foreach (Curve2D c in e.curves)
                        yield return Style(Draw(c, place), e, c.SubCategory, cut);
                    break;
            }
        }

        string TagText(Element tag)
        {
            ElementId tagged = tag is IndependentTag it ? it.taggedId : ((SpatialElementTag)tag).taggedId;
            string label = tag is IndependentTag it2 ? it2.label : ((SpatialElementTag)tag).label;
            Element target = doc.GetElement(tagged);
            if (target == null) return "?";
            Parameter p = target.parameters.FirstOrDefault(q => q.definition.name == label);
            return p == null ? target.Name : p.AsString() ?? p.AsValueString() ?? "";
        }

        Entity Tag(Element e, string text, View view)
        {
            var t = new DBText
            {
                Position = new Point3d(e.x * factor, e.y * factor, 0),
                Height = 2.5 * view.Scale * factor,
                Rotation = e.rotation * Math.PI / 180,
                TextString = text,
            };
            return Style(t, e, null, false);
        }

        Curve Draw(Curve2D c, Matrix3d m)
        {
            Curve ent;
            if (c.IsLine && c.Points.Count == 2)
                ent = new Line(new Point3d(c.Points[0].X * factor, c.Points[0].Y * factor, 0), new Point3d(c.Points[1].X * factor, c.Points[1].Y * factor, 0));
            else
            {
                var pl = new Polyline { Closed = c.Closed };
                for (int i = 0; i < c.Points.Count; i++) pl.AddVertexAt(i, new Point2d(c.Points[i].X * factor, c.Points[i].Y * factor), 0, 0, 0);
                ent = pl;
            }
            ent.TransformBy(m);
            return ent;
        }

        Polyline WallOutline(Curve2D location, double width)
        {
            var (ax, ay) = location.Points[0];
            var (bx, by) = location.Points[location.Points.Count - 1];
            double len = Math.Sqrt((bx - ax) * (bx - ax) + (by - ay) * (by - ay));
            double nx = -(by - ay) / len * width / 2, ny = (bx - ax) / len * width / 2;
            var pl = new Polyline { Closed = true };
            var corners = new[] { (ax + nx, ay + ny), (bx + nx, by + ny), (bx - nx, by - ny), (ax - nx, ay - ny) };
            for (int i = 0; i < 4; i++) pl.AddVertexAt(i, new Point2d(corners[i].Item1 * factor, corners[i].Item2 * factor), 0, 0, 0);
            return pl;
        }

        /// <summary>A linked model's active view written to a drawing of its own, referenced at the link's place.</summary>
        BlockReference LinkXref(RevitLinkInstance li)
        {
            Document linked = li.GetLinkDocument();
            string xrefName = Path.GetFileNameWithoutExtension(path) + "-RVT-" + linked.Title;
            new DwgWriter(linked, options) { linkId = li.Id }.Write(new[] { linked.activeView }, Path.Combine(Path.GetDirectoryName(path), xrefName + ".dwg"));
            var xref = new BlockTableRecord { Name = xrefName, PathName = xrefName + ".dwg" };
            blocks.Add(xref);
            tr.AddNewlyCreatedDBObject(xref, true);
            return new BlockReference(new Point3d(li.x * factor, li.y * factor, 0), xref.ObjectId) { Rotation = li.rotation * Math.PI / 180 };
        }

        /// <summary>The block of a family type, made on first use: its curves on their (sub)category layers.</summary>
        ObjectId Block(FamilySymbol symbol, View view)
        {
            string name = new string((symbol.FamilyName + "-" + symbol.Name).Select(ch => "<>/\\\":;?|,=`*".IndexOf(ch) >= 0 ? '_' : ch).ToArray());
            if (blocks.Has(name)) return blocks[name];
            var btr = new BlockTableRecord { Name = name };
            ObjectId id = blocks.Add(btr);
            tr.AddNewlyCreatedDBObject(btr, true);
            foreach (Curve2D c in symbol.curves)
            {
                Entity ent = Style(Draw(c, Matrix3d.Identity), null, c.SubCategory, false, null, symbol.Category);
                btr.AppendEntity(ent);
                tr.AddNewlyCreatedDBObject(ent, true);
            }
            return id;
        }

        /// <summary>Puts an entity on its layer (made on first use) and gives it the "REVIT" xdata.</summary>
        Entity Style(Entity ent, Element e, Category sub, bool cut, string layerCategory = null, Category blockCategory = null)
        {
            Category cat = e?.Category ?? blockCategory;
            Category top = sub?.Parent ?? cat;
            string catName = layerCategory ?? top?.Name ?? "";
            string subName = sub?.Parent != null ? sub.Name : "";
            ExportLayerInfo info = table.Find(catName, subName) ?? table.Find(catName, "");
            string layer = info == null ? "" : cut ? info.CutLayerName : info.LayerName;
            int colour = info == null ? 7 : cut ? info.CutColorNumber : info.ColorNumber;
            if (layer.Length == 0) layer = "0";
            if (!layers.Has(layer))
            {
                var ltr = new LayerTableRecord { Name = layer, Color = Color.FromColorIndex(ColorMethod.ByAci, (short)(colour < 1 || colour > 255 ? 7 : colour)) };
                layers.Add(ltr);
                tr.AddNewlyCreatedDBObject(ltr, true);
            }
            ent.LayerId = layers[layer];
            ent.ColorIndex = 256;

            var rb = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, "REVIT"));
            void Add(int code, object value)
            {
                rb.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, (short)code));
                rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, value.ToString()));
            }
            if (e != null) Add(1, linkId == null ? e.Id.ToString() : e.Id + "_" + linkId);
            if (top != null) Add(2, top.Id);
            if (sub?.Parent != null) Add(3, sub.Id);
            if (e != null && e.typeId != ElementId.InvalidElementId) Add(5, e.typeId);
            ent.XData = rb;
            return ent;
        }
    }
}
