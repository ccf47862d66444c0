/*
 * Defines the positive mini-homing safety test for the given safety function. The constructor
 * fixes its identity. EvaluateTestAvailability checks that 10370:1 exists and combines three
 * stored homing values. CalculateHintData derives one hint from bit 21 of parameter 10352:2, taken
 * from the device or from a pushed parameter result. The bit is kept in a field between calls, so
 * an update for another parameter reuses the last read value.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// class for SHom_Positive_Mini_homing test 
    /// </summary>
    public class SHomPositiveMiniHomingTest : BaseSafetyTest
    {
        #region private fields
        /// <summary>
        /// Last known bit 21 of 0x2870:002; false until first read.
        /// </summary>
        private bool Bitpar2870Sub2Bit21Val;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SHomPositiveMiniHomingTest"/> class.
        /// </summary>
        public SHomPositiveMiniHomingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Identity of the test; the function names come from the safety function passed in.
            testIndex = 52;
            testNo = "P17";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.MiniHoming;
            testNameForDialog = Resources.SHomPositiveMiniHomingTestName;
            testNameForVariable = "SHom_Positive_Mini_homing";
            bitmapName = string.Empty;
            additionalDescription = Resources.SHomPositiveMiniHomingTestAdditionalDescription;
            barDisplayVariable = string.Empty;
            invOfChannelFour = string.Empty;
            oscilloscopeTemplateFileName = "SHom_Positive_Mini_homing";
            tosFile = SafetyTestTosResources.SHom_Positive_Mini_homing;
            #region Tracking Steps
            // Runs after all fields above have their values.
            Initialize();
            #endregion
        }
        #endregion

        /// <summary>
        /// Evaluates the test availability.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            // Only existence is tested for 10370:1; its value is never read.
            IIndexAddress parameter_10370_1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 1);     //START_HOM
            bool parameter_10370_1_available = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter_10370_1); //Whether Hommode disabled
            INumber parameter_10368_1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10368, 1));  //HomReqMode_7096_1.ID
            INumber parameter_10362_1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10362, 1));  //HomHomingTyp_7096_1.ID
            INumber parameter_10370_4 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 4));  //DRIVE_AT_MECH_STOP

            // A null from any of the three reads makes the test unavailable.
            if (parameter_10368_1 != null && parameter_10362_1 != null && parameter_10370_4 != null)
            {
                // && binds tighter than ||, so the last clause is (10362:1 = 0 and 10370:4 = 1) or
                // 10362:1 above zero. For example, 10362:1 = 0 with 10370:4 = 0 gives false;
                // 10362:1 = 3 gives true whatever 10370:4 holds, provided 10370:1 exists and
                // 10368:1 is above zero.
                isTestAvailable = parameter_10370_1_available && parameter_10368_1.IsGreaterThan(0) &&
                    (parameter_10362_1.IsEqualTo(0) && parameter_10370_4.IsEqualTo(1) || parameter_10362_1.IsGreaterThan(0)); //Check for available 10370:01, 10368:01, 10362:01 and 10370:4
            }
            else
                isTestAvailable = false;
        }
        
        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is built on each call.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SHom_Positive_Mini_homing_650x350;

            // 0x2870 is 10352 in decimal, the same parameter read from the device below.
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            //Compute Values of Parameter 0x2870:02
            if (parameterResult == null)
            {
                IIndexAddress parameter10352_2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);  //Act Sel Req VALUES
                // With no pushed result, bit 21 comes straight from the device.
                Bitpar2870Sub2Bit21Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_2, 21).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // Only a result for 0x2870:002 updates the bit; other ids keep the stored value.
                Bitpar2870Sub2Bit21Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 21).IsEqualTo(1);
            }

            //Bit 0x2870:0:002:21 off
            HintInformation hintInformation1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit21Val,
                HintText = GetResolvedHintText(Resources.SHomPositiveMinihomingTestHintText1)
            };

            // The single hint lights while bit 21 is clear.
            hintData.HintInformation = new List<HintInformation>() { hintInformation1 };
        }
    }
}
