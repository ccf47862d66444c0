/*
 * Defines the negative, from-standstill safety test for SLS2. It is offered when the stored value
 * that also gates Sls2NegativeDeceleratingTest is exactly zero. Its hint depends only on bits 1
 * and 31 of the status word at index 10352, sub 2, and both bits are kept in fields between calls.
 * A null parameterResult reads both bits from the device. A result for "0x2870:002" refreshes both
 * bits from that result, and any other id leaves them as they were.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls2NegativeFromStandstillTest : BaseSafetyTest
    {
        /// <summary>
        /// Both flags start false, so a hint computed before any read shows the red LED on and the
        /// green LED off.
        /// </summary>
        private bool Bitpar2870Sub2Bit1Val;
        private bool Bitpar2870Sub2Bit31Val;

        public Sls2NegativeFromStandstillTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage,safetyFunction)
        {
            testIndex = 330;
            // This is the same test number as the decelerating variant; only testIndex differs.
            testNo = "N10";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.Sls2NegativeFromStandstillTestName;
            testNameForVariable = "SLS2_Negative_From_standstill";            
            bitmapName = "SLS_SMS.jpg";
            
            additionalDescription = Resources.Sls2NegativeTestFromStandstillAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 4;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS2_Negative_From_standstill";
            tosFile = SafetyTestTosResources.SLS2_Negative_From_standstill;
            isDashLegendPresent = true;
            // Called after every field above has been assigned.
            Initialize();
        }
        protected override void EvaluateTestAvailability()
        {
            // This pair is checked only for existence on the device; its value is not used here.
            IIndexAddress param274DSub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
            IIndexAddress param274DSub3IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 2);
            var param274DSub3Number = parameterValueStorage.GetNumericValue(param274DSub3IndexAddress);
            // A missing stored value makes the test unavailable before IsEqualTo can be called on
            // it.
            if (param274DSub3Number == null)
            {
                isTestAvailable = false;
                return;
            }
            // Exactly zero selects this variant. Above zero selects Sls2NegativeDeceleratingTest
            // instead, and a negative value selects neither.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(param274DSub2IndexAddress) && param274DSub3Number.IsEqualTo(0);
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // The hint object is rebuilt on every call instead of being updated.
            hintData = new HintData();
            hintData.HintBitMap = (System.Drawing.Image)Resources.SLSx_Negative_From_Standstill_650x350;
            // Only one id is listed because both bits come from the same parameter.
            hintData.LedsParameters = new System.Collections.Generic.List<string> {
                "0x2870:002"
            };
            if (parameterResult == null)
            {
                IIndexAddress par2870Sub2IndexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);
                // Each bit counts as set only when the read returns 1.
                Bitpar2870Sub2Bit1Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2IndexAddress, 1).IsEqualTo(1); ;
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2IndexAddress, 31).IsEqualTo(1);
            }
            else
            {

                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    // Both bits are taken from the same result, so one update keeps them
                    // consistent with each other.
                    if (parameterId == "0x2870:002")
                    {
                        Bitpar2870Sub2Bit1Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 1).IsEqualTo(1);
                        Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }

                }
            }
            
            // A set bit 31 turns both LEDs off. For example, bit 1 = 0 and bit 31 = 0 lights red,
            // bit 1 = 1 and bit 31 = 0 lights green, and bit 31 = 1 lights neither.
            HintInformation hintInformationRedStatus1 = new HintInformation
            {
                LedStatus = (!Bitpar2870Sub2Bit1Val && !Bitpar2870Sub2Bit31Val),
                HintText = GetResolvedHintText(Resources.SLS2NegativeFromstandstillTestHintText1)              
            };

            HintInformation hintInformationGreenStatus2 = new HintInformation
            {
                LedStatus = (Bitpar2870Sub2Bit1Val && !Bitpar2870Sub2Bit31Val),
                HintText = GetResolvedHintText(Resources.SLS2NegativeFromstandstillTestHintText2)
            };

            // The list holds the red hint first and the green hint second.
            hintData.HintInformation = new System.Collections.Generic.List<HintInformation> { hintInformationRedStatus1, hintInformationGreenStatus2 };
        }
    }
}
