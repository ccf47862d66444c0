/*
 * Defines the positive decelerating safety test for the third speed limit set. The constructor
 * sets the base class's descriptive fields, disables manual movement and calls Initialize.
 * EvaluateTestAvailability offers the test only when the acknowledgement value is greater than 0
 * and the limit parameter exists. CalculateHintData keeps three cached readings: a speed value, a
 * limit value and bit 2 of a status parameter. It then lights one of two LEDs depending on whether
 * the speed's magnitude is within or above the limit. A call without a parameter result reads all
 * three from the device, while a pushed result updates only the field whose id matches.
 */
using System.Collections.Generic;

using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls3PositiveDeceleratingTest : BaseSafetyTest
    {
        #region Private fields

        /// <summary>
        /// Speed reading and limit. Both stay null until read, and while either is null both LEDs
        /// are off.
        /// </summary>
        INumber param287BSub3Val;
        INumber param28C2Sub3Val;
        /// <summary>
        /// Bit 2 of the status parameter at (10352, 2). When it is set, both LEDs are forced off.
        /// </summary>
        bool param2870Sub2Bit2Val;

        #endregion

        #region Constructors & Destructor

        public Sls3PositiveDeceleratingTest(IToolBase toolBase,
                                     ISafetyParameterValueStorage parameterValueStorage,
                                     ISafetyFunction safetyFunction)
            : base(toolBase,
                   parameterValueStorage,
                   safetyFunction)
        {
            // Index 340 and number P8 identify this test. The from-standstill positive test also
            // uses P8 but has index 350.
            testIndex = 340;
            testNo = "P8";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.Decelerating;
            testNameForDialog = Resources.Sls3PositiveDeceleratingTestName;
            testNameForVariable = "SLS3_Positive_Decelerating";
            bitmapName = "SLS_SMS.jpg";
            additionalDescription = Resources.Sls3PositiveDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 5;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS3_Positive_Decelerating";
            tosFile = SafetyTestTosResources.SLS3_Positive_Decelerating;
            // This test turns manual movement off, while the shown from-standstill variants leave
            // that field untouched.
            isManualMovementEnabled = false;

            Initialize();
        }

        #endregion

        #region Overrides

        protected override void EvaluateTestAvailability()
        {
            //Task 72961,Suddendeceleration acknowledged is set to TRUE .
            IIndexAddress Para28C2Sub3Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
            IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 3);

            // The acknowledgement is read from (10435, 3), and (10434, 3) is only checked for
            // existence.
            INumber suddendeceleratedAcknowledged = parameterValueStorage.GetNumericValue(Para2870Sub2Address);

            if (suddendeceleratedAcknowledged == null)
            {
                isTestAvailable = false;
            }

            // Suddendeceleration monitoring must be activated
            else
            {
                // Here the acknowledgement must be greater than 0, where the from-standstill tests
                // require exactly 0. Because a value cannot be both, at most one of the two
                // variants is offered.
                isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(Para28C2Sub3Address)
                                  && suddendeceleratedAcknowledged.IsGreaterThan(0);
            }
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            hintData = new HintData();

            // BitMap info
            hintData.HintBitMap = Resources.SLSx_Positive_Decelerating_650x350;

            // Parameters to be observed
            hintData.LedsParameters = new List<string>() { "0x287B:003", "0x28C2:003", "0x2870:002" };

            // With no pushed result, all three readings are refreshed from the device in one pass.
            if (parameterResult == null)
            {
                
                IIndexAddress Para287BSub3Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10363, 3);
                IIndexAddress Para28C2Sub3Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
                IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);

                // P287B.3, P28C2.3 and P2870.2 LEDs

                param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(Para287BSub3Address);
                param28C2Sub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(Para28C2Sub3Address);
                param2870Sub2Bit2Val = parameterValueStorage.ReadBitValueFromDevice(Para2870Sub2Address, 2).IsEqualTo(1);
            }
            else
            {
                // Each pushed result updates only the field for its own id; the other two keep
                // their last values.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x287B:003")
                    {
                        // P287B.3
                        param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x28C2:003")
                    {
                        // P28C2.3
                        param28C2Sub3Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x2870:002")
                    {
                        // P2870.2 LEDs
                        param2870Sub2Bit2Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 2).IsEqualTo(1);
                    }
                }
            }

            // Both flags start false, so if either numeric value is missing, both LEDs stay off.
            var actualSpeedStart = false;
            var actualSpeed = false;
            if ((param287BSub3Val != null) && (param28C2Sub3Val != null))
            {
                // The speed's magnitude is compared with the limit, so direction does not matter.
                // With limit 100, speed -80 gives 80 <= 100 and lights the first LED, while speed
                // 120 lights the second. The two comparisons exclude each other, and bit 2 set
                // turns both off.
                actualSpeedStart = (GetAbsoluteValue(param287BSub3Val).IsLessOrEqualThan(param28C2Sub3Val)
                                   && !param2870Sub2Bit2Val);

                actualSpeed = (GetAbsoluteValue(param287BSub3Val).IsGreaterThan(param28C2Sub3Val)
                              && !param2870Sub2Bit2Val);
            }



            var actualSpeedStartInHint = new HintInformation
            {
                LedStatus = actualSpeedStart,
                HintText = GetResolvedHintText(Resources.SLS3PositiveDeceleratingTestHintText1)
            };

            var actualSpeedInHint = new HintInformation
            {
                LedStatus = actualSpeed,
                HintText = GetResolvedHintText(Resources.SLS3PositiveDeceleratingTestHintText2)
            };

            // The within-limit hint comes first and the above-limit hint second, in the order of
            // their resource texts.
            hintData.HintInformation = new List<HintInformation> { actualSpeedStartInHint, actualSpeedInHint };
        }

        #endregion
    }
}
