/*
 * Ties one code parameter to an ordered list of safety parameters, each with its own data length.
 * The list is built up through the internal AddSafetyParameter and read through SafetyParameters
 * and GetDataLength.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DescriptionManager.Model
{
   internal class ParameterMapping : IParameterMapping
   {
		readonly IList<ISafetyParameter> safetyParameters = new List<ISafetyParameter>();
		readonly IDictionary<ISafetyParameter, int> parameterLengths = new Dictionary<ISafetyParameter, int>();

		public ParameterMapping(ICodeParameter codeParameter)
		{
			CodeParameter = codeParameter;
		}

		public ICodeParameter CodeParameter { get; private set; }
		/// <summary>
		/// Wraps the live list on each call, so callers see later additions but cannot change the
		/// list themselves.
		/// </summary>
		public ReadOnlyCollection<ISafetyParameter> SafetyParameters { get { return new ReadOnlyCollection<ISafetyParameter>(safetyParameters); } }
		public int GetDataLength(ISafetyParameter safetyParameter)
		{
			// A parameter that was never added yields 0 rather than throwing.
			return parameterLengths.ContainsKey(safetyParameter) ? parameterLengths[safetyParameter] : 0;
		}

		internal void AddSafetyParameter(ISafetyParameter safetyParameter, int length)
		{
			safetyParameters.Add(safetyParameter);
			// Adding the same parameter twice lists it twice but keeps only the last length.
			parameterLengths[safetyParameter] = length;
		}
   }
}
