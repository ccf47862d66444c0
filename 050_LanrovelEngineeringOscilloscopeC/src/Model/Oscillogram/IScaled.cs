/*
 * Converts numbers both ways between unscaled and scaled form, with a settable unit for the scaled
 * values.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IScaled
    {
        INumber Scale(INumber unscaledNumber);
        INumber UnScale(INumber scaledNumber);

        String Unit { get; set; }
    }
}
