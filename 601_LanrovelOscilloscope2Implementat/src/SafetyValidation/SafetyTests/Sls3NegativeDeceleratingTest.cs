/*
 * Defines the negative, decelerating safety test for SLS3. It follows the same pattern as the SLS2
 * negative decelerating test, but uses subindex 3 for the gating value and the limit,
 * sBusControlBit 5 instead of 4, and its own names, resources and template. The actual value at
 * index 10363, sub 3 and bit 31 of the status word at index 10352, sub 2 are the same inputs the
 * SLS2 tests read. The fields persist between calls: a null parameterResult reads all three values
 * from the device, and a later call refreshes only the field matching parameterId.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls3NegativeDeceleratingTest : BaseSafetyTest
    {
        /// <summary>
        /// Null until first read; while it or the limit is null, both LEDs stay off.
        /// </summary>
        private INumber param287BSub3Val;
        /// <summary>
        /// This limit is read from subindex 3, where the SLS2 tests use subindex 2.
        /// </summary>
        private INumber param28C2Sub3Val;
        /// <summary>
        /// When set, this bit forces both LEDs off. It starts false.
        /// </summary>
        private bool param2870Sub2Bit31Val;

        public Sls3NegativeDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage,safetyFunction)
        {
            testIndex = 360;
            // The test number N11 differs from the N10 used by both SLS2 negative tests.
            testNo = "N11";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.Decelerating;
            testNameForDialog = Resources.Sls3NegativeDeceleratingTestName;
            testNameForVariable = "SLS3_Negative_Decelerating";          
            bitmapName = "SLS_SMS.jpg";
           
            additionalDescription = Resources.Sls3NegativeDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            // SLS2 tests use 4 here.
            sBusControlBit = 5;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS3_Negative_Decelerating";
            tosFile = SafetyTestTosResources.SLS3_Negative_Decelerating;
            isDashLegendPresent = true;
            // Called after every field above is assigned.
            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            // This is the same pair CalculateHintData reads as the limit, and it must exist on the
            // device.
            IIndexAddress param2874Sub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
          
            IIndexAddress param2874Sub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 3);
            INumber param2874Sub2Number = parameterValueStorage.GetNumericValue(param2874Sub2IndexAddress);
            // A missing stored value makes the test unavailable before the comparison is reached.
            if (param2874Sub2Number == null)
            {
                isTestAvailable = false;
                return;
            }
            // Requires the gating value at subindex 3 to be above zero.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(param2874Sub3IndexAddress) && param2874Sub2Number.IsGreaterThan(0);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is built on every call.
            hintData = new HintData();
            hintData.HintBitMap = (System.Drawing.Image)Resources.SLSx_Negative_Decelerating_650x350;
            // The else branch below compares parameterId against these exact strings. The middle
            // id ends in 003, where the SLS2 tests list 002.
            hintData.LedsParameters = new System.Collections.Generic.List<string> { "0x287B:003",
                "0x28C2:003",              
                "0x2870:002"
            };

            // A null result means all three values are read from the device.
            if (parameterResult == null)
            {
                IIndexAddress par287BSub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10363, 3);
                IIndexAddress par28C2Sub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
                IIndexAddress par2870Sub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
                param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(par287BSub3IndexAddress);
                param28C2Sub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(par28C2Sub3IndexAddress);
                param2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2IndexAddress, 31).IsEqualTo(1);
            }
            else
            {
      
                // A blank or unlisted id changes no field, and the hint is recomputed from stored
                // values.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x287B:003")
                   { 
                        param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x28C2:003")
                    {
                        param28C2Sub3Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    else if (parameterId == "0x2870:002")
                    {
                        param2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }
                }
            }
            bool red1LedStatus = false;
            bool green1LedStatus = false;
            // Both numbers are required; otherwise both LEDs stay off.
            if (param287BSub3Val != null && param28C2Sub3Val != null)
            {

                // Red and green use <= and >, so they never light together. Example: if
                // GetAbsoluteValue yields 300 and the limit is 300, red is on. With 301, green is
                // on. With bit 31 set, both are off.
                red1LedStatus = (GetAbsoluteValue(param287BSub3Val).IsLessOrEqualThan(param28C2Sub3Val) && !param2870Sub2Bit31Val);
                green1LedStatus = (GetAbsoluteValue(param287BSub3Val).IsGreaterThan(param28C2Sub3Val)) && !param2870Sub2Bit31Val;
            }
            HintInformation hintInformationRedStatus1 = new HintInformation
            {
                LedStatus = red1LedStatus,
                HintText = GetResolvedHintText(Resources.SLS3NegativeDeceleratingTestHintText1)              
            };
           
            HintInformation hintInformationGreenStatus1 = new HintInformation
            {
                LedStatus = green1LedStatus,              
                HintText = GetResolvedHintText(Resources.SLS3NegativeDeceleratingTestHintText2)              
            };
            
            // The list holds the red hint first and the green hint second.
            hintData.HintInformation = new System.Collections.Generic.List<HintInformation> { hintInformationRedStatus1, hintInformationGreenStatus1 };
        }
    }
}
