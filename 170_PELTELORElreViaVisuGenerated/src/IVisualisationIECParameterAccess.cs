namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.Core.Online;

	/// <summary>
	/// Visualisation online access for an IEC visualization
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationIECParameterAccess
	{
		/// <summary>
		/// Sets the visualisation parameters.
		/// </summary>
		/// <value>The frame parameters.</value>
		IVisualisationParameters FrameParameters {set;}
		
		/// <summary>
		/// Replace variables in the given expression by parameterized ones, if possible.
		/// </summary>
		/// <param name="stExpression">the expression, e.g. "Pou.i"</param>
		/// <returns>expr resolved or not.</returns>
		[System.Obsolete("No longer in use. Replaced by IVisualisationIECParameterAccess3.ResolveParameters(IOnlineVarRefCreateArguments)")]
		string ResolveParameters(string stExpression);
		
		/// <summary>
		/// Replace variables in the given expression by parameterized ones, if possible.
		/// </summary>
		/// <param name="stExpression">the expression, e.g. "Pou.i"</param>
		/// <param name="parameterType"> will be set to the type of the found parameter</param>
		/// <returns>expr resolved or not.</returns>
		[System.Obsolete("No longer in use. Replaced by IVisualisationIECParameterAccess3.ResolveParameters(IOnlineVarRefCreateArguments, out VisualisationParameterType)")]
		string ResolveParameters(string stExpression, out VisualisationParameterType parameterType);
		
		/// <summary>
		/// Replace variables by the parameter value, if this variable is a parameter.
		/// </summary>
		/// <param name="parameters">The visualisation parameters to act on.</param>
		/// <returns>the visualisation parameters with the expressions resolved</returns>
		[System.Obsolete("No longer in use. Replaced by IVisualisationIECParameterAccess3.ResolveParameters(IVisualisationParameters, IVisualisationIEC)")]
		IVisualisationParameters ResolveParameters(IVisualisationParameters parameters);
		
		/// <summary>
		/// Get the VarRef for a given variable name.
		/// </summary>
		/// <param name="stVariableName">the variable name</param>
		/// <returns> the var ref (may be null)</returns>
		[System.Obsolete("No longer in use. Replaced by IVisualisationIECParameterAccess3.GetVarRef(IOnlineVarRefCreateArguments)")]
		IOnlineVarRef GetVarRef(string stVariableName);
		
		/// <summary>
		/// Get the visu variable for a given visu variable name (local or via parameter).
		/// </summary>
		/// <param name="stVariableName">the variable name</param>
		/// <returns> the visu var</returns>
		[System.Obsolete("No longer in use. Replaced by IVisualisationIECParameterAccess3.GetVariable(IOnlineVarRefCreateArguments)")]
		IVisuOnlineVariable GetVariable(string stVariableName);

	}
}
