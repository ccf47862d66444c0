/*
 * Holds helpers for the unit conversion editor. GetSignatureForVariable finds which signature in a
 * chain of base signatures declares a given variable. The two replace helpers cut a range out of a
 * value string and insert a replacement. If the range is invalid, they return the original string.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
	internal static class Utilities
	{
		/// <summary>
		/// Walks up the base signatures until one holds a variable with the same precompile id and
		/// original name. If the chain ends first, it returns the starting signature.
		/// </summary>
		internal static ISignature GetSignatureForVariable(ISignature signature, IVariable variable)
		{
			ISignature sigCurrent = signature;
			IVariable varCompare = sigCurrent.GetVariableForPrecompileId(variable.PrecompileId);
			if (varCompare != null && varCompare.OrgName == variable.OrgName)
				return sigCurrent;

			// Each pass moves one level up. A null base ends the walk and falls back to the
			// starting signature.
			while (true)
			{
				sigCurrent = APEnvironment.LanguageModelMgr.GetBaseSignature(sigCurrent);
				if (sigCurrent != null)
					varCompare = sigCurrent.GetVariableForPrecompileId(variable.PrecompileId);
				else
				{
					sigCurrent = signature; // use org on failure
					break;
				}
				if (varCompare != null && varCompare.OrgName == variable.OrgName)
					break;
			}
			return sigCurrent;
		}

		/// <summary>
		/// Offsets count within the value framed by one added bracket pair, so offset 1 is the
		/// value's first character. For example, "a+b" with offset 1, length 1 and "x" becomes
		/// "(x+b)", then "x+b" once the framing brackets are removed.
		/// </summary>
		internal static string ReplaceConsideringBrackets(string stValueOrg, int iPosition, short nPositionOffset,
		                                                   int nLength, string stReplacement)
		{
			string stReplaced = stValueOrg;

			try
			{
				// to make things easier check is build framing brackets around the value
				string stV = "(" + stValueOrg + ")";

				// Only the single pair of framing brackets is removed again, so brackets that
				// are part of the value itself stay.
				string stR = stV.Remove(nPositionOffset, nLength).Insert(nPositionOffset, stReplacement);
				// Strips at most one leading "(" and one trailing ")".
				if (stR.StartsWith("("))
					stR = stR.Substring(1);
				if (stR.EndsWith(")"))
					stR = stR.Substring(0, stR.Length - 1);
				return stR;
			}
			catch { }
			// Reached only when Remove or Insert throws, for example on an offset or length
			// outside the framed string; the original value is then returned.
			return stReplaced;
		}

		/// <summary>
		/// Uses offsets directly on the value. For example, "a+b" with offset 0, length 1 and "x"
		/// gives "x+b", and an out-of-range range returns the value unchanged.
		/// </summary>
		internal static string Replace(string stValueOrg, int iPosition, short nPositionOffset,
								   int nLength, string stReplacement)
		{
			string stReplaced = stValueOrg;

			try
			{
				return stValueOrg.Remove(nPositionOffset, nLength).Insert(nPositionOffset, stReplacement);
			}
			catch { }
			return stReplaced;
		}
	}
}
