/*
 * Defines the PDSS negative variant 3. The constructor sets the inherited test fields and ends by
 * calling Initialize. The test is available only when the device exposes 10462:2 and the stored
 * numeric value of 10462:7 exists and is greater than zero. CalculateHintData refreshes four
 * cached bits of parameter 0x2870:2, either from the device or from a matching parameter result,
 * and derives two mutually exclusive LED hints from them. The cached bits persist between calls
 * and are false until first read.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class PDSSNegativePositiveDirection3Test : BaseSafetyTest
    {
        /// <summary>
        /// Bits 16, 17, 23 and 31 of 0x2870:2 as last read. A result for another parameter does not
        /// change them.
        /// </summary>
        private bool Bitpar2870Sub2Bit16Val;
        private bool Bitpar2870Sub2Bit17Val;
        private bool Bitpar2870Sub2Bit23Val;
        private bool Bitpar2870Sub2Bit31Val;

        public PDSSNegativePositiveDirection3Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Index 600 follows 590 and comes before 610. The shared testNo "N22" does not tell
            // the four variants apart.
            this.testIndex = 600;
            this.testNo = "N22";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = Resources.PositiveDirectionSCSLimit;
            this.testNameForDialog = Resources.PDSSNegativePositiveDirection3TestName;
            this.testNameForVariable = "PDSS_Negative_Positive_direction_3";
            this.bitmapName = "PDSS.jpg";
            this.additionalDescription = Resources.PDSSNegativePositiveDirection3TestAdditionalDescription;
            this.barDisplayVariable = "bar PDSS";
            this.sBusControlBit = 22;
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "PDSS_Negative_Positive_direction_3";
            this.tosFile = SafetyTestTosResources.PDSS_Negative_Positive_direction_3;

            this.isDashLegendPresent = true;

            // The list contains a single setting, address 10472:1 with the number 1.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter> { new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472, 1),
                toolBase.CreateNumber(1))
            };

            // Must stay after the assignments above, so that it sees their final values.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var token1Address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(10462, 2);
            // Read through parameterValueStorage rather than the device adapter, while 10462:2 is
            // only checked for presence.
            var FunctionAOPLSCSAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(10462, 7);

            var FunctionAOPLSCSVal = this.parameterValueStorage.GetNumericValue(FunctionAOPLSCSAddress);
            // No stored value means not available. Returning early avoids calling IsGreaterThan on
            // null.
            if (FunctionAOPLSCSVal == null)
            {
                this.isTestAvailable = false;
                return;
            }
            // Example: a value of 2 with 10462:2 present gives available. A value of 0, or 10462:2
            // absent, gives unavailable.
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(token1Address) && FunctionAOPLSCSVal.IsGreaterThan(0);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.PDSS_Negative_Positive_direction_3_650x350;
            // Same id the else branch checks, so only results for this LED parameter update the
            // bits.
            this.hintData.LedsParameters = new List<string> { "0x2870:002" };

            // A null result triggers a direct device read of all four bits.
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
                // When the id is blank or names another parameter, the bits from the earlier call
                // are used unchanged.
                if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                {
                    this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 16).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 17).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit31Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                }
            }
            // Needs bit 23 set and bits 16, 17 and 31 clear. Example: only bit 23 set gives true.
            var hintInformation0 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit16Val && !Bitpar2870Sub2Bit17Val && Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.PDSSNegativePositivedirection3TestHintText1)
            };
            // Needs bit 23 set and at least one of bits 16 or 17 set. Example: bits 17 and 23 set
            // gives true here and false for the first LED.
            var hintInformation1 = new HintInformation()
            {
                LedStatus = (Bitpar2870Sub2Bit16Val || Bitpar2870Sub2Bit17Val) && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.PDSSNegativePositivedirection3TestHintText2)
            };

            // The hint for text 1 comes first in the list, then the hint for text 2.
            this.hintData.HintInformation = new List<HintInformation>() { hintInformation0, hintInformation1 };
        }

    }
}
