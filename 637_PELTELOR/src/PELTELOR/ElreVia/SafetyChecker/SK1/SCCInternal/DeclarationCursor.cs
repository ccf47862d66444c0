/*
 * Walks the declaration table of one code object and pairs each DeclarationEntry with the
 * DeclarationAttributes at the same index in the object's attribute list. A cursor holds a current
 * index, which starts at -1, and an exclusive end index. MoveNext steps through the entries in
 * order. The MoveTo methods jump straight to an index from the object's precomputed lookup maps
 * and then check that the entry there really matches. Derived cursors share the same table and
 * attributes, so lookback, lookahead and fresh cursors can run beside the current one without
 * moving it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Semantic;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
	// ANALOGOUS: Rather a Visitor than an Iterator
	[ConditionalActivateMessages("AP.Safety")]
	internal class DeclarationCursor : AbstractDeclarationProvider
	{
		// In   Member   Out   IdentifierTypeList
		private List<DeclarationEntry> _decltabInObject;
		// In   Member   Out   m_DecoratedIdentifierTypeList
		private ObjectAttributes _attributesOfObject;

		/// <summary>
		/// Valid requires this flag, and the MoveTo methods recompute it from Valid, so a cursor
		/// whose lookup failed once stays invalid.
		/// </summary>
		private bool _bValid;
		private int _nEnum;
		/// <summary>
		/// Exclusive end index; a lookback cursor sets it to its origin's current index.
		/// </summary>
		private int _nEnd;


		// In   Member   Out   NameCache1DtabPos, NameCache1DtabEnd, NameCache0DtabPos, NameCache0DtabEnd, DeclarationTypeList
		internal static DeclarationCursor GetFirstSignificant(AbstractObjectProvider oproContainingObject, XIdentifier identVar)
		{
			List<int> nIndices;
			// The map holds the indices of the non-outcommented entries that share this
			// significance key; the new cursor is placed on the first of them.
			if (!oproContainingObject.PAttribs.SignificancematchkeyToNoncommentedTableindices.TryGetValue(identVar.SignificanceMatchKey, out nIndices))
			{
				return null;
			}

			DeclarationCursor dcur = new DeclarationCursor(oproContainingObject);
			dcur._nEnum = nIndices[0];
			return dcur.Valid ? dcur : null;
		}

		internal DeclarationCursor GetLookaheadForAnotherSignificant(XIdentifier identVar)
		{
			List<int> nIndices;
			// No lookahead is offered unless a second entry shares the key.
			if (!_attributesOfObject.SignificancematchkeyToNoncommentedTableindices.TryGetValue(identVar.SignificanceMatchKey, out nIndices)
			|| nIndices.Count <= 1)
			{
				return null;
			}

			// The copy starts at this cursor's index and limit, so MoveToNextSignificant on the
			// copy advances without moving this cursor.
			DeclarationCursor dcur = new DeclarationCursor(this, _nEnd);
			dcur._nEnum = _nEnum;
			return dcur;
		}

		// In   A previous member   Out   IterateOverPreviousEntries
		internal DeclarationCursor GetLookback()
		{
			// Starts before the first entry and ends at the current one, so MoveNext visits only
			// earlier entries.
			DeclarationCursor attr = new DeclarationCursor(this, _nEnum);
			return attr;
		}

		// In   All_Entries_From_ExtensionTable   Out   IterateOverSignificantEntries
		internal DeclarationCursor GetNew()
		{
			DeclarationCursor attr = new DeclarationCursor(this, _nEnd);
			return attr;
		}


		internal DeclarationCursor(AbstractObjectProvider oproContainingObject) : base(oproContainingObject)
		{
			_decltabInObject = oproContainingObject.PObject.DeclarationTable;
			_attributesOfObject = oproContainingObject.PAttribs;

			// In   Member   Out   *NameCacheDtab*End
			_bValid = _decltabInObject.Count > 0;
			_nEnum = -1;
			_nEnd = _decltabInObject.Count;

			// PAttribs reads the attribute list with the entry's index, so both lists must be
			// equally long.
			if (_decltabInObject.Count != _attributesOfObject.AttribsOnDeclarationTable.Count)
			{
				throw new InternalLogicErrorException();
			}
		}

		private DeclarationCursor(DeclarationCursor dcur, int nEnd) : base(dcur)
		{
			_decltabInObject = dcur._decltabInObject;
			_attributesOfObject = dcur._attributesOfObject;
			_bValid = dcur._bValid;
			_nEnum = -1;
			_nEnd = nEnd;

			if (_decltabInObject.Count != _attributesOfObject.AttribsOnDeclarationTable.Count)
			{
				throw new InternalLogicErrorException();
			}
			if (nEnd > _decltabInObject.Count)
			{
				throw new InternalLogicErrorException();
			}
		}


		internal bool Valid
		{
			// Only the upper bound is checked here, so PEntry and PAttribs need a prior move to an
			// index of zero or more.
			get => _bValid && _nEnd >= 0 && _nEnum < _nEnd;
		}

		//ANALOGOUS: Ampel80 Assert(0 != pCurrNCC1Entry)
		private void MyAssertValid()
		{
			if (!Valid)
			{
				throw new InternalLogicErrorException();
			}
		}

		internal override DeclarationEntry PEntry
		{
			get
			{
				MyAssertValid();
				return _decltabInObject[_nEnum];
			}
		}

		internal override DeclarationAttributes PAttribs
		{
			get
			{
				MyAssertValid();
				return _attributesOfObject.AttribsOnDeclarationTable[_nEnum];
			}
		}

		internal override int PEntryNumber
		{
			get => _nEnum;
		}


		//ANALOGOUS: Ampel80 AccessNextNCC1Entries(pCurrObj), AccessNextNCC0Entries(pCurrObj)
		private void MyRawMoveNext()
		{
			// Start by advancing a crossreference:
			_nEnum++;
		}

		// Out   PEntry, PAttribs
		internal bool MoveNext(bool bAlsoOutcommented = false)
		{
			// ANALOGOUS: Ampel80 NextNameCache1Entry(), NextNameCache0Entry()
			MyRawMoveNext();

			while (Valid)
			{
				// Correct User Input (by default)
				if (bAlsoOutcommented || !PEntry.OutCommented)
				{
					return true;
				}

				// Skip this entry
				MyRawMoveNext();
			}

			return false;
		}

		// ANALOGOUS: Ampel80 Counterpart to GetNextInstTagFromOneObj
		internal bool MoveToVarnameID(int nameID, bool bAlsoOutcommented)
		{
			int nTableindex;
			if (!_attributesOfObject.VarnameIDToFirstBestTableindex.TryGetValue(nameID, out nTableindex))
			{
				_bValid = false;
			}
			else
			{
				_nEnum = nTableindex;
				// The map gives a first-best index, which is accepted only if it lies below the
				// end limit, the outcommented rule allows the entry, and the entry really carries
				// nameID.
				_bValid = Valid && (bAlsoOutcommented || !PEntry.OutCommented) && PEntry.VarnameID == nameID;
			}

			return _bValid;
		}

		// ANALOGOUS: Ampel80 Counterpart to GetFirstInstance.c
		internal bool MoveToFirstMatchingIec(Same sm, XIdentifier identVar, bool bAlsoOutcommented)
		{
			int nTableindex;
			if (!_attributesOfObject.IecmatchkeyToFirstBestTableindex.TryGetValue(identVar.IecMatchKey(sm), out nTableindex))
			{
				_bValid = false;
			}
			else
			{
				_nEnum = nTableindex;
				_bValid = Valid && (bAlsoOutcommented || !PEntry.OutCommented) && PIdentifier.IsMatchingIec(sm, identVar);
			}

			return _bValid;
		}

		internal bool MoveToFirstResolution(string stVar)
		{
			// OptSignifZero-correct
			XIdentifier identVar = new XIdentifier(stVar, "", 0);
			return MoveToFirstMatchingIec(Same.Resolution, identVar, false);
		}


		// Needed to retrieve information where only a particular significance matters and the other levels are not relevant.
		internal bool MoveToNextSignificant(XIdentifier identVar)
		{
			List<int> nIndices;
			if (!_attributesOfObject.SignificancematchkeyToNoncommentedTableindices.TryGetValue(identVar.SignificanceMatchKey, out nIndices))
			{
				_bValid = false;
			}
			else
			{
				// Start from the emtpy sequence
				if (_nEnum < 0)
				{
					_nEnum = nIndices[0];
				}
				else if (_nEnum == nIndices[nIndices.Count - 1])
				{
					_bValid = false;
				}
				else if (_bValid)
				{
					_bValid = false;

					// Takes the list entry after the current index; k + 1 stays in range because
					// the last entry is handled above. Example: with indices 2, 5, 9, a cursor at
					// 5 moves to 9, a cursor at 9 turns invalid, and a cursor at an index not in
					// the list also turns invalid.
					for (int k = 0; k < nIndices.Count; k++)
					{
						if (nIndices[k] == _nEnum)
						{
							_nEnum = nIndices[k + 1];
							_bValid = true;
							break;
						}
					}
				}

				// Also ends the walk when the next candidate lies at or past the end limit.
				_bValid = Valid;
			}

			return _bValid;
		}
	}
}
