/*
 * Defines a positive safety test whose hints come from bits 12 and 14 of the device parameter
 * 0x2870:001. The constructor fills the base class's description fields and calls Initialize.
 * Availability depends on the device having parameter 10412:1. CalculateHintData reads the two
 * bits from the device or from a matching result, keeps them in fields and turns them into two
 * hints, at most one of them lit.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class RmsPositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Bit 14 of 0x2870:001. It starts false and keeps its last read value between calls, as
        /// does the bit 12 field below it.
        /// </summary>
        private bool Bitpar2870Sub1Bit14Val;

        private bool Bitpar2870Sub1Bit12Val;

        public RmsPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = (short)250;
            this.testNo = "P15";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            // The variant, barDisplayVariable and invOfChannelFour fields are empty strings.
            // sBusControlBit and required oscilloscope settings are not assigned here, so they
            // stay as the base class leaves them.
            this.variant = "";
            this.testNameForDialog = Resources.RmsPositiveTestName;
            this.testNameForVariable = "RMS_Positive";
            this.bitmapName = "OMS_RMS.jpg";
            this.additionalDescription = Resources.RmsPositiveTestAdditionalDescription;
            this.barDisplayVariable = "";
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "RMS_Positive";
            this.tosFile = SafetyTestTosResources.RMS_Positive;
            this.Initialize();
        }

        /// <summary>
        /// The test is available only if the device has parameter 10412:1.
        /// </summary>
        protected override void EvaluateTestAvailability() => this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10412, (byte)1));

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintData();
            this.hintData.HintBitMap = (System.Drawing.Image)Resources.RMS_Positive_650x350;
            // This test reads subindex 1 of the status parameter, unlike the PDSS and SBC tests,
            // which read subindex 2.
            this.hintData.LedsParameters = new List<string>() { "0x2870:001" };
            if (parameterResult == null)
            {
                // No result: read both bits from the device at 10352:1, which is 0x2870 subindex 1
                // in decimal.
                Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10352, (byte)1);
                this.Bitpar2870Sub1Bit14Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)14).IsEqualTo(1);
                this.Bitpar2870Sub1Bit12Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)12).IsEqualTo(1);
            }
            else if (parameterResult != null && !string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:001")
            {
                // Read only from a result whose id is exactly "0x2870:001". For other ids, both
                // fields keep their previous values.
                this.Bitpar2870Sub1Bit14Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)14).IsEqualTo(1);
                this.Bitpar2870Sub1Bit12Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)12).IsEqualTo(1);
            }
            // The first LED is on whenever bit 14 is clear, whatever bit 12 holds.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation1 = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = !this.Bitpar2870Sub1Bit14Val,
                HintText = this.GetResolvedHintText(Resources.RMSPositiveTestHintText1)
            };
            // The second LED needs bit 14 set and bit 12 clear. For example, 14=1 and 12=0 gives
            // true, while 14=1 and 12=1 lights neither LED.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation2 = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = this.Bitpar2870Sub1Bit14Val && !this.Bitpar2870Sub1Bit12Val,
                HintText = this.GetResolvedHintText(Resources.RMSPositiveTestHintText2)
            };
            this.hintData.HintInformation = new List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation>()
      {
        hintInformation1,
        hintInformation2
      };
        }
    }
}
