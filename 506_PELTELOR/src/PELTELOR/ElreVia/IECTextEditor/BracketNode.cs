/*
 * Defines a fixed set of singleton bracket and keyword tokens, and the graph of which token may
 * follow which. The static constructor passes every pair to AddLink, which fills temporary forward
 * and backward lists. AddLink also registers both ends in _allBracketNodes under a key of token id
 * plus uppercased text. The lists are then frozen into the ForwardNodes and BackwardNodes arrays.
 * Get turns a token id and its text into the matching singleton, or null. The constructor is
 * private and Equals compares references, so each token exists as exactly one instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
    #region BracketNode

    /// <summary>
    /// A keyword or bracket token that opens, continues or closes a block,
    /// linked to the tokens that may follow or precede it.
    /// </summary>
    internal class BracketNode
    {

        #region Static Members

        /// <summary>
        /// The four parenthesis and bracket tokens share one token id and are the only nodes built
        /// with IsParenthesis set; each opener is linked to its own closer alone.
        /// </summary>
        internal static readonly BracketNode LPAREN = new BracketNode(23, "(", true, true);
        internal static readonly BracketNode RPAREN = new BracketNode(23, ")", true, true);
        internal static readonly BracketNode LBRACKET = new BracketNode(23, "[", true, true);
        internal static readonly BracketNode RBRACKET = new BracketNode(23, "]", true, true);
         
        /// <summary>
        /// The keyword tokens share a second token id; CONTINUE and EXIT are the only keyword nodes
        /// with IsBlock false, and every other keyword is a block node.
        /// </summary>
        internal static readonly BracketNode CASE                 = new BracketNode(24, "CASE", true, false);
        internal static readonly BracketNode CONTINUE             = new BracketNode(24, "CONTINUE", false, false);
        internal static readonly BracketNode ELSE                 = new BracketNode(24, "ELSE", true, false);
        internal static readonly BracketNode ELSIF                = new BracketNode(24, "ELSIF", true, false);
        internal static readonly BracketNode END_CASE             = new BracketNode(24, "END_CASE", true, false);
        internal static readonly BracketNode END_FOR              = new BracketNode(24, "END_FOR", true, false);
        internal static readonly BracketNode END_IF               = new BracketNode(24, "END_IF", true, false);
        internal static readonly BracketNode END_REPEAT           = new BracketNode(24, "END_REPEAT", true, false);
        internal static readonly BracketNode END_STRUCT           = new BracketNode(24, "END_STRUCT", true, false);
        internal static readonly BracketNode END_TYPE             = new BracketNode(24, "END_TYPE", true, false);
        internal static readonly BracketNode END_UNION            = new BracketNode(24, "END_UNION", true, false);
        internal static readonly BracketNode END_VAR              = new BracketNode(24, "END_VAR", true, false);
        internal static readonly BracketNode END_WHILE            = new BracketNode(24, "END_WHILE", true, false);
        internal static readonly BracketNode EXIT                 = new BracketNode(24, "EXIT", false, false);
        internal static readonly BracketNode FOR                  = new BracketNode(24, "FOR", true, false);
        internal static readonly BracketNode IF                   = new BracketNode(24, "IF", true, false);
        internal static readonly BracketNode REPEAT               = new BracketNode(24, "REPEAT", true, false);
        internal static readonly BracketNode STRUCT               = new BracketNode(24, "STRUCT", true, false);
        internal static readonly BracketNode TYPE                 = new BracketNode(24, "TYPE", true, false);
        internal static readonly BracketNode UNION                = new BracketNode(24, "UNION", true, false);
        internal static readonly BracketNode VAR                  = new BracketNode(24, "VAR", true, false);
        internal static readonly BracketNode VAR_ACCESS           = new BracketNode(24, "VAR_ACCESS", true, false);
        internal static readonly BracketNode VAR_CONFIG           = new BracketNode(24, "VAR_CONFIG", true, false);
        internal static readonly BracketNode VAR_EXTERNAL         = new BracketNode(24, "VAR_EXTERNAL", true, false);
        internal static readonly BracketNode VAR_GLOBAL           = new BracketNode(24, "VAR_GLOBAL", true, false);
        internal static readonly BracketNode VAR_INPUT            = new BracketNode(24, "VAR_INPUT", true, false);
        internal static readonly BracketNode VAR_IN_OUT           = new BracketNode(24, "VAR_IN_OUT", true, false);
        internal static readonly BracketNode VAR_OUTPUT           = new BracketNode(24, "VAR_OUTPUT", true, false);
        internal static readonly BracketNode VAR_TEMP             = new BracketNode(24, "VAR_TEMP", true, false);
        internal static readonly BracketNode VAR_STAT             = new BracketNode(24, "VAR_STAT", true, false);
        internal static readonly BracketNode VAR_INST             = new BracketNode(24, "VAR_INST", true, false);
        internal static readonly BracketNode WHILE                = new BracketNode(24, "WHILE", true, false);
        /// <summary>
        /// These texts carry a double-underscore prefix, so Get matches them only when the token
        /// text includes that prefix.
        /// </summary>
        internal static readonly BracketNode TRY                  = new BracketNode(24, "__TRY", true, false);
        internal static readonly BracketNode CATCH                = new BracketNode(24, "__CATCH", true, false);
        internal static readonly BracketNode FINALLY              = new BracketNode(24, "__FINALLY", true, false);
        internal static readonly BracketNode ENDTRY               = new BracketNode(24, "__ENDTRY", true, false);
         
        /// <summary>
        /// The region markers use a third token id and, like CONTINUE and EXIT, are not block
        /// nodes; lookup uppercases the text, so "{Region}" finds REGION as well.
        /// </summary>
        internal static readonly BracketNode REGION               = new BracketNode(26, "{region}", false, false);
        internal static readonly BracketNode END_REGION           = new BracketNode(26, "{endregion}", false, false);


        /// <summary>
        /// This structure maps an Id with a value of type BracketNode
        /// </summary>
        private static readonly Dictionary<Id, BracketNode> _allBracketNodes = new Dictionary<Id, BracketNode>();

        /// <summary>
        /// Runs after all the static field initializers above, including _allBracketNodes, so every
        /// node and the lookup table already exist when links are added.
        /// </summary>
        static BracketNode()
        {
            // The lists grow while links are added and become arrays only in the loops at the end,
            // since one node can gain links from several AddLink calls.
            Dictionary<BracketNode, List<BracketNode>> forwardLinkList = new Dictionary<BracketNode, List<BracketNode>>();
            Dictionary<BracketNode, List<BracketNode>> backwardLinkList = new Dictionary<BracketNode, List<BracketNode>>();

            // Each call links a start node to one node that may follow it; call order fixes array
            // order, so IF ends up with ForwardNodes ELSE, ELSIF, END_IF.
            AddLink(LPAREN, RPAREN, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(LBRACKET, RBRACKET, forwardLinkList, backwardLinkList, _allBracketNodes);

            AddLink(CASE, END_CASE, forwardLinkList, backwardLinkList, _allBracketNodes);
            // ELSE continues either an IF or a CASE block, so it gets two forward links, END_IF
            // then END_CASE, and backward links from CASE, IF and ELSIF in that order.
            AddLink(ELSE, END_IF, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(ELSE, END_CASE, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(CASE, ELSE, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(IF, ELSE, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(IF, ELSIF, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(IF, END_IF, forwardLinkList, backwardLinkList, _allBracketNodes);
            // ELSIF links to itself, so it appears in both its own ForwardNodes and BackwardNodes
            // and one ELSIF may follow another.
            AddLink(ELSIF, ELSIF, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(ELSIF, ELSE, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(ELSIF, END_IF, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(FOR, END_FOR, forwardLinkList, backwardLinkList, _allBracketNodes);
            // EXIT and CONTINUE get backward links from FOR, REPEAT and WHILE but are never a
            // start node, so their ForwardNodes stay null.
            AddLink(FOR, EXIT, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(FOR, CONTINUE, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(REPEAT, END_REPEAT, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(REPEAT, EXIT, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(REPEAT, CONTINUE, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(WHILE, END_WHILE, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(WHILE, EXIT, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(WHILE, CONTINUE, forwardLinkList, backwardLinkList, _allBracketNodes);

            AddLink(STRUCT, END_STRUCT, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(UNION, END_UNION, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(TYPE, END_TYPE, forwardLinkList, backwardLinkList, _allBracketNodes);
            // Every VAR section keyword is closed by END_VAR, whose BackwardNodes therefore holds
            // eleven entries, VAR first.
            AddLink(VAR, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_ACCESS, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_CONFIG, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_EXTERNAL, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_GLOBAL, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_INPUT, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_IN_OUT, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_OUTPUT, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_TEMP, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_STAT, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(VAR_INST, END_VAR, forwardLinkList, backwardLinkList, _allBracketNodes);

            // TRY may be followed by CATCH, ENDTRY or FINALLY, and CATCH by ENDTRY or FINALLY,
            // while FINALLY leads only to ENDTRY.
            AddLink(TRY, CATCH, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(TRY, ENDTRY, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(TRY, FINALLY, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(CATCH, ENDTRY, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(CATCH, FINALLY, forwardLinkList, backwardLinkList, _allBracketNodes);
            AddLink(FINALLY, ENDTRY, forwardLinkList, backwardLinkList, _allBracketNodes);

            AddLink(REGION, END_REGION, forwardLinkList, backwardLinkList, _allBracketNodes);

            // Only nodes that appear as a start in some link get ForwardNodes; closers such as
            // END_IF keep null, so a null there means no node follows.
            foreach (KeyValuePair<BracketNode, List<BracketNode>> kv in forwardLinkList)
                kv.Key.ForwardNodes = kv.Value.ToArray();

            // Likewise only nodes that appear as an end get BackwardNodes, so openers such as IF,
            // FOR or CASE keep null here.
            foreach (KeyValuePair<BracketNode, List<BracketNode>> kv in backwardLinkList)
                kv.Key.BackwardNodes = kv.Value.ToArray();
        }


        /// <summary>
        /// Records one directed link in both directions and registers both nodes for lookup;
        /// duplicate pairs are not filtered out of the lists.
        /// </summary>
        private static void AddLink(BracketNode startNode, BracketNode endNode,
                                    Dictionary<BracketNode, List<BracketNode>> allForwardNodes,
                                    Dictionary<BracketNode, List<BracketNode>> allBackwardNodes,
                                    Dictionary<Id, BracketNode> allNodes)
        {
            List<BracketNode> nodes;

            // TryGetValue leaves nodes null when the start node has no list yet, so a new list is
            // created and stored before the end node is appended.
            allForwardNodes.TryGetValue(startNode, out nodes);
            if (nodes is null)
            {
                nodes = new List<BracketNode>();
                allForwardNodes[startNode] = nodes;
            }
            nodes.Add(endNode);

            // The same local is reused for the end node's backward list; TryGetValue overwrites
            // it, so the forward list filled above is not touched.
            allBackwardNodes.TryGetValue(endNode, out nodes);
            if (nodes is null)
            {
                nodes = new List<BracketNode>();
                allBackwardNodes[endNode] = nodes;
            }
            nodes.Add(startNode);

            // A node seen in several links is stored again under an equal key, which just replaces
            // the entry with the same instance.
            allNodes[new Id(startNode)] = startNode;
            allNodes[new Id(endNode)] = endNode;
        }

        #endregion

        #region Private Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tokenId">Token id.</param>
        /// <param name="text">Token text.</param>
        private BracketNode(byte tokenId, string text, bool isBlock, bool isParenthesis)
        {
            this.TokenId = tokenId;
            this.Text = text;
            this.IsBlock = isBlock;
            this.IsParenthesis = isParenthesis;
        }

        #endregion

        /// <summary>
        /// Equality is by reference, which is enough because each token is one static instance; the
        /// temporary link dictionaries are keyed by these instances.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (object)this == obj;
        }

        /// <summary>
        /// Hashing by Text stays consistent with reference equality, because one instance always
        /// has the same text.
        /// </summary>
        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        public override string ToString()
        {
            return Text;
        }

        #region Properties

        internal byte TokenId { get; private set; }
        internal string Text { get; private set; }
        internal bool IsBlock { get; private set; }
        internal bool IsParenthesis { get; private set; }
        /// <summary>
        /// Both arrays are assigned only by the static constructor, and callers receive the same
        /// array object each time.
        /// </summary>
        internal BracketNode[] ForwardNodes { get; private set; }
        internal BracketNode[] BackwardNodes { get; private set; }

        #endregion

        #region Static Methods

        /// <summary>
        /// Returns the singleton whose token id matches and whose text matches after uppercasing,
        /// e.g. (24, "end_if") gives END_IF; an unknown pair gives null, and a null text throws
        /// while the key is built.
        /// </summary>
        internal static BracketNode Get(byte tokenId, string text)
        {
            BracketNode ret;
            // TryGetValue leaves ret null on a miss, and that null is what is returned.
            _allBracketNodes.TryGetValue(new Id(tokenId, text), out ret);
            return ret;

        }

        #endregion

        /// <summary>
        /// Lookup key for _allBracketNodes; two keys match only when token id and uppercased text
        /// both agree, so the same text under another token id finds nothing.
        /// </summary>
        private class Id
        {

            private readonly byte _tokenId;
            private readonly string _text;


            internal Id(byte tokenId, string text)
            {
                _tokenId = tokenId;
                // Uppercasing with the invariant culture makes matching independent of the current
                // culture's casing rules.
                _text = text.ToUpperInvariant();
            }
            /// <summary>
            /// Keys built from nodes take Text uppercased, matching lookup keys.
            /// </summary>
            internal Id(BracketNode node)
            {
                _tokenId = node.TokenId;
                _text = node.Text.ToUpperInvariant();
            }

            public override bool Equals(object obj)
            {
                Id id = obj as Id;
                // The as cast yields null for objects that are not Id, so comparing with anything
                // else returns false instead of throwing.
                return id is object && _tokenId == id._tokenId && _text == id._text;
            }

            public override int GetHashCode()
            {
                // Only the text feeds the hash; keys with equal text but different token ids share
                // a hash and are told apart by Equals.
                return _text.GetHashCode();
            }
        }
    }
    #endregion

}
