/*
 * Defines the negative SLI_NOP safety test for the given safety function. The constructor fixes
 * its identity and enables a dash legend. Availability depends only on whether parameter 10442:4
 * exists. CalculateHintData combines bit 10 of 10352:1 and bit 31 of 10352:2 into two hints. Both
 * bits are kept in fields. A pushed result updates only the bit of its own subindex, so each hint
 * uses the newest value of one bit and the last known value of the other.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// class for SLI_NOP_Negative_Standard_operation test
    /// </summary>
    public class SliNopNegativeStandardOperationTest : BaseSafetyTest
    {
        #region private fields
        /// <summary>
        /// Last known bit 10 of 0x2870:001; false until first read.
        /// </summary>
        private bool Bitpar2870Sub1Bit10Val;
        /// <summary>
        /// Last known bit 31 of 0x2870:002; false until first read.
        /// </summary>
        private bool Bitpar2870Sub2Bit31Val;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SliNopNegativeStandardOperationTest"/> class.
        /// </summary>
        public SliNopNegativeStandardOperationTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Identity of the test; the function names come from the safety function passed in.
            testIndex = 460;
            testNo = "N15";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.StandardOperation;
            testNameForDialog = Resources.SliNopNegativeStandardOperationTestName;
            testNameForVariable = "SLI_NOP_Negative";
            bitmapName = "SLI.jpg";
            additionalDescription = Resources.SliNopNegativeStandardOperationTestAdditionalDescription;
            barDisplayVariable = string.Empty;
            sBusControlBit = 10;
            invOfChannelFour = string.Empty;
            oscilloscopeTemplateFileName = "SLI_NOP_Negative";
            tosFile = SafetyTestTosResources.SLI_NOP_Negative;
            isDashLegendPresent = true;
            #region Tracking Steps
            // Called once all fields above are assigned.
            Initialize();
            #endregion
        }

        #endregion
        /// <summary>
        /// Evaluates the test availability.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress parameter10442_4 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10442, 4);     //SLIactive
            // Existence of 10442:4 alone decides availability; its value is not read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter10442_4);
        }
        
        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Rebuilt on every call; only the two bit fields carry over.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SLI_NOP_Negative_650x350;

            // 0x2870 is 10352 in decimal, so these ids name subindices 1 and 2 of the parameter
            // read below.
            hintData.LedsParameters = new List<string>() { "0x2870:001", "0x2870:002" };

            //Compute Values of Parameter 0x2870:01 or 0x2870:02 from device
            if (parameterResult == null)
            {
                IIndexAddress parameter10352_1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 1);      //SafeOutChA(0x2870:01)
                IIndexAddress parameter10352_2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);      //Act Sel Req VALUES

                // With no pushed result, both bits are refreshed from the device in one call.
                Bitpar2870Sub1Bit10Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_1, 10).IsEqualTo(1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_2, 31).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId))
            {
                // A pushed result refreshes only the bit of its own subindex. Any other id
                // refreshes neither bit, and both keep their earlier values.
                if (parameterId == "0x2870:001")
                {
                    Bitpar2870Sub1Bit10Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 10).IsEqualTo(1);
                }
                else if (parameterId == "0x2870:002")
                {
                    Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                }
            }

            //Bit 0x2870:0:001:010 SLI_NOP OFF AND Bit 0x2870:0:002:031 OFF
            HintInformation hintInformation1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub1Bit10Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SLINOPNegativeStandardoperationTestHintText1)
            };

            //Bit 0x2870:0:001:010 SLI_NOP ON AND Bit 0x2870:0:002:031 OFF
            HintInformation hintInformation2 = new HintInformation()
            {
                LedStatus = Bitpar2870Sub1Bit10Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SLINOPNegativeStandardoperationTestHintTex2)
            };

            // Both hints need bit 31 clear; hint 1 lights when bit 10 is clear and hint 2 when it
            // is set. For example, bit 10 = 1 with bit 31 = 0 lights hint 2 only. With bit 31 set,
            // neither lights.
            hintData.HintInformation = new List<HintInformation>() { hintInformation1, hintInformation2 };
        }
    }
}
