using System;

namespace Lanrovel.GuiToolbox.EditControls.FilterParameters
{
    /// <summary>
    /// The parameter filters the filter box offers. All is a bit of its own, not the union of the
    /// others, so a parameter filter that tests the single bits lets every parameter pass for All.
    /// </summary>
    [Flags]
    public enum FilterTypes
    {
        None = 0,
        All = 1,
        InfoSettings = 2,
        Read = 4,
        Write = 8,
        ReadWrite = 16
    }
}
