/*
 * Keeps the monitored state and value of one watched expression and converts raw target bytes into
 * displayable objects and back. Raw bytes arrive through the RawValue setter and the
 * overwritten-value setters. ConvertFromRaw decodes them, either with a special string or
 * character encoder when the variable's monitoring_encoding attribute asks for one, or through the
 * language model manager using the application's byte order and any bit offset. Each change
 * reaches the live OnlineVarRef wrappers through OnStateChanged. Two weak-reference lists are the
 * shared state: every wrapper made by CreateOnlineVarRef, and the ones currently monitoring, whose
 * emptiness defines MonitoringSuspended. After Invalidate the state reads Invalidated, monitoring
 * counts as suspended, and releasing the last wrapper no longer removes the watch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Internal object for an online variable.
    /// </summary>
	internal class OnlineVariable:
        IMonitoringExpression,
        IForcedMonitoringExpression,
        IMonitoringExpression3,
        IMonitoringExpression2
	{
        /// <summary>
        /// Weak references to the wrappers that currently want values. ResumeMonitoring adds one
        /// entry per call and SuspendMonitoring removes one per call; an empty list means
        /// monitoring is suspended. Because the references are weak, a wrapper that is dropped
        /// without being released can still be collected.
        /// </summary>
        readonly LList<WeakReference> _monitoringRefs = new LList<WeakReference>(2);
        /// <summary>
        /// Weak references to every wrapper made by CreateOnlineVarRef. OnStateChanged notifies
        /// them, and when ReleaseVarRef empties this list the watch is removed from the monitoring.
        /// </summary>
        readonly LList<WeakReference> _onlineVarRefs = new LList<WeakReference>(2);

        /// <summary>
        /// Encoder picked once in the constructor, or null; when it is null, conversions in both
        /// directions go through the language model manager.
        /// </summary>
        private readonly RawEncoder _rawEncoder;

		private IVarRef _varRef;
		private VarRefState _state;
		private bool _bForced;
		
		private bool _bReached;
		private IAddressInfo _addressInfo;
        /// <summary>
        /// Holds the last received raw bytes and their decoded value; RawValueBytes and
        /// MonitoringValue read and write its two halves.
        /// </summary>
        private MonitoringValue MonValue { get; set; } = new MonitoringValue();
        private readonly Monitoring _monitoring;
        /// <summary>
        /// Set by ResetMonitoringValue. The next RawValue assignment only clears this flag and is
        /// otherwise discarded.
        /// </summary>
        private bool _bIgnoreNextValue;

        /// <summary>
        /// Decoding error from the last accepted RawValue assignment. While it is set, the state is
        /// BadState and the Value getter rethrows this exception instead of building a state
        /// message.
        /// </summary>
        private Exception _rawValueConversionException;

        /// <summary>
        /// Prepared force value as an object plus its bytes. It is created on the first write
        /// through PreparedRawValueBytes or PreparedValueObject; clearing sets its halves to null
        /// but keeps the container.
        /// </summary>
        private MonitoringValue PreparedMonitoringValue { get; set; }

        /// <summary>
        /// Container for the value reported for the cycle start. It stays null until
        /// OverwrittenRawValueAtCycleStart is first assigned, so both related getters return null
        /// before then.
        /// </summary>
        private MonitoringValue OverwrittenMonitoringValueAtCycleStart { get; set; }

        /// <summary>
        /// Container for the cycle-end value, with the same lifetime rules as the cycle-start
        /// container.
        /// </summary>
        private MonitoringValue OverwrittenMonitoringValueAtCycleEnd { get; set; }

        /// <summary>
        /// Starts in NotMonitoredYet, stamped with the current time. The encoder is chosen here, so
        /// an exception from the language model or from GetByteOrder inside CreateRawEncoder
        /// propagates out of the constructor.
        /// </summary>
        internal OnlineVariable(IVarRef varRef, Monitoring monitoring, IAddressInfo addressInfo)
        {
            _varRef = varRef;
            _monitoring = monitoring;
            _state = VarRefState.NotMonitoredYet;
            Timestamp = DateTime.Now;
            _addressInfo = addressInfo;
            _rawEncoder = CreateRawEncoder(varRef);
        }

        /// <summary>
        /// Builds an encoder only when every piece is present: the watch expression is an
        /// IExpression3, the application's compile context exists, the expression resolves to a
        /// variable in its global scope, and the expression has a type. The type's DeRefType is
        /// what RawEncoder.CreateEncoder inspects. Any missing piece yields null.
        /// </summary>
        private RawEncoder CreateRawEncoder(IVarRef varRef)
        {
            if (varRef.WatchExpression is IExpression3 watchExpression)
            {
                ICompileContext compileContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(varRef.ApplicationGuid);
                if (compileContext != null)
                {
                    IScope globalScope = compileContext.CreateGlobalIScope();
                    IVariable variable = watchExpression.GetVariable(globalScope);
                    ICompiledType type = varRef.WatchExpression.Type;
                    if (variable != null && type != null)
                    {
                        return RawEncoder.CreateEncoder(variable, type.DeRefType, globalScope, GetByteOrder());
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The flag is set before going through the State setter. With the flag set,
        /// MonitoringSuspended reports true, so the setter first writes MonitoringSuspended and
        /// then Invalidated, raising one change event. From then on the State getter answers
        /// Invalidated regardless of _state.
        /// </summary>
        internal void Invalidate()
        {
            _bInvalidated = true;
            State = VarRefState.Invalidated;
        }

		/// <summary>
		/// Returns the variable to not-monitored without touching the stored bytes. The timestamp
		/// becomes DateTime's default value (MinValue), Reached is cleared without an event of its
		/// own, and the next incoming raw value is ignored. Listeners get a single change event at
		/// the end.
		/// </summary>
		internal void ResetMonitoringValue()
		{
			_bIgnoreNextValue = true;
			Timestamp = new DateTime();
			_state = VarRefState.NotMonitoredYet;
			_bReached = false;
			OnStateChanged();
		}

		/// <summary>
		/// Invalidation overrides every state and also writes the expression text to the debug
		/// output; if the expression's ToString throws, the bare message and the exception are
		/// written instead. Ok maps to an empty string. Some messages come from the engine's
		/// resource manager by key, others directly from Strings properties. Void and any unlisted
		/// state call Debug.Fail, which acts only in debug builds, and still return a message.
		/// </summary>
		internal string GetStateMessage()
		{
            string stateMessage;
            if (_bInvalidated)
            {
                string err = Strings.ErrInvalidVarRef;
                try {
                    Debug.WriteLine( err + "\"" + _varRef.WatchExpression.ToString() + "\"" );
                }
                catch( Exception ex ) {
                    Debug.WriteLine( err );
                    Debug.WriteLine( ex );
                }
				return err;
			}
			switch( _state )
			{
				case VarRefState.BadState:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateBad");
					break;
				case VarRefState.NotMonitoredYet:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateNotMonitoredYet");
					break;
				case VarRefState.Void:
					Debug.Fail( "Void is an unitilized VarRefState");
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateVoid");
					break;
				case VarRefState.NotLoggedIn:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateNotLoggedIn");
					break;
				case VarRefState.Ok:
					stateMessage = "";
					break;
				case VarRefState.MonitoringSuspended:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateMonitoringSuspended");
					break;
				case VarRefState.NoBreakpoint:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateNoBP");
					break;
				case VarRefState.InvalidPointer:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateInvalidPointer");
					break;
				case VarRefState.TooComplex:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateTooComplex");
					break;
				case VarRefState.InvalidVarRef:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_InvalidVarRef");
					break;
                case VarRefState.ConsistencyError:
                    stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_ConsistencyError");
                    break;
				case VarRefState.BufferSizeExceeded:
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_BufferSizeExceeded");
					break;
				case VarRefState.InvalidIndex:
					stateMessage = Strings.OnlineVarRef_StateInvalidIndex;
					break;
				case VarRefState.UnsupportedOperator:
					stateMessage = Strings.OnlineVarRef_StateUnsupportedOperator;
					break;
				case VarRefState.UnsupportedType:
					stateMessage = Strings.OnlineVarRef_StateUnsupportedType;
					break;
				case VarRefState.InvalidArea:
					stateMessage = Strings.OnlineVarRef_StateInvalidArea;
					break;
				case VarRefState.OperationDenied:
					stateMessage = Strings.OnlineVarRef_StateOperationDenied;
					break;
				case VarRefState.Exception:
					stateMessage = Strings.OnlineVarRef_StateException;
					break;
				case VarRefState.StackOverflow:
					stateMessage = Strings.OnlineVarRef_StackOverflow;
					break;
				case VarRefState.StackUnderflow:
					stateMessage = Strings.OnlineVarRef_StackUnderflow;
					break;
				case VarRefState.IOParam:
					stateMessage = Strings.OnlineVarRef_IoParam;
					break;
				case VarRefState.DivisionByZero:
					stateMessage = Strings.OnlineVarRef_DivisionByZero;
					break;
				case VarRefState.InvalidBranchOffset:
					stateMessage = Strings.OnlineVarRef_InvalidBranchOffset;
					break;
				case VarRefState.NoApp:
					stateMessage = Strings.OnlineVarRef_NoApp;
					break;
				case VarRefState.WrongFunction:
					stateMessage = Strings.OnlineVarRef_WrongFunction;
					break;
				case VarRefState.ArithmeticError:
					stateMessage = Strings.OnlineVarRef_StateArithmeticError;
					break;
				default:
					Debug.Fail( "Unhandled VarRefState" );
					stateMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OnlineVarRef_StateUnknown");
					break;
			}
            return stateMessage;
		}

		/// <summary>
		/// Set from the constructor and replaced whenever VarRef is assigned; HandleBitOffset reads
		/// it to find a bit offset.
		/// </summary>
		internal IAddressInfo AddressInfo
		{
			get	{
				return _addressInfo;
			}
		}

        /// <summary>
        /// Encodes a value for writing to the target. A chosen encoder wins; otherwise the language
        /// model manager encodes for the watch expression's type in the application's byte order.
        /// Nothing is caught here, unlike in ConvertFromRaw, so an unknown byte order or an
        /// encoding failure reaches the caller, such as the PreparedValue setter.
        /// </summary>
        protected virtual byte[] ConvertToRaw(object value)
        {
            if (_rawEncoder != null)
            {
                return _rawEncoder.ConvertToRaw(value);
            }

            IType type = _varRef.WatchExpression.Type;
            ByteOrder byteOrder = GetByteOrder();
            return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertToRaw(value, type, _varRef.ApplicationGuid, byteOrder);
        }

        /// <summary>
        /// Reports every failure through ex as a NoMonitoringValueException and returns null. Null
        /// or empty input fails at once. The encoder path returns its result directly, so it skips
        /// the function-result type and the bit-offset handling below.
        /// </summary>
        internal virtual object ConvertFromRaw(byte[] raw, out Exception ex)
        {
            ex = null;
            try
            {
                if (raw == null || raw.Length == 0)
                {
                    ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
                    return null;
                }

                if (_rawEncoder != null)
                {
                    return _rawEncoder.ConvertFromRaw(raw);
                }

                IType type = _varRef.WatchExpression.Type;

                // When the address info is an IFunctionAddressInfo, its ResultCompiledType
                // replaces the expression type for decoding.
                if (_varRef.AddressInfo is IFunctionAddressInfo functionAddressInfo)
                {
                    type = functionAddressInfo.ResultCompiledType;
                }

                ByteOrder byteOrder = GetByteOrder();

                // Checking first lets an unconvertible buffer end in the usual conversion-failure
                // exception without depending on ConvertRaw throwing.
                if (!((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CanConvertRaw(raw, type, _varRef.ApplicationGuid, byteOrder))
                {
                    ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
                    return null;
                }

                object value = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertRaw(raw, type, _varRef.ApplicationGuid, byteOrder);
                // HandleBitOffset may replace the value with null and set ex; its ex replaces the
                // null assigned at the top.
                value = HandleBitOffset(value, out ex);

                return value;
            }
            catch (NoMonitoringValueException noMonitoringValueEx)
            {
                // This also catches the exception GetByteOrder throws for an unknown byte order,
                // so the caller sees that specific message.
                ex = noMonitoringValueEx;
                return null;
            }
            catch
            {
                // Any other exception, including cast errors from an encoder, is replaced by the
                // generic conversion message.
                ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
                return null;
            }
        }

        /// <summary>
        /// Reads the byte order from the code generator of the application's reference context:
        /// PritatroByteOrder when its flag is set, otherwise IntelByteOrder.
        /// </summary>
        private ByteOrder GetByteOrder()
        {
            ICompileContext context = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(_varRef.ApplicationGuid);
            if (context != null && context.Codegenerator != null)
            {
                return context.Codegenerator.PritatroByteOrder ? ByteOrder.PritatroByteOrder : ByteOrder.IntelByteOrder;
            }

            // Can happen if watch window or a watch list refers to an app by guid which is not compiled or loaded in the project 
            throw new NoMonitoringValueException(Strings.UnknownByteOrder);
        }

        /// <summary>
        /// For an absolute address with a bit offset other than 255, the result is one bit of the
        /// decoded byte. Example: a decoded byte 0x2C (binary 00101100) with offset 3 gives 0x2C
        /// &gt;&gt; 3 = 5, then 5 &amp; 1 = 1, so the result is true. A value already decoded as
        /// bool passes through unchanged. Any other non-byte value fails the unboxing cast and
        /// becomes null with a conversion exception.
        /// </summary>
        private object HandleBitOffset(object objvalue, out Exception ex)
        {
            ex = null;
            if (AddressInfo is IAbsoluteAddressInfo)
            {
                byte bitOffset = ((IAbsoluteAddressInfo)AddressInfo).BitOffset;
                if (bitOffset != 255)
                {
                    try
                    {
                        if (objvalue is bool)
                        {
                            bool bValue = (bool)objvalue;
                            return bValue;
                        }
                        return ((((byte)objvalue) >> bitOffset) & 1) != 0;
                    }
                    catch
                    {
						ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
                        return null;
                    }
                }
            }
            return objvalue;
        }

		/// <summary>
		/// Walks backwards so that RemoveAt does not shift entries not yet visited. Every entry
		/// must be a WeakReference, or the cast throws.
		/// </summary>
		protected void CleanWeakReferenceList(IList list)
		{
			for(int i=list.Count-1; i>=0; --i)
			{
				if(((WeakReference)list[ i ]).Target == null)
				{
					list.RemoveAt( i );
				}
			}
		}

		/// <summary>
		/// Prunes dead wrappers while notifying every live one through RaiseChanged; the backward
		/// loop keeps indices valid across removals. The setters in this class report their changes
		/// through here.
		/// </summary>
		protected void OnStateChanged()
		{
			for( int i = _onlineVarRefs.Count - 1; i >= 0; --i )
			{
				OnlineVarRef varRef = (OnlineVarRef)_onlineVarRefs[ i ].Target;
				if( varRef == null ) {
					_onlineVarRefs.RemoveAt( i );
				}
				else {
					varRef.RaiseChanged();
				}
			}
		}

		/// <summary>
		/// Raises NoMoreOnlineVarRefs with empty arguments, only when it has subscribers.
		/// </summary>
		protected void RaiseNoMoreOnlineVarRefs()
		{
			if( NoMoreOnlineVarRefs != null ) {
				NoMoreOnlineVarRefs( this, new EventArgs() );
			}
		}

		internal event EventHandler NoMoreOnlineVarRefs;

		// The time of the last event of this variable.
		public DateTime Timestamp { get; private set; }

		// The current monitoring state.
		public VarRefState State
		{
			// Invalidation beats everything. A reference with a constant value always reports Ok,
			// matching Value, which returns that constant directly.
			get {
				if( _bInvalidated ) { 
					return VarRefState.Invalidated;
				}

				if( _varRef.ConstantValue != null ) {
					return VarRefState.Ok;
				}

				return _state;
			}
			// Every assignment refreshes the timestamp, even when the state stays the same.
			set {
				Timestamp = DateTime.Now;

				// While suspended, _state is first forced to MonitoringSuspended. Assigning
				// MonitoringSuspended then raises no event, while any other value is stored and
				// raises one.
				if( MonitoringSuspended ) {
					_state = VarRefState.MonitoringSuspended;
				}

				if( _state != value ) {
					_state = value;
					OnStateChanged();
				}
			}
		}


		// If this is true the value is forced, i.e. it's fixed and the OnlineApplication will not overwrite it.
		public bool Forced {
			get {
				return _bForced;
			}
			// Only an actual change raises the event, and the timestamp is left alone.
			set {
				if( _bForced != value ) {
					_bForced = value;
					OnStateChanged();
				}
			}
		}

		// Prepared Forcevalue. Set it to Unforce to unforce the variable. Set it to UnforceAndRestore, to unforce
		// the variable and restore it to the value before forcing it. Set it to null to clear the prepared value.
        public object PreparedValue
        {
            get {
                return PreparedValueObject;
            }
            // The two unforce markers are compared by reference and stored as the object with no
            // bytes. Any other value is encoded first, so if ConvertToRaw throws, neither half
            // changes and no event is raised.
            set
            {
                if (value == null)
                {
                    PreparedValueObject = null;
                    PreparedRawValueBytes = null;
                }
                else if (value == PreparedValues.Unforce || value == PreparedValues.UnforceAndRestore)
                {
                    PreparedValueObject = value;
                    PreparedRawValueBytes = null;
                }
                else
                {
                    PreparedRawValueBytes = ConvertToRaw(value);
                    // For a string entered for an integer variable, the object is decoded back
                    // from the bytes so that it matches what will be written. The decode error is
                    // discarded, so a failed decode leaves the object null while the bytes remain
                    // set.
                    if (value is string && _varRef != null && _varRef.WatchExpression != null && _varRef.WatchExpression.Type != null && _varRef.WatchExpression.Type.IsInteger)
                    {
                        // #24291 by having the prepared value set from the converted raw value, we can round numbers like 3.5 to 4, because integer types can only be assigned checked integers. Now if 3.5 is set and approved for watched expr. the value becomes 4, see dialog watchListeEmbedded.
                        // Special case: Only create the prepared value from the raw value if
                        // (a) value is a string (in that case the value is from a text editor where the user may use all numbers, ok, not good naming.
                        // (b) the variable has an integer type
                        // Other reasons for creation failure are that the value is out of bounds for instance
                        PreparedValueObject = ConvertFromRaw(PreparedRawValueBytes, out _);
                    }
                    else
                    {
                        // For non-string input, or for non-integer types, the caller's object is
                        // kept as given alongside its encoding.
                        PreparedValueObject = value;
                    }
                }

                // Raised in all three branches, including clearing.
                OnStateChanged();
            }
        }

		// The current monitoring value.
		public Object Value
		{
			// Order matters here. A constant value and the DebugConditionalReset flag both answer
			// without looking at the state; the flag answers with a boxed int 0 whatever the
			// variable's type.
			get {
				if (_varRef.ConstantValue != null)
				{
					return _varRef.ConstantValue;
				}
				if (_varRef.GetFlag(VarRefFlag.DebugConditionalReset))
				{
					return 0;
				}
				// Any state other than the enum's zero value throws. A stored decoding error is
				// rethrown as is; otherwise the state message becomes a
				// NoMonitoringValueException.
				if (_state != 0)
				{
					if (_rawValueConversionException != null) {
						throw _rawValueConversionException;
                    }

					throw new NoMonitoringValueException(GetStateMessage());
				}
                
                // A null cached value is decoded on demand from the stored bytes, and the decode's
                // exception is thrown, so null or empty bytes end in the conversion exception.
                if( MonitoringValue == null )
                {
                    MonitoringValue = ConvertFromRaw( RawValueBytes, out Exception ex );
                    if( ex != null )
                    {
                        throw ex;
                    }
                }
				return MonitoringValue;
			}
		}
       
		// This registers an OnlineVarRef for events from this OnlineVariable object.
		public void ResumeMonitoring(OnlineVarRef varRef)
		{
			// Registration is ignored after invalidation. Each call adds another entry, even for a
			// wrapper that is already registered, while SuspendMonitoring removes only one, so
			// calls must be paired.
			if( !_bInvalidated )
            {
				_monitoringRefs.Add( new WeakReference( varRef ) );

                // reset the VarRefState appropriately
                if( State == VarRefState.MonitoringSuspended )
                {
    				// Only the suspended state is reset here; any other state, such as an error,
    				// stays until new data arrives.
    				State = VarRefState.NotMonitoredYet;
				}

                if (varRef.Variable != null)
                {
                    // For a flow reference the online application is also told to resume this
                    // expression. The application is looked up by the wrapper's own reference guid
                    // and is skipped when it is not an IOnlineApplication13.
                    var flowVarRef = varRef.Variable.VarRef as IFlowVarRef;
                    if (flowVarRef != null)
                    { 
                        IOnlineApplication13 onlineApp = APEnvironment.OnlineMgr.GetApplication(varRef.Variable.VarRef.ApplicationGuid) as IOnlineApplication13;

                        if (onlineApp != null)
                        {
                            onlineApp.ResumeFlowExpression(this);
                        }
                    }
                }
			}
		}

		// This deregisters an OnlineVarRef for events from this OnlineVariable object.
		public void SuspendMonitoring(OnlineVarRef varRef)
        {
			// Removes only the first entry whose target is this wrapper; dead entries are left for
			// MonitoringSuspended to prune.
			for( int i = 0; i < _monitoringRefs.Count; ++i )
            {
				if( _monitoringRefs[ i ].Target == varRef )
                {
					_monitoringRefs.RemoveAt( i );
					break;
				}
			}
			// The state changes only when no monitoring wrapper is left, so other wrappers keep
			// the variable live. For a flow reference the application is then asked to suspend the
			// expression.
			if( MonitoringSuspended )
            {
				State = VarRefState.MonitoringSuspended;

                if (varRef.Variable != null)
                {
                    var flowVarRef = varRef.Variable.VarRef as IFlowVarRef;
                    if (flowVarRef != null)
                    { 
                        IOnlineApplication13 onlineApp = APEnvironment.OnlineMgr.GetApplication(varRef.Variable.VarRef.ApplicationGuid) as IOnlineApplication13;

                        if (onlineApp != null)
                        {
                            onlineApp.SuspendFlowExpression(this);
                        }
                    }
                }
            }
		}

		public bool MonitoringSuspended
		{
			// Invalidation always counts as suspended.
			get {
                if (_bInvalidated)
				{
					return true;
				}
			    // Dead entries are pruned only from the front of the list, and then the remaining
			    // count decides.
			    while (_monitoringRefs.Count > 0 && _monitoringRefs[0].Target == null)
                { 
				    _monitoringRefs.RemoveAt( 0 );
                }
				return _monitoringRefs.Count == 0;
			}
		}

		/// <summary>
		/// Each call makes a new wrapper but keeps only a weak reference to it, so the caller must
		/// hold the wrapper for it to keep receiving events.
		/// </summary>
		public OnlineVarRef CreateOnlineVarRef()
		{
			OnlineVarRef onlineVarRef = new OnlineVarRef( this );
			_onlineVarRefs.Add( new WeakReference( onlineVarRef ) );
			return onlineVarRef;
		}

        /// <summary>
        /// Suspends the wrapper first, then removes it and every dead entry from the wrapper list;
        /// a Target read that throws InvalidOperationException counts as dead. When the list ends
        /// empty and the variable is not invalidated, the watch is removed from the monitoring.
        /// </summary>
        public void ReleaseVarRef( OnlineVarRef onlineVarRef )
		{
            SuspendMonitoring( onlineVarRef );
			
			for( int i = _onlineVarRefs.Count - 1; i >= 0; --i )
			{
				WeakReference reference = _onlineVarRefs[ i ];
				object target;
				try {
					target = reference.Target;
				}
				catch( InvalidOperationException ) {
					target = null;
				}
				if( target == null ) {
					_onlineVarRefs.RemoveAt( i );
				}
				else if( target == onlineVarRef ) {
					_onlineVarRefs.RemoveAt( i );
				}
			}

			if( ( _onlineVarRefs.Count == 0 ) 
                && ( _monitoring != null ) 
                && ( _varRef != null )
                && !_bInvalidated
            )
            {
				_monitoring.RemoveWatch( _varRef );
            }
		}

		/// <summary>
		/// Prunes dead references first, then copies the targets into a new array in list order.
		/// </summary>
		public OnlineVarRef[] GetOnlineVarRefs()
		{
			CleanWeakReferenceList( _onlineVarRefs );

			OnlineVarRef[] mes = new OnlineVarRef[_onlineVarRefs.Count];
			for( int i=0; i<_onlineVarRefs.Count; ++i ) {
				mes[i] = (OnlineVarRef)_onlineVarRefs[i].Target;
			}
			return mes;
		}

		// This is true if a break has been reached in an application (or, more general, if the monitoring has happened right now).
		public bool Reached {
			get {
				return _bReached;
			}
			// Ignored entirely while suspended, including the timestamp. Otherwise the timestamp
			// is refreshed on every call and the event fires only on a change.
			set {
				if( !MonitoringSuspended ) {
					Timestamp = DateTime.Now;

					if( _bReached != value ) {
						_bReached = value;
						OnStateChanged();
					}
				}
			}
		}

		// The current raw monitoring value.
        public byte[] RawValue
        {
            // Unlike Value, this compares _state with Ok directly and ignores constant values and
            // the reset flag. A constant reference can therefore report Ok through State yet throw
            // here.
            get
            {
                if (_state != VarRefState.Ok)
                {
                    throw new NoMonitoringValueException(GetStateMessage());
                }

                return RawValueBytes;
            }
            // One incoming value is swallowed after ResetMonitoringValue. Values arriving while
            // suspended are dropped without a timestamp change.
            set {
				if(_bIgnoreNextValue) {
					_bIgnoreNextValue = false;
					return;
				}
				if( !MonitoringSuspended ) {
					Timestamp = DateTime.Now;

					// Decoding happens only when the bytes differ or the state is not yet Ok, so a
					// repeated identical sample costs one comparison. Decoding sets the state to
					// Ok or BadState, replacing any earlier error state. Example: {1,0} followed
					// by {1,0} in state Ok only updates the timestamp; a later {2,0} is decoded,
					// and if that fails the state becomes BadState and the event fires.
					bool bValueChanged = !ArraysEqual(value, RawValueBytes);
                    if( _state != VarRefState.Ok || bValueChanged )
                    {
                        RawValueBytes = value;
                        MonitoringValue = ConvertFromRaw(RawValueBytes, out _rawValueConversionException);
                        VarRefState oldState = _state;
						_state = _rawValueConversionException == null ? VarRefState.Ok : VarRefState.BadState;
						if( oldState != _state || bValueChanged ) {
							OnStateChanged();
						}
					}
				}
			}
		}

        /// <summary>
        /// The same instance, or both null, counts as equal; one null, a different length or any
        /// differing byte does not. {1,2} against {1,3} returns false at index 1.
        /// </summary>
        public bool ArraysEqual(byte[] a, byte[] b)
        {
            if (a == b)
            {
                return true;
            }

            if (a == null || b == null)
            {
                return false;
            }

            if (a.Length != b.Length)
            {
                return false;
            }

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }

            return true;
        }

        // Prepared raw force value. Set it to null to clear the prepared value.
		public byte[] PreparedRawValue
        {
            get
            {
                return PreparedRawValueBytes;
            }
			// Takes the bytes as given, with no length or type check, and decodes them for the
			// object while discarding the decode error. A failed decode leaves a null object next
			// to the bytes.
			set {
                if (value == null)
                {
                    PreparedValueObject = null;
                    PreparedRawValueBytes = null;
                }
                else
                {
                    PreparedRawValueBytes = value;
                    PreparedValueObject = ConvertFromRaw(value, out _);
                }

				OnStateChanged();
			}
		}

        //Overwritten value at cycle start
        public object OverwrittenValueAtCycleStart => OverwrittenValueObjectAtCycleStart;

        //Overwritten value at cycle end
        public object OverwrittenValueAtCycleEnd => OverwrittenValueObjectAtCycleEnd;

        //Overwritten raw value at cycle start
        [SuppressMessage("Major Code Smell", "S1168:Empty arrays and collections should be returned instead of null", Justification = "this is the way the caller expects it similar to value")]
        public byte[] OverwrittenRawValueAtCycleStart
		{
            // Null until the first assignment.
            get
			{
				if (OverwrittenMonitoringValueAtCycleStart == null)
				{
					return null;
				}
				return OverwrittenMonitoringValueAtCycleStart.Raw;
			}
			// The container is created before the suspension check, so even an ignored assignment
			// makes it non-null.
			set
			{
				if (OverwrittenMonitoringValueAtCycleStart == null)
				{
					OverwrittenMonitoringValueAtCycleStart = new MonitoringValue();
				}
                if (!MonitoringSuspended)
				{
					Timestamp = DateTime.Now;

					// Only the changed flag decides whether the event fires; the exception output
					// is not kept, whereas RawValue records its error.
					OverwrittenMonitoringValueAtCycleStart.SetRawValueAndUpdateValue(value, this, out bool bValueChanged, out Exception ex);
                    if (bValueChanged)
                    {
						OnStateChanged();
					}
				}
			}
		}

        // Overwritten raw value at cycle end
        [SuppressMessage("Major Code Smell", "S1168:Empty arrays and collections should be returned instead of null", Justification = "this is the way the caller expects it similar to value")]
        public byte[] OverwrittenRawValueAtCycleEnd
        {
            // Same rules as the cycle-start value, applied to the cycle-end container.
            get
            {
                if (OverwrittenMonitoringValueAtCycleEnd == null)
                {
                    return null;
                }
                return OverwrittenMonitoringValueAtCycleEnd.Raw;
            }
            set
            {
                if (OverwrittenMonitoringValueAtCycleEnd == null)
                {
                    OverwrittenMonitoringValueAtCycleEnd = new MonitoringValue();
                }
                if (!MonitoringSuspended)
                {
                    Timestamp = DateTime.Now;

                    OverwrittenMonitoringValueAtCycleEnd.SetRawValueAndUpdateValue(value, this, out bool bValueChanged, out Exception ex);
                    if (bValueChanged)
                    {
                        OnStateChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Decodes lazily: when bytes exist but no object is cached, they are decoded and cached. A
        /// failed decode caches null, so decoding is retried on the next read.
        /// </summary>
        private object OverwrittenValueObjectAtCycleStart
        {
            get
            {
                if (OverwrittenMonitoringValueAtCycleStart == null)
                {
                    return null;
                }
                if (OverwrittenMonitoringValueAtCycleStart.Value == null && OverwrittenMonitoringValueAtCycleStart.Raw != null)
                {
                    OverwrittenMonitoringValueAtCycleStart.Value = ConvertFromRaw(OverwrittenMonitoringValueAtCycleStart.Raw, out _);
                }
                return OverwrittenMonitoringValueAtCycleStart.Value;
            }
        }

        /// <summary>
        /// Same lazy decoding as the cycle-start object, applied to the cycle-end container.
        /// </summary>
        private object OverwrittenValueObjectAtCycleEnd
        {
            get
            {
                if (OverwrittenMonitoringValueAtCycleEnd == null)
                {
                    return null;
                }
                if (OverwrittenMonitoringValueAtCycleEnd.Value == null && OverwrittenMonitoringValueAtCycleEnd.Raw != null)
                {
                    OverwrittenMonitoringValueAtCycleEnd.Value = ConvertFromRaw(OverwrittenMonitoringValueAtCycleEnd.Raw, out _);
                }
                return OverwrittenMonitoringValueAtCycleEnd.Value;
            }
        }

        // The variable reference
		public IExpression Expression 
		{
			// Read from the current reference, so it follows any VarRef replacement.
			get {
				return _varRef.WatchExpression;
			}
		}

		public IVarRef VarRef
		{
			get	{
				return _varRef;
			}
			// Replacing the reference re-reads the address info from it and resets the state
			// through the State setter, which stamps the time and notifies the wrappers. The
			// stored bytes and the encoder chosen in the constructor stay as they are.
			set {
				_varRef = value;
				_addressInfo = _varRef.AddressInfo;
				State = VarRefState.NotMonitoredYet;
			}
		}

		/// <summary>
		/// Set only by Invalidate and never cleared in this class.
		/// </summary>
		private bool _bInvalidated;

        /// <summary>
        /// Tag storage for the monitoring-expression tag methods, created on the first
        /// SetMonitoringExpressionTag call.
        /// </summary>
        private LDictionary<object, object> _dicSomething;

        /// <summary>
        /// Reads and writes the Raw half of MonValue.
        /// </summary>
        private byte[] RawValueBytes
        {
            get
            {
                return MonValue.Raw;
            }

            set
            {
                MonValue.Raw = value;
            }
        }

        private object MonitoringValue
        {
            get
            {
                return MonValue.Value;
            }

            set
            {
                MonValue.Value = value;
            }
        }

        [SuppressMessage("Major Code Smell", "S1168:Empty arrays and collections should be returned instead of null", Justification = "Property replaces a member and should behave in the same way")]
        private byte[] PreparedRawValueBytes
        {
            // Reading a prepared value that was never set gives null without creating the
            // container.
            get
            {
                if (PreparedMonitoringValue == null)
                {
                    return null;
                }

                return PreparedMonitoringValue.Raw;
            }
            // The first write to either half creates the container, which is kept afterwards even
            // when both halves are cleared.
            set
            {
                if (PreparedMonitoringValue == null)
                {
                    PreparedMonitoringValue = new MonitoringValue();
                }

                PreparedMonitoringValue.Raw = value;
            }
        }

        private object PreparedValueObject
        {
            get
            {
                if (PreparedMonitoringValue == null)
                {
                    return null;
                }

                return PreparedMonitoringValue.Value;
            }
            set
            {
                if (PreparedMonitoringValue == null)
                {
                    PreparedMonitoringValue = new MonitoringValue();
                }

                PreparedMonitoringValue.Value = value;
            }
        }

        /// <summary>
        /// Creates the dictionary on first use so that variables without tags carry none.
        /// </summary>
        private void TestCreateDictionary()
		{
			if( _dicSomething == null ) {
				_dicSomething = new LDictionary<object,object>();
			}
		}

		public bool HasMonitoringExpressionTag( object key )
		{
			if( _dicSomething == null ) {
				return false;
			}
			return _dicSomething.ContainsKey( key );
		}

		/// <summary>
		/// A key stored with null returns null just like a missing key; HasMonitoringExpressionTag
		/// tells the two apart.
		/// </summary>
		public object GetMonitoringExpressionTag( object key )
		{
			if( _dicSomething == null || !_dicSomething.ContainsKey( key ) ) {
				return null;
			}
			return _dicSomething[ key ];
		}

		public void SetMonitoringExpressionTag( object key, object value )
		{
			TestCreateDictionary();
			_dicSomething[ key ] = value;
		}

        /// <summary>
        /// Base for the per-variable encoders. CreateEncoder returns one only for STRING and UDINT
        /// types, and its helper methods return one only for variables marked by a
        /// monitoring_encoding attribute.
        /// </summary>
        private abstract class RawEncoder
        {
            public abstract byte[] ConvertToRaw(object value);
            public abstract object ConvertFromRaw(byte[] raw);

            public static RawEncoder CreateEncoder(IVariable variable, ICompiledType type, IScope scope, ByteOrder byteOrder)
            {
                if (variable == null || type == null || scope == null)
                {
                    return null;
                }

                if (type.Class == TypeClass.T_STRING)
                {
                    return CreateStringEncoder(variable, type, scope);
                }

                if (type.Class == TypeClass.T_UDINT)
                {
                    return CreateUnicodeCharacterEncoder(variable, type, scope, byteOrder);
                }

                return null;
            }
        }

        /// <summary>
        /// Shows a UDINT as a one-character string holding its Unicode code point.
        /// </summary>
        private class UnicodeCharacterEncoder : RawEncoder
        {
            private IType Type { get; set; }
            private ByteOrder ByteOrder { get; set; }

            public UnicodeCharacterEncoder(ICompiledType type, ByteOrder byteOrder)
            {
                Type = type;
                ByteOrder = byteOrder;
            }

            /// <summary>
            /// Encodes only the first code point of the string, and a surrogate pair at the start
            /// is combined: "A" gives 65, and a pair for U+1F600 gives 0x1F600. Non-string input
            /// fails the cast.
            /// </summary>
            public override byte[] ConvertToRaw(object value)
            {
                // precondition: value is a character
                // difference .Net: Allow only 0x0000 - 0xD7FF and 0xE000 - 0xFFFF in character literals, filter out Leading Surrogates and Trailing Surrogates
                uint character = (uint)char.ConvertToUtf32((string)value, 0);

                ILanguageModelManager21 languageModelManager = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
                return languageModelManager.ConvertToRaw(character, Type, Guid.Empty, ByteOrder);
            }

            /// <summary>
            /// ConvertFromUtf32 throws for values above 0x10FFFF and for surrogate values;
            /// OnlineVariable.ConvertFromRaw turns that into the generic conversion failure.
            /// </summary>
            public override object ConvertFromRaw(byte[] raw)
            {
                ILanguageModelManager21 languageModelManager = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
                uint character = (uint)languageModelManager.ConvertRaw(raw, Type, Guid.Empty, ByteOrder);
                return char.ConvertFromUtf32((int)character);
            }
        }

        /// <summary>
        /// Encodes STRING variables as UTF-8 bytes, limited to the type's size in bytes.
        /// </summary>
        private class SingleByteStringUtf8Encoder : RawEncoder
        {
            private int TypeSize { get; set; }

            public SingleByteStringUtf8Encoder(int nTypeSize)
            {
                TypeSize = nTypeSize;
            }

            /// <summary>
            /// The limit counts bytes, so a multi-byte character uses more than one unit. With
            /// TypeSize 81, an encoding of 82 bytes is rejected and the message names 80
            /// characters. Non-string input fails the cast.
            /// </summary>
            public override byte[] ConvertToRaw(object value)
            {
                StringEncoding encoding = StringEncoding.Utf8;
                byte[] bytes = APEnvironment.LMServiceProvider.SingleByteStringEncodingService.GetSingleByteStringBytes((string)value, encoding);
                if (bytes.Length > TypeSize)
                {
                    throw new InvalidCastException(string.Format("String to long (max. {0} characters)", TypeSize - 1));
                }

                return bytes;
            }

            /// <summary>
            /// Longer raw input is rejected; shorter input goes to the encoding service as is.
            /// </summary>
            public override object ConvertFromRaw(byte[] raw)
            {
                if (raw.Length > TypeSize)
                {
                    throw new InvalidCastException("Invalid length of the STRING value");
                }

                StringEncoding encoding = StringEncoding.Utf8;
                return APEnvironment.LMServiceProvider.SingleByteStringEncodingService.ConvertBytesToSingleByteString(raw, encoding);
            }
        }

        /// <summary>
        /// Checks the attribute on the variable first. If that attribute is absent or different and
        /// the declared type is a type reference, the attribute on the referenced typedef's
        /// signature is checked, but only when that typedef is compiled. The value comparison
        /// ignores case.
        /// </summary>
        private static RawEncoder CreateUnicodeCharacterEncoder(IVariable variable, ICompiledType type, IScope scope, ByteOrder byteOrder)
        {
            if (type.Class == TypeClass.T_UDINT)
            {
                string encoding = variable.GetAttributeValue("monitoring_encoding");
                if (encoding != null && encoding.Equals("UnicodeCharacter", StringComparison.InvariantCultureIgnoreCase))
                {
                    return new UnicodeCharacterEncoder(type, byteOrder);
                }

                if (variable.OriginalType.Class == TypeClass.T_TYPEREF)
                {
                    // "unwrap" the referenced type and try to get the encoding
                    IUserdefType userdefType = variable.OriginalType as IUserdefType;
                    ISignature signature = scope[userdefType.SignatureId];
                    if (signature != null && signature.GetFlag(SignatureFlag.TypedefCompiled))
                    {
                        encoding = signature.GetAttributeValue("monitoring_encoding");
                        if (encoding != null && encoding.Equals("UnicodeCharacter", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return new UnicodeCharacterEncoder(type, byteOrder);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as for characters, with UTF-8 as the marker value; the encoder's limit is
        /// the compiled type's size in the given scope.
        /// </summary>
        private static RawEncoder CreateStringEncoder(IVariable variable, ICompiledType type, IScope scope)
        {
            if (type.Class == TypeClass.T_STRING)
            {
                string encoding = variable.GetAttributeValue("monitoring_encoding");
                if (encoding != null && encoding.Equals("UTF-8", StringComparison.InvariantCultureIgnoreCase))
                {
                    int nTypeSize = type.Size(scope);
                    return new SingleByteStringUtf8Encoder(nTypeSize);
                }

                if (variable.OriginalType.Class == TypeClass.T_TYPEREF)
                {
                    // "unwrap" the referenced type and try to get the encoding
                    IUserdefType userdefType = variable.OriginalType as IUserdefType;
                    ISignature signature = scope[userdefType.SignatureId];
                    if (signature != null && signature.GetFlag(SignatureFlag.TypedefCompiled))
                    {
                        encoding = signature.GetAttributeValue("monitoring_encoding");
                        if (encoding != null && encoding.Equals("UTF-8", StringComparison.InvariantCultureIgnoreCase))
                        {
                            int nTypeSize = type.Size(scope);
                            return new SingleByteStringUtf8Encoder(nTypeSize);
                        }
                    }
                }
            }

            return null;
        }
    }
}
