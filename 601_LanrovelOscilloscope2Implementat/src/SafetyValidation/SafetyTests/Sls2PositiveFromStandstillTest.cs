/*
 * Defines the positive, from-standstill safety test for SLS2, offered when the gating value shared
 * with Sls2PositiveDeceleratingTest equals zero. Its two LEDs depend only on bits 1 and 23 of the
 * status word at index 10352, sub 2, and both bits are kept in fields between calls. A null
 * parameterResult reads both bits from the device. A result for "0x2870:002" refreshes both bits,
 * and any other id changes neither.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls2PositiveFromStandstillTest : BaseSafetyTest
    {
        /// <summary>
        /// Both flags start false, so before any read both LEDs are off; the negative variant
        /// starts with red on instead.
        /// </summary>
        private bool Bitpar2870Sub2Bit1Val;
        /// <summary>
        /// Bit 23 must be set for either LED to light.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val;

        public Sls2PositiveFromStandstillTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 310;
            // This is the same test number as the decelerating positive variant; testIndex
            // differs.
            testNo = "P7";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.Sls2PositiveFromStandstillTestName;
            testNameForVariable = "SLS2_Positive_From_standstill";                       
            bitmapName = "SLS_SMS.jpg";
         
            additionalDescription = Resources.Sls2PositiveTestFromStandstillAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 4;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS2_Positive_From_standstill";
            tosFile = SafetyTestTosResources.SLS2_Positive_From_standstill;
          
            // Called once every field above is assigned.
            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
          
            // The first pair only has to exist on the device; its value is not read here.
            IIndexAddress param274DSub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
            IIndexAddress param274DSub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 2);
            var param274DSub3Number = parameterValueStorage.GetNumericValue(param274DSub3IndexAddress);
            // With no stored value the test is unavailable, and IsEqualTo is never reached.
            if (param274DSub3Number == null)
            {
                isTestAvailable = false;
                return;
            }
            // Exactly zero selects this variant, above zero selects the decelerating one, and a
            // negative value selects neither.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(param274DSub2IndexAddress) && param274DSub3Number.IsEqualTo(0);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // The hint is rebuilt on every call and never patched in place.
            hintData = new HintData();
            hintData.HintBitMap = (System.Drawing.Image)Resources.SLSx_Positive_From_Standstill_650x350;
            // Only one id is listed because both bits come from the same parameter.
            hintData.LedsParameters = new System.Collections.Generic.List<string> {
                "0x2870:002"
            };
            if (parameterResult == null)
            {
                IIndexAddress par2870Sub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
                // Each bit counts as set only when the read returns 1.
                Bitpar2870Sub2Bit1Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2IndexAddress, 1).IsEqualTo(1);                
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2IndexAddress, 23).IsEqualTo(1);
                
            }
            else
            {
                // An empty or unlisted id leaves both bits as they were.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {

                    if (parameterId == "0x2870:002")
                    {   
                        // Both bits are read from the same result so that they stay consistent
                        // with each other.
                        Bitpar2870Sub2Bit1Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 1).IsEqualTo(1);                        
                        Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                        
                    }
                }
            }
      
            // Unlike the negative variant, a set bit 23 here enables the LEDs. For example, bit 1
            // = 0 and bit 23 = 1 lights red, bit 1 = 1 and bit 23 = 1 lights green, and bit 23 = 0
            // lights neither.
            HintInformation hintInformationRedStatus1 = new HintInformation
            {
                LedStatus = (!Bitpar2870Sub2Bit1Val && Bitpar2870Sub2Bit23Val),
                HintText = GetResolvedHintText(Resources.SLS2PositiveFromstandstillTestHintText1)               
            };
            
            HintInformation hintInformationGreenStatus2 = new HintInformation
            {
                LedStatus = (Bitpar2870Sub2Bit1Val && Bitpar2870Sub2Bit23Val),
                HintText = GetResolvedHintText(Resources.SLS2PositiveFromstandstillTestHintText2)           
            };
                                  
            // The list holds the red hint first and the green hint second.
            hintData.HintInformation = new System.Collections.Generic.List<HintInformation> { hintInformationRedStatus1, hintInformationGreenStatus2 };
        }
    }
}
