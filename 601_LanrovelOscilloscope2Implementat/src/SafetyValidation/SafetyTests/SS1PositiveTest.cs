/*
 * Defines the positive test entry for SS1. It sets the same oscilloscope setting, bitmap and
 * control bit as the SS1 negative test, but with its own index, names, template and hint texts.
 * Availability is the presence of one device parameter. CalculateHintData derives two LED hints
 * from bit 23 of subindex 2 and bit 0 of subindex 1 of the 2870 parameter. Those bits are kept in
 * fields across calls, so a partial update from one parameter result combines with the other bit's
 * last known value.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SS1PositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Persisted between CalculateHintData calls; both false until first read, which switches
        /// the second hint on by default.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val = false;
        private bool Bitpar2870Sub1Bit0Val = false;
        public SS1PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage,
            ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = 80;
            this.testNo = "P2";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = "";
            this.testNameForDialog = Resources.SS1PostiveTestName;

            // Fine to hardcode because this is English text
            this.testNameForVariable = "SS1_Positive";
            // One required oscilloscope setting: the number 2 written to index address (10472, 2).
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
          {
         new  SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472,2),
                toolBase.CreateNumber(2)),
          };

            this.bitmapName = "SS1_SS2.jpg";

            this.additionalDescription = Resources.SS1PositiveAdditionalDescription;


            this.barDisplayVariable = "";
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "SS1_Positive";
            this.tosFile = SafetyTestTosResources.SS1_Positive;

            this.sBusControlBit = SSControlBit.SBusBit1;
            this.isDashLegendPresent = true;
            // Initialize comes after all assignments, so it works on the completed field set.
            Initialize();
        }
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress bitpar3383Sub1Bit0Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (10391, 1);
            // The test is offered only if the device adapter reports the parameter at (10391, 1).
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(bitpar3383Sub1Bit0Address);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Replaced wholesale on each call; nothing from a previous hint list survives.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SS1_Positive_650x350;

            IIndexAddress bitpar2870Sub2Bit23Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (Constants.ParameterNumberFor2870, Constants.IndexForSubindex2);

            IIndexAddress bitpar2870Sub1Bit0Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
               (Constants.ParameterNumberFor2870, Constants.IndexForSubindex1);

            // Lists subindex 1 and subindex 2, matching the ids the result branch accepts.
            hintData.LedsParameters = new List<string>() { Constants.ParameterId2870Sub1, Constants.ParameterId2870Sub2 };
            if (parameterResult == null)
            {
                // A null result means a full refresh: both bits are read directly from the device.
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub2Bit23Address, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                Bitpar2870Sub1Bit0Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub1Bit0Address, Constants.Bit0).IsEqualTo(Constants.BitValue1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId))
            {
                // Only the bit belonging to the matching id is updated; the other flag keeps its
                // earlier value, and an unmatched or blank id changes neither.
                if (parameterId == Constants.ParameterId2870Sub1)
                {
                    Bitpar2870Sub1Bit0Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit0).IsEqualTo(Constants.BitValue1);
                }
                else if (parameterId == Constants.ParameterId2870Sub2)
                {
                    Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                }
            }

            // Worked cases: bit 23 = 1, bit 0 = 0 makes this hint true and the next false; both 0
            // swaps that; bit 0 = 1 leaves both false. Both hints cannot be true at once.
            HintInformation hintInformation1 = new HintInformation()
            {
                // LED 3 and LED 4 is on > 0 and 0
                LedStatus = Bitpar2870Sub2Bit23Val && !Bitpar2870Sub1Bit0Val,
                HintText = GetResolvedHintText(Resources.SS1PositiveTestHintText1)
            };

            HintInformation hintInformation2 = new HintInformation()
            {
                // LED 3 and LED4 is off > 0 and 0
                LedStatus = !Bitpar2870Sub2Bit23Val && !Bitpar2870Sub1Bit0Val,
                HintText = GetResolvedHintText(Resources.SS1PositiveTestHintText2)
            };

            hintData.HintInformation = new List<HintInformation>()
            {
                hintInformation1,
                hintInformation2
            };
        }
    }
}
