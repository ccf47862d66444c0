// Written from its callers (no part holds it): the pens and brushes the safety editors' cells (639's tables, 640's
// network cells) paint with, made once per colour and width and kept, as the cells ask for them on every paint.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.Safety
{
    public static class PaintObjects
    {
        private const int MediumWidth = 2;
        private const int ThickWidth = 3;

        private static readonly Dictionary<Tuple<Color, int>, Pen> s_pens = new Dictionary<Tuple<Color, int>, Pen>();
        private static readonly Dictionary<Color, Brush> s_brushes = new Dictionary<Color, Brush>();

        public static Pen GetPen(Color color)
        {
            return GetAnyPen(color, 1);
        }

        public static Pen GetMediumPen(Color color)
        {
            return GetAnyPen(color, MediumWidth);
        }

        public static Pen GetThickPen(Color color)
        {
            return GetAnyPen(color, ThickWidth);
        }

        public static Pen GetAnyPen(Color color, int nWidth)
        {
            Tuple<Color, int> key = Tuple.Create(color, nWidth);
            Pen pen;
            if (!s_pens.TryGetValue(key, out pen))
            {
                pen = new Pen(color, nWidth);
                s_pens[key] = pen;
            }
            return pen;
        }

        public static Brush GetBrush(Color color)
        {
            Brush brush;
            if (!s_brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                s_brushes[color] = brush;
            }
            return brush;
        }
    }
}
