using System;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    /// <summary>
    /// Draws font size values in the Visual Element's property grid,
    /// showing the expression followed by its unit.
    /// </summary>
    public class FontSizeObjectRenderer : TextBoxPropertyViewRenderer
    {
        /// <summary>
        /// Method used by DrawCell.
        /// Formats a font size object as "expression &lt;unit&gt;".
        /// </summary>
        /// <param name="nodeDescription">Description of the node that contains the method.</param>
        /// <param name="nColumnIndex">The column being drawn in.</param>
        /// <returns>String representation of the property value.</returns>
        public override string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            String stText;
            IFontSizeObject fsoTemp;
            // A font size object is shown as "expression <unit>", for example "12 <pt>"; anything
            // else falls back to its string value.
            if ((fsoTemp = nodeDescription.Value as IFontSizeObject) != null)
            {
                // An empty expression hides the unit as well, and an empty unit drops the angle
                // brackets, so "12" is shown alone.
                stText = (fsoTemp.Expression == null || fsoTemp.Expression == String.Empty) ? String.Empty : fsoTemp.Expression + ((fsoTemp.Unit == null || fsoTemp.Unit == String.Empty) ? String.Empty : " <" + fsoTemp.Unit + ">");
            }
            else
            {
                stText = nodeDescription.Value as string;
            }
            // Never returns null, so callers can measure or concatenate the result directly.
            return stText != null ? stText : String.Empty;
        }
    }
}
