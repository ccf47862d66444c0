using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>
    /// Base of languagemodel Datasources scans up to version 3.5.13
    /// </summary>
    abstract class DatasourcesLanguagemodelBase
    {
        #region fields

        /// <summary>
        /// The parent datasources-object
        /// </summary>
        protected readonly DataSourcesObject _dso;
        // the language model helper which is used internally by the datasources object
        protected readonly LanguageModelHelper _lmh;
        // allows access to the language model node types supported by this datasources object
        protected readonly ILanguageModelBuilderHelper _lmbh;

        #endregion

        #region Constructor

        #region Constructor
        /// <summary>
        /// initializes a new instance of the <see cref="DatasourcesLanguagemodelBase"/>
        /// </summary>
        internal DatasourcesLanguagemodelBase(DataSourcesObject dso, LanguageModelHelper lmh, 
            ILanguageModelBuilderHelper lmbh, IProgramBuilder program, bool bGenerateProgram)
        {
            _dso = dso;
            _lmh = lmh;
            _lmbh = lmbh;

            // Splitting is done only when the caller does not generate the program itself and the
            // compiler is at least 3.5.12; otherwise the passed builder is filled directly.
            if (!bGenerateProgram && CompilerVersions.GE_V35_12)
            {
                // splitt symbolic into GVL and program, since Instances accesses global variables during initialization
                
                // create GVL
                _gvl = APEnvironment.CreateGVLBuilder();
                _gvl.Name = program.Name + "GVL";
                // Name based GUIDs from the plug-in, object GUID and POU name give the same GUID
                // on each build, so generated POUs keep their identity between builds.
                _gvl.Initialize(_lmh.LMB, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid,
                                _dso.MetaObject.ObjectGuid, _gvl.Name), _dso.MetaObject.ObjectGuid);

                // create program that contains the calls to initialize the instances
                _program = APEnvironment.CreateFunctionBlockBuilder();
                // Instances are created in this function block, which is declared as a global
                // variable below, so they exist before application POUs run.
                _program.Name = program.Name + "FB";
                _program.Initialize(_lmh.LMB, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid,
                                    _dso.MetaObject.ObjectGuid, _program.Name), _dso.MetaObject.ObjectGuid);

                // create program to initialize GVLs, called from _program
                _programCaller = APEnvironment.CreateProgramBuilder();
                _programCaller.Name = program.Name + "Call";
                _programCaller.Initialize(_lmh.LMB, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid,
                                            _dso.MetaObject.ObjectGuid, _programCaller.Name), _dso.MetaObject.ObjectGuid);

                // The caller program contains a single call of the global instance named after the
                // program.
                _programCaller.AddStatement(
                  null, _lmh.LMB.CreateCallStatement(null,
                        _lmbh.Var(program.Name), null, null,
                        new List<IAssignmentExpression>(),
                        new List<IAssignmentExpression>()
                        ));

                // GVL calls _program when PLC boots, therefore datasources are created before all application POUs
                // are initialized
                _gvl.AddVariableDeclaration(null, VarFlag.Global,
                    program.Name, _program.Name);
            }
            else
            {
                _program = program;
            }
        }

        /// <summary>
        /// initializes a new instance of the <see cref="DatasourcesLanguagemodelBase"/>
        /// </summary>
        internal DatasourcesLanguagemodelBase(DataSourcesObject dso, LanguageModelHelper lmh,
            ILanguageModelBuilderHelper lmbh, IProgramBuilder program)
            :this(dso, lmh, lmbh, program, false)
        { }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// creates the language model
        /// </summary>
        internal void Create()
        {
            // From 3.5.12 an object with no data sources adds nothing to the language model.
            if (CompilerVersions.GE_V35_12 && this.Datasources.Count() == 0)
            {
                return;
            }
            // Code is generated first and attributes added after; the language model then receives
            // the finished builders.
            DoCreate();
            AddTopLevelAndInitcallAttributes();

            _lmh.AddToLanguageModel(_program);

            // The GVL and caller exist only in the split case from the constructor.
            if (_gvl != null && _programCaller != null)
            {
                _lmh.AddToLanguageModel(_gvl);
                _lmh.AddToLanguageModel(_programCaller);
            }
        }

        #endregion

        #region Subroutines

        /// <summary>
        /// Gets the list of datasources of this datasources object
        /// </summary>
        protected IEnumerable<DataSourceObject> Datasources
        {
            get { return _dso.Datasources; }
        }

        /// <summary>
        /// create the program which creates the language model for this datasource object for the current compiler version. Has to be implemented by all derivded classes
        /// </summary>
        protected abstract void DoCreate();

        /// <summary>
        /// create an method with return type and variable
        /// </summary>
        /// <param name="stMethodName"></param>
        /// <param name="stReturnType"></param>
        private void AddDiagnosisPropertyVar(string stMethodName, string stReturnType, IFunctionBlockBuilder2 fbb)
        {
            // The property and get attributes go before the declaration, so the input becomes a
            // get-only property.
            fbb.AddAttribute(null, VarFlag.Input, CompileAttributes.ATTRIBUTE_PROPERTY);
            fbb.AddAttribute(null, VarFlag.Input, CompileAttributes.ATTRIBUTE_GET);
            fbb.AddVariableDeclaration(null, VarFlag.Input, stMethodName, stReturnType);
        }

        /// <summary>
        /// If this language model is generated for prorgam for versions at least 3.5.12 it will be splitted into multiple POUs. 
        /// </summary>
        protected virtual void AddTopLevelAndInitcallAttributes()
        {
            // disable explicit POU initialization by global init routine for splitted programs
            if (_gvl != null && _programCaller != null)
            {
                // GVL and caller use the same slot, so the caller runs right after this GVL is
                // initialized.
                _programCaller.AddAttribute("call_after_global_init_slot", GlobalInitCallSlot.ToString());
                _programCaller.AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 0x40000000L.ToString());
                _gvl.AddAttribute("global_init_slot", GlobalInitCallSlot.ToString());
                _gvl.AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 0x40000000L.ToString());
            }

            // Signature flags for the generated program itself; the split GVL and caller get a
            // different flag value above.
            long lFlags = 0x441000000L;

            if (_program is IFunctionBlockBuilder)
            {
                (_program as IFunctionBlockBuilder).AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, lFlags.ToString());

                // The diagnosis block and interface are emitted only from 3.5.13.
                if (CompilerVersions.GE_V35_13)
                {
                    // inhert from datasources-diagnosis pseudo minimal implementation of IDatasources in datasources-lib
                    IFunctionBlockBuilder2 fbb = APEnvironment.CreateFunctionBlockBuilder() as IFunctionBlockBuilder2;
                    fbb.Name = "__datasourcesDiagnosisFB";
                    fbb.Initialize(_lmh.LMB, Utilities.DiagnosisFbGuid(_dso.MetaObject.ObjectGuid), _dso.MetaObject.ObjectGuid);
                    // The function block extends the library manager and implements the diagnosis
                    // interface declared below with the same name.
                    fbb.SetExtends(null, "Datasources", "DatasourcesMgr");
                    fbb.AddImplements(null, String.Empty, "IDatasourcesDiagnosis");
                    // Each data source adds a State and an Error property named after the source,
                    // so source names must be unique and valid identifiers.
                    foreach (var ds in this.Datasources)
                    {
                        AddDiagnosisPropertyVar(ds.MetaObject.Name + "State", "Datasources.DataSourceMonitoringState", fbb);
                        AddDiagnosisPropertyVar(ds.MetaObject.Name + "Error", "Datasources.DataSourceError", fbb);
                    }
                    _lmh.AddToLanguageModel(fbb);

                    // diagnosis interface inheriting from datasources.IDatasourcesMgr interface
                    var itf = APEnvironment.CreateInterfaceBuilder();
                    itf.Name =  "IDatasourcesDiagnosis";
                    Guid guidItf = Utilities.DiagnosisInterfaceGuid(_dso.MetaObject.ObjectGuid);
                    itf.Initialize(_lmh.LMB, guidItf, _dso.MetaObject.ObjectGuid);
                    // The interface extends the library interface and repeats the same per-source
                    // properties as the function block.
                    itf.SetExtends(null, "Datasources.IDatasources", "IDatasourcesMgr");
                    foreach (var ds in this.Datasources)
                    {
                        AddDiagnosisPropertyVar(ds.MetaObject.Name + "State", "Datasources.DataSourceMonitoringState", itf);
                        AddDiagnosisPropertyVar(ds.MetaObject.Name + "Error", "Datasources.DataSourceError", itf);
                    }
                    _lmh.AddToLanguageModel(itf);
                }
            }
            else if (_program is IProgramBuilder)
            {
                (_program as IProgramBuilder).AddAttribute("call_after_global_init_slot", GlobalInitCallSlot.ToString());
                (_program as IProgramBuilder).AddAttribute("global_init_slot", GlobalInitCallSlot.ToString());
                (_program as IProgramBuilder).AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, lFlags.ToString());
            }
        }

        /// <summary>
        /// gets a stringthat can be used to access a the root variable of the symbolic-library
        /// </summary>
        protected string RootItfOrPtrArray
        {
            get
            {
                // From 3.5.13 the root is reached by a pointer to the base node; earlier versions
                // use the interface type.
                if (CompilerVersions.GE_V35_13)
                    return "POINTER TO " + _lmh.SymbolicVarsBaseVarString("SymbolsBaseNode");
                else
                    return _lmh.SymbolicVarsBaseVarString("IBaseTreeNode");
            }
        }

        /// <summary>
        /// gets the global GVL slot, specifying the priority used to create instances before other programs are executed
        /// </summary>
        protected abstract int GlobalInitCallSlot { get; }

        protected readonly IPouBuilder _program;
        protected readonly IGVLBuilder _gvl;
        protected readonly IProgramBuilder _programCaller;
        /// <summary>
        /// Counter for pseudo nodes, starting at zero for each generated model.
        /// </summary>
        protected int _iPseudoNodeIndex = 0;


        #endregion

    }

}
