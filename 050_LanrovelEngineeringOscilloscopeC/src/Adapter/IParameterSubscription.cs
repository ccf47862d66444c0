/*
 * Pairs a parameter address with a ParameterValueChanged callback, which receives that address and
 * the new INumber value.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	public interface IParameterSubscription
	{
		IAddress ParameterAddress
		{
			get;
		}
		ParameterValueChanged Callback
		{
			get;
		}
	}
}
