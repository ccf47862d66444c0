/*
 * Defines a safety test on BaseSafetyTest. The constructor fills the base-class descriptive fields
 * and calls Initialize, EvaluateTestAvailability decides whether the test is offered, and
 * CalculateHintData builds two hint LEDs. Availability uses subindices 1 and 2 of index 10426 from
 * the parameter storage; the local named R holds subindex 2 and the one named L holds subindex 1.
 * The device must also have subindex 3. The hint step keeps bits 6, 23 and 24 of parameter
 * 0x2870:002 in fields between calls and derives both LED states from them.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.Collections.Generic;


namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    /// <summary>
    /// SDIPosPositiveDeceleratingTest
    /// </summary>
    public class SDIPosPositiveDeceleratingTest : BaseSafetyTest
    {
        #region Member variables
        /// <summary>BitPar2870 Sub2 Bit 6.</summary>
        private bool Bitpar2870Sub2Bit6Val;

        /// <summary>BitPar2870 Sub2 Bit 23.</summary>
        private bool Bitpar2870Sub2Bit23Val;

        /// <summary>BitPar2870 Sub2 Bit 24.</summary>
        private bool Bitpar2870Sub2Bit24Val;
        #endregion

        #region Constructor
        public SDIPosPositiveDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // The testNo P16 is shared with other tests in this set, so testIndex 480 is what
            // distinguishes this one.
            testIndex = 480;
            testNo = "P16";

            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.Decelerating;
            testNameForDialog = Resources.SDIposPositiveDeceleratingTestName;
            // The variable name and the template file name below are the same string.
            testNameForVariable = "SDIpos_Positive_Decelerating";
            bitmapName = "SDI.jpg";
            additionalDescription = Resources.SDIposPositiveDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 7;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SDIpos_Positive_Decelerating";
            tosFile = SafetyTestTosResources.SDIpos_Positive_Decelerating;
            isManualMovementEnabled = false;

            // Called only after every field above holds this test's value.
            Initialize();
        }
        #endregion Constructor

        #region Method
        /// <summary>
        /// Offers the test only if both values exist, subindex 2 is above 0, and subindex 1 is 0 or
        /// 2.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            var indexAddress1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 1);
            var indexAddress2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 2);
            var indexAddress3 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 3);

            var safOptionPosDirOfRotR = parameterValueStorage.GetNumericValue(indexAddress2);
            var safOptionPosDirOfRotL = parameterValueStorage.GetNumericValue(indexAddress1);


            // If either value is null, the test is marked unavailable and nothing is compared.
            if (safOptionPosDirOfRotL == null || safOptionPosDirOfRotR == null)
            {
                isTestAvailable = false;
                return;
            }
            // Example: subindex 2 = 2 and subindex 1 = 0 gives true if the device has subindex 3.
            // Subindex 1 = 1, or subindex 2 = 0, gives false. HasParameter is checked first, and
            // the value at subindex 3 is not read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress3) && safOptionPosDirOfRotR.IsGreaterThan(0) &&
                (safOptionPosDirOfRotL.IsEqualTo(0) || safOptionPosDirOfRotL.IsEqualTo(2));
        }

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is created on each call; only the three bit fields keep state between
            // calls.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SDIpos_Positive_Decelerating_650x350;
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            // With no result passed in, bits 6, 23 and 24 are read directly from the device at
            // 0x2870 subindex 2.
            if (parameterResult == null)
            {
                var indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                Bitpar2870Sub2Bit6Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 6).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 23).IsEqualTo(1);
                Bitpar2870Sub2Bit24Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 24).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // Only a result for 0x2870:002 refreshes these fields. Any other id leaves them as
                // last read, or false on a new instance.
                Bitpar2870Sub2Bit6Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 6).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                Bitpar2870Sub2Bit24Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 24).IsEqualTo(1);
            }

            // Hint Position 1
            var hintPosition1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit6Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SDIposPositiveDeceleratingTestHintText1)
            };

            // Hint Position 2
            var hintPosition2 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit6Val && !Bitpar2870Sub2Bit24Val && !Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SDIposPositiveDeceleratingTestHintText2)
            };

            // Position 1 needs bit 23 set and position 2 needs it clear, so the two are never lit
            // together, and bit 6 set turns both off. Example: bits 6 = 0 and 23 = 1 light
            // position 1. Bits 6, 23 and 24 all 0 light position 2. Bit 24 = 1 with bits 6 and 23
            // clear lights neither.
            hintData.HintInformation = new List<HintInformation>() { hintPosition1, hintPosition2 };
        }

        #endregion Method
    }
}
