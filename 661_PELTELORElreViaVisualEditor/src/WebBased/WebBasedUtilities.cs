/*
 * Encodes visual elements and snap lines as JavaScript literal text for the editor scripts. An
 * element is addressed by its chain of ids from the outermost nesting parent down to itself.
 * Selection and scaling state are packed into the bit flags below, and points and snap lines are
 * flattened into integer arrays preceded by a count.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using PELTELOR.ElreVia.VisualElem;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    internal static class WebBasedUtilities
    {
        /// <summary>
        /// These values are ORed together, so the receiving script must use the same bit values.
        /// </summary>
        private const int SELECTION_ENABLED = 1;
        private const int SELECTION_FIRST = 2;
        private const int SELECTION_POINTS_ENABLED = 4;
        private const int SELECTION_CENTER = 8;
        private const int SELECTION_SCALING_WIDTH_ENABLED = 16;
        private const int SELECTION_ROTATABLE = 32;
        private const int SELECTION_HAS_ANGLE = 64;
        private const int SELECTION_SCALING_ENABLED = 128;

        private const int SCALING_ANCHOR_LEFT_TOP = 1;
        private const int SCALING_ANCHOR_RIGHT_BOTTOM = 2;
        private const int SCALING_ANCHOR_CENTER = 4;
        private const int SCALING_CLIPPED = 8;

        /// <summary>
        /// Walks NestedElementParent upward and then reverses, so element 7 in group 3 in group 1
        /// gives [7,3,1] and then [1,3,7]. Each parent must implement IVisualElem13 or the cast
        /// throws. An element without IVisualElem13 gives an empty list.
        /// </summary>
        public static List<int> GetIdListAsInt(IVisualElem elem)
        {
            List<int> idList = new List<int>();
            var rem = elem as IVisualElem13;
            if (rem != null)
            {
                do
                {
                    idList.Add(rem.Id);
                    rem = (IVisualElem13)rem.NestedElementParent;
                } while (rem != null);
            }
            idList.Reverse();
            return idList;
        }

        /// <summary>
        /// Returns "[1,3,7]"-style paths for IVisualElem13 and only the element's own id for
        /// IVisualElem6. Anything else gives an empty string after Debug.Fail, which reports only
        /// in debug builds.
        /// </summary>
        public static string GetIdArrayAsJSString(IVisualElem elem)
        {
            if (elem is IVisualElem13 re)
            {
                var idList = GetIdListAsInt(elem).ConvertAll(x => x.ToString());
                return "[" + string.Join(",", idList) + "]";
            }
            else if (elem is IVisualElem6 r)
            {
                return $"[{r.Id}]";
            }
            else
            {
                Debug.Fail("Missing recent element implementation");
                return string.Empty;
            }
        }

        /// <summary>
        /// Name checks are exact and case-sensitive. The selection-dependent bits are skipped when
        /// ignoreSelected is true, while the center, rotation and angle bits are set regardless.
        /// Example: a selected, first-selected Line without center, rotation or angle gives
        /// 1|2|4|128 = 135.
        /// </summary>
        public static int GetSelectionFlags(IVisualElem25 elem, bool ignoreSelected = false)
        {
            int flags = 0;
            if (!ignoreSelected && elem.Selected)
            {
                flags |= SELECTION_ENABLED;
                if (elem.FirstSelected)
                {
                    flags |= SELECTION_FIRST;
                }
                if (elem.ElementName.Equals("Polygon") || elem.ElementName.Equals("Pie") || elem.ElementName.Equals("Line"))
                {
                    flags |= SELECTION_POINTS_ENABLED;
                }
                if (elem.ElementName.Equals("GroupBox"))
                {
                    flags |= SELECTION_SCALING_WIDTH_ENABLED;
                }
                if (!elem.ElementName.Equals("Group") && !elem.ElementName.Equals("GroupBox"))
                {
                    flags |= SELECTION_SCALING_ENABLED;
                }
            }
            if (elem.HasCenter)
            {
                flags |= SELECTION_CENTER;
            }
            if (elem.IsOfflineRotatable)
            {
                flags |= SELECTION_ROTATABLE;
            }
            if (Utilities.GetElemAngle(elem) != 0)
            {
                flags |= SELECTION_HAS_ANGLE;
            }
            return flags;
        }

        /// <summary>
        /// Only Group and Frame elements get flags. StretchAnchorBottomRight sets
        /// SCALING_ANCHOR_LEFT_TOP and StretchAnchorTopLeft sets SCALING_ANCHOR_RIGHT_BOTTOM. A
        /// clipped Group with StretchAnchorCenter gives 8|4 = 12.
        /// </summary>
        public static int GetScalingFlags(IVisualElem25 elem, ScaledElementProperties prop)
        {
            int flags = 0;
            if (elem.ElementName.Equals("Group") || elem.ElementName.Equals("Frame"))
            {
                if (prop.Clipped)
                {
                    flags |= SCALING_CLIPPED;
                }
                if (prop.ScaleType == ScaleType.StretchAnchorBottomRight)
                {
                    flags |= SCALING_ANCHOR_LEFT_TOP;
                }
                if (prop.ScaleType == ScaleType.StretchAnchorTopLeft)
                {
                    flags |= SCALING_ANCHOR_RIGHT_BOTTOM;
                }
                if (prop.ScaleType == ScaleType.StretchAnchorCenter)
                {
                    flags |= SCALING_ANCHOR_CENTER;
                }
            }
            return flags;
        }

        /// <summary>
        /// Gets the center.
        /// </summary>
        /// <param name="elem">The elem.</param>
        /// <returns>The center of the elem.</returns>
        public static string GetCenterAsJSString(IVisualElem25 elem)
        {
            if (elem.HasCenter)
            {
                return $"[{elem.Center.X}, {elem.Center.Y}]";
            }
            return "[]";
        }

        /// <summary>
        /// Points (10,20) and (30,40) give "2, [10,20,30,40]". With no points this returns an empty
        /// string, not "0, []".
        /// </summary>
        public static string GetSelectionPointDataAsJSString(IVisualElem25 elem)
        {
            if (elem.PointCount > 0)
            {
                List<int> pointData = new List<int>();
                foreach (var point in elem.Points)
                {
                    pointData.Add(point.X);
                    pointData.Add(point.Y);
                }
                var selDataStr = pointData.ConvertAll(x => x.ToString());
                return $"{elem.PointCount}, [{string.Join(",", selDataStr)}]";
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetSnapLinesAsJSString(List<ISnapLine> lines)
        {
            List<int> linesData = new List<int>();
            // Each kept line adds nine ints: the line type, both end points, then the X, Y, width
            // and height of its element rectangle.
            foreach (var line in lines)
            {
                if (!line.IsBorderDistLine)
                {
                    linesData.Add((int)line.LineType);
                    linesData.Add(line.P1.X);
                    linesData.Add(line.P1.Y);
                    linesData.Add(line.P2.X);
                    linesData.Add(line.P2.Y);
                    linesData.Add(line.RectangleElement.X);
                    linesData.Add(line.RectangleElement.Y);
                    linesData.Add(line.RectangleElement.Width);
                    linesData.Add(line.RectangleElement.Height);
                }
            }
            var snapLinesDataStr = linesData.ConvertAll(x => x.ToString());
            // The count is of the lines in the data; border distance lines are left out of
            // the data.
            return $"{linesData.Count / 9}, [{string.Join(",", snapLinesDataStr)}]";
        }
    }
}
