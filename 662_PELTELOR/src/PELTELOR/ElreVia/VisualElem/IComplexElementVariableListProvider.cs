// Written from its callers (in no part): a complex element initialization provider that also names the variables its
// initialization uses (the trace element's providers implement it; the visual object's complex element initialization
// counts them as used).
namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// A complex element initialization provider whose generated function block uses these variables.
	/// </summary>
	public interface IComplexElementVariableListProvider
	{
		string[] VariableList { get; }
	}
}
