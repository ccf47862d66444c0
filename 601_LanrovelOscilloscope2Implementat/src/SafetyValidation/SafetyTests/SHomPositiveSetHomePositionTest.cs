/*
 * Defines the positive set-home-position safety test for the given safety function. The
 * constructor fixes its identity. Availability depends only on whether parameter 10370:1 exists on
 * the device. CalculateHintData lights one hint from bit 21 of parameter 10352:2, read from the
 * device or from a pushed result. The bit is kept in a field between calls.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// class for SHom Positive_Set_home_position
    /// </summary>
    public class SHomPositiveSetHomePositionTest : BaseSafetyTest
    {
        #region private fields
        /// <summary>
        /// Last known bit 21 of 0x2870:002. It is false until first read and unchanged by updates
        /// for other parameters.
        /// </summary>
        private bool Bitpar2870Sub2Bit21Val;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SHomPositiveSetHomePositionTest"/> class.
        /// </summary>
        public SHomPositiveSetHomePositionTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Identity of the test; the function names come from the safety function passed in.
            testIndex = 51;
            testNo = "P17";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.SetHomePosition;
            testNameForDialog = Resources.SHomPositiveSetHomePositionTestName;
            testNameForVariable = "SHom_Positive_Set_home_position";
            bitmapName = string.Empty;
            additionalDescription = Resources.SHomPositiveSetHomePositionTestAdditionalDescription;
            barDisplayVariable = string.Empty;
            invOfChannelFour = string.Empty;
            oscilloscopeTemplateFileName = "SHom_Positive_Set_home_position";
            tosFile = SafetyTestTosResources.SHom_Positive_Set_home_position;
            #region Tracking Steps
            // Called once all fields above are set.
            Initialize();
            #endregion
        }
        #endregion
        /// <summary>
        /// Evaluates the test availability.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            //Check for available 10370:01
            IIndexAddress parameter10370_1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 1);
            // No stored values are read, so availability follows solely from parameter existence.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter10370_1); //Whether Hommode disabled
        }        

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Replaced on every call; only the bit field survives between calls.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SHom_Positive_Set_home_position_650x350;

            // 0x2870 is 10352 in decimal, matching the device address used below.
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            //Compute Values of Parameter 0x2870:02
            if (parameterResult == null)
            {
                IIndexAddress parameter10352_2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2); //Act Sel Req VALUES
                // With no pushed result, the bit is read from the device.
                Bitpar2870Sub2Bit21Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_2, 21).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // A result for any other parameter id leaves the stored bit as it was.
                Bitpar2870Sub2Bit21Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 21).IsEqualTo(1);
            }

            //Bit 0x2870:0:002:21 off
            HintInformation hintInformation1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit21Val,
                HintText = GetResolvedHintText(Resources.SHomPositiveSethomepositionTestHintText1)
            };

            // The single hint lights while bit 21 is clear.
            hintData.HintInformation = new List<HintInformation>() { hintInformation1 };
        }
    }
}
