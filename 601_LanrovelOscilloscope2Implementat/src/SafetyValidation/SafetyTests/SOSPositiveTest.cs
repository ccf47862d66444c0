/*
 * Defines the positive SOS safety test. Availability is checked on address 10399:1, as in the
 * negative SOS test. The hint shows one LED from bit 18 of address 10352:2. The test overrides
 * selectability and validation: it keeps the safety function passed to the constructor and, on
 * each read of IsTestSelectable, builds an SS2Function from the same storages. That SS2Function
 * can make the test unselectable while the function itself is unused. IsTestMustBeValidated builds
 * on IsTestAvailable and IsTestSelectable, so both are evaluated on every read.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Resources = Lanrovel.Oscilloscope2.Implementations.Model.Resources;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests
{
    public class SOSPositiveTest : BaseSafetyTest
    {
        /// <summary>
        /// Kept so the property getters can query IsUsed, MustBeValidated and
        /// binParameterValueStorage after construction.
        /// </summary>
        private ISafetyFunction safetyFunction;
        /// <summary>
        /// Bit 18 of 10352:2. It is false until first read and retains its value across calls with
        /// an unrelated parameter id.
        /// </summary>
        private Boolean Bitpar2870Sub2Bit18Val;

        public SOSPositiveTest(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyFunction safetyFunction) : base(toolBase, parameterValueStorage, safetyFunction)
        {
            testIndex = 140;
            testNo = "P4"; //$NON-NLS-1$
            this.safetyFunction = safetyFunction;
            functionNameForDialog = safetyFunction.FunctionNameForDialog;
            functionNameForVariable = safetyFunction.FunctionNameForVariable;
            test = Resources.Positive;
            variant = "";
            testNameForDialog = Resources.SOSPositiveTestName;
            testNameForVariable = "SOS_Positive";
            bitmapName = "SOS.jpg"; //$NON-NLS-1$
            additionalDescription = Resources.SOSPositiveTestAdditionalDescription;
            barDisplayVariable = "";
            sBusControlBit = 18; //this variant is controlled through Sbus
            invOfChannelFour = "";
            oscilloscopeTemplateFileName = "SOS_Positive";
            tosFile = SafetyTestTosResources.SOS_Positive;

            Initialize();
        }

        protected override void EvaluateTestAvailability()
        {
            var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10399, 1); //P253-04[10399-1]

            bool available = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);

            isTestAvailable = available;
        }

        public override Boolean IsTestSelectable
        {
            get
            {
                // An unavailable test is never selectable.
                if (IsTestAvailable)
                {
                    // When the function is neither used nor must be validated, control falls
                    // through and the getter returns false.
                    if (safetyFunction.IsUsed || safetyFunction.MustBeValidated)
                    {
                        // A new SS2Function is created on every read of this property; it shares
                        // this test's storages plus the function's bin storage.
                        var ss2 = new SS2Function(toolBase, parameterValueStorage, safetyFunction.binParameterValueStorage);
                        // Returns false only when SS2 must be validated and this function is
                        // unused. For example, IsUsed false, MustBeValidated true and
                        // ss2.MustBeValidated true give false. Any case with IsUsed true gives
                        // true.
                        return ss2.MustBeValidated && !safetyFunction.IsUsed ? false : true;
                    }
                }
                return false;
            }
        }

        public override Boolean IsTestMustBeValidated
        {
            get
            {
                // All three must hold, so this also evaluates IsTestSelectable and the SS2Function
                // it creates.
                return safetyFunction.MustBeValidated && IsTestAvailable && IsTestSelectable;
            }
        }

        public override void CalculateHintData(Object parameterResult, String parameterId)
        {
            hintData = new HintData
            {
                HintBitMap = Resources.SOS_Positive_650x350
            };

            var Param2870Sub2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10352, 2); //P506-20[#10352:2] 

            hintData.LedsParameters = new List<String>
                        { "0x2870:002"}; //P506-20[#10352:2] //$NON-NLS-1$

            #region Read Parameters

            if (parameterResult == null)
            {
                // Direct device read, used when no monitored result was passed.
                Bitpar2870Sub2Bit18Val = parameterValueStorage.ReadBitValueFromDevice(Param2870Sub2, 18).IsEqualTo(1);
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(parameterId))
                {
                    if (parameterId == "0x2870:002") //P506-20[#10352:2] //$NON-NLS-1$
                    {
                        Bitpar2870Sub2Bit18Val = parameterValueStorage.ReadBitValueFromParameterResult(parameterResult, 18).IsEqualTo(1);
                    }
                }
            }

            #endregion

            var SS1HintInformation = new HintInformation
            {
                LedStatus = !Bitpar2870Sub2Bit18Val,
                HintText = GetResolvedHintText(Resources.SOSPositiveTestHintText1)
            };


            hintData.HintInformation = new List<HintInformation>
            {
                SS1HintInformation,
            };

        }
    }
}
