using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// 	The Intermediate Language consists of a sequence of ILStatements.
	/// 
	/// </summary>
	[ReleasedInterface]
	public interface IILStatement : INWLItem
	{
		/// <summary>A conventional operator (e.g. LD, AND) or a function with parameters</summary>
		string Operator {get;set;}
		/// <summary>Operator extension such as C or N</summary>
		string PreFix {get;set;}
		/// <summary>Single operand</summary>
		IOperand Operand {get;set;}
		/// <summary>Post operator extension (, EXIT) ")" or empty string</summary>
		string PostFix {get;set;}
	}
}
