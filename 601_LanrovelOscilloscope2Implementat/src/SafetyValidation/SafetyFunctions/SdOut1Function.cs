/*
 * Describes the SD-Out1 safety function for the base class. The constructor sets the EPC resource,
 * a hyphenated dialog name and an underscored variable name, then calls Initialize(). Usage
 * depends on 37 stored numeric values read from parameterValueStorage at fixed addresses. The
 * function counts as used when any one of them passes its check, and as unused when any one of
 * them is missing. Availability is judged from whether the device has the parameter at (8481, 1),
 * and a single positive test is attached.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SdOut1Function : BaseSafetyFunction
    {
        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="toolBase"></param>
        /// <param name="parameterValueStorage"></param>
        /// <param name="binParameterValueStorage"></param>
        public SdOut1Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            // Dependencies are stored before Initialize() is called, so anything it reaches
            // through these fields sees them set.
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;
            // Function specific settings
            epcFile = SafetyFunctionEpcResources.SD_Out1;
            // The dialog name uses a hyphen and the variable name an underscore, so the two
            // strings are not interchangeable.
            functionNameForDialog = "SD-Out1";
            functionNameForVariable = "SD_Out1";
            // Inizialize
            Initialize();
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Reads and evaluates the required variables
        /// </summary>
        protected override void EvaluateFunctionVariables()
        {
            // Every read below goes through parameterValueStorage with an address built by the
            // model factory, and a read may yield null. The check further down handles a null from
            // any of them at once. All 37 values are read before any is checked, so every lookup
            // runs even when an earlier one is already missing.
            INumber csvSimOutput1Sd = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8480, 1));
            // Unlike the first read, this read and most of the following ones pass 0 as the second
            // address argument.
            INumber csvSimOutput1Sd0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8508, 0));
            // Addresses 10374 and 10375 are separate parameters, each read with second argument 0,
            // not two elements of one address.
            INumber csvMotorDataRtvValid1SdRtv0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10374, 0));
            INumber csvMotorDataRtvValid1SdRtv1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10375, 0));
            INumber csvMotorDataRtvinvalid1SdRtv0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10387, 0));
            INumber csvMotorDatarRtv2PointInvalid1SdRtv0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10392, 0));
            // As with most reads here, this value matters only through whether it is above 0; its
            // exact amount does not change the outcome.
            INumber csvQuickStopMonitoringEnable1SdStp0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10396, 0));
            INumber csvQuickStopMontoringTime1SdStp0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10400, 0));
            INumber csvMotionRampMonitoring1SdRmp0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10404, 0));
            INumber csvStandstillWindowTime1SdRmp0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10410, 0));
            INumber csvBrakeCheckOkAndOperatingState1SdFb0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10413, 0));
            INumber csvActiveConfiguration1SdFb0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10415, 0));
            INumber csvrbOkWithOperatingState1SdOut0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10417, 0));
            INumber csvNo0PulseFunction1SdOut0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10419, 0));
            // These are four reads of address 10438 with second arguments 1 to 4; the next group
            // does the same for address 10439.
            INumber csvSafeTorqueOff1Sm1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10438, 1));
            INumber csvSafeTorqueOff1Sm2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10438, 2));
            INumber csvSafeTorqueOff1Sm3 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10438, 3));
            INumber csvSafeTorqueOff1Sm4 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10438, 4));
            // These four timer values come last in the usage check below, after all the other
            // values.
            INumber csvSafetyTimer1Sm1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10439, 1));
            INumber csvSafetyTimer1Sm2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10439, 2));
            INumber csvSafetyTimer1Sm3 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10439, 3));
            INumber csvSafetyTimer1Sm4 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10439, 4));
            // Address 10427 is read with second arguments 1 and 2.
            INumber csvFaultLevel1None1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10427, 1));
            INumber csvFaultLevel1None2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10427, 2));
            INumber csvMotionExaminationMessageTime1SdWarn0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10443, 0));
            // Addresses 10453 and 10458 are each read with second arguments 1 to 4, so four values
            // from each enter the checks below.
            INumber csvMonitoringDelays1SacRstActiveConfig0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10453, 1));
            INumber csvMonitoringDelays1SacRstActiveConfig1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10453, 2));
            INumber csvMonitoringDelays1SacRstActiveConfig2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10453, 3));
            INumber csvMonitoringDelays1SacRstActiveConfig3 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10453, 4));
            INumber csvConfiguration1SacErrResp0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10458, 1));
            INumber csvConfiguration1SacErrResp1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10458, 2));
            INumber csvConfiguration1SacErrResp2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10458, 3));
            INumber csvConfiguration1SacErrResp3 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10458, 4));
            INumber csvEdmMonitoringEnable1SacDataStorageTrigger0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10463, 0));
            INumber csvAcknowledgeResetFunction1SacFalseActivateResp0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10464, 0));
            // The last two reads take address 10471 with second arguments 1 and 2.
            INumber csvQuickStopTime1SacTestingRedCh0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10471, 1));
            INumber csvQuickStopTime1SacTestingRedCh1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10471, 2));
            // Test if all variables have values
            if (csvSimOutput1Sd == null || csvSimOutput1Sd0 == null || csvMotorDataRtvValid1SdRtv0 == null ||
                 csvMotorDataRtvValid1SdRtv1 == null || csvMotorDataRtvinvalid1SdRtv0 == null || csvMotorDatarRtv2PointInvalid1SdRtv0 == null ||
                 csvQuickStopMonitoringEnable1SdStp0 == null || csvQuickStopMontoringTime1SdStp0 == null || csvMotionRampMonitoring1SdRmp0 == null ||
                 csvStandstillWindowTime1SdRmp0 == null || csvBrakeCheckOkAndOperatingState1SdFb0 == null || csvActiveConfiguration1SdFb0 == null ||
                 csvrbOkWithOperatingState1SdOut0 == null || csvNo0PulseFunction1SdOut0 == null || csvSafeTorqueOff1Sm1 == null ||
                 csvSafeTorqueOff1Sm2 == null || csvSafeTorqueOff1Sm3 == null || csvSafeTorqueOff1Sm4 == null || csvSafetyTimer1Sm1 == null ||
                 csvSafetyTimer1Sm2 == null || csvSafetyTimer1Sm3 == null || csvSafetyTimer1Sm4 == null || csvFaultLevel1None1 == null ||
                 csvFaultLevel1None2 == null || csvMotionExaminationMessageTime1SdWarn0 == null || csvMonitoringDelays1SacRstActiveConfig0 == null ||
                 csvMonitoringDelays1SacRstActiveConfig1 == null || csvMonitoringDelays1SacRstActiveConfig2 == null ||
                 csvMonitoringDelays1SacRstActiveConfig3 == null || csvConfiguration1SacErrResp0 == null || csvConfiguration1SacErrResp1 == null ||
                 csvConfiguration1SacErrResp2 == null || csvConfiguration1SacErrResp3 == null || csvEdmMonitoringEnable1SacDataStorageTrigger0 == null ||
                 csvAcknowledgeResetFunction1SacFalseActivateResp0 == null || csvQuickStopTime1SacTestingRedCh0 == null || csvQuickStopTime1SacTestingRedCh1 == null)
            {
                // A single missing value out of the 37 is enough to mark the function unused and
                // not to be validated. The early return keeps the comparisons below from running
                // on a null INumber.
                isUsed = false;
                mustBeValidated = false;
                return;
            }
            // The function counts as used if any single value passes. The first passes by being
            // exactly 1; every other one passes by being above 0. For example, all values 0 except
            // csvSafetyTimer1Sm3 at 5 gives true. All values 0 with csvSimOutput1Sd at 2 gives
            // false, since 2 is not equal to 1. The || operator stops at the first value that
            // passes, so the order affects only how many comparisons run.
            isUsed = csvSimOutput1Sd.IsEqualTo((int)1) || csvSimOutput1Sd0.IsGreaterThan((int)0) || csvMotorDataRtvValid1SdRtv0.IsGreaterThan((int)0) ||
                     csvMotorDataRtvValid1SdRtv1.IsGreaterThan((int)0) || csvMotorDataRtvinvalid1SdRtv0.IsGreaterThan((int)0) || csvMotorDatarRtv2PointInvalid1SdRtv0.IsGreaterThan((int)0) ||
                     csvQuickStopMonitoringEnable1SdStp0.IsGreaterThan((int)0) || csvQuickStopMontoringTime1SdStp0.IsGreaterThan((int)0) || csvMotionRampMonitoring1SdRmp0.IsGreaterThan((int)0) ||
                     csvStandstillWindowTime1SdRmp0.IsGreaterThan((int)0) || csvBrakeCheckOkAndOperatingState1SdFb0.IsGreaterThan((int)0) || csvActiveConfiguration1SdFb0.IsGreaterThan((int)0) ||
                     csvrbOkWithOperatingState1SdOut0.IsGreaterThan((int)0) || csvNo0PulseFunction1SdOut0.IsGreaterThan((int)0) || csvSafeTorqueOff1Sm1.IsGreaterThan((int)0) ||
                     csvSafeTorqueOff1Sm2.IsGreaterThan((int)0) || csvSafeTorqueOff1Sm3.IsGreaterThan((int)0) || csvSafeTorqueOff1Sm4.IsGreaterThan((int)0) || csvFaultLevel1None1.IsGreaterThan((int)0) ||
                     csvFaultLevel1None2.IsGreaterThan((int)0) || csvMotionExaminationMessageTime1SdWarn0.IsGreaterThan((int)0) || csvMonitoringDelays1SacRstActiveConfig0.IsGreaterThan((int)0) ||
                     csvMonitoringDelays1SacRstActiveConfig1.IsGreaterThan((int)0) || csvMonitoringDelays1SacRstActiveConfig2.IsGreaterThan((int)0) || csvMonitoringDelays1SacRstActiveConfig3.IsGreaterThan((int)0) ||
                     csvConfiguration1SacErrResp0.IsGreaterThan((int)0) || csvConfiguration1SacErrResp1.IsGreaterThan((int)0) || csvConfiguration1SacErrResp2.IsGreaterThan((int)0) ||
                     csvConfiguration1SacErrResp3.IsGreaterThan((int)0) || csvEdmMonitoringEnable1SacDataStorageTrigger0.IsGreaterThan((int)0) || csvAcknowledgeResetFunction1SacFalseActivateResp0.IsGreaterThan((int)0) ||
                     csvQuickStopTime1SacTestingRedCh0.IsGreaterThan((int)0) || csvQuickStopTime1SacTestingRedCh1.IsGreaterThan((int)0) || csvSafetyTimer1Sm1.IsGreaterThan((int)0) ||
                     csvSafetyTimer1Sm2.IsGreaterThan((int)0) || csvSafetyTimer1Sm3.IsGreaterThan((int)0) || csvSafetyTimer1Sm4.IsGreaterThan((int)0);
            // Validation is required only for a used function whose isEpcEqualToBin is false; with
            // isEpcEqualToBin true the result is false even if a value above passed.
            mustBeValidated = isUsed == true && isEpcEqualToBin == false ? true : false;
        }

        /// <summary>
        /// Reads and evaluates the functions availability
        /// </summary>
        protected override void EvaluateFunctionAvailability()
        {
            // Availability uses an address that no usage read uses, and it checks only that the
            // device adapter has the parameter, not its value.
            IIndexAddress parameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(8481, 1);
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }

        /// <summary>
        /// Adds the required tests to the lists
        /// </summary>
        protected override void InitializeTests() {
            // Only one test is attached; it receives this function instance along with the shared
            // tool and value storage.
            safetyTests = new List<ISafetyTest>{
                new SdOut1PositiveTest(toolBase, parameterValueStorage, this),
            };
        }

        #endregion
    }
}
