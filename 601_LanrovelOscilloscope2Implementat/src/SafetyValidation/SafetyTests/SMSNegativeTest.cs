/*
 * Defines the negative SMS safety test. The constructor fills the descriptive fields inherited
 * from BaseSafetyTest. The test is available only when the device has address 10416:1. The hint
 * shows one LED, driven by bit 31 of address 10352:2, whose parameter id "0x2870:002" is the hex
 * form of that index and subindex. CalculateHintData reads the bit from the device when no
 * parameter result is passed, or from one monitored parameter result otherwise, so the bit field
 * carries its value from one call to the next.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;
using System.Collections.Generic;
using Resources = Lanrovel.Oscilloscope2.Implementations.Model.Resources;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SMSNegativeTest : BaseSafetyTest
    {
        /// <summary>
        /// Last known state of bit 31 of 10352:2. It starts false and changes only when a device
        /// read or a matching "0x2870:002" result arrives.
        /// </summary>
        private Boolean Bitpar2870Sub2Bit31Val;

        public SMSNegativeTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 430;
            testNo = "N13"; //$NON-NLS-1$
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = "";
            testNameForDialog = Resources.SMSNegativeTestName;
            testNameForVariable = "SMS_Negative";
            bitmapName = "SLS_SMS.jpg"; //$NON-NLS-1$
            additionalDescription = Resources.SMSNegativeTestAdditionalDescription;
            barDisplayVariable = "";
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SMS_Negative";
            tosFile = SafetyTestTosResources.SMS_Negative;
            isDashLegendPresent = true;

            // Called last, after every descriptive field above has been assigned.
            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10416, 1); //P253-21[#10416:1]

            // The test is available exactly when the device reports this parameter; its value is
            // not read.
            var available = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);

            isTestAvailable = available;
        }

        public override void CalculateHintData(Object parameterResult, String parameterId)
        {
            // A fresh HintData is built on every call, so the only state kept between calls is the
            // bit field.
            hintData = new HintData
            {
                HintBitMap = Resources.SMS_Negative_650x350,
                LedsParameters = new List<String>
                    { "0x2870:002"} //P506-20[#10352:2] //$NON-NLS-1$
            };

            #region Read Parameters

            // A null result means a full refresh straight from the device. With a result, only the
            // parameter named by parameterId is taken from it; a blank or unknown id leaves the
            // stored bit unchanged.
            if (parameterResult == null)
            {
                var Param2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2); //P506-20[#10352:2] 

                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(Param2870Sub2, 31).IsEqualTo(1);
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:002") //P506-20[#10352:2] //$NON-NLS-1$
                    {
                        Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }
                }
            }
            #endregion

            var SMSHintInformation = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SMSNegativeTestHintText1)
            };


            hintData.HintInformation = new List<HintInformation>
            {
                SMSHintInformation
            };

        }
    }
}
