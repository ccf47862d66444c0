namespace PELTELOR.ElreVia.VisuGenerated.Online
{
    using System;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.OnlineExpressionInterpreter;

    /// <summary>
    /// Placeholderclass for the CONVERTER Tag (VisuElemBase.GetState(), VisuElemBase.GetValue() etc. need an IOnlineVarRef)
    /// </summary>
    internal class PlaceholderOnlineVarRef : IOnlineVarRef
    {
        /// <summary>
        /// Expression passed in the ctor
        /// </summary>
        private IExpression _expr;

        /// <summary>
        /// Online expression passed in the ctor
        /// </summary>
        private IOnlineExpression _onlineExpr;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderOnlineVarRef"/> class.
        /// </summary>
        /// <param name="expr">
        /// The expression.
        /// </param>
        internal PlaceholderOnlineVarRef(IOnlineExpression expr)
        {
            // The constructor does not check for null, so a null expr throws on the next line.
            _onlineExpr = expr;
            // The inner expression is read once here, while Value reads from the live online
            // expression on every call.
            _expr = expr.Expression;         
        }

        #region IOnlineVarRef Members

        /// <summary>
        /// The expression that is passed to the call
        /// </summary>
        public IExpression Expression
        {
            get { return _expr; }
        }

        /// <summary>
        /// DateTime of the arrival of the sample.
        /// </summary>
        public DateTime Timestamp
        {
            // The timestamp is default(DateTime), since no sample ever arrives.
            get { return new DateTime(); }
        }

        /// <summary>
        /// Current state of the the watched variable.
        /// </summary>
        public VarRefState State
        {
            get { return VarRefState.Undefined; }
        }      

        /// <summary>
        /// Is expression forced
        /// </summary>
        public bool Forced
        { 
            get { return false; }
        }

        /// <summary>
        /// Get the current value of the watched variable.
        /// </summary>
        public object Value
        {
            // This is the only member that forwards anything. All other members return fixed
            // values or do nothing.
            get { return _onlineExpr.Value; }
        }

        /// <summary>
        /// Get the raw bytes value.
        /// </summary>
        public byte[] RawValue
        {
            get { return null; }
        }

        /// <summary>
        /// Access to the value prepared to be sent to runtime.  Setting pack on write to *false* enables this.
        /// </summary>
        public object PreparedValue
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Get the raw value prepared to be sent to runtime.  Setting pack on write to *false* enables this.
        /// Unlike PreparedValue, you can treat this as an untyped buffer and poke things into it without worrying
        /// about serialization of the underlying varaible.
        /// </summary>
        public byte[] PreparedRawValue
        {
            get { return null; }
        }

        /// <summary>
        /// Suspend monitoring of the watched variable.
        /// </summary>
        public void SuspendMonitoring()
        {
        }

        /// <summary>
        /// Resume monitoring of the watched variable.
        /// </summary>
        public void ResumeMonitoring()
        {
        }

        /// <summary>
        /// Get the error code as a string.
        /// </summary>
        /// <returns>
        /// Error ID as a string.
        /// </returns>
        public string GetStateMessage()
        {
            return null;
        }

        /// <summary>
        /// Release
        /// </summary>
        public void Release()
        {           
        }

        /// <summary>
        /// Updates are available for this Varref.
        /// </summary>
        public event OnlineVarRefEventHandler Changed;
        #endregion
    }
}
