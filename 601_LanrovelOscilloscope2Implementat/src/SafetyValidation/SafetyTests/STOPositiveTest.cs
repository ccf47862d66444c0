/*
 * Defines the STO positive test, number P1, and fills the base-class fields with no required
 * parameter settings before calling Initialize. The test is offered only when the device reports
 * parameter 0x2892:01. Two hint LEDs come from bit 23 of 0x2870:02 and bit 0 of 0x2870:01. These
 * bits are either both read from the device or updated one at a time from a parameter result
 * matched by parameterId. Because the bits are stored in fields, each call combines the new
 * reading with the earlier state of the other bit.
 */
#region using
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
#endregion

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    internal class STOPositiveTest : BaseSafetyTest
    {
        public STOPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) 
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 70;
            testNo = "P1";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = "";
            testNameForDialog = Resources.StoPositiveTestName;
            testNameForVariable = "STO_Positive";
            bitmapName = "STO.jpg";
            additionalDescription = Resources.StoPositiveAdditionalDescription;
            barDisplayVariable = "";
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "STO_Positive";
            tosFile = SafetyTestTosResources.STO_Positive;
            sBusControlBit = 0;
            // All fields are assigned before Initialize, so it sees this test's values.
            Initialize();
        }
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2892, 0x01);
            // Only the existence of 0x2892:01 on the device adapter matters here.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress);
        }
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            hintData = new HintData();
            hintData.HintBitMap = Resources.STO_Positive_650x350;

            IIndexAddress par2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 0x02);
            IIndexAddress par2870Sub1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 0x01);
            
            // parameterId is later compared against these exact strings, so a different spelling
            // of the same address updates nothing.
            hintData.LedsParameters = new List<string>() { "0x2870:001", "0x2870:002" };
            // A null result triggers a device read of both bits.
            if (parameterResult == null)
            {
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub2, 23).IsEqualTo(1);
                Bitpar2870Sub1Bit0Val = parameterValueStorage.ReadBitValueFromDevice(par2870Sub1, 0).IsEqualTo(1);
               
            }
            else
            {
                // When a result arrives, only the bit whose id matches is replaced. Any other id,
                // or a blank one, keeps both previous values, which start as false.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:001")
                    {
                        Bitpar2870Sub1Bit0Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 0).IsEqualTo(1);
                    }
                    if (parameterId == "0x2870:002")
                    {
                        Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    }                   
                }
            }
            // LED 1 is on only for bit 23 set with bit 0 clear. For example, 0x2870:02 with bit 23
            // = 1 and 0x2870:01 with bit 0 = 0 lights LED 1.
            HintInformation hintInformation1 = new HintInformation
            {
                LedStatus = Bitpar2870Sub2Bit23Val && !Bitpar2870Sub1Bit0Val,
                HintText = GetResolvedHintText(Resources.STOPositiveTestHintText1)
            };
            // LED 2 needs both bits clear, so at most one LED is lit. If bit 0 of 0x2870:01 is
            // set, neither LED is lit.
            HintInformation hintInformation2 = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit23Val && !Bitpar2870Sub1Bit0Val,
                HintText = GetResolvedHintText(Resources.STOPositiveTestHintText2)
            };
            hintData.HintInformation = new List<HintInformation>() { hintInformation1, hintInformation2 };
        }

        /// <summary>
        /// These fields persist across calls, which lets a single-parameter update be combined with
        /// the other bit's last value.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val;
        private bool Bitpar2870Sub1Bit0Val;
    }
}
