/*
 * Bit flags for a font style that can be combined, so Bold together with Italic is 3.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    /// <summary>
    /// FontStyleFlags
    /// </summary>
    [FlagsAttribute]
    enum FontStyleFlags 
            : uint 
    {	
        /// <summary>
        /// Zero means no style bit is set.
        /// </summary>
        Regular		= 0,
        Italic		= 1,
        Bold	 	= 2,
        Underline 	= 4,
        Strikeout	= 8
    }
}
