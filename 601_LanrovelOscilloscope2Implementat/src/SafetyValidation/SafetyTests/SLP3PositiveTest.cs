/*
 * Sets up the positive test for safety function SLP3 and derives two hint LEDs from bits 10 and 23
 * of device parameter 0x2870:002. The constructor assigns the base test's naming, template and
 * display fields, then calls Initialize. EvaluateTestAvailability checks whether the device
 * adapter has the parameter at index 10450, sub-index 3. CalculateHintData reads the two bits from
 * the device when no result is passed, or from a result whose id is 0x2870:002. The bits are
 * stored in fields that keep their values between calls.
 */
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    using Engineering.Oscilloscope.Contracts;
    using Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
    using Engineering.Oscilloscope.Contracts.Model.Oscillogram;

    /// <summary>
    /// Class SLP3PositiveTest.
    /// This is auto generated test for SafetyFunction SLP3
    /// This class initializes the Positive test for SLP3 function
    /// </summary>
    public class SLP3PositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Last known bit 10 of 0x2870:002. It is false until the first read.
        /// </summary>
        private bool Bitpar2870Sub2Bit10Val = false;
        /// <summary>
        /// Last known bit 23 of the same parameter. It matters only when bit 10 is set.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val = false;

        /// <summary>
        /// Test SLP3PositiveTest Constructor
        /// </summary>
        /// <param name="toolBase">IToolBase object.</param>
        /// <param name="parameterValueStorage">Safety parameter values.</param>
        /// <param name="safetyFunction">Safety function object.</param>
        public SLP3PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : 
            base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Index 720 comes before the two SLP3 negative variants (730 and 740), and this
            // positive test is numbered P24.
            this.testIndex = 720;
            this.testNo = "P24";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            // Empty because the positive test has no direction variant.
            this.variant = string.Empty;
            this.testNameForDialog = Resources.SLP3PositiveTestName;
            this.testNameForVariable = "SLP3_Positive";
            this.bitmapName = "SLP.jpg";
            this.additionalDescription = Resources.SLPPositiveAdditionalDescription;
            this.barDisplayVariable = "bar SLP3";
            // Bit 14, as in the SLP3 negative tests.
            this.sBusControlBit = 14;
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SLP3_Positive";
            this.tosFile = SafetyTestTosResources.SLP3_Positive;
            this.isDashLegendPresent = true;
            
            // Initialize is called only after all configuration fields are set.
            this.Initialize();
        }
        /// <summary>
        /// Evaluates if the test is applicable for the device.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            // Sub-index 3 is shared with the SLP3 negative tests, so their availability matches
            // this test's.
            IIndexAddress parameter = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10450, 3 });
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }

        /// <summary>
        /// Calculates hint bitmap and led statuses
        /// </summary>
        /// <param name="parameterResult">Current ParameterReadResult.</param>
        /// <param name="parameterId">Received ParameterReadResult parameter ID.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // The hint bitmap is the same as in the SLP2 positive test. HintData is rebuilt on
            // every call, while the bit fields persist.
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.SLPx_Positive_650x350;
            this.hintData.LedsParameters = new System.Collections.Generic.List<string> { "0x2870:002" };
            // When no result is supplied, both bits come straight from the device.
            if (parameterResult == null)
            {
                // 10352 decimal is 0x2870, the same parameter named by the LED id above.
                IIndexAddress parameterAdress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10352, 2 });
                this.Bitpar2870Sub2Bit10Val = this.parameterValueStorage.ReadBitValueFromDevice(parameterAdress, 10).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromDevice(parameterAdress, 23).IsEqualTo(1);
            }
            else
            {
                // Any id other than 0x2870:002, including null or blank, leaves both flags
                // unchanged.
                if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                {
                    this.Bitpar2870Sub2Bit10Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 10).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                }
            }

            // The first LED follows the inverse of bit 10. For example, bit 10 = 0 gives true.
            var hintInformation1 = new HintInformation
            {
                LedStatus = !this.Bitpar2870Sub2Bit10Val,
                HintText = this.GetResolvedHintText(Resources.SLP3PositiveTestHintText1)
            };

            // The second LED needs bits 10 and 23 both set. For example, 1 and 1 gives true, and 1
            // and 0 gives false, which leaves both LEDs off.
            var hintInformation2 = new HintInformation
            {
                LedStatus = this.Bitpar2870Sub2Bit10Val && this.Bitpar2870Sub2Bit23Val,
                HintText = this.GetResolvedHintText(Resources.SLP3PositiveTestHintText2) 
            };

            // The list order ties each LED status to its hint text.
            this.hintData.HintInformation = new System.Collections.Generic.List<HintInformation> { hintInformation1, hintInformation2 };
        }
    }
}
