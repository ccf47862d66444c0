/*
 * Holds the English message texts of the variable declaration check as compile-time constants.
 */
using System.Resources;
using PELTELOR.ElreVia.Core.ErrorHandling;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities.Localization;

namespace PELTELOR.ElreVia.VarDeclObject
{
	internal class Strings
	{
		// The texts of the declaration check (CheckVarDeclaration).
		internal const string InvalidIdentifier = "'{0}' is no valid identifier";
		/// <summary>
		/// Unlike InvalidIdentifier, this text has no format placeholder, so formatting it needs no
		/// argument.
		/// </summary>
		internal const string NoType = "No data type given";
	}
}
