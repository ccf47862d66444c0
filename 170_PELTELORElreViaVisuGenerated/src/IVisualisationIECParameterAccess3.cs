namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.OnlineExpressionInterpreter;

	/// <summary>
	/// Visualisation online access for an IEC visualization
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationIECParameterAccess3 : IVisualisationIECParameterAccess2, IVisualisationIECParameterAccess
	{
		/// <summary>
		/// Gets the visualisation parameters.
		/// </summary>
		/// <value>The frame parameters.</value>
		IVisualisationParameters3 VisualisationParameters {get;}

		/// <summary>
		/// Resolves the parameters.
        /// Replace variables in the given expression in the OnlineVarRefCreateArguments by parameterized ones, if possible.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns>OnlineVarRefCreateArguments.</returns>
		IOnlineVarRefCreateArguments ResolveParameters(IOnlineVarRefCreateArguments expression);

		/// <summary>
		/// Resolves the parameters.
        /// Replace variables in the given expression in the OnlineVarRefCreateArguments by parameterized ones, if possible.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="parameterType">Type of the parameter.</param>
		/// <returns>OnlineVarRefCreateArguments.</returns>
		IOnlineVarRefCreateArguments ResolveParameters(IOnlineVarRefCreateArguments expression, out VisualisationParameterType parameterType);

		/// <summary>
		/// Replace variables by the parameter value, if this variable is a parameter.
		/// </summary>
		/// <param name="parameters">The visualisation parameters to act on.</param>
		/// <param name="child">The visualization which the parameters need to resolved. Maybe referenced in some expressions of the visualization parameters.</param>
		/// <returns>the visualisation parameters with the expressions resolved</returns>
		IVisualisationParameters ResolveParameters(IVisualisationParameters parameters, IVisualisationIEC child);

		/// <summary>
		/// Gets the visual object of the visualization.
		/// </summary>
		/// <returns>the visual object of the visualization.</returns>
		IVisualObject GetVisualObject();
	}
}
