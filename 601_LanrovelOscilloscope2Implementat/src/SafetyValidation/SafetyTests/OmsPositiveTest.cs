/*
 * Sets up one safety validation test: the constructor fills the base-class fields with fixed
 * identifiers, template names and one required oscilloscope setting, then calls Initialize.
 * Whether the test is available depends only on the device reporting the parameter at address
 * (10409, 1). CalculateHintData builds a new hint with two LED entries from two cached bits. With
 * no parameter result, both bits are read from the device; with a result, only the bit whose id
 * matches is updated. The bit fields keep their values between calls, so a result for one id
 * leaves the other bit as an earlier call set it.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class OmsPositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// True when bit 13 of address (10352, 1) read as 1 last time. It stays false until a
        /// device read or a "0x2870:001" result sets it.
        /// </summary>
        private bool Bitpar2870Sub1Bit13Val;

        /// <summary>
        /// Same rule for bit 23 of address (10352, 2). Only a device read or a "0x2870:002" result
        /// refreshes it.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val;

        public OmsPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            this.testIndex = 240;
            this.testNo = "P14";
            this.functionNameForDialog = safetyFunction.FunctionNameForDialog;
            this.functionNameForVariable = safetyFunction.FunctionNameForVariable;
            this.test = Resources.Positive;
            this.variant = "";
            this.testNameForDialog = Resources.OmsPositiveTestName;
            this.testNameForVariable = "OMS_Positive";
            this.bitmapName = "OMS_RMS.jpg";
            this.additionalDescription = Resources.OmsPositiveTestAdditionalDescription;
            this.barDisplayVariable = "";
            this.invOfChannelFour = "variable";
            this.oscilloscopeTemplateFileName = "OMS_Positive";
            this.tosFile = SafetyTestTosResources.OMS_Positive;
            this.isDashLegendPresent = true;
            // The oscilloscope setup for this test pairs address (10472, 2) with the number 2.
            this.requiredParameterSettingsForOscilloscope = new List<ISettingParameter>()
            {
                new SettingParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]{10472, 2}), this.toolBase.CreateNumber(2))
            };
            // Called last, after every field above has been assigned.
            this.Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            IIndexAddress indexAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
            {
                10409,
                1
            });
            this.isTestAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is made on each call, so hint objects handed out earlier are not
            // changed.
            this.hintData = new HintData();
            this.hintData.HintBitMap = Resources.OMS_Positive_650x350;
            this.hintData.LedsParameters = new List<string>()
            {
                "0x2870:001",
                "0x2870:002"
            };
            // A null result means no live value was passed, so both bits are read from the device.
            // 10352 is 0x2870 in hexadecimal, which is the parameter named in LedsParameters.
            if (parameterResult == null)
            {
                IIndexAddress indexAddress = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
                {
                    10352,
                    1
                });
                IIndexAddress indexAddress2 = this.toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]
                {
                    10352,
                    2
                });
                this.Bitpar2870Sub1Bit13Val = (this.parameterValueStorage.ReadBitValueFromDevice(indexAddress, 13).IsEqualTo(1));
                this.Bitpar2870Sub2Bit23Val = (this.parameterValueStorage.ReadBitValueFromDevice(indexAddress2, 23).IsEqualTo(1));
            }
            else
            {
                // An id that is null, empty, whitespace or neither of the two listed ids leaves
                // both bits at their earlier values.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:001")
                    {
                        this.Bitpar2870Sub1Bit13Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 13).IsEqualTo(1));
                    }
                    else if (parameterId == "0x2870:002")
                    {
                        this.Bitpar2870Sub2Bit23Val = (this.parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1));
                    }
                }
            }
            // The first LED is on only while bit 13 is 0.
            HintInformation hintInformation = new HintInformation
            {
                LedStatus = !this.Bitpar2870Sub1Bit13Val,
                HintText = this.GetResolvedHintText(Resources.OMSPositiveTestHintText1)
            };
            // This LED needs both bit 13 and bit 23 to be 1, so it is never on together with the
            // first LED. For example, bit 13 = 1 and bit 23 = 0 turns both LEDs off.
            HintInformation hintInformation2 = new HintInformation
            {
                LedStatus = (this.Bitpar2870Sub1Bit13Val && this.Bitpar2870Sub2Bit23Val),
                HintText = this.GetResolvedHintText(Resources.OMSPositiveTestHintTex2)
            };
            this.hintData.HintInformation = new List<HintInformation>
            {
                hintInformation,
                hintInformation2
            };
        }
    }
}
