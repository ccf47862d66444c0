/*
 * Presents a live online expression as a visualization variable reference. Initialize subscribes
 * to the expression's Changed event and builds a LocalVisualizationExpressionVariable over the
 * same expression, which Variable returns. It also builds a DummyExpression holding the given type
 * and text. State, Value and the monitoring and release calls are forwarded to the expression, and
 * each expression change is relayed through this reference's Changed event. PreparedValue ignores
 * writes and returns null.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Online.LocalVar
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{2BDFE745-0800-4580-BB8F-5058A3C4F704}")]
    public sealed class LocalVisualizationExpressionVarRef : PELTELOR.ElreVia.Core.Online.IOnlineVarRef, PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVarRef, PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationExpressionVarRef
    {
        private PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression _onlineExpression;

        private PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.LocalVisualizationExpressionVariable _localVisualizationExpressionVariable;

        private PELTELOR.ElreVia.Core.LanguageModel.IExpression _expr;

        /// <summary>
        /// Leaves every field null, so Initialize must run before State, Value, Variable or the
        /// monitoring and release calls are used.
        /// </summary>
        public LocalVisualizationExpressionVarRef()
        {
        }

        internal LocalVisualizationExpressionVarRef(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression onlineExpression, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type, string stExpression)
        {
            Initialize(onlineExpression, type, stExpression);
        }

        /// <summary>
        /// The expression and its text must both be non-null, or ArgumentNullException is thrown
        /// before any field is set. The type is not checked and may be null.
        /// </summary>
        public void Initialize(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression onlineExpression, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type, string stExpression)
        {
            if ((object)onlineExpression == null)
            {
                throw new System.ArgumentNullException("onlineExpression");
            }
            if (stExpression == null)
            {
                throw new System.ArgumentNullException("stExpression");
            }

            _onlineExpression = onlineExpression;
            _onlineExpression.Changed += OnBaseExpressionChanged;

            // The variable and this reference share one expression, so releasing either one
            // releases the expression for both.
            _localVisualizationExpressionVariable = new LocalVisualizationExpressionVariable(onlineExpression, type);
            _expr = new PELTELOR.ElreVia.OnlineExpressionInterpreter.DummyExpression(type, stExpression);
        }
        
        public PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression
        {
            get { return _expr; }
        }

        public System.DateTime Timestamp
        {
            // Always returns the default DateTime; no time of the last read is kept.
            get { return new System.DateTime(); }
        }

        public PELTELOR.ElreVia.Core.Online.VarRefState State
        {
            get { return _onlineExpression.State; }
        }

        public bool Forced
        {
            get { return false; }
        }

        public object Value
        {
            get { return _onlineExpression.Value; }
        }

        public byte[] RawValue
        {
            get { return null; }
        }

        public object PreparedValue
        {
            get { return null; }
            // Writes are discarded, matching the variable's empty WriteValue.
            set { }
        }

        public byte[] PreparedRawValue
        {
            get { return null; }
        }

        public void SuspendMonitoring()
        {
            _onlineExpression.SuspendMonitoring();
        }

        public void ResumeMonitoring()
        {
            _onlineExpression.ResumeMonitoring();
        }

        public string GetStateMessage()
        {
            return null;
        }

        public void Release()
        {
            _onlineExpression.Release();
        }

        public event PELTELOR.ElreVia.Core.Online.OnlineVarRefEventHandler Changed;

        public PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable Variable
        {
            get { return _localVisualizationExpressionVariable; }
        }

        /// <summary>
        /// The expression passed in is ignored, and listeners get this reference as the sender.
        /// </summary>
        private void OnBaseExpressionChanged(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression onlineExpression)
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
