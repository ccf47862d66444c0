/*
 * A named, indexed store with a path and a flag for whether it lies on the device; all four
 * properties are settable.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using System;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public  interface IVariableStore :IDomainObject
    {
        int Index { get; set; }
        string Name { get; set; }
        string Path { get; set; }
        bool IsLocatedAtDevice { get; set; }
    }
}
