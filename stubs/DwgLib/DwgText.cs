// Stand-in for the DWG file format of the DWG library: ReadDwgFile and SaveAs keep a database in
// this stand-in's own plain text form. Line 1: "DWGLIB-TEXT 1", a tab, the DwgVersion name, then the
// database's header fields. Each further line is one object:
// handle (hex) TAB type TAB owner handle (0 = none) TAB name=value TAB ... (owners come before what they own).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.AutoCAD.Geometry;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Turns a Database into text lines and back by reflection. Every instance field of each class
    /// and its bases is written as name=value, except fields marked NonSerialized. Strings are
    /// escaped so that tabs, newlines and semicolons (the list separator) cannot split a line or a
    /// list. Write starts from the unerased objects that have no owner, in handle order, and
    /// recurses through Children, so an owner always comes before what it owns. Read works in
    /// passes: it creates every object from its type name, then links owners and handles, and only
    /// then sets fields, so an ObjectId field can point at an object on a later line; a handle that
    /// is not found becomes ObjectId.Null. The objects read then replace the database's own, and
    /// the next handle goes one past the largest handle read.
    /// </summary>
    internal static class DwgText
    {
        const string Magic = "DWGLIB-TEXT 1";
        static readonly CultureInfo CI = CultureInfo.InvariantCulture;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>State fields of a type and its bases (auto-property backing fields included).</summary>
        internal static FieldInfo[] Fields(Type t)
        {
            lock (cache)
            {
                if (cache.TryGetValue(t, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                    list.AddRange(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => !x.IsNotSerialized));
                return cache[t] = list.ToArray();
            }
        }

        static string Name(FieldInfo f) => f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;

        /// <summary>Copies state (lists as new lists); with withIds false, references to objects are left out.</summary>
        internal static void CopyFields(object from, object to, bool withIds)
        {
            foreach (var f in Fields(from.GetType()))
            {
                if (!withIds && f.FieldType == typeof(ObjectId)) continue;
                if (!f.DeclaringType.IsInstanceOfType(to)) continue;
                object v = f.GetValue(from);
                if (v is IList l) { var n = (IList)Activator.CreateInstance(v.GetType()); foreach (var x in l) n.Add(x); v = n; }
                f.SetValue(to, v);
            }
            if (withIds && from is BlockReference br && to is BlockReference c)
                foreach (var a in br.attributes.Where(a => !a.IsErased)) c.AttributeCollection.AppendAttribute((AttributeReference)a.Clone());
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r").Replace(";", "\\s");

        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c == 's' ? ';' : c);
            }
            return sb.ToString();
        }

        static string D(double d) => d.ToString("R", CI);

        static string Fmt(object v, Database db)
        {
            switch (v)
            {
                case null: return "";
                case string s: return Esc(s);
                case double d: return D(d);
                case Point2d p: return D(p.X) + "," + D(p.Y);
                case Point3d p: return D(p.X) + "," + D(p.Y) + "," + D(p.Z);
                case Vector3d p: return D(p.X) + "," + D(p.Y) + "," + D(p.Z);
                case Scale3d p: return D(p.X) + "," + D(p.Y) + "," + D(p.Z);
                case ObjectId id: return id.IsNull || id.Database != db || id.IsErased ? "0" : id.Handle.ToString();
                case TypedValue tv:
                    string kind = tv.Value is short ? "s" : tv.Value is int ? "i" : tv.Value is double ? "d" : tv.Value is long ? "l" : tv.Value is Point3d ? "p" : "t";
                    return tv.TypeCode + ":" + kind + ":" + Fmt(tv.Value is IFormattable && kind == "t" ? ((IFormattable)tv.Value).ToString(null, CI) : tv.Value, db);
                case IList l: return string.Join(";", l.Cast<object>().Select(x => Fmt(x, db)));
                case IFormattable f: return f.ToString(null, CI);
                default: return v.ToString();
            }
        }

        static object Parse(Type t, string s, Dictionary<long, DBObject> objs)
        {
            double[] N() => s.Split(',').Select(x => double.Parse(x, CI)).ToArray();
            if (t == typeof(string)) return Unesc(s);
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(Point2d)) { var n = N(); return new Point2d(n[0], n[1]); }
            if (t == typeof(Point3d)) { var n = N(); return new Point3d(n[0], n[1], n[2]); }
            if (t == typeof(Vector3d)) { var n = N(); return new Vector3d(n[0], n[1], n[2]); }
            if (t == typeof(Scale3d)) { var n = N(); return new Scale3d(n[0], n[1], n[2]); }
            if (t == typeof(ObjectId)) return objs.TryGetValue(long.Parse(s, NumberStyles.HexNumber), out var o) ? o.ObjectId : ObjectId.Null;
            if (t == typeof(TypedValue))
            {
                var p = s.Split(new[] { ':' }, 3);
                var vt = p[1] == "s" ? typeof(short) : p[1] == "i" ? typeof(int) : p[1] == "d" ? typeof(double) : p[1] == "l" ? typeof(long) : p[1] == "p" ? typeof(Point3d) : typeof(string);
                return new TypedValue(int.Parse(p[0], CI), Parse(vt, p[2], objs));
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                if (s.Length > 0) foreach (var x in s.Split(';')) l.Add(Parse(t.GetGenericArguments()[0], x, objs));
                return l;
            }
            return Convert.ChangeType(s, t, CI);
        }

        static string Props(object o, Database db) => string.Concat(Fields(o.GetType()).Select(f => "\t" + Name(f) + "=" + Fmt(f.GetValue(o), db)));

        static void SetProps(object o, IEnumerable<string> props, Dictionary<long, DBObject> objs)
        {
            var fields = Fields(o.GetType()).ToDictionary(Name);
            foreach (var kv in props)
            {
                int i = kv.IndexOf('=');
                if (fields.TryGetValue(kv.Substring(0, i), out var f)) f.SetValue(o, Parse(f.FieldType, kv.Substring(i + 1), objs));
            }
        }

        internal static void Write(Database db, string path, DwgVersion version)
        {
            db.OriginalFileVersion = version;
            var sb = new StringBuilder(Magic + "\t" + version + Props(db, db) + "\n");
            void Put(DBObject o)
            {
                if (o.IsErased) return;
                sb.Append(o.Handle + "\t" + o.GetType().Name + "\t" + (o.owner?.Handle.ToString() ?? "0") + Props(o, db) + "\n");
                foreach (var c in o.Children.ToList()) Put(c);
            }
            foreach (var o in db.objects.Values.Where(o => o.owner == null).OrderBy(o => o.handle)) Put(o);
            try { File.WriteAllText(path, sb.ToString()); }
            catch (System.Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            { throw new Exception("eFileAccessErr: " + e.Message); }
        }

        internal static void Read(Database db, string path)
        {
            string[] lines;
            try { lines = File.ReadAllLines(path); }
            catch (System.Exception e) { throw new Exception("eFileNotFound: " + path + ": " + e.Message); }
            if (lines.Length == 0 || !lines[0].StartsWith(Magic + "\t")) throw new Exception("eBadDwgHeader: not a drawing of this library: " + path);
            try
            {
                var objs = new Dictionary<long, DBObject>();
                var rows = new List<Tuple<DBObject, string[]>>();
                var newDb = new Database(false, true);
                newDb.objects.Clear();
                foreach (var line in lines.Skip(1).Where(l => l.Length > 0))
                {
                    var p = line.Split('\t');
                    var type = typeof(DBObject).Assembly.GetType("Autodesk.AutoCAD.DatabaseServices." + p[1]);
                    if (type == null || !typeof(DBObject).IsAssignableFrom(type) || type.IsAbstract) throw new Exception("eBadDwgFile: unknown object type " + p[1]);
                    var o = (DBObject)Activator.CreateInstance(type, true);
                    objs[long.Parse(p[0], NumberStyles.HexNumber)] = o;
                    rows.Add(Tuple.Create(o, p));
                }
                foreach (var r in rows)
                {
                    var o = r.Item1; long h = long.Parse(r.Item2[0], NumberStyles.HexNumber), owner = long.Parse(r.Item2[2], NumberStyles.HexNumber);
                    if (owner != 0) { o.owner = objs[owner]; o.owner.Attach(o); }
                    o.db = db; o.handle = h; newDb.objects[h] = o;
                }
                foreach (var r in rows) SetProps(r.Item1, r.Item2.Skip(3), objs);
                var head = lines[0].Split('\t');
                db.objects = newDb.objects;
                db.nextHandle = objs.Count == 0 ? 1 : objs.Keys.Max() + 1;
                SetProps(db, head.Skip(2), objs);
                db.OriginalFileVersion = (DwgVersion)Enum.Parse(typeof(DwgVersion), head[1]);
            }
            catch (System.Exception e) when (!(e is Exception))
            { throw new Exception("eBadDwgFile: " + path + ": " + e.Message); }
        }
    }
}
