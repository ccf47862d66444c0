/*
 * Sets up the PDSS negative variant 4. The constructor assigns the inherited test description
 * fields and then calls Initialize. The test counts as available whenever the device adapter
 * reports parameter 10462:2, and no value is checked. CalculateHintData reads bits 16, 17, 23 and
 * 31 of 0x2870:2 into fields and builds two LED hints, at most one of them lit. The fields keep
 * their values across calls and are false before the first read.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class PDSSNegativePositiveDirection4Test : BaseSafetyTest
    {
        /// <summary>
        /// Cached status bits of 0x2870:2. They change only on a device read or a result for
        /// "0x2870:002".
        /// </summary>
        private bool Bitpar2870Sub2Bit16Val;
        private bool Bitpar2870Sub2Bit17Val;
        private bool Bitpar2870Sub2Bit23Val;
        private bool Bitpar2870Sub2Bit31Val;

        public PDSSNegativePositiveDirection4Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Index 610 is the highest of the four PDSS variants, 580 through 610, which share
            // testNo "N22".
            this.testIndex = 610;
            this.testNo = "N22";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = Resources.PositiveDirectionPositionLimit;
            this.testNameForDialog = Resources.PDSSNegativePositiveDirection4TestName;
            this.testNameForVariable = "PDSS_Negative_Positive_direction_4";
            this.bitmapName = "PDSS.jpg";
            this.additionalDescription = Resources.PDSSNegativePositiveDirection4TestAdditionalDescription;
            this.barDisplayVariable = "bar PDSS";
            this.sBusControlBit = 22;
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "PDSS_Negative_Positive_direction_4";
            this.tosFile = SafetyTestTosResources.PDSS_Negative_Positive_direction_4;

            this.isDashLegendPresent = true;

            // Exactly one setting: address 10472:1 paired with the number 1.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter> { new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472, 1),
                toolBase.CreateNumber(1))
            };

            // Placed last so that it observes every field assigned above.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var switchingFrequecyAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(10462, 2);
            // Availability rests only on the parameter's presence, not on any value.
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(switchingFrequecyAddress);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.PDSS_Negative_Positive_direction_4_650x350;
            // The else branch compares parameterId with this same string, tying the LED parameter
            // to the bit refresh.
            this.hintData.LedsParameters = new List<string> { "0x2870:002" };

            // Without a result, the four bits are fetched from the device.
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
                // A blank or different id leaves the cached bits untouched, so the LEDs reflect
                // the last refresh.
                if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                {
                    this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 16).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 17).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit31Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                }
            }
            // Lit for bit 23 set with bits 16, 17 and 31 clear. Bits 23 and 31 both set leave both
            // LEDs dark.
            var hintInformation0 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit16Val && !Bitpar2870Sub2Bit17Val && Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.PDSSNegativePositivedirection4TestHintText1)
            };
            // Lit for bit 23 set together with bit 16 or bit 17. Bit 31 plays no part, and this
            // LED never lights together with the first.
            var hintInformation1 = new HintInformation()
            {
                LedStatus = (Bitpar2870Sub2Bit16Val || Bitpar2870Sub2Bit17Val) && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.PDSSNegativePositivedirection4TestHintText2)
            };

            // Hint for text 1 first, then hint for text 2.
            this.hintData.HintInformation = new List<HintInformation>() { hintInformation0, hintInformation1 };
        }

    }
}
