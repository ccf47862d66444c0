/*
 * Defines the negative from-standstill safety test for the fourth speed limit set. The constructor
 * sets the descriptive fields and then calls Initialize. EvaluateTestAvailability needs the
 * acknowledgement at sub-index 4 to equal 0 and the limit parameter to exist. CalculateHintData
 * reads bits 3 and 31 of one status parameter, from the device or from a pushed result with the
 * matching id, and maps them to two LEDs. The bits persist between calls.
 */
using System.Collections.Generic;

using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls4NegativeFromStandstillTest : BaseSafetyTest
    {
        #region Private fields

        /// <summary>
        /// Bit 3 as last read. It starts false, and with bit 31 also false the first LED is lit
        /// before any read.
        /// </summary>
        bool Bitpar2870Sub2Bit3Val;
        /// <summary>
        /// Bit 31 as last read. When it is set, both LEDs are off.
        /// </summary>
        bool Bitpar2870Sub2Bit31Val;

        #endregion

        #region Constructors & Destructor

        public Sls4NegativeFromStandstillTest(IToolBase toolBase,
                                     ISafetyParameterValueStorage parameterValueStorage,
                                     ISafetyFunction safetyFunction)
            : base(toolBase,
                   parameterValueStorage,
                   safetyFunction)
        {
            // Index 410 with number N12, shared with the SLS4 decelerating negative test at index
            // 400.
            testIndex = 410;
            testNo = "N12";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Negative;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.Sls4NegativeFromStandstillTestName;
            testNameForVariable = "SLS4_Negative_From_standstill";
            bitmapName = "SLS_SMS.jpg";
            additionalDescription = Resources.Sls4NegativeTestFromStandstillAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 6;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS4_Negative_From_standstill";
            tosFile = SafetyTestTosResources.SLS4_Negative_From_standstill;
            isDashLegendPresent = true;

            // Runs only after all descriptive fields are assigned.
            Initialize();
        }

        #endregion

        #region Overrides

        protected override void EvaluateTestAvailability()
        {
            //Task 72961,Suddendeceleration acknowledged is set to FALSE .
            IIndexAddress Para28C2Sub4Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4);
            // The acknowledgement is read from (10435, 4), while (10434, 4) is only checked for
            // existence.
            IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 4);

            INumber suddendeceleratedAcknowledged = parameterValueStorage.GetNumericValue(Para2870Sub2Address);

            if (suddendeceleratedAcknowledged == null)
            {
                // No acknowledgement value means the test is not offered.
                isTestAvailable = false;
            }

            //Suddendeceleration monitoring must be deactivated
            else
            {
                // The acknowledgement must be exactly 0; a positive value instead enables the
                // decelerating variant.
                isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(Para28C2Sub4Address)
                                  && suddendeceleratedAcknowledged.IsEqualTo(0);
            }
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            hintData = new HintData();

            // BitMap info
            hintData.HintBitMap = Resources.SLSx_Negative_From_Standstill_650x350;

            // Parameters to be observed
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            // With no pushed result, both bits are read directly from the device parameter at
            // (10352, 2).
            if (parameterResult == null)
            {
                IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);

                // P2870.2 LEDs

                Bitpar2870Sub2Bit3Val = parameterValueStorage.ReadBitValueFromDevice(Para2870Sub2Address, 3).IsEqualTo(1);
                Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromDevice(Para2870Sub2Address, 31).IsEqualTo(1);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    // Only a result for this one id updates the bits; any other id keeps the
                    // stored values.
                    if (parameterId == "0x2870:002")
                    {
                        // P2870.2 LEDs
                        Bitpar2870Sub2Bit3Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 3).IsEqualTo(1);
                        Bitpar2870Sub2Bit31Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 31).IsEqualTo(1);
                    }
                }
            }
            // Bit 3 takes the place bit 2 has in the SLS3 test. The first LED needs both bits
            // clear, and the second needs bit 3 set and bit 31 clear. For example, bit 3 = 1 and
            // bit 31 = 1 lights neither.
            var speedOutOfRangeStatusStart = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit3Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SLS4NegativeFromstandstillTestHintText1)
            };

            var speedOutOfRangeStatus = new HintInformation
            {
                LedStatus = Bitpar2870Sub2Bit3Val && !Bitpar2870Sub2Bit31Val,
                HintText = GetResolvedHintText(Resources.SLS4NegativeFromstandstillTestHintText2)
            };

            // The start hint comes first and the out-of-range hint second.
            hintData.HintInformation = new List<HintInformation> { speedOutOfRangeStatusStart, speedOutOfRangeStatus };

        }

        #endregion
    }
}
