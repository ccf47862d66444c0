/*
 * Sets up the positive test for safety function SLP2 and turns two status bits of device parameter
 * 0x2870:002 into two hint LEDs. The constructor fills in the descriptive, template and display
 * fields of the base test and then calls Initialize. EvaluateTestAvailability marks the test
 * available when the device adapter reports the parameter at index 10450, sub-index 2.
 * CalculateHintData reads bits 9 and 23 either straight from the device, when no result is passed,
 * or from a result whose id is 0x2870:002. The bits are kept in fields between calls.
 */
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    using Engineering.Oscilloscope.Contracts;
    using Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
    using Engineering.Oscilloscope.Contracts.Model.Oscillogram;

    /// <summary>
    /// Class SLP2PositiveTest.
    /// This is auto generated test for SafetyFunction SLP2
    /// This class initializes the Positive test for SLP2 function
    /// </summary>
    public class SLP2PositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Last known state of bit 9 of parameter 0x2870:002. It starts false and survives between
        /// CalculateHintData calls, so a call that carries another parameter's result reuses it.
        /// </summary>
        private bool Bitpar2870Sub2Bit9Val = false;
        /// <summary>
        /// Last known state of bit 23 of the same parameter, kept and reused in the same way as the
        /// bit 9 flag.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val = false;

        /// <summary>
        /// Test SLP2PositiveTest Constructor
        /// </summary>
        /// <param name="toolBase">IToolBase object.</param>
        /// <param name="parameterValueStorage">Safety parameter values.</param>
        /// <param name="safetyFunction">Safety function object.</param>
        public SLP2PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) :
            base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Index 690 is unique among the tests shown. Positive tests carry P numbers (P23 here)
            // and negative tests carry N numbers.
            this.testIndex = 690;
            this.testNo = "P23";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            // Empty because the positive test has no direction variant, unlike the negative tests,
            // which set PositiveDirection or NegativeDirection.
            this.variant = string.Empty;
            this.testNameForDialog = Resources.SLP2PositiveTestName;
            this.testNameForVariable = "SLP2_Positive";
            this.bitmapName = "SLP.jpg";
            this.additionalDescription = Resources.SLPPositiveAdditionalDescription;
            this.barDisplayVariable = "bar SLP2";
            // SLP2 uses bit 13, the SLP3 tests use 14 and the SLP4 tests use 15.
            this.sBusControlBit = 13;
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SLP2_Positive";
            this.tosFile = SafetyTestTosResources.SLP2_Positive;
            this.isDashLegendPresent = true;

            // Every field is assigned before Initialize runs, so the base class sees the finished
            // configuration.
            this.Initialize();
        }

        /// <summary>
        /// Evaluates if the test is applicable for the device.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            // The sub-index equals the function number: the SLP3 tests query sub-index 3 and the
            // SLP4 tests query 4.
            IIndexAddress parameter = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10450, 2 });
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }

        /// <summary>
        /// Calculates hint bitmap and led statuses
        /// </summary>
        /// <param name="parameterResult">Current ParameterReadResult.</param>
        /// <param name="parameterId">Received ParameterReadResult parameter ID.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is built on every call, so only the two bit fields carry over from
            // earlier calls.
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.SLPx_Positive_650x350;
            this.hintData.LedsParameters = new System.Collections.Generic.List<string> { "0x2870:002" };
            // A null result means no fresh read was delivered, so both bits are fetched from the
            // device directly.
            if (parameterResult == null)
            {
                // 10352 is the decimal form of 0x2870, so this address and the id "0x2870:002"
                // name the same parameter.
                IIndexAddress parameterAdress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10352, 2 });
                // A flag becomes true only when the read bit value compares equal to 1.
                this.Bitpar2870Sub2Bit9Val = this.parameterValueStorage.ReadBitValueFromDevice(parameterAdress, 9).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromDevice(parameterAdress, 23).IsEqualTo(1);
            }
            else
            {
                // Only a result for 0x2870:002 updates the flags. A null, blank or different id
                // leaves them at their last values.
                if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                {
                    this.Bitpar2870Sub2Bit9Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 9).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                }
            }

            // The first LED is lit while bit 9 is clear. For example, bit 9 = 0 gives true
            // whatever bit 23 is.
            var hintInformation1 = new HintInformation
            {
                LedStatus = !this.Bitpar2870Sub2Bit9Val,
                HintText = this.GetResolvedHintText(Resources.SLP2PositiveTestHintText1)
            };

            // The second LED needs both bits set: bit 9 = 1 and bit 23 = 1 gives true, while bit 9
            // = 1 and bit 23 = 0 gives false. Because the first LED needs bit 9 clear, at most one
            // LED is lit at a time.
            var hintInformation2 = new HintInformation
            {
                LedStatus = this.Bitpar2870Sub2Bit9Val && this.Bitpar2870Sub2Bit23Val,
                HintText = this.GetResolvedHintText(Resources.SLP2PositiveTestHintText2)
            };

            // The list order pairs each LED status with its hint text. The texts are resolved
            // again on every call.
            this.hintData.HintInformation = new System.Collections.Generic.List<HintInformation> { hintInformation1, hintInformation2 };
        }
    }
}
