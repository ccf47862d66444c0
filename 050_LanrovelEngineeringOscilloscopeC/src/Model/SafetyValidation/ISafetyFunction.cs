/*
 * Describes one safety function. It has names for the dialog and for variables, flags for used,
 * available and must be validated, its safety tests, the parameter addresses from the Epc file and
 * its value storage.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation
{
    public interface ISafetyFunction
    {
        string FunctionNameForDialog { get; }
        string FunctionNameForVariable { get; }
        bool IsUsed { get; }
        bool MustBeValidated { get; }
        bool IsFunctionAvailable { get; }
        List<ISafetyTest> SafetyTests { get; }
        List<Oscillogram.IAddress> FunctionParametersFromEpcFile { get; }
        ISafetyBinParameterValueStorage binParameterValueStorage { get; }
    }
}
