namespace PELTELOR.ElreVia.VisuGenerated.Online
{
    using System;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// An online varref for constants
    /// </summary>
    internal sealed class ConstantOnlineVarRef : IOnlineVarRef
    {
        /// <summary>
        /// Constant value
        /// </summary>
        private object _constantValue;

        /// <summary>
        /// Expression
        /// </summary>
        private IExpression _expr;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantOnlineVarRef"/> class.
        /// </summary>
        /// <param name="constantValue">
        /// The constant value.
        /// </param>
        /// <param name="tc">
        /// The tc.
        /// </param>
        internal ConstantOnlineVarRef(object constantValue, TypeClass tc)
        {
            // A null constant still gets a non-null Expression, with "NullConstant" as its text
            // and no type.
            if (constantValue == null)
            {
                _expr = new DummyExpression(null, "NullConstant");
            }
            else
            {
                // The type comes from the type class alone, so the value must be stored in a form
                // that class describes. WriteValue in OnlineVariableWithConversion passes clReal
                // for any value.
                _expr = new DummyExpression(TypeUtilities.GetScalarTypeByTypeClass(tc), constantValue.ToString());
            }

            // Value returns this object unchanged, with no conversion to the type given above.
            _constantValue = constantValue;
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
            get { return new DateTime(); }
        }

        /// <summary>
        /// Current state of the the watched variable.
        /// </summary>
        public VarRefState State
        {
            // The state is always Undefined, and the changed event is never raised, so the
            // constant never reports a live sample.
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
            get { return _constantValue; }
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
