/*
 * Defines the SLS4 positive test in its from-standstill variant. It shares test number P9 with the
 * decelerating variant and differs in variant, index, template and availability. It is available
 * when the device has address 10434:4 and the stored value of 10435:4 equals zero. The hint shows
 * two LEDs from bits 3 and 23 of 10352:2, and no numeric parameter is involved. The bits are read
 * from the device when no parameter result is passed, or from a "0x2870:002" result. They are
 * cached in fields so that calls with other ids keep the previous state.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;
using System.Collections.Generic;
using Resources = Lanrovel.Oscilloscope2.Implementations.Model.Resources;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls4PositiveFromStandstillTest : BaseSafetyTest
    {
        /// <summary>
        /// Bit 3 of 10352:2. It chooses which of the two LEDs lights once bit 23 is set.
        /// </summary>
        private Boolean Bitpar2870Sub2Bit3Val;
        /// <summary>
        /// Bit 23 of 10352:2. Both LEDs stay off while it is clear. Both fields start false.
        /// </summary>
        private Boolean Bitpar2870Sub2Bit23Val;

        public Sls4PositiveFromStandstillTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 390;
            testNo = "P9"; //$NON-NLS-1$
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.Sls4PositiveFromStandstillTestName;
            testNameForVariable = "SLS4_Positive_From_standstill";
            bitmapName = "SLS_SMS.jpg"; //$NON-NLS-1$
            additionalDescription = Resources.Sls4PositiveTestFromStandstillAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 6;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS4_Positive_From_standstill";
            tosFile = SafetyTestTosResources.SLS4_Positive_From_standstill;

            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var deviceSpeedAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4);  //P261-29[#10434:4]
            var motorDirectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 4); //P261-30[#10435:4]

            // A null stored value makes the test unavailable without asking the device.
            var motorDiretionValue = parameterValueStorage.GetNumericValue(motorDirectionAddress);

            if (motorDiretionValue == null)
            {
                isTestAvailable = false;
                return;
            }

            // The value must equal zero exactly; any positive value makes the decelerating variant
            // available instead.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(deviceSpeedAddress)
                    && (motorDiretionValue).IsEqualTo(0);
        }

        public override void CalculateHintData(Object parameterResult, String parameterId)
        {
            hintData = new HintData
            {
                HintBitMap = Resources.SLSx_Positive_From_Standstill_650x350,
                LedsParameters = new List<String>
                        { "0x2870:002"} //P506-20[#10352:2] //$NON-NLS-1$
            };

            #region Read Parameters

            if (parameterResult == null)
            {
                var Param2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2); //P506-20[#10352:2] 

                // Two separate device reads of the same address, one per bit.
                Bitpar2870Sub2Bit3Val = parameterValueStorage.ReadBitValueFromDevice(Param2870Sub2, 3).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(Param2870Sub2, 23).IsEqualTo(1);
           }
            else
            {
                if (!String.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:002") //P506-20[#10352:2] //$NON-NLS-1$
                    {
                        // Both bits come from the same result, so they change together.
                        Bitpar2870Sub2Bit3Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 3).IsEqualTo(1);
                        Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    }
                }
            }
            #endregion

            var intermediateSLS4HintInformation = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit3Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SLS4PositiveFromstandstillTestHintText1)
            };

            var elapsedSLS4HintInformation = new HintInformation
            {
                LedStatus = Bitpar2870Sub2Bit3Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SLS4PositiveFromstandstillTestHintText2)

            };

            hintData.HintInformation = new List<HintInformation>
            {
                intermediateSLS4HintInformation,
                elapsedSLS4HintInformation
            };

        }
    }
}
