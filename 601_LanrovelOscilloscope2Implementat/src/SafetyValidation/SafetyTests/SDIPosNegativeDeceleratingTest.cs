/*
 * Defines a safety test on BaseSafetyTest: the constructor fills the base-class descriptive fields
 * and calls Initialize, EvaluateTestAvailability decides whether the test is offered, and
 * CalculateHintData builds two hint LEDs. Availability comes from subindices 1 and 2 of index
 * 10426 in the parameter storage, plus whether the device has subindex 3. In this class the local
 * named L holds subindex 2 and the one named R holds subindex 1. The hint step keeps bits 23, 24
 * and 31 of parameter 0x2870:002 in fields between calls and derives both LED states from them.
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
    /// SDIPosNegativeDeceleratingTest
    /// </summary>
    public class SDIPosNegativeDeceleratingTest : BaseSafetyTest
    {
        #region Member variables
        /// <summary>BitPar2870 Sub2 Bit 31.</summary>
        private bool Bitpar2870Sub2Bit31Val;

        /// <summary>BitPar2870 Sub2 Bit 23.</summary>
        private bool Bitpar2870Sub2Bit23Val;

        /// <summary>BitPar2870 Sub2 Bit 24.</summary>
        private bool Bitpar2870Sub2Bit24Val;
        #endregion
        #region Constructor

        public SDIPosNegativeDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // The testNo N14 is also used by the from-standstill variant, so testIndex 500 is what
            // separates the two.
            testIndex = 500;
            testNo = "N14";

            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.Decelerating;
            testNameForDialog = Resources.SDIposNegativeDeceleratingTestName;
            // The variable name and the template file name below are the same string.
            testNameForVariable = "SDIpos_Negative_Decelerating";
            bitmapName = "SDI.jpg";
            additionalDescription = Resources.SDIposNegativeDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 7;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SDIpos_Negative_Decelerating";
            tosFile = SafetyTestTosResources.SDIpos_Negative_Decelerating;
            isDashLegendPresent = true;


            // Called last, after every field it might use has been assigned for this test.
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

            var safOptionPosDirOfRotL = parameterValueStorage.GetNumericValue(indexAddress2);
            var safOptionPosDirOfRotR = parameterValueStorage.GetNumericValue(indexAddress1);


            // Either value being null makes the test unavailable before any comparison runs.
            if (safOptionPosDirOfRotL == null || safOptionPosDirOfRotR == null)
            {
                isTestAvailable = false;
                return;
            }
            // Example: subindex 2 = 1 and subindex 1 = 2 gives true if the device has subindex 3.
            // Subindex 1 = 1, or subindex 2 = 0, gives false. HasParameter runs first, and the
            // value at subindex 3 is not read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress3) && safOptionPosDirOfRotL.IsGreaterThan(0) &&
                (safOptionPosDirOfRotR.IsEqualTo(0) || (safOptionPosDirOfRotR.IsEqualTo(2)));
        }

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Built anew on each call; only the three bit fields carry state from earlier calls.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SDIpos_Negative_Decelerating_650x350;
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            // With no result passed in, bits 23, 24 and 31 are read from the device at 0x2870
            // subindex 2.
            if (parameterResult == null)
            {
                var indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 23).IsEqualTo(1);
                Bitpar2870Sub2Bit24Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 24).IsEqualTo(1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 31).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // Only a result for 0x2870:002 updates the fields. Any other id leaves them as
                // last read, or false on a new instance.
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                Bitpar2870Sub2Bit24Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 24).IsEqualTo(1);
            }

            // Hint Position 1
            var hintPosition1 = new HintInformation()
            {
                LedStatus = Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SDIposNegativeDeceleratingTestHintText1)
            };

            // Hint Position 2
            var hintPosition2 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit24Val && !Bitpar2870Sub2Bit23Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SDIposNegativeDeceleratingTestHintText2)
            };

            // The LEDs cannot both be lit, because position 1 needs bit 23 set and position 2
            // needs it clear, and bit 31 set turns both off. Example: bits 23 = 1 and 31 = 0 light
            // position 1. Bits 23, 24 and 31 all 0 light position 2. Bit 24 = 1 with bit 23 = 0
            // lights neither.
            hintData.HintInformation = new List<HintInformation>() { hintPosition1, hintPosition2 };
        }

        #endregion Method
    }
}
