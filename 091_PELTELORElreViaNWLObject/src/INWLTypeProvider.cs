using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Interface for a <see cref="INWLImplementationObject"/> type provider.
	/// </summary>
	[ReleasedInterface]
	public interface INWLTypeProvider
	{
		/// <summary>
		/// Must be called before a query. Calls <see cref="ILanguageModelTypeProvider.Initialize"/> and does 
		/// additional initializations.
		/// </summary>
		void Initialize(int projectHandle, System.Guid objGuid);

		/// <summary>
		/// Gets type declaration information for a given <paramref name="operand"/>.
		/// </summary>
		/// <param name="operand">Operand to get type information about.</param>
		/// <returns>Type information; maybe an empty array in case of an unknown type.</returns>
		IIdentifierInfo[] GetOperandDeclarationInfo(IOperand operand);
	
		/// <summary>
		/// Exploits the type information.
		/// </summary>
		/// <returns><c>True</c> if <paramref name="operand"/> is a boolean.</returns>
		bool IsBoolean(IOperand operand, TypeHandlingMode mode);

		/// <summary>
		/// Decides whether a specific structure of a boxtree container is a pure ladder structure. 
		/// Pure ladder structures can directly be transformed in IL 
		/// configuration, serial and parallel connections that 
		/// consist of bool operands and of ordinary boolean box operands. 
		/// A negation at the bottom level of a parallel branch is allowed.</summary>
		/// <returns><c>True</c> if <paramref name="ibt"/> is a pure ladder.</returns>
		bool IsPureLadder(IBoxTree ibt, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches);


		/// <summary>
		/// Returns whether all contacts in a serial box tree are wired to a non-constant and are boolean 
		/// i.e. ST can be dispensed and not to much redundant ST is generated.
		/// </summary>
		/// <returns>True if wired.</returns>
		bool Wired(IBoxTreeBox ibtb, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches);
	}
}
