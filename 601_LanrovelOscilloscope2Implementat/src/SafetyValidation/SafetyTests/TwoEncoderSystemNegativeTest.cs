/*
 * Sets up the two-encoder-system negative test, number N24. It lists two required settings on
 * object 10472, with subindex 1 set to 10 and subindex 2 set to 11, then calls Initialize. The
 * test is available only if the device has 0x287a:01. The hint has a single LED, which is lit
 * while bit 31 of 0x2870:02 is clear. That bit is read from the device when no parameter result is
 * given, or from the result when parameterId is "0x2870:002", and it is kept in a field between
 * calls.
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
    public class TwoEncoderSystemNegativeTest : BaseSafetyTest
    {
        public TwoEncoderSystemNegativeTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) 
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 60;
            testNo = "N24";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = "";
            testNameForDialog = Resources.TwoEncoderSystemNegativeTestName;
            testNameForVariable = "2_encoder_system_Negative";
            // 10472 is 0x28E8, the same object the SSE positive test sets, but here both subindex
            // 1 and subindex 2 get values.
            requiredParameterSettingsForOscilloscope = new List<ISettingParameter>
            {
                new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472,1),toolBase.CreateNumber(10)),
                new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10472,2),toolBase.CreateNumber(11)),
            };
            bitmapName = "";
            additionalDescription = Resources.TwoEncoderSystemNegativeTestAdditionalDescription;
            barDisplayVariable = "";
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "2_encoder_system_Negative";
            tosFile = SafetyTestTosResources._2_encoder_system_Negative;
            // Initialize comes after all assignments, so it works with this test's settings.
            Initialize();
        }
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x287a, 0x01);
            // The availability check uses lower-case hex, 0x287a; only whether the device has the
            // parameter is tested.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            hintData = new HintData();
            hintData.HintBitMap = Resources._2_encoder_system_Negative_650x350;
            IIndexAddress par2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 0x02);
            hintData.LedsParameters = new List<string>() { "0x2870:002" };
            // A null result forces a direct device read of bit 31.
            if (parameterResult == null)
            {
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2, 31).IsEqualTo(1);
            }
            else
            {
                // Any id other than "0x2870:002", or a blank one, keeps the previous bit, which
                // starts as false.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:002")
                    {
                        Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }
                }
            }
            // The LED is on when bit 31 is clear. For example, bit 31 = 0 lights it and bit 31 = 1
            // turns it off, so before any read the LED shows as on.
            HintInformation hintInformation1 = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources._2encodersystemNegativeTestHintText1)
            };

            hintData.HintInformation = new List<HintInformation>() { hintInformation1 };
        }

        /// <summary>
        /// This field keeps the last known bit across CalculateHintData calls.
        /// </summary>
        private bool Bitpar2870Sub2Bit31Val;
    }
}
