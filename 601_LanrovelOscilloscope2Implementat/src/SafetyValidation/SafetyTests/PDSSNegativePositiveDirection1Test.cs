/*
 * Describes one negative PDSS test variant by filling the inherited test fields in the constructor
 * and then calling Initialize. EvaluateTestAvailability marks the test available whenever the
 * device exposes parameter 10462:2. CalculateHintData turns bits 16, 17, 23 and 31 of parameter
 * 0x2870:2 into two LED hints. The four bool fields keep those bits between calls, so a call with
 * an unrelated parameter result reuses the bits from the previous call. Before the first read the
 * bits are all false, so both LEDs are off.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;


namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class PDSSNegativePositiveDirection1Test : BaseSafetyTest
    {
        /// <summary>
        /// Cached bits of 0x2870:2. They are overwritten only by a device read or by a result whose
        /// id is "0x2870:002".
        /// </summary>
        private bool Bitpar2870Sub2Bit16Val;
        private bool Bitpar2870Sub2Bit17Val;
        private bool Bitpar2870Sub2Bit23Val;
        private bool Bitpar2870Sub2Bit31Val;

        public PDSSNegativePositiveDirection1Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // testIndex 580 sets this variant apart from the other three PDSS variants (590, 600,
            // 610), while testNo "N22" is the same for all four.
            this.testIndex = 580;
            this.testNo = "N22";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = Resources.PositiveDirectionDecelerationRamp;
            this.testNameForDialog = Resources.PDSSNegativePositiveDirection1TestName;
            this.testNameForVariable = "PDSS_Negative_Positive_direction_1";
            this.bitmapName = "PDSS.jpg";
            this.additionalDescription = Resources.PDSSNegativePositiveDirection1TestAdditionalDescription;
            this.barDisplayVariable = "bar PDSS";
            this.sBusControlBit = 22;
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "PDSS_Negative_Positive_direction_1";
            this.tosFile = SafetyTestTosResources.PDSS_Negative_Positive_direction_1;

            this.isDashLegendPresent = true;

            // Holds exactly one setting, which pairs address 10472:1 with the number 1.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter> { new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472, 1),
                toolBase.CreateNumber(1))
            };


            // Called after every field above is assigned, so anything it reads from them sees the
            // final values.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var switchingFrequecyAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(10462, 2);
            // Only the presence of 10462:2 is checked here. Its value is never read.
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(switchingFrequecyAddress);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.PDSS_Negative_Positive_direction_1_650x350;
            // This is the same id the else branch compares parameterId with, so results for the
            // listed LED parameter are the ones that refresh the bits.
            this.hintData.LedsParameters = new List<string> { "0x2870:002" };

            // A null result means no value was passed in, so all four bits are read from the
            // device through the storage.
            if (parameterResult == null)
            {
                IIndexAddress parameter_2870_Sub2 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromDevice(parameter_2870_Sub2, 16).IsEqualTo(1);
                this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromDevice(parameter_2870_Sub2, 17).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromDevice(parameter_2870_Sub2, 23).IsEqualTo(1);
                this.Bitpar2870Sub2Bit31Val = this.parameterValueStorage.ReadBitValueFromDevice(parameter_2870_Sub2, 31).IsEqualTo(1);
            }
            else
            {
                // A blank id or a result for any other parameter leaves the cached bits as they
                // were.
                if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                {
                    this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 16).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 17).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit31Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                }
            }
            // First LED is on when bit 23 is set and bits 16, 17 and 31 are clear. Example: only
            // bit 23 set gives true. Bits 23 and 31 set gives false here and also false for the
            // second LED.
            var hintInformation0 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit16Val && !Bitpar2870Sub2Bit17Val && Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.PDSSNegativePositivedirection1TestHintText1)
            };
            // Second LED is on when bit 23 is set and bit 16 or bit 17 is set, whatever bit 31 is.
            // Example: bits 16 and 23 set gives true here and false for the first LED. The !16 &&
            // !17 against 16 || 17 test means both LEDs are never on together.
            var hintInformation1 = new HintInformation()
            {
                LedStatus = (Bitpar2870Sub2Bit16Val || Bitpar2870Sub2Bit17Val) && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.PDSSNegativePositivedirection1TestHintText2)
            };

            // The list order puts the hint for text 1 first and the hint for text 2 second.
            this.hintData.HintInformation = new List<HintInformation>() { hintInformation0, hintInformation1 };
        }

    }
}
