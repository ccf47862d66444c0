/*
 * Sets up the SLP4 negative test for positive direction 1 and maps bits 11, 23 and 31 of device
 * parameter 0x2870:002 onto two hint LEDs. The constructor fills in the base test's names,
 * template and display fields before calling Initialize. Availability is decided solely by whether
 * the device adapter has index 10450, sub-index 4. CalculateHintData reads the bits from the
 * device when no result is passed, or from a result whose id is 0x2870:002. Otherwise it keeps the
 * stored values. The LED logic matches the SLP4 negative-direction 2 variant; only the bitmap and
 * hint texts differ.
 */
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    using Engineering.Oscilloscope.Contracts;
    using Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
    using Engineering.Oscilloscope.Contracts.Model.Oscillogram;

    /// <summary>
    /// Class SLP4NegativePositiveDirection1Test.
    /// This is auto generated test for SafetyFunction SLP4
    /// This class initializes the Negative test - Positive direction 1 for SLP4 function
    /// </summary>
    public class SLP4NegativePositiveDirection1Test : BaseSafetyTest
    {
        /// <summary>
        /// Stored bit 11 of 0x2870:002. It defaults to false and is kept between calls.
        /// </summary>
        private bool Bitpar2870Sub2Bit11Val = false;
        /// <summary>
        /// Stored bit 23, which only affects the second LED.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val = false;
        /// <summary>
        /// Stored bit 31. When set, it switches both LEDs off.
        /// </summary>
        private bool Bitpar2870Sub2Bit31Val = false;

        /// <summary>
        /// Test SLP4NegativePositiveDirection1Test Constructor
        /// </summary>
        /// <param name="toolBase">IToolBase object.</param>
        /// <param name="parameterValueStorage">Safety parameter values.</param>
        /// <param name="safetyFunction">Safety function object.</param>
        public SLP4NegativePositiveDirection1Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : 
            base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Index 760 puts this test just before its negative-direction 2 partner (770), which
            // has the same number N21.
            this.testIndex = 760;
            this.testNo = "N21";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            // The positive-direction variant, consistent with the positive-direction additional
            // description and hint bitmap.
            this.variant = Resources.PositiveDirection;
            this.testNameForDialog = Resources.SLP4NegativePositiveDirection1TestName;
            this.testNameForVariable = "SLP4_Negative_Positive_direction_1";
            this.bitmapName = "SLP.jpg";
            this.additionalDescription = Resources.SLPPositiveDirectionAdditionalDescription;
            this.barDisplayVariable = "bar SLP4";
            // Bit 15 is shared with the other SLP4 test.
            this.sBusControlBit = 15;
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SLP4_Negative_Positive_direction_1";
            this.tosFile = SafetyTestTosResources.SLP4_Negative_Positive_direction_1;
            this.isDashLegendPresent = true;
            
            // Initialize is called only after the whole configuration is in place.
            this.Initialize();
        }
        /// <summary>
        /// Evaluates if the test is applicable for the device.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            // Sub-index 4, the same address the other SLP4 test checks.
            IIndexAddress parameter = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10450, 4 });
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }

        /// <summary>
        /// Calculates hint bitmap and led statuses
        /// </summary>
        /// <param name="parameterResult">Current ParameterReadResult.</param>
        /// <param name="parameterId">Received ParameterReadResult parameter ID.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // HintData is replaced on every call. The bit fields are the only state that carries
            // over.
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.SLPx_Negative_Positive_direction_1_650x350;
            this.hintData.LedsParameters = new System.Collections.Generic.List<string> { "0x2870:002" };
            // With no result supplied, all three bits are read straight from the device.
            if (parameterResult == null)
            {
                // 10352 decimal equals 0x2870, matching the LED parameter id "0x2870:002".
                IIndexAddress parameterAdress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10352, 2 });
                // A flag is true only when the bit read compares equal to 1.
                this.Bitpar2870Sub2Bit11Val = this.parameterValueStorage.ReadBitValueFromDevice(parameterAdress, 11).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromDevice(parameterAdress, 23).IsEqualTo(1);
                this.Bitpar2870Sub2Bit31Val = this.parameterValueStorage.ReadBitValueFromDevice(parameterAdress, 31).IsEqualTo(1);
            }
            else
            {
                // Results for any id other than 0x2870:002 leave the three flags untouched.
                if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                {
                    this.Bitpar2870Sub2Bit11Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 11).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    this.Bitpar2870Sub2Bit31Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                }
            }

            // The first LED is lit only with bit 11 = 0 and bit 31 = 0. For example, bit 11 = 1
            // turns it off.
            var hintInformation1 = new HintInformation
            {
                LedStatus = !this.Bitpar2870Sub2Bit11Val && !this.Bitpar2870Sub2Bit31Val,
                HintText = this.GetResolvedHintText(Resources.SLP4NegativePositivedirection1TestHintText1)
            };

            // The second LED is lit only with bit 11 = 1, bit 23 = 1 and bit 31 = 0. Since the two
            // LEDs need opposite values of bit 11, at most one is lit.
            var hintInformation2 = new HintInformation
            {
                LedStatus = this.Bitpar2870Sub2Bit11Val && this.Bitpar2870Sub2Bit23Val && !this.Bitpar2870Sub2Bit31Val,
                HintText = this.GetResolvedHintText(Resources.SLP4NegativePositivedirection1TestHintText2) 
            };

            // Each LED status is paired with its hint text by position in this list.
            this.hintData.HintInformation = new System.Collections.Generic.List<HintInformation> { hintInformation1, hintInformation2 };
        }
    }
}
