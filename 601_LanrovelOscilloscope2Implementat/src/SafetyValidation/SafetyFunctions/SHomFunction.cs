/*
 * Describes the SHom safety function for the base class. The constructor stores the tool and both
 * value storages, sets the EPC resource and the name strings, then calls Initialize(). The
 * overrides use those fields to decide three things: availability from whether the device has the
 * parameter at (10370, 1), usage from the stored value at (10368, 1), and which three tests belong
 * to the function.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SHomFunction : BaseSafetyFunction
    {
        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="toolBase"></param>
        /// <param name="parameterValueStorage"></param>
        /// <param name="binParameterValueStorage"></param>
        public SHomFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;
            // Function specific settings
            epcFile = SafetyFunctionEpcResources.SHom;
            functionNameForDialog = "SHom";
            functionNameForVariable = "SHom";
            // Inizialize
            Initialize();
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Reads and evaluates the required variables
        /// </summary>
        protected override void EvaluateFunctionVariables()
        {
            var csvMotionStart1SlpHspOperatingMode0 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10368, 1));
            // A missing value leaves the function unused and not to be validated, returning before
            // IsGreaterThan is called on null.
            if( csvMotionStart1SlpHspOperatingMode0 is null )
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }
            // Counts as used only when the value is above 0; for example 2 gives true, while 0
            // gives false.
            isUsed = csvMotionStart1SlpHspOperatingMode0.IsGreaterThan((int)0);
            // Validation is needed only when the function is used and isEpcEqualToBin is false; a
            // used function with isEpcEqualToBin true gives false.
            mustBeValidated = isUsed == true && isEpcEqualToBin == false ? true : false;
        }

        /// <summary>
        /// Reads and evaluates the functions availability
        /// </summary>
        protected override void EvaluateFunctionAvailability()
        {
            IIndexAddress parameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 1);
            // Only the parameter's presence on the device counts here, not its value.
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }

        /// <summary>
        /// Adds the required tests to the lists
        /// </summary>
        protected override void InitializeTests() {
            // Each test receives this function instance along with the shared tool and value
            // storage.
            safetyTests = new List<ISafetyTest>{
                new SHomPositiveSetHomePositionTest(toolBase, parameterValueStorage, this),
                new SHomPositiveMiniHomingTest(toolBase, parameterValueStorage, this),
                new SHomNegativeTest(toolBase, parameterValueStorage, this),
            };
        }

        #endregion
    }
}
