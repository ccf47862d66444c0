/*
 * Entity for a named interface; PTypeInterface rows link it to PType entries, so one interface can
 * relate to many types.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Deployment.Search.Package.Internal.Entity
{
    [ExcludeFromCodeCoverage]
    public class PInterface
    {
        public int Id { get; set; }
        public string Name { get; set; }

        //
        // Navigation properties:
        //

        public ICollection<PTypeInterface> TypeInterfaces { get; set; }
    }
}
