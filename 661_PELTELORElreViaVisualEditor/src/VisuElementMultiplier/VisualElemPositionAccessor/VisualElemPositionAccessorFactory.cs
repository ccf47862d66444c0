using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier.VisualElemPositionAccessor
{
    /// <summary>
    /// Gives the position accessor of an element's creator: the element multiplier moves each copy by its surrounding
    /// rectangle and its center. Creators whose element has no position of its own get none, and the element is not
    /// multiplied.
    /// </summary>
    internal static class VisualElemPositionAccessorFactory
    {
        internal static IVisualElemPositionAccessor CreateInstance(IVisualElemCreator creator)
        {
            var rectangular = creator as IRectangularElementCreator;
            if (rectangular != null)
                return new RectanglePositionAccessor(() => rectangular.Position, rect => rectangular.Position = rect,
                    () => rectangular.Center, center => rectangular.Center = center);

            var polygon = creator as IPolygonCreator;
            if (polygon != null)
                return new PolygonPositionAccessor(polygon);

            // These elements have a rectangle and no center of their own: theirs is the rectangle's middle.
            var simple = creator as ISimpleRectangularElementCreator;
            if (simple != null)
                return new RectanglePositionAccessor(() => simple.Position, rect => simple.Position = rect);
            var textfield = creator as ITextfieldCreator;
            if (textfield != null)
                return new RectanglePositionAccessor(() => textfield.Position, rect => textfield.Position = rect);
            var trace = creator as ITraceCreator;
            if (trace != null)
                return new RectanglePositionAccessor(() => trace.Position, rect => trace.Position = rect);
            var runtimeTrace = creator as IRuntimeTraceCreator;
            if (runtimeTrace != null)
                return new RectanglePositionAccessor(() => runtimeTrace.Position, rect => runtimeTrace.Position = rect);

            return null;
        }

        /// <summary>An element placed by a rectangle, with a center of its own or (when none is given) the rectangle's middle.</summary>
        private sealed class RectanglePositionAccessor : IVisualElemPositionAccessor
        {
            private readonly Func<Rectangle> _getRectangle;
            private readonly Action<Rectangle> _setRectangle;
            private readonly Func<Point> _getCenter;
            private readonly Action<Point> _setCenter;

            internal RectanglePositionAccessor(Func<Rectangle> getRectangle, Action<Rectangle> setRectangle,
                Func<Point> getCenter = null, Action<Point> setCenter = null)
            {
                _getRectangle = getRectangle;
                _setRectangle = setRectangle;
                _getCenter = getCenter;
                _setCenter = setCenter;
            }

            public Rectangle SurroundingRectangle
            {
                get { return _getRectangle(); }
                set { _setRectangle(value); }
            }

            public Point Center
            {
                get
                {
                    if (_getCenter != null)
                        return _getCenter();
                    Rectangle rect = _getRectangle();
                    return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                }
                set
                {
                    if (_setCenter != null)
                        _setCenter(value);
                }
            }
        }

        /// <summary>A polygon: its surrounding rectangle is the bounds of its points; a new rectangle maps the points into it.</summary>
        private sealed class PolygonPositionAccessor : IVisualElemPositionAccessor
        {
            private readonly IPolygonCreator _creator;

            internal PolygonPositionAccessor(IPolygonCreator creator)
            {
                _creator = creator;
            }

            public Rectangle SurroundingRectangle
            {
                get
                {
                    Point[] points = _creator.Position;
                    if (points == null || points.Length == 0)
                        return Rectangle.Empty;
                    int iLeft = points.Min(p => p.X);
                    int iTop = points.Min(p => p.Y);
                    return Rectangle.FromLTRB(iLeft, iTop, points.Max(p => p.X), points.Max(p => p.Y));
                }
                set
                {
                    Rectangle old = SurroundingRectangle;
                    Point[] points = _creator.Position;
                    if (points == null)
                        return;
                    _creator.Position = points.Select(p => new Point(
                        value.X + (old.Width == 0 ? 0 : (p.X - old.X) * value.Width / old.Width),
                        value.Y + (old.Height == 0 ? 0 : (p.Y - old.Y) * value.Height / old.Height))).ToArray();
                }
            }

            public Point Center
            {
                get { return _creator.Center; }
                set { _creator.Center = value; }
            }
        }
    }
}
