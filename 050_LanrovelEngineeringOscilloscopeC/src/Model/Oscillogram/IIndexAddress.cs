/*
 * An address made of an index and a sub-index.
 */
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IIndexAddress : IAddress
    {
        int Index { get; }
        int SubIndex { get; }
    }
}
