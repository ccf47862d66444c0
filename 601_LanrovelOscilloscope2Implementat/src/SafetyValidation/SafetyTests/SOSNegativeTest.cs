/*
 * Defines the negative SOS safety test. Availability depends on the device having address 10399:1.
 * The hint shows two LEDs, computed from bits 18 and 31 of address 10352:2. Both bits are read
 * from the device when no parameter result is given, or both are taken from the same result when
 * its id is "0x2870:002". They are kept in fields between calls. The two LEDs are mutually
 * exclusive: neither lights while bit 31 is set, and bit 18 picks which one lights when bit 31 is
 * clear.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Resources = Lanrovel.Oscilloscope2.Implementations.Model.Resources;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SOSNegativeTest : BaseSafetyTest
    {
        /// <summary>
        /// Last read state of bit 18. Like the bit 31 field below, it is false until the first
        /// read.
        /// </summary>
        private Boolean Bitpar2870Sub2Bit18Val;
        private Boolean Bitpar2870Sub2Bit31Val;

        public SOSNegativeTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 150;
            testNo = "N8"; //$NON-NLS-1$
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = "";
            testNameForDialog = Resources.SOSNegativeTestName;
            testNameForVariable = "SOS_Negative";
            bitmapName = "SOS.jpg"; //$NON-NLS-1$
            additionalDescription = Resources.SOSNegativeTestAdditionalDescription;
            barDisplayVariable = "";
            // The same bit number is set in the positive SOS test.
            sBusControlBit = 18; //this variant is controlled through Sbus
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SOS_Negative";
            tosFile = SafetyTestTosResources.SOS_Negative;

            // Called once every field above holds its final value.
            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10399, 1); //P253-04[10399-1]

            bool available = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);

            isTestAvailable = available;
        }

        public override void CalculateHintData(Object parameterResult, String parameterId)
        {
            hintData = new HintData
            {
                HintBitMap = Resources.SOS_Negative_650x350
            };

            // The address is built on every call, though only the device-read branch uses it.
            var Param2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2); //P506-20[#10352:2] 

            hintData.LedsParameters = new List<String>
                        { "0x2870:002"}; //P506-20[#10352:2] //$NON-NLS-1$

            #region Read Parameters

            if (parameterResult == null)
            {
                // Both bits are fetched in separate device reads of the same address.
                Bitpar2870Sub2Bit18Val = parameterValueStorage.ReadBitValueFromDevice(Param2870Sub2, 18).IsEqualTo(1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(Param2870Sub2, 31).IsEqualTo(1);
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:002") //P506-20[#10352:2] //$NON-NLS-1$
                    {
                        // Both bits are extracted from the one parameter result, so they always
                        // update together.
                        Bitpar2870Sub2Bit18Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 18).IsEqualTo(1);
                        Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }
                }
            }

            #endregion

            var SS1HintInformation = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit18Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SOSNegativeTestHintText1)
            };

            var SS1CHintInformation = new HintInformation
            {
                LedStatus = Bitpar2870Sub2Bit18Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SOSNegativeTestHintText2)

            };

            hintData.HintInformation = new List<HintInformation>
            {
                SS1HintInformation,
                SS1CHintInformation
            };

        }
    }
}
