using System.ComponentModel;

namespace Lanrovel.ParameterDialogs.Devicei900
{
    /// <summary>device variants</summary>
    /// <remarks>needed because one device factory is used for i950 and i950DC device types</remarks>
    public enum Variant
    {
        /// <summary>i950</summary>
        [Description("i950 AC")]
        i950,

        /// <summary>i950DC</summary>
        [Description("i950 DC")]
        i950DC,
    }
}
