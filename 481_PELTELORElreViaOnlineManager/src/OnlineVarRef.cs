/*
 * Gives each client its own handle onto a shared OnlineVariable. Values, state, forcing and raw
 * data pass straight through to the variable. The handle adds its own suspension flag, tag,
 * watch-list expression and display expression. Prepared string values are translated between IEC
 * escape sequences and real control characters, and a change notifies OnChangingPreparedValues
 * unless the application or one of its parents is hidden. Release sets the variable to null. After
 * that, only PreparedValue, Reached, FlowControl and Writeable check for null.
 */
using System;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Online reference to a monitored variable. All state and values are
	/// taken from the underlying OnlineVariable.
	/// </summary>
	internal class OnlineVarRef : IForcedOnlineVarRef, IOnlineVarRef8
	{
		private string _stDisplayExpression;
		private bool   _bSuspended;

		private OnlineVariable _var;

		public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;

		public DateTime Timestamp
		{
			get { return _var.Timestamp; }
		}

		public VarRefState State
		{
			get
			{
				// This handle's own suspension flag takes priority over whatever state the shared
				// variable reports.
				if (_bSuspended)
					return VarRefState.Suspended;
				else
					return _var.State;
			}
			set { _var.State = value; }
		}

		public bool Forced
		{
			get { return _var.Forced; }
			set { _var.Forced = value; }
		}

        /// <summary>
        /// Control characters become IEC escapes, so "\0" gives "$00", tab gives "$T", form feed
        /// gives "$P", line feed gives "$N" and carriage return gives "$R". All other characters
        /// are copied unchanged. For example, "a\tb" becomes "a$Tb".
        /// </summary>
        private string ConvertEscapeSequenceToIecString(string stRealWorldString, bool bIsWString)
        {
            if (stRealWorldString == null)
                return null;

            LStringBuilder stb = new LStringBuilder();
            foreach (char ch in stRealWorldString)
            {
                switch (ch)
                {
                    case '\0':
                        stb.Append("$00");
                        break;
                    case '\t':
                        stb.Append("$T");
                        break;
                    case '\f':
                        stb.Append("$P");
                        break;
                    case '\n':
                        stb.Append("$N");
                        break;
                    case '\r':
                        stb.Append("$R");
                        break;
                    default:
                        stb.Append(ch);
                        break;
                }
            }
            return stb.ToString();
        }

        /// <summary>
        /// Each escape is replaced across the whole string in both upper and lower case, for
        /// example "a$tb" becomes "a\tb". "$00" is not among the replacements and stays as it is.
        /// </summary>
        private string ConvertEscapeSequenceFromIecString(string stIecString, bool bIsWString)
        {
            if (stIecString == null)
                return null;

            // replace all occurances of $ followed by any char.
            LStringBuilder stb = new LStringBuilder(stIecString);

            stb.Replace("$R", "\r"); // return
            stb.Replace("$r", "\r"); // return
            stb.Replace("$N", "\n"); // newline (lf)
            stb.Replace("$n", "\n"); // newline (lf)
            stb.Replace("$P", "\f"); // form feed (page)
            stb.Replace("$p", "\f"); // form feed (page)
            stb.Replace("$T", "\t"); // tab
            stb.Replace("$t", "\t"); // tab

            return stb.ToString();
        }

		/// <summary>
		/// The getter presents the stored value in escaped IEC form. The setter converts back, so
		/// the variable holds real control characters, and then notifies listeners.
		/// </summary>
		public object PreparedValue
		{
           
			get
			{
				if(_var==null)
					return null;
				return ConvertFromPreparedValue(_var.PreparedValue);
			}
			set
			{
				if(_var!=null)
				{
					_var.PreparedValue = ConvertToPreparedValue(value);
					FireNewPreparedValueEvent();
				}
			}
		}

        private object ConvertFromPreparedValue(object prepared)
        {
            if (prepared is string)
            {
                // Escaping applies only when the watch expression's type is known and is STRING or
                // WSTRING. Every other value is returned unchanged.
                if (_var.VarRef != null && _var.VarRef.WatchExpression != null && _var.VarRef.WatchExpression.Type != null)
                {
                    if (_var.VarRef.WatchExpression.Type.Class == TypeClass.STRING ||
                               _var.VarRef.WatchExpression.Type.Class == TypeClass.WSTRING)
                    {
                        return ConvertEscapeSequenceToIecString((string)prepared, _var.VarRef.WatchExpression.Type.Class == TypeClass.WSTRING);
                    }
                }
            }
            return prepared;
        }

        private object ConvertToPreparedValue(object value)
        {
            if (value is string)
            {
                if (_var.VarRef != null && _var.VarRef.WatchExpression != null && _var.VarRef.WatchExpression.Type != null)
                {
                    if (_var.VarRef.WatchExpression.Type.Class == TypeClass.STRING ||
                        _var.VarRef.WatchExpression.Type.Class == TypeClass.WSTRING)
                    {
                        return ConvertEscapeSequenceFromIecString((string)value, 
                          _var.VarRef.WatchExpression.Type.Class == TypeClass.WSTRING);
                    }
                }
            }
            return value;
        }
        
        private void FireNewPreparedValueEvent()
		{
			// Nothing is raised when there are no subscribers, after Release, or when the variable
			// has no VarRef.
			if(OnChangingPreparedValues != null && _var !=null && _var.VarRef != null)
			{
				int nProjectHandle=APEnvironment.Engine.Projects.PrimaryProject.Handle;
				Guid guidparent=_var.VarRef.ApplicationGuid;

				// Exceptions from the hidden-object lookup or from handlers are traced and
				// swallowed, so setting a prepared value does not throw because of them.
				try
				{
					if (!IsObjectOrParentHidden(nProjectHandle, guidparent))
					{
						OnChangingPreparedValues(this, _var.VarRef);
					}
				}
				catch(Exception ex)
				{
					Trace.WriteLine("Exception in OnlineManager.OnlineVarRef.FireNewPreparedEvent: " + ex.ToString());
				}
			}
		}

		/// <summary>
		/// Walks from the given object up through ParentObjectGuid until it reaches Guid.Empty. The
		/// result is true as soon as an object's type implements IHiddenObject or any adorner asks
		/// to hide it. Because this is a do-while loop, the starting guid is always looked up at
		/// least once.
		/// </summary>
		private static bool IsObjectOrParentHidden(int nProjectHandle, Guid guidCurrent)
		{
			do
			{
				IMetaObjectStub mosCurrent =
					APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidCurrent);
				if (typeof(IHiddenObject).IsAssignableFrom(mosCurrent.ObjectType))
					return true;

				// does a hidden object adorner want that this object is hidden?
				if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosCurrent)))
					return true;

				guidCurrent = mosCurrent.ParentObjectGuid;
			}
			while (guidCurrent != Guid.Empty);
			return false;
		}

		public object Value 
		{ 
			get
			{
				return _var.Value;
			}
		}

		public object OverwrittenValueAtCycleStart 
		{ 
			get
			{
                // Returns null when the variable does not implement IForcedMonitoringExpression.
                return (_var as IForcedMonitoringExpression)?.OverwrittenValueAtCycleStart;
			}
		}

		public object OverwrittenValueAtCycleEnd 
		{ 
			get
			{
                return (_var as IForcedMonitoringExpression)?.OverwrittenValueAtCycleEnd;
			}
		}

		public void SuspendMonitoring()
		{
			// The flag guard passes only real transitions to the variable, so suspend and resume
			// calls from this handle stay paired.
			if(!_bSuspended)
			{
				_bSuspended = true;
				_var.SuspendMonitoring(this);
			}
		}

		public void ResumeMonitoring()
		{
			if(_bSuspended)
			{
				_bSuspended = false;
				_var.ResumeMonitoring(this);
				// Changed is raised after resuming so listeners refresh the value.
				RaiseChanged();
			}
		}

		public string GetStateMessage()
		{
			return _var.GetStateMessage();
		}

		public void Release()
		{
			// A second Release throws instead of releasing from the variable twice.
			if(_var == null)
				throw new ObjectDisposedException("Attempt to release an OnlineVarRef more than once.");

			_var.ReleaseVarRef(this);
			_var = null;
		}

		public bool Reached
		{
			get
			{
				if(_var == null)
					return false;
				else
					return _var.VarRef is IFlowVarRef && ((OnlineVariable)_var).Reached;
			}
		}

		public bool FlowControl
		{
			get
			{
				if(_var == null)
					return false;
				else
					return _var.VarRef is IFlowVarRef;
			}
		}

		public byte[] RawValue 
		{ 
			get
			{
				return _var.RawValue;
			}
			set
			{
				_var.RawValue = value;
			}
		}

		public byte[] PreparedRawValue 
		{ 
			get
			{
				return _var.PreparedRawValue;
			}
		}

		public IExpression Expression
		{
			get { return _var.Expression; }
		}

		private object _tag;

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public event OnlineVarRefEventHandler Changed;

		internal OnlineVarRef(OnlineVariable ov)
		{
			IVarRef4 vr = ov.VarRef as IVarRef4;
			DisplayExpression = (vr != null) ? vr.DisplayExpression : null;
			_var = ov;
			// Starting as suspended lets ResumeMonitoring pass its guard, which registers this
			// handle with the variable, so every new handle begins active.
			_bSuspended = true;
			ResumeMonitoring();
		}

		internal OnlineVariable Variable
		{
			get { return _var; }
		}

		internal void RaiseChanged()
		{
			if (Changed != null)
				Changed(this);
		}

		public bool Writeable 
		{ 
			get
			{
                // Checks run in order: a missing variable, var ref or address info, a
                // not-watchable or non-writable flag, or a complex reference each give false. A
                // property is writable only when both its get and set offsets are non-negative. A
                // method-typed expression is never writable. Otherwise the address kind must be
                // one of those listed.
                if (_var == null)
                    return false;

                IVarRef ivr = _var.VarRef;
                if (ivr == null || ivr.AddressInfo == null)
                    return false;

                // Watchable?
                if (ivr.GetFlag(VarRefFlag.NotWatchable))
                    return false;

                // Complex reference?
                if (ivr is IComplexAddressInfo)
                    return false;

                // Non-writable access (S&M condition false)?
                if (ivr.GetFlag(VarRefFlag.NonWritableAccess))
                    return false;

                // Property?
                IAddressInfo iai = ivr.AddressInfo;
                if (iai is IPropertyAddressInfo)
				{
					IPropertyAddressInfo ipai = ivr.AddressInfo as IPropertyAddressInfo;
					return (ipai.OffsetGet >= 0 && ipai.OffsetSet >= 0);
				}
                if (iai is IPropertyAddressInfoExtended)
				{
					IPropertyAddressInfoExtended ipai = ivr.AddressInfo as IPropertyAddressInfoExtended;
					return (ipai.VFTableOffsetGet >= 0 && ipai.VFTableOffsetSet >= 0);
				}
				if (ivr?.WatchExpression.Type != null && ivr.WatchExpression.Type.Class == TypeClass.Method)
                    return false;
                return iai is IAbsoluteAddressInfo ||
                    iai is IStackRelativeAddressInfo ||
                    iai is IPropertyAddressInfo ||
                    iai is IArrayAccessAddressInfo ||
                    iai is IDeRefAccessInfo ||
                    iai is IBitAddressInfo ||
                    iai is ICompoAddressInfo;
            }
		}
		
		/// <summary>
		/// Unlike the PreparedValue setter, this raises no OnChangingPreparedValues event and
		/// applies no escape conversion.
		/// </summary>
		public void SetPreparedRawValue(byte[] byRaw)
		{
			_var.PreparedRawValue=byRaw;
		}
		
		private string _stWatchExpression=string.Empty;

		public string WatchListExpression
		{
			get{return _stWatchExpression;}
			set{_stWatchExpression=value;}
		}

		public IMonitoringExpression3 GetMonitoringExpression()
		{
			// The shared variable itself is returned, not a copy specific to this handle.
			return _var;
		}

		public void ResetMonitoringValue()
		{
			_var.ResetMonitoringValue();
		}

		public string DisplayExpression 
		{
			get { return _stDisplayExpression; }
			set { _stDisplayExpression = value; }
		}


	}

}
