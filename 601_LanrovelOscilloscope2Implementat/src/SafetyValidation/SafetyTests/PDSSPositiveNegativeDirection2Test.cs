/*
 * Defines a positive safety test whose hints depend on three status bits of the device parameter
 * 0x2870:002. The constructor fills the inherited description fields and then calls Initialize.
 * EvaluateTestAvailability enables the test only if the device has the parameter 10462:2.
 * CalculateHintData takes the bits from the device when no result is passed, or from a result
 * whose id is "0x2870:002". It stores the bits in fields and turns them into two hint LEDs that
 * are never on at the same time.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class PDSSPositiveNegativeDirection2Test : BaseSafetyTest
    {
        /// <summary>
        /// Last value read for bit 16 of 0x2870:002. Like the bit 17 and bit 23 fields, it starts
        /// false and keeps its value between calls, so a call that reads nothing reuses the
        /// previous bits.
        /// </summary>
        private bool Bitpar2870Sub2Bit16Val;

        private bool Bitpar2870Sub2Bit17Val;

        private bool Bitpar2870Sub2Bit23Val;

        public PDSSPositiveNegativeDirection2Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Every field from here on describes the test to the base class and must be assigned
            // before Initialize runs at the end of the constructor.
            this.testIndex = (short)570;
            this.testNo = "P26";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = Resources.NegativeDirection;
            this.testNameForDialog = Resources.PDSSPositiveNegativeDirection2TestName;
            this.testNameForVariable = "PDSS_Positive_Negative_direction_2";
            this.bitmapName = "PDSS.jpg";
            this.additionalDescription = Resources.PDSSPositiveNegativeDirection2TestAdditionalDescription;
            this.barDisplayVariable = "bar PDSS";
            this.sBusControlBit = new int?(22);
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "PDSS_Positive_Positive_direction_1";
            this.tosFile = SafetyTestTosResources.PDSS_Positive_Positive_direction_1;
            this.isDashLegendPresent = true;
            // Adds one required oscilloscope setting, which pairs the parameter address 10472:1
            // with the number 1.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
            {
                (ISettingParameter) new SettingParameter(toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10472, (byte) 1), toolBase.CreateNumber((object) 1))
            };
            // Called last so that it sees every field assigned above; an assignment moved below
            // this call would not yet be set while Initialize runs.
            this.Initialize();
        }

        /// <summary>
        /// The test is offered only when the device reports parameter 10462:2; the answer is stored
        /// in isTestAvailable rather than returned.
        /// </summary>
        protected override void EvaluateTestAvailability() => this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10462, (byte)2));

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is built on every call, so hints from an earlier call are replaced,
            // not merged.
            this.hintData = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintData();
            this.hintData.HintBitMap = (System.Drawing.Image)Resources.PDSS_Positive_Negative_direction_2_650x350;
            // Names the one parameter whose bits drive the LEDs; the branch below compares
            // parameterId against the same string.
            this.hintData.LedsParameters = new List<string>() { "0x2870:002" };
            // With no result supplied, the bits are read from the device at 10352:2, which is
            // 0x2870 subindex 2 with the index written in decimal.
            if (parameterResult == null)
            {
                Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10352, (byte)2);
                this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)16).IsEqualTo(1);
                this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)17).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)23).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // A result is read only when its id is exactly "0x2870:002". For a null, blank or
                // different id, none of the three fields change, and the LEDs below are computed
                // from the bits kept from the last call.
                this.Bitpar2870Sub2Bit16Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)16).IsEqualTo(1);
                this.Bitpar2870Sub2Bit17Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)17).IsEqualTo(1);
                this.Bitpar2870Sub2Bit23Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)23).IsEqualTo(1);
            }
            // The first LED is on only when bits 16 and 17 are both clear and bit 23 is set. For
            // example, 16=0, 17=0 and 23=1 gives true.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation1 = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = !this.Bitpar2870Sub2Bit16Val && !this.Bitpar2870Sub2Bit17Val && this.Bitpar2870Sub2Bit23Val,
                HintText = this.GetResolvedHintText(Resources.PDSSPositiveNegativedirection2TestHintText1)
            };
            // The second LED needs bit 23 set and at least one of bits 16 and 17. For example,
            // 16=1, 17=0 and 23=1 gives true. With bit 23 clear, both LEDs are off.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation2 = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = (this.Bitpar2870Sub2Bit16Val || this.Bitpar2870Sub2Bit17Val) && this.Bitpar2870Sub2Bit23Val,
                HintText = this.GetResolvedHintText(Resources.PDSSPositiveNegativedirection2TestHintText2)
            };
            // The hints are listed in the order they were built, first LED first.
            this.hintData.HintInformation = new List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation>()
      {
        hintInformation1,
        hintInformation2
      };
        }
    }
}
