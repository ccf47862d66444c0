using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VarDeclObject
{
	/// <summary>
	/// A declaration part held as text.
	/// </summary>
	public interface ITextVarDeclObject : IVarDeclObject
	{
		ITextDocument TextDocument { get; }
	}
}
