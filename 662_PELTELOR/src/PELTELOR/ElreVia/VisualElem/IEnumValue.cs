using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Defines that a class has value with optional display name and display name type id.
    /// </summary>
    [ReleasedInterface]
    public interface IEnumValue
    {
        /// <summary>
        /// Gets the name of the value.
        /// </summary>
        /// <value>The name of the value.</value>
        String ValueName
        {
            // This is the value name used to identify the member; DisplayTextId may be missing, so
            // callers should not rely on it alone.
            get;
        }

        /// <summary>
        /// Gets the display text id.
        /// </summary>
        /// <value>The display text id.</value>
        String DisplayTextId
        {
            // Optional, so callers should be ready for no text id and fall back to ValueName or,
            // in IEnumValue3, DisplayName.
            get;
        }
    }
}
