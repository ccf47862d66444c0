/*
 * Defines the from-standstill variant of the negative test for SLS1. It is available only when the
 * device has 0x28C2:1 and 0x28C3:1 reads zero. CalculateHintData derives both LED hints from bits
 * 0 and 31 of 0x2870:002. It reads them from the device on a null result, or from a parameter
 * result whose id matches, and keeps them in fields between calls.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class Sls1NegativeFromStandstillTest : BaseSafetyTest
	{
		/// <summary>
		/// Both bits start false, which lights the first hint until a read says otherwise.
		/// </summary>
		private bool Bitpar2870Sub2Bit0Val;
		private bool Bitpar2870Sub2Bit31Val;

		public Sls1NegativeFromStandstillTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
			: base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 290;
			testNo = "N9";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Negative;
			variant = Resources.FromStandstill;
			testNameForDialog = Resources.Sls1NegativeFromStandstillTestName;
			testNameForVariable = "SLS1_Negative_From_standstill";
			bitmapName = "SLS_SMS.jpg";
			additionalDescription = Resources.Sls1NegativeTestFromStandstillAdditionalDescription;
			barDisplayVariable = "";
			sBusControlBit = 3;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLS1_Negative_From_standstill";
			tosFile = SafetyTestTosResources.SLS1_Negative_From_standstill;
			isDashLegendPresent = true;
			// Initialize runs after all descriptors are assigned, so anything it reads from them
			// sees this test's values.
			Initialize();
		}

		protected override void EvaluateTestAvailability()
		{
			IIndexAddress address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C2, 1);
			IIndexAddress address1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C3, 1);
			var value = parameterValueStorage.GetNumericValue(address1);
			// A null reading makes the test unavailable. A non-null zero is the only value that
			// enables this variant, so this variant and the decelerating one, which needs a value
			// above zero, never both apply to the same reading.
			if (value == null)
			{
				isTestAvailable = false;
				return;
			}
			isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address) && value.IsEqualTo(0);
		}

		public override void CalculateHintData(object parameterResult, string parameterId)
		{
			hintData = new HintData();
			hintData.HintBitMap = Resources.SLSx_Negative_From_Standstill_650x350;
			hintData.LedsParameters = new List<string>() { "0x2870:002" };
			HintInformation firstHintInformation, secondHintInformation;
			// Only an exact, case-sensitive match of the id "0x2870:002" updates the bits from a
			// result. A result for any other parameter leaves the cached pair in place.
			if (parameterResult == null)
			{
				IIndexAddress param2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
				Bitpar2870Sub2Bit0Val = parameterValueStorage.ReadBitValueFromDevice(param2870Sub2Address, 0).IsEqualTo(1);
				Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(param2870Sub2Address, 31).IsEqualTo(1);
			}
			else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId.Equals("0x2870:002"))
			{
				Bitpar2870Sub2Bit0Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 0).IsEqualTo(1);
				Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
			}

			// Bit 31 set turns both LEDs off. With it clear, bit 0 picks the hint: clear lights
			// the first and set lights the second.
			firstHintInformation = new HintInformation()
			{
				LedStatus = !Bitpar2870Sub2Bit0Val && !Bitpar2870Sub2Bit31Val,
				HintText = GetResolvedHintText(Resources.SLS1NegativeFromstandstillTestHintText1)
			};

			secondHintInformation = new HintInformation()
			{
				LedStatus = Bitpar2870Sub2Bit0Val && !Bitpar2870Sub2Bit31Val,
				HintText = GetResolvedHintText(Resources.SLS1NegativeFromstandstillTestHintText2)
			};

			// HintData is replaced wholesale on each call rather than updated in place.
			hintData.HintInformation = new List<HintInformation>() { firstHintInformation, secondHintInformation };
		}
	}
}
