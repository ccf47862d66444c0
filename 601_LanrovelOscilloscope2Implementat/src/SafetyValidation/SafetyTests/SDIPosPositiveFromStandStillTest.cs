/*
 * Defines one positive safety test for the given safety function. The constructor fixes the test's
 * identity. EvaluateTestAvailability decides from stored configuration values and one existence
 * check whether the test can be offered. CalculateHintData turns bits 6 and 23 of parameter
 * 10352:2 into two hint LEDs. It reads those bits from the device or from a pushed parameter
 * result and keeps them in fields between calls, so an update for some other parameter reuses the
 * last bits read.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// class for SDIPos_Positive_From_standstill
    /// </summary>
    public class SDIPosPositiveFromStandStillTest : BaseSafetyTest
    {
        #region private fields
        /// <summary>
        /// Last known state of bit 6 of 0x2870:002. It is false until CalculateHintData first reads
        /// it, and it keeps its value when an update carries nothing for that parameter.
        /// </summary>
        private bool Bitpar2870Sub2Bit6Val;
        /// <summary>
        /// Last known state of bit 23 of the same parameter, with the same lifetime as the bit 6
        /// field.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SDIPosPositiveFromStandStillTest"/> class.
        /// </summary>
        public SDIPosPositiveFromStandStillTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Index and number are fixed for this class, while both function names come from the
            // safety function passed in.
            testIndex = 490;
            testNo = "P16";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.SDIposPositiveFromStandStillTestName;
            testNameForVariable = "SDIpos_Positive_From_standstill";
            bitmapName = "SDI.jpg";
            additionalDescription = Resources.SDIposPositiveFromStandStillTestAdditionalDescription;
            barDisplayVariable = string.Empty;
            sBusControlBit = 7;
            invOfChannelFour = string.Empty;
            oscilloscopeTemplateFileName = "SDIpos_Positive_From_standstill";
            tosFile = SafetyTestTosResources.SDIpos_Positive_From_standstill;
            isManualMovementEnabled = false;
            #region Tracking Steps
            // Called last, once every field above has been assigned, so base setup sees this
            // test's values rather than defaults.
            Initialize();
            #endregion
        }
        #endregion
       
        /// <summary>
        /// set up the test availability
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            // Subindices 1 and 2 of parameter 10426 supply values; subindex 3 is only checked for
            // existence on the device.
            IIndexAddress parameter10426_1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 1);
            IIndexAddress parameter10426_2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 2);
            IIndexAddress parameter_SDIPosActualValue = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 3);  //SDIposActPos_2

            INumber s_StoInpConfig = parameterValueStorage.GetNumericValue(parameter10426_1);
            INumber s_SbcInpConfig = parameterValueStorage.GetNumericValue(parameter10426_2);

            // If either stored value is missing, the test is unavailable and the device adapter is
            // never queried.
            if (s_SbcInpConfig != null && s_StoInpConfig != null)
            {
                bool isParameterAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter_SDIPosActualValue); //Checks whether parameterActPos_2 present in MOC
                // The test needs subindex 3 on the device plus one of two settings. For example,
                // 10426:2 = 0 with 10426:1 = 5 gives true; 10426:2 = 1 with 10426:1 = 0 gives
                // false.
                isTestAvailable = isParameterAvailable && (s_SbcInpConfig.IsEqualTo(0) || (s_StoInpConfig.IsEqualTo(1)));
            }
            else
                isTestAvailable = false;
        }

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData replaces the previous one on every call; only the two bit fields
            // carry over.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SDIpos_Positive_From_Standstill_650x350;

            // 0x2870 is 10352 in decimal, so this id names the same parameter read from the device
            // below.
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            //Compute Values of Parameter 0x2870:02
            if (parameterResult == null)
            {
                IIndexAddress parameter10352_2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);//Act Sel Req VALUES
                Bitpar2870Sub2Bit6Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_2, 6).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_2, 23).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // A pushed result with any other id skips both branches, and the hints are built
                // from the bits stored by an earlier call.
                Bitpar2870Sub2Bit6Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 6).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
            }

            //Bit 0x2870:0:002:06 SBC-2 off
            HintInformation hintInformation1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit6Val,
                HintText = GetResolvedHintText(Resources.SDIposPositiveFromstandstillTestHintText1)
            };

            //Bit 0x2870:0:002:06 SBC-2 ON AND Bit 0x2870:0:002:23 STO1 ON
            HintInformation hintInformation2 = new HintInformation()
            {
                LedStatus = Bitpar2870Sub2Bit6Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SDIposPositiveFromstandstillTestHintText2)
            };

            // Hint 1 lights while bit 6 is clear, and hint 2 while bits 6 and 23 are both set.
            // With bit 6 set and bit 23 clear neither lights, and the two never light together.
            hintData.HintInformation = new List<HintInformation>() { hintInformation1, hintInformation2 };
        }       
    }
}
