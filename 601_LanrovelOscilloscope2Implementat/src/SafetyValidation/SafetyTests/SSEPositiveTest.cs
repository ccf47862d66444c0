/*
 * Sets up the positive test for the SSE safety function and fills the base-class fields, ending
 * with one required parameter setting and a call to Initialize. The test is offered only when the
 * device has parameter 0x28A3:01. Hint data shows two LEDs derived from bit 23 of 0x2870:02 and
 * bit 0 of 0x2870:01. With no parameter result, both bits are read from the device; otherwise only
 * the bit named by parameterId is refreshed. The bits live in fields, so a partial update is
 * combined with the last known value of the other bit.
 */
#region using
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
#endregion

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SSEPositiveTest : BaseSafetyTest
    {
        public SSEPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage,ISafetyFunction safetyFunction) 
            : base(toolBase, parameterValueStorage,safetyFunction)
        {
            testIndex = 100;
            testNo = "";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = "";
            testNameForDialog = Resources.SSEPositiveTestName;
            testNameForVariable = "SSE_Positive";
            // 10472 is 0x28E8, so subindex 2 of that object is written with 2 before recording.
            requiredParameterSettingsForOscilloscope = new List<ISettingParameter>
            {
                new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472,2),toolBase.CreateNumber(2)),
            };
            bitmapName = "SSE.jpg";
            additionalDescription = Resources.SSEPositiveTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 23;
            invOfChannelFour = "variable";
            oscilloscopeTemplateFileName = "SSE_Positive";
            tosFile = SafetyTestTosResources.SSE_Positive;
            isDashLegendPresent = true;
            // Initialize is called after every field above is assigned, so any of them it reads
            // already hold this test's values.
            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            IIndexAddress indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28A3, 0x01);
            // Availability is decided only by whether the device adapter reports 0x28A3:01; no
            // value is read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            hintData = new HintData();
            hintData.HintBitMap = Resources.SSE_Positive_650x350;

            IIndexAddress par2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 0x02);
            IIndexAddress par2870Sub1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 0x01);
          
            // These ids use the exact format, "0x" with four hex digits, a colon and a three-digit
            // subindex, that parameterId is compared against below.
            hintData.LedsParameters = new List<string>() { "0x2870:001", "0x2870:002" };
            // A null result means a full refresh, so both bits are read straight from the device.
            if (parameterResult == null)
            {
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2, 23).IsEqualTo(1);
                Bitpar2870Sub1Bit0Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub1, 0).IsEqualTo(1);               
            }
            else
            {
                // An empty or unrecognised parameterId changes neither bit, so the LEDs show the
                // previous values, which are false on the first call.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:001")
                    {
                        Bitpar2870Sub1Bit0Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 0).IsEqualTo(1);
                    }
                    if (parameterId == "0x2870:002")
                    {
                        Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    }
                }


            }

            // LED 1 is on when bit 23 of subindex 2 is set and bit 0 of subindex 1 is clear. For
            // example, bit 23 = 1 and bit 0 = 0 gives LED 1 on and LED 2 off.
            HintInformation hintInformation1 = new HintInformation
            {
                LedStatus = Bitpar2870Sub2Bit23Val && !Bitpar2870Sub1Bit0Val,
                HintText = GetResolvedHintText(Resources.SSEPositiveTestHintText1)
            };
            // LED 2 needs both bits clear. The two conditions differ on bit 23, so both LEDs are
            // never on together, and if bit 0 of subindex 1 is set, both are off.
            HintInformation hintInformation2 = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit23Val && !Bitpar2870Sub1Bit0Val,
                HintText = GetResolvedHintText(Resources.SSEPositiveTestHintText2)
            };
            hintData.HintInformation = new List<HintInformation>() { hintInformation1, hintInformation2 };
        }

      

        /// <summary>
        /// These fields keep their values between CalculateHintData calls, which is what lets
        /// single-parameter updates merge with earlier reads.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val;
        private bool Bitpar2870Sub1Bit0Val;
      
    }
}
