// Stand-in for the DWG library's entities (Autodesk.AutoCAD.DatabaseServices): lines, arcs,
// lightweight polylines, texts, attributes, block references, regions (areas and boolean
// operations through Clipper2) and paper space viewports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Clipper2Lib;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Each entity keeps its geometry in plain properties or lists, moves it in TransformBy and
    /// reports GeometricExtents from the sample points of ExtentPoints. Polylines are split into
    /// lines and arcs by Explode, which their extents and region building reuse. Regions hold their
    /// loops as point lists, which Clipper2 measures and combines.
    /// </summary>
    public abstract class Entity : DBObject
    {
        public ObjectId LayerId { get; set; }
        /// <summary>ACI colour: 0 by block, 256 by layer.</summary>
        public int ColorIndex { get; set; } = 256;

        public string Layer
        {
            get => (LayerId.obj as LayerTableRecord)?.Name ?? "";
            set => LayerId = (db ?? HostApplicationServices.WorkingDatabase).Table((db ?? HostApplicationServices.WorkingDatabase).LayerTableId)[value];
        }

        /// <summary>
        /// Sets only layer and colour here (DBText adds the text style), whereas AutoCAD's
        /// SetDatabaseDefaults also applies the database's current linetype, line weight and other
        /// defaults.
        /// </summary>
        public virtual void SetDatabaseDefaults(Database database)
        {
            LayerId = database.Clayer;
            ColorIndex = 256;
        }

        public abstract void TransformBy(Matrix3d transform);

        internal virtual IEnumerable<Point3d> ExtentPoints() => Enumerable.Empty<Point3d>();
        /// <summary>Box around the entity; throws when it has no geometry.</summary>
        public virtual Extents3d GeometricExtents => Extents3d.Of(ExtentPoints());

        public virtual void Explode(DBObjectCollection entitySet) => throw new Exception("eNotApplicable");

        internal static double Angle(Matrix3d m) { var x = Vector3d.XAxis.TransformBy(m); return Math.Atan2(x.Y, x.X); }
        internal static double Scale(Matrix3d m) => Vector3d.XAxis.TransformBy(m).Length;
    }

    public abstract class Curve : Entity { }

    public sealed class Line : Curve
    {
        public Line() { }
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public override void TransformBy(Matrix3d m) { StartPoint = StartPoint.TransformBy(m); EndPoint = EndPoint.TransformBy(m); }
        internal override IEnumerable<Point3d> ExtentPoints() => new[] { StartPoint, EndPoint };
    }

    /// <summary>Counter-clockwise arc from StartAngle to EndAngle (radians) about Normal.</summary>
    public sealed class Arc : Curve
    {
        public Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle) { Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; }
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;

        internal IEnumerable<Point3d> Points(int n)
        {
            double sweep = EndAngle - StartAngle;
            while (sweep <= 0) sweep += 2 * Math.PI;
            for (int i = 0; i <= n; i++)
            {
                double a = StartAngle + sweep * i / n;
                yield return new Point3d(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z);
            }
        }

        public override void TransformBy(Matrix3d m)
        {
            double rot = Angle(m), s = StartAngle, e = EndAngle;
            Center = Center.TransformBy(m);
            Radius *= Scale(m);
            if (m.Determinant < 0) { StartAngle = rot - e; EndAngle = rot - s; }
            else { StartAngle = s + rot; EndAngle = e + rot; }
        }

        /// <summary>
        /// Bounds the arc by 73 sampled points, so the box can fall slightly short of the true
        /// curve between samples, whereas AutoCAD gives exact extents.
        /// </summary>
        internal override IEnumerable<Point3d> ExtentPoints() => Points(72);
    }

    /// <summary>Lightweight polyline: 2D vertices with bulges (tan of a quarter of the arc angle).</summary>
    public sealed class Polyline : Curve
    {
        internal List<Point2d> points = new List<Point2d>();
        internal List<double> bulges = new List<double>();
        internal List<double> startWidths = new List<double>();
        internal List<double> endWidths = new List<double>();

        internal override string DxfName => "LWPOLYLINE";
        public Polyline() { }
        public Polyline(int vertices) { }
        public bool Closed { get; set; }
        public double Elevation { get; set; }
        public int NumberOfVertices => points.Count;
        public Point2d GetPoint2dAt(int index) => points[index];
        public Point3d GetPoint3dAt(int index) => new Point3d(points[index].X, points[index].Y, Elevation);

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            points.Insert(index, pt); bulges.Insert(index, bulge);
            startWidths.Insert(index, startWidth); endWidths.Insert(index, endWidth);
        }

        public override void TransformBy(Matrix3d m)
        {
            bool mirror = m.Determinant < 0;
            for (int i = 0; i < points.Count; i++)
            {
                var p = GetPoint3dAt(i).TransformBy(m);
                points[i] = new Point2d(p.X, p.Y);
                if (mirror) bulges[i] = -bulges[i];
            }
            Elevation = new Point3d(0, 0, Elevation).TransformBy(m).Z;
        }

        /// <summary>One Line per straight segment, one Arc per bulged segment.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            int n = Closed ? points.Count : points.Count - 1;
            for (int i = 0; i < n; i++)
            {
                Point3d a = GetPoint3dAt(i), b = GetPoint3dAt((i + 1) % points.Count);
                Entity seg;
                if (Math.Abs(bulges[i]) < 1e-12) seg = new Line(a, b);
                else
                {
                    double theta = 4 * Math.Atan(bulges[i]), len = (b - a).Length;
                    double h = len / 2 / Math.Tan(theta / 2);
                    Vector3d left = new Vector3d(-(b.Y - a.Y) / len, (b.X - a.X) / len, 0);
                    Point3d c = a + 0.5 * (b - a) + h * left;
                    double sa = Math.Atan2(a.Y - c.Y, a.X - c.X), ea = Math.Atan2(b.Y - c.Y, b.X - c.X);
                    seg = bulges[i] > 0 ? new Arc(c, (a - c).Length, sa, ea) : new Arc(c, (a - c).Length, ea, sa);
                }
                seg.LayerId = LayerId; seg.ColorIndex = ColorIndex;
                entitySet.Add(seg);
            }
        }

        internal override IEnumerable<Point3d> ExtentPoints()
        {
            var parts = new DBObjectCollection();
            Explode(parts);
            return parts.Count == 0 ? points.Select(p => new Point3d(p.X, p.Y, Elevation)) : parts.Cast<Entity>().SelectMany(e => e.ExtentPoints());
        }
    }

    public class DBText : Entity
    {
        public Point3d Position { get; set; }
        public double Height { get; set; } = 0.2;
        public double Rotation { get; set; }
        public string TextString { get; set; } = "";
        public ObjectId TextStyleId { get; set; }
        internal override string DxfName => "TEXT";

        public override void SetDatabaseDefaults(Database database)
        {
            base.SetDatabaseDefaults(database);
            TextStyleId = database.Textstyle;
        }

        public override void TransformBy(Matrix3d m)
        {
            Position = Position.TransformBy(m);
            Rotation += Angle(m);
            Height *= Scale(m);
        }

        /// <summary>Box of the text line, taking each character as 0.8 of the height wide.</summary>
        internal override IEnumerable<Point3d> ExtentPoints()
        {
            double w = Math.Max(1, TextString.Length) * Height * 0.8;
            Matrix3d m = Matrix3d.Displacement(Position - Point3d.Origin) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin);
            return new[] { new Point3d(0, 0, 0), new Point3d(w, 0, 0), new Point3d(w, Height, 0), new Point3d(0, Height, 0) }.Select(p => p.TransformBy(m));
        }
    }

    public sealed class AttributeDefinition : DBText
    {
        public string Tag { get; set; } = "";
        /// <summary>Field codes are not kept by this stand-in.</summary>
        public bool HasFields => false;
        internal override string DxfName => "ATTDEF";
    }

    public sealed class AttributeReference : DBText
    {
        public string Tag { get; set; } = "";
        internal override string DxfName => "ATTRIB";

        /// <summary>Takes tag, text, style, layer and placement of the definition, moved by the block transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition def, Matrix3d blockTransform)
        {
            Tag = def.Tag; TextString = def.TextString;
            Position = def.Position; Height = def.Height; Rotation = def.Rotation;
            TextStyleId = def.TextStyleId; LayerId = def.LayerId; ColorIndex = def.ColorIndex;
            TransformBy(blockTransform);
        }
    }

    /// <summary>Attributes of a block reference, as ids.</summary>
    public sealed class AttributeCollection : IEnumerable<ObjectId>
    {
        readonly BlockReference owner;
        internal AttributeCollection(BlockReference br) { owner = br; }
        List<ObjectId> Ids => owner.attributes.Where(a => !a.IsErased).Select(a => a.ObjectId).ToList();
        public int Count => Ids.Count;
        public ObjectId this[int index] => Ids[index];

        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            if (owner.db != null) owner.db.AddObject(attribute, owner);
            else { owner.attributes.Add(attribute); attribute.owner = owner; }
            return attribute.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Insert of a block definition at Position, turned by Rotation and scaled by ScaleFactors.</summary>
    public sealed class BlockReference : Entity
    {
        [NonSerialized] internal List<AttributeReference> attributes = new List<AttributeReference>();
        internal override IEnumerable<DBObject> Children => attributes;
        internal override void Attach(DBObject child) => attributes.Add((AttributeReference)child);
        internal override string DxfName => "INSERT";

        BlockReference() { }
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }
        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);
        public ObjectId BlockTableRecord { get; set; }
        public string Name => (BlockTableRecord.obj as BlockTableRecord)?.Name ?? "";
        public AttributeCollection AttributeCollection => new AttributeCollection(this);

        public Matrix3d BlockTransform =>
            Matrix3d.Displacement(Position - Point3d.Origin) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin)
            * Matrix3d.Axes(new Vector3d(ScaleFactors.X, 0, 0), new Vector3d(0, ScaleFactors.Y, 0), new Vector3d(0, 0, ScaleFactors.Z), new Vector3d(0, 0, 0))
            * Matrix3d.Displacement(Point3d.Origin - ((BlockTableRecord.obj as BlockTableRecord)?.Origin ?? Point3d.Origin));

        public override void TransformBy(Matrix3d m)
        {
            Matrix3d t = m * Matrix3d.Displacement(Position - Point3d.Origin) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin)
                * Matrix3d.Axes(new Vector3d(ScaleFactors.X, 0, 0), new Vector3d(0, ScaleFactors.Y, 0), new Vector3d(0, 0, ScaleFactors.Z), new Vector3d(0, 0, 0));
            Position = Point3d.Origin.TransformBy(t);
            Rotation = Angle(t);
            double sy = Vector3d.YAxis.TransformBy(t).Length * Math.Sign(t.Determinant);
            ScaleFactors = new Scale3d(Scale(t), sy, Vector3d.ZAxis.TransformBy(t).Length);
            foreach (var a in attributes) a.TransformBy(m);
        }

        internal override IEnumerable<Point3d> ExtentPoints()
        {
            var pts = new List<Point3d>();
            if (BlockTableRecord.obj is BlockTableRecord def)
                foreach (var e in def.Live.Where(e => !(e is AttributeDefinition)))
                    pts.AddRange(e.ExtentPoints().Select(p => p.TransformBy(BlockTransform)));
            foreach (var a in attributes.Where(a => !a.IsErased)) pts.AddRange(a.ExtentPoints());
            return pts;
        }
    }

    /// <summary>Planar area bounded by closed loops (kept as point lists, arcs as chords).</summary>
    public sealed class Region : Entity
    {
        internal List<Point2d> points = new List<Point2d>();
        internal List<int> loopSizes = new List<int>();

        PathsD Paths
        {
            get
            {
                var res = new PathsD(); int k = 0;
                foreach (int n in loopSizes) { var p = new PathD(); for (int i = 0; i < n; i++, k++) p.Add(new PointD(points[k].X, points[k].Y)); res.Add(p); }
                return res;
            }
            set
            {
                points.Clear(); loopSizes.Clear();
                foreach (var p in value) { loopSizes.Add(p.Count); points.AddRange(p.Select(q => new Point2d(q.x, q.y))); }
            }
        }

        public override bool IsNull => points.Count == 0;
        /// <summary>
        /// The area is that of the stored polygon, not of true arcs: a full Arc of radius 1 from 0
        /// to 2π, passed through CreateFromCurves, becomes a 32-sided polygon with an area of about
        /// 3.1214 rather than π, whereas AutoCAD's Region.Area is exact.
        /// </summary>
        public double Area => Math.Abs(Clipper.Area(Paths));

        /// <summary>Unites, intersects or subtracts the other region into this one; the other becomes empty.</summary>
        public void BooleanOperation(BooleanOperationType operation, Region other)
        {
            var type = operation == BooleanOperationType.BoolUnite ? ClipType.Union : operation == BooleanOperationType.BoolIntersect ? ClipType.Intersection : ClipType.Difference;
            Paths = Clipper.BooleanOp(type, Paths, other.Paths, FillRule.NonZero, 8);
            other.Paths = new PathsD();
        }

        /// <summary>One region per closed loop: closed polylines, or lines and arcs joined end to end.</summary>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curves)
        {
            // Accepts only closed Polylines, Lines and Arcs and throws eInvalidInput for anything
            // else, such as an open polyline or a circle, whereas AutoCAD also builds regions from
            // circles and other closed curves.
            var res = new DBObjectCollection();
            var open = new List<List<Point3d>>();
            foreach (DBObject o in curves)
            {
                if (o is Polyline pl && pl.Closed) { var parts = new DBObjectCollection(); pl.Explode(parts); foreach (var r in CreateFromCurves(parts)) res.Add(r); }
                else if (o is Line l) open.Add(new List<Point3d> { l.StartPoint, l.EndPoint });
                else if (o is Arc a) open.Add(a.Points(32).ToList());
                else throw new Exception("eInvalidInput");
            }
            Func<Point3d, Point3d, bool> same = (p, q) => (p - q).Length < 1e-6;
            while (open.Count > 0)
            {
                var loop = open[0]; open.RemoveAt(0);
                bool grown = true;
                while (!same(loop[0], loop[loop.Count - 1]) && grown)
                {
                    grown = false;
                    for (int i = 0; i < open.Count && !grown; i++)
                    {
                        var s = open[i];
                        if (same(s[s.Count - 1], loop[loop.Count - 1])) s.Reverse();
                        if (same(s[0], loop[loop.Count - 1])) { loop.AddRange(s.Skip(1)); open.RemoveAt(i); grown = true; }
                    }
                }
                if (loop.Count > 3 && same(loop[0], loop[loop.Count - 1]))
                {
                    var reg = new Region();
                    reg.Paths = new PathsD { new PathD(loop.Take(loop.Count - 1).Select(p => new PointD(p.X, p.Y))) };
                    if (curves.Count > 0 && curves[0] is Entity first) { reg.LayerId = first.LayerId; reg.ColorIndex = first.ColorIndex; }
                    res.Add(reg);
                }
            }
            return res;
        }

        public override void TransformBy(Matrix3d m)
        {
            for (int i = 0; i < points.Count; i++) { var p = new Point3d(points[i].X, points[i].Y, 0).TransformBy(m); points[i] = new Point2d(p.X, p.Y); }
        }

        internal override IEnumerable<Point3d> ExtentPoints() => points.Select(p => new Point3d(p.X, p.Y, 0));
    }

    /// <summary>Paper space viewport showing model space.</summary>
    public sealed class Viewport : Entity
    {
        public Point3d CenterPoint { get; set; }
        public double Width { get; set; } = 1;
        public double Height { get; set; } = 1;
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;
        public Point2d ViewCenter { get; set; }
        public Point3d ViewTarget { get; set; }
        public double TwistAngle { get; set; }
        public double ViewHeight { get; set; } = 1;
        public double LensLength { get; set; } = 50;
        /// <summary>
        /// Does nothing here; in AutoCAD it redraws the viewport to show changed view settings.
        /// </summary>
        public void UpdateDisplay() { }

        public override void TransformBy(Matrix3d m)
        {
            CenterPoint = CenterPoint.TransformBy(m);
            Width *= Scale(m); Height *= Scale(m);
        }

        internal override IEnumerable<Point3d> ExtentPoints() => new[]
        {
            CenterPoint - new Vector3d(Width / 2, Height / 2, 0), CenterPoint + new Vector3d(Width / 2, Height / 2, 0)
        };
    }
}
