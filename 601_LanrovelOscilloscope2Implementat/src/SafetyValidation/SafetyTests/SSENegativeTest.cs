/*
 * Defines the negative test entry for SSE. It uses bitmap SSE.jpg and control bit SBusBit23, with
 * the same single oscilloscope setting as the SS tests. Its availability check is stricter than
 * theirs: the device must have parameter (10403, subindex 1), and that parameter's numeric value
 * must be above zero. Hints come from bits 23 and 31 of subindex 2 of the 2870 parameter. They are
 * held in fields across calls and are updated either all from the device or together from a
 * subindex 2 result.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SSENegativeTest : BaseSafetyTest
    {
        /// <summary>
        /// Start false, so the second hint reports on until a read sets them.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val = false;
        private bool Bitpar2870Sub2Bit31Val = false;
        public SSENegativeTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage,
            ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = 110;
            this.testNo = "";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = "";
            this.testNameForDialog = Resources.SSENegativeTestName;

            // Fine to hardcode because this is English text
            this.testNameForVariable = "SSE_Negative";
            // One setting is required: the number 2 at index address (10472, 2).
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
          {
         new  SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472,2),
                toolBase.CreateNumber(2)),
          };

            this.bitmapName = "SSE.jpg";

            this.additionalDescription = Resources.SSENegativeTestAdditionalDescription;


            this.barDisplayVariable = "";
            this.sBusControlBit = SSControlBit.SBusBit23;
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "SSE_Negative";
            this.tosFile = SafetyTestTosResources.SSE_Negative;
            this.isDashLegendPresent = true;
            // Called after all fields are assigned so Initialize works on the finished values.
            Initialize();
        }
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress bitpar3387Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (10403, Constants.IndexForSubindex1);

            // The value is fetched through the parameter storage before the presence check on the
            // device adapter.
            var bitpar3387Value = parameterValueStorage.GetNumericValue(bitpar3387Address);

            // A missing value ends the check early as unavailable, and HasParameter is never
            // called in that case.
            if (bitpar3387Value == null)
            {
                isTestAvailable = false;
                return;
            }

            // Both conditions must hold: value 0 gives false even if the parameter exists, while
            // value 3 with the parameter present gives true.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(bitpar3387Address) && bitpar3387Value.IsGreaterThan(0);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Each call starts a new HintData, so previous hints are dropped.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SSE_Negative_650x350;

            IIndexAddress bitpar2870Sub2Bit23Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (Constants.ParameterNumberFor2870, Constants.IndexForSubindex2);

            // Only subindex 2 is listed because both bits used here come from it.
            hintData.LedsParameters = new List<string>() { Constants.ParameterId2870Sub2 };

            if (parameterResult == null)
            {
                // A null result triggers a device read of both bits, each through the subindex 2
                // address.
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub2Bit23Address, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub2Bit23Address, Constants.Bit31).IsEqualTo(Constants.BitValue1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId))
            {
                // Only a subindex 2 result changes the flags, and it sets both; other or blank ids
                // leave them unchanged.
                if (parameterId == Constants.ParameterId2870Sub2)
                {
                    Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                    Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit31).IsEqualTo(Constants.BitValue1);
                }
            }


            // Example: bit 23 = 1 and bit 31 = 0 turns this hint on and the next off; both 0 turns
            // only the next on; bit 31 = 1 turns both off.
            HintInformation hintInformation1 = new HintInformation()
            {
                // LED 3 and LED 4 is on > 0 and 0
                LedStatus = Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SSENegativeTestHintText1)
            };

            HintInformation hintInformation2 = new HintInformation()
            {
                // LED 3 and LED4 is off > 0 and 0
                LedStatus = !Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SSENegativeTestHintText2)
            };

            hintData.HintInformation = new List<HintInformation>()
            {
                hintInformation1,
                hintInformation2
            };
        }
    }
}
