/*
 * Sets up a negative SLP1 test for the negative direction. The constructor fills the base test's
 * descriptive fields and then calls Initialize. The test is available only when the device exposes
 * one parameter. CalculateHintData turns bits 8, 23 and 31 of a status parameter into two hint
 * LEDs. The three bit fields persist between calls. Each call either refreshes them (by reading
 * the device when no result is passed, or from a pushed result for "0x2870:002") or leaves them as
 * they were, and then rebuilds both LED states from them.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class SLP1NegativeNegativeDirection2Test : BaseSafetyTest
	{
		#region Private Fields
		/// <summary>
		/// Cached bit states shared by successive CalculateHintData calls: they start false and
		/// keep their last value whenever a call brings no new reading for them.
		/// </summary>
		private bool Bitpar2870Sub2Bit8Val;
		private bool Bitpar2870Sub2Bit23Val;
		private bool Bitpar2870Sub2Bit31Val;
		#endregion

		#region Constructor
		public SLP1NegativeNegativeDirection2Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
		{
			// testNo N18 is shared with SLP1NegativePositiveDirection1Test; the two differ in
			// testIndex (670 there) and in the direction resources.
			testIndex = 680;
			testNo = "N18";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Negative;
			variant = Resources.NegativeDirection;
			testNameForDialog = Resources.SLP1NegativeNegativeDirection2TestName;
			testNameForVariable = "SLP1_Negative_Negative_direction_2";
			bitmapName = "SLP.jpg";
			additionalDescription = Resources.SLPNegativeDirectionAdditionalDescription;
			barDisplayVariable = "bar SLP1";
			sBusControlBit = 12;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLP1_Negative_Negative_direction_2";
			tosFile = SafetyTestTosResources.SLP1_Negative_Negative_direction_2;
			isDashLegendPresent = true;
			// Called after every assignment above, so anything it reads from these fields already
			// sees the values set here.
			Initialize();
		}
		#endregion

		#region Overriden Methods
		/// <summary>
		/// Evaluate the Test Availability.
		/// </summary>
		protected override void EvaluateTestAvailability()
		{
			var addr2872_Sub1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10450, 1);
			// Only the presence of index 10450, subindex 1 decides availability; its value is
			// never read.
			isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(addr2872_Sub1);
		}

		/// <summary>
		/// Updates Hint Data.
		/// </summary>
		/// <param name="parameterResult"></param>
		/// <param name="parameterId"></param>		
		public override void CalculateHintData(object parameterResult, string parameterId)
		{
			// A new HintData replaces the previous one on each call, so no hint entry from an
			// earlier call survives.
			hintData = new HintData();
			hintData.HintBitMap = Resources.SLPx_Negative_Negative_direction_2_650x350;
			hintData.LedsParameters = new System.Collections.Generic.List<string>() { "0x2870:002" };
			HintInformation hintInformation1;
			HintInformation hintInformation2;
			// A null result means polling: all three bits are read from index 10352 (0x2870 in
			// hex), subindex 2, the same parameter listed in LedsParameters.
			if (parameterResult == null)
			{
				var addr2870_Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
				Bitpar2870Sub2Bit8Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 8).IsEqualTo(1);
				Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 23).IsEqualTo(1);
				Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 31).IsEqualTo(1);
			}
			else
			{
				// A result for any other parameter id, or a blank id, updates nothing, so the LEDs
				// below show the last known bit states.
				if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
				{
					Bitpar2870Sub2Bit8Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 8).IsEqualTo(1);
					Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
					Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
				}
			}
			// LED 1 lights when bits 8 and 31 are both clear. LED 2 lights when bits 8 and 23 are
			// set and 31 is clear. They exclude each other on bit 8, and a set bit 31 darkens
			// both; e.g. 8=1, 23=0, 31=0 also leaves both dark.
			hintInformation1 = new HintInformation() { LedStatus = !Bitpar2870Sub2Bit8Val && !Bitpar2870Sub2Bit31Val, HintText = GetResolvedHintText(Resources.SLP1NegativeNegativedirection2TestHintText1) };
			hintInformation2 = new HintInformation() { LedStatus = Bitpar2870Sub2Bit8Val && Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val, HintText = GetResolvedHintText(Resources.SLP1NegativeNegativedirection2TestHintText2) };
			hintData.HintInformation = new System.Collections.Generic.List<HintInformation>() { hintInformation1, hintInformation2 };
		}
		#endregion
	}
}
