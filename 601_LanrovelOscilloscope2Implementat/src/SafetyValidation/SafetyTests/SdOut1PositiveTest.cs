/*
 * Defines a positive output safety test that does not use an oscilloscope. The constructor clears
 * isOscilloscopeBasedTest and leaves the template name empty. Availability depends only on whether
 * parameter 8481:1 exists on the device. The hint never depends on device data: it is one entry
 * with a fixed lit LED and no bitmap.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// class for SD_Out1_Positive test
    /// </summary>
    public class SdOut1PositiveTest : BaseSafetyTest
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SdOut1PositiveTest"/> class.
        /// </summary>
        public SdOut1PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Identity of the test; the function names come from the safety function passed in.
            testIndex = 830;
            testNo = "P29";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = string.Empty;
            testNameForDialog = Resources.SdOut1PositiveTestName;
            testNameForVariable = "SD_Out1_Positive";
            bitmapName = "SD_Out1.jpg";
            additionalDescription = Resources.SdOut1PositiveTestAdditionalDescription;
            barDisplayVariable = string.Empty;
            invOfChannelFour =string.Empty;
            oscilloscopeTemplateFileName = string.Empty;
            // Marks the test as not based on the oscilloscope, in line with the empty template
            // name above.
            isOscilloscopeBasedTest = false;
            #region Tracking Steps
            // Runs after every field above is assigned.
            Initialize();
            #endregion
        }
        #endregion

        /// <summary>
        /// Evaluates the test availability.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress parameter8481_1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(8481, 1);    //AO_Out Terminal

            // Availability is just the existence of 8481:1; no stored value is read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter8481_1);
        }

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Both arguments are ignored, so every call produces the same hint.
            hintData = new HintData();
            // No hint picture, and no LedsParameters are set for this test.
            hintData.HintBitMap = null;

            // The LED is always on, since no device bit is consulted.
            HintInformation hintInformation1 = new HintInformation()
            {
                LedStatus = true,
                HintText = GetResolvedHintText(Resources.SDOut1PositiveTestHintText1)
            };

            // The result is a single hint entry.
            hintData.HintInformation = new List<HintInformation>() { hintInformation1 };
        }
    }
}
