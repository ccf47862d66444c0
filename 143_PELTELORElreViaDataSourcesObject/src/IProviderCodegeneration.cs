namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;

    /// <summary>
    /// Code generation of a datasource provider
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCodegeneration
    {
        /// <summary>Initializes the code generation</summary>
        /// <param name="settings">The provider settings</param>
        /// <param name="containingDatasource">The datasource containing the settings</param>
        /// <param name="lmb">The language model builder</param>
        void Initialize(IProviderSettings settings, IDataSourceObject containingDatasource, ILanguageModelBuilder6 lmb);

        /// <summary>Returns the type name of the settings</summary>
        IExpression GetSettingsTypeName();

        /// <summary>Returns the type name of the driver</summary>
        IExpression GetDriverTypeName();

        /// <summary>Creates the initialization of the settings instance</summary>
        IStructureInitialization CreateSettingsInstanceInitialization();
    }

    /// <summary>
    /// Extends IProviderCodegeneration
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCodegeneration2 : IProviderCodegeneration
    {
        /// <summary>Creates additional pragma statements</summary>
        IEnumerable<IStatement> CreateAdditionalPragmaStatements();
    }

    /// <summary>
    /// Generation of an additional language model
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCodegenerationAdditional
    {
        /// <summary>Generates the additional language model</summary>
        /// <param name="lm">The language model</param>
        void GenerateAdditionalLanguageModel(ILanguageModel lm);
    }

    /// <summary>
    /// Additional variable declarations of a provider code generation
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCodegenerationAdditionalInitializeDecl
    {
        /// <summary>Additional variables</summary>
        IEnumerable<IProviderVariableDeclartion> Variables { get; }
    }

    /// <summary>
    /// Provider code generation which expects an initialize call
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCodegenerationExpectsInitializeCall
    {
        /// <summary>Returns the callee of the initialize call</summary>
        IExpression GetInitializeCallee();
    }

    /// <summary>
    /// Provider code generation with statements executed after a concurrent online change
    /// </summary>
    [ReleasedInterface]
    public interface IProviderCodegenerationOnlineChangeAfterConcurrent : IProviderCodegeneration
    {
        /// <summary>Creates the statements executed after a concurrent online change</summary>
        /// <param name="settingsInstance">The settings instance</param>
        IEnumerable<IStatement> CreateAfterConcurrentStatements(IExpression settingsInstance);
    }
}
