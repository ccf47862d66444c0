/*
 * Iterates the objects of an application in step with their position records and with an
 * ObjectAttributes built for each object in the constructor, so the three values read at one step
 * belong together. Cursors derived from one another share these lists, including the attributes,
 * so data stored in them through one cursor is seen through the others. MoveNext skips objects
 * whose format report shows a malformat or incompatible forward codes unless told not to. A
 * lookback cursor walks from the start and stops at the object that was current when it was made.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.FormatLibKeelAsn;
using PELTELOR.ElreVia.Core;
using _3S.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker.Finding;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Semantic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Syntax;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
	// ANALOGOUS: The member table of ICodeObjectA, see also ObjectCoordinator.VisibleFromApplication etc.
	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjectCursor : AbstractObjectProvider
	{
		/// <summary>
		/// Passed to each ObjectAttributes and exposed through SignificantCharacters.
		/// </summary>
		private int _nSignificantCharacters;

		// In   Application   Out aggregate
		private List<ICodeObject> _appObjects;

		private _3S.ElreVia.SafetyChecker.CodeChecker.ApplicationPositions _appPositions;

		// In   ApplicationPositions _appPositions           Out aggregate
		private List<ObjectAttributes> _appObjectAttributes;

		// In   _appObjects  Out   _bValid
		private bool _bValid;

		private IEnumerator<ICodeObject> _enumCob;
		private IEnumerator<CodeObjectPositions> _enumPos;
		private IEnumerator<ObjectAttributes> _enumAttr;
		/// <summary>
		/// Object at which iteration stops: null for a full walk, or the origin's current object
		/// for a lookback.
		/// </summary>
		private ICodeObject _cobEnd;


		// In   _appObjects    Out   _pEnumCob, _nEnd
		internal static ObjectCursor NewCursorAndAttributes(List<ICodeObject> lcoApp/*or a range*/, _3S.ElreVia.SafetyChecker.CodeChecker.ApplicationPositions appPositions, int nSignificantCharacters)
		{
			ObjectCursor ocur = new ObjectCursor(lcoApp, appPositions, nSignificantCharacters);
			return ocur;
		}

		// In   Lookback iteration    Out   _nEnd
		internal ObjectCursor GetLookback()
		{
			// PObject asserts validity, so a lookback can only be taken from a positioned cursor.
			ObjectCursor ocur = new ObjectCursor(this, PObject);
			return ocur;
		}

		// In   Full iteration    Out   _nEnd
		internal ObjectCursor GetNewAll()
		{
			ObjectCursor attr = new ObjectCursor(this, /*cobOptLimitOfIteration*/(ICodeObject)null);
			return attr;
		}


		private ObjectCursor(List<ICodeObject> lcoApp, ApplicationPositions appPositions, int nSignificantCharacters)
		{
			if (lcoApp == null)
			{
				throw new ArgumentNullException(nameof(lcoApp));
			}
			if (appPositions == null)
			{
				throw new ArgumentNullException(nameof(appPositions));
			}

			_nSignificantCharacters = nSignificantCharacters;

			_appObjects = lcoApp;
			_appPositions = appPositions;
			_appObjectAttributes = new List<ObjectAttributes>(_appObjects.Count);
			foreach (ICodeObject cob in _appObjects)
			{
				// One attribute set per object, in the same order, keeps the three enumerators
				// aligned.
				_appObjectAttributes.Add(new ObjectAttributes(cob, nSignificantCharacters));
			}

			_bValid = _appObjects.Count > 0;
			_enumCob = _appObjects.GetEnumerator();
			_enumPos = _appPositions.ObjectPositions.GetEnumerator();
			_enumAttr = _appObjectAttributes.GetEnumerator();
			_cobEnd = null;

			// The lock-step walk needs equal counts; otherwise one enumerator would run out before
			// the others and pair unrelated values.
			if (_appObjects.Count != _appPositions.ObjectPositions.Count || _appObjects.Count != _appObjectAttributes.Count)
			{
				throw new InternalLogicErrorException();
			}
			if (_enumCob == null || _enumPos == null || _enumAttr == null)
			{
				throw new InternalLogicErrorException();
			}
		}

		private ObjectCursor(ObjectCursor ocur, ICodeObject cobOptLimitOfIteration)
		{
			_nSignificantCharacters = ocur._nSignificantCharacters;

			_appObjects = ocur._appObjects;
			_appPositions = ocur._appPositions;
			_appObjectAttributes = ocur._appObjectAttributes;
			_bValid = _appObjects.Count > 0;
			// Fresh enumerators restart at the beginning, while the lists themselves stay shared
			// with the origin.
			_enumCob = ocur._appObjects.GetEnumerator();
			_enumPos = ocur._appPositions.ObjectPositions.GetEnumerator();
			_enumAttr = _appObjectAttributes.GetEnumerator();
			_cobEnd = cobOptLimitOfIteration;

			if (_appObjects.Count != _appPositions.ObjectPositions.Count || _appObjects.Count != _appObjectAttributes.Count)
			{
				throw new InternalLogicErrorException();
			}
			if (_enumCob == null || _enumPos == null || _enumAttr == null)
			{
				throw new InternalLogicErrorException();
			}
		}


		internal bool Valid
		{
			// The current object is compared by reference with the limit, so a lookback turns
			// invalid on reaching the origin's object without visiting it.
			get => _bValid && _enumCob.Current != _cobEnd;
		}

		//ANALOGOUS: Ampel80 Assert(0 != pCurrObj)
		private void MyAssertValid()
		{
			if (!Valid)
			{
				throw new InternalLogicErrorException();
			}
		}

		internal override int SignificantCharacters
		{
			get => _nSignificantCharacters;
		}

		internal override ICodeObject PObject
		{
			get
			{
				MyAssertValid();
				return _enumCob.Current;
			}
		}

		internal override CodeObjectPositions PPositions
		{
			get
			{
				MyAssertValid();
				return _enumPos.Current;
			}
		}

		internal override ObjectAttributes PAttribs
		{
			get
			{
				MyAssertValid();
				return _enumAttr.Current;
			}
		}


		internal override bool PIsLibraryElement
		{
			// An object counts as a library element when its containing project differs from the
			// application project.
			get => PPositions.ContainingProject != _appPositions.ApplicationProject;
		}



		// ANALOGOUS: Ampel80 NextObjectPositions, OurObjectPositions    ObjectManager.m_pObjectIterator, ObjectHandler.InvalidateIterators
		private void MyRawMoveNext()
		{
			// Start by advancing a crossreference:
			if (!_enumCob.MoveNext())
			{
				// Running out of any enumerator clears _bValid, and all three are still advanced
				// so they stay in step.
				_bValid = false;
			}
			if (!_enumPos.MoveNext())
			{
				_bValid = false;
			}
			if (!_enumAttr.MoveNext())
			{
				_bValid = false;
			}
			// At this point: _bValid==false <=> !Valid.
		}

		// In   iterate each object          Out   pObject, pPositions, pAttribs
		internal bool MoveNext(bool bAlsoMalformatted = false)
		{
			// ANALOGOUS: Ampel80 AccessMemberInformation(pObjMgr->GetNextObjPosition());
			MyRawMoveNext();

			while (Valid)
			{
				// Correct User Input (by default)
				if (bAlsoMalformatted)
				{
					return true;
				}

				// ANALOGOUS: Ampel80 (pCurrObjMemberInformation->m_MemberProperty 1b FORMATINFO_PROPERTY_UP_ON_USE)
				// ANALOGOUS: Ampel80 (pCurentObjMemberInformation->HasBeenFormattedWithForwardVersion 2^11)
				IFormatReport fr = PObject.FormatReport;
				// By default, objects that reported a malformat or contain incompatible forward
				// codes are skipped.
				if (!fr.ReportedMalformat && !fr.EncounteredIncompatFwdNewCodes)
				{
					return true;
				}

				// Skip this object
				MyRawMoveNext();
			}

			return false;
		}

		/*ANALOGOUS: Ampel80 Counterpart to GetFirstInstance.c */
		internal bool MoveToNextMatchingIec(Same sm, string stObj, bool bAlsoMalformatted)
		{
			// Moves before testing, so the current object is never matched again and repeated
			// calls yield successive matches.
			MoveNext(bAlsoMalformatted);

			while (Valid)
			{
				if (PIdentifier.IsMatchingIec(sm, stObj))
				{
					return true;
				}

				MoveNext(bAlsoMalformatted);
			}

			return false;
		}
	}
}
