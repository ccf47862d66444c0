namespace PELTELOR.ElreVia.VarDeclObject
{
	/// <summary>
	/// A declaration part that declares, replaces and removes single variables (the auto-declare service, 021,
	/// writes the variables it declares through it).
	/// </summary>
	public interface IVarDeclObject2 : IVarDeclObject
	{
		void Declare(IVarDeclaration declaration);

		bool ReplaceDeclaration(string stName, IVarDeclaration declaration);

		bool RemoveDeclaration(string stName);

		/// <summary>The error of one property (Name, Type, ...) of a declaration meant for this object; null where it has none.</summary>
		string CheckVarDeclaration(IVarDeclaration declaration, string stProperty);
	}
}
