// Stand-in for the CAD host's API: ids, elements, categories and parameters of a document model
// that ModelFile.cs reads from a plain XML file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>
    {
        internal readonly int value;
        public ElementId(int id) { value = id; }
        public static ElementId InvalidElementId { get; } = new ElementId(-1);
        public long Value => value;
        public bool Equals(ElementId other) => !(other is null) && other.value == value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => value;
        public override string ToString() => value.ToString(CultureInfo.InvariantCulture);
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    /// <summary>Identifier of a spec, unit, symbol or group, e.g. "autodesk.spec.aec:length-2.0.0".</summary>
    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() : this("") { }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
        public string TypeId { get; }
        internal string Unversioned => TypeId.Contains('-') ? TypeId.Substring(0, TypeId.IndexOf('-')) : TypeId;
        public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>A drawn piece of an element: a line or polyline in the element's own coordinates.</summary>
    internal class Curve2D
    {
        public List<(double X, double Y)> Points = new List<(double X, double Y)>();
        public bool IsLine, Closed;
        public Category SubCategory;
    }

    public class Element
    {
        internal Document doc;
        internal ElementId id;
        internal string name;
        internal Category category;
        internal ElementId typeId = ElementId.InvalidElementId;
        internal readonly List<Parameter> parameters = new List<Parameter>();
        internal readonly List<Curve2D> curves = new List<Curve2D>();
        internal double x, y, rotation;          // location point and rotation (degrees)
        internal string text;                    // text of a tag or annotation

        public ElementId Id => id;
        public string Name => name ?? doc.GetElement(typeId)?.name ?? "";
        public Category Category => category;
        public ParameterSet Parameters => new ParameterSet(parameters);
        public ParameterMap ParametersMap => new ParameterMap(parameters);
        public ElementId GetTypeId() => typeId;
        public Parameter get_Parameter(BuiltInParameter bip) =>
            parameters.FirstOrDefault(p => p.definition.BuiltInParameter == bip);
        /// <summary>The file of an element that references one (a placed DWG).</summary>
        public ExternalFileReference GetExternalFileReference() => this is ImportInstance ii
            ? new ExternalFileReference { path = ii.path }
            : throw new Exceptions.ApplicationException("The element is not an external file reference.");
    }

    public class ElementType : Element
    {
        internal string familyName;
        public string FamilyName => familyName ?? "";
    }

    public class Family : Element { }

    public class FamilySymbol : ElementType
    {
        public Family Family => doc.Families.FirstOrDefault(f => f.name == familyName);
    }

    public class FamilyInstance : Element
    {
        internal ElementId hostId;
        public FamilySymbol Symbol => doc.GetElement(typeId) as FamilySymbol;
    }

    public class AnnotationSymbol : FamilyInstance { }

    public class IndependentTag : Element
    {
        internal ElementId taggedId; internal string label;
        public ICollection<ElementId> GetTaggedLocalElementIds() => new HashSet<ElementId> { taggedId };
    }

    public class SpatialElementTag : Element { internal ElementId taggedId; internal string label; }

    public class Material : Element
    {
        internal string materialClass;
        public string MaterialClass => materialClass ?? "";
    }

    public class WallType : ElementType
    {
        internal readonly List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();
        public CompoundStructure GetCompoundStructure() => new CompoundStructure(layers);
    }

    public class CompoundStructure
    {
        readonly List<CompoundStructureLayer> layers;
        internal CompoundStructure(List<CompoundStructureLayer> layers) { this.layers = layers; }
        public IList<CompoundStructureLayer> GetLayers() => layers.ToList();
        internal double GetWidth() => layers.Sum(l => l.Width);
    }

    public class CompoundStructureLayer
    {
        /// <summary>
        /// Width is in the model file's millimetres in this stub, whereas Revit reports layer
        /// widths in its internal unit, feet.
        /// </summary>
        public double Width { get; internal set; }
        public ElementId MaterialId { get; internal set; }
    }

    public class Wall : Element
    {
        public WallType WallType => doc.GetElement(typeId) as WallType;
    }

    /// <summary>An element placed at its location point, turned by its rotation.</summary>
    public class Instance : Element
    {
        public Transform GetTotalTransform() => new Transform(x, y, rotation);
    }

    /// <summary>A DWG placed in a view: its file (relative to the model file) and its insertion.</summary>
    public class ImportInstance : Instance { internal string path; }

    /// <summary>A linked model placed in the host: its model file (relative to the host's) and its insertion.</summary>
    public class RevitLinkInstance : Instance
    {
        internal string path;
        Document linked;
        public Document GetLinkDocument() => linked ?? (linked = ModelFile.Load(path));
    }

    /// <summary>Rotation about the z axis, then a move to the origin.</summary>
    public class Transform
    {
        readonly double ox, oy, cos, sin;
        internal Transform(double x, double y, double degrees)
        {
            ox = x; oy = y;
            cos = Math.Cos(degrees * Math.PI / 180); sin = Math.Sin(degrees * Math.PI / 180);
        }
        /// <summary>
        /// Only a rotation about the z axis and a move are applied here; the constructor is
        /// internal and coordinates stay in millimetres. Revit's Transform carries full basis
        /// vectors (BasisX, BasisY, BasisZ and Origin) and works in feet.
        /// </summary>
        public XYZ OfPoint(XYZ p) => new XYZ(ox + cos * p.X - sin * p.Y, oy + sin * p.X + cos * p.Y, p.Z);
    }

    public class ExternalFileReference
    {
        internal string path;
        public ModelPath GetAbsolutePath() => new ModelPath { path = path };
    }

    public class ModelPath { internal string path; }

    public static class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path.path;
    }

    /// <summary>A level (an element of the Levels category in the model file).</summary>
    public class Level : Element { }

    public class View : Element
    {
        internal ViewType viewType;
        internal int scale = 100;
        internal readonly List<ElementId> shown = new List<ElementId>();   // elements visible in the view
        internal readonly List<ElementId> placedViews = new List<ElementId>(); // views placed on a sheet
        public ViewType ViewType => viewType;
        public int Scale => scale;
        /// <summary>The level of a plan: its "Associated Level" parameter.</summary>
        public Level GenLevel => doc.GetElement(parameters.FirstOrDefault(p => p.definition.name == "Associated Level")?.AsElementId()) as Level;
    }

    /// <summary>A sheet (a view of type DrawingSheet in the model file).</summary>
    public class ViewSheet : View
    {
        public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(placedViews);
    }

    public class ViewSheetSet : Element
    {
        internal readonly List<ElementId> viewIds = new List<ElementId>();
        public ViewSet Views => new ViewSet(viewIds.Select(i => (View)doc.GetElement(i)));
    }

    public class ViewSet : IEnumerable
    {
        readonly List<View> views;
        internal ViewSet(IEnumerable<View> views) { this.views = views.ToList(); }
        public IEnumerator GetEnumerator() => views.GetEnumerator();
    }

    /// <summary>
    /// Empty in this stub, unlike Revit's ElementSet, which is an enumerable collection of elements
    /// with Insert, Size and similar members.
    /// </summary>
    public class ElementSet { }

    // ---- categories ----

    public class Category
    {
        internal string name;
        internal ElementId id;
        internal Category parent;
        internal CategoryType categoryType;
        internal readonly List<Category> subCategories = new List<Category>();
        public string Name => name;
        public ElementId Id => id;
        public Category Parent => parent;
        public CategoryType CategoryType => categoryType;
        public CategoryNameMap SubCategories => new CategoryNameMap(subCategories);
    }

    public class CategoryNameMap : IEnumerable
    {
        internal readonly List<Category> list;
        internal CategoryNameMap(List<Category> list) { this.list = list; }
        public Category this[string name] => list.FirstOrDefault(c => c.name == name);
        public Category this[BuiltInCategory bic] => list.FirstOrDefault(c => c.id.value == (int)bic);
        public CategoryNameMapIterator ForwardIterator() => new CategoryNameMapIterator(list);
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class Categories : CategoryNameMap
    {
        internal Categories(List<Category> list) : base(list) { }
        public Category get_Item(BuiltInCategory bic) => this[bic];
        /// <summary>Top-level category or subcategory with this id.</summary>
        internal Category Find(int id) =>
            list.Concat(list.SelectMany(c => c.subCategories)).FirstOrDefault(c => c.id.value == id);
    }

    public class CategoryNameMapIterator
    {
        readonly List<Category> list;
        int pos = -1;
        internal CategoryNameMapIterator(List<Category> list) { this.list = list; }
        public bool MoveNext() => ++pos < list.Count;
        public object Current => list[pos];
    }

    public class CategorySet : IEnumerable
    {
        internal readonly List<Category> list = new List<Category>();
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    // ---- parameters ----

    public class Definition
    {
        internal string name;
        internal ForgeTypeId dataType = new ForgeTypeId(), groupType = new ForgeTypeId();
        public string Name => name;
        public ForgeTypeId GetDataType() => dataType;
        public ForgeTypeId GetGroupTypeId() => groupType;
    }

    public class InternalDefinition : Definition
    {
        internal BuiltInParameter builtIn = BuiltInParameter.INVALID;
        internal ElementId id;
        public BuiltInParameter BuiltInParameter => builtIn;
    }

    public class Parameter
    {
        internal Element owner;
        internal InternalDefinition definition;
        internal StorageType storage;
        internal string value;   // as written in the model file (invariant culture)
        internal Guid? guid;

        public Definition Definition => definition;
        public StorageType StorageType => storage;
        public bool IsShared => guid.HasValue;
        public Guid GUID => guid ?? Guid.Empty;
        public ElementId Id => definition.id;
        public bool HasValue => value != null;
        public string AsString() => storage == StorageType.String ? value : null;
        public bool Set(string text)
        {
            // Revit throws ModificationOutsideTransactionException here; this stub throws the
            // general ApplicationException instead.
            if (owner.doc.openTransaction == null)
                throw new Exceptions.ApplicationException("The document can only be modified inside a transaction.");
            if (storage != StorageType.String) return false;
            value = text;
            return true;
        }
        public int AsInteger() => storage == StorageType.Integer && value != null ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
        public double AsDouble() => storage == StorageType.Double && value != null ? double.Parse(value, CultureInfo.InvariantCulture) : 0;
        /// <summary>
        /// Internal in this stub, while Revit's AsElementId is public.
        /// </summary>
        internal ElementId AsElementId() => storage == StorageType.ElementId && value != null ? new ElementId(int.Parse(value, CultureInfo.InvariantCulture)) : ElementId.InvalidElementId;
        public ForgeTypeId GetTypeId() => definition.builtIn == BuiltInParameter.INVALID
            ? new ForgeTypeId() : new ForgeTypeId("autodesk.revit.parameter:" + definition.builtIn + "-1.0.0");

        /// <summary>The value as the host shows it: yes/no, the name of a referenced element, a number in the document's display form.</summary>
        public string AsValueString()
        {
            if (value == null) return null;
            switch (storage)
            {
                case StorageType.Integer:
                    if (definition.dataType == SpecTypeId.Boolean.YesNo) return AsInteger() != 0 ? "Yes" : "No";
                    return AsInteger().ToString(CultureInfo.CurrentCulture);
                case StorageType.Double:
                    // The accuracy and the symbol label of the format are applied, but the
                    // format's unit and suppressLeadingZeros are not, so a stored 915 prints as
                    // 915 plus the symbol. Revit instead converts the value from its internal
                    // units into the display unit first.
                    FormatOptions fo = owner.doc.GetUnits().GetFormatOptions(definition.dataType);
                    int digits = Math.Max(0, (int)Math.Round(-Math.Log10(fo.Accuracy)));
                    string s = (Math.Round(AsDouble() / fo.Accuracy) * fo.Accuracy).ToString("F" + digits, CultureInfo.CurrentCulture);
                    string sym = fo.GetSymbolTypeId().TypeId.Length > 0 ? " " + LabelUtils.GetLabelForSymbol(fo.GetSymbolTypeId()) : "";
                    return s + sym;
                case StorageType.ElementId:
                    return owner.doc.GetElement(AsElementId())?.Name ?? "";
                default:
                    return value;
            }
        }
    }

    public class ParameterSet : IEnumerable
    {
        readonly List<Parameter> list;
        internal ParameterSet(List<Parameter> list) { this.list = list; }
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class ParameterMap
    {
        readonly List<Parameter> list;
        internal ParameterMap(List<Parameter> list) { this.list = list; }
        public Parameter get_Item(string name) => list.FirstOrDefault(p => p.definition.name == name);
    }

    /// <summary>Binding of a project parameter to categories.</summary>
    public class ElementBinding
    {
        internal readonly CategorySet categories = new CategorySet();
        public CategorySet Categories => categories;
    }

    public class BindingMap
    {
        internal readonly List<KeyValuePair<Definition, ElementBinding>> list = new List<KeyValuePair<Definition, ElementBinding>>();
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(list);
    }

    public class DefinitionBindingMapIterator
    {
        readonly List<KeyValuePair<Definition, ElementBinding>> list;
        int pos = -1;
        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, ElementBinding>> list) { this.list = list; }
        public bool MoveNext() => ++pos < list.Count;
        public object Current => list[pos].Value;
        public Definition Key => list[pos].Key;
    }
}
