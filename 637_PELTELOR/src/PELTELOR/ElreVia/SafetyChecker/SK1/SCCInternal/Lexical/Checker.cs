using System;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using Rules = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Rules;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical
{
	/// <summary>
	/// Extends the <see cref="Rules"/> class by support functions for generating 
	/// diagnosis messages.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	static class Checker
	{
		/// <summary>
		/// Checks if a string is a valid function block reference identifier and generates a diagnosis message if it is not.
		/// </summary>
		/// <param name="level">The code level according to the currently parsed code to be checked.</param>
		/// <param name="st">The string that shall be checked.</param>
		/// <param name="rep">Diagnosis receiver for the error message.</param>
		/// <param name="pos">Position information for the error message.</param>
		/// <param name="errkeyXNotIdent">Message resource ID of diagnosis message for wrongly formed identifier.</param>
		/// <returns>True if <paramref name="st"/> is a valid identifier; otherwise False.</returns>
		/// <exception cref="ArgumentNullException">A param argument is null.</exception>
		internal static bool CheckFbrefIdentifier(SafetyCodeLevel level, string st, Reporter rep, IPositionProvider pos,
			string errkeyXNotIdent)
		{
			// The rule check fills in the resource key of the message to report. It may differ
			// from the key passed in.
			string stUsedKey;
			if (rep == null) throw new ArgumentNullException("rep");
			if (pos == null) throw new ArgumentNullException("pos");

			if (!Rules.IsFbrefIdentifier(level, st, errkeyXNotIdent, out stUsedKey))
			{
				rep.UserError(pos, stUsedKey,
					new object[] { st });

				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks if a string is a valid objname identifier and generates a diagnosis message if it is not.
		/// </summary>
		/// <param name="level">The code level according to the currently parsed code to be checked.</param>
		/// <param name="st">The string that shall be checked.</param>
		/// <param name="rep">Diagnosis receiver for the error message.</param>
		/// <param name="ppObjname">Position information for the error message.</param>
		/// <param name="encErrNotIdent">Object encoding message ID of diagnosis message for wrongly formed identifier.</param>
		/// <returns>True if <paramref name="st"/> is a valid objname identifier; otherwise False.</returns>
		/// <exception cref="ArgumentNullException">A param argument is null.</exception>
		internal static bool CheckObjnameIdentifier(SafetyCodeLevel level, string st, Reporter rep, IPositionProvider ppObjname,
			Encode encErrNotIdent)
		{
			string stUsedKey;
			if (rep == null) throw new ArgumentNullException("rep");
			if (ppObjname == null) throw new ArgumentNullException("ppObjname");

			if (!Rules.IsObjnameIdentifier(level, st, out stUsedKey))
			{
				// Distinguish rep.UserError from rep.EncodingError
				if (stUsedKey == null) throw new ObjectEncodingException(encErrNotIdent, 0);
				
				rep.UserError(ppObjname, stUsedKey,
					new object[] { st });
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Checks if a string is a valid ST variable or label identifier and generates a diagnosis message if it is not.
		/// </summary>
		/// <param name="st">The string that shall be checked.</param>
		/// <param name="rep">Diagnosis receiver for the error message.</param>
		/// <param name="pos">Position information for the error message.</param>
		/// <param name="errkeyXNotIdent">Message resource ID of diagnosis message for wrongly formed identifier.</param>
		/// <returns>True if <paramref name="st"/> is a valid ST variable or label identifier; otherwise False.</returns>
		/// <exception cref="ArgumentNullException">A param argument is null.</exception>
		internal static bool CheckVarOrLabelIdentifier(string st, Reporter rep, IPositionProvider pos, 
			string errkeyXNotIdent)
		{
			string stUsedKey;
			if (rep == null) throw new ArgumentNullException("rep");
			if (pos == null) throw new ArgumentNullException("pos");
			
			if (!Rules.IsVarOrLabelIdentifier(st, errkeyXNotIdent, out stUsedKey))
			{
				rep.UserError(pos, stUsedKey,
					new object[] { st });
				
				return false;
			}
			return true;
		}

        /// <summary>
        /// Checks if a code parameter constant is in type range and and type is allowed in its code.
        /// </summary>
        /// <param name="level">The code level according to the currently parsed code to be checked.</param>
        /// <param name="valID">Value ID of code parameter constant.</param>
        /// <param name="tab">Access to value table.</param>
        /// <param name="rep">Diagnosis receiver for error messages.</param>
        /// <param name="pos">Position information error messages.</param>
        internal static void CheckCodeLitvalLegalAndAllowed(SafetyCodeLevel level, int valID, IValueTable tab,
			Reporter rep, IPositionProvider pos)
		{
			// Code parameters are not initial values, and their type is always checked as allowed.
			CheckValueLegalAndAllowed(false, true, level, valID, tab, rep, pos);
		}

        /// <summary>
        /// Checks if a value (initialization, literal or fixated variable value) is in type range and and 
        /// type is allowed in φ section.
        /// </summary>
        /// <param name="bInitval">Allowed types according to initializations or literals are different (STRING and others).</param>
        /// <param name="bCheckIfTypeAllowed">Check if value type is allowed in a φ partition. Code parameters are always.</param>
        /// <param name="level">The code level according to the currently parsed code to be checked.</param>
        /// <param name="valID">Value ID.</param>
        /// <param name="tab">Access to value table.</param>
        /// <param name="rep">Diagnosis receiver for error messages.</param>
        /// <param name="pos">Position information error messages.</param>
        internal static void CheckValueLegalAndAllowed(bool bInitval, bool bCheckIfTypeAllowed, SafetyCodeLevel level,
			int valID, IValueTable tab, Reporter rep, IPositionProvider pos)
		{
			if (tab == null) throw new ArgumentNullException("tab");
			if (rep == null) throw new ArgumentNullException("rep");
			if (pos == null) throw new ArgumentNullException("pos");
			
			// check type range of value 
			if (!Rules.IsTableValueInRange(tab.GetValueBinary(valID), tab.GetValueType(valID)))
			{
				// An overflow is reported and checking continues, so the same value can also
				// receive a type-not-allowed message.
				rep.UserError(pos, "L34_LMMConstantXOverflowTypeY",
					new object[] { tab.GetValueStringRepresentation(valID), tab.GetValueType(valID) });
			}
			
			// check if the type of the CU variable or parameter is allowed in the currently compiled section
			switch (level)
			{
				case SafetyCodeLevel.PlcopenXml:
				case SafetyCodeLevel.Extended:
					// Only the PlcopenXml and Extended levels restrict value types. The Extended
					// flag selects the wider allowed set.
					if (!Rules.PlcopenValueTypeAllowed(bInitval,
						level == SafetyCodeLevel.Extended, tab.GetValueType(valID)))
					{ 
						// The type check still runs when reporting is switched off, but its result
						// is then ignored.
						if (bCheckIfTypeAllowed)
						{
							rep.UserError(pos, "L31_plcopen_ConstantXTypeYNotAllowed",
							new object[] { tab.GetValueStringRepresentation(valID), tab.GetValueType(valID) });
						}
					}
					break;
				default:
					break;
			}
		}
	}
}
