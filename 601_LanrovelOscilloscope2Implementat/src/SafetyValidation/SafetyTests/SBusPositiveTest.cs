/*
 * Defines a positive safety test that does not use the oscilloscope and whose one hint is always
 * lit. The constructor sets the description fields, clears isOscilloscopeBasedTest and calls
 * Initialize. Availability depends on the device having parameter 8488:0. CalculateHintData
 * ignores both of its arguments.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SBusPositiveTest : BaseSafetyTest
    {
        public SBusPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = (short)50;
            this.testNo = "N23";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = "";
            this.testNameForDialog = Resources.SBusPositiveTestName;
            this.testNameForVariable = "S_Bus_Positive";
            this.bitmapName = "";
            this.additionalDescription = Resources.SBusPositiveTestAdditionalDescription;
            this.barDisplayVariable = "";
            this.invOfChannelFour = "";
            // No oscilloscope template is named, and no tosFile or sBusControlBit is assigned
            // here.
            this.oscilloscopeTemplateFileName = "";
            // Set before Initialize so that the base class sees this test as not oscilloscope
            // based when it initializes.
            this.isOscilloscopeBasedTest = false;
            this.Initialize();
        }

        /// <summary>
        /// The test is offered only when the device has parameter 8488:0.
        /// </summary>
        protected override void EvaluateTestAvailability() => this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(8488, (byte)0));

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintData();
            // There is no hint image, and LedsParameters is not set, so no parameter is listed for
            // the LEDs.
            this.hintData.HintBitMap = (System.Drawing.Image)null;
            // LedStatus is true regardless of parameterResult and parameterId, since no device bit
            // is read.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = true,
                HintText = this.GetResolvedHintText(Resources.SBusPositiveTestHintText1)
            };
            this.hintData.HintInformation = new List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation>()
      {
        hintInformation
      };
        }
    }
}
