/*
 * Defines the from-standstill variant of the positive test for SLS1, available when 0x28C2:1
 * exists and 0x28C3:1 equals zero. CalculateHintData reads bits 0 and 23 of 0x2870:002, either
 * from the device or from a result tagged with that id, and keeps them in fields. Each later call
 * that has no matching result reuses the stored pair.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class Sls1PositiveFromStandstillTest : BaseSafetyTest
	{
		/// <summary>
		/// Both bits start false, which keeps both LEDs off until a read sets bit 23.
		/// </summary>
		private bool Bitpar2870Sub2Bit0Val;
		private bool Bitpar2870Sub2Bit23Val;

		public Sls1PositiveFromStandstillTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
			: base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 270;
			testNo = "P6";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Positive;
			variant = Resources.FromStandstill;
			testNameForDialog = Resources.Sls1PositiveFromStandstillTestName;
			testNameForVariable = "SLS1_Positive_From_standstill";
			bitmapName = "SLS_SMS.jpg";
			additionalDescription = Resources.Sls1PositiveTestFromStandstillAdditionalDescription;
			barDisplayVariable = "";
			sBusControlBit = 3;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLS1_Positive_From_standstill";
			tosFile = SafetyTestTosResources.SLS1_Positive_From_standstill;
			// Initialize is called after every descriptor has been assigned, so anything it reads
			// sees this test's values.
			Initialize();
		}

		protected override void EvaluateTestAvailability()
		{
			IIndexAddress address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C2, 1);
			IIndexAddress address1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C3, 1);
			var value = parameterValueStorage.GetNumericValue(address1);
			// A null reading makes the test unavailable, and only an exact zero enables it.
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
			hintData.HintBitMap = Resources.SLSx_Positive_From_Standstill_650x350;
			hintData.LedsParameters = new List<string>() { "0x2870:002" };
			HintInformation firstHintInformation, secondHintInformation;
			// A null result refreshes both bits from the device. A non-null result updates them
			// only when its id is exactly "0x2870:002"; otherwise the stored bits stand.
			if (parameterResult == null)
			{
				IIndexAddress param2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
				Bitpar2870Sub2Bit0Val = parameterValueStorage.ReadBitValueFromDevice(param2870Sub2Address, 0).IsEqualTo(1);
				Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(param2870Sub2Address, 23).IsEqualTo(1);
			}
			else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId.Equals("0x2870:002"))
			{
				Bitpar2870Sub2Bit0Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 0).IsEqualTo(1);
				Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
			}

			// Bit 23 must be set for either LED to light, and bit 0 then picks one: clear lights
			// the first, set lights the second.
			firstHintInformation = new HintInformation()
			{
				LedStatus = !Bitpar2870Sub2Bit0Val && Bitpar2870Sub2Bit23Val,
				HintText = GetResolvedHintText(Resources.SLS1PositiveFromstandstillTestHintText1)
			};

			secondHintInformation = new HintInformation()
			{
				LedStatus = Bitpar2870Sub2Bit0Val && Bitpar2870Sub2Bit23Val,
				HintText = GetResolvedHintText(Resources.SLS1PositiveFromstandstillTestHintText2)
			};

			// The hint list is rebuilt on every call with these two entries in this order.
			hintData.HintInformation = new List<HintInformation>() { firstHintInformation, secondHintInformation };
		}
	}
}
