/*
 * Registers online variables that switch single trace curves on or off and answers visibility
 * queries from them. The constructor works in one of two modes chosen by bTrace: in trace mode one
 * visibility variable may be registered per trace-manager variable, by array position; otherwise
 * one condition variable may be registered per diagram variable setting, addressed by variable
 * name. Nothing is registered when the visualization is offline. Both IsVisible overloads fall
 * back to visible whenever no variable applies, the variable is missing or its value is not good,
 * so a curve is hidden only by a readable value of zero.
 */
namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
    using PELTELOR.ElreVia.ConvertedIECCode;
    using PELTELOR.ElreVia.VisuGenerated;
    using PELTELOR.ElreVia.VisualElem;
    using System;
	using System.Collections.Generic;

    //------------------------------------------------------------------------------
    /// <summary>
    /// Der VariableVisibilityManager verwaltet die Online-Variablen der Sichtbarkeit
    /// von einzelnen TraceMgr-Variablen im VisuCmpTrace_Graph bzw. einzelner 
    /// DataLoggerVariablen im VisuFB_TraceGraph.
    /// </summary> 
    //------------------------------------------------------------------------------
    internal sealed class VariableVisibilityManager
    {
        #region Members

        // Aus VisuCmpTrace_Graph
        private IVisuOnlineVariable[] _visibilityVariables = null;
        // Aus VisuFB_TraceGraph
        private IVisuOnlineVariable[] _visibilityConditionVariables = null;
        /// <summary>
        /// Maps a diagram variable name to its slot in _visibilityConditionVariables, or to -1 when
        /// that variable has no visibility condition.
        /// </summary>
        private Dictionary<string, int> _VariableToIndexConditionVariable = null;

        #endregion

        #region Constructors

        //------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// <param name="visualElementIEC">Das VisualElementIEC.</param> 
        /// <param name="initParams">Die Initialisierungsparameter.</param> 
        /// <param name="variables">Die Variablen des TraceMgrs.</param> 
        /// <param name="diagramSettings5">Die Diagram-Settings.</param> 
        /// <param name="bVisualizationOnline">Die Ausgabe von Messages im Offline-Fall ausschalten.</param> 
        /// <param name="bTrace">Wenn dieser Parameter true ist, handelt es sich um VisuCmpTrace_Graph2 aufgerufen durch VisuTrace_... 
        /// andernfalls VisuCmpTrace_Graph2 aufgerufen durch VisuFB_TraceGraph.</param> 
        /// <param name="globalContext">Der Aufzurufende Context.</param> 
        /// </summary> 
        //------------------------------------------------------------------------------
        internal VariableVisibilityManager(IVisualElementIEC visualElementIEC,
            IComplexElementCallInitializeParameters initParams,
            ITraceMgrVariable[] variables,
            IDiagramSettings5 diagramSettings5,
            bool bVisualizationOnline,
            bool bTrace,
            IGlobalContext globalContext)
        {
            // Offline, all arrays stay null and both IsVisible overloads always return true.
            if (bVisualizationOnline)
            {
                // Only the array matching the chosen mode is filled; the other stays null and its
                // IsVisible overload then always reports visible.
                if (bTrace)
                {
                    // Wir sind in VisuCmpTrace_Graph2.ElementCall aufgerufen durch VisuTrace_...
                    if (variables != null)
                    {
                        // The array is sized like variables so index i here corresponds to
                        // trace-manager variable i in IsVisible(long).
                        _visibilityVariables = new IVisuOnlineVariable[variables.Length];
                        for (int index = 0; index < variables.Length; index++)
                        {
                            // Entries that are not ITraceMgrVariable3 or have no visibility name
                            // leave their slot null, which reads as visible.
                            ITraceMgrVariable3 ttVariable = variables[index] as ITraceMgrVariable3;
                            if (ttVariable != null)
                            {
                                string ttVisibilityVariableName = ttVariable.VisibilityVariableName;
                                if (!string.IsNullOrEmpty(ttVisibilityVariableName))
                                {
                                    IVisuOnlineManager ttVisuOnlineManager = (IVisuOnlineManager)initParams.VisuOnlineManager;
                                    _visibilityVariables[index] = ttVisuOnlineManager.RegisterVariable(visualElementIEC, ttVisibilityVariableName, globalContext);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Wir sind in VisuCmpTrace_Graph2.ElementCall aufgerufen durch VisuFB_TraceGraph.
                    if (diagramSettings5 != null && diagramSettings5.VariableSettings.Count > 0)
                    {
                        // Slots line up with VariableSettings indices, and the dictionary below
                        // translates names to those slots.
                        _visibilityConditionVariables = new IVisuOnlineVariable[diagramSettings5.VariableSettings.Count];
                        _VariableToIndexConditionVariable = new Dictionary<string, int>();
                        // The cast assumes VisuOnlineManager implements IVisuOnlineManager;
                        // otherwise it throws InvalidCastException here.
                        IVisuOnlineManager ttVisuOnlineManager = (IVisuOnlineManager)initParams.VisuOnlineManager;
                        for (int index = 0; index < diagramSettings5.VariableSettings.Count; index++)
                        {
                            // A setting without a visibility expression is still entered in the
                            // dictionary, with -1, so lookups find it and report visible.
                            if (string.IsNullOrEmpty(diagramSettings5.VariableSettings[index].VisibilityValue))
                            {
                                _visibilityConditionVariables[index] = null;
                                // Dictionary.Add throws ArgumentException if two settings share a
                                // variable name.
                                _VariableToIndexConditionVariable.Add(diagramSettings5.VariableSettings[index].VariableName, -1);
                            }
                            else
                            {
                                // The registered slot index is stored, e.g. the third setting with
                                // an expression maps its name to 2.
                                _visibilityConditionVariables[index] = ttVisuOnlineManager.RegisterVariable(visualElementIEC, diagramSettings5.VariableSettings[index].VisibilityValue, globalContext);
                                _VariableToIndexConditionVariable.Add(diagramSettings5.VariableSettings[index].VariableName, index);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Internal methods

        //------------------------------------------------------------------------------
        /// <summary>
        /// Liefert die Sichtbarkeit einer TraceMgrVariable mit dem Index 
        /// <param name="lVariableIndex">Der Index der TraceMgr-Variablen.</param> 
        /// <param name="globalContext">Der Aufzurufende Context.</param> 
        /// <returns>Die Sichtbarkeit der Variablen.</returns>
        //------------------------------------------------------------------------------
        internal bool IsVisible(long lVariableIndex, IGlobalContext globalContext)
        {
            // Visible is the default, returned for negative or too large indices and for slots
            // without a variable.
            bool xIsVisible = true;
            if (_visibilityVariables != null && 0 <= lVariableIndex && lVariableIndex < _visibilityVariables.Length)
            {
                if (_visibilityVariables[lVariableIndex] != null && _visibilityVariables[lVariableIndex].IsGood(globalContext))
                {
                    // The value is read as a double and converted, so 0.0 gives hidden and any
                    // non-zero value, e.g. 2.0, gives visible.
                    xIsVisible = Convert.ToBoolean(_visibilityVariables[lVariableIndex].GetValueAsDouble(globalContext));
                }
            }
            return xIsVisible;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Liefert die Sichtbarkeit einer DataloggerVariablen mit dem Namen 
        /// <param name="sVariableName">Der Name der DataloggerVariablen.</param> 
        /// <param name="globalContext">Der Aufzurufende Context.</param> 
        /// <returns>Die Sichtbarkeit der Variablen.</returns>
        //------------------------------------------------------------------------------
        internal bool IsVisible(string sVariableName, IGlobalContext globalContext)
        {
            // The dictionary is created together with this array, so it is non-null whenever this
            // test passes.
            bool xIsVisible = true;
            if (_visibilityConditionVariables != null)
            {
                // Names not configured in the diagram settings keep the default of visible.
                if (_VariableToIndexConditionVariable.ContainsKey(sVariableName))
                {
                    int index = _VariableToIndexConditionVariable[sVariableName];
                    // -1 marks a setting without a visibility condition, which stays visible.
                    if (index >= 0)
                    {
                        if (_visibilityConditionVariables[index] != null && _visibilityConditionVariables[index].IsGood(globalContext))
                        {
                            // Same conversion as the index overload: zero hides the variable, any
                            // other readable value shows it.
                            xIsVisible = Convert.ToBoolean(_visibilityConditionVariables[index].GetValueAsDouble(globalContext));
                        }
                    }
                }
            }
            return xIsVisible;
        }
        #endregion
	}
}
