/*
 * Defines one safety test on top of BaseSafetyTest and supplies its two test-specific steps:
 * deciding whether the test is offered, and building the hint panel. The constructor fills the
 * base-class fields and then calls Initialize. EvaluateTestAvailability reads subindices 1 and 2
 * of index 10426 from the parameter storage and checks that the device has subindex 3.
 * CalculateHintData keeps bits 7, 23 and 24 of parameter 0x2870:002 in fields between calls, read
 * either from the device or from a passed-in result, and turns them into two hint LEDs.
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
    /// SDINegPositiveDeceleratingTest
    /// </summary>
    public class SDINegPositiveDeceleratingTest : BaseSafetyTest
    {
        #region Member variables
        /// <summary>BitPar2870 Sub2 Bit 7.</summary>
        private bool Bitpar2870Sub2Bit7Val;

        /// <summary>BitPar2870 Sub2 Bit 23.</summary>
        private bool Bitpar2870Sub2Bit23Val;

        /// <summary>BitPar2870 Sub2 Bit 24.</summary>
        private bool Bitpar2870Sub2Bit24Val;
        #endregion

        #region Constructor
        public SDINegPositiveDeceleratingTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // The testNo P16 is also used by other tests in this set, so testIndex 520 is the
            // value that tells this test apart.
            testIndex = 520;
            testNo = "P16";

            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.Decelerating;
            testNameForDialog = Resources.SDInegPositiveDeceleratingTestName;
            // The variable name and the oscilloscope template file name below are the same string.
            testNameForVariable = "SDIneg_Positive_Decelerating";
            bitmapName = "SDI.jpg";
            additionalDescription = Resources.SDInegPositiveDeceleratingTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 8;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SDIneg_Positive_Decelerating";
            tosFile = SafetyTestTosResources.SDIneg_Positive_Decelerating;
            isManualMovementEnabled = false;

            // Called only after every field above is assigned, so whatever Initialize reads from
            // them sees this test's values.
            Initialize();
        }

        #endregion Constructor

        #region Methods
       
        /// <summary>
        /// Offers the test only if both subindex values can be read, subindex 2 is above 0, and
        /// subindex 1 is 0 or 1.
        /// </summary>
        protected override void EvaluateTestAvailability() 
        {
            var indexAddress1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 1);
            var indexAddress2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 2);
            var indexAddress3 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 3);

            var safOptionPosDirOfRotL = parameterValueStorage.GetNumericValue(indexAddress1);
            var safOptionPosDirOfRotR = parameterValueStorage.GetNumericValue(indexAddress2);
            
            
            // A missing value at either subindex makes the test unavailable rather than letting
            // the comparisons below run on null.
            if (safOptionPosDirOfRotR == null || safOptionPosDirOfRotL == null)
            {
                isTestAvailable = false;
                return;
            }
            // HasParameter is evaluated first, and the value at subindex 3 is never read. Example:
            // subindex 2 = 3 and subindex 1 = 1 gives true if the device has subindex 3. Subindex
            // 1 = 2, or subindex 2 = 0, gives false.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress3) && safOptionPosDirOfRotR.IsGreaterThan(0) &&
                (safOptionPosDirOfRotL.IsEqualTo(0) || safOptionPosDirOfRotL.IsEqualTo(1));
        }

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A new HintData is built on every call, so nothing from an earlier hint list carries
            // over; only the three bit fields do.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SDIneg_Positive_Decelerating_650x350;
            // This is the same id that the else-if below compares parameterId against.
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            // With no result passed in, the three bits are read straight from the device at 0x2870
            // subindex 2.
            if (parameterResult == null)
            {
                var indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                Bitpar2870Sub2Bit7Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 7).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 23).IsEqualTo(1);
                Bitpar2870Sub2Bit24Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 24).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // Bits are taken from the result only when it belongs to 0x2870:002. For a result
                // with any other id, including a null or blank one, the fields keep their last
                // values, or false on a new instance, and the hints below are recomputed from
                // those.
                Bitpar2870Sub2Bit7Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 7).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                Bitpar2870Sub2Bit24Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 24).IsEqualTo(1);
            }

            // Hint Position 1
            var hintPosition1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit7Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SDInegPositiveDeceleratingTestHintText1)
            };

            // Hint Position 2
            var hintPosition2 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit7Val && Bitpar2870Sub2Bit24Val && !Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SDInegPositiveDeceleratingTestHintText2)
            };

            // The two LEDs can never both be lit, because position 1 needs bit 23 set and position
            // 2 needs it clear. Example: bit 7 = 0, bit 23 = 1 lights position 1. Bit 7 = 0, bit
            // 23 = 0, bit 24 = 1 lights position 2. Any reading with bit 7 = 1 lights neither.
            hintData.HintInformation = new List<HintInformation>() { hintPosition1, hintPosition2 };
        }
        #endregion
    }
}
