/*
 * Defines the from-standstill variant of a negative safety test. It is offered when the device has
 * parameter 0x28BA subindex 3 and the stored settings at subindexes 1 and 2 meet a from-standstill
 * condition. CalculateHintData reads bits 7 and 31 of parameter 0x2870:002. The bits come from the
 * device when the result is null, or from a result whose id matches. They are cached in fields and
 * mapped to two hint LEDs that never light together.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SDINegNegativeFromStandstill:BaseSafetyTest
    {
        /// <summary>
        /// Cached bits, false until first read. A call with a non-matching id leaves them
        /// unchanged.
        /// </summary>
        private bool Bitpar2870Sub2Bit7Val;
        private bool Bitpar2870Sub2Bit31Val;

        public SDINegNegativeFromStandstill(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)

        {
            // Shares test number N14 with the decelerating variant, which uses testIndex 540.
            this.testIndex = 550;
            this.testNo = "N14";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant =Resources.FromStandstill;
            this.testNameForDialog = Resources.SDInegNegativeFromStandStillTestName;
            this.testNameForVariable = "SDIneg_Negative_From_standstill";
            this.bitmapName = "SDI.jpg";
            this.additionalDescription = Resources.SDInegNegativeFromStandStillTestAdditionalDescription;
            this.barDisplayVariable = "";
            this.sBusControlBit = 0x08;
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SDIneg_Negative_From_standstill";
            this.tosFile = SafetyTestTosResources.SDIneg_Negative_From_standstill;
            this.isDashLegendPresent = true;
            // Runs after all settings above are in place.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            IIndexAddress address1 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28BA, 1);
            IIndexAddress address2 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28BA, 2);
            IIndexAddress address3 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28BA, 3);

            INumber p1 = this.parameterValueStorage.GetNumericValue(address1);
            INumber pA = this.parameterValueStorage.GetNumericValue(address2);
            // If storage returns null for either setting, the test is marked unavailable and the
            // device check is skipped.
            if (pA == null || p1 == null)
            {
                this.isTestAvailable = false;
                return;
            }
            // The test is available when subindex 3 exists and either the subindex 2 value is 0 or
            // the subindex 1 value is 2. For example, 0 with 1 qualifies, 4 with 2 qualifies, and
            // 4 with 1 does not. The last case is one the decelerating test accepts.
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(address3) &&
                                   (pA.IsEqualTo(0) || p1.IsEqualTo(2));
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.SDIneg_Negative_From_Standstill_650x350;

            // Must match the id compared in the else branch and the address built for device
            // reads.
            this.hintData.LedsParameters = new List<string>
            {
                "0x2870:002"
            };

            if (parameterResult == null)
            {
                // Both bits are read from the same address object.
                IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                this.Bitpar2870Sub2Bit7Val =
                    this.parameterValueStorage.ReadBitValueFromDevice(address, 7).IsEqualTo(1);
                this.Bitpar2870Sub2Bit31Val =
                    this.parameterValueStorage.ReadBitValueFromDevice(address, 31).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) &&
                     parameterId == "0x2870:002")
            {
                // Only a result tagged "0x2870:002" refreshes the bits; other ids keep the cached
                // ones.
                this.Bitpar2870Sub2Bit7Val =
                    this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 7).IsEqualTo(1);
                this.Bitpar2870Sub2Bit31Val =
                    this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
            }

            // With bit 31 clear, exactly one of the two LEDs is lit, chosen by bit 7. A clear bit
            // 7 lights this one.
            var hintInformation1 = new HintInformation
            {
                LedStatus = !this.Bitpar2870Sub2Bit7Val && !this.Bitpar2870Sub2Bit31Val,
                HintText = this.GetResolvedHintText(Resources.SDInegNegativeFromstandstillTestHintText1)
            };

            // A set bit 7 lights this LED instead. A set bit 31 turns both off whatever bit 7
            // holds, so bits 7 and 31 at 1, 1 show no LED at all.
            var hintInformation2 = new HintInformation
            {
                LedStatus = this.Bitpar2870Sub2Bit7Val && !this.Bitpar2870Sub2Bit31Val,
                HintText = this.GetResolvedHintText(Resources.SDInegNegativeFromstandstillTestHintText2)
            };

            this.hintData.HintInformation = new List<HintInformation>
            {
                hintInformation1,
                hintInformation2
            };
        }
    }
}
