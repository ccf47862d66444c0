/*
 * Defines the positive test named AIS after STO, with test number P5 like the AIS after SOS test
 * but at index 160. It is available only when the device has parameter 10386 subindex 1. Its hint
 * ties one LED to bit 0 of parameter 10352 subindex 1, read from the device when no parameter
 * result is given or decoded from a result whose id matches.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class AISAfterStoPositiveTest : BaseSafetyTest
	{
        /// <summary>
        /// Holds the LED state across calls; results for other ids do not reset it, and it is false
        /// until the first matching read.
        /// </summary>
        bool Bitpar2870Sub1Bit0Val;

        public AISAfterStoPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 160;
			testNo = "P5";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Positive;
			testNameForDialog = Resources.AISAfterStoPositiveTestName;
			testNameForVariable = "AIS_after_STO_Positive";
			bitmapName = "";
			additionalDescription = Resources.AISAfterStoPositiveTestAdditionalDescription;
			barDisplayVariable = "";
			sBusControlBit = 16;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "AIS_after_STO_Positive";
			tosFile = SafetyTestTosResources.AIS_after_STO_Positive;
            // Must follow the field assignments above, because Initialize reads
            // testNameForVariable and the availability result.
            Initialize();
		}

        protected override void EvaluateTestAvailability()
        {
            IIndexAddress parameterAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
            {
                10386,
                (int)1
            });
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameterAddress);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.AIS_after_STO_Positive_650x350;
            IIndexAddress indexAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
            {
                10352,
                1,
            });
            // Hexadecimal spelling of index 10352 subindex 1, the parameter whose bit 0 drives the
            // LED below.
            this.hintData.LedsParameters = new List<string>() { "0x2870:001" };
            // The device is read only when no result is passed; a pushed result counts only when
            // its id equals the LED parameter.
            if (parameterResult == null)
                Bitpar2870Sub1Bit0Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 0).IsEqualTo(1);
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:001")
                Bitpar2870Sub1Bit0Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 0).IsEqualTo(1);

            var hintData = new HintInformation
            {
                LedStatus = Bitpar2870Sub1Bit0Val,
                HintText = GetResolvedHintText(Resources.AISafterSTOPositiveTestHintText1),
            };
            this.hintData.HintInformation = new List<HintInformation>() { hintData };
        }
    }
}
