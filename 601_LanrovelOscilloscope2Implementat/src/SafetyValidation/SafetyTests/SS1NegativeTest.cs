/*
 * Defines the negative test entry for SS1. The constructor fills the base test's fields and then
 * calls Initialize. The test is available only when the device exposes one indexed parameter.
 * CalculateHintData turns two bits of the 2870 parameter into two LED hints. The bit flags are
 * fields, so a call that brings a single parameter result updates one flag and keeps the other
 * from an earlier call. A call with a null result rereads both bits from the device, which gives
 * the flags their first real values.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SS1NegativeTest : BaseSafetyTest
    {
        /// <summary>
        /// Cached bit states, both starting false; until a device read or a matching result sets
        /// them, the second hint reports its LED as on.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val = false;
        private bool Bitpar2870Sub1Bit31Val = false;
        public SS1NegativeTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage,
            ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = 90;
            this.testNo = "N6";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Negative;
            this.variant = "";
            this.testNameForDialog = Resources.SS1NegativeTestName;

            // Fine to hardcode because this is English text
            this.testNameForVariable = "SS1_Negative";
            // The oscilloscope needs exactly one parameter setting for this test: the number 2 at
            // index address (10472, 2).
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
          {
         new  SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472,2),
                toolBase.CreateNumber(2)),
          };

            this.bitmapName = "SS1_SS2.jpg";

            this.additionalDescription = Resources.SS1NegativeTestAdditionDescription;


            this.barDisplayVariable = "";
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "SS1_Negative";
            this.tosFile = SafetyTestTosResources.SS1_Negative;

            this.sBusControlBit = SSControlBit.SBusBit1;
            this.isDashLegendPresent = true;
            // Called last, after every field above has been assigned, so anything Initialize
            // derives from them sees these values.
            Initialize();
        }
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress bitpar3383Sub1Bit0Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (10391, 1);
            // Availability depends only on whether the device adapter has the parameter at (10391,
            // 1); no value is read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(bitpar3383Sub1Bit0Address);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is built on every call, so hints from an earlier call are replaced
            // rather than merged.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SS1_Negative_650x350;

            IIndexAddress bitpar2870Sub2Bit23Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
                (Constants.ParameterNumberFor2870, Constants.IndexForSubindex2);

            IIndexAddress bitpar2870Sub1Bit31Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>
               (Constants.ParameterNumberFor2870, Constants.IndexForSubindex1);

            // These are the same two ids the result branch below matches against.
            hintData.LedsParameters = new List<string>() { Constants.ParameterId2870Sub1, Constants.ParameterId2870Sub2 };
            if (parameterResult == null)
            {
                // With no result supplied, both flags are refreshed from the device: bit 23 of
                // subindex 2 and bit 31 of subindex 1.
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub2Bit23Address, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                Bitpar2870Sub1Bit31Val = parameterValueStorage.ReadBitValueFromDevice(bitpar2870Sub1Bit31Address, Constants.Bit31).IsEqualTo(Constants.BitValue1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId))
            {
                // A blank id, or an id matching neither constant, leaves both flags unchanged, and
                // the hints below use the stored values.
                if (parameterId == Constants.ParameterId2870Sub1)
                {
                    Bitpar2870Sub1Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit31).IsEqualTo(Constants.BitValue1);
                }
                else if (parameterId == Constants.ParameterId2870Sub2)
                {
                    Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, Constants.Bit23).IsEqualTo(Constants.BitValue1);
                }
            }

            // Example: bit 23 = 1 and bit 31 = 0 makes this hint true and the second false; both
            // bits 0 gives the reverse; bit 31 = 1 makes both false. The two hints can never be
            // true together, since they need opposite values of bit 23.
            HintInformation hintInformation1 = new HintInformation()
            {
                // LED 3 and LED 4 is on > 0 and 0
                LedStatus = Bitpar2870Sub2Bit23Val && !Bitpar2870Sub1Bit31Val,
                HintText = GetResolvedHintText(Resources.SS1NegativeTestHintText1)
            };

            HintInformation hintInformation2 = new HintInformation()
            {
                // LED 3 and LED4 is off > 0 and 0
                LedStatus = !Bitpar2870Sub2Bit23Val && !Bitpar2870Sub1Bit31Val,
                HintText = GetResolvedHintText(Resources.SS1NegativeTestHintText2)
            };

            hintData.HintInformation = new List<HintInformation>()
            {
                hintInformation1,
                hintInformation2
            };
        }
    }
}
