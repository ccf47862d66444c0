/*	ShortDescription: Implementation of base class for value plugins
 *
 * 	Generic value base class
 *
 *	==== implementation =====
 *	- Generic value base class which is common for all generic values. Most functionality
 *	is implemented with virtual functions which can be overridden.
 */

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	/// <summary>
	/// Base class which implements IGenericValue.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{5C1D5F1D-17B6-40ac-A347-9942A5150BDE}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
	public abstract class AbstractValue :PELTELOR.ElreVia.Core.Objects.GenericObject2,
		IGenericValue
	{
		/// <summary>
		/// Text form of the value; subclasses keep their typed field in step with it, and it is
		/// what gets stored and duplicated.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("Value")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected string _stValue = String.Empty;	/**< Symbolic value	*/
		/// <summary>
		/// Text form of the default; no subclass shown parses it, so it carries no typed
		/// counterpart.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.3.0.0")]
		[Core.Objects.DefaultSerialization("DefaultValue")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Normal)]
		protected string _stDefault = String.Empty;	/**< Symbolic default value	*/
		/// <summary>default constructor</summary>
		//================================================================================
		public AbstractValue() { }

		#region Implementation of interface IGenericValue
		public abstract string TypeText
		{
			get;
		}
		// <summary>value</summary>
		//================================================================================
		// type:	string
		// access:	read/write
		// note:	throws no exception
		//================================================================================
		public virtual string Value
		{
			get
			{
				return _stValue;
			}
			set
			{
				// Raises ValueChanged only on a real change; assigning the same text is silent.
				if (_stValue != value)
				{
					// The old text goes into the event args so listeners can compare before and
					// after.
					string stOld = _stValue;
					_stValue = value;
					OnValueChanged(new GenericValueChangedEventArgs(this, stOld));
				}
			}

		}

		// <summary>default value</summary>
		//================================================================================
		// type:	string
		// access:	read/write
		// note:	throws no exception
		//================================================================================
		public virtual string Default
		{
			get
			{
				return _stDefault;
			}
			set
			{
				// Same rule as Value: DefaultChanged fires only when the text actually differs.
				if (_stDefault != value)
				{
					string stOld = _stDefault;
					_stDefault = value;
					OnDefaultChanged(new GenericValueChangedEventArgs(this, stOld));
				}

			}
		}

		// <summary>symbolic representation of value</summary>
		//================================================================================
		// type:	string
		// access:	read/write
		//================================================================================
		public virtual string SymbolicValue
		{
			get
			{
				// By default the symbolic form is the value itself; EnumValue overrides this to
				// map numbers to identifiers.
				return Value;
			}
			set
			{
				Value = value;
			}
		}

		// <summary>validate generic value</summary>
		//================================================================================
		// signature:	(string, out string) bool
		// access:	virtual public
		// output:	false when not valid, hint message in second parameter
		//================================================================================
		public virtual bool Validate(string stValue, out string stMessage)
		{
			// The base accepts any text; subclasses narrow this.
			stMessage = string.Empty;
			return true;
		}
		// <summary>validate generic value</summary>
		//================================================================================
		// signature:	(out string) bool
		// access:	public
		// output:	false when not valid, hint message in second parameter
		// note:	helper function to allow validation of the current value without
		//		the need to specify the value as a parameter
		//================================================================================
		public bool Validate(out string stMessage)
		{
			// Checks the stored text, which can be stale if a subclass wrote _stValue directly
			// without going through Value.
			return Validate(_stValue, out stMessage);
		}

		#endregion
		#region Events
		//================================================================================
		#region ValueChanged
		private Utilities.WeakMulticastDelegate _ehValueChanged;
		/// <summary>
		/// Occurrs after value has changed.
		/// </summary>
		//==========================================================================
		public event GenericValueChangedEventHandler ValueChanged
		{
			// Listeners are held weakly, so a subscriber that is collected simply drops out;
			// CombineUnique keeps a handler from being added twice.
			add { _ehValueChanged = Utilities.WeakMulticastDelegate.CombineUnique(_ehValueChanged, value); }
			remove { _ehValueChanged = Utilities.WeakMulticastDelegate.Remove(_ehValueChanged, value); }
		}

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		//==========================================================================
		virtual protected void OnValueChanged(GenericValueChangedEventArgs e)
		{
			// Arguments are packed as (sender, args) to match GenericValueChangedEventHandler.
			if (_ehValueChanged != null) _ehValueChanged.Invoke(new object[] { this, e });
		}
		#endregion
		#region DefaultChanged
		private Utilities.WeakMulticastDelegate _ehDefaultChanged;	/**< default value changed EventHandler	*/
		/// <summary>
		/// Occurrs after default value has changed.
		/// </summary>
		//==========================================================================
		public event GenericValueChangedEventHandler DefaultChanged
		{
			// Weak and unique, as for ValueChanged.
			add { _ehDefaultChanged = Utilities.WeakMulticastDelegate.CombineUnique(_ehDefaultChanged, value); }
			remove { _ehDefaultChanged = Utilities.WeakMulticastDelegate.Remove(_ehDefaultChanged, value); }
		}

		/// <summary>
		/// Raises the DefaultChanged event.
		/// </summary>
		//==========================================================================
		virtual protected void OnDefaultChanged(GenericValueChangedEventArgs e)
		{
			if (_ehDefaultChanged != null) _ehDefaultChanged.Invoke(new object[] { this, e });
		}
		#endregion
		#endregion

	} // end of AbstractValue

} // end of GenericValue
