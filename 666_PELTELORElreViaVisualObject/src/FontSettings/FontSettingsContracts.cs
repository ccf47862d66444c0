// The font settings' contracts: in no part; written from their implementers (SingleFontAndRangeInfo,
// VisualManagerFontSettings) and their callers (the font stream cache, the code generation's font download, 663's XY
// chart dialog, the visual manager).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A font a visualization uses, with the range of characters it needs.
    /// </summary>
    public interface ISingleFontAndRangeInfo : IEquatable<ISingleFontAndRangeInfo>
    {
        string Fontname { get; set; }

        int Fontsize { get; set; }

        FontStyle Style { get; set; }

        string FontRange { get; set; }

        bool EqualsWithoutFontRange(ISingleFontAndRangeInfo other);
    }
}

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    /// <summary>
    /// The visual manager's font options.
    /// </summary>
    public interface IVisualManagerFontSettings
    {
        bool AutoFontSizeReduction { get; set; }
    }
}
