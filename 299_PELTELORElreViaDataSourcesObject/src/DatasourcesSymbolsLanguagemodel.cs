/*
 * Declares the symbol arrays for every datasource, using a `TreeNodeProvider` that writes into
 * `symbolsRootArr`, with no address settings and no anonymous-type table. The provider updates
 * `_rootCount` and the two component counters by reference. Index arrays are then declared only
 * for counter slots above zero, and `symbolsRootArr` is always declared. `RootCount` is read by
 * `DatasourcesInstanceLanguagemodel` when it builds the `dsInst.Init` call.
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
    internal class DatasourcesSymbolsLanguagemodel : DatasourcesLanguagemodelBase
    {
        private int _rootCount = 0;
        /// <summary>
        /// count of variables at root level
        /// Index will grow in size of the enumeration members and will
        /// reflect the index of the DataType.EnumValue[] index
        /// </summary>
        private int[] _iRootComponentCounter = new int[2];

        internal DatasourcesSymbolsLanguagemodel(DataSourcesObject dso, LanguageModelHelper lmh, ILanguageModelBuilderHelper lmbh,
            IProgramBuilder program)
             : base(dso, lmh, lmbh, program)
        {
        }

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
            // `_iPseudoNodeIndex`, a field of the base class, is set back to zero at the start of
            // each `DoCreate`.
            _iPseudoNodeIndex = 0;
            var declaredTypesInfo = new DeclaredTypesInfo();
            IEnumerable<IDataSourceObject> datasources = Datasources;
            var tnp = new TreeNodeProvider(_lmh, _lmbh, _program, "symbolsRootArr");
            var counter = 0;
            foreach (IDataSourceObject ds in datasources)
            {
                // Post-increment passes each datasource its position, starting at 0 for the first.
                tnp.DoCreateDataSourceSymbols(ds, declaredTypesInfo, null, counter++, ref _rootCount, ref _iRootComponentCounter, null);
            }

            // Slot 0 sizes `symbolsRootInstsArr` and slot 1 sizes `symbolsRootRenamedInstsArr`. A
            // slot with a zero count declares nothing, and the declared type is built by
            // `DSVarAsString`.
            for (int i = 0; i < _iRootComponentCounter.Length; i++)
            {
                if (_iRootComponentCounter[i] > 0)
                {
                    switch (i)
                    {
                        case 0:
                            _program.AddVariableDeclaration(null, VarFlag.Local, "symbolsRootInstsArr",
                                string.Format("ARRAY[0..{0}] OF {1}", _iRootComponentCounter[i] - 1, _lmh.DSVarAsString("RootDatasourceIndex")));
                            break;
                        case 1:
                            _program.AddVariableDeclaration(null, VarFlag.Local, "symbolsRootRenamedInstsArr",
                                string.Format("ARRAY[0..{0}] OF {1}", _iRootComponentCounter[i] - 1, _lmh.DSVarAsString("RootRenamedDatasourceIndex")));
                            break;
                    }
                }
            }

            // `Math.Max` keeps the upper bound at least 0: a root count of 0 gives `ARRAY[0..0]`,
            // and a root count of 4 gives `ARRAY[0..3]`.
            _program.AddVariableDeclaration(null, VarFlag.Local, "symbolsRootArr",
                string.Format("ARRAY[0..{0}] OF {1}", Math.Max(_rootCount - 1, 0), RootItfOrPtrArray));
            if (CompilerVersions.GE_V35_12)
                _program.AddVariableDeclaration(null, VarFlag.Local, "_iMemberCounter",
                    "INT");

            // Error messages the tree provider collected are added as a statement, followed by an
            // empty statement.
            _program.AddStatement(null, tnp.GetErrorMessages());
            _program.AddStatement(null, _lmbh.LMB.CreateEmptyStatement(null));
        }
    }
}
