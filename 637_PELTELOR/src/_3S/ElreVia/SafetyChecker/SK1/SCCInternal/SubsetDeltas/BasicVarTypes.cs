/*
 * Supplies the Basic level's answers to the ISubsetVarTypes checks for TIME, WORD, BYTE/DWORD and
 * numeric variables. Each answer is either null, meaning the declaration or access is allowed, or
 * a diagnostic message key. One shared instance is exposed through Delta, and every member maps
 * its flags directly to null or a fixed key.
 */
namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas
{
	using PELTELOR.ElreVia.ActiveMessageStorage;
    using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Database;
	using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
	using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
	using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Semantics;
	using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;

	using VarMods = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.Restrictions;


	[ConditionalActivateMessages("AP.Safety")]
	internal class BasicVarTypes
		: ISubsetVarTypes
	{
		/// <summary>
		/// Created at type initialization; with the constructor private, Delta always returns this
		/// one instance.
		/// </summary>
		private static ISubsetVarTypes s_singleton = new BasicVarTypes();
		private BasicVarTypes()
		{
		}

		public static ISubsetVarTypes Delta
		{
			get
			{
				return s_singleton;
			}
		}

		// TIME_SUBSET_BASIC

		public string ChkTimeVarForbiddenScope
		{
			get
			{ return "V54_bas_TimeOnlyConstFbIn_XMustBeCI";
			}
		}

		public string ChkTimeVarGlobalAtIO ()
		{
			return "V54_bas_TimeOnlyConstFbIn_XMustBeCI";
		}

		public string ChkTimeVarGlobalNonIO (bool bConstDefn)
		{
			// A global TIME variable outside I/O passes only when it is defined as a constant.
			return bConstDefn ? null : "V54_bas_TimeOnlyConstFbIn_XMustBeCI";
		}

		public string ChkTimeVarLocal (bool bConstDefn)
		{
			return bConstDefn ? null : "V54_bas_TimeOnlyConstFbIn_XMustBeCI";
		}

		public string ChkTimeVarAccessOutput (bool bConstDefn)
		{
			return bConstDefn ? null : "I67d_bas_CannotReadOutputXTypeY";
		}

		/// <summary>
		/// Writing a TIME input is allowed only when a constant is assigned.
		/// </summary>
		public string ChkTimeVarAccessInput (bool bAssignConst)
		{
			return bAssignConst ? null : "I66e_bas_CanOnlyWriteConstantsToInputXTypeY";
		}

		// WORD_SUBSET_BASIC

		public string ChkWordVarForbiddenScope
		{
			get
			{ return "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
			}
		}

		public string ChkWordVarGlobalAtIO (bool bAtOut)
		{
			// A global WORD variable at I/O is allowed only on an output.
			return bAtOut ? null : "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
		}

		public string ChkWordVarGlobalNonIO (bool bConstDefn)
		{
			return bConstDefn ? null : "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
		}

		public string ChkWordVarLocal (bool bConstDefn)
		{
			return bConstDefn ? null : "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
		}

		public string ChkWordVarOwnInput ()
		{
			return "V53_bas_WordOnlyDiagOut_XMustBeCOioO";
		}

		public string ChkWordVarAccessInput ()
		{
			return "I66c_bas_CannotWriteInputXTypeY";
		}

		// BYTE_SUBSET_BASIC

		public string ChkByteDwordVarNonsubDecl (bool bAtIO)
		{
			// bAtIO does not affect the result; every call yields the key.
			return "V57_bas_VarXTypeYNotAllowed";
		}

		public string ChkByteDwordVarAccessSub ()
		{
			return "I66c_I67c_bas_AccessXTypeYNotAllowed";
		}

		public string ChkNumericVarNonsubDecl (bool bConstDefn)
		{
			// Only constant definitions of numeric variables pass.
			return bConstDefn ? null : "V52_bas_IntvarXOnlyConstant";
		}
	}
}
