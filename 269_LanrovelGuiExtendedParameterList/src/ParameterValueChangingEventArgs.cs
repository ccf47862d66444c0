/*
 * Event data carrying the parameter value that is changing; the value is set once, in the
 * constructor.
 */
using System;

using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ExtendedParameterList;

public class ParameterValueChangingEventArgs : EventArgs
{
    public IParameterValue ParameterValue { get; }

    public ParameterValueChangingEventArgs(IParameterValue parameterValue) => ParameterValue = parameterValue;
}
