/*
 * Configures one safety test through base-class fields, with one required oscilloscope setting and
 * a control bit of 22, then calls Initialize. The test is available when the device reports the
 * parameter at (10462, 2). CalculateHintData reads four bits of address (10352, 2). It takes them
 * from the device when no result is given, or from a result tagged "0x2870:002". The bits are kept
 * in fields across calls and turned into two LED states with their hint texts.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class PDSSNegativeNegativeDirection5Test : BaseSafetyTest
    {
        /// <summary>
        /// The four bit fields record whether bits 16, 17, 23 and 31 of (10352, 2) were 1 at the
        /// last read. They start false and keep their values when a call brings a result for
        /// another id.
        /// </summary>
        private bool Bitpar2870Sub2Bit16Val;

        private bool Bitpar2870Sub2Bit17Val;

        private bool Bitpar2870Sub2Bit23Val;

        private bool Bitpar2870Sub2Bit31Val;

        public PDSSNegativeNegativeDirection5Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = 620;
            // The direction 6, 7 and 8 tests share testNo "N22". testIndex (620 here), the variant
            // and the names tell them apart.
            this.testNo = "N22";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = Resources.NegativeDirectionDecelerationRamp;
            this.testNameForDialog = Resources.PDSSNegativeNegativeDirection5TestName;
            this.testNameForVariable = "PDSS_Negative_Negative_direction_5";
            this.bitmapName = "PDSS.jpg";
            this.additionalDescription = Resources.PDSSNegativeNegativeDirection5TestAdditionalDescription;
            this.barDisplayVariable = "bar PDSS";
            // Set to 22 here; OmsPositiveTest leaves this field unassigned.
            this.sBusControlBit = new int?(22);
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "PDSS_Negative_Negative_direction_5";
            this.tosFile = SafetyTestTosResources.PDSS_Negative_Negative_direction_5;
            this.isDashLegendPresent = true;
            // Pairs address (10472, 1) with the number 1. The OMS test instead uses subindex 2
            // with the value 2.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
            {
                new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]{10472, 1}), this.toolBase.CreateNumber(1))
            };
            // Runs only after every field above is set.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            IIndexAddress indexAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
            {
                10462,
                2
            });
            // Availability rests on a single presence check; no parameter value is read.
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.PDSS_Negative_Negative_direction_5_650x350;
            this.hintData.LedsParameters = new List<string>()
            {
                "0x2870:002"
            };
            // With no result, all four bits come from one device address, (10352, 2). In
            // hexadecimal this is 0x2870, which matches the LED parameter id.
            if (parameterResult == null)
            {
                IIndexAddress indexAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
                {
                    10352,
                    2
                });
                this.Bitpar2870Sub2Bit16Val = (this.parameterValueStorage.ReadBitValueFromDevice(indexAddress, 16).IsEqualTo(1));
                this.Bitpar2870Sub2Bit17Val = (this.parameterValueStorage.ReadBitValueFromDevice(indexAddress, 17).IsEqualTo(1));
                this.Bitpar2870Sub2Bit23Val = (this.parameterValueStorage.ReadBitValueFromDevice(indexAddress, 23).IsEqualTo(1));
                this.Bitpar2870Sub2Bit31Val = (this.parameterValueStorage.ReadBitValueFromDevice(indexAddress, 31).IsEqualTo(1));
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // Only a result whose id is exactly "0x2870:002" updates the bits. A null,
                // whitespace or other id skips this block, and the hints are built from the
                // earlier values.
                this.Bitpar2870Sub2Bit16Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 16).IsEqualTo(1));
                this.Bitpar2870Sub2Bit17Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 17).IsEqualTo(1));
                this.Bitpar2870Sub2Bit23Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1));
                this.Bitpar2870Sub2Bit31Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1));
            }
            // On only for the pattern 16 = 0, 17 = 0, 23 = 1, 31 = 0. If bit 31 is 1, this LED
            // stays off even when the other three bits fit.
            HintInformation hintInformation = new HintInformation
            {
                LedStatus = (!this.Bitpar2870Sub2Bit16Val && !this.Bitpar2870Sub2Bit17Val && this.Bitpar2870Sub2Bit23Val && !this.Bitpar2870Sub2Bit31Val),
                HintText = this.GetResolvedHintText(Resources.PDSSNegativeNegativedirection5TestHintText1)
            };
            // On when bit 23 is 1 and either bit 16 or bit 17 is 1; bit 31 is ignored. The first
            // LED needs both 16 and 17 to be 0, so at most one LED is lit, and bit 23 = 0 turns
            // both off. For example, 16 = 1, 17 = 0, 23 = 1 lights only this one.
            HintInformation hintInformation2 = new HintInformation
            {
                LedStatus = ((this.Bitpar2870Sub2Bit16Val || this.Bitpar2870Sub2Bit17Val) && this.Bitpar2870Sub2Bit23Val),
                HintText = this.GetResolvedHintText(Resources.PDSSNegativeNegativedirection5TestHintText2)
            };
            this.hintData.HintInformation = new List<HintInformation>
            {
                hintInformation,
                hintInformation2
            };
        }
    }
}
