// Stand-in for the CAD host's project file: reads a document model from a plain XML file that a
// person can write by hand.
//
// Model file format (all coordinates and lengths in millimetres, numbers with '.' decimals):
//
// <model title="..." language="English_USA|German|French" version="2024" activeView="VIEW-ID">
//   <units>                                   display format per spec (optional)
//     <format spec="autodesk.spec.aec:length" unit="autodesk.unit.unit:millimeters-1.0.1"
//             symbol="autodesk.unit.symbol:mm-1.0.1" accuracy="1" suppressLeadingZeros="false"/>
//   </units>
//   <categories>                              the host's BuiltInCategory numbers as ids
//     <category id="-2000011" name="Walls" type="Model|Annotation|Internal|AnalyticalModel">
//       <category id="1000001" name="Common Edges"/>        a subcategory
//     </category>
//   </categories>
//   <projectParameters>                       project parameters bound to categories
//     <parameter id="900001" name="Fire Rating" storage="String" categories="-2000023 -2000014"/>
//   </projectParameters>
//   <elements>  one child per element; the tag is the element's class:
//     Element, ElementType, FamilySymbol, FamilyInstance, AnnotationSymbol, Wall, WallType,
//     Material, Room, IndependentTag, SpatialElementTag, RoomTag, ImportInstance, RevitLinkInstance, View, ViewSheetSet,
//     ExportDWGSettings
//     (an Element of the Levels category is a Level; a View's "Associated Level" parameter names its level)
//     Attributes of every element: id, name, category (a category id), type (id of its type
//     element), level (id of a level element: gives a "Level" parameter), location="x,y",
//     rotation (degrees), text (for a text element).
//     <FamilySymbol family="Single-Flush" ...>   a family type (its family is made from the name)
//     <FamilyInstance host="WALL-ID" ...>        geometry comes from its FamilySymbol (a block)
//     <Material class="Concrete"/>               material class
//     <WallType><layer width="100" material="MATERIAL-ID"/>...</WallType>   compound structure
//     <Wall type="WALLTYPE-ID"><line points="0,0 5000,0"/></Wall>          the location line
//     <IndependentTag|SpatialElementTag|RoomTag tagged="ID" label="PARAMETER-NAME"/>  text = that value
//     <ImportInstance path="plan.dwg" location="x,y" rotation="0"/>       path relative to the model
//     <RevitLinkInstance path="linked.xml" location="x,y" rotation="0"/>  a linked model file (its active view's elements are exported)
//     <View viewType="FloorPlan|Section|DrawingSheet|..." scale="100" elements="ID ID ..."
//           views="ID ..."/>                     elements visible; views placed on a sheet
//     <ViewSheetSet views="ID ID ..."/>
//     <ExportDWGSettings unit="Millimeter" version="28">
//       <layer category="Walls" subcategory="" name="A-WALL" color="1" cutName="A-WALL-CUT"
//              cutColor="1" type="Model"><modifier type="11" separator="-" cut="true"/></layer>
//       (each entry has the host's default special type, -1)
//     </ExportDWGSettings>
//   Children of an element:
//     <p name="Width" storage="String|Integer|Double|ElementId|YesNo" value="915"
//        builtin="SHEET_NUMBER" spec="autodesk.spec.aec:length-2.0.0" group="..." guid="..."/>
//     <line points="x,y x,y" subcategory="ID"/>  <polyline points="x,y x,y ..." closed="true"/>
//   </elements>
// </model>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public static class ModelFile
    {
        static readonly Dictionary<string, Type> classes = new[]
        {
            typeof(Element), typeof(ElementType), typeof(FamilySymbol), typeof(FamilyInstance), typeof(AnnotationSymbol),
            typeof(Wall), typeof(WallType), typeof(Material), typeof(Room), typeof(IndependentTag), typeof(SpatialElementTag),
            typeof(RoomTag), typeof(ImportInstance), typeof(RevitLinkInstance), typeof(View), typeof(ViewSheetSet), typeof(ExportDWGSettings),
        }.ToDictionary(t => t.Name);

        static string Attr(XElement x, string name) => (string)x.Attribute(name);
        static int Int(string s) => int.Parse(s, CultureInfo.InvariantCulture);
        static double Dbl(string s) => double.Parse(s, CultureInfo.InvariantCulture);
        static List<ElementId> Ids(string s) =>
            (s ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => new ElementId(Int(i))).ToList();
        static T Enum<T>(string s, T fallback) where T : struct => s == null ? fallback : (T)System.Enum.Parse(typeof(T), s);

        public static Document Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            var doc = new Document
            {
                title = Attr(root, "title") ?? Path.GetFileNameWithoutExtension(path),
                folder = Path.GetDirectoryName(Path.GetFullPath(path)),
                application = new ControlledApplication
                {
                    language = Enum(Attr(root, "language"), LanguageType.English_USA),
                    versionNumber = Attr(root, "version") ?? "2024",
                },
            };

            foreach (XElement f in root.Elements("units").Elements("format"))
                doc.units.formats[new ForgeTypeId(Attr(f, "spec")).Unversioned] = new FormatOptions
                {
                    unit = new ForgeTypeId(Attr(f, "unit")),
                    symbol = new ForgeTypeId(Attr(f, "symbol")),
                    accuracy = Dbl(Attr(f, "accuracy") ?? "0.01"),
                    suppressLeadingZeros = Attr(f, "suppressLeadingZeros") == "true",
                };

            var cats = new List<Category>();
            foreach (XElement c in root.Elements("categories").Elements("category"))
            {
                var cat = new Category { id = new ElementId(Int(Attr(c, "id"))), name = Attr(c, "name"), categoryType = Enum(Attr(c, "type"), CategoryType.Model) };
                foreach (XElement s in c.Elements("category"))
                    cat.subCategories.Add(new Category { id = new ElementId(Int(Attr(s, "id"))), name = Attr(s, "name"), categoryType = cat.categoryType, parent = cat });
                cats.Add(cat);
            }
            doc.categories = new Categories(cats);

            var definitions = new Dictionary<string, InternalDefinition>();
            int nextId = 1;
            foreach (XElement p in root.Elements("projectParameters").Elements("parameter"))
            {
                var def = NewDefinition(p, new ElementId(Int(Attr(p, "id"))));
                definitions[def.name] = def;
                var binding = new ElementBinding();
                binding.categories.list.AddRange(Ids(Attr(p, "categories")).Select(i => doc.categories.Find(i.value)).Where(c => c != null));
                doc.bindings.list.Add(new KeyValuePair<Definition, ElementBinding>(def, binding));
            }

            var items = root.Elements("elements").Elements().ToList();
            nextId = items.Select(x => Int(Attr(x, "id"))).Concat(definitions.Values.Select(d => d.id.value)).DefaultIfEmpty(0).Max() + 1;
            foreach (XElement x in items)
            {
                if (!classes.TryGetValue(x.Name.LocalName, out Type type))
                    throw new InvalidDataException(path + ": unknown element class " + x.Name.LocalName);
                // An element of the Levels category is a level.
                if (type == typeof(Element) && Attr(x, "category") == ((int)BuiltInCategory.OST_Levels).ToString()) type = typeof(Level);
                // A view of type DrawingSheet is a sheet.
                if (type == typeof(View) && Attr(x, "viewType") == nameof(ViewType.DrawingSheet)) type = typeof(ViewSheet);
                var e = (Element)Activator.CreateInstance(type, true);
                e.doc = doc;
                e.id = new ElementId(Int(Attr(x, "id")));
                e.name = Attr(x, "name");
                if (Attr(x, "category") != null) e.category = doc.categories.Find(Int(Attr(x, "category")));
                if (Attr(x, "type") != null) e.typeId = new ElementId(Int(Attr(x, "type")));
                if (Attr(x, "location") != null) { double[] xy = Point(Attr(x, "location")); e.x = xy[0]; e.y = xy[1]; }
                e.rotation = Dbl(Attr(x, "rotation") ?? "0");
                e.text = Attr(x, "text");
                if (Attr(x, "level") != null)
                    x.Add(new XElement("p", new XAttribute("name", "Level"), new XAttribute("storage", "ElementId"), new XAttribute("value", Attr(x, "level"))));

                foreach (XElement p in x.Elements("p"))
                {
                    string name = Attr(p, "name");
                    if (!definitions.TryGetValue(name, out InternalDefinition def))
                        definitions[name] = def = NewDefinition(p, Attr(p, "builtin") != null
                            ? new ElementId((int)Enum(Attr(p, "builtin"), BuiltInParameter.INVALID)) : new ElementId(nextId++));
                    e.parameters.Add(new Parameter
                    {
                        owner = e,
                        definition = def,
                        storage = Attr(p, "storage") == "YesNo" ? StorageType.Integer : Enum(Attr(p, "storage"), StorageType.String),
                        value = Attr(p, "value"),
                        guid = Attr(p, "guid") == null ? (Guid?)null : new Guid(Attr(p, "guid")),
                    });
                }
                foreach (XElement g in x.Elements().Where(g => g.Name == "line" || g.Name == "polyline"))
                {
                    var curve = new Curve2D { IsLine = g.Name == "line", Closed = Attr(g, "closed") == "true" };
                    curve.Points.AddRange(Attr(g, "points").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Point).Select(a => (a[0], a[1])));
                    if (Attr(g, "subcategory") != null) curve.SubCategory = doc.categories.Find(Int(Attr(g, "subcategory")));
                    e.curves.Add(curve);
                }

                switch (e)
                {
                    case ElementType et:
                        et.familyName = Attr(x, "family");
                        if (et is WallType wt)
                            foreach (XElement l in x.Elements("layer"))
                                wt.layers.Add(new CompoundStructureLayer { Width = Dbl(Attr(l, "width")), MaterialId = new ElementId(Int(Attr(l, "material"))) });
                        break;
                    case FamilyInstance fi: fi.hostId = Attr(x, "host") == null ? null : new ElementId(Int(Attr(x, "host"))); break;
                    case Material m: m.materialClass = Attr(x, "class"); break;
                    case IndependentTag it: it.taggedId = new ElementId(Int(Attr(x, "tagged"))); it.label = Attr(x, "label"); break;
                    case SpatialElementTag st: st.taggedId = new ElementId(Int(Attr(x, "tagged"))); st.label = Attr(x, "label"); break;
                    case ImportInstance ii: ii.path = Path.Combine(doc.folder, Attr(x, "path")); break;
                    case RevitLinkInstance rl: rl.path = Path.Combine(doc.folder, Attr(x, "path")); break;
                    case View v:
                        v.viewType = Enum(Attr(x, "viewType"), ViewType.FloorPlan);
                        v.scale = Int(Attr(x, "scale") ?? "100");
                        v.shown.AddRange(Ids(Attr(x, "elements")));
                        v.placedViews.AddRange(Ids(Attr(x, "views")));
                        break;
                    case ViewSheetSet vs: vs.viewIds.AddRange(Ids(Attr(x, "views"))); break;
                    case ExportDWGSettings s:
                        s.unit = Enum(Attr(x, "unit"), ExportUnit.Default);
                        s.version = (ACADVersion)Int(Attr(x, "version") ?? "28");
                        foreach (XElement l in x.Elements("layer"))
                        {
                            var info = new ExportLayerInfo
                            {
                                LayerName = Attr(l, "name") ?? "",
                                CutLayerName = Attr(l, "cutName") ?? Attr(l, "name") ?? "",
                                ColorNumber = Int(Attr(l, "color") ?? "-1"),
                                CutColorNumber = Int(Attr(l, "cutColor") ?? Attr(l, "color") ?? "-1"),
                                CategoryType = Enum(Attr(l, "type"), LayerCategoryType.Model),
                            };
                            foreach (XElement m in l.Elements("modifier"))
                            {
                                var modifier = new LayerModifier((ModifierType)Int(Attr(m, "type")), Attr(m, "separator") ?? "");
                                if (Attr(m, "cut") == "true") info.AddCutLayerModifier(modifier); else info.AddLayerModifier(modifier);
                            }
                            s.layers.Add(new ExportLayerKey { CategoryName = Attr(l, "category"), SubCategoryName = Attr(l, "subcategory") ?? "", SpecialType = (SpecialType)(-1) }, info);
                        }
                        break;
                }
                doc.elements.Add(e);
                doc.byId.Add(e.id, e);
            }

            // One family element per family name of the types.
            foreach (string family in doc.elements.OfType<FamilySymbol>().Select(s => s.familyName).Where(n => n != null).Distinct().ToList())
            {
                var fam = new Family { doc = doc, id = new ElementId(nextId++), name = family };
                doc.elements.Add(fam);
                doc.byId.Add(fam.id, fam);
            }

            doc.activeView = doc.GetElement(new ElementId(Int(Attr(root, "activeView") ?? "-1"))) as View
                ?? doc.elements.OfType<View>().FirstOrDefault();
            Document.opened.Add(doc);
            return doc;
        }

        static double[] Point(string s) => s.Split(',').Select(Dbl).ToArray();

        static InternalDefinition NewDefinition(XElement p, ElementId id)
        {
            string storage = Attr(p, "storage");
            string spec = Attr(p, "spec") ?? (storage == "YesNo" ? SpecTypeId.Boolean.YesNo.TypeId
                : storage == "Integer" ? "autodesk.spec:spec.int64-2.0.0"
                : storage == "Double" ? "autodesk.spec:spec.double-2.0.0"
                : storage == "ElementId" ? "" : "autodesk.spec:spec.string-2.0.0");
            return new InternalDefinition
            {
                id = id,
                name = Attr(p, "name"),
                builtIn = Enum(Attr(p, "builtin"), BuiltInParameter.INVALID),
                dataType = new ForgeTypeId(spec),
                groupType = new ForgeTypeId(Attr(p, "group")),
            };
        }
    }
}
