/*
 * Defines a safety test on BaseSafetyTest that fills its descriptive base-class fields, decides
 * whether it is offered, and builds two hint LEDs. The constructor sets the fields and then calls
 * Initialize. EvaluateTestAvailability reads subindices 1 and 2 of index 10426; here the local
 * named L holds subindex 2 and the one named R holds subindex 1. It also requires the device to
 * have subindex 3. CalculateHintData keeps bits 6 and 31 of parameter 0x2870:002 in fields across
 * calls and derives the LED states from them.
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
    /// SDIPosNegativeFromStandStillTest
    /// </summary>
    public class SDIPosNegativeFromStandStillTest : BaseSafetyTest
    {
        #region Member variables
        /// <summary>BitPar2870 Sub2 Bit 6.</summary>
        private bool Bitpar2870Sub2Bit6Val;

        /// <summary>BitPar2870 Sub2 Bit 31.</summary>
        private bool Bitpar2870Sub2Bit31Val;
        #endregion
        #region Constructor
        public SDIPosNegativeFromStandStillTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction)
            : base(toolBase, parameterValueStorage, safetyFunction)
        {
            // The testNo N14 is shared with the decelerating variant, so testIndex 510 is the
            // number that differs.
            testIndex = 510;
            testNo = "N14";

            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.SDIposNegativeFromStandStillTestName;
            // The variable name and the template file name below are the same string.
            testNameForVariable = "SDIpos_Negative_From_standstill";
            bitmapName = "SDI.jpg";
            additionalDescription = Resources.SDIposNegativeFromStandStillTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 7;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SDIpos_Negative_From_standstill";
            tosFile = SafetyTestTosResources.SDIpos_Negative_From_standstill;
            isDashLegendPresent = true;


            // Runs after all assignments above, so whatever Initialize reads from these fields
            // sees this test's values.
            Initialize();
        }

 
        #endregion Constructor

        #region Methods
        /// <summary>
        /// No greater-than test here: either subindex 2 equal to 0 or subindex 1 equal to 1 is
        /// enough, provided both exist.
        /// </summary>
        protected override void EvaluateTestAvailability()
        {
            var indexAddress1 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 1);
            var indexAddress2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 2);
            var indexAddress3 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 3);

            var safOptionPosDirOfRotL = parameterValueStorage.GetNumericValue(indexAddress2);
            var safOptionPosDirOfRotR = parameterValueStorage.GetNumericValue(indexAddress1);


            // A missing value at either subindex leaves the test unavailable and skips the
            // comparisons.
            if (safOptionPosDirOfRotL == null || safOptionPosDirOfRotR == null)
            {
                isTestAvailable = false;
                return;
            }
            // Example: subindex 2 = 4 and subindex 1 = 1 gives true if the device has subindex 3.
            // Subindex 2 = 4 and subindex 1 = 2 gives false. The value at subindex 3 is never
            // read.
            isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(indexAddress3) &&
                   (safOptionPosDirOfRotL.IsEqualTo(0) || safOptionPosDirOfRotR.IsEqualTo(1));
        }

        /// <summary>
        /// Calculates the hint data.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        /// <param name="parameterId">The parameter identifier.</param>
        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // Fresh HintData each call; only the bit fields persist between calls.
            hintData = new HintData();
            hintData.HintBitMap = Resources.SDIpos_Negative_From_Standstill_650x350;
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            // With no result passed in, bits 6 and 31 are read straight from the device at 0x2870
            // subindex 2.
            if (parameterResult == null)
            {
                var indexAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2870, 2);
                Bitpar2870Sub2Bit6Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 6).IsEqualTo(1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(indexAddress, 31).IsEqualTo(1);
            }
            else if (!string.IsNullOrWhiteSpace(parameterId) && parameterId == "0x2870:002")
            {
                // Taken only from a result of 0x2870:002. Other ids leave the fields at their last
                // values, or false on a new instance.
                Bitpar2870Sub2Bit6Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 6).IsEqualTo(1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
            }

            // Hint Position 1
            var hintPosition1 = new HintInformation()
            {
                LedStatus = !Bitpar2870Sub2Bit6Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SDIposNegativeFromstandstillTestHintText1)
            };

            // Hint Position 2
            var hintPosition2 = new HintInformation()
            {
                LedStatus = Bitpar2870Sub2Bit6Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SDIposNegativeFromstandstillTestHintText2)
            };

            // Both LEDs need bit 31 clear and differ only on bit 6, so exactly one is lit when bit
            // 31 is 0 and neither is lit when it is 1. Example: bits 6 = 1 and 31 = 0 light
            // position 2.
            hintData.HintInformation = new List<HintInformation>() { hintPosition1, hintPosition2 };
        }
        #endregion
    }
}
