namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	using System.Collections.Generic;

	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisuGenerated;
	using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
	using IAppearanceSettings = PELTELOR.ElreVia.VisualElem.IAppearanceSettings;
	using IAxisSettings = PELTELOR.ElreVia.VisualElem.IAxisSettings;

    //------------------------------------------------------------------------------
    /// <summary>
    /// Der MinimumMaximumYAxisLimitManager verwaltet:
    /// - die Variablen der Y-Achse, die per Variable eingestellt wurden und
    /// - die Variablen der zusätzlichen Y-Achse, die per Variable eingestellt wurden.
    /// Dazu gehören das Registrieren bei VisuMgr und die Abfrage der gemanageten
    /// Variablenwerte.
    /// </summary> 
    //------------------------------------------------------------------------------
    internal sealed class MinimumMaximumYAxisLimitManager
    {
        #region Members

        /// <summary>
        /// Stays null when the visualization is offline or there are no appearance settings. The
        /// getters then always return false.
        /// </summary>
        private IGlobalContext _globalContext;
        /// <summary>
        /// Keys are "YAxisCommon_Min"/"_Max" and "AdditionalYAxis_{n}_Min"/"_Max". Callers pass the
        /// part before the suffix.
        /// </summary>
        private Dictionary<string, IVisuOnlineVariable> _minimumMaximumYAxisVariables = new Dictionary<string, IVisuOnlineVariable>();

        #endregion

        #region Constructors

        //------------------------------------------------------------------------------
        /// <summary>
        /// Konstruktor
        /// <param name="visualElementIEC">Das VisualElementIEC.</param> 
        /// <param name="initParams">Die Initialisierungsparameter.</param> 
        /// <param name="iAppearanceSettings">Die Appearance-Settings.</param> 
        /// <param name="diagramSettings5">Die Diagram-Settings.</param> 
        /// <param name="bVisualizationOnline">Die Ausgabe von Messages im Offline-Fall ausschalten.</param> 
        /// <param name="bTrace">Wenn dieser Parameter true ist, handelt es sich um VisuCmpTrace_Graph2 aufgerufen durch VisuTrace_... 
        /// andernfalls VisuCmpTrace_Graph2 aufgerufen durch VisuFB_TraceGraph.</param> 
        /// <param name="globalContext">Der Aufzurufende Context.</param> 
        /// </summary> 
        //------------------------------------------------------------------------------
        internal MinimumMaximumYAxisLimitManager(IVisualElementIEC visualElementIEC,
            IComplexElementCallInitializeParameters initParams,
            IAppearanceSettings iAppearanceSettings,
            IDiagramSettings5 diagramSettings5,
            bool bVisualizationOnline,
            bool bTrace,
            IGlobalContext globalContext)
        {
            // Offline, nothing is registered, so no axis limit comes from a variable.
            if (bVisualizationOnline)
            {
                if (iAppearanceSettings != null)
                {
                    _globalContext = globalContext;
                    IAxisSettings5 ttAxisSettings5 = iAppearanceSettings.YAxisCommon as IAxisSettings5;
                    if (ttAxisSettings5 != null)
                    {
                        int diAxisSettings5Count = 0;
                        // Only axes with a configured variable name get an entry. An absent key
                        // means the configured limit applies.
                        if (!string.IsNullOrEmpty(ttAxisSettings5.MinimumVariable))
                        {
                            IVisuOnlineManager ttVisuOnlineManager = (IVisuOnlineManager)initParams.VisuOnlineManager;
                            _minimumMaximumYAxisVariables.Add("YAxisCommon_Min", ttVisuOnlineManager.RegisterVariable(visualElementIEC, ttAxisSettings5.MinimumVariable, globalContext));
                        }
                        if (!string.IsNullOrEmpty(ttAxisSettings5.MaximumVariable))
                        {
                            IVisuOnlineManager ttVisuOnlineManager = (IVisuOnlineManager)initParams.VisuOnlineManager;
                            _minimumMaximumYAxisVariables.Add("YAxisCommon_Max", ttVisuOnlineManager.RegisterVariable(visualElementIEC, ttAxisSettings5.MaximumVariable, globalContext));
                        }

                        IDiagramSettings4 ttDiagramSettings4 = iAppearanceSettings.Diagram as IDiagramSettings4;
                        if (ttDiagramSettings4 != null)
                        {
                            // n counts every additional axis, including ones that are not
                            // IAxisSettings5. This keeps the key numbers aligned with the axis
                            // positions; for example, the third axis is "AdditionalYAxis_2".
                            foreach (IAxisSettings ttAxisSettings in ttDiagramSettings4.AdditionalYAxes)
                            {
                                ttAxisSettings5 = ttAxisSettings as IAxisSettings5;
                                if (ttAxisSettings5 != null)
                                {
                                    if (!string.IsNullOrEmpty(ttAxisSettings5.MinimumVariable))
                                    {
                                        IVisuOnlineManager ttVisuOnlineManager = (IVisuOnlineManager)initParams.VisuOnlineManager;
                                        _minimumMaximumYAxisVariables.Add(string.Format("AdditionalYAxis_{0}_Min", diAxisSettings5Count), ttVisuOnlineManager.RegisterVariable(visualElementIEC, ttAxisSettings5.MinimumVariable, globalContext));
                                    }
                                    if (!string.IsNullOrEmpty(ttAxisSettings5.MaximumVariable))
                                    {
                                        IVisuOnlineManager ttVisuOnlineManager = (IVisuOnlineManager)initParams.VisuOnlineManager;
                                        _minimumMaximumYAxisVariables.Add(string.Format("AdditionalYAxis_{0}_Max", diAxisSettings5Count), ttVisuOnlineManager.RegisterVariable(visualElementIEC, ttAxisSettings5.MaximumVariable, globalContext));
                                    }
                                }
                                ++diAxisSettings5Count;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Public methods

        //------------------------------------------------------------------------------
        /// <summary>
        /// Liefert den Minimalbereich für die angegebene Y-Achse (diYAxisNumber) bzw. den zu holenden
        /// Wert der per Variable Minimum manipulierten Y-Achse.
        /// <param name="stAxisDescription">Die Beschreibung der abzufragenden Achse.</param> 
        /// <param name="value">Der neu gesetzte Wert aus der Variablen.</param> 
        /// <returns>true, wenn ein Minimum einer Y-Achse mittels einer Variablen manipulierbar ist (Minimum gibt es immer).</returns>
        /// </summary> 
        //------------------------------------------------------------------------------
        internal bool GetMinimumVariableValue(string stAxisDescription, out float value)
        {
            value = 0.0f;

            IVisuOnlineVariable ttVisuOnlineVariable = null;
            // The variable value is read without a quality check, so a not-yet-good variable still
            // returns true with whatever value it holds.
            if (_minimumMaximumYAxisVariables.TryGetValue(stAxisDescription + "_Min", out ttVisuOnlineVariable) && _globalContext != null)
            {
                value = (float)ttVisuOnlineVariable.GetValueAsDouble(_globalContext);
                return true;
            }
            return false;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Liefert den Maximalbereich für die angegebene Y-Achse (diYAxisNumber) bzw. den zu holenden
        /// Wert der per Variable Maximum manipulierten zusätzlichen Y-Achse.
        /// <param name="stAxisDescription">Die Beschreibung der abzufragenden Achse.</param> 
        /// <param name="value">Der neu gesetzte Wert aus der Variablen.</param> 
        /// <returns>true, wenn ein Maximum einer Y-Achse mittels einer Variablen manipulierbar ist.</returns>
        /// </summary> 
        //------------------------------------------------------------------------------
        internal bool GetMaximumVariableValue(string stAxisDescription, out float value)
        {
            value = 0.0f;

            IVisuOnlineVariable ttVisuOnlineVariable = null;
            if (_minimumMaximumYAxisVariables.TryGetValue(stAxisDescription + "_Max", out ttVisuOnlineVariable) && _globalContext != null)
            {
                value = (float) ttVisuOnlineVariable.GetValueAsDouble(_globalContext);
                return true;
            }
            return false;
        }
        #endregion
	}
}
