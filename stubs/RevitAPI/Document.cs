// Stand-in for the CAD host's API: the document (read by ModelFile.cs), transactions, element
// collectors and filters, and the document's display units.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal static readonly List<Document> opened = new List<Document>();
        internal readonly List<Element> elements = new List<Element>();
        internal readonly Dictionary<ElementId, Element> byId = new Dictionary<ElementId, Element>();
        internal readonly BindingMap bindings = new BindingMap();
        internal readonly Units units = new Units();
        internal Categories categories;
        internal string title, folder;
        internal View activeView;
        internal Transaction openTransaction;
        internal ControlledApplication application;

        public string Title => title;
        /// <summary>
        /// Fixed to false in this stub; the host returns true for a family document.
        /// </summary>
        public bool IsFamilyDocument => false;
        public View ActiveView => activeView;
        public Settings Settings => new Settings(categories);
        public BindingMap ParameterBindings => bindings;
        public Element GetElement(ElementId id) => id != null && byId.TryGetValue(id, out Element e) ? e : null;
        public Units GetUnits() => units;
        internal IEnumerable<Family> Families => elements.OfType<Family>();
    }

    public class Settings
    {
        readonly Categories categories;
        internal Settings(Categories categories) { this.categories = categories; }
        public Categories Categories => categories;
    }

    public class Transaction : IDisposable
    {
        readonly Document doc;
        /// <summary>
        /// The stub ignores the name; the host keeps it as the transaction's name in the undo list.
        /// </summary>
        public Transaction(Document doc, string name) { this.doc = doc; }
        public TransactionStatus Start()
        {
            if (doc.openTransaction != null)
                throw new Exceptions.ApplicationException("A transaction is already open in this document.");
            doc.openTransaction = this;
            return TransactionStatus.Started;
        }
        public TransactionStatus Commit()
        {
            if (doc.openTransaction != this)
                throw new Exceptions.ApplicationException("The transaction has not been started.");
            doc.openTransaction = null;
            return TransactionStatus.Committed;
        }
        /// <summary>
        /// Disposing here only clears the open transaction and leaves every change in place; the
        /// host rolls back a started transaction that was never committed.
        /// </summary>
        public void Dispose() { if (doc.openTransaction == this) doc.openTransaction = null; }
    }

    // ---- collectors and filters ----

    public class FilteredElementCollector : IEnumerable<Element>
    {
        List<Element> current;
        public FilteredElementCollector(Document doc) { current = doc.elements.ToList(); }
        /// <summary>The elements shown in a view.</summary>
        public FilteredElementCollector(Document doc, ElementId viewId) { current = ((View)doc.GetElement(viewId)).shown.Select(doc.GetElement).Where(e => e != null).ToList(); }
        FilteredElementCollector Keep(Func<Element, bool> test) { current = current.Where(test).ToList(); return this; }
        /// <summary>
        /// The stub accepts any type; the host throws for an API-only class such as Room, whose
        /// elements must be collected as SpatialElement.
        /// </summary>
        public FilteredElementCollector OfClass(Type type) => Keep(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory bic) => Keep(new ElementCategoryFilter(bic).Passes);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Keep(filter.Passes);
        public FilteredElementCollector WhereElementIsElementType() => Keep(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Keep(e => !(e is ElementType));
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(current);
        public IEnumerator<Element> GetEnumerator() => current.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FilteredElementIterator
    {
        readonly List<Element> list;
        int pos = -1;
        internal FilteredElementIterator(List<Element> list) { this.list = list; }
        public bool MoveNext() => ++pos < list.Count;
        public Element Current => list[pos];
    }

    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element e);
    }

    public class ElementClassFilter : ElementFilter
    {
        readonly Type type;
        readonly bool inverted;
        public ElementClassFilter(Type type) : this(type, false) { }
        public ElementClassFilter(Type type, bool inverted) { this.type = type; this.inverted = inverted; }
        internal override bool Passes(Element e) => type.IsInstanceOfType(e) != inverted;
    }

    public class ElementCategoryFilter : ElementFilter
    {
        readonly ElementId categoryId;
        public ElementCategoryFilter(BuiltInCategory bic) : this(new ElementId((int)bic)) { }
        public ElementCategoryFilter(ElementId categoryId) { this.categoryId = categoryId; }
        internal override bool Passes(Element e) => e.Category != null && e.Category.Id == categoryId;
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        readonly List<int> ids;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { ids = categories.Select(c => (int)c).ToList(); }
        internal override bool Passes(Element e) => e.Category != null && ids.Contains(e.Category.Id.value);
    }

    public class LogicalOrFilter : ElementFilter
    {
        readonly List<ElementFilter> filters;
        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
        internal override bool Passes(Element e) => filters.Any(f => f.Passes(e));
    }

    public static class ParameterFilterUtilities
    {
        /// <summary>Model categories of the open documents.</summary>
        public static ICollection<ElementId> GetAllFilterableCategories() =>
            Document.opened.SelectMany(d => d.categories.list).Where(c => c.CategoryType == CategoryType.Model)
                .Select(c => c.Id).Distinct().ToList();
    }

    // ---- units ----

    public class Units
    {
        internal readonly Dictionary<string, FormatOptions> formats = new Dictionary<string, FormatOptions>();

        /// <summary>The document's format for a spec; a spec the model file does not set shows its first unit.</summary>
        public FormatOptions GetFormatOptions(ForgeTypeId spec)
        {
            if (formats.TryGetValue(spec.Unversioned, out FormatOptions fo)) return fo;
            IList<ForgeTypeId> valid = UnitUtils.IsMeasurableSpec(spec) ? UnitUtils.GetValidUnits(spec) : new List<ForgeTypeId> { new ForgeTypeId() };
            return new FormatOptions { unit = valid[0] };
        }
    }

    public class FormatOptions
    {
        internal ForgeTypeId unit = new ForgeTypeId(), symbol = new ForgeTypeId();
        internal double accuracy = 0.01;
        internal bool suppressLeadingZeros;
        public double Accuracy => accuracy;
        public bool SuppressLeadingZeros => suppressLeadingZeros;
        public ForgeTypeId GetUnitTypeId() => unit;
        public ForgeTypeId GetSymbolTypeId() => symbol;
    }

    public static class UnitUtils
    {
        // The units the host offers for each measurable spec.
        static readonly Dictionary<string, string[]> validUnits = new Dictionary<string, string[]>
        {
            ["autodesk.spec.aec:length"] = new[] { "millimeters", "centimeters", "meters", "feet", "inches" },
            ["autodesk.spec.aec:area"] = new[] { "squareMeters", "squareCentimeters", "squareMillimeters", "squareFeet" },
            ["autodesk.spec.aec:volume"] = new[] { "cubicMeters", "cubicFeet" },
            ["autodesk.spec.aec:angle"] = new[] { "degrees", "radians" },
        };

        /// <summary>
        /// The stub counts only these four specs as measurable; the host also treats specs such as
        /// force or temperature as measurable.
        /// </summary>
        public static bool IsMeasurableSpec(ForgeTypeId spec) => validUnits.ContainsKey(spec.Unversioned);

        // The model file's lengths (the stand-in's internal unit) are millimetres.
        static readonly Dictionary<string, double> mmPerUnit = new Dictionary<string, double>
        {
            ["autodesk.unit.unit:millimeters"] = 1, ["autodesk.unit.unit:centimeters"] = 10, ["autodesk.unit.unit:meters"] = 1000,
            ["autodesk.unit.unit:feet"] = 304.8, ["autodesk.unit.unit:inches"] = 25.4,
        };

        /// <summary>
        /// The stub reads the value as millimetres and converts only length units, so 1000 in
        /// meters gives 1. The host's internal length unit is decimal feet, where the same call
        /// gives 304.8. The host also converts area, angle and other units that this stub rejects.
        /// </summary>
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unit)
        {
            if (!mmPerUnit.TryGetValue(unit.Unversioned, out double mm))
                throw new ArgumentException("Not a length unit: " + unit.TypeId);
            return value / mm;
        }

        public static IList<ForgeTypeId> GetValidUnits(ForgeTypeId spec)
        {
            if (!validUnits.TryGetValue(spec.Unversioned, out string[] names))
                throw new ArgumentException("The spec is not measurable: " + spec.TypeId);
            return names.Select(n => new ForgeTypeId("autodesk.unit.unit:" + n + "-1.0.1")).ToList();
        }
    }

    public static class LabelUtils
    {
        static string NameOf(ForgeTypeId id, string prefix)
        {
            string u = id.Unversioned;
            if (!u.StartsWith(prefix) || u.Length == prefix.Length) throw new ArgumentException("Not a valid id: " + id.TypeId);
            return u.Substring(prefix.Length);
        }

        /// <summary>"autodesk.unit.unit:squareMeters-1.0.1" gives "Square Meters".</summary>
        public static string GetLabelForUnit(ForgeTypeId unit)
        {
            string n = NameOf(unit, "autodesk.unit.unit:");
            var sb = new System.Text.StringBuilder();
            foreach (char c in n)
            {
                if (char.IsUpper(c)) sb.Append(' ');
                sb.Append(sb.Length == 0 ? char.ToUpper(c) : c);
            }
            return sb.ToString();
        }

        /// <summary>"autodesk.unit.symbol:mm-1.0.1" gives "mm".</summary>
        public static string GetLabelForSymbol(ForgeTypeId symbol) => NameOf(symbol, "autodesk.unit.symbol:");
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Centimeters => new ForgeTypeId("autodesk.unit.unit:centimeters-1.0.1");
        public static ForgeTypeId Meters => new ForgeTypeId("autodesk.unit.unit:meters-1.0.1");
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Length => new ForgeTypeId("autodesk.spec.aec:length-2.0.0");
        public static ForgeTypeId Area => new ForgeTypeId("autodesk.spec.aec:area-2.0.0");
        public static class Boolean
        {
            public static ForgeTypeId YesNo => new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
        }
    }
}
