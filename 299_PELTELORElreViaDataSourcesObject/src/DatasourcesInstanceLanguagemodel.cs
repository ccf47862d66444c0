/*
 * Generates the declarations and statements that set up the datasource manager instance `dsInst`,
 * each datasource's provider, and each provider's settings variable, then assigns `dsInst` to the
 * library's `DSMgr`. `DoCreate` runs the steps in a fixed order. The declaration step also sets
 * `_bNotAllProvidersAreSupported` and emits an error program for every unsupported datasource. The
 * later steps read that flag to decide whether to loop over only supported datasources, which
 * keeps their array indices in line with the declared `allDatasources` array. The root symbol
 * count comes from the `DatasourcesSymbolsLanguagemodel` passed in, read at the moment the `Init`
 * call is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    internal class DatasourcesInstanceLanguagemodel : DatasourcesLanguagemodelBase
    {
        /// <summary>
        /// Source of `RootCount`, which becomes the last argument of the generated `dsInst.Init`
        /// call.
        /// </summary>
        private readonly DatasourcesSymbolsLanguagemodel _symbolsLM;

        /// <summary>
        /// <c>true</c> if at least one datasource uses a provider that is not supported,
        /// <c>false</c> otherwise
        /// Additional generated programs will report the datasources whose provider is not supported
        /// </summary>
        private bool _bNotAllProvidersAreSupported;

        internal DatasourcesInstanceLanguagemodel(DataSourcesObject dso, LanguageModelHelper lmh, ILanguageModelBuilderHelper lmbh, IProgramBuilder program, DatasourcesSymbolsLanguagemodel symbolLM)
            : base(dso, lmh, lmbh, program)
        {
            _symbolsLM = symbolLM;
        }

        protected override void DoCreate()
        {
            // The flag is cleared first and then recomputed by the declaration step. It must be
            // known before `CallProviders` and `CallDatasourcesInstanceInitAndAssignValues` run,
            // because both pick their datasource list from it.
            _bNotAllProvidersAreSupported = false;
            DeclareSourcesProviderAndConfigVars();
            DeclareDatasourcesInstance();
            CallProviders();
            CallDatasourcesInstanceInitAndAssignValues();
            AssignToLibrary();
        }

        private void AssignToLibrary()
        {
            // Datasources.DataSources_PRG.DSMgr := dsInst;
            IExpression compoLeft = _lmbh.Compo(_lmbh.Compo("Datasources", "DataSources_PRG"), "DSMgr");
            // Builds `Datasources.DataSources_PRG.DSMgr := dsInst` as an assignment expression; it
            // is emitted below as a statement.
            IAssignmentExpression statement = _lmh.LMB.CreateAssignmentExpression(null, compoLeft, _lmbh.Var("dsInst"), Operator.Assign);
            _program.AddStatement(null,
                    _lmbh.LMB.CreatePragmaStatement2(null, "implicit on"));
            _program.AddStatement(null, _lmbh.LMB.CreateExpressionStatement(statement));
            _program.AddStatement(null,
                    _lmbh.LMB.CreatePragmaStatement2(null, "implicit off"));
        }

        protected override int GlobalInitCallSlot
        {
            // Slot value returned to the base class; the symbol models in this document return
            // 56000.
            get { return 57000; }
        }

        private void CallDatasourcesInstanceInitAndAssignValues()
        {
            var counter = 0;
            IEnumerable<DSAndProviderCodeGen> codeGens = null;
            // If any datasource is unsupported, only supported ones are used. That is the same set
            // counted into `allDatasources` during declaration, so `counter` matches each
            // element's index.
            if (_bNotAllProvidersAreSupported)
                codeGens = SupportedDatasourceCodegens;
            else
                codeGens = DatasourceCodegens;

            // Some of the providers may not be supported, while loading open these datasources are representing an error datasource
            // This datasource reports an error while loading or initializing its provider
            foreach (DSAndProviderCodeGen dsAndCG in codeGens)
            {
                // Emits `allDatasources[counter].Init(<provider instance>, '<datasource name>')`.
                // `counter` is the position among the chosen datasources. For example, with A
                // supported, B unsupported and C supported, A uses index 0 and C uses index 1.
                IExpression callExp = _lmbh.CreateMethodCallExpression(_lmbh.CreateLiteralArrayAccess("allDatasources", counter), "Init",
                    _lmbh.Var(LMC.ProviderInstance(dsAndCG.Datasource)),
                    _lmh.LMB.CreateLiteralExpression(null, dsAndCG.Datasource.MetaObject.Name));

                _program.AddStatement(null, _lmbh.Stmt(callExp));

                // assign _tUpdateRate
                _program.AddStatement(null,
                    _lmbh.LMB.CreatePragmaStatement2(null, "implicit on"));

                // Sets `allDatasources[counter]._tUpdateRate` to the datasource's `UpdateRate`
                // literal, converted from UINT to TIME.
                _program.AddStatement(null, _lmbh.CreateAssignToCompo(
                    _lmbh.CreateLiteralArrayAccess("allDatasources", counter),
                    "_tUpdateRate",
                     _lmh.LMB.CreateConversionExpression(null, TypeClass.UINT, TypeClass.TIME, _lmbh.Lit(dsAndCG.Datasource.UpdateRate))));

                _program.AddStatement(null,
                    _lmbh.LMB.CreatePragmaStatement2(null, "implicit off"));
                counter++;
            }

            // After the loop, `counter` equals the number of datasources initialized (2 in the
            // example above). The generated call is `dsInst.Init(ADR(allDatasources), counter,
            // ADR(__datasourcesSymbols.symbolsRootArr), RootCount)`.
            IExpression dsInit = _lmbh.Adr(_lmbh.Var("allDatasources"));
            IExpression arrSizeDsInit = _lmbh.Lit(counter);
            IExpression symbolsAccess = _lmbh.Adr(_lmbh.Compo("__datasourcesSymbols", "symbolsRootArr"));
            IExpression symbolsAccessCount = _lmbh.Lit(_symbolsLM.RootCount);
            _program.AddStatement(null,
                _lmbh.Stmt(_lmbh.CreateMethodCallExpression("dsInst", "Init",
                dsInit, arrSizeDsInit, symbolsAccess, symbolsAccessCount)));
        }

        private void CallProviders()
        {
            IEnumerable<DSAndProviderCodeGen> codeGens = null;
            if (_bNotAllProvidersAreSupported)
                codeGens = SupportedDatasourceCodegens;
            else
                codeGens = DatasourceCodegens;

            // Some of the providers may not be supported, while loading open these datasources are representing an error datasource
            // This datasource reports an error while loading or initializing its provider
            foreach (DSAndProviderCodeGen dsAndCG in codeGens)
            {
                // Settings variable named by `LMC.ProviderCFGInstance`; it is declared in
                // `DeclareSourcesProviderAndConfigVars`.
                IVariableExpression cfgInstVar = _lmbh.Var(LMC.ProviderCFGInstance(dsAndCG.Datasource));

                // Inputless programs needs to be called with a defined INPUT statement
                var cgp = dsAndCG.Codegen as IProviderCodegenerationExpectsInitializeCall;
                // Only code generators implementing `IProviderCodegenerationExpectsInitializeCall`
                // get this inputs-only call, which passes the settings variable to their callee
                // before `Init`.
                if (cgp != null)
                {
                    IExpression callee = cgp.GetInitializeCallee();
                    _program.AddStatement(null, _lmbh.CreateCallInputsOnly(callee, cfgInstVar));
                }

                IExpression callExp = _lmbh.CreateMethodCallExpression(_lmbh.Var(LMC.ProviderInstance(dsAndCG.Datasource)), "Init",
                    _lmbh.Adr(_lmbh.Dup(cfgInstVar)));
                _program.AddStatement(null, _lmbh.Stmt(callExp));

                if (CompilerVersions.GE_V35_14)
                {
                    IProviderCodegeneration2 cg2 = dsAndCG.Codegen as IProviderCodegeneration2;
                    if (cg2 != null)
                    {
                        foreach (IStatement s in cg2.CreateAdditionalPragmaStatements())
                        {
                            _program.AddStatement(null, s);
                        }
                    }
                }
            }
        }

        private void DeclareDatasourcesInstance()
        {
            // The type of `dsInst` depends on the compiler version flag:
            // `__datasourcesDiagnosisFB` when `GE_V35_13` is set, otherwise
            // `Datasources.DatasourcesMgr`.
            if (CompilerVersions.GE_V35_13)
                _program.AddVariableDeclaration(null,
                    VarFlag.Local, "dsInst", "__datasourcesDiagnosisFB");
            else
                _program.AddVariableDeclaration(null,
                    VarFlag.Local, "dsInst", "Datasources.DatasourcesMgr");

        }

        /// <summary>
        /// For each supported datasource, declares any extra variables, the settings instance and
        /// the provider instance, and emits its validation messages. For each unsupported one, it
        /// sets the flag and adds a separate error program. Finally it declares `allDatasources`
        /// sized by the supported count.
        /// </summary>
        private void DeclareSourcesProviderAndConfigVars()
        {
            List<IExpression> datasourceListElements = new List<IExpression>();
            foreach (var dsAndCG in DatasourceCodegens)
            {
                if (IsDataSourceSupported(dsAndCG.Datasource))
                {
                    IProviderCodegenerationAdditionalInitializeDecl cgAdditionalVarDecl = dsAndCG.Codegen as IProviderCodegenerationAdditionalInitializeDecl;
                    if (cgAdditionalVarDecl != null)
                    {
                        foreach (IProviderVariableDeclartion varDecl in cgAdditionalVarDecl.Variables)
                        {
                            // The datasource's object GUID is added as a message attribute before
                            // each declaration, one attribute per extra variable.
                            _program.AddAttribute(null, VarFlag.Local, CompileAttributes.ATTRIBUTE_MESSAGE_GUID, dsAndCG.Datasource.MetaObject.ObjectGuid.ToString());
                            AddLocalVar(varDecl.VariableName.ToString(), varDecl.Type, varDecl.InitialValue);
                        }
                    }

                    IExpression cfgTypeName = dsAndCG.Codegen.GetSettingsTypeName();
                    // A settings variable is declared only when the generator returns a settings
                    // type name; its initial value comes from
                    // `CreateSettingsInstanceInitialization`.
                    if (cfgTypeName != null)
                    {
                        IStructureInitialization structInit = dsAndCG.Codegen.CreateSettingsInstanceInitialization();

                        _program.AddAttribute(null, VarFlag.Local, CompileAttributes.ATTRIBUTE_MESSAGE_GUID, dsAndCG.Datasource.MetaObject.ObjectGuid.ToString());
                        AddLocalVar(LMC.ProviderCFGInstance(dsAndCG.Datasource), cfgTypeName.ToString(), structInit);
                    }

                    IExpression codegenDrvTypeName = dsAndCG.Codegen.GetDriverTypeName();
                    String providerInst = LMC.ProviderInstance(dsAndCG.Datasource);
                    _program.AddVariableDeclaration(null,
                        VarFlag.Local, providerInst, codegenDrvTypeName);
                    var providerBySourceCfg = Common.GetProviderBySettings(dsAndCG.Datasource.ProviderSettings) as IProviderValidateSettings;
                    if(providerBySourceCfg != null)
                    {
                        IEnumerable<IProviderSettingError> warningsAndError;
                        providerBySourceCfg.Validate(dsAndCG.Datasource.ProviderSettings, dsAndCG.Datasource.MetaObject.ProjectHandle,
                            dsAndCG.Datasource.MetaObject.ObjectGuid, ProviderValidationType.Codegeneration, out warningsAndError);
                        foreach (IProviderSettingError invalidProviderSetting in warningsAndError)
                        {
                            // This reports a Warning only when the entry is an
                            // `IProviderSettingErrorOrWarning` with `DisplayAsWarning` true.
                            // Entries not of that type, or with `DisplayAsWarning` false, report
                            // an Error.
                            Severity severity = (invalidProviderSetting as IProviderSettingErrorOrWarning)?.DisplayAsWarning ?? false ? Severity.Warning : Severity.Error;
                            this._program.AddStatement(null, this._lmbh.LMB.CreateMessageGuidPragmaStatement(dsAndCG.Datasource.MetaObject.ObjectGuid));
                            this._program.AddStatement(null, this._lmh.CreateMessageStatement(invalidProviderSetting.Message, severity, false));
                        }
                    }
                    // Only supported datasources are added; the list is used only for its count,
                    // which sizes `allDatasources`.
                    datasourceListElements.Add(_lmbh.Var(providerInst));
                }
                else
                {
                    _bNotAllProvidersAreSupported = true;
                    // Each unsupported datasource gets its own program named `__<datasource
                    // name>_error`, tied to the datasource's GUID, whose only statement is an
                    // error message.
                    string programName = string.Format("__{0}_error", dsAndCG.Datasource.MetaObject.Name);
                    IProgramBuilder programBuilder = _lmh.CreateProgramBuilder(programName, dsAndCG.Datasource.MetaObject.ObjectGuid);
                    programBuilder.AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, ((int)VarFlag.Local).ToString());
                    programBuilder.AddStatement(null, _lmh.CreateMessageStatement(Strings.DataSourceObject_ErrorNotSupported, Severity.Error, false));
                    _lmh.AddToLanguageModel(programBuilder);
                }
            }

            // The upper bound is count minus one; for example, three supported datasources give
            // `ARRAY[0..2] OF` the datasource instance type.
            var allSourcesDecl = string.Format("ARRAY[0..{0}] OF {1}", datasourceListElements.Count - 1, LMC.DatasourceInstanceType);
            AddLocalVar(LMC.DatasourcesArray, allSourcesDecl);
        }

        private void AddLocalVar(String varName, String type, IExpression optInitialValue = null)
        {
            AddVar(varName, type, VarFlag.Local, optInitialValue);
        }

        /// <summary>
        /// Picks the declaration overload with an initial value only when one is given.
        /// </summary>
        private void AddVar(String varName, String type, VarFlag flag, IExpression optInitialValue = null)
        {
            if (optInitialValue != null)
                _program.AddVariableDeclaration(null, flag, varName, type, optInitialValue);
            else
                _program.AddVariableDeclaration(null, flag, varName, type);
        }

        private IEnumerable<DSAndProviderCodeGen> DatasourceCodegens
        {
            get
            {
                // This is a deferred LINQ query, so every enumeration builds new
                // `DSAndProviderCodeGen` objects and calls `Initialize` on each code generator
                // again.
                return from ds in this.Datasources //only Datasources that have (valid?) ProviderSettings
                       where ds.ProviderSettings != null
                       select new DSAndProviderCodeGen(this, ds);
            }
        }

        /// <summary>
        /// Only the datasources whose provider is installed and supported</summary>
        private IEnumerable<DSAndProviderCodeGen> SupportedDatasourceCodegens
        {
            get
            {
                // Applies the same `ProviderSettings` filter as `DatasourceCodegens`, plus
                // `IsDataSourceSupported`, and builds the result eagerly into a list.
                var codeGens = new List<DSAndProviderCodeGen>();

                foreach (DataSourceObject ds in this.Datasources)
                {
                    //only Datasources that have (valid?) ProviderSettings
                    if (ds.ProviderSettings != null && this.IsDataSourceSupported(ds))
                        codeGens.Add(new DSAndProviderCodeGen(this, ds));
                }

                return codeGens;
            }
        }

        private bool IsDataSourceSupported(DataSourceObject Datasource)
        {
            // Looks up the provider factory from the datasource's settings and asks it whether it
            // supports the datasource's project and application GUID.
            IProviderFactory providerFactory = Common.FindProviderFactoryBySettings(Datasource.ProviderSettings);
            Guid applicationGuid = Common.GetApplicationGuid(Datasource.MetaObject.ProjectHandle, Datasource.MetaObject.ObjectGuid);
            return providerFactory.IsSupported(Datasource.MetaObject.ProjectHandle, applicationGuid);
        }

        /// <summary>
        /// Pairs a datasource with its provider code generator. The constructor fetches the
        /// generator from the datasource's settings and initializes it with those settings, the
        /// datasource and the parent's language model builder.
        /// </summary>
        private class DSAndProviderCodeGen
        {
            internal DataSourceObject Datasource { get; private set; }
            internal IProviderCodegeneration Codegen { get; private set; }

            internal DSAndProviderCodeGen(DatasourcesInstanceLanguagemodel parent, DataSourceObject ds)
            {
                Datasource = ds;
                IProviderSettings cfgInst = ds.ProviderSettings;
                Codegen = ds.GetProviderCodeGen(cfgInst);
                Codegen.Initialize(cfgInst, ds, parent._lmh.LMB);
            }
        }
    }
}
