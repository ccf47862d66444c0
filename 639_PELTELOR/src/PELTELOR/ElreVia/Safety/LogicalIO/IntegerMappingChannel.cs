/*
 * Maps a channel as one whole integer value. It has no per-bit children, refuses every sub offset
 * except -1, and derives its type from bit length and sign. While an override channel is set,
 * queries and mapping calls pass to it.
 */
namespace PELTELOR.ElreVia.Safety.LogicalIO
{
	internal class IntegerMappingChannel : MappingChannel
	{
		internal IntegerMappingChannel(int nBitOffset, int nBitLength, string stDescr, string stUnit, bool bIsInput, bool bSafeType, bool bSigned) :
			base(nBitOffset, nBitLength, stDescr, null, stUnit, bIsInput, bSafeType, bSigned)
		{
		}

		internal override object Clone()
		{
			IntegerMappingChannel clone = new IntegerMappingChannel(_nBitOffset,
				_nBitLength, _stDescription, _stUnit, _bIsInput, _bSafeType, _bSigned);

			clone._baseEntry = (SafetyLogicalIOMappingEntry)_baseEntry.Clone();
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
					return false;
			}
		}

		internal override bool HasMappedSubEntries
		{
			get 
			{
				if(_overrideChannel != null)
					return _overrideChannel.HasMappedSubEntries;
				else 
					return false;
			}
		}

		/// <summary>
		/// 8 bits always give INT. 16 bits give INT if signed, else DINT, and 32 bits give DINT if
		/// signed, else TIME; the SAFE variant is used when the channel is safe. Any other length
		/// leaves the type unset.
		/// </summary>
		protected override void DetermineType()
		{
			if (8 == _nBitLength)
			{
				_stType = _bSafeType ? SafetyTypes.stSAFEINT : SafetyTypes.stINT;
			}
			else if (16 == _nBitLength)
			{
				if (_bSigned)
				{
					_stType = _bSafeType ? SafetyTypes.stSAFEINT : SafetyTypes.stINT;
				}
				else
				{
					_stType = _bSafeType ? SafetyTypes.stSAFEDINT : SafetyTypes.stDINT;
				}
			}
			else if (32 == _nBitLength)
			{
				if (_bSigned)
				{
					_stType = _bSafeType ? SafetyTypes.stSAFEDINT : SafetyTypes.stDINT;
				}
				else
				{
					_stType = _bSafeType ? SafetyTypes.stSAFETIME : SafetyTypes.stTIME; 
				}
			}
			// The first computed type is remembered for SetOverrideChannel to compare against.
			if (_originalType == null)
			{
				_originalType = _stType;
			}
		}

		internal override void SetMapping(int nBaseOffset, int nSubOffset, string stVariable)
		{
			if (_overrideChannel != null)
			{
				_overrideChannel.SetMapping(nBaseOffset, nSubOffset, stVariable);
			}
			else
			{
				// An integer channel has no bit children, so only the root offset -1 is accepted.
				if (-1 != nSubOffset)
				{
					throw new SafetyException(StringsSafety.InternalErrorOccured);
				}
				System.Diagnostics.Debug.Assert(nBaseOffset == _nBitOffset);
				System.Diagnostics.Debug.Assert(_subEntries.Count == 0);
				_baseEntry.MappingVariable = stVariable;
			}
		}

	}
}
