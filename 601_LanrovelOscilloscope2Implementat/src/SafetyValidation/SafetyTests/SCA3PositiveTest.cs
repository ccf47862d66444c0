/*
 * Defines a positive safety test whose settings are fixed in the constructor. The test counts as
 * available only if the device has parameter 0x28D8 subindex 3. Its single hint LED mirrors bit 14
 * of parameter 0x2870:002 in inverted form. On each CalculateHintData call the hint data is
 * rebuilt from scratch. The bit comes straight from the device when no result is given, or from a
 * result whose id is "0x2870:002". It is cached in a field, so calls with unrelated ids reuse the
 * last value.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SCA3PositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Cached bit 14. It starts false and changes only when one of the two read branches runs.
        /// </summary>
        private bool Bitpar2870Sub2Bit14Val;

        public SCA3PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)

        {
            // Sits between SCA2 at 790 and SCA4 at 810.
            this.testIndex = 800;
            this.testNo = "P20";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = "";
            this.testNameForDialog = Resources.SCA3PositiveTestName;
            this.testNameForVariable = "SCA3_Positive";
            this.bitmapName = "SCA.jpg";
            this.additionalDescription = Resources.SCA3PositiveTestAdditionalDescription;
            this.barDisplayVariable = "bar SCA3";
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SCA3_Positive";
            this.tosFile = SafetyTestTosResources.SCA3_Positive;
            this.isDashLegendPresent = true;
            // Called last, once all fields above hold this test's settings.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            // Subindex 3 mirrors the SCA number, as subindexes 2 and 4 do for SCA2 and SCA4.
            IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28D8, 3);
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.SCAx_Positive_650x350;

            // Keep this string in step with the id comparison below and with the 0x2870, 2 address
            // used for device reads.
            this.hintData.LedsParameters = new List<string>
            {
                "0x2870:002"
            };

            if (parameterResult == null)
            {
                IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                this.Bitpar2870Sub2Bit14Val =
                    this.parameterValueStorage.ReadBitValueFromDevice(address, 14).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) &&
                     parameterId == "0x2870:002")
            {
                // For any other id, including null or whitespace, nothing is read and the LED
                // reuses the previously cached bit.
                this.Bitpar2870Sub2Bit14Val =
                    this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 14).IsEqualTo(1);
            }

            // LedStatus is the negated bit. For example, bit 14 equal to 1 turns the LED off, and
            // 0 turns it on.
            var hintInformation1 = new HintInformation
            {
                LedStatus = !this.Bitpar2870Sub2Bit14Val,
                HintText = this.GetResolvedHintText(Resources.SCA3PositiveTestHintText1)
            };

            this.hintData.HintInformation = new List<HintInformation>
            {
                hintInformation1
            };
        }
    }
}
