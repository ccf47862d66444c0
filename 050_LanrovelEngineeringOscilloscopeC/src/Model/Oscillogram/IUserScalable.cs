/*
 * A scaled range that a user can adjust. It keeps the current lower and upper limits, default
 * limits and default unit, and the original limits. ResetScaling returns nothing.
 */
using System;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IUserScalable : IScaled
    {
        INumber LowerLimit { get; set; }
        INumber UpperLimit { get; set; }

        void ResetScaling();

        INumber DefaultLowerLimit { get; set; }
        INumber DefaultUpperLimit { get; set; }
        String DefaultUnit { get; set; }

        INumber OriginalLowerLimit { get; set; }
        INumber OriginalUpperLimit { get; set; }
    }
}
