/*
 * Defines a positive safety test whose settings are fixed in the constructor. The test counts as
 * available when the device has parameter 0x28D8 subindex 2. Its one hint LED follows bit 13 of
 * parameter 0x2870:002. CalculateHintData rebuilds the hint data on every call. It reads the bit
 * from the device when no parameter result is passed, or from a passed result tagged "0x2870:002",
 * and keeps it in a field that later calls with other ids reuse.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SCA2PositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Last value read for bit 13. It is false until the first read and keeps its value across
        /// calls whose parameter id does not match.
        /// </summary>
        private bool Bitpar2870Sub2Bit13Val;

        public SCA2PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Neighbouring SCA tests are spaced by 10 (SCA3 uses 800, SCA4 uses 810).
            this.testIndex = 790;
            this.testNo = "P19";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = "";
            this.testNameForDialog = Resources.SCA2PositiveTestName;
            this.testNameForVariable = "SCA2_Positive";
            this.bitmapName = "SCA.jpg";
            this.additionalDescription = Resources.SCA2PositiveTestAdditionalDescription;
            this.barDisplayVariable = "bar SCA2";
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SCA2_Positive";
            this.tosFile = SafetyTestTosResources.SCA2_Positive;
            this.isDashLegendPresent = true;
            // Runs only after every field above is assigned.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            // Subindex 2 matches the SCA number here; SCA3 and SCA4 check subindexes 3 and 4.
            IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28D8, 2);
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.SCAx_Positive_650x350;

            // This id must stay identical to the string tested in the else branch and to the
            // address built in the null branch, or the LED source and the refresh trigger drift
            // apart.
            this.hintData.LedsParameters = new List<string>
            {
                "0x2870:002"
            };

            if (parameterResult == null)
            {
                IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                this.Bitpar2870Sub2Bit13Val =
                    this.parameterValueStorage.ReadBitValueFromDevice(address, 13).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) &&
                     parameterId == "0x2870:002")
            {
                // A null or different id skips both branches, so the cached bit and the LED keep
                // their previous state.
                this.Bitpar2870Sub2Bit13Val =
                    this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 13).IsEqualTo(1);
            }

            // The LED is the inverse of the bit. A bit reading 1 gives LedStatus false, and any
            // other value gives true.
            var hintInformation1 = new HintInformation
            {
                LedStatus = !this.Bitpar2870Sub2Bit13Val,
                HintText = this.GetResolvedHintText(Resources.SCA2PositiveTestHintText1)
            };

            this.hintData.HintInformation = new List<HintInformation>
            {
                hintInformation1
            };
        }
    }
}
