/*
 * Defines the negative test entry for SS2. Its setup matches the SS1 tests except for control bit
 * SBusBit2, a different availability parameter, and its own names and template. Hints here depend
 * on subindex 2 of the 2870 parameter alone. Bits 23 and 31 are both read from that one subindex,
 * either from the device or from one parameter result. The flags persist in fields between calls
 * and are only changed by a null-result call or a result for subindex 2.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SS2NegativeTest : BaseSafetyTest
    {
        /// <summary>
        /// Both bits come from subindex 2 and start false, so before any read the second hint shows
        /// its LED as on.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val = false;
        private bool Bitpar2870Sub2Bit31Val = false;
        public SS2NegativeTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage,
            ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = 130;
            this.testNo = "N7";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = "";
            this.testNameForDialog = Resources.SS2NegativeTestName;

            // Fine to hardcode because this is English text
            this.testNameForVariable = "SS2_Negative";
            // The single required setting is the number 2 at index address (10472, 2), shared with
            // the other SS tests.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
          {
         new  SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472,2),
                toolBase.CreateNumber(2)),
          };

            this.bitmapName = "SS1_SS2.jpg";

            this.additionalDescription = Resources.SS2NegativeTestAdditionalDescription;


            this.barDisplayVariable = "";
            this.sBusControlBit = SSControlBit.SBusBit2;
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "SS2_Negative";
            this.tosFile = SafetyTestTosResources.SS2_Negative;
            this.isDashLegendPresent = true;
            // Runs after all fields are set, so it sees the final configuration.
            Initialize();
        }
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress bitpar3385Sub1Bit0Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (10395, 1);
            // Availability is just the presence of the parameter at (10395, 1) on the device
            // adapter.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(bitpar3385Sub1Bit0Address);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Rebuilt on every call, discarding previous hints.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SS2_Negative_650x350;

            IIndexAddress bitpar2870Sub2Bit23Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (Constants.ParameterNumberFor2870, Constants.IndexForSubindex2);

            // Only the subindex 2 id is listed, because both bits this test uses live in that one
            // parameter.
            hintData.LedsParameters = new List<string>() { Constants.ParameterId2870Sub2 };

            if (parameterResult == null)
            {
                // A null result refreshes both flags from the device; the same subindex 2 address
                // serves both reads.
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub2Bit23Address, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub2Bit23Address, Constants.Bit31).IsEqualTo(Constants.BitValue1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId))
            {
                // A result for any other id, or a blank id, leaves both flags as they were; a
                // subindex 2 result updates both together.
                if (parameterId == Constants.ParameterId2870Sub2)
                {
                    Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                    Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit31).IsEqualTo(Constants.BitValue1);
                }
            }


            // Example: bit 23 = 1, bit 31 = 0 gives this hint true and the next false; both bits 0
            // reverses that; bit 31 = 1 gives both false.
            HintInformation hintInformation1 = new HintInformation()
            {
                // LED 3 and LED 4 is on > 0 and 0
                LedStatus = Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SS2NegativeTestHintText1)
            };

            HintInformation hintInformation2 = new HintInformation()
            {
                // LED 3 and LED4 is off > 0 and 0
                LedStatus = !Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SS2NegativeTestHintText2)
            };

            hintData.HintInformation = new List<HintInformation>()
            {
                hintInformation1,
                hintInformation2
            };
        }
    }
}
