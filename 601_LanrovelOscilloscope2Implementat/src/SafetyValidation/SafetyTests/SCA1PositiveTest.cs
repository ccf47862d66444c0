/*
 * Defines a positive safety test whose single hint LED is the inverse of bit 12 of the device
 * parameter 0x2870:002. The constructor fills the description fields, including a dash legend
 * flag, and then calls Initialize. Availability depends on parameter 10456:1. CalculateHintData
 * reads the bit from the device or from a matching result, keeps it in a field and builds one hint
 * from it.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SCA1PositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Bit 12 of 0x2870:002. It is false until read and keeps its value between calls, so a
        /// result with another id reuses it.
        /// </summary>
        private bool Bitpar2870Sub2Bit12Val;

        public SCA1PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = (short)780;
            this.testNo = "P18";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = "";
            this.testNameForDialog = Resources.SCA1PositiveTestName;
            this.testNameForVariable = "SCA1_Positive";
            this.bitmapName = "SCA.jpg";
            this.additionalDescription = Resources.SCA1PositiveTestAdditionalDescription;
            this.barDisplayVariable = "bar SCA1";
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SCA1_Positive";
            this.tosFile = SafetyTestTosResources.SCA1_Positive;
            // The dash legend flag is set to true for this test, and like the other fields it is
            // set before Initialize runs.
            this.isDashLegendPresent = true;
            this.Initialize();
        }

        /// <summary>
        /// Enabled only when the device has parameter 10456:1.
        /// </summary>
        protected override void EvaluateTestAvailability() => this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10456, (byte)1));

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintData();
            // The image resource is named for SCAx rather than SCA1.
            this.hintData.HintBitMap = (System.Drawing.Image)Resources.SCAx_Positive_650x350;
            // Lists the LED source parameter; a supplied result must carry this exact id to be
            // read.
            this.hintData.LedsParameters = new List<string>() { "0x2870:002" };
            if (parameterResult == null)
            {
                // With no result, bit 12 is read from the device at 10352:2, which is 0x2870
                // subindex 2 in decimal.
                Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10352, (byte)2);
                this.Bitpar2870Sub2Bit12Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)12).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                this.Bitpar2870Sub2Bit12Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)12).IsEqualTo(1);
            // The LED lights when bit 12 is clear: 12=0 gives true and 12=1 gives false.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = !this.Bitpar2870Sub2Bit12Val,
                HintText = this.GetResolvedHintText(Resources.SCA1PositiveTestHintText1)
            };
            this.hintData.HintInformation = new List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation>()
      {
        hintInformation
      };
        }
    }
}
