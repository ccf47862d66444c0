namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using PELTELOR.ElreVia.ActiveMessageStorage;
    using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
	using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
	using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
	using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions.Restrictions;

	
	[ConditionalActivateMessages("AP.Safety")]
	internal static class Rules
	{
		/******* Normalisierungen für section 2.4.3. Unicode, Escape, Unterstrich *******/

		private const char ESCAPE_OPEN = '`';
		private const char ESCAPE_CLOSE = '`';
		/// <summary>
		/// A backtick opens an escape; the first of these characters after it must be the closing
		/// backtick, so line breaks and NUL never sit inside an escape.
		/// </summary>
		private readonly static char[] ESCAPE_NOT_INSIDE = { ESCAPE_OPEN, '\r', '\n', '\0' };
		private const char CH_UNDERSCORE = '_';
		private const String ST_DOUBLE_UNDERSCORE = "__";

		// CHARs von '0' bis '9' und von 'a' bis 'z' und von 'A' bis 'Z' sind isomorph
		private const char DIGIT_MIN = '0';
		private const char DIGIT_MAX = '9';
		private const char LOWER_MIN = 'a';
		private const char LOWER_MAX = 'z';
		private const char UPPER_MIN = 'A';
		private const char UPPER_MAX = 'Z';


		/******* Grenzen von Werten elementarer Datentypen *******/

		private const long BOOL_MIN = 0 ;
		private const long BOOL_MAX = 1 ;
		private const long BYTE_MIN = 0 ;
		private const long BYTE_MAX = 255 ;
		private const long INT_MIN = -32768 ;
		private const long INT_MAX = 32767 ;
		private const long WORD_MIN = 0 ;
		private const long WORD_MAX = 65535 ;
		private const long DINT_MIN = -2147483648 ;
		private const long DINT_MAX = 2147483647 ;
		private const long DWORD_MIN = 0 ;
		private const long DWORD_MAX = 4294967295 ;
		private const long TIME_MIN = 0 ;
		private const long TIME_MAX = 4294967295 ;


		/******* Kompletter oder partieller IEC-Bezeichner *******/

		/// <summary>
		/// Prüft, ob einer Namensgebung der Kategorie Variablenname oder Labelname oder Programmorganisationseinheitname entspricht
		/// </summary>
		internal static bool IsVarOrLabelIdentifier (string st, String errkeyXNotIdent, out String errkeyXNotValid)
		{
			if (st == null)
				throw new ArgumentNullException("st") ;
			if (errkeyXNotIdent == null)
				throw new ArgumentNullException("errkeyXNotIdent") ;

			// The form check runs first, so a malformed name always reports the caller's key and
			// never a reserved-word key.
			if (!MyIsFormOfFENVAVELIdentifier(st))
			{
				errkeyXNotValid = errkeyXNotIdent ;
				return false;
			}

			if (MyIsSysonlyIdent(st))
			{
				errkeyXNotValid = "L02_s3s_IdentXOnlySystemUse";
				return false;
			}
			
			{ String dummy ;
			if (ReservedNames.ClassifyReservedElementaryTypeName(st, out dummy)
			 || ReservedNames.ClassifyReservedFbName(st, out dummy)
			 || ReservedNames.ClassifyReservedOther(st, out dummy))
			{
				errkeyXNotValid = "L03ac_L04_L10_L12_ReservedXUsedAsIdentifier";
				return false ;
			} }

			errkeyXNotValid = null;

			return true ;
		}


		/// <summary>
		/// Prüft, ob einer Namensgebung der Kategorie <c>fbRefname</c> entspricht
		/// </summary>
		internal static bool IsFbrefIdentifier (SafetyCodeLevel level, string st, String errkeyXNotIdent, out String errkeyXNotValid)
		{
			if (st == null)
				throw new ArgumentNullException("st") ;
			if (errkeyXNotIdent == null)
				throw new ArgumentNullException("errkeyXNotIdent") ;

			// Every level except Basic and Extended, including Implicit, skips the underscore rule
			// below.
			bool bOtherLevel = level != SafetyCodeLevel.Basic && level != SafetyCodeLevel.Extended ;

			if (!MyIsFormOfFENVAVELIdentifier(st))
			{
				errkeyXNotValid = errkeyXNotIdent ;
				return false ;
			}

			if (!bOtherLevel && MyIsSysonlyIdent(st))
			{
				errkeyXNotValid = "L02_s3s_IdentXOnlySystemUse";
				return false;
			}

			{ String dummy ;
			// Function block names are not checked here, so a reference may carry a standard FB
			// name such as "TON".
			if (ReservedNames.ClassifyReservedElementaryTypeName(st, out dummy)
			 || ReservedNames.ClassifyReservedOther(st, out dummy))
			{
				errkeyXNotValid = "L03ac_L04_L10_L12_ReservedXUsedAsIdentifier";
				return false ;
			} }

			errkeyXNotValid = null;

			return true ;
		}


		/// <summary>
		/// Prüft, ob einer Namensgebung der Kategorie <c>objname</c> entspricht
		/// </summary>
		internal static bool IsObjnameIdentifier (SafetyCodeLevel level, string st, out String errkeyXNotValid)
		{
			if (st == null)
				throw new ArgumentNullException("st") ;

			bool extImplicit = (level == SafetyCodeLevel.Implicit) ;

			bool bOtherLevel = level != SafetyCodeLevel.Basic && level != SafetyCodeLevel.Extended ;

			// At the Implicit level the form check is skipped entirely; a failed form check yields
			// a null key, so the caller must supply its own message.
			if (!extImplicit && !MyIsFormOfFENVAVELIdentifier(st))
			{
				errkeyXNotValid = null;
				return false ;
			}

			if (!bOtherLevel && MyIsSysonlyIdent(st))
			{
				errkeyXNotValid = "L02_s3s_IdentXOnlySystemUse";
				return false;
			}

			{ String dummy ;
			// FB names count as reserved object names only at Basic and Extended.
			if (ReservedNames.ClassifyReservedElementaryTypeName(st, out dummy)
			 || (!bOtherLevel && ReservedNames.ClassifyReservedFbName(st, out dummy))
			 || ReservedNames.ClassifyReservedOther(st, out dummy))
			{
				errkeyXNotValid = "L03b_L04_ReservedXUsedAsObjectname";
				return false;
			} }

			errkeyXNotValid = null;

			return true ;
		}


		/// <summary>
		/// Prüft, ob ein Bezeichner mit einem Unterstrich beginnt und damit der Systemverwendung vorbehalten ist
		/// </summary>
		private static bool MyIsSysonlyIdent (string st)
		{
			bool result = (st.StartsWith("_")) ;
			return result ;
		}


		/// <summary>
		/// Prüft, ob die als Parameter gegebene Zeichenkette Teilzeichenkette eines IEC61131-Bezeichners ist
		/// </summary>
		/// <param name="st">
		/// Zu untersuchende Zeichenkette
		/// </param>
		/// <param name="bFromBegin">
		/// Nur Teilzeichenketten zulassen, die von sich aus am Beginn des gesamten IEC-Bezeichners sein können
		/// </param>
		/// <param name="bUntilEnd">
		/// Nur Teilzeichenketten zulassen, die von sich aus am Ende des gesamten IEC-Bezeichners sein können
		/// </param>
		/// <returns>
		/// <c>true</c>, wenn <c>st</c> Teilzeichenkette eines IEC61131-Bezeichners ist; sonst <c>false</c>
		/// </returns>
		internal static bool MyIsSubstringOfIEC61131Identifier (string st, bool bFromBegin, bool bUntilEnd)
		{
			// Empty fragments never qualify. "__" is rejected anywhere, but a single underscore
			// may start a fragment and may not end it when bUntilEnd is set.
			bool result =
				st.Length != 0
				&& (!bFromBegin || MyIsIecIdentifierFront(st[0]))
				&& (!bUntilEnd || MyIsIecIdentifierBack(st[st.Length - 1]))
				&& Array.TrueForAll(st.ToCharArray(), MyIsIecIdentChar)
				&& !st.Contains(ST_DOUBLE_UNDERSCORE) ;
			return result ;
		}


		/// <summary>
		/// Prüft, ob die als Parameter gegebene Zeichenkette formal einem FENVAVEL-Bezeichner entspricht
		/// </summary>
		/// <remarks>
		/// <para>
		/// Ein formal korrekter FENVAVEL-Bezeichner ist eine Zeichenkette, deren
		/// Abschnitte außerhalb von Escapesequenzen für
		/// <c>MyIsSubstringOfIEC61131Identifier</c> wahr werden und deren
		/// Escapesequenzen geschlossen sind und keine Zeilenumbrüche oder
		/// Nullzeichen enthalten
		/// </para>
		/// </remarks>
		internal static bool MyIsFormOfFENVAVELIdentifier (string st)
		{
			// Walks the string as alternating plain and escaped sections; each plain section must
			// be a valid IEC fragment, and only the first may be checked as an identifier start.
			int iStart = 0 ;
			int iEnd = st.Length ;

			if (iEnd == 0)
				return false ;

			while (true)
			{
				int iOpen = st.IndexOf(ESCAPE_OPEN, iStart) ;
				// No further escape: the rest must also be able to end an identifier. Example:
				// "a`x y`" ends here with iStart == 6 and returns true via the check at 247
				// instead.
				if (iOpen == -1)
					return MyIsSubstringOfIEC61131Identifier(st.Substring(iStart), iStart == 0, true) ;

				// A plain section directly before an escape need not end with a letter or digit,
				// so bUntilEnd is false; "a_`b`" passes.
				if (iOpen > iStart)
					if (!MyIsSubstringOfIEC61131Identifier(st.Substring(iStart, iOpen - iStart), iStart == 0, false))
						return false ;

				int iClose = st.IndexOfAny(ESCAPE_NOT_INSIDE, iOpen + 1) ;
				if (iClose == -1)
					return false ;
				// The first stop was a line break or NUL rather than the closing backtick, so the
				// escape is unterminated or holds a forbidden character.
				if (st[iClose] != ESCAPE_CLOSE)
					return false ;

				iStart = iClose + 1 ;
				// The string ends with a closed escape, so no trailing plain section remains to
				// check.
				if (iStart >= iEnd)
					return true ;
			}
		}


		/******* Normalisierungen für section 2.4.7.4. *******/

		/// <summary>
		/// Normalisiert einen Bezeichner <c>st</c> für den Namensauflösungsvergleich
		/// </summary>
		/// <remarks>
		/// <para>
		/// Normalisiert einen Bezeichner <c>st</c> für den Namensauflösungsvergleich unter Berücksichtigung des Abschnitts 2.4.7.4. der Norm. Das bedeutet unter anderem ganz konkret Kleinschreschreibung der ASCII-Buchstaben und keine Normalisierung von Escapesequenzen.
		/// </para>
		/// </remarks>
		internal static String RTSResolutionNF (String st)
		{
			// Without an escape, the whole string is lowered invariantly; with one, only ASCII
			// 'A'..'Z' are lowered, so non-ASCII characters inside escapes keep their case.
			if (st.IndexOf(ESCAPE_OPEN) == -1)
			{
				return st.ToLowerInvariant() ;
			}

			StringBuilder result = new StringBuilder(st.Length) ;
			foreach (char c in st)
				if (c >= UPPER_MIN && c <= UPPER_MAX)
					result.Append(Char.ToLowerInvariant(c)) ;
				else
					result.Append(c) ;
			return result.ToString() ;
		}


		/// <summary>
		/// Normalisiert einen Bezeichner <c>st</c> für den Eindeutigkeitsvergleich
		/// </summary>
		/// <remarks>
		/// <para>
		/// Normalisiert einen Bezeichner <c>st</c> für den Eindeutigkeitsvergleich unter Berücksichtigung des Abschnitts 2.4.7.4. der Norm. Das bedeutet unter anderem ganz konkret Normalisierung von Escapesequenzen und Kleinschreschreibung der ASCII-Buchstaben.
		/// </para>
		/// <para> </para>
		/// <para>
		/// Der Normalisierungsalgorithmus für den Eindeutigkeitsvergleich
		/// ergibt sich nach folgender Anleitung: Normalisiere in Anlehnung an
		/// ISO 10646. Wandle in Kleinschrift.
		/// </para>
		/// </remarks>
		internal static String UniquenessNF (String st)
		{
			// Without an escape no Unicode normalisation is applied; only escaped names go through
			// decomposition (FormD) before lowering.
			if (st.IndexOf(ESCAPE_OPEN) == -1)
			{
				return st.ToLowerInvariant() ;
			}

			// Compare Normalization Forms im standard C# API:
			// http://msdn.microsoft.com/en-us/library/f28k54b9.asp
			st = st.Normalize(NormalizationForm.FormD) ;
			return st.ToLowerInvariant() ;
		}


		/// <summary>
		/// Normalisiert einen Bezeichner <c>st</c> als signifikanten Bezeichner
		/// </summary>
		/// <remarks>
		/// Der Normalisierungsalgorithmus für den Namenssignifikanzvergleich
		/// ergibt sich nach folgender Anleitung: Normalisiere in Anlehnung an
		/// ISO 10646. Kürze auf signifikante Länge. Wandle in Kleinschrift.
		/// </remarks>
		internal static String SignificantNF (string st, int nSignificantCharacters)
		{
			// Zero or a negative count means no length limit and falls back to uniqueness
			// normalisation.
			if (nSignificantCharacters <= 0)
				return UniquenessNF(st);

			// Compare Normalization Forms im standard C# API:
			// http://msdn.microsoft.com/en-us/library/f28k54b9.asp
			st = st.Normalize(NormalizationForm.FormKD) ;
			if (st.Length > nSignificantCharacters)
				st = st.Remove(nSignificantCharacters) ;

			st = st.ToLowerInvariant() ;
			return st ;
		}


		/// <summary>
		/// Prüft, ob das Zeichen <c>c</c> in einem IEC 61131-Bezeichner zulässig ist
		/// </summary>
		private static bool MyIsIecIdentChar (char c)
		{
			return
				c >= LOWER_MIN && c <= LOWER_MAX
				|| c >= UPPER_MIN && c <= UPPER_MAX
				|| c >= DIGIT_MIN && c <= DIGIT_MAX
				|| c == CH_UNDERSCORE ;
		}


		/// <summary>
		/// Prüft, ob das Zeichen <c>c</c> am Beginn eines IEC 61131-Bezeichners stehen darf
		/// </summary>
		private static bool MyIsIecIdentifierFront (char c)
		{
			return
				c >= LOWER_MIN && c <= LOWER_MAX
				|| c >= UPPER_MIN && c <= UPPER_MAX
				|| c == CH_UNDERSCORE ;
		}


		/// <summary>
		/// Prüft, ob das Zeichen <c>c</c> am Ende eines IEC 61131-Bezeichners stehen darf
		/// </summary>
		private static bool MyIsIecIdentifierBack (char c)
		{
			return
				c >= LOWER_MIN && c <= LOWER_MAX
				|| c >= UPPER_MIN && c <= UPPER_MAX
				|| c >= DIGIT_MIN && c <= DIGIT_MAX ;
		}


		/******* Wertebereiche *******/

		/// <summary>
		/// Ermittelt, ob der Rohwert <c>rawvalue</c>, je nach Vorzeichenbehaftung der Typklasse erweitert, zum zulässigen Wertebereich des Datentyps passt
		/// </summary>
		internal static bool IsTableValueInRange (int rawvalue, TypeClass tc)
		{
			// Unsigned classes read the raw value as uint, so -1 becomes 4294967295 and fits DWORD
			// but not WORD.
			if (Typeclasses.IsSigned(tc))
				return IsUserValueInRange(rawvalue, tc) ;
			return IsUserValueInRange((uint) rawvalue, tc) ;
		}


		/// <summary>
		/// Ermittelt, ob der Wert <c>signextval</c> zum zulässigen Wertebereich des Datentyps passt
		/// </summary>
		internal static bool IsUserValueInRange (long signextval, TypeClass tc)
		{
			switch (tc)
			{
			  case TypeClass.BOOL:
			  case TypeClass.SAFEBOOL:
				return BOOL_MIN <= signextval && signextval <= BOOL_MAX ;
			  case TypeClass.BYTE:
			  case TypeClass.SAFEBYTE:
				return BYTE_MIN <= signextval && signextval <= BYTE_MAX ;
			  case TypeClass.INT:
			  case TypeClass.SAFEINT:
				return INT_MIN <= signextval && signextval <= INT_MAX ;
			  case TypeClass.WORD:
			  case TypeClass.SAFEWORD:
				return WORD_MIN <= signextval && signextval <= WORD_MAX ;
			  case TypeClass.DINT:
			  case TypeClass.SAFEDINT:
				return DINT_MIN <= signextval && signextval <= DINT_MAX ;
			  case TypeClass.DWORD:
			  case TypeClass.SAFEDWORD:
				return DWORD_MIN <= signextval && signextval <= DWORD_MAX ;
			  case TypeClass.TIME:
			  case TypeClass.SAFETIME:
				return TIME_MIN <= signextval && signextval <= TIME_MAX ;
			  default:
				// Only the listed elementary classes have ranges; any other class is an internal
				// error, not a false result.
				throw new InternalLogicErrorException(CodesClass.PredefTypes);
			}
		}


		/******* Typklassen *******/

		/// <summary>
		/// Prüft, ob eine Typausprägung <c>tc</c> vom PLCopen-kompatiblen XML-Codegenerator uneingeschränkt unterstützt wird
		/// </summary>
		/// <remarks>
		/// Uneingeschränkt erlaubt sind nur BOOL, WORD, INT, DINT und TIME samt ihren SAFE-Typausprägungen.
		/// </remarks>
		internal static bool StrictPlcopenValueTypeAllowed (TypeClass tc)
		{
			return PlcopenValueTypeAllowed(false, false, tc) ;
		}


		/// <summary>
		/// Prüft, ob eine Typausprägung <c>tc</c> vom PLCopen-kompatiblen XML-Codegenerator in einer bestimmten Einstellungskonstellation unterstützt wird
		/// </summary>
		/// <remarks>
		/// BYTE und DWORD samt ihren SAFE-Typausprägungen sind nur für Initialwerte im erweiterten Modus erlaubt.
		/// </remarks>
		internal static bool PlcopenValueTypeAllowed (
			bool bInitval,
			bool bExtended,
			TypeClass tc)
		{
			switch (tc)
			{
			  case TypeClass.BOOL:
			  case TypeClass.SAFEBOOL:
			  case TypeClass.WORD:
			  case TypeClass.SAFEWORD:
			  case TypeClass.INT:
			  case TypeClass.SAFEINT:
			  case TypeClass.TIME:
			  case TypeClass.SAFETIME:
			  case TypeClass.DINT:
			  case TypeClass.SAFEDINT:
				return true ;
			  case TypeClass.BYTE:
			  case TypeClass.SAFEBYTE:
			  case TypeClass.DWORD:
			  case TypeClass.SAFEDWORD:
				return bInitval && bExtended ;
			  default:
				return false ;
			}
		}


		/// <summary>
		/// Prüft, ob ein Konvertierungsdatenfluss <c>tcIn → tcOut</c> mit einer bestimmten Objekttklasse und Sicherheitsprogrammiersprachstufe prinzipiell zugelässig ist
		/// </summary>
		internal static bool PlcopenAllowsConversion (
			SafetyObjectType otype,
			SafetyCodeLevel level,
			TypeClass tcIn,
			TypeClass tcOut,
			out String errkeyOpX)
		{
			String errkeyDummy ;
			Encode encodeDummy ;
			// Basic forbids every conversion; levels other than Basic and Extended allow every
			// conversion without further checks.
			switch (level)
			{
			  case SafetyCodeLevel.Basic:
				errkeyOpX = "L41_bas_NoOpX_OnlyAndOr" ;
				return false;
			  case SafetyCodeLevel.Extended:
				// Identity conversions and any SAFE side are refused at Extended.
				if (tcIn == tcOut || Typeclasses.IsSafe(tcIn) || Typeclasses.IsSafe(tcOut))
				{
					errkeyOpX = "L40_OpXNotAllowed" ;
					return false;
				}
				// At least one side must be strictly supported, an unsupported input needs a
				// bit-preserving conversion, and a Boolean input may not go to an unsupported
				// output.
				if (!(StrictPlcopenValueTypeAllowed(tcIn) || StrictPlcopenValueTypeAllowed(tcOut))
				 || !(StrictPlcopenValueTypeAllowed(tcIn) || Typeclasses.ConversionPreservesBits(tcIn, tcOut))
				 || (!StrictPlcopenValueTypeAllowed(tcOut) && Typeclasses.IsAnyBoolean(tcIn)))
				{
					errkeyOpX = "L40_OpXNotAllowed" ;
					return false;
				}
				// An input of BYTE or DWORD is only reachable if this object may import it as a
				// normal VAR_EXTERNAL input global; otherwise the key points to extended programs.
				if (!StrictPlcopenValueTypeAllowed(tcIn)
				 && (!RestrictScopes.IsBaseScopeAllowed(ScopeBase.VAR_EXTERNAL, otype, level, out errkeyDummy, out encodeDummy)
				   || !RestrictModifiers.IsScopeModifierAllowed(ScopeBase.VAR_EXTERNAL, ScopeModifier.NORMAL, level, out errkeyDummy, out encodeDummy)
				   || !Plcopen.PredeftypeAllowsExtendedImportOfGlobal(ScopeModifier.IOIN, tcIn)))
				{
					errkeyOpX = "L42_s3s_ConvXOnlyInExtProg" ;
					return false;
				}
				// Same condition for an unsupported output, checked as an output global.
				if (!StrictPlcopenValueTypeAllowed(tcOut)
				 && (!RestrictScopes.IsBaseScopeAllowed(ScopeBase.VAR_EXTERNAL, otype, level, out errkeyDummy, out encodeDummy)
				   || !RestrictModifiers.IsScopeModifierAllowed(ScopeBase.VAR_EXTERNAL, ScopeModifier.NORMAL, level, out errkeyDummy, out encodeDummy)
				   || !Plcopen.PredeftypeAllowsExtendedImportOfGlobal(ScopeModifier.IOOUT, tcOut)))
				{
					errkeyOpX = "L42_s3s_ConvXOnlyInExtProg" ;
					return false;
				}
				errkeyOpX = null;
				return true;
			}
			errkeyOpX = null;
			return true;
		}


	}
}
