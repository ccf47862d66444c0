/*
 * Declares a live online value together with the enum of its kinds: bool, signed, unsigned and
 * unknown.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia.Core.LanguageModel;

	public enum NWLOnlineValueType {
		TypeBool,
		TypeSigned,
		TypeUnsigned,
		TypeUnknown
	}

	public interface INWLOnlineValue {
		/// <summary>
		/// Value is nullable UInt32, so it can be null while Valid is a separate flag.
		/// </summary>
		UInt32? Value { get; }
		Boolean Valid { get; }
		IVarRef VarRef { get; }
		NWLOnlineValueType Type { get; }
		/// <summary>
		/// Holds a link to another online value of the same interface, so values can be chained.
		/// </summary>
		INWLOnlineValue WiredOr { get; set; }

		FlowControlState FlowState { get; set; }
	}
}
