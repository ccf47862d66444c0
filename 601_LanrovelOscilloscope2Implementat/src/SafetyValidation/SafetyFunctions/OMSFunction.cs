/*
 * Determines from one numeric parameter whether the OMS safety function is in use and whether it
 * needs validation. It also checks whether the device exposes the function, then attaches a single
 * positive test. The constructor fills the shared fields before calling Initialize, because the
 * overrides read them.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
	public class OMSFunction : BaseSafetyFunction
	{
		public OMSFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
		{
			this.binParameterValueStorage = binParameterValueStorage;
			this.parameterValueStorage = parameterValueStorage;
			this.toolBase = toolBase;
			epcFile = SafetyFunctionEpcResources.OMS;
			functionNameForDialog = "OMS";
			functionNameForVariable = "OMS";
			Initialize();
		}

		protected override void EvaluateFunctionVariables()
		{
			var used = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10408, 0));
			// If the value cannot be read, both flags are cleared and the function is treated as
			// unused.
			if (used == null)
			{
				isUsed = false;
				mustBeValidated = false;
				return;
			}

			// The test is strictly greater than zero: 0 or a negative value means unused, while 1
			// or 2 means used.
			isUsed = used.IsGreaterThan(0);
			mustBeValidated = isUsed && !isEpcEqualToBin;
		}

		protected override void EvaluateFunctionAvailability()
		{
			var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10409, 1);
			// This probes address 10409/1, not the 10408/0 address read for usage, so usage and
			// availability can disagree.
			isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
		}

		protected override void InitializeTests()
		{
			safetyTests = new List<ISafetyTest> {
				new OmsPositiveTest(toolBase, parameterValueStorage, this)
			};
		}
	}
}
