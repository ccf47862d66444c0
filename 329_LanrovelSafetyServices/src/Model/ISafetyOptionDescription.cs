/*
 * Describes one device type's safety option at a version and an internal version. It holds
 * strategies looked up by name, parameters, groups, relations and mappings. GetParameterRelation
 * finds the relation for a parameter and a value. Checksums are stored with AddChecksum and read
 * back with GetChecksum, keyed by ChecksumSource.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface ISafetyOptionDescription
    {
        string DeviceTypeName { get; }

        Version Version { get; }

        Version InternalVersion { get; }

        IEnumerable<ISafetyOptionStrategy> Strategies { get; }

        ISafetyOptionStrategy GetStrategy(string name);

        IEnumerable<ISafetyParameter> Parameters { get; }

        IEnumerable<IParameterGroup> ParameterGroups { get; }

        IEnumerable<IParameterRelation> ParameterRelations { get; }

        IEnumerable<IParameterMapping> ParameterMappings { get; }

        IParameterRelation GetParameterRelation(ISafetyParameter parameter, object value);

        void AddChecksum(ChecksumSource source, Checksum checksum);

        Checksum GetChecksum(ChecksumSource source);
    }
}
