/*
 * Holds one snap guide line: two endpoints, a line type, the element it refers to, the element it
 * belongs to, and optional border-distance data, all as settable properties. Equality compares the
 * endpoints, the line type and the Identification of both elements. The hash code comes from
 * ToString, which prints exactly those same fields, so two lines that pass Equal also hash alike.
 */
namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
    using System.Drawing;
    using VisualElem;

    public class SnapLine : ISnapLine
    {
        /// <summary>
        /// The endpoints live in backing fields. Point is a struct, so P1 and P2 return copies, and
        /// callers change an end by assigning a whole new Point.
        /// </summary>
        private Point _p1;
        private Point _p2;

        public SnapLine(Point P1, Point P2)
        {
            _p1 = P1;
            _p2 = P2;
        }

        public Rectangle RectangleElementDefault { get; set; } = Rectangle.Empty;

        /// <summary>
        /// When this is not Rectangle.Empty, SnapLinesRender.Paint draws this rectangle next to the
        /// line.
        /// </summary>
        public Rectangle RectangleElement { get; set; } = Rectangle.Empty;

        public Point P1
        {
            get => _p1;
            set => _p1 = value;
        }

        public Point P2
        {
            get => _p2;
            set => _p2 = value;
        }

        public SnapLineType LineType { get; set; }

        /// <summary>
        /// All three equality checks compare ElementReference by Identification, but only Equal
        /// also compares Element. Either may be null, and two nulls count as a match.
        /// </summary>
        public IVisualElem ElementReference { get; set; }

        public IVisualElem Element { get; set; }

        /// <summary>
        /// SnapLinesRender.Paint skips lines with this flag set entirely.
        /// </summary>
        public bool IsBorderDistLine { get; set; }

        public int BorderDist { get; set; }

        #region ---Equal/GetHashCode/ToString---

        /// <summary>
        /// Matches only the Y coordinates, pairwise, and ignores X. For example, (0,10)-(50,10) and
        /// (20,10)-(80,10) match if the type and reference Identification agree. Element is not
        /// compared, and null input gives false.
        /// </summary>
        public bool IsLineEqualVerticalDir(ISnapLine line)
        {
            if (line != null)
            {
                if (P1.Y == line.P1.Y && P2.Y == line.P2.Y && this.LineType == line.LineType)
                {
                    if (ElementReference?.Identification == line.ElementReference?.Identification)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Mirror of the vertical check, using only X. For example, (5,0)-(5,40) matches
        /// (5,100)-(5,200) when the type and reference Identification agree.
        /// </summary>
        public bool IsLineEqualHorizontalDir(ISnapLine line)
        {
            if (line != null)
            {
                if (P1.X == line.P1.X && P2.X == line.P2.X && this.LineType == line.LineType)
                {
                    if (ElementReference?.Identification == line.ElementReference?.Identification)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Full comparison of both endpoints in order, so a line with P1 and P2 swapped is not
        /// equal. It also compares the type and both element Identifications through
        /// null-conditional access.
        /// </summary>
        public bool Equal(ISnapLine line)
        {
            if (line != null)
            {
                if (this.P1 == line.P1)
                {
                    if (this.P2 == line.P2)
                    {
                        if (this.LineType == line.LineType)
                        {
                            if (ElementReference?.Identification == line.ElementReference?.Identification)
                            {
                                if (Element?.Identification == line.Element?.Identification)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only SnapLine instances can be equal here; another ISnapLine implementation gives false
        /// even where Equal would accept it.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SnapLine;
            return other != null && this.Equal(other);
        }

        /// <summary>
        /// The text form holds the same five fields that Equal compares, so hash and equality stay
        /// in step. Changing any of those settable fields changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        public override string ToString()
        {
            return $"P1: {P1}, P2: {P2}, Type: {LineType}, ElemRefId: {ElementReference?.Identification}, ElemId: {Element?.Identification}";
        }

        #endregion ---Equal/GetHashCode/ToString---
    }
}
