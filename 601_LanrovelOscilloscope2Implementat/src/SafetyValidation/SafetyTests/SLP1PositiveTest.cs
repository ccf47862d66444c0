/*
 * Sets up the positive SLP1 test. The constructor fills the base test's fields, with an empty
 * variant, and then calls Initialize. The test is available only when the device has one
 * parameter. CalculateHintData derives two hint LEDs from bits 8 and 23 of a status parameter.
 * Both bits are cached in fields across calls. They are refreshed either by polling the device
 * (null result) or from a pushed "0x2870:002" result, and the LED states are rebuilt from the
 * cache on each call.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class SLP1PositiveTest : BaseSafetyTest
	{
		#region Private Fields
		/// <summary>
		/// Cached bit states reused between calls; false initially and untouched when a call
		/// delivers data for another parameter.
		/// </summary>
		private bool Bitpar2870Sub2Bit8Val;
		private bool Bitpar2870Sub2Bit23Val;
		#endregion

		#region Constructor
		public SLP1PositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 660;
			// This is the one positive test in SLP1 here, so variant stays empty rather than
			// naming a direction.
			testNo = "P22";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Positive;
			variant = "";
			testNameForDialog = Resources.SLP1PositiveTestName;
			testNameForVariable = "SLP1_Positive";
			bitmapName = "SLP.jpg";
			additionalDescription = Resources.SLPPositiveAdditionalDescription;
			barDisplayVariable = "bar SLP1";
			sBusControlBit = 12;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLP1_Positive";
			tosFile = SafetyTestTosResources.SLP1_Positive;
			isDashLegendPresent = true;
			// Placed after the assignments, so any use of these fields inside it sees the values
			// just set.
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
			// Only the existence of index 10450, subindex 1 is checked.
			isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(addr2872_Sub1);
		}

		/// <summary>
		/// Updates Hint Data.
		/// </summary>
		/// <param name="parameterResult"></param>
		/// <param name="parameterId"></param>		
		public override void CalculateHintData(object parameterResult, string parameterId)
		{
			// A new HintData each call, so earlier hint entries are not carried over.
			hintData = new HintData();
			hintData.HintBitMap = Resources.SLPx_Positive_650x350;
			hintData.LedsParameters = new System.Collections.Generic.List<string>() { "0x2870:002" };
			HintInformation hintInformation1;
			HintInformation hintInformation2;
			// Null result: both bits are polled from index 10352 (0x2870 in hex), subindex 2, the
			// parameter named in LedsParameters.
			if (parameterResult == null)
			{
				var addr2870_Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
				Bitpar2870Sub2Bit8Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 8).IsEqualTo(1);
				Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 23).IsEqualTo(1);
			}
			else
			{
				// Other ids, or a blank id, change nothing, so the last known bits drive the LEDs.
				if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
				{
					Bitpar2870Sub2Bit8Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 8).IsEqualTo(1);
					Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
				}
			}
			// LED 1 lights whenever bit 8 is clear. LED 2 needs bits 8 and 23 both set. The two
			// never light together, and with 8=1, 23=0 neither does.
			hintInformation1 = new HintInformation() { LedStatus = !Bitpar2870Sub2Bit8Val, HintText = GetResolvedHintText(Resources.SLP1PositiveTestHintText1) };
			hintInformation2 = new HintInformation() { LedStatus = Bitpar2870Sub2Bit8Val && Bitpar2870Sub2Bit23Val, HintText = GetResolvedHintText(Resources.SLP1PositiveTestHintText2) };
			hintData.HintInformation = new System.Collections.Generic.List<HintInformation>() { hintInformation1, hintInformation2 };
		}
		#endregion
	}
}
