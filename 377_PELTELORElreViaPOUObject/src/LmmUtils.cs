using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// Utility methods for the Language Model
	/// </summary>
	public static class LmmUtils
	{
		/// <summary>
		/// Tests whether the given string is a valid type name or a valid ST type specification of an interface
		/// </summary>
		/// <param name="stText">The text to check for validity</param>
		/// <returns>True if the given string is a valid type declaration, otherwise False.</returns>
		public static bool IsValidUserdefTypeExpression(string stText)
		{
			// Null is rejected up front rather than handed to the language model builder.
			if (stText == null)
				throw new ArgumentNullException(nameof(stText));

			// The text is compiled as a complex type; any message from that step is examined
			// before the type itself.
			ICompiledType type = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder().CreateComplexType(stText, out IMessage message);

			// Check type (and any messages)
			if (message != null && (message.Severity == Severity.Error || message.Severity == Severity.FatalError))
				return false;

			// Only user-defined types pass, so standard types are rejected even when they compile
			// without errors.
			return type != null && type.Class == TypeClass.Userdef;
		}

		/// <summary>
		/// Tests whether the given string is a valid type name or a valid ST type specification of an interface
		/// or any combination of comma separated of those.
		/// </summary>
		/// <param name="stText">The text to check for validity</param>
		/// <returns>True if the given string is a valid type declaration, otherwise False.</returns>
		public static bool IsValidUserdefTypeExpressionList(string stText)
		{
			if (stText == null)
				throw new ArgumentNullException(nameof(stText));

			// Each comma-separated part is checked on its own, and every part must pass; an empty
			// part is still handed to the single-expression check.
			return stText.Split(',')
						 .All(IsValidUserdefTypeExpression);
		}

	}
}
