/*
 * Defines the positive SMS safety test. It has the same structure and the same availability check
 * on address 10416:1 as the negative SMS test. Its single hint LED follows bit 23 of address
 * 10352:2 instead of bit 31. When parameterResult is null the bit is read from the device;
 * otherwise it is updated only from a "0x2870:002" result. Between calls the value lives in one
 * field, and the hint object itself is rebuilt each time.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;
using System.Collections.Generic;
using Resources = Lanrovel.Oscilloscope2.Implementations.Model.Resources;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SMSPositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Cached state of bit 23. It keeps its last value, or false before any read, whenever a
        /// call carries a result for a different parameter id.
        /// </summary>
        private Boolean Bitpar2870Sub2Bit23Val;

        public SMSPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 420;
            testNo = "P10"; //$NON-NLS-1$
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = "";
            testNameForDialog = Resources.SMSPositiveTestName;
            testNameForVariable = "SMS_Positive";
            bitmapName = "SLS_SMS.jpg"; //$NON-NLS-1$
            additionalDescription = Resources.SMSPositiveTestAdditionalDescription;
            barDisplayVariable = "";
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SMS_Positive";
            tosFile = SafetyTestTosResources.SMS_Positive;

            // Runs only after all descriptive fields, including tosFile, have been set.
            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10416, 1); //P253-21[#10416:1]

            // Availability depends only on whether this address exists on the device.
            var available = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);

            isTestAvailable = available;
        }

        public override void CalculateHintData(Object parameterResult, String parameterId)
        {
            hintData = new HintData
            {
                HintBitMap = Resources.SMS_Positive_650x350,
                LedsParameters = new List<String>
                        { "0x2870:002"} //P506-20[#10352:2] //$NON-NLS-1$
            };

            #region Read Parameters

            // Without a parameter result, the address is built and the bit is fetched directly
            // from the device.
            if (parameterResult == null)
            {
                var Param2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2); //P506-20[#10352:2] 

                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(Param2870Sub2, 23).IsEqualTo(1);
            }
            else
            {
                // A whitespace or unrelated id skips the update, so the LED below shows the
                // previous reading.
                if (!String.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:002") //P506-20[#10352:2] //$NON-NLS-1$
                    {
                        Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    }
                }
            }
            #endregion

            var SMSHintInformation = new HintInformation
            {
                LedStatus = Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SMSPositiveTestHintText1)
            };


            hintData.HintInformation = new List<HintInformation>
            {
                SMSHintInformation
            };

        }
    }
}
