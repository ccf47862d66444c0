/*
 * Plain data holder that pairs a required library with the GUIDs that reference it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("{22222222-fb6a-427c-bda3-ec96a6af0362}")]
    public class RequiredLibraryWithReferences : IRequiredLibraryWithReferences
    {
        public RequiredLibraryWithReferences()
        {
        }

        public IRequiredLibrary RequiredLibrary { get; set; }

        public IEnumerable<Guid> References { get; set; }
    }
}
