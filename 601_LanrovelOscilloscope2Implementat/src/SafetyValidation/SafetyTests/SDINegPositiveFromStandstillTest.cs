/*
 * Defines a safety test on BaseSafetyTest that sets its descriptive fields, decides whether it is
 * offered, and builds a two-LED hint panel. The constructor assigns the base-class fields before
 * calling Initialize. EvaluateTestAvailability reads subindices 1 and 2 of index 10426 from the
 * parameter storage and requires that the device has subindex 3. CalculateHintData keeps bits 7
 * and 23 of parameter 0x2870:002 in fields between calls, refreshing them from the device or from
 * a matching parameter result, and derives both LED states from them.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.Collections.Generic;


namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// SDINegPositiveFromStandstillTest
    /// </summary>
    public class SDINegPositiveFromStandstillTest : BaseSafetyTest
    {
        #region Member variables
        /// <summary>BitPar2870 Sub2 Bit 7.</summary>
        private bool Bitpar2870Sub2Bit7Val;

        /// <summary>BitPar2870 Sub2 Bit 23.</summary>
        private bool Bitpar2870Sub2Bit23Val;
        #endregion

        #region Constructor
        public SDINegPositiveFromStandstillTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // The testNo P16 is shared with other tests here, so testIndex 530 is the
            // distinguishing number.
            testIndex = 530;
            testNo = "P16";

            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.SDInegPositiveFromStandStillTestName;
            // The variable name and the template file name below are the same string.
            testNameForVariable = "SDIneg_Positive_From_standstill";
            bitmapName = "SDI.jpg";
            additionalDescription = Resources.SDInegPositiveFromStandStillTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 8;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SDIneg_Positive_From_standstill";
            tosFile = SafetyTestTosResources.SDIneg_Positive_From_standstill;
            isManualMovementEnabled = false;

            // Runs after every assignment above, so whatever Initialize reads from these fields
            // sees this test's values.
            Initialize();
        }

        #endregion Constructor

        #region Methods
        /// <summary>
        /// Unlike the decelerating variant, this check has no greater-than test: either subindex 2
        /// equal to 0 or subindex 1 equal to 2 is enough.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            var indexAddress1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 1);
            var indexAddress2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 2);
            var indexAddress3 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 3);

            var safOptionPosDirOfRotL = parameterValueStorage.GetNumericValue(indexAddress1);
            var safOptionPosDirOfRotR = parameterValueStorage.GetNumericValue(indexAddress2);


            // If either value is missing, the test is marked unavailable and the comparisons are
            // skipped.
            if (safOptionPosDirOfRotR == null || safOptionPosDirOfRotL == null)
            {
                isTestAvailable = false;
                return;
            }
            // Example: subindex 2 = 5 and subindex 1 = 2 gives true if the device has subindex 3.
            // Subindex 2 = 5 and subindex 1 = 1 gives false. The value at subindex 3 is never
            // read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress3) &&
                           (safOptionPosDirOfRotR.IsEqualTo(0) || safOptionPosDirOfRotL.IsEqualTo(2));
        }

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Each call builds a fresh HintData; only the two bit fields survive from earlier
            // calls.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SDIneg_Positive_From_Standstill_650x350;
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            // With no result passed in, bits 7 and 23 are read directly from the device at 0x2870
            // subindex 2.
            if (parameterResult == null)
            {
                var indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                Bitpar2870Sub2Bit7Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 7).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 23).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // Reached only for a result of 0x2870:002. A result for any other id leaves both
                // fields unchanged, so the LEDs reflect the last reading, or false on a new
                // instance.
                Bitpar2870Sub2Bit7Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 7).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
            }

            // Hint Position 1
            var hintPosition1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit7Val,
                HintText = GetResolvedHintText(Resources.SDInegPositiveFromstandstillTestHintText1)
            };

            // Hint Position 2
            var hintPosition2 = new HintInformation()
            {
                LedStatus = Bitpar2870Sub2Bit7Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SDInegPositiveFromstandstillTestHintText2)
            };

            // The LEDs are mutually exclusive on bit 7. Position 1 is lit whenever bit 7 is clear,
            // whatever bit 23 is. Position 2 needs bits 7 and 23 both set. Example: bit 7 = 1 and
            // bit 23 = 0 lights neither.
            hintData.HintInformation = new List<HintInformation>() { hintPosition1, hintPosition2 };
        }
         
        #endregion
    }
}
