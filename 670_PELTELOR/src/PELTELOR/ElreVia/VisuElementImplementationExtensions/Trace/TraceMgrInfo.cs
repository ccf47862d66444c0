/*
 * Resolves a trace variable name into the address data the online trace needs, using one of two
 * paths in the constructor. Parameter locations are looked up through the parameter helper. On
 * success they are stored with ParameterId flags; on failure a localized error is queued on the
 * element's message manager and the defaults stay. Other non-empty names are resolved into a
 * variable reference whose address info may be absolute, bit or property based, and area, offset,
 * size, bit offset and type class are copied from it. After construction the values sit behind
 * plain get/set properties that callers can overwrite.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	/// <summary>
	/// The packet and variable wrappers in this code create a new instance on every property read,
	/// so the lookups and any error message below are repeated each time.
	/// </summary>
	internal sealed class TraceMgrInfo : PELTELOR.ElreVia.Core.Online.ITraceMgrInfo
	{
		#region members
		string _stVariable = null;
		IVarRef _varRef = null;
		IAbsoluteAddressInfo _absoluteAddressInfo = null;
		IBitAddressInfo _bitAddressInfo = null;
		IPropertyAddressInfo _propertyAddressInfo = null;
		/// <summary>
		/// NotAvailable here and the zero and -1 defaults below are what remain when resolution
		/// fails or the name is empty.
		/// </summary>
		AddressFlags _addressFlags = AddressFlags.NotAvailable; 
		uint _uiOffset = 0;
		ushort _usArea = 0;
		TypeClass _typeClass = TypeClass.Unknown; 
		uint _uiSize = 0;
		/// <summary>
		/// -1 marks an access without a bit position; values of 0 and up are a bit position taken
		/// from the address info.
		/// </summary>
		int _nBitOffset = -1;
		uint _uiParameterId = 0;
		uint _uiModuleType = 0;
		uint _uiInstance = 0;
		uint _uiAddress = 0;
		#endregion

		#region constructor and destructor
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="stVariable">variable name</param>
		/// <param name="gdOnlineApplication"></param>
		/// <param name="initParams"></param>
		/// <param name="visualElem">to fetch instance path</param>
		internal TraceMgrInfo(string stVariable, Guid gdOnlineApplication, IComplexElementCallInitializeParameters initParams, IVisualElem visualElem)
		{
			// Parameter locations take their own path and return early, so none of the
			// variable-reference fields are filled for them.
			if (APEnvironment.ParamHelper.IsParamLoc(stVariable) == true)
			{
				// The stored name is the helper's visible form, while the lookup below still uses
				// the raw string.
				_stVariable = APEnvironment.ParamHelper.VisibleName(stVariable, false);
				string stError = null;
				IParamInfo paramInfo = APEnvironment.ParamHelper.GetParamInfo(stVariable);
#pragma warning disable 1591
				switch(paramInfo.State)
				{
					// Only this state copies data; every other state leaves the flags at
					// NotAvailable and all numbers at their defaults.
					case EParamState.eOK:
						_addressFlags = AddressFlags.ParameterId;
						_uiParameterId = paramInfo.ParameterId;
						_uiModuleType = paramInfo.ModuleType;
						_uiInstance = paramInfo.Instance;
						_uiOffset = paramInfo.Offset;
						_uiSize = paramInfo.Size;
						_typeClass = paramInfo.Clazz;
						_nBitOffset = paramInfo.BitOffset;
						break;

					case EParamState.eDeviceNotFound:
						stError = string.Format(System.Globalization.CultureInfo.CurrentCulture, StringsVisuElementImplementationExtensions.TraceParameterNotFound_Error, visualElem.InstanceName, stVariable);
						break;

					case EParamState.eAddressInfoError:
						// No message is built for this state, so nothing reaches the message
						// manager; in debug builds the assert stops here.
						Debug.Assert(false);
						break;

					case EParamState.eInvalidParameterId:
						stError = string.Format(System.Globalization.CultureInfo.CurrentCulture, StringsVisuElementImplementationExtensions.TraceInvalidParameter_Error, visualElem.InstanceName, stVariable);
						break;

					case EParamState.eInvalidClass:
						stError = string.Format(System.Globalization.CultureInfo.CurrentCulture, StringsVisuElementImplementationExtensions.TraceInvalidParameterType_Error, visualElem.InstanceName, stVariable);
						break;

					// Any state not listed above gets the generic invalid-parameter message.
					default:
						stError = string.Format(System.Globalization.CultureInfo.CurrentCulture, StringsVisuElementImplementationExtensions.TraceInvalidParameter2_Error, visualElem.InstanceName, stVariable);
						break;
				}
#pragma warning restore 1591

				// Failures are reported to the message manager at the initialization source
				// position instead of throwing, so the object is still built with default values.
				if (string.IsNullOrEmpty(stError) == false)
				{
					initParams.VisuMessageManager.AddError(stError, initParams.SourcePosition);
				}
				// Returning here skips the variable path, even after a successful parameter
				// lookup.
				return;
			}

			_stVariable = stVariable;
			_addressFlags = AddressFlags.NotAvailable;
				
			// A null or empty name leaves every field at its default with NotAvailable flags.
			if (string.IsNullOrEmpty(stVariable) == false)
			{
				// this is for variables ;-)
				_varRef = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetVarReference(gdOnlineApplication, stVariable, true);
				// The address info is tested against all three interfaces; an object can match
				// more than one, and each match is applied in the order below.
				_absoluteAddressInfo = _varRef.AddressInfo as IAbsoluteAddressInfo;
				_bitAddressInfo = _varRef.AddressInfo as IBitAddressInfo;
				_propertyAddressInfo = _varRef.AddressInfo as IPropertyAddressInfo;
				if (_bitAddressInfo != null)
				{
					// For a bit access, area, offset and size come from the bit info's base, which
					// replaces any absolute info read directly.
					_absoluteAddressInfo = _bitAddressInfo.Base as IAbsoluteAddressInfo;
				}
				if (_propertyAddressInfo != null)
				{
					// Only the property path switches the flags to VariableId; absolute and bit
					// addresses keep NotAvailable.
					_addressFlags = AddressFlags.VariableId;
					_usArea = unchecked((ushort)_propertyAddressInfo.AreaInstance);
					_uiInstance = unchecked((uint)_propertyAddressInfo.OffsetInstance);
					_uiAddress = unchecked((uint)_propertyAddressInfo.AreaProperty);
					_uiOffset = unchecked((uint)_propertyAddressInfo.OffsetGet);
					_uiSize = unchecked((ushort)_propertyAddressInfo.Size);
					_nBitOffset = -1;
				}
				// This runs after the property block, so when both apply, the absolute area,
				// offset and size overwrite the property values.
				if (_absoluteAddressInfo != null)
				{
					_usArea = unchecked((ushort)_absoluteAddressInfo.Area);
					_uiOffset = unchecked((uint)_absoluteAddressInfo.Offset);
					_uiSize = unchecked((ushort)_absoluteAddressInfo.Size);
				}
				// The type class is taken from the watch expression only while it is still
				// Unknown.
				if (_varRef != null && _varRef.WatchExpression != null && _varRef.WatchExpression.Type != null && TypeClass.Unknown == _typeClass)
				{
					_typeClass = _varRef.WatchExpression.Type.Class;
				}
				// A bit address info takes precedence over the absolute info's own bit offset.
				if (_bitAddressInfo != null)
				{
					_nBitOffset = _bitAddressInfo.BitOffset;
				}
				else 
				{
					if (_absoluteAddressInfo != null)
					{
						byte byBitOffset = _absoluteAddressInfo.BitOffset;
						// byte.MaxValue means no bit and maps to -1; for example 255 gives -1 and
						// 3 gives 3.
						if (byte.MaxValue == byBitOffset)
						{
							_nBitOffset = -1;
						}
						else
						{
							_nBitOffset = unchecked((int)byBitOffset);
						}
					}
				}
			}
		}
#pragma warning restore 1591
		#endregion

		#region ITraceMgrInfo Members
		/// <summary>
		/// These accessors have no checks, so a setter overwrites the resolved value as given.
		/// </summary>
		public AddressFlags afAddressFlags
		{
			get { return _addressFlags; }
			set { _addressFlags = value; }
		}

		public uint uiOffset
		{
			get { return _uiOffset; }
			set { _uiOffset = value; }
		}

		public ushort usArea
		{
			get { return _usArea; }
			set { _usArea = value; }
		}

		public uint uiAddress
		{
			get { return _uiAddress; }
			set { _uiAddress = value; }
		}

		public TypeClass tcTypeClass
		{
			get { return _typeClass; }
			set { _typeClass = value; }
		}

		public uint uiSize
		{
			get { return _uiSize; }
			set { _uiSize = value; }
		}

		public int nBitOffset
		{
			get { return _nBitOffset; }
			set { _nBitOffset = value; }
		}
		#endregion

		#region parameter members
		public uint uiParameterId
		{
			get { return _uiParameterId; }
			set { _uiParameterId = value; }
		}

		public uint uiModuleType
		{
			get { return _uiModuleType; }
			set { _uiModuleType = value; }
		}

		public uint uiInstance
		{
			get { return _uiInstance; }
			set { _uiInstance = value; }
		}
		#endregion
	}
}
