/*
 * Wraps a LocalVisualizationVariable as an online variable reference for visualization code.
 * Initialize stores the variable and the global context, subscribes to the variable's Changed
 * event, and builds a DummyExpression from the variable's type and instance path. Value,
 * PreparedValue and the monitoring and release calls forward to the variable with the stored
 * context. Each change of the variable is relayed through this reference's Changed event, while
 * State stays fixed at Good and Forced at false.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Online.LocalVar
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{2AC1BA18-BE6C-4715-BF81-FF53F692A52B}")]
    internal sealed class LocalVisualizationVarRef : PELTELOR.ElreVia.Core.Online.IOnlineVarRef, PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVarRef2, PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVarRef
    {
        private PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.LocalVisualizationVariable _localVisualizationVariable;
        
        private PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext _globalContext;

        private PELTELOR.ElreVia.Core.LanguageModel.IExpression _expr;

        /// <summary>
        /// Leaves all fields null, so Initialize must run before Value, PreparedValue, Variable or
        /// the monitoring and release methods are used.
        /// </summary>
        public LocalVisualizationVarRef()
        {
        }

        public LocalVisualizationVarRef(PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.ILocalVisualizationVariable localVisualizationVariable, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            Initialize(localVisualizationVariable, globalContext);
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression
        {
            get { return _expr; }
        }

        public System.DateTime Timestamp
        {
            // Returns the default DateTime (DateTime.MinValue) on every call; no read time is
            // tracked.
            get { return new System.DateTime(); }
        }

        public PELTELOR.ElreVia.Core.Online.VarRefState State
        {
            // Reported as Good regardless of the wrapped variable's own state.
            get { return PELTELOR.ElreVia.Core.Online.VarRefState.Good; }
        }

        public bool Forced
        {
            get { return false; }
        }

        public object Value
        {
            get { return _localVisualizationVariable.GetValue(_globalContext); }
        }

        public byte[] RawValue
        {
            get { return null; }
        }

        /// <summary>
        /// Setting this writes straight to the variable at once rather than staging a value, and
        /// reading it returns the variable's current value, the same as Value.
        /// </summary>
        public object PreparedValue
        {
            get { return _localVisualizationVariable.GetValue(_globalContext); }
            set { _localVisualizationVariable.WriteValue(value, _globalContext); }
        }

        public byte[] PreparedRawValue
        {
            get { return null; }
        }

        public void SuspendMonitoring()
        {
            _localVisualizationVariable.Suspend(_globalContext);
        }

        public void ResumeMonitoring()
        {
            _localVisualizationVariable.Resume(_globalContext);
        }

        public string GetStateMessage()
        {
            return null;
        }

        public void Release()
        {
            _localVisualizationVariable.Release(_globalContext);
        }

        public event PELTELOR.ElreVia.Core.Online.OnlineVarRefEventHandler Changed;

        public PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable Variable
        {
            get { return _localVisualizationVariable; }
        }

        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentException unless the argument is the
        /// concrete LocalVisualizationVariable class. The globalContext is not checked and is
        /// passed unchanged to every later call on the variable.
        /// </summary>
        public void Initialize(PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVariable localVisualizationVariable, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            if ((object)localVisualizationVariable == null)
            {
                throw new System.ArgumentNullException("localVisualizationVariable");
            }

            PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.LocalVisualizationVariable pLocalVisualizationVariable = ((object)localVisualizationVariable) as PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.LocalVisualizationVariable;

            if (pLocalVisualizationVariable == null)
            {
                throw new System.ArgumentException("localVisualizationVariable: Only implementations of LocalVisualizationExpressionVariable supported");
            }

            pLocalVisualizationVariable.Changed += OnBaseVariableChanged;
            _localVisualizationVariable = pLocalVisualizationVariable;
            _globalContext= globalContext;

            _expr = new PELTELOR.ElreVia.OnlineExpressionInterpreter.DummyExpression(_localVisualizationVariable.Type, _localVisualizationVariable.InstancePath);
        }

        /// <summary>
        /// The sender and arguments are ignored; listeners receive this reference as the sender.
        /// </summary>
        private void OnBaseVariableChanged(object sender, System.EventArgs e)
        {
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            if ((object)Changed != null)
            {
                Changed(this);
            }
        }
    }
}
