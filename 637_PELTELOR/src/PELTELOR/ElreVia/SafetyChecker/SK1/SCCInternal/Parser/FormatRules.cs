/*
 * Whitelist checks applied to decoded enum values while parsing. Each predicate accepts only the
 * members it lists and rejects everything else, including values that have no named member.
 * GenericIsKnownCode works for any enum by looking at its text form, while the other four are
 * switch tables for specific enum types. A new enum member therefore counts as unknown here until
 * it is added to the matching switch.
 */
using System;
using AP.Util;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	[ConditionalActivateMessages("AP.Safety")]
	internal static class FormatRules
	{
		/// <summary>
		/// Cached once when the class loads. The comparison in GenericIsKnownCode is by text, so a
		/// member with either of these names in any enum passed in counts as unknown.
		/// </summary>
		static private readonly string ENUMNONVAL_USAGEMASK = SafetyUseage.MASK.ToString();
		static private readonly string ENUMNONVAL_USERDEFTYPE = TypeClass.UserdefType.ToString();


		internal static bool GenericIsKnownCode(object enumval)
		{
			// Enum.ToString gives the decimal number when the value matches no named member, so a
			// leading digit or minus sign marks an undefined code; for example, an unnamed value 7
			// gives "7" and returns false.
			string val = enumval.ToString();
			return (
				Char.IsLetter(val[0]) &&
				(val != ENUMNONVAL_USERDEFTYPE) &&
				(val != ENUMNONVAL_USAGEMASK)
				);
		}

		internal static bool IsKnownOpCode(SafetyOpCodes op)
		{
			// Members not listed below return false, whether or not the enum defines them.
			switch (op)
			{

				case SafetyOpCodes.EndOfCode:
				case SafetyOpCodes.NetworkHead:
				case SafetyOpCodes.Label:
				case SafetyOpCodes.CondReturn:
				case SafetyOpCodes.CondJump:
				case SafetyOpCodes.PushVal:
				case SafetyOpCodes.PushAdr:
				case SafetyOpCodes.PushVar:
				case SafetyOpCodes.CopyVar:
				case SafetyOpCodes.PopVar:
				case SafetyOpCodes.CallPou:
				case SafetyOpCodes.IecNot:
				case SafetyOpCodes.IecAnd:
				case SafetyOpCodes.IecOr:
				case SafetyOpCodes.IecXor:
				case SafetyOpCodes.IecAdd:
				case SafetyOpCodes.IecSub:
				case SafetyOpCodes.IecMul:
				case SafetyOpCodes.IecDiv:

				case SafetyOpCodes.IecSel:
				case SafetyOpCodes.MuxIf:
				case SafetyOpCodes.MuxEnd:
				case SafetyOpCodes.Eq:
				case SafetyOpCodes.Ne:
				case SafetyOpCodes.Lt:
				case SafetyOpCodes.Le:
				case SafetyOpCodes.Gt:
				case SafetyOpCodes.Ge:

				case SafetyOpCodes.ToBool:
				case SafetyOpCodes.NormVal:
				case SafetyOpCodes.ChkVal:
				case SafetyOpCodes.EmptyPin:
				case SafetyOpCodes.CallBegin:

				case SafetyOpCodes.CallEnd:
				case SafetyOpCodes.ErrOp:

				case SafetyOpCodes.Crc:
				case SafetyOpCodes.Title:
				case SafetyOpCodes.Comment:

					return true;

				default:
					return false;

			}
		}

		internal static bool IsKnownScopeBase(ScopeBase sb)
		{
			switch (sb)
			{
				case ScopeBase.VAR_STATIC:
				case ScopeBase.VAR_EXTERNAL:
				case ScopeBase.VAR:
				case ScopeBase.VAR_INPUT:
				case ScopeBase.VAR_OUTPUT:
				case ScopeBase.VAR_IN_OUT:
				case ScopeBase.VAR_SUB:
				case ScopeBase.VAR_GLOBAL:
				case ScopeBase.VAR_GLOBAL_OUTSIGN:

					return true;

				default:
					return false;
			}
		}

		internal static bool IsKnownScopeModifier(ScopeModifier mod)
		{
			switch (mod)
			{
				case ScopeModifier.NORMAL:
				case ScopeModifier.CONSTANT:
				case ScopeModifier.IOIN:
				case ScopeModifier.IOOUT:
				case ScopeModifier.IOAPI:
				case ScopeModifier.SYSONLY:

					return true;

				default:
					return false;
			}
		}

		internal static bool IsKnownAndPredefType(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.BOOL:
				case TypeClass.SAFEBOOL:
				case TypeClass.BYTE:
				case TypeClass.SAFEBYTE:
				case TypeClass.WORD:
				case TypeClass.SAFEWORD:
				case TypeClass.INT:
				case TypeClass.SAFEINT:
				case TypeClass.DWORD:
				case TypeClass.SAFEDWORD:
				case TypeClass.TIME:
				case TypeClass.SAFETIME:
				case TypeClass.DINT:
				case TypeClass.SAFEDINT:

					return true;

				default:
					return false;
			}
		}

	}
}
