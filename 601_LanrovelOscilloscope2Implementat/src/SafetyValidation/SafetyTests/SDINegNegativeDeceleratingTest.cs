/*
 * Defines a negative safety test in its decelerating variant. Availability depends on two numeric
 * settings read from parameter 0x28BA subindexes 1 and 2, and on the device having subindex 3.
 * CalculateHintData reads bits 23, 24 and 31 of parameter 0x2870:002 into cached fields. The bits
 * come from the device when no result is passed, or from a result tagged with that id. They are
 * turned into two hint LEDs, of which at most one can be lit at a time.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SDINegNegativeDeceleratingTest : BaseSafetyTest
    {
        /// <summary>
        /// The three cached bits start false. They keep their values across calls whose parameter
        /// id does not match, so stale values can feed the LEDs.
        /// </summary>
        private bool Bitpar2870Sub2Bit31Val;
        private bool Bitpar2870Sub2Bit23Val;
        private bool Bitpar2870Sub2Bit24Val;

        public SDINegNegativeDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)

        {
            // This test shares test number N14 with the from-standstill variant; testIndex 550
            // distinguishes that one.
            this.testIndex = 540;
            this.testNo = "N14";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = Resources.Decelerating;
            this.testNameForDialog = Resources.SDInegNegativeDeceleratingTestName;
            this.testNameForVariable = "SDIneg_Negative_Decelerating";
            this.bitmapName = "SDI.jpg";
            this.additionalDescription = Resources.SDInegNegativeDeceleratingTestAdditionalDescription;
            this.barDisplayVariable = "";
            this.sBusControlBit = 0x08;
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SDIneg_Negative_Decelerating";
            this.tosFile = SafetyTestTosResources.SDIneg_Negative_Decelerating;
            this.isDashLegendPresent = true;
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            IIndexAddress address1 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28BA, 1);
            IIndexAddress address2 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28BA, 2);
            IIndexAddress address3 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28BA, 3);

            // A null from storage for either setting makes the test unavailable at once, and the
            // device is never asked about subindex 3.
            INumber p1 = this.parameterValueStorage.GetNumericValue(address1);
            INumber pA = this.parameterValueStorage.GetNumericValue(address2);
            if (pA == null || p1 == null)
            {
                this.isTestAvailable = false;
                return;
            }

            // The test is available only when subindex 3 exists, the subindex 2 value is above
            // zero, and the subindex 1 value is 0 or 1. For example, 5 with 1 qualifies, while 5
            // with 2 and 0 with 1 do not. Those two rejected cases are exactly ones the
            // from-standstill test accepts.
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(address3) &&
                                   (pA.IsGreaterThan(0) && (p1.IsEqualTo(0) || p1.IsEqualTo(1)));
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.SDIneg_Negative_Decelerating_650x350;

            // Keep this id equal to the string compared below and to the 0x2870, 2 address used
            // for device reads.
            this.hintData.LedsParameters = new List<string>
            {
                "0x2870:002"
            };

            if (parameterResult == null)
            {
                // One address object serves all three bit reads, since they share the same
                // parameter.
                IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                this.Bitpar2870Sub2Bit23Val =
                    this.parameterValueStorage.ReadBitValueFromDevice(address, 23).IsEqualTo(1);
                this.Bitpar2870Sub2Bit24Val =
                    this.parameterValueStorage.ReadBitValueFromDevice(address, 24).IsEqualTo(1);
                this.Bitpar2870Sub2Bit31Val =
                    this.parameterValueStorage.ReadBitValueFromDevice(address, 31).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) &&
                     parameterId == "0x2870:002")
            {
                // These reads come in a different order from the device branch. Each bit still
                // lands in its own field, so the outcome is the same.
                this.Bitpar2870Sub2Bit31Val =
                    this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val =
                    this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                this.Bitpar2870Sub2Bit24Val =
                    this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 24).IsEqualTo(1);
            }

            // A set bit 31 turns this LED off; otherwise it follows bit 23.
            var hintInformation1 = new HintInformation
            {
                LedStatus = this.Bitpar2870Sub2Bit23Val && !this.Bitpar2870Sub2Bit31Val,
                HintText = this.GetResolvedHintText(Resources.SDInegNegativeDeceleratingTestHintText1)
            };

            // This LED is lit only when bit 24 is set and bits 23 and 31 are clear, so bit 23
            // takes precedence. For example, bits 23, 24 and 31 at 1, 1, 0 light only the first
            // LED, and at 0, 1, 0 light only the second. With bit 31 at 1, neither is lit.
            var hintInformation2 = new HintInformation
            {
                LedStatus = this.Bitpar2870Sub2Bit24Val && !this.Bitpar2870Sub2Bit23Val && !this.Bitpar2870Sub2Bit31Val,
                HintText = this.GetResolvedHintText(Resources.SDInegNegativeDeceleratingTestHintText2)
            };

            // The list order fixes which text is hint one and which is hint two.
            this.hintData.HintInformation = new List<HintInformation>
            {
                hintInformation1,
                hintInformation2
            };
        }
    }
}
