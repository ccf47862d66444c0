using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface ICanProvideStructuredLanguageModel
    {
        IStatement GetDeclarations(ICFCLanguageModelBuilder builder);

        IStatement GetStatements(ICFCLanguageModelBuilder builder);

        IStatement GetPragmaStatements(ICFCLanguageModelBuilder builder);

        /// <summary>
        /// Index chooses which expression of the element is returned.
        /// </summary>
        IExpression GetExpression(ICFCLanguageModelBuilder builder, int index);

        /// <summary>
        /// With the same index, tells whether that expression is an implicit variable rather than a
        /// user-declared one.
        /// </summary>
        bool IsExpressionAnImplicitVariable(ICFCLanguageModelBuilder builder, int index);
    }

    /// <summary>
    /// Adds array and struct initialization; null is returned when there is nothing to initialize,
    /// so callers must handle null.
    /// </summary>
    [Core.Components.ReleasedInterface]
    public interface ICanProvideStructuredLanguageModel2 : ICanProvideStructuredLanguageModel
    {
        /// <summary>
        /// Returns the array/struct initialization statements.
        /// </summary>
        /// <returns>
        /// An <see cref="ISequenceStatement"/> containing the initialization statements,
        /// or null if there is no initialization.
        /// </returns>
        /// <param name="builder">A language model builder.</param>
        ISequenceStatement GetStructuredParameterInitializationDeclaration(ICFCLanguageModelBuilder4 builder);
    }
}
