/*
 * Builds a font description from a structured node's Name, Height, Flags and Color children
 * through a factory the caller supplies, and returns null unless all four were found. The private
 * constructor leaves only the static method usable.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace VisuUtilities {
    class StructuredTypeFontDescription {

        #region Constructors

        private StructuredTypeFontDescription() { }

        #endregion

        #region Internal Static Methods

        internal static IFontDescription2 FillFontDescription(IStructuredTypeNode typeNode, Func<IFontDescription2> dependencyBagCreateFontDescription) {
            int iChildCount = typeNode.ChildCount;
            string stName = string.Empty;
            FontStyle enumStyle = FontStyle.Regular;
            object oColor = 0L;
            int uSize = 10;

            int iValidMemberCount = 0;
            for (int i = 0; i < iChildCount; i++) {
                var child = typeNode.GetChild(i) as IBasicTypeNode;
                // Each member is counted before its value is converted, and the empty catch
                // swallows conversion errors, so a Name that is not a string still counts while
                // stName stays empty.
                try {
                    switch (child?.Name) {
                        case "Name":
                            iValidMemberCount++;
                            stName = (string)child.Value;
                            break;
                        case "Height":
                            iValidMemberCount++;
                            uSize = Convert.ToInt32(child.Value);
                            break;
                        case "Flags":
                            iValidMemberCount++;
                            int iStyle = Convert.ToInt32(child.Value);
                            {
                                // Only 1 and 2 map to a style; any other value keeps Regular.
                                if (iStyle == 1) {
                                    enumStyle = FontStyle.Italic;
                                }
                                if (iStyle == 2) {
                                    enumStyle = FontStyle.Bold;
                                }
                            }
                            break;
                        case "Color":
                            iValidMemberCount++;
                            // The value must be a boxed uint; any other type throws, the error is
                            // caught, and the color stays 0L.
                            oColor = Color.FromArgb((int)(uint)child.Value);
                            break;
                        default:
                            break;
                    }
                } catch { }
            }

            // A repeated member counts twice, so two Name children without a Color also reach 4.
            if(iValidMemberCount != 4) {
                return null;
            }

            IFontDescription2 fontDesc = dependencyBagCreateFontDescription.Invoke();
            fontDesc.SetColor(oColor);
            fontDesc.SetFontProperties(stName, enumStyle, uSize);
            return fontDesc;
        }

        #endregion
    }
}
