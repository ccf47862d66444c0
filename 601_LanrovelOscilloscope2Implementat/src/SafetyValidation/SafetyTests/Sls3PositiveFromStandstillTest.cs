/*
 * Defines the positive from-standstill safety test for the third speed limit set. The constructor
 * fills the base class's descriptive fields and calls Initialize last. EvaluateTestAvailability
 * requires the acknowledgement value to equal 0 and the limit parameter to exist.
 * CalculateHintData reads bits 2 and 23 of one status parameter and lights one of two LEDs from
 * them. The bits come from the device when no parameter result is passed, or from a pushed result
 * with the matching id. They persist between calls.
 */
using System.Collections.Generic;

using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class Sls3PositiveFromStandstillTest : BaseSafetyTest
    {
        #region Private fields

        /// <summary>
        /// Bit 2 as last read; it starts false.
        /// </summary>
        bool Bitpar2870Sub2Bit2Val;
        /// <summary>
        /// Bit 23 as last read. It starts false, so both LEDs are off until a read sets it.
        /// </summary>
        bool Bitpar2870Sub2Bit23Val;

        #endregion

        #region Constructors & Destructor

        public Sls3PositiveFromStandstillTest(IToolBase toolBase,
                                     ISafetyParameterValueStorage parameterValueStorage,
                                     ISafetyFunction safetyFunction)
            : base(toolBase,
                   parameterValueStorage,
                   safetyFunction)
        {
            // Index 350 with number P8, the same number as the decelerating positive test at index
            // 340.
            testIndex = 350;
            testNo = "P8";
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = Resources.FromStandstill;
            testNameForDialog = Resources.Sls3PositiveFromStandstillTestName;
            testNameForVariable = "SLS3_Positive_From_standstill";
            bitmapName = "SLS_SMS.jpg";
            additionalDescription = Resources.Sls3PositiveTestFromStandstillAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 5;
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SLS3_Positive_From_standstill";
            tosFile = SafetyTestTosResources.SLS3_Positive_From_standstill;

            // Called only after every descriptive field above has been assigned.
            Initialize();
        }

        #endregion

        #region Overrides

        protected override void EvaluateTestAvailability()
        {
            //Task 72961,Suddendeceleration acknowledged is set to FALSE .
            IIndexAddress Para28C2Sub3Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
            // The acknowledgement is read from (10435, 3), while (10434, 3) is only checked for
            // existence.
            IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10435, 3);

            INumber suddendeceleratedAcknowledged = parameterValueStorage.GetNumericValue(Para2870Sub2Address);

            if (suddendeceleratedAcknowledged == null)
            {
                // A missing acknowledgement makes the test unavailable rather than being compared.
                isTestAvailable = false;
            }

            //Suddendeceleration monitoring must be deactivated
            else
            {
                // The acknowledgement must be exactly 0. Any positive value instead makes the
                // decelerating variant available.
                isTestAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(Para28C2Sub3Address)
                                  && suddendeceleratedAcknowledged.IsEqualTo(0);
            }
        }

        public override void CalculateHintData(object parameterResult, string parameterId)
        {
            hintData = new HintData();

            // BitMap info
            hintData.HintBitMap = Resources.SLSx_Positive_From_Standstill_650x350;

            // Parameters to be observed
            hintData.LedsParameters = new List<string>() { "0x2870:002" };

            // With no pushed result, both bits are read from the device parameter at (10352, 2).
            if (parameterResult == null)
            {
                IIndexAddress Para2870Sub2Address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2);

                // P2870.2 LEDs

                Bitpar2870Sub2Bit2Val = parameterValueStorage.ReadBitValueFromDevice(Para2870Sub2Address, 2).IsEqualTo(1);
                Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromDevice(Para2870Sub2Address, 23).IsEqualTo(1);
            }
            else
            {
                // A blank or unrelated id leaves both bits unchanged, so the LEDs below reflect
                // the last known state.
                if (!string.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:002")
                    {
                        // P2870.2 LEDs
                        Bitpar2870Sub2Bit2Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 2).IsEqualTo(1);
                        Bitpar2870Sub2Bit23Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 23).IsEqualTo(1);
                    }
                }
            }
            // Unlike the negative variants, which need bit 31 clear, both LEDs here need bit 23
            // set. With bit 23 = 1, bit 2 = 0 lights the first LED and bit 2 = 1 lights the
            // second. With bit 23 = 0, both are off.
            var speedOutOfRangeStatusStart = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit2Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SLS3PositiveFromstandstillTestHintText1)
            };

            var speedOutOfRangeStatus = new HintInformation
            {
                LedStatus = Bitpar2870Sub2Bit2Val && Bitpar2870Sub2Bit23Val,
                HintText = GetResolvedHintText(Resources.SLS3PositiveFromstandstillTestHintText2)
            };

            // The start hint is listed first and the out-of-range hint second.
            hintData.HintInformation = new List<HintInformation> { speedOutOfRangeStatusStart, speedOutOfRangeStatus };
        }

        #endregion
    }
}
