/*
 * Sets up a negative SLP2 test for the positive direction. The constructor fills the base test's
 * fields and calls Initialize last. The test is available only when the device has one parameter.
 * CalculateHintData maps bits 9, 23 and 31 of a status parameter onto two hint LEDs. The bits are
 * stored in fields across calls. They are updated by polling the device (null result) or from a
 * pushed "0x2870:002" result, and each call recomputes both LED states from the stored values.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class SLP2NegativePositiveDirection1Test : BaseSafetyTest
	{
		#region Private Fields
		/// <summary>
		/// Last known bit states shared between calls; false until first read and unchanged by
		/// calls carrying data for another id.
		/// </summary>
		private bool Bitpar2870Sub2Bit9Val;
		private bool Bitpar2870Sub2Bit23Val;
		private bool Bitpar2870Sub2Bit31Val;
		#endregion

		#region Constructor
		public SLP2NegativePositiveDirection1Test(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
		{
			// Shares testNo N19 with SLP2NegativeNegativeDirection2Test; this one has testIndex
			// 700 and the positive-direction resources.
			testIndex = 700;
			testNo = "N19";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Negative;
			variant = Resources.PositiveDirection;
			testNameForDialog = Resources.SLP2NegativePositiveDirection1TestName;
			testNameForVariable = "SLP2_Negative_Positive_direction_1";
			bitmapName = "SLP.jpg";
			additionalDescription = Resources.SLPPositiveDirectionAdditionalDescription;
			barDisplayVariable = "bar SLP2";
			sBusControlBit = 13;
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLP2_Negative_Positive_direction_1";
			tosFile = SafetyTestTosResources.SLP2_Negative_Positive_direction_1;
			isDashLegendPresent = true;
			// Comes after all assignments, so any read of these fields inside it sees the values
			// set here.
			Initialize();
		}
		#endregion

		#region Overriden Methods
		/// <summary>
		/// Evaluate the Test Availability.
		/// </summary>
		protected override void EvaluateTestAvailability()
		{
			var addr2872_Sub1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10450, 2);
			// Only the existence of index 10450, subindex 2 decides availability.
			isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(addr2872_Sub1);
		}

		/// <summary>
		/// Updates Hint Data.
		/// </summary>
		/// <param name="parameterResult"></param>
		/// <param name="parameterId"></param>		
		public override void CalculateHintData(object parameterResult, string parameterId)
		{
			// Each call creates a new HintData, so no hint entry from an earlier call remains.
			hintData = new HintData();
			hintData.HintBitMap = Resources.SLPx_Negative_Positive_direction_1_650x350;
			hintData.LedsParameters = new System.Collections.Generic.List<string>() { "0x2870:002" };
			HintInformation hintInformation1;
			HintInformation hintInformation2;
			// Null result: all three bits are read from the device at index 10352 (0x2870 in hex),
			// subindex 2.
			if (parameterResult == null)
			{
				var addr2870_Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
				Bitpar2870Sub2Bit9Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 9).IsEqualTo(1);
				Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 23).IsEqualTo(1);
				Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 31).IsEqualTo(1);
			}
			else
			{
				// Other ids, or a blank id, update nothing and the previous bits are reused below.
				if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
				{
					Bitpar2870Sub2Bit9Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 9).IsEqualTo(1);
					Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
					Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
				}
			}
			// LED 1 needs bits 9 and 31 clear. LED 2 needs bits 9 and 23 set and 31 clear. Bit 9
			// keeps them from lighting together, bit 31 set turns both off, and 9=1, 23=0, 31=0
			// lights neither.
			hintInformation1 = new HintInformation() { LedStatus = !Bitpar2870Sub2Bit9Val && !Bitpar2870Sub2Bit31Val, HintText = GetResolvedHintText(Resources.SLP2NegativePositivedirection1TestHintText1) };
			hintInformation2 = new HintInformation() { LedStatus = Bitpar2870Sub2Bit9Val && Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val, HintText = GetResolvedHintText(Resources.SLP2NegativePositivedirection1TestHintText2) };
			hintData.HintInformation = new System.Collections.Generic.List<HintInformation>() { hintInformation1, hintInformation2 };
		}
		#endregion
	}
}
