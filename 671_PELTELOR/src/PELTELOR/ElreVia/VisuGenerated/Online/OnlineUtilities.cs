namespace PELTELOR.ElreVia.VisuGenerated.Online
{
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.OnlineExpressionInterpreter;
    using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
    using PELTELOR.ElreVia.VisuGenerated.Visualisation;

    /// <summary>
    /// Utilities class in the area online
    /// </summary>
    public static class OnlineUtilities
    {
        #region public methods

        /// <summary>
        /// Create an online variable. CreateWatch without EngineAccess wait.
        /// </summary>
        /// <param name="variable">
        /// Arguments to create a variable
        /// </param>
        /// <param name="visualizationData">
        /// VisualizationData that owns this ole object
        /// </param>
        /// <param name="visualization">
        /// .visu file being generated
        /// </param>
        /// <returns>
        /// The created online variable, null otherwise
        /// </returns>
        public static IOnlineVarRef CreateOnlineVariable(
            IOnlineVarRefCreateArguments variable, 
            VisualizationData visualizationData, 
            IVisualisationIEC visualization)
        {
            // The variable arguments and the visualization are not checked here and go straight to
            // CreateWatch.
            if (visualizationData == null)
            {
                throw new System.ArgumentNullException("visualizationData");
            }
 
            // A null result from CreateWatch is returned as is and nothing is registered.
            IOnlineVarRef varRef = OnlineManagerAccess.CreateWatch(variable, visualization);
            if (varRef != null)
            {
                // A watch that is not in the Success state is suspended at once, so it does not
                // keep polling, but it is still registered for release.
                if (varRef.State != VarRefState.Success)
                {
                    varRef.SuspendMonitoring();
                }

                // Registering it lets the visualization data release it at the end of the refresh
                // cycle.
                visualizationData.AddOnlineVarRef(varRef);
            }

            return varRef;
        }

        /// <summary>
        /// Callback when an online expresson is created, to be save for the object release at the end of a refresh cycle
        /// </summary>
        /// <param name="expression">
        /// The online variable (interpreted by the OnlineExpressionInterpreter) to work with
        /// </param>
        /// <param name="visualizationData">
        /// VisualizationData that owns this ole object
        /// </param>
        public static void OnlineExpressionCreated(IOnlineExpression expression, VisualizationData visualizationData)
        {
            if (expression == null)
            {
                throw new System.ArgumentNullException("expression");
            }

            if (visualizationData == null)
            {
                throw new System.ArgumentNullException("visualizationData");
            }

            // As in CreateOnlineVariable, a failed expression is suspended but still registered so
            // it is released at the end of the cycle.
            if (expression.State != VarRefState.Success)
            {
                expression.SuspendMonitoring();
            }

            visualizationData.AddOnlineExpression(expression);
        }

        #endregion
    }
}
