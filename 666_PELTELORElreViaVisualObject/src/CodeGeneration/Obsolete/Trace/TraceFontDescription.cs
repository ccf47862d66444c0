/*
 * Adds to the inherited font name, size and style, which go straight to the base constructor, an
 * integer that selects an additional Y axis. It is set once at construction and can only be read
 * afterwards.
 */
using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
    /// <summary>
    /// Font description of a trace min/max table field.
    /// </summary>
    /// <remarks>Extension of <see cref="AlarmFontDescription"/>.</remarks>
    internal sealed class TraceFontDescription : AlarmFontDescription
    {
        /// <summary>
        /// Written only by the constructor, so the getter always returns the constructor argument.
        /// </summary>
        private int _iWhichAdditionalYAxis;

        internal TraceFontDescription(string stFontName, float fFontSize, int iFontStyle, int iWhichAdditionalYAxis)
            : base(stFontName, fFontSize, iFontStyle)
        {
            _iWhichAdditionalYAxis = iWhichAdditionalYAxis;
        }

        internal int WhichAdditionalYAxis
        {
            get { return _iWhichAdditionalYAxis; }
        }
    }
}
