/*
 * Counts exported variables, their access rights, exported types, type members and symbols for one
 * generated symbol file, then reports the numbers as information messages. It works as a visitor
 * over two structures. The first is the model's sorted list of exported types, which feeds the
 * type and member counters. The second is the namespace tree, whose leaf nodes feed the variable,
 * access and symbol counters. Symbol counts per variable come from one SymbolConfigSymbolCounter
 * created with the collector, so its cache of type sizes is reused for every variable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security;

using Debug = System.Diagnostics.Debug;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Collector for "file statistics".
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class SymbolConfigStatisticsCollector
                : SymbolConfigMessageHandler
                , IExportedTypeSignatureVisitor
                , INameSpaceTreeVisitor
    {
        /// <summary>
        /// When the model's PropertyFixForSp10 is set, property signatures are left out of the type
        /// count.
        /// </summary>
        private bool HidePropertyTypes { get { return this._model.PropertyFixForSp10; } }

        internal SymbolConfigStatisticsCollector(SymbolConfigObject instance, string stPath, SymbolConfigDataModel model)
            : base(instance)
        {
            this._model = model;
            this._stPath = stPath;
            this._symbolCounter = new SymbolConfigSymbolCounter(model);

            var flags = model.Instance.EffectiveContentFeatureFlags;
            // Callables count as types only when CompilerVersions.GE_V35_9_0 holds and both the
            // ExportCallables and IncludeSymbolCount content feature flags are set; the symbol
            // counter computes the same condition.
            this._bConsiderCallables = CompilerVersions.GE_V35_9_0
                && flags.HasFlag(SymbolConfigContentFeatureFlags.ExportCallables)
                && flags.HasFlag(SymbolConfigContentFeatureFlags.IncludeSymbolCount);
        }

        /// <summary>
        /// workaround to disable final messages from SymbolConfigMessageHandler, we generate our own messages
        /// </summary>
        /// <returns>Returns always "null" (maybe not elegant, but doesn't change much)</returns>
        protected override IList<ISignature> GetAllSignatures()
        {
            return null;
        }

        /// <summary>
        /// Convenience overload that always adds the statistics messages and discards the returned
        /// symbol total.
        /// </summary>
        internal void CollectStatistics()
        {
            this.CollectStatistics(true);
        }

        /// <summary>
        /// Runs a full count and returns the total number of symbols. When false is passed, only
        /// the counting is done and no messages are added.
        /// </summary>
        internal int CollectStatistics(bool bGenerateMessages)
        {
            // Every counter is reset first, so calling this twice gives the same numbers rather
            // than doubled ones.
            this._iCountVarsTotal = 0;
            this._iCountVarsReadAccess = 0;
            this._iCountVarsWriteAccess = 0;
            this._iCountVarsExecute = 0;
            this._iCountTypes = 0;
            this._iCountMembers = 0;
            this._iCountSymbols = 0;

            // The two passes touch separate counters: the type list fills types and members, and
            // the tree fills variables, access and symbols. Their order therefore does not change
            // the result.
            this.VisitTypeList();
            this.VisitElementTree();

            if (bGenerateMessages)
            {
                // Compiler output containing file statistics 
                this.AddMessage(Strings.SymbolConfigStat_Info_CountVars, Severity.Information); // info messages
                this.AddMessage(string.Format(Strings.SymbolConfigStat_Info_CountVarsTotal, this._iCountVarsTotal), Severity.Information);
                this.AddMessage(string.Format(Strings.SymbolConfigStat_Info_CountVarsRead, this._iCountVarsReadAccess), Severity.Information);
                this.AddMessage(string.Format(Strings.SymbolConfigStat_Info_CountVarsWrite, this._iCountVarsWriteAccess), Severity.Information);
                this.AddMessage(string.Format(Strings.SymbolConfigStat_Info_CountVarsExecute, this._iCountVarsExecute), Severity.Information);
                this.AddMessage(Strings.SymbolConfigStat_Info_CountTypes, Severity.Information);
                this.AddMessage(string.Format(Strings.SymbolConfigStat_Info_CountTypesTypes, this._iCountTypes), Severity.Information);
                this.AddMessage(string.Format(Strings.SymbolConfigStat_Info_CountTypesMembers, this._iCountMembers), Severity.Information);
                this.AddMessage(string.Format(Strings.SymbolConfigStat_Info_CountSymbols, this._iCountSymbols), Severity.Information);
                this.AddMessage(string.Format(Strings.SymbolConfigStat_Info_GeneratedXmlFile, this._stPath), Severity.Information);
            }

            return this._iCountSymbols;
        }

        private void VisitElementTree()
        {
            // The tree is only walked when the root has children; an empty tree leaves the
            // variable, access and symbol counters at zero.
            if (0 < this._model.NameSpaceRoot.SortedChildren.Count)
            {
                this._model.NameSpaceRoot.Visit(this);
            }
        }

        private void VisitTypeList()
        {
            // Each exported type is dispatched to its matching Visit overload below, which raises
            // the type and member counters.
            foreach (var type in this._model.AllExportedTypesSorted)
            {
                type.Visit(this);
            }
        }

        private readonly string _stPath;
        private readonly SymbolConfigDataModel _model;
        /// <summary>
        /// These variable counters are filled only by the leaf nodes of the namespace tree.
        /// </summary>
        private int _iCountVarsTotal;
        private int _iCountVarsReadAccess;
        private int _iCountVarsWriteAccess;
        private int _iCountVarsExecute;
        /// <summary>
        /// These type and member counters are filled only by the type list pass and by aliases it
        /// reaches.
        /// </summary>
        private int _iCountTypes;
        private int _iCountMembers;
        /// <summary>
        /// Sum of ComputerSymbolCount over all leaf variables; this is the value that
        /// CollectStatistics returns.
        /// </summary>
        private int _iCountSymbols;
        private readonly bool _bConsiderCallables;
        /// <summary>
        /// Kept for the lifetime of the collector, so its cache of user-defined type sizes is
        /// shared by every leaf variable.
        /// </summary>
        private SymbolConfigSymbolCounter _symbolCounter;

        #region IExportedTypeSignatureVisitor Members

        /// <summary>
        /// Structured types add one type plus their ExportedMemberCount, so a type with two
        /// variables and one property adds 1 type and 3 members.
        /// </summary>
        public void Visit(ExportedInterfaceUnionSignature exportSignature)
        {
            this._iCountTypes++;
            this._iCountMembers += exportSignature.ExportedMemberCount;
        }

        public void Visit(ExportedPointerSignature exportSignature)
        {
            this._iCountTypes++;
        }

        public void Visit(ExportedSubrangeSignature exportSignature)
        {
            this._iCountTypes++;
        }

        public void Visit(ExportedSimpleSignature exportSignature)
        {
            this._iCountTypes++;
        }

        public void Visit(ExportedEnumSignature exportSignature)
        {
            this._iCountTypes++;
            // Enums add their number of enumerators as members.
            this._iCountMembers += exportSignature.EnumMembers.Length;
        }

        public void Visit(ExportedReferenceSignature exportSignature)
        {
            this._iCountTypes++;
        }

        public void Visit(ExportedAliasTypeSignature exportSignature)
        {
            // An alias is not a type of its own here; only its base type is counted, and only here
            // when the type list does not already count it.
            if (!this._model.AllExportedTypesSorted.Any(type => object.Equals(type, exportSignature.BaseSignature)))
            {
                // The Any check above scans the whole type list again for every alias that is
                // visited.
                exportSignature.BaseSignature.Visit(this);
            }
        }

        public void Visit(ExportedUserDefTypeSignature exportSignature)
        {
            this._iCountTypes++;
            this._iCountMembers += exportSignature.ExportedMemberCount;
        }

        public void Visit(ExportedUnionTypeSignature exportSignature)
        {
            this._iCountTypes++;
            this._iCountMembers += exportSignature.ExportedMemberCount;
        }

        public void Visit(ExportedBitFieldSignature exportSignature)
        {
            this._iCountTypes++;
        }

        public void Visit(ExportedArraySignature exportSignature)
        {
            this.VisitAbstractArraySignature(exportSignature);
        }

        public void Visit(ExportedByteAddressedIOArraySignature exportSignature)
        {
            this.VisitAbstractArraySignature(exportSignature);
        }

        public void Visit(ExportedPropertySignature exportSignature)
        {
            // Property types are counted only while PropertyFixForSp10 is off.
            if (!this.HidePropertyTypes)
            {
                this._iCountTypes++;
            }
        }

        public void Visit(ExportedExecutableSignature exportSignature)
        {
            // Executables add a type and their members only under the same flag condition that the
            // symbol counter uses for callables.
            if (this._bConsiderCallables)
            {
                this._iCountTypes++;
                this._iCountMembers += exportSignature.ExportedMemberCount;
            }
        }

        /// <summary>
        /// An array adds one type; its element type is not visited here, so the element type counts
        /// only through its own entry in the type list.
        /// </summary>
        private void VisitAbstractArraySignature(ExportedAbstractArraySignature exportSignature)
        {
            this._iCountTypes++;
        }

        #endregion

        #region INameSpaceTreeVisitor Members --- Symboltree

        /// <summary>
        /// Branch nodes iterate VisibleChildren, whereas the root iterates SortedChildren.
        /// </summary>
        private void VisitContainerNode(AbstractNameSpaceContainerNode node)
        {
            foreach (var childnode in node.VisibleChildren)
            {
                childnode.Visit(this);
            }
        }

        /// <summary>
        /// Every leaf counts as one variable, whatever its access flags. The flags then raise each
        /// matching counter, so a variable with both read and write access increments both
        /// counters.
        /// </summary>
        private void VisitLeafNode(NameSpaceLeafNode node)
        {
            this._iCountVarsTotal++;

            var access = node.Variable.EffectiveAccess;
            this.CountVariableAccessFlag(access, SymbolAccess.KeepVarRead, ref this._iCountVarsReadAccess);
            this.CountVariableAccessFlag(access, SymbolAccess.KeepVarWrite, ref this._iCountVarsWriteAccess);
            this.CountVariableAccessFlag(access, SymbolAccess.KeepVarExecute, ref this._iCountVarsExecute);

            // Adds one type symbol plus the nested symbols of the variable's type. A hidden
            // property type gives 1 + (-1) = 0.
            this._iCountSymbols += this._symbolCounter.ComputerSymbolCount(node.Variable.ExportedTypesSignature);
        }

        private void CountVariableAccessFlag(SymbolAccess eSymbolAccess, SymbolAccess eAccessFlagToCheck, ref int iCounter)
        {
            // A flag counts when any of its bits is set in the effective access.
            if ((eSymbolAccess & eAccessFlagToCheck) != 0)
            {
                iCounter++;
            }
        }

        /// <summary>
        /// The root walks SortedChildren, and the branch and leaf overloads below carry the walk
        /// down to each variable.
        /// </summary>
        public void Visit(NameSpaceRootNode rootNode)
        {
            foreach (var node in rootNode.SortedChildren)
            {
                node.Visit(this);
            }
        }

        public void Visit(NameSpaceBranchNode containerNode)
        {
            this.VisitContainerNode(containerNode);
        }


        public void Visit(NameSpaceVariableNode node)
        {
            this.VisitLeafNode(node);
        }

        public void Visit(NameSpaceDirectAddressVariableNode node)
        {
            this.VisitLeafNode(node);
        }

        public void Visit(NameSpaceVariablePropertyNode node)
        {
            if (this._model.PropertyFixForSp10)
            {
                this.VisitLeafNode(node);
            }
            else
            {
                this.VisitLeafNode(node);
            }
        }

        public void Visit(NameSpaceCallPropertyNode node)
        {
            this.VisitLeafNode(node);
        }

        #endregion
    }
}
