/*
 * Defines the positive test entry for SS2. The constructor sets the same oscilloscope setting and
 * control bit SBusBit2 as the SS2 negative test, with its own index, names and template, then
 * calls Initialize. Availability is the presence of one device parameter. CalculateHintData
 * derives two LED hints from bits 23 and 18 of subindex 2 of the 2870 parameter. It keeps them in
 * fields, which only a null-result call or a subindex 2 result can change.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SS2PositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Stored across calls and initially false; with no read yet, the second hint evaluates to
        /// on.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val = false;
        private bool Bitpar2870Sub2Bit18Val = false;
        public SS2PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage,
            ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = 120;
            this.testNo = "P3";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = "";
            this.testNameForDialog = Resources.SS2PositiveTestName;

            // Fine to hardcode because this is English text
            this.testNameForVariable = "SS2_Positive";
            // Exactly one required setting: number 2 at index address (10472, 2).
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
          {
         new  SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472,2),
                toolBase.CreateNumber(2)),
          };

            this.bitmapName = "SS1_SS2.jpg";

            this.additionalDescription = Resources.SS2PositiveTestAdditionalDescription;


            this.barDisplayVariable = "";
            this.sBusControlBit = SSControlBit.SBusBit2;
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "SS2_Positive";
            this.tosFile = SafetyTestTosResources.SS2_Positive;
            this.isDashLegendPresent = true;
            // Placed last so Initialize sees every field assigned above.
            Initialize();
        }
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress bitpar3385Sub1Bit0Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (10395, 1);
            // The test counts as available whenever the device adapter has the parameter at
            // (10395, 1).
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(bitpar3385Sub1Bit0Address);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A fresh HintData on each call; earlier hints are not kept.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SS2_Positive_650x350;

            IIndexAddress bitpar2870Sub2Bit23Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (Constants.ParameterNumberFor2870, Constants.IndexForSubindex2);

            // Only the subindex 2 id is listed, since bits 23 and 18 both belong to it.
            hintData.LedsParameters = new List<string>() { Constants.ParameterId2870Sub2 };
            if (parameterResult == null)
            {
                // Without a result both bits are read from the device; the subindex 2 address is
                // reused for the bit 18 read.
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub2Bit23Address, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                Bitpar2870Sub2Bit18Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub2Bit23Address, Constants.Bit18).IsEqualTo(Constants.BitValue1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId))
            {
                // A subindex 2 result updates both flags from the same value; any other or blank
                // id updates neither.
                if (parameterId == Constants.ParameterId2870Sub2)
                {
                    Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                    Bitpar2870Sub2Bit18Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit18).IsEqualTo(Constants.BitValue1);
                }
            }

            // Example: bit 23 = 1, bit 18 = 0 makes this hint true and the next false; both 0
            // makes only the next true; bit 18 = 1 makes both false.
            HintInformation hintInformation1 = new HintInformation()
            {
                // LED 3 and LED 4 is on > 0 and 0
                LedStatus = Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit18Val,
                HintText = GetResolvedHintText(Resources.SS2PositiveTestHintText1)
            };

            HintInformation hintInformation2 = new HintInformation()
            {
                //LED3 and LED4 is off > 0 and 0
                LedStatus = !Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit18Val,
                HintText = GetResolvedHintText(Resources.SS2PositiveTestHintText2)
            };

            hintData.HintInformation = new List<HintInformation>()
            {
                hintInformation1,
                hintInformation2
            };
        }
    }
}
