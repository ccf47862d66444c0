/*
 * Describes the PDSS negative variant 2 in the same way as its siblings: the constructor sets the
 * inherited test fields and then calls Initialize. CalculateHintData maps bits 16, 17, 23 and 31
 * of parameter 0x2870:2 onto two LED hints. Availability is stricter than in variants 1 and 4. The
 * device must expose 10462:2, and the numeric value stored for 10462:7 must exist and be greater
 * than zero. The cached bit fields carry over between calls and start as false.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class PDSSNegativePositiveDirection2Test : BaseSafetyTest
    {
        /// <summary>
        /// Last known bits of 0x2870:2. They are updated only from a device read or from a result
        /// tagged "0x2870:002".
        /// </summary>
        private bool Bitpar2870Sub2Bit16Val;
        private bool Bitpar2870Sub2Bit17Val;
        private bool Bitpar2870Sub2Bit23Val;
        private bool Bitpar2870Sub2Bit31Val;

        public PDSSNegativePositiveDirection2Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Index 590 places this variant between 580 and 600 among the four PDSS tests, which
            // all share testNo "N22".
            this.testIndex = 590;
            this.testNo = "N22";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = Resources.PositiveDirectionDecelerationRampSCSArea;
            this.testNameForDialog = Resources.PDSSNegativePositiveDirection2TestName;
            this.testNameForVariable = "PDSS_Negative_Positive_direction_2";
            this.bitmapName = "PDSS.jpg";
            this.additionalDescription = Resources.PDSSNegativePositiveDirection2TestAdditionalDescription;
            this.barDisplayVariable = "bar PDSS";
            this.sBusControlBit = 22;
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "PDSS_Negative_Positive_direction_2";
            this.tosFile = SafetyTestTosResources.PDSS_Negative_Positive_direction_2;

            this.isDashLegendPresent = true;

            // One setting only: address 10472:1 paired with the number 1.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter> { new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472, 1),
                toolBase.CreateNumber(1))
            };

            // Runs after all fields are set, so it reads their final values.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var token1Address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(10462, 2);
            // The value of this address is read from the parameter storage, not from the device
            // adapter.
            var FunctionAOPLSCSAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(10462, 7);

            var FunctionAOPLSCSVal = this.parameterValueStorage.GetNumericValue(FunctionAOPLSCSAddress);
            // A missing value makes the test unavailable. The early return also keeps
            // IsGreaterThan from being called on null.
            if (FunctionAOPLSCSVal == null)
            {
                this.isTestAvailable = false;
                return;
            }
            // Both conditions must hold. Example: 10462:2 present and a value of 0 for 10462:7
            // gives unavailable. The same with a value of 1 gives available.
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(token1Address) && FunctionAOPLSCSVal.IsGreaterThan(0);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.PDSS_Negative_Positive_direction_2_650x350;
            // This is the id matched in the else branch, so results for this listed parameter
            // refresh the bits.
            this.hintData.LedsParameters = new List<string> { "0x2870:002" };

            // With no result passed in, the bits come straight from the device.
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
                // Any other id, or a blank one, skips the update and the LEDs reuse the previous
                // bits.
                if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                {
                    this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 16).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 17).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit31Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                }
            }
            // On only for bit 23 set with bits 16, 17 and 31 all clear. Bits 23 and 31 set light
            // neither LED.
            var hintInformation0 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit16Val && !Bitpar2870Sub2Bit17Val && Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.PDSSNegativePositivedirection2TestHintText1)
            };
            // On when bit 23 is set together with bit 16 or bit 17, whatever bit 31 is. Because
            // the first LED needs both 16 and 17 clear, at most one of the two LEDs is on.
            var hintInformation1 = new HintInformation()
            {
                LedStatus = (Bitpar2870Sub2Bit16Val || Bitpar2870Sub2Bit17Val) && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.PDSSNegativePositivedirection2TestHintText2)
            };

            // Text 1 hint first, then text 2 hint.
            this.hintData.HintInformation = new List<HintInformation>() { hintInformation0, hintInformation1 };
        }

    }
}
