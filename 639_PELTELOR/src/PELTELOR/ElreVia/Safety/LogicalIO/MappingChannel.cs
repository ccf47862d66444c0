/*
 * Base for a mapped IO channel. It stores offset, length, description, unit and flags, asks the
 * derived class for a type name, and builds the root mapping entry from them. A channel can carry
 * an override channel of the other kind, created when its type is switched. While the override
 * exists, the entry getters, Signed, Type and the derived queries answer from it, and this
 * channel's own entries stay in place. Clone copies the override only when the HasOverrideChannel
 * flag is set, so the flag must follow the reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    [SuppressMessage("AP.Naming", "AbstractClassName")]
	internal abstract class MappingChannel
	{
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected string _stType = null;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected string _stDescription = null;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected string _stLogicalType = null;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected string _stUnit = null;

		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected int _nBitOffset = 0;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected int _nBitLength = 0;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected bool _bIsInput = false;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected bool _bSafeType = false;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected bool _bSigned = false;

		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected SafetyLogicalIOMappingEntry _baseEntry = null;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected List<SafetyLogicalIOMappingEntry> _subEntries = new List<SafetyLogicalIOMappingEntry>();
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected MappingChannel _overrideChannel = null;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected string _originalType = null;
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected bool _hasOverrideChannel = false;


		internal MappingChannel(int nBitOffset, int nBitLength, string stDescr, string stLogicalType, string stUnit, bool bIsInput, bool bSafeType, bool bSigned)
		{
			_nBitOffset = nBitOffset;
			_nBitLength = nBitLength;
			_stDescription = stDescr;
			_stLogicalType = stLogicalType;
			_stUnit = stUnit;
			_bSafeType = bSafeType;
			_bIsInput = bIsInput;
			_bSigned = bSigned;

			// DetermineType is virtual, so the derived override runs here. It runs before the root
			// entry is built because MappingType copies _stType.
			DetermineType();
			System.Diagnostics.Debug.Assert(!String.IsNullOrEmpty(_stType));

			SafetyLogicalIOMappingEntry baseEntry = new SafetyLogicalIOMappingEntry();

			baseEntry.BitLengthBase = _nBitLength;
			// Sub offset and length -1 mark the entry covering the whole channel.
			baseEntry.BitLengthSub = -1;
			baseEntry.BitOffsetBase = _nBitOffset;
			baseEntry.BitOffsetSub = -1;
			baseEntry.MappingChannel = _bIsInput ? SddStrings.PREFIX_CH_IN : SddStrings.PREFIX_CH_OUT;
			baseEntry.MappingType = _stType;
			baseEntry.MappingVariable = String.Empty;
			baseEntry.MappingComment = _stDescription;
			baseEntry.MappingUnit = _stUnit;
			baseEntry.IsInput = _bIsInput;
			baseEntry.IsRootEntry = true;
			baseEntry.LevelInHierarchy = 0;
			baseEntry.Signed = _bSigned;
			_baseEntry = baseEntry;
		}
		internal virtual SafetyLogicalIOMappingEntry GetBaseEntry()
		{
			if(_overrideChannel != null)
				return _overrideChannel._baseEntry;
			else
				return _baseEntry;
		}

		/// <summary>
		/// Returns the list object itself, so callers that change it change the channel.
		/// </summary>
		internal virtual List<SafetyLogicalIOMappingEntry> GetSubEntries()
		{
			if(_overrideChannel != null)
				return _overrideChannel._subEntries;
			else
				return _subEntries;
		}

		internal virtual bool Signed
		{
			get
			{
				if(_overrideChannel != null)
					return _overrideChannel._bSigned;
				else
					return _bSigned;
			}
		}

		internal abstract object Clone();

		internal string Type
		{
			get
			{
				if(_overrideChannel != null)
					return _overrideChannel.Type;
				else
					return _stType;
			}
			set
			{
				if(_overrideChannel != null)
					_overrideChannel.Type = value;
				else
					_stType = value;
			}
		}
		
		internal abstract void SetMapping(int nBaseOffset, int nSubOffset, string stVariable);
		internal abstract bool CanHaveSubEntries { get; }
		internal abstract bool HasMappedSubEntries { get;}

		internal bool HasOverrideChannel
		{
			get { return _hasOverrideChannel; }
			set { _hasOverrideChannel = value; }
		}
		#region protected methods

		protected virtual void DetermineType()
		{
			_stType = String.Empty;
		}

		/// <summary>
		/// Types the switch check rejects leave everything unchanged. The original type, compared
		/// without case, drops the override. A bit-field type gets a new unsigned bit-field channel
		/// without bit descriptions. Any other type gets an integer channel whose length is rounded
		/// up to 8, 16 or 32. In both cases the new root keeps the old id.
		/// </summary>
		internal void SetOverrideChannel(string type)
		{
			// if type is not switchable, return
			if (!SafetyMappingAuxObject.StaticCheckIfTypeCanBeSwitched(_stType, type, _nBitLength))
				return;

			// if selected type is original type, reset override channel; done
			if ((_originalType.ToLowerInvariant() == type.ToLowerInvariant()) == true)
			{
				ResetOverrideChannel();
			}
			else
			{
				if(SafetyTypes.IsBitfieldType(type) == true)
				{
					long id = GetBaseEntry().Id;
					// force creation of override channel
					_overrideChannel = new BitFieldMappingChannel(_nBitOffset, 
						_nBitLength, _stDescription, null, _stLogicalType, 
						_stUnit, _bIsInput, _bSafeType, false);
					_overrideChannel.GetBaseEntry().Id = id;

					// adjust id of sub entries
					long lId = GetBaseEntry().Id * IOConstants.MAPP_SUBENTRYMULTI + IOConstants.MAPP_SUBENTRYOFFSET;
					foreach (ISafetyLogicalIOMappingEntry entry in _overrideChannel.GetSubEntries())
						entry.Id = lId++;
					_hasOverrideChannel = true;
				} 
				else
				{
					long id = GetBaseEntry().Id;
					bool unsigned = DetermineIfSigned(type, _nBitLength);
					// force creation of override channel
					_overrideChannel = new IntegerMappingChannel(_nBitOffset, 
						DetermineIntegerChannelBitLength(_nBitLength), _stDescription, 
						_stUnit, _bIsInput, _bSafeType, unsigned);
					_overrideChannel.GetBaseEntry().Id = id;
					_hasOverrideChannel = true;
				}
			}
			// clear all variable names
			_baseEntry.MappingVariable = String.Empty;
			// This channel's own root and children lose their variable names whenever the switch
			// check passes, whether an override was made or dropped. The override's entries are
			// untouched.
			foreach (SafetyLogicalIOMappingEntry entry in _subEntries)
			{
				entry.MappingVariable = String.Empty;
			}			
		}

		/// <summary>
		/// Rounds a bit-field length up to an integer width: 12 gives 16 and 17 gives 32. Zero,
		/// negatives and anything above 32 give 0.
		/// </summary>
		private int DetermineIntegerChannelBitLength(int bitFieldBitLength)
		{
			if (bitFieldBitLength > 0 && bitFieldBitLength <= 8)
			{
				return 8;
			}
			else if (bitFieldBitLength > 8 && bitFieldBitLength <= 16)
			{
				return 16;
			}
			else if (bitFieldBitLength > 16 && bitFieldBitLength <= 32)
			{
				return 32;
			}
			else
			{
				return 0; 
			}
		}

		internal void ResetOverrideChannel()
		{
			_overrideChannel = null;
			_hasOverrideChannel = false;
		}

		/// <summary>
		/// True only for INT at 16 bits or DINT at 32 bits, in plain or safe form.
		/// SetOverrideChannel passes the unrounded length, so a 12-bit field switched to INT yields
		/// false.
		/// </summary>
		private bool DetermineIfSigned(string type, int bitLength)
		{
			if ((type == SafetyTypes.stINT || type == SafetyTypes.stSAFEINT) && bitLength == 16)
				return true;
			else if ((type == SafetyTypes.stDINT || type == SafetyTypes.stSAFEDINT) && bitLength == 32)
				return true;
			else
				return false;
		}
		#endregion
	}
}
