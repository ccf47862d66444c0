/*
 * Defines the SLS4 positive test in its decelerating variant. It is available when the device has
 * address 10434:4 and the value stored for 10435:4 is greater than zero; the from-standstill
 * variant instead requires that value to be exactly zero. The hint compares the absolute value of
 * 10363:3 with 10434:4 and gates the result on bit 2 of 10352:2. This lights one of two LEDs. The
 * three inputs are cached in fields. A call without a parameter result reads all three from the
 * device, while a call with a result updates only the one matching parameterId.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Resources = Lanrovel.Oscilloscope2.Implementations.Model.Resources;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls4PositiveDeceleratingTest : BaseSafetyTest
    {
        /// <summary>
        /// Reading of 10363:3. It stays null until a device read or a "0x287B:003" result assigns
        /// it, for example when only a "0x2870:002" result has arrived so far.
        /// </summary>
        private INumber param287BSub3Val;
        /// <summary>
        /// Reading of 10434:4, the limit side of the comparison. It is null before the first
        /// assignment.
        /// </summary>
        private INumber param28C2Sub4Val;
        /// <summary>
        /// Bit 2 of 10352:2. While set, it blocks both LEDs.
        /// </summary>
        private Boolean param2870Sub2Bit2Val;

        public Sls4PositiveDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 380;
            testNo = "P9"; //$NON-NLS-1$
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.Decelerating;
            testNameForDialog = Resources.Sls4PositiveDeceleratingTestName;
            testNameForVariable = "SLS4_Positive_Decelerating";
            bitmapName = "SLS_SMS.jpg"; //$NON-NLS-1$
            additionalDescription = Resources.Sls4PositiveDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 6;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS4_Positive_Decelerating";
            tosFile = SafetyTestTosResources.SLS4_Positive_Decelerating;
            // Set here, unlike the from-standstill variant, which leaves this field untouched.
            isManualMovementEnabled = false;

            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var deviceSpeedAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4); //P261-29[#10434:4]
            var motorDirectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 4); //P261-30[#10435:4]

            // The value comes from the parameter storage, not from a device read. A null value
            // makes the test unavailable before the device is queried.
            var motorDirectionValue = parameterValueStorage.GetNumericValue(motorDirectionAddress);

            if (motorDirectionValue == null)
            {
                isTestAvailable = false;
                return;
            }

            // The comparison is strictly greater than zero. A value of 0 selects the
            // from-standstill test instead, and a negative value makes neither variant available.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(deviceSpeedAddress)
                    && (motorDirectionValue).IsGreaterThan(0);
        }

        public override void CalculateHintData(Object parameterResult, String parameterId)
        {
            hintData = new HintData
            {
                HintBitMap = Resources.SLSx_Positive_Decelerating_650x350,
                LedsParameters = new List<String>
                        { "0x287B:003", //P503-33[#10363:3] //$NON-NLS-1$
                          "0x28C2:004", //P508-17[#10434:4] //$NON-NLS-1$
                          "0x2870:002"} //P506-20[#10352:2] //$NON-NLS-1$
            };

            #region Read Parameters

            if (parameterResult == null)
            {
                var Param287BSub3 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10363, 3); ///P503-33[#10363:3]
                // This is the same index and subindex as deviceSpeedAddress in the availability
                // check.
                var Param28C2Sub4 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4); //P508-17[#10434:4]  
                var Param2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2); //P506-20[#10352:2] 

                param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(Param287BSub3);
                param28C2Sub4Val = parameterValueStorage.ReadParameterNumericValueFromDevice(Param28C2Sub4);
                param2870Sub2Bit2Val = parameterValueStorage.ReadBitValueFromDevice(Param2870Sub2, 2).IsEqualTo(1);
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(parameterId))
                {
                    // Each id updates exactly one cached input; the other two keep their last
                    // values.
                    if (parameterId == "0x287B:003") //P503-33[#10363:3] //$NON-NLS-1$
                    {
                        param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x28C2:004") //P508-17[#10434:4] //$NON-NLS-1$
                    {
                        param28C2Sub4Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x2870:002") //P506-20[#10352:2] //$NON-NLS-1$
                    {
                        param2870Sub2Bit2Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 2).IsEqualTo(1);
                    }
                }
            }
            #endregion

            // Both LEDs default to off, which is what is shown while either numeric reading is
            // still null.
            Boolean intermediateSLS4LedStatus = false;
            Boolean elapsedSLS4LedStatus = false;

            // Both numbers must be known before any comparison is made.
            if (param287BSub3Val != null && param28C2Sub4Val != null)
            {
                // The two conditions split on the same comparison, so at most one LED lights. For
                // example, 10363:3 = -120 and 10434:4 = 100 give an absolute value of 120. Since
                // 120 > 100, the elapsed LED lights, provided bit 2 is clear.
                intermediateSLS4LedStatus = GetAbsoluteValue(param287BSub3Val).IsLessOrEqualThan(param28C2Sub4Val)
                    && !param2870Sub2Bit2Val;
                elapsedSLS4LedStatus = GetAbsoluteValue(param287BSub3Val).IsGreaterThan(param28C2Sub4Val)
                    && !param2870Sub2Bit2Val;
            }

            var intermediateSLS4HintInformation = new HintInformation
            {
                LedStatus = intermediateSLS4LedStatus,
                HintText = GetResolvedHintText(Resources.SLS4PositiveDeceleratingTestHintText1)
            };

            var elapseSLS4HintInformation = new HintInformation
            {
                LedStatus = elapsedSLS4LedStatus,
                HintText = GetResolvedHintText(Resources.SLS4PositiveDeceleratingTestHintText2)
            };

            hintData.HintInformation = new List<HintInformation>
            {
                intermediateSLS4HintInformation,
                elapseSLS4HintInformation
            };

        }
    }
}
