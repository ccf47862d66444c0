/*
 * Sets up the negative SLI special-operation test. The constructor fills the base test's fields,
 * with an empty bar display variable, and then calls Initialize. Availability depends on whether
 * the device has one parameter. CalculateHintData combines bit 13 of subindex 1 with bits 23 and
 * 31 of subindex 2 of one status parameter into two hint LEDs. The three bits are cached across
 * calls. A poll (null result) refreshes all three. A pushed result refreshes only the bits of the
 * subindex it names, so the LEDs can mix fresh and older readings.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
	public class SliSopNegativeSpecialOperationTest : BaseSafetyTest
	{
		#region Private Fields
		/// <summary>
		/// Cached bits from two subindices, kept between calls; a result for one subindex leaves
		/// the other subindex's bits at their previous values, which start false.
		/// </summary>
		private bool Bitpar2870Sub1Bit13Val;
		private bool Bitpar2870Sub2Bit23Val;
		private bool Bitpar2870Sub2Bit31Val;
		#endregion

		#region Constructor
		public SliSopNegativeSpecialOperationTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
		{
			testIndex = 470;
			testNo = "N16";
			functionNameForDialog = safetyFunction.FunctionNameForDialog;
			functionNameForVariable = safetyFunction.FunctionNameForVariable;
			test = Resources.Negative;
			variant = Resources.SpecialOperation;
			testNameForDialog = Resources.SliSopNegativeSpecialOperationTestName;
			testNameForVariable = "SLI_SOP_Negative";
			bitmapName = "SLI.jpg";
			additionalDescription = Resources.SliSopNegativeSpecialOperationTestAdditionalDescription;
			barDisplayVariable = "";			
			invOfChannelFour = "";
			oscilloscopeTemplateFileName = "SLI_SOP_Negative";
			tosFile = SafetyTestTosResources.SLI_SOP_Negative;
			isDashLegendPresent = true;
			Initialize();
		}
		#endregion

		#region Overriden Methods
		/// <summary>
		/// Evaluate the Test Availability.
		/// </summary>
		protected override void EvaluateTestAvailability()
		{
			// Availability checks only that index 10442, subindex 3 exists on the device.
			var addr2870_Sub3 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10442, 3);
			isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(addr2870_Sub3);
		}

		/// <summary>
		/// Updates Hint Data.
		/// </summary>
		/// <param name="parameterResult"></param>
		/// <param name="parameterId"></param>		
		public override void CalculateHintData(object parameterResult, string parameterId)
		{
			// A new HintData per call; LedsParameters lists both subindices because the LEDs
			// depend on both.
			hintData = new HintData();
			hintData.HintBitMap = Resources.SLI_SOP_Negative_650x350;
			hintData.LedsParameters = new System.Collections.Generic.List<string>() { "0x2870:001", "0x2870:002" };
			HintInformation hintInformation1;
			HintInformation hintInformation2;
			// With no result, bit 13 comes from subindex 1 and bits 23 and 31 from subindex 2 of
			// index 10352 (0x2870 in hex).
			if (parameterResult == null)
			{
				var addr2870_Sub1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 1);
				var addr2870_Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
				Bitpar2870Sub1Bit13Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub1, 13).IsEqualTo(1);
				Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 23).IsEqualTo(1);
				Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(addr2870_Sub2, 31).IsEqualTo(1);
			}
			else
			{
				// A blank id, or an id other than the two listed, updates no bit.
				if (!string.IsNullOrWhiteSpace(parameterId))
				{
					if (parameterId == "0x2870:001")
					{
						Bitpar2870Sub1Bit13Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 13).IsEqualTo(1);
					}
					else if (parameterId == "0x2870:002")
					{
						Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
						Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
					}
				}
			}
			// With bit 31 clear, exactly one LED lights. LED 2 lights when bits 13 and 23 are both
			// set, and LED 1 lights otherwise; e.g. 13=1, 23=0 lights LED 1. With bit 31 set,
			// neither lights.
			hintInformation1 = new HintInformation() { LedStatus = (!Bitpar2870Sub1Bit13Val || !Bitpar2870Sub2Bit23Val) && !Bitpar2870Sub2Bit31Val, HintText = GetResolvedHintText(Resources.SLISOPNegativeSpecialoperationTestHintText1) };
			hintInformation2 = new HintInformation() { LedStatus = Bitpar2870Sub1Bit13Val && Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val, HintText = GetResolvedHintText(Resources.SLISOPNegativeSpecialoperationTestHintText2) };
			hintData.HintInformation = new System.Collections.Generic.List<HintInformation>() { hintInformation1, hintInformation2 };
		}
		#endregion
	}
}
