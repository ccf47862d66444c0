/*
 * Defines the positive test named MUT (number P28, index 820), available only when the device
 * exposes parameter 8507 subindex 2. Like the CAS test it runs without the oscilloscope, and its
 * hint is a single text line with the LED always on and no bitmap.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class MutPositiveTest : BaseSafetyTest
	{
		public MutPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 820;
			testNo = "P28";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Positive;
			variant = "";
			testNameForDialog = Resources.MutPositiveTestName;
			testNameForVariable = "MUT_Positive";
			bitmapName = "";
			additionalDescription = Resources.MutPositiveTestAdditionalDescription;
			barDisplayVariable = "";
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "";
			// Turns off oscilloscope-based handling, so UpdateTestStatus records the status and
			// .gdc file but no oscillogram or screenshot.
			isOscilloscopeBasedTest = false;
			Initialize();
		}
		protected override void EvaluateTestAvailability()
		{
			IIndexAddress parameterAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
			{
				8507,
				(int)2
			});
			this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameterAddress);
		}

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = null;
            // Ignores both arguments, so the hint is the same on every call apart from the
            // placeholders resolved in its text.
            var hintData = new HintInformation
            {
                LedStatus = true,
                HintText = GetResolvedHintText(Resources.MUTPositiveTestHintText1),
            };
            this.hintData.HintInformation = new List<HintInformation>() { hintData };
        }   
    }
}
