using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Builds the structured implementation of networks (GetStructuredImplementationSnippet, ISnippet6): each network
    /// label becomes a label statement, and each top-level tree or IL network the statements of the code that the
    /// text snippet providers write for it (as GetImplementationSnippet does), parsed by the language-model builder.
    /// </summary>
    internal class NWLStructuredImplementationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        private readonly SnippetParams _snippetParams;
        private INWLImplementationObject _implObj;

        internal NWLStructuredImplementationSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
            : base(builder5, owner, snippetParams)
        {
            _snippetParams = snippetParams;
            // A single tree is visited without its object; the owner's last embedded object is its implementation.
            if (owner != null && owner.EmbeddedObjects.Length > 0)
            {
                _implObj = owner.EmbeddedObjects[owner.EmbeddedObjects.Length - 1] as INWLImplementationObject;
            }
        }

        internal ISequenceStatement Result
        {
            get { return Res; }
        }

        /// <summary>
        /// The statements are built per tree from its text, so no expression is handed between the nodes.
        /// </summary>
        public override IExpression CurrentExpression
        {
            get { return null; }
        }

        protected override void Process(INWLImplementationObject impl)
        {
            _implObj = impl;
        }

        protected override void Process(INetwork inw)
        {
            Builder.CreateExprementPosition(inw.Id);
            if (!string.IsNullOrEmpty(inw.Label))
            {
                Res.AddStatement(Builder.CreateLabelStatement(inw.Label.Trim().TrimEnd(':')));
            }

            // An IL network is not walked as trees: its code is that of its IL lines.
            INetworkWithIL niwl = inw as INetworkWithIL;
            Network network = inw as Network;
            if (niwl != null && niwl.ILActive && network != null)
            {
                LStringBuilder sb = new LStringBuilder();
                network.GetImplementationSnippetFromIL(sb, true, true);
                AddCode(sb.ToString());
            }
        }

        protected override void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {
            AddTree(ibta, bIsTopLevel);
        }

        protected override void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
        {
            AddTree(ibtb, bIsTopLevel);
        }

        protected override void Process(IBoxTreeOperand ibto, bool bIsTopLevel)
        {
            AddTree(ibto, bIsTopLevel);
        }

        protected override void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel)
        {
            AddTree(ibtt, bIsTopLevel);
        }

        protected override void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, IList<int> boxed, IList<int> wired, bool bIsTopLevel, IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
        {
            AddTree(ibtp, bIsTopLevel);
        }

        protected override void Trigger(IBoxTree ibt)
        {
        }

        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
        }

        /// <summary>
        /// Only the root of a tree is written; its nodes are part of its code.
        /// </summary>
        private void AddTree(IBoxTree ibt, bool bIsTopLevel)
        {
            if (!bIsTopLevel)
            {
                return;
            }
            Builder.CreateExprementPosition(ibt.Id);
            LStringBuilder sb = new LStringBuilder();
            new NWLLanguageSnippetProvider(sb, ibt, null, -1, _implObj, false, true, true, true,
                _snippetParams.HasFlag(SnippetParams.IgnoreEnEno), _snippetParams.HasFlag(SnippetParams.StopOnInstance));
            AddCode(sb.ToString());
        }

        private void AddCode(string stCode)
        {
            if (string.IsNullOrWhiteSpace(stCode))
            {
                return;
            }
            ISequenceStatement2 seq = Builder.ParseSTSnippet(stCode);
            if (seq != null)
            {
                foreach (IStatement statement in seq.Statements)
                {
                    Res.AddStatement(statement);
                }
            }
        }
    }
}
