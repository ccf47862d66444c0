using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Operands appear in the LogicObject and are linked Operand-Items. like '*', '-', 'SIN' etc. They can be boolean or ANY_NUMBER IEC types.
	/// </summary>
	[ReleasedInterface]
	public interface IOperand: INWLItem
	{
		/// <summary>
		/// The operand is represented as an expression written in the Structured text (ST) language. Variables (informal by the user
		/// declared or extracted from a CAA compliant hardware description) are ST expressions. Depending on the implementation
		/// there can be added an IEC address or other information which is stored in the implicit variable tables.
		/// </summary>
		string OperandExpr { get; set;}						// Source expression 

		/// <summary>
		/// The type expression exactly corresponds to an IEC type. If the type is boolean the operand is drawn as a contact symbol. 
		/// </summary>
		string Type { get; set;}							// Plc open type expression or empty string or (if emitted) null

		/// <summary>
		/// Comment, SymbolComment and Address may be null when no value is set.
		/// </summary>
		string Comment { get; set;}							// Variable comment (or null)
		string SymbolComment { get; set;}					// Symbol comment (or null)
		string Address { get; set;}							// Variable address (or null)
		IFlags Flags { get; }								// Returns the flags of an operand
	}

	/// <summary>
	/// Adds l-value and boolean information, which is used in assignments and ladder checks.
	/// </summary>
	[ReleasedInterface]
	public interface IOperand2 : IOperand
	{
		bool IsLValue { get; set; }							// Returns whether the operand is an l-value meaning it can appear in an assignment
		/// <summary>
		/// True only when the operand is definitely an ordinary boolean; false can also mean the
		/// type is unknown.
		/// </summary>
		bool Boolean { get; set; }							// Returns whether the operand is definitively of ordinary boolean type
	}

	/// <summary>
	/// Adds visitor traversal for the operand.
	/// </summary>
	[ReleasedInterface]
	public interface IOperand3 : IOperand2
	{
		/// <summary>Calls the visitor for the objects contained in this object tree.</summary>
		void Accept(INWLItemVisitor visitor);
	}


	/// <summary>
	/// Marks operands that name function block instances.
	/// </summary>
	[ReleasedInterface]
	public interface IOperand4 : IOperand3
	{
		bool IsInstance { get; set; }							// Returns whether the operand is an instance of a function block
	}

	/// <summary>
	/// TheSymbolComment and TheAddress sit alongside SymbolComment and Address; both pairs are
	/// nullable.
	/// </summary>
	[ReleasedInterface]
	public interface IOperand5 : IOperand4
	{
		string TheSymbolComment { get; set; }					// Symbol comment (or null)
		string TheAddress { get; set; }							// Variable address (or null)
	}
}
