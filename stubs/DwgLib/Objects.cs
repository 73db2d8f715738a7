// Stand-in for the DWG library's database objects (Autodesk.AutoCAD.DatabaseServices): the object
// base class with xdata, symbol tables and their records, dictionaries, layouts and plot settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Base of all database objects. Plain fields and auto-properties hold the object's state and
    /// are what the text file stores (fields marked NonSerialized excepted). An object belongs to
    /// no database until an owner takes it in (AppendEntity, table Add, dictionary SetAt ...).
    /// </summary>
    public abstract class DBObject : IDisposable
    {
        [NonSerialized] internal Database db;
        [NonSerialized] internal long handle;
        [NonSerialized] internal DBObject owner;
        [NonSerialized] internal bool erased;
        internal List<TypedValue> xdata = new List<TypedValue>();

        public Database Database => db;
        public ObjectId ObjectId => db == null ? ObjectId.Null : new ObjectId(this);
        public ObjectId Id => ObjectId;
        public Handle Handle => new Handle(handle);
        public bool IsErased => erased;
        public virtual bool IsNull => false;
        /// <summary>
        /// Does nothing, because this stub has no read or write open modes. In AutoCAD it upgrades
        /// an object opened for read to write, and throws eWasOpenForWrite if the object is already
        /// open for write.
        /// </summary>
        public void UpgradeOpen() { }
        /// <summary>
        /// Only sets the flag: the object stays in its owner's list and is skipped wherever
        /// IsErased is checked. In AutoCAD the object must be open for write, or Erase throws
        /// eNotOpenForWrite.
        /// </summary>
        public void Erase() => erased = true;
        public void Dispose() { }

        internal virtual IEnumerable<DBObject> Children => Enumerable.Empty<DBObject>();
        internal virtual void Attach(DBObject child) => throw new Exception("eNotThatKindOfClass");
        internal virtual string DxfName => GetType().Name.ToUpperInvariant();
        public RXClass GetRXClass() => new RXClass("AcDb" + GetType().Name, DxfName);

        /// <summary>A copy that belongs to no database (owned sub-objects copied as well).</summary>
        public object Clone()
        {
            var c = (DBObject)Activator.CreateInstance(GetType(), true);
            DwgText.CopyFields(this, c, true);
            return c;
        }

        /// <summary>Takes over the other object's properties except its references to other objects.</summary>
        public void CopyFrom(DBObject other) => DwgText.CopyFields(other, this, false);

        /// <summary>All xdata: for each application a 1001 item with its name, then its items.</summary>
        public ResultBuffer XData
        {
            get => xdata.Count == 0 ? null : new ResultBuffer(xdata.ToArray());
            set
            {
                string app = null;
                // Any application name is accepted here. AutoCAD throws eRegappIdNotFound when the
                // name in a 1001 item is not registered in the RegAppTable.
                foreach (var tv in value ?? new ResultBuffer())
                {
                    if (tv.TypeCode == (short)DxfCode.ExtendedDataRegAppName)
                    {
                        app = (string)tv.Value;
                        var old = AppRange(app);
                        xdata.RemoveRange(old.Item1, old.Item2);
                        xdata.Add(tv);
                    }
                    else if (app != null) xdata.Add(tv);
                }
                // an application given without items loses its xdata
                for (int i = xdata.Count - 1; i >= 0; i--)
                    if (xdata[i].TypeCode == 1001 && (i == xdata.Count - 1 || xdata[i + 1].TypeCode == 1001)) xdata.RemoveAt(i);
            }
        }

        Tuple<int, int> AppRange(string app)
        {
            int start = xdata.FindIndex(t => t.TypeCode == 1001 && string.Equals((string)t.Value, app, StringComparison.OrdinalIgnoreCase));
            if (start < 0) return Tuple.Create(0, 0);
            int end = xdata.FindIndex(start + 1, t => t.TypeCode == 1001);
            return Tuple.Create(start, (end < 0 ? xdata.Count : end) - start);
        }

        public ResultBuffer GetXDataForApplication(string appName)
        {
            var r = AppRange(appName);
            return r.Item2 == 0 ? null : new ResultBuffer(xdata.GetRange(r.Item1, r.Item2).ToArray());
        }
    }

    /// <summary>Enumerates the ids of live (not erased) objects.</summary>
    public class SymbolTableEnumerator : IEnumerator<ObjectId>
    {
        readonly List<ObjectId> ids; int pos = -1;
        internal SymbolTableEnumerator(IEnumerable<DBObject> objs) { ids = objs.Where(o => !o.IsErased).Select(o => o.ObjectId).ToList(); }
        public ObjectId Current => ids[pos];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++pos < ids.Count;
        public void Reset() => pos = -1;
        public void Dispose() { }
    }

    public sealed class BlockTableRecordEnumerator : SymbolTableEnumerator
    {
        internal BlockTableRecordEnumerator(IEnumerable<DBObject> objs) : base(objs) { }
    }

    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        [NonSerialized] internal List<SymbolTableRecord> records = new List<SymbolTableRecord>();
        internal override IEnumerable<DBObject> Children => records;
        internal override void Attach(DBObject child) => records.Add((SymbolTableRecord)child);
        SymbolTableRecord Find(string name) => records.FirstOrDefault(r => !r.IsErased && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        public bool Has(string name) => Find(name) != null;
        public bool Has(ObjectId id) => id.obj is SymbolTableRecord r && r.owner == this && !r.IsErased;
        public ObjectId this[string name] => (Find(name) ?? throw new Exception("eKeyNotFound")).ObjectId;

        /// <summary>
        /// No open-for-write check is made here. AutoCAD throws eNotOpenForWrite when a record is
        /// added to a table opened for read.
        /// </summary>
        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name)) throw new Exception("eDuplicateRecordName");
            db.AddObject(record, this);
            return record.ObjectId;
        }

        public SymbolTableEnumerator GetEnumerator() => new SymbolTableEnumerator(records);
        IEnumerator<ObjectId> IEnumerable<ObjectId>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class BlockTable : SymbolTable { }
    public sealed class LayerTable : SymbolTable { }
    public sealed class TextStyleTable : SymbolTable { }
    public sealed class ViewportTable : SymbolTable { }
    public sealed class RegAppTable : SymbolTable { }

    public abstract class SymbolTableRecord : DBObject
    {
        string name = "";
        /// <summary>Rejects empty names and the characters &lt;&gt;/\":;?|,=` (and * except in front).</summary>
        public string Name
        {
            get => name;
            set
            {
                if (string.IsNullOrEmpty(value) || value.IndexOfAny("<>/\\\":;?|,=`".ToCharArray()) >= 0 || value.IndexOf('*', 1) >= 0)
                    throw new Exception("eInvalidInput: invalid symbol name '" + value + "'");
                name = value;
            }
        }
    }

    /// <summary>A block definition: model or paper space, a named block or an external reference.</summary>
    public sealed class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        [NonSerialized] internal List<Entity> entities = new List<Entity>();
        internal override IEnumerable<DBObject> Children => entities;
        internal override void Attach(DBObject child) => entities.Add((Entity)child);
        internal IEnumerable<Entity> Live => entities.Where(e => !e.IsErased);

        public Point3d Origin { get; set; }
        /// <summary>Path of the referenced drawing; not empty for an external reference.</summary>
        public string PathName { get; set; } = "";
        public bool IsFromExternalReference => PathName.Length > 0;
        public bool IsFromOverlayReference { get; set; }
        public bool IsLayout => Name.StartsWith(ModelSpace, StringComparison.OrdinalIgnoreCase) || Name.StartsWith(PaperSpace, StringComparison.OrdinalIgnoreCase);

        public ObjectId AppendEntity(Entity entity)
        {
            if (db != null) db.AddObject(entity, this);
            else { entities.Add(entity); entity.owner = this; }
            return entity.ObjectId;
        }

        public BlockTableRecordEnumerator GetEnumerator() => new BlockTableRecordEnumerator(entities);
        IEnumerator<ObjectId> IEnumerable<ObjectId>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class LayerTableRecord : SymbolTableRecord
    {
        internal short colorIndex = 7;
        public Color Color { get => Color.FromIndex(colorIndex); set => colorIndex = value.ColorIndex; }
        public string Description { get; set; } = "";
    }

    public sealed class TextStyleTableRecord : SymbolTableRecord { }

    public sealed class RegAppTableRecord : SymbolTableRecord { }

    public sealed class ViewportTableRecord : SymbolTableRecord
    {
        public double Width { get; set; } = 420;
        public double Height { get; set; } = 297;
        public Point2d CenterPoint { get; set; }
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;
        public Point3d Target { get; set; }
        public double ViewTwist { get; set; }
        public bool IconEnabled { get; set; } = true;
    }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>Named objects (layouts, plot settings); keys compare without case.</summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        internal List<string> keys = new List<string>();
        internal List<ObjectId> values = new List<ObjectId>();
        internal IEnumerable<DBDictionaryEntry> Entries =>
            keys.Select((k, i) => new DBDictionaryEntry(k, values[i])).Where(e => !e.Value.IsNull && !e.Value.IsErased).ToList();
        internal override IEnumerable<DBObject> Children => values.Where(v => v.obj?.owner == this).Select(v => v.obj);
        internal override void Attach(DBObject child) { }
        int Index(string key) => keys.FindIndex(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase));

        public int Count => Entries.Count();
        public bool Contains(string key) => Entries.Any(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        public ObjectId GetAt(string key) => Contains(key) ? values[Index(key)] : throw new Exception("eKeyNotFound");

        public ObjectId SetAt(string key, DBObject value)
        {
            Remove(key);
            if (value.db == null) db.AddObject(value, this);
            keys.Add(key); values.Add(value.ObjectId);
            return value.ObjectId;
        }

        public void Remove(string key)
        {
            int i = Index(key);
            if (i >= 0) { keys.RemoveAt(i); values.RemoveAt(i); }
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() => Entries.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PlotSettings : DBObject
    {
        PlotSettings() { }
        public PlotSettings(bool modelType) { ModelType = modelType; }
        public bool ModelType { get; internal set; }
        public string PlotSettingsName { get; set; } = "";

        public void AddToPlotSettingsDictionary(Database db) => ((DBDictionary)db.PlotSettingsDictionaryId.obj).SetAt(PlotSettingsName, this);
    }

    public sealed class Layout : PlotSettings
    {
        public Layout() : base(false) { }
        public string LayoutName { get; set; } = "";
        public ObjectId BlockTableRecordId { get; internal set; }

        public void AddToLayoutDictionary(Database db, ObjectId blockTableRecordId)
        {
            BlockTableRecordId = blockTableRecordId;
            db.Layouts.SetAt(LayoutName, this);
        }
    }
}
