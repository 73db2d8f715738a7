// Stand-in for the CAD host's API: DWG export setups, export options and the export layer table
// (category/subcategory -> layer name and colour); a table handed out or taken in is a copy, as
// the host's is. Document.Export is in DwgWriter.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ExportDWGSettings : Element
    {
        internal ExportLayerTable layers = new ExportLayerTable();
        internal ExportUnit unit;
        internal ACADVersion version;

        public static IList<string> ListNames(Document doc) =>
            doc.elements.OfType<ExportDWGSettings>().Select(s => s.Name).ToList();

        public DWGExportOptions GetDWGExportOptions() =>
            new DWGExportOptions { layerTable = layers.Copy(), TargetUnit = unit, FileVersion = version };
    }

    public class DWGExportOptions
    {
        internal ExportLayerTable layerTable = new ExportLayerTable();
        public ACADVersion FileVersion { get; set; }
        public ExportUnit TargetUnit { get; set; }
        public bool ExportingAreas { get; set; }
        public bool MergedViews { get; set; }
        public bool SharedCoords { get; set; }
        public ExportLayerTable GetExportLayerTable() => layerTable.Copy();
        public void SetExportLayerTable(ExportLayerTable table) { layerTable = table.Copy(); }
    }

    public class ExportLayerTable : IEnumerable<KeyValuePair<ExportLayerKey, ExportLayerInfo>>
    {
        readonly List<KeyValuePair<ExportLayerKey, ExportLayerInfo>> entries = new List<KeyValuePair<ExportLayerKey, ExportLayerInfo>>();

        internal ExportLayerTable Copy()
        {
            var t = new ExportLayerTable();
            t.entries.AddRange(entries.Select(e => new KeyValuePair<ExportLayerKey, ExportLayerInfo>(e.Key, e.Value.Copy())));
            return t;
        }

        public void Add(ExportLayerKey key, ExportLayerInfo info)
        {
            if (ContainsKey(key))
                throw new Exceptions.ApplicationException("The layer table already has an entry for " + key.CategoryName + "/" + key.SubCategoryName + ".");
            entries.Add(new KeyValuePair<ExportLayerKey, ExportLayerInfo>(key, info));
        }

        public bool ContainsKey(ExportLayerKey key) => entries.Any(e => e.Key.Equals(key));
        public void Clear() => entries.Clear();
        public ExportLayerTableIterator GetLayerTableIterator() => new ExportLayerTableIterator(entries);
        public IEnumerator<KeyValuePair<ExportLayerKey, ExportLayerInfo>> GetEnumerator() => entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>The entry for a category (by name) and subcategory ("" for none).</summary>
        internal ExportLayerInfo Find(string category, string subCategory) =>
            entries.FirstOrDefault(e => e.Key.CategoryName == category && e.Key.SubCategoryName == subCategory).Value;
    }

    public class ExportLayerTableIterator
    {
        readonly List<KeyValuePair<ExportLayerKey, ExportLayerInfo>> entries;
        int pos = -1;
        internal ExportLayerTableIterator(List<KeyValuePair<ExportLayerKey, ExportLayerInfo>> entries) { this.entries = entries.ToList(); }
        public bool IsDone() => pos >= entries.Count;
        public bool MoveNext() => ++pos < entries.Count;
        public KeyValuePair<ExportLayerKey, ExportLayerInfo> Current => entries[pos];
    }

    public class ExportLayerKey
    {
        public string CategoryName { get; set; } = "";
        public string SubCategoryName { get; set; } = "";
        /// <summary>-1: the plain entry of a category (the host's default special type).</summary>
        public SpecialType SpecialType { get; set; } = (SpecialType)(-1);
        /// <summary>
        /// Always true in this stub; the host's property turns false once the object is disposed or
        /// no longer valid.
        /// </summary>
        public bool IsValidObject => true;
        public override bool Equals(object obj) => obj is ExportLayerKey k &&
            k.CategoryName == CategoryName && k.SubCategoryName == SubCategoryName && k.SpecialType == SpecialType;
        public override int GetHashCode() => (CategoryName + "\n" + SubCategoryName).GetHashCode() ^ (int)SpecialType;
    }

    public class ExportLayerInfo
    {
        List<LayerModifier> modifiers = new List<LayerModifier>(), cutModifiers = new List<LayerModifier>();
        public string LayerName { get; set; } = "";
        public string CutLayerName { get; set; } = "";
        public int ColorNumber { get; set; } = -1;
        public int CutColorNumber { get; set; } = -1;
        public LayerCategoryType CategoryType { get; set; }
        public bool IsValidObject => true;
        public IList<LayerModifier> GetLayerModifiers() => modifiers.ToList();
        public IList<LayerModifier> GetCutLayerModifiers() => cutModifiers.ToList();
        public void AddLayerModifier(LayerModifier modifier) => modifiers.Add(modifier);
        public void AddCutLayerModifier(LayerModifier modifier) => cutModifiers.Add(modifier);
        public void ClearLayerModifiers() => modifiers.Clear();
        public void ClearCutLayerModifiers() => cutModifiers.Clear();

        internal ExportLayerInfo Copy()
        {
            var c = (ExportLayerInfo)MemberwiseClone();
            c.modifiers = modifiers.ToList();
            c.cutModifiers = cutModifiers.ToList();
            return c;
        }
    }

    /// <summary>A part appended to a layer name (in the model file: &lt;modifier type="11" separator="-"/&gt;).</summary>
    public class LayerModifier
    {
        /// <summary>
        /// Internal in this stub; the host's constructor taking a modifier type and separator is
        /// public.
        /// </summary>
        internal LayerModifier(ModifierType type, string separator) { ModifierType = type; Separator = separator; }
        public ModifierType ModifierType { get; }
        /// <summary>
        /// The getter is internal in this stub, so callers outside it cannot read Separator; the
        /// host's property is public to read and write.
        /// </summary>
        public string Separator { internal get; set; }
    }
}
