using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Semantic;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
	// ANALOGOUS: CmpSafetySLHelpers.cs
	// ANALOGOUS: CDaF+Ampel80.cs NameCache0, TraceVarCore, ConstructionARefOfAggregatePou
	[ConditionalActivateMessages("AP.Safety")]
	internal class DeclarationAttributes : IPositionProvider, ITypeProvider, IScopeProvider
	{
		private XIdentifier _identVarname;

		// NOTE:CDaF253 Should be set-once, however such a statement implies sequential programming and might invalidate a miguided lazy-call implementation.
		private _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition _declpos;
		// NOTE:CDaF253 Should be set-once, however such a statement implies sequential programming and might invalidate a miguided lazy-call implementation.
		private FullScope _scopeInDeclEntry;
		// NOTE:CDaF253 Should be set-once, however such a statement implies sequential programming and might invalidate a miguided lazy-call implementation.
		private string _stEffectiveTypename;
		// NOTE:CDaF253 Should be set-once, however such a statement implies sequential programming and might invalidate a miguided lazy-call implementation.
		private TypeClass _tcEffective;
		// NOTE:CDaF253 Should be set-once, however such a statement implies sequential programming and might invalidate a miguided lazy-call implementation.
		private AbstractObjectProvider _oproDefnOfInsttype;
		// NOTE:CDaF253 Should be set-once, however such a statement implies sequential programming and might invalidate a miguided lazy-call implementation.
		private DeclarationAttributes _attrResolvedGlobal;
		// NOTE:CDaF253 Should be set-once, however such a statement implies sequential programming and might invalidate a miguided lazy-call implementation.
		private DeclarationAttributes _attrAggregateRef;
		// NOTE:CDaF253 Should be set-once, however such a statement implies sequential programming and might invalidate a miguided lazy-call implementation.
		private DeclarationAttributes _attrElementInAggregateType;

		// Set by the imported POU (which belongs to the read global's implementation)
		private int _nImported;
		private int _nReads;
		private int _nAssignAndAdr;
		private int _nCalls;

		// This is an element of the trace: There exists a prior instruction that jumps to it. (2a) is satisfied.
		private _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition _posFirstReadUse;
		// This is an element of the trace: There exists a prior instruction that jumps to it. (2b) is satisfied.
		private _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition _posFirstLValueUse;
		// This is an element of the trace: There exists a prior instruction that jumps to it. (2c) is satisfied.
		private _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition _posFirstCalleeUse;
		// This is an element of the trace: There exists a prior instruction that jumps to it. (2c) is satisfied and the call is not implicit.
		private _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition _posFirstCalleeUseInUserCode;

		internal XIdentifier VarIdent
		{
			get => _identVarname;
		}

		internal DeclarationAttributes(DeclarationEntry entry, ICodeObject o, int nSignificantCharacters)
		{
			// The scope read here is provisional; InitializeFromDeclaration overwrites it with the
			// scope of the declaration provider.
			_scopeInDeclEntry = entry.Scope;

			string stStringEntry = o.StringTable.GetString(entry.VarnameID);
			string stObjectName = o.ObjectMetaInfo.ObjectName;
			// The name is looked up in the object's own string table, so the entry's VarnameID
			// only has meaning within that object.
			_identVarname = new XIdentifier(stStringEntry, stObjectName, nSignificantCharacters);
		}

		private DeclarationAttributes(FullScope scope, XIdentifier ident)
		{
			_scopeInDeclEntry = scope;
			_identVarname = ident;
		}


		internal DeclarationAttributes RedirectAggregateToPou(AbstractObjectProvider oproCalledPou, DeclarationAttributes attrElemInPou)
		{
			if (oproCalledPou == null)
			{
				throw new ArgumentNullException(nameof(oproCalledPou));
			}
			if (attrElemInPou == null)
			{
				throw new ArgumentNullException(nameof(attrElemInPou));
			}

			// NOTE: Copy a place to split away common information from block information;
			DeclarationAttributes attr = new DeclarationAttributes(_scopeInDeclEntry, _identVarname);

			// FOREIGN-ACCESS: _declpos, _scopeInDeclEntry,   _oproDefnOfInsttype,    _attrResolvedGlobal;
			attr._declpos = _declpos;
			attr._oproDefnOfInsttype = _oproDefnOfInsttype;
			attr._attrResolvedGlobal = _attrResolvedGlobal;


			if (_attrAggregateRef == null)
			{
				attr._attrAggregateRef = null;
			}
			else
			{
				// The aggregate link is shallow-copied before its instance type is replaced;
				// changing the original would redirect every other user of that aggregate.
				attr._attrAggregateRef = (DeclarationAttributes)_attrAggregateRef.MemberwiseClone();
				// IMPROVE: This is dirty, but we exceptionally have a choice: callee or callee-of-aggregate POU definition.
				attr._attrAggregateRef._oproDefnOfInsttype = oproCalledPou;
			}

			// Type name and type class come from the element in the called POU, replacing whatever
			// this declaration carried.
			attr._attrElementInAggregateType = attrElemInPou;

			attr._tcEffective = attrElemInPou._tcEffective;

			attr._stEffectiveTypename = attrElemInPou._stEffectiveTypename;

			return attr;
		}

		internal void InitializeFromDeclaration(AbstractDeclarationProvider dpro)
		{
			_declpos = dpro.PPosition;
			_scopeInDeclEntry = dpro.PEntry.Scope;
			dpro.PEntryTypeAndValue(out _stEffectiveTypename, out _tcEffective, out _);
		}

		internal void SetUserDefinitionOfInsttype(AbstractObjectProvider oproInsttype)
		{
			_oproDefnOfInsttype = oproInsttype;
		}


		internal void SetResolvedRefOfGlobal(DeclarationAttributes attrGlobal)
		{
			// Each call adds one to the global's import count, so linking the same pair twice
			// counts as two imports.
			attrGlobal._nImported++;
			_attrResolvedGlobal = attrGlobal;
		}


		internal void SetResolvedRefOfAggregate(DeclarationAttributes attrAggInst, string stAggElem)
		{
			// The aggregate link is stored even when it is null or has no instance type; in those
			// cases the element and type fields keep their earlier values.
			_attrAggregateRef = attrAggInst;

			if (attrAggInst == null || attrAggInst._oproDefnOfInsttype == null)
			{
				// NOTE: We need no more information either;
			}
			else
			{
				DeclarationCursor dcur = new DeclarationCursor(attrAggInst._oproDefnOfInsttype);
				// The element is looked up by resolution form in the aggregate's type definition;
				// commented-out entries are not found.
				if (dcur.MoveToFirstResolution(stAggElem))
				{
					int _;

					_attrElementInAggregateType = dcur.PAttribs;

					dcur.PEntryTypeAndValue(out _stEffectiveTypename, out _tcEffective, out _);
				}
			}
		}


		public _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition PPosition
		{
			get => _declpos;
		}

		public string PTypename
		{
			get => _stEffectiveTypename;
		}

		public TypeClass PTypeclass
		{
			get => _tcEffective;
		}

		public AbstractObjectProvider PInsttype
		{
			get => _oproDefnOfInsttype;
		}

		public bool PIsElementary
		{
			get => PTypeclass != TypeClass.UserdefType;
		}

		public FullScope PDecl
		{
			get => _scopeInDeclEntry;
		}

		public FullScope PDefn
		{
			get
			{
				FullScope scope;

				if (_attrResolvedGlobal != null)
				{
					// A resolved global takes precedence over an aggregate element, and the
					// variable's own declaration scope is used only when neither link exists.
					scope = _attrResolvedGlobal._scopeInDeclEntry;
				}
				else if (_attrElementInAggregateType != null)
				{
					scope = _attrElementInAggregateType._scopeInDeclEntry;
				}
				else
				{
					scope = _scopeInDeclEntry;
				}

				return scope;
			}
		}


		// USE AttributeProviderExtension: pdr.PAttribs.VarExtGlobalNumLValueUses -> int
		internal int VarExtGlobalNumLValueUses
		{
			// Counts come from the resolved global, so every external reference to it contributes
			// its assignments, not just this one.
			get => _attrResolvedGlobal != null ? _attrResolvedGlobal._nAssignAndAdr : 0;
		}

		// USE AttributeProviderExtension: pdr.PAttribs.VarExtGlobalFirstLValueUse -> IPositionProvider;
		// SEE ErrorFormatting.WriteProblemFirstLValueUseIntro
		internal IPositionProvider VarExtGlobalFirstLValueUse
		{
			// Without a resolved global this gives null; with one whose first assignment is still
			// unset it gives a provider around a null position.
			get => _attrResolvedGlobal != null ? new PositionProvider(_attrResolvedGlobal._posFirstLValueUse) : null;
		}


		// USE AttributeProviderExtension: pdr.PAttribs.VarSubAggregateRef -> IdResolution.DeclarationAttributes;
		internal DeclarationAttributes VarSubAggregateRef
		{
			get => _attrAggregateRef;
		}

		// USE AttributeProviderExtension: pdr.PAttribs.VarSubTypeOfAggregate -> AbstractObjectProvider;
		internal AbstractObjectProvider VarSubTypeOfAggregate
		{
			get => _attrAggregateRef == null ? null : _attrAggregateRef._oproDefnOfInsttype;
		}

		// USE AttributeProviderExtension: pdr.PAttribs.VarSubPositionInAggregateType -> IPositionProvider;
		internal IPositionProvider VarSubPositionInAggregateType
		{
			get => _attrElementInAggregateType;
		}


		internal bool IsGlobalWithImports
		{
			get => _nImported > 0;
		}

		internal _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition FirstReadUse
		{
			get => _posFirstReadUse;
		}

		internal _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition FirstLValueUse
		{
			get => _posFirstLValueUse;
		}

		internal _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition FirstCalleeUse
		{
			get => _posFirstCalleeUse;
		}

		internal _3S.ElreVia.SafetyChecker.CodeChecker.SCCOutputPosition FirstCalleeUseInUserCode
		{
			get => _posFirstCalleeUseInUserCode;
		}


		internal void AddRead(IPositionProvider pp)
		{
			// Only the first position is kept; later reads raise the count but do not move the
			// recorded position.
			if (_posFirstReadUse == null)
			{
				_posFirstReadUse = pp.PPosition;
			}

			_nReads++;

			if (_attrResolvedGlobal != null)
			{
				// The read is forwarded to the global and to the aggregate instance, so their
				// counts include uses made through this reference.
				_attrResolvedGlobal.AddRead(pp);
			}

			if (_attrAggregateRef != null)
			{
				_attrAggregateRef.AddRead(pp);
			}
		}

		internal void AddLValueUse(IPositionProvider pp)
		{
			if (_posFirstLValueUse == null)
			{
				_posFirstLValueUse = pp.PPosition;
			}

			_nAssignAndAdr++;

			if (_attrResolvedGlobal != null)
			{
				// Assignments reach the resolved global only; the aggregate instance is not told
				// about them, unlike reads.
				_attrResolvedGlobal.AddLValueUse(pp);
			}
		}

		internal void AddCall(SafetyCodeLevel level, IPositionProvider pp)
		{
			if (_posFirstCalleeUse == null)
			{
				_posFirstCalleeUse = pp.PPosition;
			}

			// Implicit calls set the overall first call but never the first call in user code, so
			// the two positions can differ.
			if (_posFirstCalleeUseInUserCode == null && level != SafetyCodeLevel.Implicit)
			{
				_posFirstCalleeUseInUserCode = pp.PPosition;
			}

			_nCalls++;

			if (_attrResolvedGlobal != null)
			{
				_attrResolvedGlobal.AddCall(level, pp);
			}
		}
	}
}
