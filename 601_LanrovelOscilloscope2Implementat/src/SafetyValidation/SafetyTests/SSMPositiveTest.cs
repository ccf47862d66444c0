/*
 * Configures the SSM positive test, number P11, and derives one hint LED from two numeric
 * parameters, 0x287B:03 and 0x28B2:01. The test is available only when the device has 0x28B2:01. A
 * null parameter result reloads both numbers from the device, while a non-null result replaces
 * only the one that parameterId names. Both numbers are held in fields, so each update is compared
 * against the last known value of the other.
 */
#region using
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
#endregion


namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SSMPositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// These stay null until a read fills them. While either is null, the LED is off.
        /// </summary>
        private INumber param287BSub3Val = null;
        private INumber param28B2Sub1Val = null;
       
      
        
        public SSMPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) 
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 440;
            testNo = "P11";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = "";
            testNameForDialog = Resources.SSMPositiveTestName;
            testNameForVariable = "SSM_Positive";
            bitmapName = "";
            additionalDescription = Resources.SSMPositiveTestAdditionalDescription;
            barDisplayVariable = "";
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SSM_Positive";
            tosFile = SafetyTestTosResources.SSM_Positive;

            // Initialize runs last, so any field it reads is already set.
            Initialize();
        }       

        protected override void EvaluateTestAvailability()
        {
            IIndexAddress indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28B2, 0x01);
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            hintData = new HintData();
            hintData.HintBitMap = Resources.SSM_Positive_650x350;
            // These ids must match parameterId character for character, including the upper-case
            // hex and the three-digit subindex.
            hintData.LedsParameters = new List<string>() { "0x28B2:001", "0x287B:003" };
            IIndexAddress par287BSub3 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x287B, 0x03);
            IIndexAddress par28B2Sub1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x28B2, 0x01);

            // With no result, both values come fresh from the device.
            if (parameterResult == null)
            {
                param287BSub3Val = parameterValueStorage.ReadParameterNumericValueFromDevice(par287BSub3);
                param28B2Sub1Val = parameterValueStorage.ReadParameterNumericValueFromDevice(par28B2Sub1);
                
            }
            else
            {
                // A whitespace or unknown id leaves both cached values as they were.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x28B2:001")
                    {
                        param28B2Sub1Val = parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    if (parameterId == "0x287B:003")
                    {
                        param287BSub3Val=parameterValueStorage.ReadParameterNumericValueFromParameterResult(parameterResult);
                    }
                    
                }


            }

            // Despite its name, the flag ends up true only when GetAbsoluteValue of the 0x287B:03
            // reading is less than 0x28B2:01.
            bool Par287B3GreaterThanPar28B2Sub1 = false;
            // If either value was never read or came back null, the comparison is skipped and the
            // LED stays off.
            if (param287BSub3Val != null && param28B2Sub1Val!=null)
            {
                // For example, if GetAbsoluteValue returns 30 and 0x28B2:01 is 50, the LED is on.
                // With 60 and 50, or 50 and 50, it is off.
                Par287B3GreaterThanPar28B2Sub1 = GetAbsoluteValue(param287BSub3Val).IsLessThan(param28B2Sub1Val);
            }          
            HintInformation hintInformation2 = new HintInformation
            {
                LedStatus = Par287B3GreaterThanPar28B2Sub1,
                HintText = GetResolvedHintText(Resources.SSMPositiveTestHintText1)
            };

            hintData.HintInformation = new List<HintInformation>() { hintInformation2 };
        }
     }
}
