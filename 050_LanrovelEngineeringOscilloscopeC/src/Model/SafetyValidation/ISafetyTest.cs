/*
 * Describes safety tests for safety validation. Each test has identifying texts, its safety
 * function, the parameter settings the oscilloscope needs, display resources, a Tos file and flags
 * for availability, selection and validation. TestStatus is read-only and changes only through
 * UpdateTestStatus. IsTestSelected is the only property that callers can set.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation
{
    /// <summary>
    /// NotExecuted is the first member, so it is the value zero and the default for an unset
    /// TestStatus.
    /// </summary>
    public enum TestStatus
    {
        NotExecuted,
        Failed,
        Passed
    }

    public interface ISafetyTest
    {
        int TestIndex { get; }
        bool IsTestAvailable { get; }
        string TestNo { get; }
        string FunctionNameForDialog { get; }
        string FunctionNameForVariable { get; }
        string Test { get; }
        string Variant { get; }
        string TestNameForDialog { get; }
        string TestNameForVariable { get; }
        List<ISettingParameter> RequiredParameterSettingsForOscilloscope { get; }
        string BitmapName { get; }
        string AdditionalDescription { get; }
        string BarDisplayVariable { get; }
        /// <summary>
        /// This is nullable, so a test may have no SBus control bit at all.
        /// </summary>
        int? SBusControlBit { get; }
        string InvOfChannelFour { get; }
        string OscilloscopeTemplateFileName { get; }
        bool IsTestSelectable { get; }
        bool IsTestMustBeValidated { get; }
        TestStatus TestStatus { get; }
        bool IsTestSelected { get; set; }
        bool IsTestNotValidatedYet { get; }
        bool IsOscilloscopeBasedTest { get; }
        void UpdateTestStatus(TestStatus testStatus);
        byte[] TosFile { get; }
        ISafetyFunction SafetyFunction { get; }
        /// <summary>
        /// Builds hint data from a raw parameter result object and a parameter id.
        /// </summary>
        HintData HintData(object parameterResult, string parameterId);

        bool IsManualMovementEnabled { get; }
        bool IsDashLegendPresent { get; }
    }

    /// <summary>
    /// Pairs a parameter address with the value the oscilloscope setup requires for it.
    /// </summary>
    public interface ISettingParameter
    {
        IAddress ParameterAddress { get; }
        INumber ParameterValue { get; }
    }
}
