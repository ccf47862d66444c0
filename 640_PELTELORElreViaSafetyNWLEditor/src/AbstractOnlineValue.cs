/*
 * Models the online values shown while monitoring a network: each value reports a number as uint?,
 * a validity, a type, a flow-control state and an optional wired-or partner. The abstract base
 * keeps these in plain fields, and each subclass overrides the ones it derives.
 * NWLVarRefOnlineValue reads a monitored variable, NWLNegatedOnlineValue inverts another value,
 * NWLConstantOnlineValue and NWLPowerRailOnlineValue are fixed, and NWLCalculatedOnlineValue
 * combines its inputs with AND or OR. Calculated values form a tree whose results are cached per
 * id in a shared OnlineValuesTable, so they stay fixed until that table is cleared.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Default implementation where every property is a plain field. Valid is false and Value is
    /// null until they are set.
    /// </summary>
    internal abstract class AbstractNWLOnlineValue : INWLOnlineValue
    {
        private INWLOnlineValue     _ovWiredOr      = null;
        private IVarRef             _varRef         = null;
        private uint?               _value          = null;
        private bool                _valid          = false;
        private NWLOnlineValueType  _type;
        private FlowControlState    _fcState;
        #region INWLOnlineValue Members

        /// <summary>
        /// Valid
        /// </summary>
        public virtual bool                     Valid                   { get { return _valid;      } set { _valid      = value; } }
        /// <summary>
        /// Type der im INWLOnlineValue gekapselten Variable
        /// </summary>
        public virtual NWLOnlineValueType       Type                    { get { return _type;       } set { _type       = value; } }
        public virtual INWLOnlineValue          WiredOr                 { get { return _ovWiredOr;  } set { _ovWiredOr  = value; } }
        /// <summary>
        /// Der aktuelle online Wert
        /// </summary>
        public virtual uint?                    Value                   { get { return _value;      } set { _value      = value; } }
        public virtual FlowControlState         FlowState               { get { return _fcState;    } set { _fcState    = value; } }
        /// <summary>
        /// Referenz auf die abstrakte Variable im NWL-Editor
        /// </summary>
        public virtual IVarRef                  VarRef                  { get { return _varRef;     } protected set { _varRef = value;   } }
        #endregion
    }

    /// <summary>
    /// Wraps a live variable reference. Value, Valid and Type are read from it on each access
    /// rather than stored.
    /// </summary>
    internal class NWLVarRefOnlineValue : AbstractNWLOnlineValue
    {
        private IOnlineVarRef       _onlineVarRef   = null;

        public NWLVarRefOnlineValue(IVarRef varRef, IOnlineVarRef onlineVarRef)
        {
            VarRef          = varRef; 
            _onlineVarRef   = onlineVarRef; 
        }

        /// <summary>
        /// Returns null unless the reference exists and its state is Valid. It also returns null
        /// when reading the value throws NoMonitoringValueException, or when the value is not one
        /// of the listed integer or Boolean types. Boolean maps to 1 or 0. Integers are cast
        /// directly to uint, so in the default unchecked context a signed -1 yields 4294967295 and
        /// an Int64 keeps only its low 32 bits.
        /// </summary>
        public override uint? Value
        {
            get
            {
                if (_onlineVarRef != null && _onlineVarRef.State == VarRefState.Valid)
                {
                    object value;
                    
                    try { value = _onlineVarRef.Value; }
                    catch(NoMonitoringValueException) { return null; }

                    if      (value is Boolean)  return (uint)((Boolean)value == true ? 1 : 0);
                    else if (value is Int32)    return (uint)((Int32)value);
                    else if (value is Int64)    return (uint)((Int64)value);
                    else if (value is Int16)    return (uint)((Int16)value);
                    else if (value is SByte)    return (uint)((SByte)value);
                    else if (value is UInt32)   return (uint)((UInt32)value);
                    else if (value is UInt16)   return (uint)((UInt16)value);
                    else if (value is Byte)     return (uint)((Byte)value);
                    else                        return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Any exception while reading the state is swallowed and reported as not valid.
        /// </summary>
        public override bool Valid
        {
            get
            {
                try     { return (_onlineVarRef != null && _onlineVarRef.State == VarRefState.Valid); }
                catch   { }         
                return false;
            }
        }

        public IOnlineVarRef OnlineVarRef
        {
            get { return _onlineVarRef; }
        }

 
        /// <summary>
        /// Maps the variable's type class to a value category: BOOL to bool, the signed integer
        /// classes to signed, and the unsigned and bit-string classes to unsigned. Anything else,
        /// or a missing reference, gives unknown. The setter ignores assignments because the type
        /// is always taken from the variable.
        /// </summary>
        public override NWLOnlineValueType Type
        {
            get
            {
                if (_onlineVarRef != null)
                {
                    TypeClass typeClass;
                    typeClass = _onlineVarRef.Expression.Type.Class;
                    switch (typeClass)
                    {
                        case TypeClass.BOOL:

                            return NWLOnlineValueType.TypeBool;
                        case TypeClass.DINT:
                        case TypeClass.LINT:
                        case TypeClass.INT:
                        case TypeClass.SINT:
                            return NWLOnlineValueType.TypeSigned;
                        case TypeClass.BYTE:
                        case TypeClass.DWORD:
                        case TypeClass.UDINT:
                        case TypeClass.UINT:
                        case TypeClass.ULINT:
                        case TypeClass.USINT:
                        case TypeClass.WORD:
                        case TypeClass.LWORD:
                            return NWLOnlineValueType.TypeUnsigned;
                        default:
                            return NWLOnlineValueType.TypeUnknown;

                    }
                }

                return NWLOnlineValueType.TypeUnknown;
            }
            set
            {
                
            }
        }
    }

    /// <summary>
    /// Boolean inversion of another online value. Its validity is taken from the wrapped value, and
    /// it never reports a wired-or partner.
    /// </summary>
    internal class NWLNegatedOnlineValue : AbstractNWLOnlineValue
    {
        INWLOnlineValue _originalValue;
        public NWLNegatedOnlineValue(INWLOnlineValue originalValue)
        {
            _originalValue  = originalValue;
        }

        public INWLOnlineValue OriginalValue
        {
            get { return _originalValue; }
        }

        public override uint? Value
        {
            // Only an exact 1 becomes 0; any other value becomes 1, so 0 gives 1 and 2 also gives
            // 1. A null value stays null.
            get { return _originalValue.Value.HasValue ? (uint?)(_originalValue.Value.Value == 1 ? 0 : 1) : null; }
        }

        public override bool Valid
        {
            get { return _originalValue.Valid; }
        }

        public override NWLOnlineValueType Type
        {
            get { return NWLOnlineValueType.TypeBool; }
        }

        public override INWLOnlineValue WiredOr
        {
            get { return null; }
        }
    }

    /// <summary>
    /// Fixed value given at construction. It always reports valid and type bool, reports the
    /// Monitored flow state unless overridden, and ignores assignments to Valid.
    /// </summary>
    internal class NWLConstantOnlineValue : AbstractNWLOnlineValue
    {
        public NWLConstantOnlineValue(uint value)
        {
            base.Value = value;
        }

        public override NWLOnlineValueType Type
        {
            get { return NWLOnlineValueType.TypeBool; }
        }

        public override INWLOnlineValue WiredOr
        {
            get { return null; }
        }

        public override bool Valid
        {
            get { return true; }
            set {  }
        }
        public override FlowControlState FlowState
        {
            get { return FlowControlState.Monitored; }
            // Assignments still go to the base field, but the getter above never reads it.
            set { base.FlowState = value; }
        }
    }

    /// <summary>
    /// A constant 1 whose flow state is always FlowReached. A calculated value whose inputs all
    /// report FlowReached also reports FlowReached.
    /// </summary>
    internal class NWLPowerRailOnlineValue : NWLConstantOnlineValue
    {
        public NWLPowerRailOnlineValue()
            : base( 1 )
        {}

        public override FlowControlState FlowState
        {
            get { return FlowControlState.FlowReached; }
            set {  }
        }
    }
    /// <summary>
    /// Combines a fixed number of input values with the operation named by stOperation, and only
    /// "AND" and "OR" are evaluated. Value, Valid and FlowState each look up lId in the shared
    /// table first and store what they compute, so repeated reads within one evaluation reuse the
    /// result. An lId of -1 is never cached because the table ignores that key.
    /// </summary>
    internal class NWLCalculatedOnlineValue : AbstractNWLOnlineValue
    {
        INWLOnlineValue[]           _valueInputs        = null;
        OnlineValuesTable           _ovTable            = null;
        long                        _lId                = -1;
        string                      _stOperation        = null;
        bool                        _bFlowControlActive = false;

        public NWLCalculatedOnlineValue(int nInputs, string stOperation, long lId, OnlineValuesTable ovTable, bool bFlowControlModeActive)
        {
            _valueInputs    = new INWLOnlineValue[nInputs];
            _stOperation    = stOperation;
            _lId            = lId;
            _ovTable        = ovTable;

            _bFlowControlActive = bFlowControlModeActive;
        }


        /// <summary>
        /// For an OR operation the partner is pushed down to every input already set, so SetInput
        /// must be called before WiredOr for an input to receive it. Other operations only store
        /// the partner.
        /// </summary>
        public override INWLOnlineValue WiredOr
        {
            get { return base.WiredOr; }
            set 
            { 
                base.WiredOr = value;

                //nur für OR Bausteine:
                if(_stOperation == "OR")
                {
                    for(int i = 0; i < _valueInputs.Length; i++)
                    {
                        if(_valueInputs[i] != null)
                            _valueInputs[i].WiredOr = value;
                    }
                }
            }
        }

        #region INWLOnlineValue Members
        /// <summary>
        /// Indices run from 0 to nInputs-1. Slots left unset stay null, which makes Value return
        /// null and Valid return false.
        /// </summary>
        public void SetInput(int i, INWLOnlineValue input)
        {
            System.Diagnostics.Debug.Assert(i < _valueInputs.Length);
            _valueInputs[i]     = input;
        }

        public INWLOnlineValue GetInput(int i)
        {
            System.Diagnostics.Debug.Assert(i < _valueInputs.Length);
            return _valueInputs[i];
        }

        /// <summary>
        /// A cached entry wins, even a cached null. Otherwise AND starts from true and OR from
        /// false, and any non-zero input counts as true. The first missing input or null input
        /// value stops the loop, caches null and returns null. Example: AND over 1 and 2 gives 1;
        /// OR over 0 and null gives null. Operations other than AND and OR return null without
        /// caching.
        /// </summary>
        public override uint? Value
        {
            get 
            {
                if (_lId != -1 && _ovTable.ValueExists(_lId) == true)
                    return _ovTable.GetValue(_lId);

                {
                    if (_stOperation == "AND")
                    {
                        bool bValue = true;
                        for (int i = 0; i < _valueInputs.Length; i++)
                        {                            
                            uint?  value = _valueInputs[i] == null ? null : _valueInputs[i].Value;
                            if (value != null)
                                bValue &= value != 0;
                            else
                            {
                                _ovTable.AddValue(_lId, null);
                                return null;
                            }
                        }
                        _ovTable.AddValue(_lId, (uint)(bValue ? 1 : 0 ));
                        return (uint)(bValue ? 1 : 0);   
                    }
                    else if (_stOperation == "OR")
                    {
                        bool bValue = false;
                        for (int i = 0; i < _valueInputs.Length; i++)
                        {
                            uint? value = _valueInputs[i] == null ? null : _valueInputs[i].Value;
                            if (value != null)
                                bValue |= value != 0;
                            else 
                            {
                                _ovTable.AddValue(_lId, null);
                                return null;
                            }
                        }
                        _ovTable.AddValue(_lId, (uint)(bValue ? 1 : 0 ));
                        return (uint)(bValue ? 1 : 0);
                    }
                       
                }
                return null;
            }
        }

        /// <summary>
        /// Operations other than AND and OR are always invalid. Otherwise the cached validity is
        /// used if present. If not, the value is valid only when every input slot is filled and
        /// reports valid, and the result is cached.
        /// </summary>
        public override bool Valid
        {
            get 
            {
                if(_stOperation != "AND" && _stOperation != "OR")
                    return false;

                if (_lId != -1 && _ovTable.ValidExists(_lId) == true)
                    return _ovTable.GetValid(_lId);

                for(int i = 0; i < _valueInputs.Length; i++)
                {
                    if (_valueInputs[i] == null || _valueInputs[i].Valid == false)
                    {
                        _ovTable.AddValid(_lId, false);
                        return false;
                    }
                }
                _ovTable.AddValid(_lId, true);
                return true;
            }
        }

        public override NWLOnlineValueType Type
        {
            get 
            {
                return NWLOnlineValueType.TypeBool;
            }
        }

        #endregion

        /// <summary>
        /// With flow control off, the state is always Monitored. Otherwise a cached state is used
        /// if present. Failing that, inputs are scanned left to right: the first one that is
        /// missing, has a null value or reports FlowNotReached gives FlowNotReached, the first
        /// Monitored gives Monitored, and FlowReached inputs are passed over. Example: FlowReached,
        /// Monitored, FlowNotReached yields Monitored because the scan stops at the second input;
        /// all FlowReached yields FlowReached.
        /// </summary>
        public override FlowControlState FlowState
        {
            get
            {
                if (_bFlowControlActive == false)
                    return FlowControlState.Monitored;

                //there is a flow state:
                if (_lId != -1 && _ovTable.FlowStateExists(_lId) == true)
                {
                    FlowControlState? state = _ovTable.GetFlowControlState(_lId);
                    if(state != null)
                        return (FlowControlState)state;
                }

                //or there will be determined a new one:
                FlowControlState newState = FlowControlState.FlowReached;

                for (int i = 0; i < _valueInputs.Length; i++)
                {
                    if (_valueInputs[i] != null && _valueInputs[i].Value != null)
                    {
                        FlowControlState inputState = _valueInputs[i].FlowState;
                        if (inputState == FlowControlState.FlowNotReached) //zwischenfazit: es wird gar nicht erst geschaut ob irgendwas monitored is
                        {
                            newState = FlowControlState.FlowNotReached;
                            break;                                          //das reicht aus!
                        }
                        else if (inputState == FlowControlState.Monitored) //der linksliegende input ist grün, der rechtsliegende kann noch FR werden
                        {
                            newState = FlowControlState.Monitored;
                            break;
                        }
                        else//it is FlowReached: dann muss es abwechselnd weitergehen
                        {
                        }
                    }
                    else
                    {
                        newState = FlowControlState.FlowNotReached;
                        break;
                    }
                }

                // FlowNotReached is never cached, so it is recomputed on every read.
                if ((_stOperation == "AND" || _stOperation == "OR") && newState != FlowControlState.FlowNotReached)
                {
                    _ovTable.AddFlowState(_lId, newState);
                }

                return newState;

            }
            set
            {
                base.FlowState = value;
            }
        }
    }
}
