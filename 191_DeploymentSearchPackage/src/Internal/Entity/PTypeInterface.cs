/*
 * Join entity pairing one PType with one PInterface through TypeId and InterfaceId, forming the
 * many-to-many relation between types and interfaces.
 */
using System.Diagnostics.CodeAnalysis;

namespace Deployment.Search.Package.Internal.Entity
{
    [ExcludeFromCodeCoverage]
    public class PTypeInterface
    {
        public int TypeId { get; set; }

        //
        // Navigation properties
        //

        public PType Type { get; set; }

        public int InterfaceId { get; set; }

        //
        // Navigation properties
        //

        public PInterface Interface {get; set; }
    }
}
