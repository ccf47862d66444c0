/*
 * Entity for a type in a plug-in, identified by Guid and Name; PlugIn is Required, and
 * TypeInterfaces links it to PInterface entries.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace Deployment.Search.Package.Internal.Entity
{
    [ExcludeFromCodeCoverage]
    public class PType
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string SystemItf { get; set; }

        //
        // Navigation properties
        //

        [Required]
        public PPlugIn PlugIn { get; set; }
        public ICollection<PTypeInterface> TypeInterfaces { get; set; }
    }
}
