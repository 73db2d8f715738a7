// Stand-in for the DWG library's geometry types (Autodesk.AutoCAD.Geometry): points, vectors,
// 4x4 transformation matrices, extents, 2D lines and tolerances.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public class Tolerance
    {
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
        public double EqualVector { get; }
        public double EqualPoint { get; }
    }

    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public override string ToString() => $"({X},{Y})";
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double Length => Math.Sqrt(X * X + Y * Y);
        public static Vector2d operator *(Vector2d a, double s) => new Vector2d(a.X * s, a.Y * s);
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public Point3d TransformBy(Matrix3d m) => m.Apply(X, Y, Z, 1);
        public override string ToString() => $"({X},{Y},{Z})";
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator *(double s, Vector3d a) => new Vector3d(s * a.X, s * a.Y, s * a.Z);
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public Vector3d GetNormal() => (1 / Length) * this;
        public Vector3d TransformBy(Matrix3d m) { Point3d p = m.Apply(X, Y, Z, 0); return new Vector3d(p.X, p.Y, p.Z); }
        public bool IsCodirectionalTo(Vector3d v, Tolerance t) => (GetNormal() - v.GetNormal()).Length <= t.EqualVector;
    }

    public struct Scale3d
    {
        public Scale3d(double s) : this(s, s, s) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>Row-major 4x4 matrix acting on column vectors; default(Matrix3d) is the identity.</summary>
    public struct Matrix3d
    {
        readonly double[] m;
        Matrix3d(double[] a) { m = a; }
        double this[int r, int c] => m == null ? (r == c ? 1 : 0) : m[r * 4 + c];
        public static Matrix3d Identity => new Matrix3d(null);

        internal Point3d Apply(double x, double y, double z, double w) =>
            new Point3d(this[0, 0] * x + this[0, 1] * y + this[0, 2] * z + this[0, 3] * w,
                        this[1, 0] * x + this[1, 1] * y + this[1, 2] * z + this[1, 3] * w,
                        this[2, 0] * x + this[2, 1] * y + this[2, 2] * z + this[2, 3] * w);

        internal static Matrix3d Axes(Vector3d x, Vector3d y, Vector3d z, Vector3d t) =>
            new Matrix3d(new[] { x.X, y.X, z.X, t.X, x.Y, y.Y, z.Y, t.Y, x.Z, y.Z, z.Z, t.Z, 0, 0, 0, 1.0 });

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i, k] * b[k, j];
            return new Matrix3d(r);
        }

        public Matrix3d PreMultiplyBy(Matrix3d left) => left * this;
        public Vector3d Translation => new Vector3d(this[0, 3], this[1, 3], this[2, 3]);
        internal double Determinant => this[0, 0] * (this[1, 1] * this[2, 2] - this[1, 2] * this[2, 1])
                                   - this[0, 1] * (this[1, 0] * this[2, 2] - this[1, 2] * this[2, 0])
                                   + this[0, 2] * (this[1, 0] * this[2, 1] - this[1, 1] * this[2, 0]);

        public Matrix3d Inverse()
        {
            // Gauss-Jordan elimination with partial pivoting.
            var a = new double[4, 8];
            for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, 4 + i] = 1; }
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (Math.Abs(a[p, c]) < 1e-300) throw new Autodesk.AutoCAD.Runtime.Exception("eNotInvertible");
                for (int j = 0; j < 8; j++) { double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
                double d = a[c, c];
                for (int j = 0; j < 8; j++) a[c, j] /= d;
                for (int r = 0; r < 4; r++)
                    if (r != c) { double f = a[r, c]; for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j]; }
            }
            var res = new double[16];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) res[i * 4 + j] = a[i, 4 + j];
            return new Matrix3d(res);
        }

        public static Matrix3d Displacement(Vector3d v) => Axes(Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, v);

        public static Matrix3d Scaling(double s, Point3d center)
        {
            var c = center - Point3d.Origin;
            return Axes(new Vector3d(s, 0, 0), new Vector3d(0, s, 0), new Vector3d(0, 0, s), c - s * c);
        }

        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            Matrix3d r = Axes(new Vector3d(t * u.X * u.X + c, t * u.X * u.Y + s * u.Z, t * u.X * u.Z - s * u.Y),
                              new Vector3d(t * u.X * u.Y - s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z + s * u.X),
                              new Vector3d(t * u.X * u.Z + s * u.Y, t * u.Y * u.Z - s * u.X, t * u.Z * u.Z + c),
                              new Vector3d(0, 0, 0));
            var cv = center - Point3d.Origin;
            return Displacement(cv) * r * Displacement(-1 * cv);
        }

        /// <summary>Maps the plane's own coordinates to world coordinates (arbitrary axis rule).</summary>
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            Vector3d z = normal.GetNormal();
            Vector3d x = (Math.Abs(z.X) < 1.0 / 64 && Math.Abs(z.Y) < 1.0 / 64 ? Vector3d.YAxis : Vector3d.ZAxis).CrossProduct(z).GetNormal();
            return Axes(x, z.CrossProduct(x), z, new Vector3d(0, 0, 0));
        }
    }

    /// <summary>Axis-aligned box. A default value is the box (0,0,0)-(0,0,0), as in the library.</summary>
    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max)
        {
            if (min.X > max.X || min.Y > max.Y || min.Z > max.Z)
                throw new Autodesk.AutoCAD.Runtime.Exception("eInvalidExtents");
            MinPoint = min; MaxPoint = max;
        }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public void AddPoint(Point3d p)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }

        public void AddExtents(Extents3d e) { AddPoint(e.MinPoint); AddPoint(e.MaxPoint); }

        public void TransformBy(Matrix3d m)
        {
            Point3d a = MinPoint, b = MaxPoint, first = a.TransformBy(m);
            MinPoint = MaxPoint = first;
            for (int i = 1; i < 8; i++)
                AddPoint(new Point3d((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z).TransformBy(m));
        }

        internal static Extents3d Of(System.Collections.Generic.IEnumerable<Point3d> pts)
        {
            Extents3d e = new Extents3d(); bool any = false;
            foreach (var p in pts) { if (!any) { e.MinPoint = e.MaxPoint = p; any = true; } else e.AddPoint(p); }
            if (!any) throw new Autodesk.AutoCAD.Runtime.Exception("eInvalidExtents");
            return e;
        }
    }

    public class Line2d
    {
        public Line2d(Point2d point, Vector2d direction) { Point = point; Direction = direction; }
        public Line2d(Point2d p1, Point2d p2) : this(p1, p2 - p1) { }
        public Point2d Point { get; }
        public Vector2d Direction { get; }

        public bool IsParallelTo(Line2d other, Tolerance t)
        {
            double cross = Direction.X * other.Direction.Y - Direction.Y * other.Direction.X;
            return Math.Abs(cross) <= t.EqualVector * Direction.Length * other.Direction.Length;
        }

        public double GetDistanceTo(Point2d p) =>
            Math.Abs(Direction.X * (p.Y - Point.Y) - Direction.Y * (p.X - Point.X)) / Direction.Length;
    }
}
