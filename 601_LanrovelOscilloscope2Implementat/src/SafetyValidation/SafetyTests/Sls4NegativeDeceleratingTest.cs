/*
 * Defines the negative decelerating safety test for the fourth speed limit set. It follows the
 * same flow as the SLS3 decelerating test, but uses sub-index 4 for the limit and acknowledgement
 * addresses and bit 31 instead of bit 2 as the blocking bit. The constructor sets the descriptive
 * fields and calls Initialize. EvaluateTestAvailability requires a positive acknowledgement.
 * CalculateHintData caches a speed value, a limit value and one status bit, and compares the
 * speed's magnitude with the limit to choose which of two LEDs to light.
 */
using System.Collections.Generic;

using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls4NegativeDeceleratingTest : BaseSafetyTest
    {
        #region Private fields

        /// <summary>
        /// Speed reading at (10363, 3); null until first read.
        /// </summary>
        INumber param287BSub3Val;
        /// <summary>
        /// Limit at (10434, 4); null until first read. While it or the speed is null, both LEDs
        /// stay off.
        /// </summary>
        INumber param28C2Sub4Val;
        /// <summary>
        /// Bit 31 of the status parameter. When it is set, neither LED is lit.
        /// </summary>
        bool param2870Sub2Bit31Val;

        #endregion

        #region Constructors & Destructor

        public Sls4NegativeDeceleratingTest(IToolBase toolBase,
                                     ISafetyParameterValueStorage parameterValueStorage,
                                     ISafetyFunction safetyFunction)
            : base(toolBase,
                   parameterValueStorage,
                   safetyFunction)
        {
            // Index 400 and number N12; the SLS4 from-standstill negative test shares N12 with
            // index 410.
            testIndex = 400;
            testNo = "N12";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.Decelerating;
            testNameForDialog = Resources.Sls4NegativeDeceleratingTestName;
            testNameForVariable = "SLS4_Negative_Decelerating";
            bitmapName = "SLS_SMS.jpg";
            additionalDescription = Resources.Sls4NegativeDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            // The shown SLS4 tests use control bit 6, where the SLS3 tests use 5.
            sBusControlBit = 6;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS4_Negative_Decelerating";
            tosFile = SafetyTestTosResources.SLS4_Negative_Decelerating;
            isDashLegendPresent = true;

            Initialize();
        }

        #endregion

        #region Overrides

        protected override void EvaluateTestAvailability()
        {
            //Task 72961,Suddendeceleration acknowledged is set to TRUE .
            IIndexAddress Para28C2Sub4Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4);
            // The acknowledgement comes from (10435, 4), and (10434, 4) is only checked for
            // existence.
            IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 4);

            INumber suddendeceleratedAcknowledged = parameterValueStorage.GetNumericValue(Para2870Sub2Address);

            if (suddendeceleratedAcknowledged == null)
            {
                // A missing acknowledgement makes the test unavailable without comparing anything.
                isTestAvailable = false;
            }

            //Suddendeceleration monitoring must be activated
            else
            {
                // The acknowledgement must be greater than 0. The from-standstill variant needs
                // exactly 0, so the two are never offered together.
                isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(Para28C2Sub4Address)
                                  && suddendeceleratedAcknowledged.IsGreaterThan(0);
            }
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            hintData = new HintData();

            // BitMap info
            hintData.HintBitMap = Resources.SLSx_Negative_Decelerating_650x350;

            // Parameters to be observed
            hintData.LedsParameters = new List<string>() { "0x287B:003", "0x28C2:004", "0x2870:002" };

            // With no pushed result, the speed, the limit and bit 31 are all refreshed from the
            // device.
            if (parameterResult == null)
            {
                IIndexAddress Para287BSub3Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10363, 3);
                IIndexAddress Para28C2Sub4Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4);
                IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);

                // P287B.3, P28C2.4 and P2870.2 LEDs

                param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(Para287BSub3Address);
                param28C2Sub4Val = parameterValueStorage.ReadParameterNumericValueFromDevice(Para28C2Sub4Address);
                param2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(Para2870Sub2Address, 31).IsEqualTo(1);
            }
            else
            {
                // Each pushed id updates only its own field; unmatched or blank ids change
                // nothing.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x287B:003")
                    {
                        // P287B.3
                        param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x28C2:004")
                    {
                        // P28C2.4
                        param28C2Sub4Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x2870:002")
                    {
                        // P2870.2 LEDs
                        param2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }
                }
            }

            // Both flags default to false and stay so unless both numeric values are present.
            var actualSpeedStart = false;
            var actualSpeed = false;
            if ((param287BSub3Val != null) && (param28C2Sub4Val != null))
            {
                // Magnitude against limit: with limit 50, speed -30 gives 30 <= 50 and lights the
                // first LED, and speed -70 gives 70 > 50 and lights the second. Only one can be
                // true, and bit 31 set clears both.
                actualSpeedStart = (GetAbsoluteValue(param287BSub3Val).IsLessOrEqualThan(param28C2Sub4Val) 
                                   && !param2870Sub2Bit31Val);

                actualSpeed = (GetAbsoluteValue(param287BSub3Val).IsGreaterThan(param28C2Sub4Val)
                              && !param2870Sub2Bit31Val);
            }



            var actualSpeedStartInHint = new HintInformation
            {
                LedStatus = actualSpeedStart,
                HintText = GetResolvedHintText(Resources.SLS4NegativeDeceleratingTestHintText1)
            };

            var actualSpeedInHint = new HintInformation
            {
                LedStatus = actualSpeed,
                HintText = GetResolvedHintText(Resources.SLS4NegativeDeceleratingTestHintText2)
            };

            // The within-limit hint is listed first and the above-limit hint second.
            hintData.HintInformation = new List<HintInformation> { actualSpeedStartInHint, actualSpeedInHint };
        }

        #endregion
    }
}
