/*
 * Defines a positive safety test without oscilloscope recording. The template name is blank, the
 * oscilloscope flag is cleared, and no tos file is assigned. Availability depends only on whether
 * the device has parameter 0x2118 subindex 2. The hint data is one constant lit LED with a text
 * and a null bitmap, independent of the call's arguments.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SdIn2PositiveTest : BaseSafetyTest
    {
        public SdIn2PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)

        {
            // SdIn tests are spaced by 10, from 10 for SdIn1 to 40 for SdIn4.
            this.testIndex = 20;
            this.testNo = "N3";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = "";
            this.testNameForDialog = Resources.SdIn2PositiveTestName;
            this.testNameForVariable = "SD_In2_Positive";
            this.bitmapName = "SD_In2.jpg";
            this.additionalDescription = Resources.SdIn2PositiveTestAdditionalDescription;
            this.barDisplayVariable = "";
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "";
            // Cleared here, as in the other SdIn tests, while the SCA and SDI tests leave it
            // untouched and set a tos file instead.
            this.isOscilloscopeBasedTest = false;
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            // Subindex 2 matches the SdIn number; each sibling checks its own subindex.
            IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2118, 2);
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
        }

        /// <summary>
        /// Neither argument is read. Every call builds identical hint data and leaves
        /// LedsParameters unset.
        /// </summary>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = null;

            // Always lit, since no device bit feeds this LED.
            var hintInformation1 = new HintInformation
            {
                LedStatus = true,
                HintText = this.GetResolvedHintText(Resources.SDIn2PositiveTestHintText1)
            };

            this.hintData.HintInformation = new List<HintInformation>
            {
                hintInformation1
            };
        }
    }
}
