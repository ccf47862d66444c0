/*
 * Rebuilds a font description from a structured node whose basic-type children are named Name,
 * Height, Flags and Color. The result is created through the supplied factory, and null is
 * returned unless four such members were counted.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace VisuUtilities
{
    internal class StructuredTypeFontDescription
    {
        /// <summary>
        /// Private constructor; the class is used only through its static method.
        /// </summary>
        private StructuredTypeFontDescription()
        {
        }

        internal static IFontDescription2 FillFontDescription(
            IStructuredTypeNode typeNode,
            Func<IFontDescription2> dependencyBagCreateFontDescription)
        {
            var cchildren = ((ITypeNode) typeNode).ChildCount;
            var name = string.Empty;
            var fontstyle = FontStyle.Regular;
            object color = 0L;
            var fontheight = 10;
            var found = 0;
            for (var i = 0; i < cchildren; ++i)
            {
                var node = ((ITypeNode) typeNode).GetChild(i) as IBasicTypeNode;
                // A child whose value fails to convert is skipped silently, but found has already
                // been incremented. It therefore still counts, while its setting keeps the
                // default: empty name, regular style, height 10, color 0.
                try
                {
                    switch (node?.Name)
                    {
                        case "Name":
                            found++;
                            name = (string) node.Value;
                            break;
                        case "Height":
                            found++;
                            fontheight = Convert.ToInt32(node.Value);
                            break;
                        case "Flags":
                            found++;
                            var flags = Convert.ToInt32(node.Value);
                            // Flags 1 gives Italic and 2 gives Bold; any other value, including 3,
                            // stays Regular.
                            if (flags == 0x1)
                            {
                                fontstyle = FontStyle.Italic;
                            }
                            if (flags == 0x02)
                            {
                                fontstyle = FontStyle.Bold;
                            }
                            break;
                        case "Color":
                            found++;
                            // The value is unboxed as uint and reinterpreted as int for FromArgb,
                            // so 0xFF0000FF becomes opaque blue.
                            color = Color.FromArgb((int) (uint) node.Value);
                            break;
                    }
                }
                catch
                {
                }
            }
            if (found != 4)
            {
                return null;
            }

            var ret = dependencyBagCreateFontDescription.Invoke();
            ret.SetColor(color);
            ret.SetFontProperties(name, fontstyle, fontheight);
            return ret;
        }
    }
}
