/*
 * Configures one safety test through base-class fields, with one required oscilloscope setting and
 * a control bit of 22, then calls Initialize. The test is available only if the storage holds a
 * value above zero at (10462, 6) and the device reports (10462, 2). CalculateHintData caches four
 * bits of address (10352, 2) in fields. They are read from the device when no result is passed, or
 * from a result tagged "0x2870:002". The cached bits become two LED states, and at most one of
 * them is on.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class PDSSNegativeNegativeDirection7Test : BaseSafetyTest
    {
        /// <summary>
        /// The four bit fields record whether bits 16, 17, 23 and 31 of (10352, 2) were 1 at the
        /// last read. They default to false and persist across calls, so an unmatched result leaves
        /// them unchanged.
        /// </summary>
        private bool Bitpar2870Sub2Bit16Val;

        private bool Bitpar2870Sub2Bit17Val;

        private bool Bitpar2870Sub2Bit23Val;

        private bool Bitpar2870Sub2Bit31Val;

        public PDSSNegativeNegativeDirection7Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = 640;
            // Same testNo as the direction 5, 6 and 8 tests; testIndex 640 and the variant tell
            // this one apart.
            this.testNo = "N22";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = Resources.NegativeDirectionSCSLimit;
            this.testNameForDialog = Resources.PDSSNegativeNegativeDirection7TestName;
            this.testNameForVariable = "PDSS_Negative_Negative_direction_7";
            this.bitmapName = "PDSS.jpg";
            this.additionalDescription = Resources.PDSSNegativeNegativeDirection7TestAdditionalDescription;
            this.barDisplayVariable = "bar PDSS";
            // Set to 22 as in the other PDSS direction tests; OmsPositiveTest leaves it
            // unassigned.
            this.sBusControlBit = new int?(22);
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "PDSS_Negative_Negative_direction_7";
            this.tosFile = SafetyTestTosResources.PDSS_Negative_Negative_direction_7;
            this.isDashLegendPresent = true;
            // The oscilloscope setup pairs address (10472, 1) with the number 1.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
            {
                new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]{10472, 1}), this.toolBase.CreateNumber(1))
            };
            // Placed after all assignments so that the fields are already set when it runs.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            IIndexAddress indexAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
            {
                10462,
                2
            });
            IIndexAddress indexAddress2 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
            {
                10462,
                6
            });
            // Read through the parameter storage, not the device adapter used for the presence
            // check below.
            INumber numericValue = this.parameterValueStorage.GetNumericValue(indexAddress2);
            // With no stored value, the test is unavailable and the presence check is skipped.
            if (numericValue == null)
            {
                this.isTestAvailable = false;
                return;
            }
            // Needs both the parameter and a positive value. A value of 0 yields false even if
            // (10462, 2) is present, and a value of 2 with the parameter present yields true. A
            // false HasParameter short-circuits the comparison.
            this.isTestAvailable = (this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress) && numericValue.IsGreaterThan(0));
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Each call builds a new HintData rather than editing the old one.
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.PDSS_Negative_Negative_direction_7_650x350;
            this.hintData.LedsParameters = new List<string>()
            {
                "0x2870:002"
            };
            // With a null result, the four bits are read from the device at (10352, 2). 10352 in
            // hexadecimal is 0x2870, which matches the LED id.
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
                // Only the exact id "0x2870:002" gets here. Null, whitespace or other ids leave
                // the last values in place.
                this.Bitpar2870Sub2Bit16Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 16).IsEqualTo(1));
                this.Bitpar2870Sub2Bit17Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 17).IsEqualTo(1));
                this.Bitpar2870Sub2Bit23Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1));
                this.Bitpar2870Sub2Bit31Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1));
            }
            // Requires bit 23 = 1 with bits 16, 17 and 31 all 0; bit 31 = 1 alone is enough to
            // turn this LED off.
            HintInformation hintInformation = new HintInformation
            {
                LedStatus = (!this.Bitpar2870Sub2Bit16Val && !this.Bitpar2870Sub2Bit17Val && this.Bitpar2870Sub2Bit23Val && !this.Bitpar2870Sub2Bit31Val),
                HintText = this.GetResolvedHintText(Resources.PDSSNegativeNegativedirection7TestHintText1)
            };
            // Requires bit 23 = 1 and at least one of bits 16 and 17. For example, 16 = 1, 17 = 1,
            // 23 = 1 lights only this LED. Since the first LED needs both of those bits at 0, the
            // two LEDs are never on together.
            HintInformation hintInformation2 = new HintInformation
            {
                LedStatus = ((this.Bitpar2870Sub2Bit16Val || this.Bitpar2870Sub2Bit17Val) && this.Bitpar2870Sub2Bit23Val),
                HintText = this.GetResolvedHintText(Resources.PDSSNegativeNegativedirection7TestHintText2)
            };
            this.hintData.HintInformation = new List<HintInformation>
            {
                hintInformation,
                hintInformation2
            };
        }
    }
}
