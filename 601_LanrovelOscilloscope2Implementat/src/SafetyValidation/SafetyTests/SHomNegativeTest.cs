/*
 * Defines the negative homing safety test for the given safety function. The constructor fixes its
 * identity. EvaluateTestAvailability combines an existence check on 10370:1 with three stored
 * homing values. CalculateHintData derives a single hint from bit 31 of parameter 10352:2. That
 * bit is read from the device or from a pushed result and kept in a field, so an update for an
 * unrelated parameter leaves the last value in place.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// class for SHom_Negative test
    /// </summary>
    public class SHomNegativeTest : BaseSafetyTest
    {
        #region private fields
        /// <summary>
        /// Last known bit 31 of 0x2870:002; false until first read, and kept between calls.
        /// </summary>
        private bool Bitpar2870Sub2Bit31Val;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SHomNegativeTest"/> class.
        /// </summary>
        public SHomNegativeTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Identity of the test; the function names come from the safety function passed in.
            testIndex = 53;
            testNo = "N17";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = string.Empty;
            testNameForDialog = Resources.SHomNegativeTestName;
            testNameForVariable = "SHom_Negative";
            bitmapName = string.Empty;
            additionalDescription = Resources.SHomNegativeTestAdditionalDescription;
            barDisplayVariable = string.Empty;
            invOfChannelFour =string.Empty;
            oscilloscopeTemplateFileName = "SHom_Negative";
            tosFile = SafetyTestTosResources.SHom_Negative;
            #region Tracking Steps
            // Runs after every field above is set.
            Initialize();
            #endregion
        }
        #endregion
        /// <summary>
        /// Evaluates the test availability.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            // Only the existence of 10370:1 matters; its value is never read.
            IIndexAddress parameter_10370_1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 1);// START_HOM
            bool parameter_10370_1_available = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter_10370_1);//Whether Hommode disabled
            // Any of these three stored values may be null, which makes the test unavailable
            // below.
            INumber parameter_10368_1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10368, 1));// HomReqMode_7096_1.ID
            INumber parameter_10369_1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10369, 1));// HOM_MODE
            INumber parameter_10370_2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 2));// GO_TO_HOM

            if (parameter_10368_1 != null && parameter_10369_1 != null && parameter_10370_2 != null)
            {
                // Requires 10370:1 present, 10368:1 above zero, and either 10369:1 = 15, or
                // 10369:1 = 13 with 10370:2 above zero. For example, 10368:1 = 1, 10369:1 = 13,
                // 10370:2 = 0 gives false; changing 10369:1 to 15 gives true whatever 10370:2
                // holds.
                isTestAvailable = parameter_10370_1_available && parameter_10368_1.IsGreaterThan(0) && (parameter_10369_1.IsEqualTo(15) || (parameter_10369_1.IsEqualTo(13) && parameter_10370_2.IsGreaterThan(0))); //Check for available 10368:01, 10369:01 and 10370:02
            }
            else
                isTestAvailable = false;
        }
       
        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter id.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Rebuilt from scratch on every call.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SHom_Negative_650x350;

            // 0x2870 is 10352 in decimal, the parameter read from the device below.
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            //Compute Values of Parameter 0x2870:02
            if (parameterResult == null)
            {
                // With no pushed result, the bit is read directly from the device.
                IIndexAddress parameter10352_2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);//Act Sel Req VALUES
               
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_2, 31).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // Results for any other parameter id leave the stored bit unchanged.
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
            }

            //Bit 0x2870:0:002:31 off
            HintInformation hintInformation1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SHomNegativeTestHintText1)
            };
            // The single hint lights while bit 31 is clear.
            hintData.HintInformation = new List<HintInformation>() { hintInformation1 };
        }
    }
}
