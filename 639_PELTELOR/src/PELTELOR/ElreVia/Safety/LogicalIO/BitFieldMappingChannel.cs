/*
 * Maps a channel bit by bit. The constructor hangs one single-bit child entry per bit under the
 * root entry that the base class builds. Each child is kept both in the shared sub-entry list and
 * in a dictionary keyed by bit position, which SetMapping uses to name one bit. While an override
 * channel is set, sub-entry queries and mapping calls go to it instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal class BitFieldMappingChannel : MappingChannel
	{
		/// <summary>
		/// Kept only so Clone can hand the same bit descriptions back to the constructor.
		/// </summary>
		private Dictionary<int, string> _subDescriptions = null;
		/// <summary>
		/// Maps a bit position to its child entry, holding the same objects as _subEntries.
		/// </summary>
		private Dictionary<int, SafetyLogicalIOMappingEntry> _dictSubOffsetsToEntries = new Dictionary<int, SafetyLogicalIOMappingEntry>();
		internal BitFieldMappingChannel(int nBitOffset, int nBitLength, string stDescr, Dictionary<int, string> subDescriptions,
			string stLogicalType, string stUnit, bool bIsInput, bool bSafeType, bool bSigned) : 
			base(nBitOffset, nBitLength, stDescr, stLogicalType, stUnit, bIsInput, bSafeType, bSigned)
		{
			// The base constructor has already set the fields and the root entry. A length of 8
			// gives children for bits 0 to 7, each one bit long and typed BOOL or SAFEBOOL.
			for (int i=0; i<_nBitLength; ++i)
			{
				SafetyLogicalIOMappingEntry entry = new SafetyLogicalIOMappingEntry();

				entry.BitLengthBase = _nBitLength;
				entry.BitLengthSub = 1;
				entry.BitOffsetBase = _nBitOffset;
				entry.BitOffsetSub = i;
				entry.MappingChannel = SddStrings.PREFIX_BIT + i.ToString();
				entry.MappingType = _bSafeType ? SafetyTypes.stSAFEBOOL : SafetyTypes.stBOOL;
				entry.MappingVariable = String.Empty;
				_subDescriptions = subDescriptions;
                // A bit with no description keeps the entry's default comment.
                if (subDescriptions != null && subDescriptions.ContainsKey(i))
				    entry.MappingComment = subDescriptions[i];
				entry.MappingUnit = String.Empty;
				entry.IsInput = _bIsInput;
				entry.IsRootEntry = false;
				entry.LevelInHierarchy = 1;
				entry.Signed = false;
				_subEntries.Add(entry);
				_dictSubOffsetsToEntries[i] = entry;
				_baseEntry.AddChild(entry);
			}
		}

		internal override object Clone()
		{
			BitFieldMappingChannel clone = new BitFieldMappingChannel(_nBitOffset,
				_nBitLength, _stDescription, _subDescriptions, _stLogicalType,
				_stUnit, _bIsInput, _bSafeType, _bSigned);

			clone._baseEntry = (SafetyLogicalIOMappingEntry)_baseEntry.Clone();
			System.Diagnostics.Debug.Assert(_subEntries.Count == clone._subEntries.Count);
			// The constructor built fresh children. They are replaced by clones of this instance's
			// entries so mapped variables and ids carry over, and the dictionary is re-pointed at
			// the replacements.
			for (int i = 0; i < _subEntries.Count; ++i)
			{
				clone._subEntries[i] = (SafetyLogicalIOMappingEntry)_subEntries[i].Clone();
				clone._dictSubOffsetsToEntries[i] = clone._subEntries[i];
			}
			clone._hasOverrideChannel = _hasOverrideChannel;
			if (_hasOverrideChannel)
				clone._overrideChannel = (MappingChannel)_overrideChannel.Clone();
			clone._originalType = _originalType;
			return clone;
		}

		internal override bool CanHaveSubEntries
		{
			get
			{
				if(_overrideChannel != null)
					return _overrideChannel.CanHaveSubEntries;
				else
					return true;
			}
		}

		internal override bool HasMappedSubEntries
		{
			get
			{
				if(_overrideChannel != null)
					return _overrideChannel.HasMappedSubEntries;
				else
				{
					foreach (SafetyLogicalIOMappingEntry entry in _subEntries)
					{
						if(String.Empty != entry.MappingVariable)
							return true;
					}
					return false;
				}
			}
		}


		/// <summary>
		/// A non-null logical type gives STRUCT. Otherwise the length picks the smallest of byte,
		/// word or double word that fits, so 12 bits give WORD or SAFEWORD. Lengths above 32 match
		/// no branch.
		/// </summary>
		protected override void DetermineType()
		{
			if (_stLogicalType != null)
			{
                _stType = "struct".ToUpper();
			}
			else
			{
				if (_nBitLength <= 8)
				{
					_stType = _bSafeType ? SafetyTypes.stSAFEBYTE : SafetyTypes.stBYTE;
				}
				else if (_nBitLength <= 16)
				{
					_stType = _bSafeType ? SafetyTypes.stSAFEWORD : SafetyTypes.stWORD;
				}
				else if (_nBitLength <= 32)
				{
					_stType = _bSafeType ? SafetyTypes.stSAFEDWORD : SafetyTypes.stDWORD;
				}
			}
			// Only the first result is kept; SetOverrideChannel compares against it to undo a
			// switch.
			if (_originalType == null)
			{
				_originalType = _stType;
			}
		}

		internal override void SetMapping(int nBaseOffset, int nSubOffset, string stVariable)
		{
			System.Diagnostics.Debug.Assert(nBaseOffset == _nBitOffset);
			if (_overrideChannel != null)
			{
				_overrideChannel.SetMapping(nBaseOffset, nSubOffset, stVariable);
			}
			else
			{
				// Sub offset -1 names the whole channel rather than one bit.
				if(-1 == nSubOffset)
				{
					_baseEntry.MappingVariable = stVariable;
				}
				else
				{
					// An offset equal to the length passes this range test but has no dictionary
					// entry, so the next check throws as well.
					if(0 > nSubOffset || _nBitLength < nSubOffset)
					{
						throw new SafetyException(StringsSafety.InternalErrorOccured);
					}
					if (_dictSubOffsetsToEntries.ContainsKey(nSubOffset))
					{
						_dictSubOffsetsToEntries[nSubOffset].MappingVariable = stVariable;
					}
					else
					{
						throw new SafetyException(StringsSafety.InternalErrorOccured);
					}
				}
			}
		}
    }
}
