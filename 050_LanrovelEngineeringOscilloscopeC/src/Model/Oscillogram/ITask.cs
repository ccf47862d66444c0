/*
 * A task identified by a name and an integer index.
 */
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface ITask
    {
        string Name { get; }
        int Index { get; } 
    }
}
