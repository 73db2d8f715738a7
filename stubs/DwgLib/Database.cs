// Stand-in for the DWG library's database (Autodesk.AutoCAD.DatabaseServices): an in-memory
// drawing database with ids, handles, transactions, xdata and the host services. ReadDwgFile and
// SaveAs keep the drawing in this stand-in's own text form (see DwgText.cs), not in real DWG.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }
    public enum FileOpenMode { OpenForReadAndReadShare = 1, OpenForReadAndWriteNoShare = 2, OpenForReadAndAllShare = 3, OpenTryForReadShare = 4 }
    public enum DwgVersion { AC1021 = 27, AC1024 = 29, AC1027 = 31, AC1032 = 33, Current = AC1032 }
    public enum DuplicateRecordCloning { NotApplicable = 0, Ignore = 1, Replace = 2 }
    public enum BooleanOperationType { BoolUnite = 0, BoolIntersect = 1, BoolSubtract = 2 }
    public enum DxfCode
    {
        ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001, ExtendedDataControlString = 1002,
        ExtendedDataHandle = 1005, ExtendedDataXCoordinate = 1010, ExtendedDataReal = 1040,
        ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071
    }
    public enum FindFileHint { Default, FontFile, CompiledShapeFile, TrueTypeFontFile, EmbeddedImageFile, XRefDrawing, PatternFile, ArxApplication, FontMapFile, UnderlayFile }
    public enum PasswordOptions { None = 0, DoNotPromptForPassword = 1 }
    public enum ApplicationLoadReasons { OnProxyDetection = 1, OnAutoCADStartup = 2, OnCommandInvocation = 4, OnLoadRequest = 8 }
    public enum ModelerFlavor { Full = 0, Lite = 1 }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
    }

    /// <summary>Id of a database-resident object; compares by object identity.</summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        internal readonly DBObject obj;
        internal ObjectId(DBObject o) { obj = o; }
        public static ObjectId Null => default;
        public bool IsNull => obj == null;
        public bool IsErased => obj != null && obj.IsErased;
        public Handle Handle => obj == null ? default : obj.Handle;
        public Database Database => obj?.Database;
        /// <summary>
        /// Both the mode and the transaction are ignored, so the object opens directly and can be
        /// changed even when asked for ForRead. AutoCAD instead needs an active top transaction
        /// here, and throws eNotOpenForWrite when an object opened for read is modified.
        /// </summary>
        public DBObject GetObject(OpenMode mode) => Transaction.Open(this, false);
        public bool Equals(ObjectId other) => ReferenceEquals(obj, other.obj);
        public override bool Equals(object o) => o is ObjectId id && Equals(id);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => "(" + Handle + ")";
    }

    public class ObjectIdCollection : IEnumerable<ObjectId>
    {
        readonly List<ObjectId> ids = new List<ObjectId>();
        public int Count => ids.Count;
        public ObjectId this[int i] => ids[i];
        public int Add(ObjectId id) { ids.Add(id); return ids.Count - 1; }
        public IEnumerator<ObjectId> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DBObjectCollection : IEnumerable<DBObject>
    {
        readonly List<DBObject> items = new List<DBObject>();
        public int Count => items.Count;
        public DBObject this[int i] => items[i];
        public int Add(DBObject o) { items.Add(o); return items.Count - 1; }
        public IEnumerator<DBObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class IdPair
    {
        public IdPair(ObjectId key, ObjectId value, bool isCloned) { Key = key; Value = value; IsCloned = isCloned; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
        public bool IsCloned { get; }
    }

    public class IdMapping
    {
        readonly Dictionary<ObjectId, IdPair> map = new Dictionary<ObjectId, IdPair>();
        public bool Contains(ObjectId key) => map.ContainsKey(key);
        public IdPair this[ObjectId key] => map[key];
        public void Add(IdPair pair) => map[pair.Key] = pair;
    }

    /// <summary>One xdata / result item: a DXF group code and its value.</summary>
    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public short TypeCode { get; }
        public object Value { get; }
        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        readonly List<TypedValue> items = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { items.AddRange(values); }
        public void Add(TypedValue value) => items.Add(value);
        public TypedValue[] AsArray() => items.ToArray();
        public IEnumerator<TypedValue> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public class Transaction : IDisposable
    {
        readonly Database db;
        internal Transaction(Database d) { db = d; }

        internal static DBObject Open(ObjectId id, bool openErased)
        {
            if (id.IsNull) throw new Exception("eNullObjectId");
            if (id.IsErased && !openErased) throw new Exception("eWasErased");
            return id.obj;
        }

        /// <summary>Objects are live in memory, so any id (of any database) opens directly.</summary>
        public DBObject GetObject(ObjectId id, OpenMode mode) => Open(id, false);
        /// <summary>
        /// As in the other overload, mode is ignored and the object can always be modified. Only
        /// openErased decides whether an erased object opens.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => Open(id, openErased);

        /// <summary>An object that no owner took in yet becomes a free object of the database.</summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add && obj.Database == null) db.AddObject(obj, null);
        }

        /// <summary>Changes are made at once on the live objects, so transactions nest freely,
        /// Commit only ends the transaction and Abort does not undo them.</summary>
        public void Commit() { }
        public void Abort() { }
        public void Dispose() { }
    }

    public class TransactionManager
    {
        readonly Database db;
        internal TransactionManager(Database d) { db = d; }
        public Transaction StartTransaction() => new Transaction(db);
    }

    /// <summary>Services of the host program; the add-in derives its own (MyHost).</summary>
    public abstract class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
        public static HostApplicationServices Current { get; internal set; }
        internal static int Lcid;

        public abstract string FindFile(string fileName, Database database, FindFileHint hint);
        public virtual string GetPassword(string dwgName, PasswordOptions options) => null;
        public virtual string GetRemoteFile(Uri url, bool ignoreCache) => throw new Exception("eNotImplemented");
        public virtual Uri GetUrl(string localFile) => null;
        public virtual bool IsUrl(string filePath) => Uri.TryCreate(filePath, UriKind.Absolute, out var u) && !u.IsFile;
        public virtual void LoadApplication(string appName, ApplicationLoadReasons why, bool printIt, bool asCmd) { }
        public virtual void PutRemoteFile(Uri url, string localFile) => throw new Exception("eNotImplemented");
        public virtual string AlternateFontName => "simplex.shx";
        public virtual string CompanyName => "";
        public virtual string FontMapFileName => "";
        public virtual string LocalRootFolder => AppDomain.CurrentDomain.BaseDirectory;
        public virtual string RoamableRootFolder => AppDomain.CurrentDomain.BaseDirectory;
        public virtual ModelerFlavor ModelerFlavor => ModelerFlavor.Full;
        public virtual string Product => "";
        public virtual string Program => "";
        public virtual string MachineRegistryProductRootKey => "";
        public virtual string UserRegistryProductRootKey => "";
    }

    /// <summary>Layouts of the working database.</summary>
    public class LayoutManager
    {
        public static LayoutManager Current => new LayoutManager();
        static Database Db => HostApplicationServices.WorkingDatabase;

        public string CurrentLayout
        {
            get => Db.CurrentLayoutName;
            set
            {
                if (!Db.Layouts.Contains(value)) throw new ArgumentException("No layout " + value);
                Db.CurrentLayoutName = value;
                Db.TileMode = value == "Model";
            }
        }

        public void RenameLayout(string oldName, string newName)
        {
            DBDictionary d = Db.Layouts;
            if (!d.Contains(oldName)) throw new Exception("eKeyNotFound");
            if (d.Contains(newName)) throw new Exception("eDuplicateKey");
            var lay = (Layout)d.GetAt(oldName).obj;
            d.Remove(oldName);
            lay.LayoutName = newName;
            d.SetAt(newName, lay);
            if (Db.CurrentLayoutName == oldName) Db.CurrentLayoutName = newName;
        }
    }

    /// <summary>
    /// The drawing database. Every object gets a handle when it joins; tables and dictionaries
    /// own their records, block records own their entities, block references their attributes.
    /// A new database has layer "0", text style "Standard", the model and paper space blocks, the
    /// layouts "Model" and "Layout1" (with one paper viewport), the view "*Active" and the
    /// application name "ACAD".
    /// </summary>
    public class Database : IDisposable
    {
        [NonSerialized] internal Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        [NonSerialized] internal long nextHandle = 1;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            // BuildDefault runs whatever the two arguments are. A database made with
            // buildDefaultDrawing false still gets the default tables and layouts in this stub. In
            // AutoCAD, false gives an empty database meant to be filled by ReadDwgFile.
            BuildDefault();
        }

        [field: NonSerialized] public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId TextStyleTableId { get; private set; }
        public ObjectId ViewportTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        public ObjectId LayoutDictionaryId { get; private set; }
        public ObjectId PlotSettingsDictionaryId { get; private set; }
        public ObjectId Textstyle { get; set; }
        public ObjectId Clayer { get; set; }
        public Point3d Insbase { get; set; }
        public bool TileMode { get; set; } = true;
        public Point3d Extmin { get; private set; }
        public Point3d Extmax { get; private set; }
        internal string CurrentLayoutName { get; set; } = "Model";
        /// <summary>Version the drawing was last read or saved with.</summary>
        public DwgVersion OriginalFileVersion { get; internal set; } = DwgVersion.Current;

        internal DBDictionary Layouts => (DBDictionary)LayoutDictionaryId.obj;
        internal SymbolTable Table(ObjectId id) => (SymbolTable)id.obj;

        void BuildDefault()
        {
            T Root<T>(T o) where T : DBObject { AddObject(o, null); return o; }
            var bt = Root(new BlockTable()); BlockTableId = bt.ObjectId;
            var lt = Root(new LayerTable()); LayerTableId = lt.ObjectId;
            var tst = Root(new TextStyleTable()); TextStyleTableId = tst.ObjectId;
            var vt = Root(new ViewportTable()); ViewportTableId = vt.ObjectId;
            var rt = Root(new RegAppTable()); RegAppTableId = rt.ObjectId;
            LayoutDictionaryId = Root(new DBDictionary()).ObjectId;
            PlotSettingsDictionaryId = Root(new DBDictionary()).ObjectId;
            Clayer = lt.Add(new LayerTableRecord { Name = "0" });
            Textstyle = tst.Add(new TextStyleTableRecord { Name = "Standard" });
            vt.Add(new ViewportTableRecord { Name = "*Active" });
            rt.Add(new RegAppTableRecord { Name = "ACAD" });
            var ms = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            var ps = new BlockTableRecord { Name = BlockTableRecord.PaperSpace };
            bt.Add(ms); bt.Add(ps);
            new Layout { LayoutName = "Model", ModelType = true }.AddToLayoutDictionary(this, ms.ObjectId);
            new Layout { LayoutName = "Layout1" }.AddToLayoutDictionary(this, ps.ObjectId);
            ps.AppendEntity(new Viewport { CenterPoint = new Point3d(148.5, 105, 0), Width = 297, Height = 210, ViewCenter = new Point2d(148.5, 105), ViewHeight = 210 });
        }

        internal void AddObject(DBObject o, DBObject owner)
        {
            if (o.db != null) throw new Exception("eAlreadyInDb");
            o.db = this; o.handle = nextHandle++; o.owner = owner; objects[o.handle] = o;
            if (owner != null && !owner.Children.Contains(o)) owner.Attach(o);
            if (o is Entity e && e.LayerId.IsNull) e.LayerId = Clayer;
            if (o is DBText t && t.TextStyleId.IsNull) t.TextStyleId = Textstyle;
            foreach (var c in o.Children.ToList()) if (c.db == null) AddObject(c, o);
        }

        /// <summary>Id of the first viewport of the current (else the first) paper space layout.</summary>
        public ObjectId PaperSpaceVportId
        {
            get
            {
                var lays = Layouts.Entries.Select(e => (Layout)e.Value.obj).Where(l => !l.ModelType).ToList();
                var lay = lays.FirstOrDefault(l => l.LayoutName == CurrentLayoutName) ?? lays.FirstOrDefault();
                var btr = lay?.BlockTableRecordId.obj as BlockTableRecord;
                return btr?.Live.OfType<Viewport>().FirstOrDefault()?.ObjectId ?? ObjectId.Null;
            }
        }

        /// <summary>Recomputes Extmin/Extmax from model space; empty gives min above max.</summary>
        public void UpdateExt(bool bestFit)
        {
            var ms = (BlockTableRecord)Table(BlockTableId)[BlockTableRecord.ModelSpace].obj;
            Extents3d? ext = null;
            foreach (var e in ms.Live)
            {
                Extents3d x;
                try { x = e.GeometricExtents; } catch (Exception) { continue; }
                if (ext == null) ext = x; else { var t = ext.Value; t.AddExtents(x); ext = t; }
            }
            Extmin = ext?.MinPoint ?? new Point3d(1e20, 1e20, 1e20);
            Extmax = ext?.MaxPoint ?? new Point3d(-1e20, -1e20, -1e20);
        }

        /// <summary>
        /// Copies entities of this database into the block record ownerId (of any database).
        /// Layers, text styles and blocks they use are matched by name in the target, or copied
        /// there when missing (an existing record of the same name is kept).
        /// </summary>
        public void WblockCloneObjects(ObjectIdCollection ids, ObjectId ownerId, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            // The cloning and deferTranslation arguments are ignored here. A record whose name
            // already exists in the target is kept even with DuplicateRecordCloning.Replace, which
            // in AutoCAD replaces it. Ids that are not live entities are skipped and get no pair
            // in the mapping. AutoCAD can also clone non-entity objects such as table records.
            var owner = (BlockTableRecord)ownerId.obj;
            foreach (ObjectId id in ids)
                if (id.obj is Entity e && !e.IsErased)
                    mapping.Add(new IdPair(id, CloneInto(e, owner, mapping), true));
        }

        static ObjectId CloneInto(Entity e, BlockTableRecord owner, IdMapping map)
        {
            var c = (Entity)e.Clone();
            MapIds(c, owner.Database, map);
            if (c is BlockReference br) foreach (var a in br.attributes) MapIds(a, owner.Database, map);
            return owner.AppendEntity(c);
        }

        static void MapIds(DBObject o, Database target, IdMapping map)
        {
            foreach (var f in DwgText.Fields(o.GetType()).Where(f => f.FieldType == typeof(ObjectId)))
                f.SetValue(o, MapRecord((ObjectId)f.GetValue(o), target, map));
        }

        static ObjectId MapRecord(ObjectId id, Database target, IdMapping map)
        {
            if (id.IsNull || id.Database == target) return id;
            if (map.Contains(id)) return map[id].Value;
            if (!(id.obj is SymbolTableRecord rec) || !(rec.owner is SymbolTable table)) return ObjectId.Null;
            var tt = target.objects.Values.OfType<SymbolTable>().First(t => t.GetType() == table.GetType());
            if (tt.Has(rec.Name)) { map.Add(new IdPair(id, tt[rec.Name], false)); return tt[rec.Name]; }
            var copy = (SymbolTableRecord)rec.Clone();
            var nid = tt.Add(copy);
            map.Add(new IdPair(id, nid, true));
            if (rec is BlockTableRecord src)
                foreach (var e in src.Live) CloneInto(e, (BlockTableRecord)copy, map);
            return nid;
        }

        /// <summary>Replaces the contents with a drawing in the stand-in's text form.</summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) => DwgText.Read(this, fileName);
        public void ReadDwgFile(string fileName, FileShare shareMode, bool allowCPConversion, string password) => DwgText.Read(this, fileName);
        public void SaveAs(string fileName, DwgVersion version) => DwgText.Write(this, fileName, version);

        /// <summary>Nothing to free; may be called more than once.</summary>
        public void Dispose() { }
    }
}
