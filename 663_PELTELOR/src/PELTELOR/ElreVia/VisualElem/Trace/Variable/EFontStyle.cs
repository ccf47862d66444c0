using System;

namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Style bits of a trace font as the device's font flags hold them (the trace element's code generation and the
    /// meter's scale labels write the same bits); they differ from the System.Drawing FontStyle values.
    /// </summary>
    [Flags]
    public enum EFontStyle
        : ushort
    {
        Italic = 1,
        Bold = 2,
        Underline = 4,
        Strikeout = 8
    }
}
