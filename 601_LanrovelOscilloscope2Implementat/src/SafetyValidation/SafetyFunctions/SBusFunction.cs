/*
 * Judges from a single parameter whether the S-Bus safety function is used and must be validated.
 * It checks whether the device has that same parameter, and attaches one positive test. The dialog
 * name uses a hyphen while the variable name and the EPC resource use an underscore.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
	public class SBusFunction : BaseSafetyFunction
	{
		public SBusFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
		{
			this.binParameterValueStorage = binParameterValueStorage;
			this.parameterValueStorage = parameterValueStorage;
			this.toolBase = toolBase;
			epcFile = SafetyFunctionEpcResources.S_Bus;
			functionNameForDialog = "S-Bus";
			functionNameForVariable = "S_Bus";
			Initialize();
		}

		protected override void EvaluateFunctionVariables()
		{
			var used = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8488, 0));
			// A null value leaves the function unused, with no validation.
			if (used == null)
			{
				isUsed = false;
				mustBeValidated = false;
				return;
			}

			// For example, 3 counts as used, while 0 or any negative value does not.
			isUsed = used.IsGreaterThan(0);
			mustBeValidated = isUsed && !isEpcEqualToBin;
		}

		protected override void EvaluateFunctionAvailability()
		{
			var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(8488, 0);
			// This uses the same address as the usage read, so the function is available exactly
			// when the device exposes the parameter that decides usage.
			isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
		}

		protected override void InitializeTests()
		{
			safetyTests = new List<ISafetyTest> {
				new SBusPositiveTest(toolBase, parameterValueStorage, this),
			};
		}
	}
}
