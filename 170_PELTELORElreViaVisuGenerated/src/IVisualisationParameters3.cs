namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisuGenerated.VisualElement;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.OnlineExpressionInterpreter;

	/// <summary>
	/// Interface for visualisation parameters for coords generation
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers(false)]
	public interface IVisualisationParameters3 : IVisualisationParameters2, IVisualisationParameters
	{
		/// <summary>
		/// Initialize the creation of visualisation parameters.
		/// </summary>
		/// <param name="assignments">The assignments of the parameters</param>
		void Initialize(IFrameParameterAssignment[] assignments);

		/// <summary>
		/// Initialize the creation of visualisation parameters.
		/// </summary>
		/// <param name="messageManager">The message manager to log errors</param>
		/// <param name="visualizationData">The visualization Data.</param>
		void Initialize(IVisuMessageManager messageManager, IVisualizationData visualizationData);

		/// <summary>
		/// Initialize the creation of visualisation parameters.
		/// </summary>
		/// <param name="assignments">The assignments of the parameters</param>
		/// <param name="messageManager">The message manager to log errors</param>
		/// <param name="visualizationData">The visualization Data.</param>
		void Initialize(IFrameParameterAssignment[] assignments, IVisuMessageManager messageManager, IVisualizationData visualizationData);

		/// <summary>
		/// Set the name of the referenced visualisation.
		/// Needed to resolve referenced global variables correctly. 
		/// </summary>
		/// <value>the name of the referenced visualization</value>
		[Obsolete("Replaced by IVisualisationParameters4.SetReferencedVisualization. Should be no longer used")]
		string ReferencedVisualization {set;}

		/// <summary>
		/// Chek assignments
		/// </summary>
		/// <param name="visualObject">The visualization object</param>
		/// <param name="iOnlineApplicationProjectHandle">The online project handle</param>
		/// <param name="gdOnlineApplication">The guid of the online application</param>
		/// <param name="variablesRequest">The variables request object</param>
		void CheckAssignments(IVisualObject visualObject, int iOnlineApplicationProjectHandle, Guid gdOnlineApplication, GetVariablesRequest variablesRequest);		

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <returns>The count of assignments.</returns>
		int GetCount();

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="stVariableName">Name of the st variable.</param>
		/// <param name="value">The value.</param>
        /// <param name="globalContext">The global context</param>
		void SetValue(string stVariableName, object value, IGlobalContext globalContext);

		/// <summary>
		/// Check if there is a value for a local variable.
		/// Needed for conversion of parameters of an instance of a visu.
		/// </summary>
		/// <param name="stVariableName">Name of the st variable.</param>
		/// <returns>true if the variable is associated with a parameter, else false.</returns>
		bool HasVariable(string stVariableName);

		/// <summary>
		/// Replace variables in the given expression in the OnlineVarRefCreateArguments by parameterized ones, if possible.
		/// </summary>
		/// <param name="expression">the expression, e.g. "Pou.i"</param>
		/// <param name="iOnlineApplicationProjectHandle">The online project handle.</param>
		/// <param name="gdOnlineApplication">The guid of the online application.</param>
		/// <param name="visualObject">The visual object.</param>
		/// <param name="parameterType">will be set to the type of the found parameter</param>
        /// <param name="globalContext">The global context</param>
		/// <returns>expr resolved or not.</returns>
		IOnlineVarRefCreateArguments ResolveParameters(IOnlineVarRefCreateArguments expression,
			int iOnlineApplicationProjectHandle, System.Guid gdOnlineApplication, IVisualObject visualObject, out VisualisationParameterType parameterType, IGlobalContext globalContext);
		
		/// <summary>
		/// Replace variables by the parameter value, if this variable is a parameter.
		/// </summary>
		/// <param name="parent">The visual object of the visualization containing the parameter accessor.</param>
		/// <param name="child">The visual object relating to the one to resolve the parameter expression.</param>
		/// <param name="parameters">the parameters (may be null)</param>
		/// <returns>the visualisation parameters with the expressions resolved</returns>
		IVisualisationParameters ResolveParameters(IVisualObject parent, IVisualObject child, IVisualisationParameters parameters);

		/// <summary>
		/// Suspends the monitoring by VisualObject.
		/// </summary>
		void SuspendMonitoring();

		/// <summary>
		/// Resumes the monitoring.
		/// </summary>
		void ResumeMonitoring();

		/// <summary>
		/// Gets the visu variable for a given visu variable name 
		/// (local or via parameter).
		/// </summary>
		/// <param name="variableName">Name of the variable.</param>
		/// <returns>the visu variable</returns>
		IVisuOnlineVariable GetVariable(IOnlineVarRefCreateArguments variableName);

		/// <summary>
		/// Replaces central visualization variables.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="bAnythingReplaced">if set to <c>true</c> [b anything replaced].</param>
		/// <returns></returns>
		IOnlineVarRefCreateArguments ReplaceVisuLocalVariables(IOnlineVarRefCreateArguments expression, out bool bAnythingReplaced);
	}
}
