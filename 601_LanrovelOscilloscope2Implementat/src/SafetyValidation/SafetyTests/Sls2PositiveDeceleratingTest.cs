/*
 * Defines the positive, decelerating safety test for SLS2. It reads the same gating value, limit
 * and actual-value addresses as Sls2NegativeDeceleratingTest, but it blocks its LEDs with bit 1 of
 * the status word instead of bit 31. The constructor sets the description fields and calls
 * Initialize, and EvaluateTestAvailability enables the test when the gating value is above zero.
 * CalculateHintData keeps its three inputs in fields, fills them all from the device when
 * parameterResult is null, and otherwise updates only the field named by parameterId.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls2PositiveDeceleratingTest : BaseSafetyTest
    {
        /// <summary>
        /// Null until first read; while this or the limit is null, both LEDs stay off.
        /// </summary>
        private INumber param287BSub3Val;
        private INumber param28C2Sub2Val;
        /// <summary>
        /// Bit 1 of the status word at index 10352, sub 2; when set it turns both LEDs off. It
        /// starts false.
        /// </summary>
        private bool param2870Sub2Bit1Val;

        public Sls2PositiveDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage,safetyFunction)
        {
            testIndex = 300;
            // Shares test number P7 with Sls2PositiveFromStandstillTest.
            testNo = "P7";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.Decelerating;;
            testNameForDialog = Resources.Sls2PositiveDeceleratingTestName;
            testNameForVariable = "SLS2_Positive_Decelerating";            
            bitmapName = "SLS_SMS.jpg";
            
            additionalDescription = Resources.Sls2PositiveDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 4;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS2_Positive_Decelerating";
            tosFile = SafetyTestTosResources.SLS2_Positive_Decelerating;
            // Unlike the negative SLS2 tests, this test sets isManualMovementEnabled and leaves
            // isDashLegendPresent unassigned here.
            isManualMovementEnabled = false;

            // Runs only after every field above has been assigned.
            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            // This is the same index/subindex pair that CalculateHintData reads as the limit, and
            // it must exist on the device.
            IIndexAddress param274DSub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
            IIndexAddress param274DSub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 2);
            INumber param274DSub3Number = parameterValueStorage.GetNumericValue(param274DSub3IndexAddress);
            // With no stored value the test is unavailable, and the comparison below is skipped.
            if (param274DSub3Number == null)
            {
                isTestAvailable = false;
                return;
            }
            // Requires a value above zero. Sls2PositiveFromStandstillTest requires exactly zero at
            // the same address, so the two never overlap.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(param274DSub2IndexAddress) && param274DSub3Number.IsGreaterThan(0);

        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is built on every call.
            hintData = new HintData();
            hintData.HintBitMap = (System.Drawing.Image)Resources.SLSx_Positive_Decelerating_650x350;
           
            // The else branch below matches parameterId against these exact strings.
            hintData.LedsParameters = new System.Collections.Generic.List<string> { "0x287B:003",
                "0x28C2:002",                
                "0x2870:002"
            };

            // A null result triggers a full read of all three values from the device.
            if (parameterResult == null)
            {
                IIndexAddress par287BSub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10363, 3);
                IIndexAddress par28C2Sub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
                IIndexAddress par2870Sub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
                param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(par287BSub3IndexAddress);
                param28C2Sub2Val = parameterValueStorage.ReadParameterNumericValueFromDevice(par28C2Sub2IndexAddress);                
                param2870Sub2Bit1Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2IndexAddress, 1).IsEqualTo(1);
            }
            else
            {
              
                // An empty or unlisted id updates nothing, and the hint is rebuilt from the stored
                // values.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                   
                    if (parameterId == "0x287B:003")
                    {
                        param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x28C2:002")
                    {
                        param28C2Sub2Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x2870:002")
                    {
                        param2870Sub2Bit1Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 1).IsEqualTo(1);
                    }
                }
            }

            bool red1LedStatus = false;
            bool green1LedStatus = false;
            // Both numbers must be known; otherwise both LEDs stay off.
            if (param287BSub3Val != null && param28C2Sub2Val != null)
            {
                // The <= and > comparisons make red and green exclusive. Example: if
                // GetAbsoluteValue yields 80 and the limit is 100, red is on. With 120, green is
                // on. If bit 1 is set, both are off whatever the numbers are.
                red1LedStatus = (GetAbsoluteValue(param287BSub3Val).IsLessOrEqualThan(param28C2Sub2Val)) && !param2870Sub2Bit1Val;
                green1LedStatus =( GetAbsoluteValue(param287BSub3Val).IsGreaterThan(param28C2Sub2Val))  && !param2870Sub2Bit1Val;
          }

            HintInformation hintInformationRedStatus1 = new HintInformation
            {
                LedStatus = red1LedStatus,
                HintText = GetResolvedHintText(Resources.SLS2PositiveDeceleratingTestHintText1)            
            };
            
            HintInformation hintInformationGreenStatus1 = new HintInformation
            {
                LedStatus = green1LedStatus,
                HintText = GetResolvedHintText(Resources.SLS2PositiveDeceleratingTestHintText2)              
            };
                                   
            // The list holds the red hint first and the green hint second.
            hintData.HintInformation = new System.Collections.Generic.List<HintInformation> { hintInformationRedStatus1, hintInformationGreenStatus1 } ;
        }
    }
}
