/*
 * Defines the positive SLI_NOP safety test for the given safety function. The constructor fixes
 * its identity. Availability depends only on whether parameter 10442:4 exists. CalculateHintData
 * reads bit 10 of 10352:1 and bit 23 of 10352:2, either together from the device or one at a time
 * from pushed results. The bits are kept in fields, so each update leaves the other bit at its
 * last known value when the two hints are built.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// class for SLI_NOP_Positive_Standard_operation test
    /// </summary>
    /// <seealso cref="SafetyTests.BaseSafetyTest" />
    public class SliNopPositiveStandardOperationTest : BaseSafetyTest
    {
        #region private fields
        /// <summary>
        /// Last known bit 10 of 0x2870:001; false until first read.
        /// </summary>
        private bool Bitpar2870Sub1Bit10Val;
        /// <summary>
        /// Last known bit 23 of 0x2870:002; false until first read.
        /// </summary>
        private bool Bitpar2870Sub2Bit23Val;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SliNopPositiveStandardOperationTest"/> class.
        /// </summary>
        public SliNopPositiveStandardOperationTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // Identity of the test; the function names come from the safety function passed in.
            testIndex = 450;
            testNo = "P13";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.StandardOperation;
            testNameForDialog = Resources.SliNopPositiveStandardOperationTestName;
            testNameForVariable = "SLI_NOP_Positive";
            bitmapName = "SLI.jpg";
            additionalDescription = Resources.SliNopPositiveStandardOperationTestAdditionalDescription;
            barDisplayVariable = string.Empty;
            sBusControlBit = 10;
            invOfChannelFour = string.Empty;
            oscilloscopeTemplateFileName = "SLI_NOP_Positive";
            tosFile = SafetyTestTosResources.SLI_NOP_Positive;
            #region Tracking Steps
            // Runs after every field above is set.
            Initialize();
            #endregion
        }
        #endregion
        /// <summary>
        /// Evaluates the test availability.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            IIndexAddress parameter_10442_4 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10442, 4);     //SLIactive
            // Availability is just the existence of 10442:4 on the device; no value is read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter_10442_4);
        }

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is built on each call.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SLI_NOP_Positive_650x350;

            // 0x2870 is 10352 in decimal, so these ids match subindices 1 and 2 read below.
            hintData.LedsParameters = new List<string>() { "0x2870:001", "0x2870:002" };

            //Compute Values of Parameter 0x2870:01 or 0x2870:02 from device
            if (parameterResult == null)
            {
                IIndexAddress parameter10352_1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 1);      //SafeOutChA(0x2870:01)
                IIndexAddress parameter10352_2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);      //Act Sel Req VALUES

                // With no pushed result, both bits are read from the device together.
                Bitpar2870Sub1Bit10Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_1, 10).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(parameter10352_2, 23).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId))
            {
                // Each pushed result updates only the bit of its own subindex. Other ids change
                // neither bit.
                if (parameterId == "0x2870:001")
                {
                    Bitpar2870Sub1Bit10Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 10).IsEqualTo(1);
                }
                else if (parameterId == "0x2870:002")
                {
                    Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                }
            }

            //Bit 0x2870:0:001:010 SLI_NOP OFF AND Bit 0x2870:0:002:023 Status STO-1 ON
            HintInformation hintInformation1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub1Bit10Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SLINOPPositiveStandardoperationTestHintText1)
            };

            //Bit 0x2870:0:001:010 SLI_NOP ON AND Bit 0x2870:0:002:023 Status STO-1 ON
            HintInformation hintInformation2 = new HintInformation()
            {
                LedStatus = Bitpar2870Sub1Bit10Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SLINOPPositiveStandardoperationTestHintText2)
            };

            // Both hints need bit 23 set; hint 1 lights when bit 10 is clear and hint 2 when it is
            // set. For example, bit 10 = 0 with bit 23 = 1 lights hint 1 only. With bit 23 clear,
            // neither lights.
            hintData.HintInformation = new List<HintInformation>() { hintInformation1, hintInformation2 };
        }
    }
}
