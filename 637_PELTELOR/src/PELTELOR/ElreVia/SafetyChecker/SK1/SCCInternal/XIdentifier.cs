using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.FormatLibKeelAsn;
using PELTELOR.ElreVia.Core;
using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Semantic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Syntax;
using Rules = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Rules;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
	// Identifier augmented with caches and other attributes.

	[ConditionalActivateMessages("AP.Safety")]
	internal class XIdentifier
	{
		private const string ST_WILDCARD = "$";

		private string _stUnexpanded;
		private string _stVisibleName;
		private string _stResolutionNF;
		private string _stUniquenessNF;
		private string _stSignificantNF;

		// DONE:REQ-2178-SecurityApproval:If CmpSafetySK1, see feature "Restrict the identifier length" and "Case sensitivity of identifiers"
		// ANALOGOUS: Normlization procedure for RTS-resolution as in CmpSafetySL
		// DIRECTDEPS Order
		internal XIdentifier(string stStringEntry, string stObjectName, int nSignificantCharacters)
		{
			_stUnexpanded = stStringEntry;

			// Every "$" in the entry is replaced by the containing object's name, so the visible
			// name and all three normal forms are derived from the expanded text, never from the
			// raw entry.
			_stVisibleName = _stUnexpanded.Replace(ST_WILDCARD, stObjectName);

			// ANALOGOUS: Ampel80 CurrentRTSResolutionFlag = 2
			// CHECKED=2013-07-15 -- SimulationRTS still equal
			// Old safety used RTD ResolutionFlag = 0 and non-IEC languages, therefore special treament for "#" and "$"
			_stResolutionNF = Rules.RTSResolutionNF(_stVisibleName);
			// DONTCARE: REQ-2273: no change in source, only in documentation, i.e. the additional equality #abc#=$#abc$ from XPath
			// ANALOGOUS: Replicates effect of simulation RTS differences with previous fwd code implementations (most CRC values differ anyway.)

			// ANALOGOUS: Ampel80 CurrentRTSUnicityFlag
			// CHECKED=1 -- SimulationRTS still equal
			_stUniquenessNF = Rules.UniquenessNF(_stVisibleName);

			// ANALOGOUS: Ampel80 NCC_signif[0]
			// CHECKED=40 -- SimulationRTS still equal
			_stSignificantNF = Rules.SignificantNF(_stVisibleName, nSignificantCharacters);
		}

		internal string Unexpanded
		{
			get => _stUnexpanded;
		}

		internal string VisibleName
		{
			get => _stVisibleName;
		}

		/// <summary>
		/// Resolution selects the resolution form and every other value of Same selects the
		/// uniqueness form; dictionaries keyed by this must be built with the same choice.
		/// </summary>
		internal string IecMatchKey(Same sm)
			=> sm == Same.Resolution ? _stResolutionNF : _stUniquenessNF;

		internal bool IsMatchingIec(Same sm, XIdentifier ident)
			=> sm == Same.Resolution ? _stResolutionNF == ident._stResolutionNF : _stUniquenessNF == ident._stUniquenessNF;

		internal bool IsMatchingIec(Same sm, string stAny)
			=> sm == Same.Resolution ? _stResolutionNF == Rules.RTSResolutionNF(stAny) : _stUniquenessNF == Rules.UniquenessNF(stAny);

		// Used for scope validation
		internal static bool IsSameResolution(string stName1, string stName2)
		{
			// Both names are normalized with the resolution rule only; no "$" expansion happens
			// here, unlike in the constructor.
			stName1 = Rules.RTSResolutionNF(stName1);
			stName2 = Rules.RTSResolutionNF(stName2);
			return stName1 == stName2;
		}

		// CHECKED=applicable to 40 characters ReSpecNC
		internal string SignificanceMatchKey
		{
			get => _stSignificantNF;
		}

		// Used for identification of missing variable declarations in POUs: The one appearing in DeclarationAttributes.VarIdent
		// We need this bifurcation here to avoid explicit use of   Identifier.GetNormalform()
		internal bool IsMatchingSignificant(XIdentifier ident)
			=> _stSignificantNF == ident._stSignificantNF;

		// ANALOGOUS: Ampel80 Error_RTS_unicity_on_significance, Error_RTS_signif_zero
		// Terminology: distinct_variables := for NameCache0 variables without "$" and NameCache1 variables with "$". if the wild variables are included, we may receive non-distinct extended variables.
		// Variables in the same POU differing only by case are just ignored, because the last cases encountered are cached.
		// CHECKED=Applies That preproc_.... defines are not considered in translation unit range
		// DIRECTDEPS Order.m_pObjectHandler.m_pIdentifier.m_pstrIdentifier
		internal bool IsMatchingSignificant(string stAny, int nSignificantCharacters)
		{
			// The other name is cut with the caller's count, not the count this identifier was
			// built with, so passing a different count compares keys of different lengths.
			string stSignificant = Rules.SignificantNF(stAny, nSignificantCharacters);
			return _stSignificantNF == stSignificant;
		}
	}
}
