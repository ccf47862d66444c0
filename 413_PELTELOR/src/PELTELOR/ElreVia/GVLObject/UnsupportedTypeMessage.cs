/*
 * Immutable holder for a type class, a signature, a variable and a severity. The constructor sets
 * each readonly field exactly once, so a message cannot change after it is created.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
	#region PersistentVariablesVerification

	internal sealed class UnsupportedTypeMessage
	{
		public readonly TypeClass Kind;
		public readonly ISignature Signature;
		public readonly IVariable Variable;
		public readonly Severity Severity;

		/// <summary>
		/// Arguments are stored as given, without null checks.
		/// </summary>
		public UnsupportedTypeMessage(TypeClass kind, ISignature sign, IVariable variable, Severity severity)
		{
			Kind = kind;
			Signature = sign;
			Variable = variable;
			Severity = severity;
		}
	}
	#endregion PersistentVariablesVerification
}
