using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Constants with optional expressions of the environment can be used in visualization elements.
	/// </summary>
	[ReleasedInterfaceAttribute]
    public interface IConstantWithOptionalExpression2 : IConstantWithOptionalExpression
    {
        /// <summary>
        /// Gets or sets using the type.
        /// </summary>
        /// <value>Using the type.</value>
        ConstantWithOptionalExpressionType UsingType { get; set; }
    }
}
