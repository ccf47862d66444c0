/*
 * A scaled variable signal source inside a function block. It is identified by instance name,
 * variable name and instance number, all of which can be set.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IScaledFunctionBlockVariableSignalSource : IScaledVariableSignalSource
    {
        String FunctionBlockInstanceName { get; set; }
        String FunctionBlockVariableName { get; set; }
        int FunctionBlockInstanceNumber { get; set; }
    }
}
