/*
 * Defines the decelerating variant of the negative test for SLS1. EvaluateTestAvailability
 * requires parameter 0x28C2:1 on the device and a value above zero at 0x28C3:1, whereas the
 * from-standstill variant requires zero there. CalculateHintData compares 0x287B:003 against
 * 0x28C2:001 and checks bit 31 of 0x2870:002 to choose which of two LED hints is lit. Its three
 * fields cache the last values read, so a call that brings a single parameter result combines it
 * with earlier readings.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class Sls1NegativeDeceleratingTest : BaseSafetyTest
	{
		/// <summary>
		/// The numeric values stay null until they are read, and while either is null neither hint
		/// LED can light.
		/// </summary>
		private INumber param287BSub3Val;
		private INumber param28C2Sub1Val;
		private bool param2870Sub2Bit31Val;

		public Sls1NegativeDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
			: base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 280;
			testNo = "N9";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Negative;
			variant = Resources.Decelerating;
			testNameForDialog = Resources.Sls1NegativeDeceleratingTestName;
			testNameForVariable = "SLS1_Negative_Decelerating";
			bitmapName = "SLS_SMS.jpg";
			additionalDescription = Resources.Sls1NegativeDeceleratingTestAdditionalDescription;
			barDisplayVariable = "";
			sBusControlBit = 3;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLS1_Negative_Decelerating";
			tosFile = SafetyTestTosResources.SLS1_Negative_Decelerating;
			isDashLegendPresent = true;
			// Initialize is called only after all descriptors are set, so anything it reads from
			// them sees this test's values.
			Initialize();
		}

		protected override void EvaluateTestAvailability()
		{
			IIndexAddress address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C2, 1);
			IIndexAddress address1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C3, 1);
			INumber value = parameterValueStorage.GetNumericValue(address1);
			// A missing 0x28C3:1 value makes the test unavailable instead of reaching the
			// comparison below.
			if (value == null)
			{
				isTestAvailable = false;
				return;
			}
			isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address) && value.IsGreaterThan(0);
		}

		public override void CalculateHintData(object parameterResult, string parameterId)
		{
			hintData = new HintData();
			hintData.HintBitMap = Resources.SLSx_Negative_Decelerating_650x350;
			hintData.LedsParameters = new List<string>() { "0x287B:003", "0x28C2:001", "0x2870:002" };
			bool firstStatus, secondStatus;
			HintInformation firstHintInformation, secondHintInformation;
			// On a null result all three values are read from the device. Otherwise the id selects
			// which single cached value the result replaces. A blank id, or one not listed in
			// LedsParameters, changes nothing, but the hints are still rebuilt from the cache.
			if (parameterResult == null)
			{
				IIndexAddress param287BSub3Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x287B, 3);
				IIndexAddress param28C2Sub1Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C2, 1);
				IIndexAddress param2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
				param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(param287BSub3Address);
				param28C2Sub1Val = parameterValueStorage.ReadParameterNumericValueFromDevice(param28C2Sub1Address);
				param2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(param2870Sub2Address, 31).IsEqualTo(1);
			}
			else if (!string.IsNullOrWhiteSpace(parameterId))
			{
				if (parameterId.Equals("0x287B:003"))
				{
					param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
				}
				else if (parameterId.Equals("0x28C2:001"))
				{
					param28C2Sub1Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
				}
				else if (parameterId.Equals("0x2870:002"))
				{
					param2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
				}
			}

			// Both statuses default to off and are overwritten only when both numbers are known.
			firstStatus = false;
			secondStatus = false;

			// With bit 31 clear the two statuses are exclusive. A GetAbsoluteValue result of 80
			// against 28C2 at 100 lights the first, and 120 lights the second; equality, at 100,
			// also goes to the first. With bit 31 set both stay off.
			if (param287BSub3Val != null && param28C2Sub1Val != null)
			{
				firstStatus = GetAbsoluteValue(param287BSub3Val).IsLessOrEqualThan(param28C2Sub1Val) && !param2870Sub2Bit31Val;
				secondStatus = GetAbsoluteValue(param287BSub3Val).IsGreaterThan(param28C2Sub1Val) && !param2870Sub2Bit31Val;
			}

			firstHintInformation = new HintInformation()
			{
				LedStatus = firstStatus,
				HintText = GetResolvedHintText(Resources.SLS1NegativeDeceleratingTestHintText1)
			};

			secondHintInformation = new HintInformation()
			{
				LedStatus = secondStatus,
				HintText = GetResolvedHintText(Resources.SLS1NegativeDeceleratingTestHintText2)
			};

			// A fresh HintData is built on every call, so the hint list always holds exactly these
			// two entries in this order.
			hintData.HintInformation = new List<HintInformation>() { firstHintInformation, secondHintInformation };
		}
	}
}
