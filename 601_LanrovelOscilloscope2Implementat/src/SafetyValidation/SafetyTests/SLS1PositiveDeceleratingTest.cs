/*
 * Defines the decelerating variant of the positive test for SLS1. The test is offered only when
 * 0x28C2:1 exists and 0x28C3:1 is above zero. CalculateHintData weighs 0x287B:003 against the
 * limit in 0x28C2:001 and gates both hints on bit 0 of 0x2870:002 being clear. The three fields
 * hold the latest known values between calls, so a result for one parameter is combined with
 * values read earlier. Unlike the other tests here, the constructor also sets
 * isManualMovementEnabled to false.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class Sls1PositiveDeceleratingTest : BaseSafetyTest
	{
		/// <summary>
		/// These values are null until first read, and both must be non-null before either LED can
		/// light.
		/// </summary>
		private INumber param287BSub3Val;
		private INumber param28C2Sub1Val;
		private bool param2870Sub2Bit0Val;

		public Sls1PositiveDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
			: base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 260;
			testNo = "P6";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Positive;
			variant = Resources.Decelerating;
			testNameForDialog = Resources.Sls1PositiveDeceleratingTestName;
			testNameForVariable = "SLS1_Positive_Decelerating";
			bitmapName = "SLS_SMS.jpg";
			additionalDescription = Resources.Sls1PositiveDeceleratingTestAdditionalDescription;
			barDisplayVariable = "";
			sBusControlBit = 3;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLS1_Positive_Decelerating";
			tosFile = SafetyTestTosResources.SLS1_Positive_Decelerating;
			isManualMovementEnabled = false;
			// Initialize comes last so that anything it reads from the fields above sees the
			// values for this test.
			Initialize();
		}

		protected override void EvaluateTestAvailability()
		{
			IIndexAddress address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C2, 1);
			IIndexAddress address1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C3, 1);
			INumber value = parameterValueStorage.GetNumericValue(address1);
			// A null 0x28C3:1 reading disables the test rather than reaching IsGreaterThan.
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
			hintData.HintBitMap = Resources.SLSx_Positive_Decelerating_650x350;
			hintData.LedsParameters = new List<string>() { "0x287B:003", "0x28C2:001", "0x2870:002" };
			bool firstStatus, secondStatus;
			HintInformation firstHintInformation, secondHintInformation;
			// On a null result, all three values come from the device. Otherwise the id, compared
			// by exact string, decides which one cached value is replaced. Unknown or blank ids
			// replace nothing, and the hints below are still recomputed.
			if (parameterResult == null)
			{
				IIndexAddress param287BSub3Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x287B, 3);
				IIndexAddress param28C2Sub1Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28C2, 1);
				IIndexAddress param2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
				param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(param287BSub3Address);
				param28C2Sub1Val = parameterValueStorage.ReadParameterNumericValueFromDevice(param28C2Sub1Address);
				param2870Sub2Bit0Val = parameterValueStorage.ReadBitValueFromDevice(param2870Sub2Address, 0).IsEqualTo(1);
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
					param2870Sub2Bit0Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 0).IsEqualTo(1);
				}
			}

			// Both statuses default to off and are overwritten only when both numbers are known.
			firstStatus = false;
			secondStatus = false;

			// With bit 0 clear exactly one status is true. For example, a GetAbsoluteValue result
			// of 90 against a limit of 100 lights the first, and 110 lights the second; a tie goes
			// to the first. Bit 0 set turns both off.
			if (param287BSub3Val != null && param28C2Sub1Val != null)
			{
				firstStatus = GetAbsoluteValue(param287BSub3Val).IsLessOrEqualThan(param28C2Sub1Val) && !param2870Sub2Bit0Val;
				secondStatus = GetAbsoluteValue(param287BSub3Val).IsGreaterThan(param28C2Sub1Val) && !param2870Sub2Bit0Val;
			}

			firstHintInformation = new HintInformation()
			{
				LedStatus = firstStatus,
				HintText = GetResolvedHintText(Resources.SLS1PositiveDeceleratingTestHintText1)
			};

			secondHintInformation = new HintInformation()
			{
				LedStatus = secondStatus,
				HintText = GetResolvedHintText(Resources.SLS1PositiveDeceleratingTestHintText2)
			};

			// Each call builds a new HintData holding exactly these two hints in this order.
			hintData.HintInformation = new List<HintInformation>() { firstHintInformation, secondHintInformation };
		}
	}
}
