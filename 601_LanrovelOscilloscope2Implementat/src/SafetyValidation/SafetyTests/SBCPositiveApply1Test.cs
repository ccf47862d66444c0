/*
 * Defines a positive safety test, the apply case, whose single hint LED is the inverse of bit 19
 * of the device parameter 0x2870:002. The constructor sets the inherited description fields and
 * calls Initialize. Availability depends on parameter 10470:1. CalculateHintData reads the bit
 * from the device when no result is given, or from a result with the matching id, and stores it
 * for later calls.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SBCPositiveApply1Test : BaseSafetyTest
    {
        /// <summary>
        /// Bit 19 of 0x2870:002. It is false before the first read and otherwise keeps the last
        /// value read, even across calls that read nothing.
        /// </summary>
        private bool Bitpar2870Sub2Bit19Val;

        public SBCPositiveApply1Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = (short)190;
            this.testNo = "P27";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = Resources.Apply;
            this.testNameForDialog = Resources.SBCPositiveApply1TestName;
            this.testNameForVariable = "SBC_Positive_Apply_1";
            this.bitmapName = "";
            this.additionalDescription = Resources.SBCPositiveApply1TestAdditionalDescription;
            this.barDisplayVariable = "";
            // sBusControlBit is 25 here, the same as in the release test below. bitmapName is
            // empty, while the hint image is still set in CalculateHintData.
            this.sBusControlBit = new int?(25);
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SBC_Positive_Apply_1";
            this.tosFile = SafetyTestTosResources.SBC_Positive_Apply_1;
            this.Initialize();
        }

        /// <summary>
        /// The test is enabled only when the device has parameter 10470:1.
        /// </summary>
        protected override void EvaluateTestAvailability() => this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10470, (byte)1));

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A fresh hint object on every call drops the previous LED and text.
            this.hintData = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintData();
            this.hintData.HintBitMap = (System.Drawing.Image)Resources.SBC_Positive_Apply_1_650x350;
            this.hintData.LedsParameters = new List<string>() { "0x2870:002" };
            if (parameterResult == null)
            {
                // Without a result, bit 19 is read directly from the device at 10352:2, the
                // decimal form of 0x2870 subindex 2.
                Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10352, (byte)2);
                this.Bitpar2870Sub2Bit19Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)19).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                this.Bitpar2870Sub2Bit19Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)19).IsEqualTo(1);
            // The LED is lit when bit 19 is clear: 19=0 gives true and 19=1 gives false. If a
            // result with another id was passed, the bit from the last read is used.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = !this.Bitpar2870Sub2Bit19Val,
                HintText = this.GetResolvedHintText(Resources.SBCPositiveApply1TestHintText1)
            };
            this.hintData.HintInformation = new List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation>()
      {
        hintInformation
      };
        }
    }
}
