/*
 * Defines the release case of the positive brake test. It mirrors the apply test above, except
 * that its single LED follows bit 19 of 0x2870:002 directly instead of inverting it. The
 * constructor sets the inherited description fields and calls Initialize. Availability depends on
 * parameter 10470:1. CalculateHintData reads the bit from the device or from a matching result and
 * keeps it in a field.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SBCPositiveRelease2Test : BaseSafetyTest
    {
        /// <summary>
        /// Bit 19 of 0x2870:002. It starts false and persists between calls, so a call with a
        /// non-matching result reuses it.
        /// </summary>
        private bool Bitpar2870Sub2Bit19Val;

        public SBCPositiveRelease2Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
          : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = (short)200;
            this.testNo = "P27";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = Resources.Release;
            this.testNameForDialog = Resources.SBCPositiveRelease2TestName;
            this.testNameForVariable = "SBC_Positive_Release_2";
            this.bitmapName = "";
            this.additionalDescription = Resources.SBCPositiveRelease2TestAdditionalDescription;
            this.barDisplayVariable = "";
            // Uses the same sBusControlBit value, 25, as the apply test; bitmapName stays empty.
            this.sBusControlBit = new int?(25);
            this.invOfChannelFour = "";
            this.oscilloscopeTemplateFileName = "SBC_Positive_Release_2";
            this.tosFile = SafetyTestTosResources.SBC_Positive_Release_2;
            this.Initialize();
        }

        /// <summary>
        /// Available only when the device has parameter 10470:1, the same check the apply test
        /// makes.
        /// </summary>
        protected override void EvaluateTestAvailability() => this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10470, (byte)1));

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Rebuilt on each call, so nothing from a prior evaluation remains.
            this.hintData = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintData();
            this.hintData.HintBitMap = (System.Drawing.Image)Resources.SBC_Positive_Release_2_650x350;
            this.hintData.LedsParameters = new List<string>() { "0x2870:002" };
            if (parameterResult == null)
            {
                // A null result leads to a device read of bit 19 at 10352:2, which is 0x2870:002
                // with the index in decimal.
                Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress address = this.toolBase.ModelFactory.CreateAddress<Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IIndexAddress>(10352, (byte)2);
                this.Bitpar2870Sub2Bit19Val = this.parameterValueStorage.ReadBitValueFromDevice((Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram.IAddress)address, (byte)19).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
                this.Bitpar2870Sub2Bit19Val = this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, (byte)19).IsEqualTo(1);
            // The LED lights when bit 19 is set: 19=1 gives true and 19=0 gives false. This is the
            // opposite of the apply test for the same bit.
            Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation hintInformation = new Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation()
            {
                LedStatus = this.Bitpar2870Sub2Bit19Val,
                HintText = this.GetResolvedHintText(Resources.SBCPositiveRelease2TestHintText1)
            };
            this.hintData.HintInformation = new List<Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.HintInformation>()
      {
        hintInformation
      };
        }
    }
}
