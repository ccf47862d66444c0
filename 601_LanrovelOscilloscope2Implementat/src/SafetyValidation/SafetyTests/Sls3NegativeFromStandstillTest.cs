/*
 * Defines the negative from-standstill safety test for the third speed limit set. The constructor
 * fills the base class's descriptive fields and then calls Initialize. EvaluateTestAvailability
 * decides from two device parameters whether the test can be offered. CalculateHintData turns bits
 * 2 and 31 of one parameter into two hint LEDs. It reads both bits straight from the device when
 * no result is passed, or from a pushed result whose id matches the one observed parameter. The
 * bit fields persist between calls, so a call for another id redraws the LEDs from the last values
 * read.
 */
using System.Collections.Generic;

using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls3NegativeFromStandstillTest : BaseSafetyTest
    {
        #region Private fields

        /// <summary>
        /// Bit 2 as last read. It stays false until the first read, and with both bits false the
        /// first hint LED is lit.
        /// </summary>
        bool Bitpar2870Sub2Bit2Val;
        /// <summary>
        /// Bit 31 of the same parameter. When it is set, both hint LEDs are off.
        /// </summary>
        bool Bitpar2870Sub2Bit31Val;

        #endregion

        #region Constructors & Destructor

        public Sls3NegativeFromStandstillTest(IToolBase toolBase,
                                     ISafetyParameterValueStorage parameterValueStorage,
                                     ISafetyFunction safetyFunction)
            : base(toolBase,
                   parameterValueStorage,
                   safetyFunction)
        {
            // Index 370 and number N11 identify this test. The shown SLS3 tests use sBusControlBit
            // 5, and the SLS4 tests use 6.
            testIndex = 370;
            testNo = "N11";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.Sls3NegativeFromStandstillTestName;
            testNameForVariable = "SLS3_Negative_From_standstill";
            bitmapName = "SLS_SMS.jpg";
            additionalDescription = Resources.Sls3NegativeTestFromStandstillAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 5;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS3_Negative_From_standstill";
            tosFile = SafetyTestTosResources.SLS3_Negative_From_standstill;
            isDashLegendPresent = true;

            // Called last, so every field above is already assigned when it runs.
            Initialize();
        }

        #endregion

        #region Overrides

        protected override void EvaluateTestAvailability()
        {
            //Task 72961,Suddendeceleration acknowledged is set to FALSE .
            IIndexAddress Para28C2Sub3Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
            // The value at (10435, 3) is the acknowledgement that gates the test. The other
            // address, (10434, 3), is only checked for existence below.
            IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 3);

            INumber suddendeceleratedAcknowledged = parameterValueStorage.GetNumericValue(Para2870Sub2Address);

            // A missing value makes the test unavailable, so the comparison below never runs on
            // null.
            if (suddendeceleratedAcknowledged == null)
            {
                isTestAvailable = false;
            }

            //Suddendeceleration monitoring must be deactivated
            else
            {
                // Both conditions must hold: the device must expose (10434, 3), and the
                // acknowledgement must equal 0. Any nonzero value, for example 1, hides the test.
                isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(Para28C2Sub3Address)
                                  && suddendeceleratedAcknowledged.IsEqualTo(0);
            }
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            // A fresh HintData replaces the previous one on every call; only the two bit fields
            // carry over.
            hintData = new HintData();

            // BitMap info
            hintData.HintBitMap = Resources.SLSx_Negative_From_Standstill_650x350;

            // Parameters to be observed
            hintData.LedsParameters = new System.Collections.Generic.List<string>() { "0x2870:002" };

            // With no pushed result, both bits are read directly from the device, from the single
            // parameter at (10352, 2).
            if (parameterResult == null)
            {
                IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);

                // P2870.2 LEDs

                Bitpar2870Sub2Bit2Val = parameterValueStorage.ReadBitValueFromDevice(Para2870Sub2Address, 2).IsEqualTo(1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(Para2870Sub2Address, 31).IsEqualTo(1);
            }
            else
            {
                // A pushed result with a blank or unrelated id changes no field, so the LEDs below
                // are rebuilt from the stored bits.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:002")
                    {
                        // P2870.2 LEDs
                        Bitpar2870Sub2Bit2Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 2).IsEqualTo(1);
                        Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }
                }
            }
            // The first LED needs both bits clear, and the second needs bit 2 set and bit 31
            // clear. For example, bit 2 = 1 and bit 31 = 0 lights only the second. If bit 31 = 1,
            // both stay off.
            var speedOutOfRangeStatusStart = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit2Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SLS3NegativeFromstandstillTestHintText1)
            };

            var speedOutOfRangeStatus = new HintInformation
            {
                LedStatus = Bitpar2870Sub2Bit2Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SLS3NegativeFromstandstillTestHintText2)
            };

            // The start hint is kept first and the out-of-range hint second, in the order of their
            // two resource texts.
            hintData.HintInformation = new List<HintInformation> { speedOutOfRangeStatusStart, speedOutOfRangeStatus };

        }

        #endregion
    }
}
