using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.VisuElementMultiplier.VisualElemPositionAccessor
{
    /// <summary>
    /// Interface to access the position of visulalization elements.
    /// </summary>
    internal interface IVisualElemPositionAccessor
    {
        /// <summary>
        /// Get/set the surrounding rectangle of a visualization element.
        /// </summary>
        Rectangle SurroundingRectangle { get; set; }

        /// <summary>
        /// Get/set the center of a visualization element.
        /// </summary>
        Point Center { get; set; }
    }


}
