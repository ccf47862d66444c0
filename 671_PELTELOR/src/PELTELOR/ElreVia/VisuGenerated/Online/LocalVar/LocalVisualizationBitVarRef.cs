/*
 * Exposes one bit of a numeric local visualization variable as a separate Bool variable and keeps
 * the two in step. Initialize wraps the parent variable and creates a child Bool variable named
 * after the parent path plus the bit index. It then subscribes to Changed on both variables. When
 * the parent changes, the bit is copied into the child; when the child changes, the bit is set or
 * cleared in the parent. Both directions pass the parent value through a 32-bit int and write it
 * back in the parent's current runtime type, and each direction ends by raising this reference's
 * Changed.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Online.LocalVar
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{2219ACC5-D4BE-43C5-92CF-A41D14811A74}")]
    internal sealed class LocalVisualizationBitVarRef : PELTELOR.ElreVia.Core.Online.IOnlineVarRef, PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVarRef2, PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVarRef
    {
        private PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.LocalVisualizationVariable _localVisualizationVariable;
        
        private PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.LocalVisualizationVariable _localVisualizationVariableBit;
        
        private PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext _globalContext;

        private PELTELOR.ElreVia.Core.LanguageModel.IExpression _expr;

        /// <summary>
        /// Bit index within the parent value. It is set from the literal before Initialize runs,
        /// and stays 0 when the parameterless constructor is used.
        /// </summary>
        private long _lBit;

        public LocalVisualizationBitVarRef()
        {
        }

        public LocalVisualizationBitVarRef(PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.ILocalVisualizationVariable localVisualizationVariable, PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue litBit, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // Must come before Initialize, which uses the index for the child variable's name and
            // initial value.
            _lBit = litBit.SignedLong;
            Initialize(localVisualizationVariable, globalContext);
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression
        {
            get { return _expr; }
        }

        public System.DateTime Timestamp
        {
            get { return new System.DateTime(); }
        }

        public PELTELOR.ElreVia.Core.Online.VarRefState State
        {
            get { return PELTELOR.ElreVia.Core.Online.VarRefState.Good; }
        }

        public bool Forced
        {
            get { return false; }
        }

        public object Value
        {
            get
            {
                _localVisualizationVariable.GetValue(_globalContext);
                
				// The value returned is the child Bool variable's, not the parent's.
				return _localVisualizationVariableBit.GetValue(_globalContext);
            }
        }

        public byte[] RawValue
        {
            get { return null; }
        }

        /// <summary>
        /// Reads and writes the whole parent value, not the single bit.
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

        /// <summary>
        /// Callers see the child Bool variable, so a write through it that raises its Changed event
        /// flows back into the parent via OnBitVariableChanged.
        /// </summary>
        public PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable Variable
        {
            get { return _localVisualizationVariableBit; }
        }

        /// <summary>
        /// Requires a non-null argument of the concrete LocalVisualizationVariable class; any other
        /// implementation throws ArgumentException. The parent field is assigned before the child
        /// is built because GetBitValue reads the parent through that field.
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

            _globalContext = globalContext;

            pLocalVisualizationVariable.Changed += OnBaseVariableChanged;
            _localVisualizationVariable = pLocalVisualizationVariable;

            // For a parent path P and bit 3, the child is named "P.3" and starts as "True" or
            // "False", taken from the parent's current bit.
            _localVisualizationVariableBit = new PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.LocalVisualizationVariable(
                pLocalVisualizationVariable.InstancePath + "." + _lBit, GetBitValue().ToString(), PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Bool);

            _localVisualizationVariableBit.Changed += OnBitVariableChanged;

            // The expression is typed Bool but carries the parent's instance path, not the
            // child's.
            _expr = new PELTELOR.ElreVia.OnlineExpressionInterpreter.DummyExpression(TypeUtilities.BoolType, _localVisualizationVariable.InstancePath);
        }

        /// <summary>
        /// Unboxes the parent value by its exact runtime type and converts it to int. A null value
        /// fails at GetType, and an unlisted type throws InvalidCastException. In the default
        /// unchecked context, the wider and unsigned types keep only their low 32 bits: for
        /// example, a uint 0xFFFFFFFF becomes -1 with all bits intact. Float and double values are
        /// truncated toward zero, so 5.9 becomes 5.
        /// </summary>
        private int GetParentValueAsInt()
        {
            object oParentValue = _localVisualizationVariable.GetValue(_globalContext);

            if (oParentValue.GetType() == typeof(byte))
            {
                return (byte)oParentValue;
            }
            if (oParentValue.GetType() == typeof(sbyte))
            {
                return (sbyte)oParentValue;
            }
            if (oParentValue.GetType() == typeof(ushort))
            {
                return (ushort)oParentValue;
            }
            if (oParentValue.GetType() == typeof(short))
            {
                return (short)oParentValue;
            }
            if (oParentValue.GetType() == typeof(uint))
            {
                return (int)((uint)oParentValue);
            }
            if (oParentValue.GetType() == typeof(int))
            {
                return (int)oParentValue;
            }
            if (oParentValue.GetType() == typeof(ulong))
            {
                return (int)((ulong)oParentValue);
            }
            if (oParentValue.GetType() == typeof(long))
            {
                return (int)((long)oParentValue);
            }
            if (oParentValue.GetType() == typeof(float))
            {
                return (int)((float)oParentValue);
            }
            if (oParentValue.GetType() == typeof(double))
            {
                return (int)((double)oParentValue);
            }

            throw new System.InvalidCastException("LocalVisualizationBitVarRef.GetParentValueAsInt: Invalid object type");
        }

        /// <summary>
        /// Reads the parent again only to learn its current runtime type, then casts the int to
        /// that type so the stored value keeps its type. Narrowing keeps the low bits; for example,
        /// -1 written to a uint parent becomes 0xFFFFFFFF.
        /// </summary>
        private void WriteParentValueFromInt(int iValue)
        {
            object oParentValue = _localVisualizationVariable.GetValue(_globalContext);

            if (oParentValue.GetType() == typeof(byte))
            {
                _localVisualizationVariable.WriteValue((byte)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(sbyte))
            {
                _localVisualizationVariable.WriteValue((sbyte)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(ushort))
            {
                _localVisualizationVariable.WriteValue((ushort)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(short))
            {
                _localVisualizationVariable.WriteValue((short)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(uint))
            {
                _localVisualizationVariable.WriteValue((uint)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(int))
            {
                _localVisualizationVariable.WriteValue((int)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(ulong))
            {
                _localVisualizationVariable.WriteValue((ulong)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(long))
            {
                _localVisualizationVariable.WriteValue((long)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(float))
            {
                _localVisualizationVariable.WriteValue((float)iValue, _globalContext);
                return;
            }
            if (oParentValue.GetType() == typeof(double))
            {
                _localVisualizationVariable.WriteValue((double)iValue, _globalContext);
                return;
            }

            throw new System.InvalidCastException("LocalVisualizationBitVarRef.WriteParentValueFromInt: Invalid object type");
        }

        private bool GetBitValue()
        {
            int iValueAsInt = GetParentValueAsInt();
            // Shifts the chosen bit down to position 0 and masks it. For example, the value 10
            // (binary 1010) with bit 1 gives 5 & 1 = 1, which is true, and with bit 2 gives 2 & 1
            // = 0, which is false. C# uses only the low five bits of an int shift count, so
            // indices 0 to 31 address distinct bits.
            if((((iValueAsInt >> ((int)(_lBit))) & 1) == 1))
            {
                return true;
            }

            return false;
        }

        private void SetBitValue()
        {
            int iValueAsInt = GetParentValueAsInt();
            // The child's value is compared as text, so a boxed bool printing "True" and a string
            // "true" in any case both count as set.
            bool bResultAsBool = _localVisualizationVariableBit.GetValue(_globalContext).ToString().ToUpper().Equals("TRUE");

            int iResultToBeXORed = 1;
            iResultToBeXORed = iResultToBeXORed << ((int)_lBit);

            // Setting ORs the one-bit mask in and clearing ANDs its complement. For example,
            // parent 10 with bit 0 set gives 11, and with bit 3 cleared (mask 8) gives 2.
            if(bResultAsBool)
            {
                iValueAsInt =  iValueAsInt | iResultToBeXORed;
            }
            else
            {
                iValueAsInt = iValueAsInt & (~iResultToBeXORed);
            }

            WriteParentValueFromInt(iValueAsInt);
        }

        private void OnBaseVariableChanged(object sender, System.EventArgs e)
        {
            // The child handler is detached during the write so that a Changed raised by the child
            // does not run SetBitValue and write the parent again from inside the parent's own
            // change. The finally block reattaches the handler even if WriteValue throws.
            _localVisualizationVariableBit.Changed -= OnBitVariableChanged;
            try
            {
                _localVisualizationVariableBit.WriteValue(GetBitValue(), _globalContext);
            }
            finally
            {
                _localVisualizationVariableBit.Changed += OnBitVariableChanged;
            }
            RaiseChanged();
        }

        /// <summary>
        /// Runs when the child Bool variable changes, for example after a write through Variable.
        /// Writing the parent may in turn raise the parent's Changed, which rewrites the child
        /// while this handler is detached.
        /// </summary>
        private void OnBitVariableChanged(object sender, System.EventArgs e)
        {
            SetBitValue();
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
