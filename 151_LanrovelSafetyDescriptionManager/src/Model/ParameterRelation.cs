/*
 * Records that, when a base parameter holds a given value, a set of other parameters becomes
 * irrelevant. That set is filled through AddIrrelevantParameter after construction.
 */
using System.Collections.Generic;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DescriptionManager.Model
{
	internal class ParameterRelation : IParameterRelation
	{
		readonly IList<ISafetyParameter> irrelevantParameters = new List<ISafetyParameter>();

		public ParameterRelation(ISafetyParameter baseParameter, object value)
		{
			BaseParameter = baseParameter;
			Value = value;
		}

		public ISafetyParameter BaseParameter { get; private set; }
		public object Value { get; private set; }
		/// <summary>
		/// Returns the list itself without copying it.
		/// </summary>
		public IEnumerable<ISafetyParameter> IrrelevantParameters { get { return irrelevantParameters; } }

		internal void AddIrrelevantParameter(ISafetyParameter parameter)
		{
			irrelevantParameters.Add(parameter);
		}
	}
}
