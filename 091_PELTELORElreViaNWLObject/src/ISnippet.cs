using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface defines a ST generator for an <see cref="IBoxTree"/>.
	/// </summary>
	[ReleasedInterface]
	public interface ISnippet
	{
		/// <summary>Accesses whether ST generation tolerates conflicting operators and produces 'inconsistent' output instead</summary>
		[System.Obsolete("Use bErrors in ISnippet2 instead")]
		bool IgnoreErrors { get; set; }

		/// <summary>Generates a ST snippet for the specified boxtree.</summary>
		string GetSnippet(IBoxTree ibt);
	}

	/// <summary>
	/// Each option is a separate flag; ISnippet.GetSnippet has no equivalent options except
	/// IgnoreErrors.
	/// </summary>
	[ReleasedInterface]
	public interface ISnippet2 : ISnippet
	{
		/// <summary>Generates a ST snippet for the specified boxtree.</summary>
		/// <param name="ibt">IBoxTree snippet</param>
		/// <param name="bErrors">true - generate error placeholders for missing operands or operators,  false - simply omit missing instructions</param>
		/// <param name="bPositionPragmas">true - generates PLC_PRG position pragmas, false - omit POUs position pragmas</param>
		/// <param name="bImplicitVars">true - generates pragmas for implicit variables, false - omit implicit variables</param>
		/// <param name="bIgnoreEnEno">true - generates calls even with disabled EN/ENO</param>
		/// <param name="bStopOnInstance">true - Instance is not traversed any further. The method is called recursively if bStopOnInstance=false</param>
		/// <returns> string with ST code</returns>
		string GetSnippet(IBoxTree ibt, bool bErrors, bool bPositionPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance);
	}
}
