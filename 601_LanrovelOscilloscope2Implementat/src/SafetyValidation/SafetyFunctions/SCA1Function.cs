/*
 * Decides from two parameters at index 1 whether the SCA1 safety function is used, whether it
 * needs validation, and whether the device has it. It then adds one positive test. The constructor
 * stores its dependencies before calling Initialize, since the overrides below read them.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
	public class SCA1Function : BaseSafetyFunction
	{
		public SCA1Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
		{
			this.binParameterValueStorage = binParameterValueStorage;
			this.parameterValueStorage = parameterValueStorage;
			this.toolBase = toolBase;
			epcFile = SafetyFunctionEpcResources.SCA1;
			functionNameForDialog = "SCA1";
			functionNameForVariable = "SCA1";
			Initialize();
		}

		protected override void EvaluateFunctionVariables()
		{
			var hflt1Fct1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10456, 1));
			var tlt1Fct1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10457, 1));
			// If either value is missing, the function counts as unused and needs no validation.
			if (hflt1Fct1 == null || 
				tlt1Fct1 == null)
			{
				isUsed = false;
				mustBeValidated = false;
				return;
			}

			// Any nonzero value enables the function, including negative ones. For example, 0 and
			// -1 gives used, while two zeros give unused.
			isUsed = !hflt1Fct1.IsEqualTo(0) || !tlt1Fct1.IsEqualTo(0);
			mustBeValidated = isUsed && !isEpcEqualToBin;
		}

		protected override void EvaluateFunctionAvailability()
		{
			var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10456, 1);
			// Availability probes 10456/1, the first of the two addresses read above.
			isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
		}

		protected override void InitializeTests()
		{
			safetyTests = new List<ISafetyTest> {
				new SCA1PositiveTest(toolBase, parameterValueStorage, this)
			};
		}
	}
}
