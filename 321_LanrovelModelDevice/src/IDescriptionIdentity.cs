/*
 * Identifies a description by its encoded type, version and number of identification constraints.
 */
using System;

namespace Lanrovel.Model.Device
{
    public interface IDescriptionIdentity
    {
        string EncodedType { get; }

        Version Version { get; }

        int CountOfIdentificationConstraints { get; }
    }
}
