/*
 * Immutable pairing of a Guid with a Version, both set once by the constructor.
 */
using System;

namespace PELTELOR.ElreVia.PackageManagerCLI
{
    #region CLASS : IdAndVersion
    internal class IdAndVersion
    {
        public IdAndVersion(Guid id, Version version)
        {
            Id = id;
            Version = version;
        }

        public Guid Id { get; }
        public Version Version { get; }
    }
    #endregion // CLASS : IdAndVersion
}
