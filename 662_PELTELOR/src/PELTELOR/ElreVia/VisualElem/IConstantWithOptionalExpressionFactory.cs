using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Factory to create instances of type <see cref="IConstantWithOptionalExpression"/>.
	/// </summary>
	[ReleasedInterfaceAttribute]
	public interface IConstantWithOptionalExpressionFactory
	{
		/// <summary>
		/// Creates the constant with optional expression object.
		/// </summary>
		/// <returns></returns>
		IConstantWithOptionalExpression CreateConstantWithOptionalExpression();
	}
}
