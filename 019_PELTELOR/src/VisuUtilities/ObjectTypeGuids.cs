/*
 * Holds one fixed type Guid, parsed once from its string form.
 */
using System;

namespace VisuUtilities {
    static class ObjectTypeGuids {
        public static readonly Guid TEXTLIST_PROPERTY_TYPEGUID = new Guid("{9DB18249-9FCF-4264-A9DE-410A659A36B3}");
    }
}
