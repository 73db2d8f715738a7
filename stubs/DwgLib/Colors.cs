// Stand-in for the DWG library's colours (Autodesk.AutoCAD.Colors): indexed (ACI) colours,
// by-layer / by-block, and RGB mapped to the nearest ACI colour.
using System;

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, None = 200 }

    public struct EntityColor
    {
        internal EntityColor(short index) { ColorIndex = index; }
        public short ColorIndex { get; }
    }

    public sealed class Color
    {
        Color(ColorMethod method, short index) { ColorMethod = method; ColorIndex = index; }
        public ColorMethod ColorMethod { get; }
        /// <summary>ACI number: 0 by block, 1-255 a colour, 256 by layer.</summary>
        public short ColorIndex { get; }
        public EntityColor EntityColor => new EntityColor(ColorIndex);

        public static Color FromColorIndex(ColorMethod method, short index) =>
            method == ColorMethod.ByLayer ? new Color(method, 256) : method == ColorMethod.ByBlock ? new Color(method, 0) : new Color(ColorMethod.ByAci, index);

        internal static Color FromIndex(int index) =>
            FromColorIndex(index == 256 ? ColorMethod.ByLayer : index == 0 ? ColorMethod.ByBlock : ColorMethod.ByAci, (short)index);

        /// <summary>Nearest ACI colour (1-255) to the RGB value.</summary>
        public static Color FromRgb(byte r, byte g, byte b)
        {
            int best = 1; double bestD = double.MaxValue;
            for (int i = 1; i < 256; i++)
            {
                var c = Aci(i);
                double d = Math.Pow(c.Item1 - r, 2) + Math.Pow(c.Item2 - g, 2) + Math.Pow(c.Item3 - b, 2);
                if (d < bestD) { bestD = d; best = i; }
            }
            return new Color(ColorMethod.ByColor, (short)best);
        }

        /// <summary>RGB of an ACI colour: 1-9 fixed, 10-249 hue in steps of 15 degrees with five
        /// shades and a pale variant each, 250-255 greys.</summary>
        internal static Tuple<int, int, int> Aci(int i)
        {
            int[][] fixedColors = { new[] { 0, 0, 0 }, new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 },
                new[] { 0, 0, 255 }, new[] { 255, 0, 255 }, new[] { 255, 255, 255 }, new[] { 128, 128, 128 }, new[] { 192, 192, 192 } };
            if (i < 10) return Tuple.Create(fixedColors[i][0], fixedColors[i][1], fixedColors[i][2]);
            if (i >= 250) { int g = 51 + (i - 250) * 41; return Tuple.Create(g, g, g); }
            double v = new[] { 255, 189, 129, 104, 79 }[(i % 10) / 2], lo = (i % 2 == 1) ? v * 0.5 : 0;
            double h = (i / 10 - 1) * 15.0;
            Func<double, double> ch = n =>
            {
                double k = (n + h / 60) % 6, f = Math.Max(0, Math.Min(1, Math.Min(k, 4 - k)));
                return v - (v - lo) * f;
            };
            return Tuple.Create((int)Math.Round(ch(5)), (int)Math.Round(ch(3)), (int)Math.Round(ch(1)));
        }
    }
}
