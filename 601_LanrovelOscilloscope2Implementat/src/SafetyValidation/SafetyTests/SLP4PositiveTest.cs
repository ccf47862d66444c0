/*
 * Defines one positive test for SLP4. The constructor fills the base-class descriptors and then
 * calls Initialize. EvaluateTestAvailability enables the test only when the device exposes
 * parameter 0x28D2:4. CalculateHintData turns bits 11 and 23 of parameter 0x2870:002 into two LED
 * hints. The two bit fields persist between CalculateHintData calls, so a result for some other
 * parameter id reuses the last bits read.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class SLP4PositiveTest : BaseSafetyTest
	{
		/// <summary>
		/// Cached bits of 0x2870:002. Both start false, so before any read the first hint LED is on
		/// and the second is off.
		/// </summary>
		private bool Bitpar2870Sub2Bit11Val;
		private bool Bitpar2870Sub2Bit23Val;

		public SLP4PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
			: base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 750;
			testNo = "P25";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Positive;
			variant = "";
			testNameForDialog = Resources.SLP4PositiveTestName;
			testNameForVariable = "SLP4_Positive";
			bitmapName = "SLP.jpg";
			additionalDescription = Resources.SLPPositiveAdditionalDescription;
			barDisplayVariable = "bar SLP4";
			sBusControlBit = 15;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLP4_Positive";
			tosFile = SafetyTestTosResources.SLP4_Positive;
			isDashLegendPresent = true;
			// Initialize runs only after every descriptor above is assigned, so anything it reads
			// from them sees this test's values.
			Initialize();
		}

		protected override void EvaluateTestAvailability()
		{
			IIndexAddress address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28D2, 4);
			isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
		}

		public override void CalculateHintData(object parameterResult, string parameterId)
		{
			hintData = new HintData();
			hintData.HintBitMap = Resources.SLPx_Positive_650x350;
			hintData.LedsParameters = new List<string>() { "0x2870:002" };
			HintInformation firstHintInformation, secondHintInformation;

			// A null result means a full refresh straight from the device. Otherwise only a result
			// whose id matches the LED parameter string exactly updates the bits, and any other id
			// keeps the cached ones.
			if (parameterResult == null)
			{
				IIndexAddress param2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
				Bitpar2870Sub2Bit11Val = parameterValueStorage.ReadBitValueFromDevice(param2870Sub2Address, 11).IsEqualTo(1);
				Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(param2870Sub2Address, 23).IsEqualTo(1);
			}
			else
			{
				if (!string.IsNullOrWhiteSpace(parameterId) && parameterId.Equals("0x2870:002"))
				{
					Bitpar2870Sub2Bit11Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 11).IsEqualTo(1);
					Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
				}
			}

			// The LEDs cover three of the four bit states. Bit 11 clear lights the first, bits 11
			// and 23 both set light the second, and bit 11 set with bit 23 clear leaves both off.
			firstHintInformation = new HintInformation()
			{
				LedStatus = !Bitpar2870Sub2Bit11Val,
				HintText = GetResolvedHintText(Resources.SLP4PositiveTestHintText1)
			};

			secondHintInformation = new HintInformation()
			{
				LedStatus = Bitpar2870Sub2Bit11Val && Bitpar2870Sub2Bit23Val,
				HintText = GetResolvedHintText(Resources.SLP4PositiveTestHintText2)
			};

			hintData.HintInformation = new List<HintInformation>() { firstHintInformation, secondHintInformation };
		}
	}
}
