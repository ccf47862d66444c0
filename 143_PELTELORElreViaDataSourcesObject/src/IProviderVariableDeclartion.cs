namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Descriptor of a variable declaration
    /// </summary>
    [ReleasedInterface]
    public interface IProviderVariableDeclartion
    {
        /// <summary>Variable name</summary>
        IVariableExpression VariableName { get; }

        /// <summary>Type of variable</summary>
        string Type { get; }

        /// <summary>Initial value of variable (or null)</summary>
        IExpression InitialValue { get; }
    }
}
