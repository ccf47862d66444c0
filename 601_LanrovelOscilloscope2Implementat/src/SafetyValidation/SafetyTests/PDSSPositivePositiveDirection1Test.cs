/*
 * Defines the positive-direction counterpart of the negative-direction test above, with the same
 * device checks and LED rules. The constructor assigns the inherited description fields, including
 * one required oscilloscope setting, and then calls Initialize. EvaluateTestAvailability checks
 * for parameter 10462:2. CalculateHintData reads bits 16, 17 and 23 of 0x2870:002, from the device
 * or from a matching result. It keeps them in fields and derives two hints from them, and at most
 * one of these is lit.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class PDSSPositivePositiveDirection1Test : BaseSafetyTest
    {
        /// <summary>
        /// Holds bit 16 of 0x2870:002 as read by the latest successful read. Together with the bit
        /// 17 and bit 23 fields, it is false until the first read and is otherwise carried over
        /// from call to call.
        /// </summary>
        private bool Bitpar2870Sub2Bit16Val;

        private bool Bitpar2870Sub2Bit17Val;

        private bool Bitpar2870Sub2Bit23Val;

        public PDSSPositivePositiveDirection1Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // The constructor sets all the fields it assigns before calling Initialize; keep new
            // assignments above that call.
            this.testIndex = (short)560;
            this.testNo = "P26";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = Resources.PositiveDirection;
            this.testNameForDialog = Resources.PDSSPositivePositiveDirection1TestName;
            this.testNameForVariable = "PDSS_Positive_Positive_direction_1";
            this.bitmapName = "PDSS.jpg";
            this.additionalDescription = Resources.PDSSPositivePositiveDirection1TestAdditionalDescription;
            this.barDisplayVariable = "bar PDSS";
            this.sBusControlBit = new int?(22);
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "PDSS_Positive_Positive_direction_1";
            this.tosFile = SafetyTestTosResources.PDSS_Positive_Positive_direction_1;
            this.isDashLegendPresent = true;
            // Adds a required oscilloscope setting that pairs address 10472:1 with the value 1.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
            {
                (ISettingParameter) new SettingParameter(toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10472, (byte) 1), toolBase.CreateNumber((object) 1))
            };
            this.Initialize();
        }

        /// <summary>
        /// Availability is decided by whether the device has parameter 10462:2 and is stored in the
        /// inherited flag.
        /// </summary>
        protected override void EvaluateTestAvailability() => this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10462, (byte)2));

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Replaced on every call, so no LED or text from a previous evaluation survives.
            this.hintData = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintData();
            this.hintData.HintBitMap = (System.Drawing.Image)Resources.PDSS_Positive_Positive_direction_1_650x350;
            // Names the LED source parameter; it is the same id string that a supplied result must
            // carry to be read.
            this.hintData.LedsParameters = new List<string>() { "0x2870:002" };
            // A null result means a direct device read from 10352:2, which is the decimal form of
            // 0x2870 with subindex 2.
            if (parameterResult == null)
            {
                Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10352, (byte)2);
                this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)16).IsEqualTo(1);
                this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)17).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)23).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // These reads run only for a result with the id "0x2870:002". Any other id leaves
                // all three fields untouched, so stale bits from the previous call are used.
                this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)16).IsEqualTo(1);
                this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)17).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)23).IsEqualTo(1);
            }
            // The first LED lights only for the pattern 16 clear, 17 clear and 23 set. For
            // example, bits 0/0/1 give true, and 1/0/1 give false.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation1 = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = !this.Bitpar2870Sub2Bit16Val && !this.Bitpar2870Sub2Bit17Val && this.Bitpar2870Sub2Bit23Val,
                HintText = this.GetResolvedHintText(Resources.PDSSPositivePositivedirection1TestHintText1)
            };
            // The second LED lights when bit 23 is set and bit 16 or bit 17 is set. For example,
            // 0/1/1 gives true. If bit 23 is clear, neither LED lights.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation2 = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = (this.Bitpar2870Sub2Bit16Val || this.Bitpar2870Sub2Bit17Val) && this.Bitpar2870Sub2Bit23Val,
                HintText = this.GetResolvedHintText(Resources.PDSSPositivePositivedirection1TestHintText2)
            };
            // The hint list holds the first LED first and the second LED second.
            this.hintData.HintInformation = new List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation>()
      {
        hintInformation1,
        hintInformation2
      };
        }
    }
}
