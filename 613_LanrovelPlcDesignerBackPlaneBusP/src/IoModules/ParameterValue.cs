/*
 * Holds a parameter id with its value and, optionally, the online state it was read with. The
 * value can be replaced later, while the id and state stay fixed.
 */
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	public class ParameterValue
	{
		private object theValue;
		private long parameterId;
		private VarRefState onlineState;

		public ParameterValue(long parameterId, object value)
		{
			this.parameterId = parameterId;
			theValue = value;
		}

		public ParameterValue(long parameterId, object value, VarRefState onlineState)
		{
			this.parameterId = parameterId;
			theValue = value;
			this.onlineState = onlineState;
		}

		public string GetValueText()
		{
			return theValue.ToString();
		}

		public bool Error
		{
			// Only a Bad online state counts as an error; the two-argument constructor leaves the
			// state at its default value.
			get { return onlineState == VarRefState.Bad; }
		}

		public string ErrorText
		{
			get { return @"ParameterValue: ErrorText is still not implemented"; }
		}

		public object Value
		{
			get { return theValue; }
			set { theValue = value; }
		}

		public long ParameterId
		{
			get { return parameterId; }
		}
	}
}
