/*
 * Declares the symbol arrays for datasources whose provider settings implement
 * `IAddressInfoProviderSettings`, using a `TreeNodeProvider` that writes into `symbolsRootArr`.
 * The tree provider updates `_rootCount` and `_iRootComponentCounter` by reference as each
 * datasource is processed. The array declarations, root count variable and error messages are
 * emitted only if at least one such datasource was found. An empty statement is always appended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    internal class DatasourcesProviderSymbolsLanguagemodel : DatasourcesLanguagemodelBase
    {
        private int _rootCount = 0;
        /// <summary>
        /// count of variables at root level
        /// Index will grow in size of the enumeration members and will
        /// reflect the index of the DataType.EnumValue[] index
        /// </summary>
        private int[] _iRootComponentCounter = new int[4];

        internal DatasourcesProviderSymbolsLanguagemodel(DataSourcesObject dso, LanguageModelHelper lmh, ILanguageModelBuilderHelper lmbh,
            IProgramBuilder program)
             : base(dso, lmh, lmbh, program)
        {
        }

        /// <summary>
        /// Number of root entries counted during `DoCreate`; it is zero before that runs.
        /// </summary>
        internal int RootCount
        {
            get
            {
                return _rootCount;
            }
        }

        protected override int GlobalInitCallSlot
        {
            get { return 56000; }
        }

        protected override void DoCreate()
        {
            _iPseudoNodeIndex = 0;
            var declaredTypesInfo = new DeclaredTypesInfo();
            // An anonymous-type table is passed to the tree provider here, whereas
            // `DatasourcesSymbolsLanguagemodel` passes null.
            Hashtable anonymousTypesInfo = new Hashtable();
            IEnumerable<IDataSourceObject> datasources = Datasources;
            var tnp = new TreeNodeProvider(_lmh, _lmbh, _program, "symbolsRootArr");
            var counter = 0;
            int supportedDatasources = 0;
            foreach (IDataSourceObject ds in datasources)
            {
                IAddressInfoProviderSettings addressDS = ds.ProviderSettings as IAddressInfoProviderSettings;
                if (addressDS != null)
                {
                    tnp.DoCreateDataSourceSymbols(ds, declaredTypesInfo, anonymousTypesInfo, counter, ref _rootCount, ref _iRootComponentCounter, addressDS);
                    supportedDatasources++;
                }
                // `counter` advances for every datasource, not only address ones, so positions
                // keep gaps. For example, with address, non-address, address datasources, the tree
                // provider sees positions 0 and 2.
                counter++;
            }
            if (supportedDatasources > 0)
            {
                // Sized from counter slot 3; for example, a slot value of 5 gives `ARRAY[0..4]`.
                _program.AddVariableDeclaration(null, VarFlag.Local, "symbolsRootInstsArr",
                    string.Format("ARRAY[0..{0}] OF {1}", _iRootComponentCounter[3] - 1, "DatasourceAppV3.RootAddressDatasourceIndex"));
                _program.AddVariableDeclaration(null, VarFlag.Local, "symbolsRootArr",
                    string.Format("ARRAY[0..{0}] OF {1}", _rootCount - 1, RootItfOrPtrArray));
                // Declares a UINT variable initialized to the same root count that sizes
                // `symbolsRootArr`.
                _program.AddVariableDeclaration(null, VarFlag.Local, "symbolsRootCount", TypeClass.UINT, _lmbh.Lit(_rootCount));

                if (CompilerVersions.GE_V35_12)
                    _program.AddVariableDeclaration(null, VarFlag.Local, "_iMemberCounter", "INT");

                _program.AddStatement(null, tnp.GetErrorMessages());
            }
            _program.AddStatement(null, _lmbh.LMB.CreateEmptyStatement(null));
        }
    }
}
