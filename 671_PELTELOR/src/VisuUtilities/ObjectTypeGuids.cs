using System;

namespace VisuUtilities
{
    /// <summary>
    /// Constant guids for certain objects
    /// </summary>
    internal static class ObjectTypeGuids
    {
        /// <summary>
        /// Static readonly because a Guid cannot be declared const.
        /// </summary>
        public static readonly Guid TEXTLIST_PROPERTY_TYPEGUID = new Guid("{9DB18249-9FCF-4264-A9DE-410A659A36B3}");
    }
}
