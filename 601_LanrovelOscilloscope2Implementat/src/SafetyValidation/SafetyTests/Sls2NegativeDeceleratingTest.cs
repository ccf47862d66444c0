/*
 * Defines the negative, decelerating safety test for the SLS2 function. The constructor fills the
 * base-class description fields and then calls Initialize. EvaluateTestAvailability decides
 * whether the test can be offered, and CalculateHintData turns three device values into a
 * red/green LED pair. The values live in fields that persist between calls: a call with a null
 * parameterResult reads all three from the device, and later calls that carry one parameter result
 * refresh only the matching field. Each call builds a new HintData.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls2NegativeDeceleratingTest : BaseSafetyTest
    {
        /// <summary>
        /// Null until first read; while this or the limit field is null, CalculateHintData leaves
        /// both LEDs off.
        /// </summary>
        private INumber param287BSub3Val;
        private INumber param28C2Sub2Val;
        /// <summary>
        /// Bit 31 of the status word at index 10352, sub 2; when set it forces both LEDs off. It
        /// starts false, so before any read it blocks neither LED.
        /// </summary>
        private bool param2870Sub2Bit31Val;

        public Sls2NegativeDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage,safetyFunction)
        {
            testIndex = 320;
            // Shares test number N10 with Sls2NegativeFromStandstillTest; testIndex tells the two
            // apart.
            testNo = "N10";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.Decelerating;;
            testNameForDialog = Resources.Sls2NegativeDeceleratingTestName;
            testNameForVariable = "SLS2_Negative_Decelerating";            
            bitmapName = "SLS_SMS.jpg";
            
            additionalDescription = Resources.Sls2NegativeDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 4;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS2_Negative_Decelerating";
            tosFile = SafetyTestTosResources.SLS2_Negative_Decelerating;
            isDashLegendPresent = true;
            // Called last so it runs after every field above has been assigned.
            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            // This is the same index/subindex pair that CalculateHintData reads as the limit, so
            // the test requires the device to expose it.
            IIndexAddress param274DSub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
            IIndexAddress param274DSub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 2);
            INumber param274DSub3Number = parameterValueStorage.GetNumericValue(param274DSub3IndexAddress);
            // A value missing from storage makes the test unavailable before the comparison below
            // is reached.
            if (param274DSub3Number == null)
            {
                isTestAvailable = false;
                return;
            }
            // Requires a value above zero. Sls2NegativeFromStandstillTest checks the same address
            // for exactly zero, so the two are never both offered, and a negative value offers
            // neither.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(param274DSub2IndexAddress) && param274DSub3Number.IsGreaterThan(0);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {

            // A new HintData is built on every call, so a hint built earlier is never edited here.
            hintData = new HintData();
            hintData.HintBitMap = (System.Drawing.Image)Resources.SLSx_Negative_Decelerating_650x350;
            // These are the ids a caller can report changes for; the else branch compares
            // parameterId against these exact, case-sensitive strings.
            hintData.LedsParameters = new System.Collections.Generic.List<string> { "0x287B:003",
                "0x28C2:002",
                "0x2870:002"                
            };


            // A null result means a full refresh, with all three values read straight from the
            // device.
            if (parameterResult == null)
            {
                IIndexAddress par287BSub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10363, 3);
                IIndexAddress par28C2Sub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
                IIndexAddress par2870Sub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
                param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(par287BSub3IndexAddress);
                param28C2Sub2Val = parameterValueStorage.ReadParameterNumericValueFromDevice(par28C2Sub2IndexAddress);
                param2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2IndexAddress, 31).IsEqualTo(1);
            }
            else
            {
                
                // A blank or unlisted id changes no field, and the LEDs are recomputed from values
                // kept from earlier calls.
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
                        param2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }
                }
            }
            bool red1LedStatus = false;
            bool green1LedStatus = false;
            // Both numbers must be known; otherwise both LEDs stay off.
            if (param287BSub3Val != null && param28C2Sub2Val !=null)
            {
                // Red uses <= and green uses >, so they are never both on. Example: if
                // GetAbsoluteValue yields 150 and the limit is 200, red is on. With 250, green is
                // on. With bit 31 set, both are off.
                red1LedStatus = GetAbsoluteValue(param287BSub3Val).IsLessOrEqualThan(param28C2Sub2Val) && !param2870Sub2Bit31Val;
                green1LedStatus = (GetAbsoluteValue(param287BSub3Val).IsGreaterThan(param28C2Sub2Val)) && !param2870Sub2Bit31Val ;                
            }

            HintInformation hintInformationRedStatus1 = new HintInformation
            {
                LedStatus  = red1LedStatus,
                HintText = GetResolvedHintText(Resources.SLS2NegativeDeceleratingTestHintText1)   
            };
          
            HintInformation hintInformationGreenStatus1 = new HintInformation
            {
              LedStatus  = green1LedStatus,
                HintText = GetResolvedHintText(Resources.SLS2NegativeDeceleratingTestHintText2)      
            };
           
            // The list holds the red hint first and the green hint second.
            hintData.HintInformation = new System.Collections.Generic.List<HintInformation> { hintInformationRedStatus1, hintInformationGreenStatus1 };
        }
    }
}
