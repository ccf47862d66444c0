/*
 * Walks the items of NWL networks and collects the texts that localization should cover, each
 * paired with the number of the network it was found in. Every DoAction overload hands its item to
 * CheckItem. The box and IL statement overloads then also visit the box instance or the statement
 * operand. The network counter is the only state kept between visits, so the numbers are only
 * meaningful when the visitor goes through the networks in order. The LocalizationContent flags
 * taken from the event arguments decide what is collected: comments and titles, identifiers, and
 * string literals.
 */
namespace _3S.ElreVia.NWLObject
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.ProjectLocalization;

    internal class NWLTranslationVisitor: AbstractNWLItemVisitor
    {
        private LocalizationContent _content;
        /// <summary>
        /// Running network number. It starts at 0 and goes up as each network is entered, so the
        /// first network's texts carry 1 and any item visited before a network carries 0.
        /// </summary>
        int _nCurrentNetwork;
        private LList<Tuple<string, int>> _result = new LList<Tuple<string, int>>();
        internal IEnumerable<Tuple<string, int>> Result { get { return _result; } }

        public NWLTranslationVisitor(LocalizationEventArgs args)
        {
            _content = args.Content;
        }

        protected override void DoAction(IBoxTreeAssign ibta)
        {
            CheckItem(ibta);
        }

        protected override void DoAction(IBoxTreeBox ibtb)
        {
            CheckItem(ibtb);
            // The box's own texts are added before its instance is visited, so in the result the
            // box type and parameter names come before the instance's texts.
            DoAction(ibtb.Instance);
        }

        protected override void DoAction(IBoxTreeDemux ibtdm)
        {
            CheckItem(ibtdm);
        }

        protected override void DoAction(IBoxTreeMux ibtm)
        {
            CheckItem(ibtm);
        }

        protected override void DoAction(IBoxTreeOperand ibto)
        {
            CheckItem(ibto);
        }

        protected override void DoAction(IBoxTreeParallel ibtp)
        {
            CheckItem(ibtp);
        }

        protected override void DoAction(IBoxTreeTerminator ibtt)
        {
            CheckItem(ibtt);
        }

        protected override void DoAction(IILStatement iILStatement)
        {
            CheckItem(iILStatement);
            // In the same way, the statement's operator is added before anything found in its
            // operand.
            DoAction(iILStatement.Operand);
        }

        protected override void DoAction(INetwork inw)
        {
            // Incremented before CheckItem so that the network's own comment, title and label
            // already carry its new number.
            ++_nCurrentNetwork;
            CheckItem(inw);
        }

        protected override void DoAction(IOperand iop)
        {
            CheckItem(iop);
        }

        private Tuple<string, int> CreateTuple(string stText)
        {
            return new Tuple<string, int>(stText, _nCurrentNetwork);
        }

        /// <summary>
        /// The type tests below are independent, not exclusive, so an item that implements several
        /// of these interfaces contributes through each matching branch. Nothing checks for texts
        /// already in the result, so the same text can be added more than once.
        /// </summary>
        private void CheckItem(INWLItem item)
        {
            //Generall
            INetwork network = item as INetwork;
            if (network != null)
            {
                // For a network the order is comment, then title, then label, and null or empty
                // values are skipped.
                if (_content.HasFlag(LocalizationContent.Comments))
                {
                    if (!String.IsNullOrEmpty(network.Comment))
                    {
                        _result.Add(CreateTuple(network.Comment));
                    }
                    if (!String.IsNullOrEmpty(network.Title))
                    {
                        _result.Add(CreateTuple(network.Title));
                    }
                }
                if (_content.HasFlag(LocalizationContent.Identifiers)
                    && !String.IsNullOrEmpty(network.Label))
                {
                    _result.Add(CreateTuple(network.Label));
                }
            }

            //Comments
            IOperand op = item as IOperand;
            if (op != null)
            {
                if (_content.HasFlag(LocalizationContent.Comments)
                    && !String.IsNullOrEmpty(op.Comment))
                {
                    _result.Add(CreateTuple(op.Comment));
                }
                if (!String.IsNullOrEmpty(op.OperandExpr))
                {
                    // The expression is tokenized even when neither Identifiers nor Strings is
                    // set. Identifier tokens and the three string literal kinds are each added
                    // only under their own flag, and all other tokens are ignored. For example,
                    // with only Strings set, an operand made of a string literal and a variable
                    // yields only the literal's token text.
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(op.OperandExpr,
                        false, false, false, false);

                    IToken token;
                    while (scanner.GetNext(out token) != TokenType.EOF)
                    {
                        switch (token.Type)
                        {
                            case TokenType.Id:
                                if (_content.HasFlag(LocalizationContent.Identifiers))
                                {
                                    _result.Add(CreateTuple(scanner.GetTokenText(token)));
                                }
                                break;

                            case (TokenType.String):
                            case (TokenType.WideString):
                            case (TokenType.MultilineString):
                                if (_content.HasFlag(LocalizationContent.Strings))
                                {
                                    _result.Add(CreateTuple(scanner.GetTokenText(token)));
                                }
                                break;

                        }
                    }
                }

            }
            IBoxTreeBox box = item as IBoxTreeBox;
            if (box != null && _content.HasFlag(LocalizationContent.Identifiers))
            {
                // The box type is left out when it is empty or when Common.OperatorLikeCall2
                // returns true for the box. Parameter names are added without any check for empty
                // values.
                if (!String.IsNullOrEmpty(box.BoxType) && !Common.OperatorLikeCall2(box))
                {
                    _result.Add(CreateTuple(box.BoxType));
                }
                foreach (string stInputParam in box.InputParams.Names)
                {
                    _result.Add(CreateTuple(stInputParam));
                }
                foreach (string stOutputParam in box.OutputParams.Names)
                {
                    _result.Add(CreateTuple(stOutputParam));
                }
            }
            IILStatement stmt = item as IILStatement;
            if (stmt != null && _content.HasFlag(LocalizationContent.Identifiers) && !String.IsNullOrEmpty(stmt.Operator))
            {
                _result.Add(CreateTuple(stmt.Operator));
            }
        }
    }
}
