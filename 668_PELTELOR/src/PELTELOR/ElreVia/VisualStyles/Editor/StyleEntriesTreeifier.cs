/*
 * Turns a flat list of style entries into a tree by splitting each name at the token separator.
 * The entries are tokenized and sorted token by token, and then each name is walked from its first
 * token. A TokenNodeKey over the first n tokens finds or creates the node for that prefix: a
 * virtual node for an inner token, or an entry node for the last token. Consumers read the
 * resulting tree from the sentinel by enumerating each node's children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    internal class StyleEntriesTreeifier
    {
        /// <summary>
        /// Identifies a name prefix by its first _iNrTokens tokens, so distinct entries that share
        /// a prefix map to the same dictionary slot.
        /// </summary>
        private class TokenNodeKey
        {
            private TokenizedEntry _entry;
            private int _iNrTokens;

            public TokenNodeKey(TokenizedEntry entry, int iTokenNr)
            {
                _iNrTokens = iTokenNr;
                _entry = entry;
            }


            public override int GetHashCode()
            {
                return Key.GetHashCode();
            }

            /// <summary>
            /// Equal keys have the same token count and the same tokens in that prefix, which also
            /// gives them the same Key string and therefore the same hash.
            /// </summary>
            public override bool Equals(object obj)
            {
                TokenNodeKey other = obj as TokenNodeKey;
                if (other == null)
                {
                    return false;
                }

                if (_iNrTokens != other._iNrTokens)
                {
                    return false;
                }

                for (int i = 0; i < _iNrTokens; i++)
                {
                    if (_entry.GetToken(i) != other._entry.GetToken(i))
                    {
                        return false;
                    }
                }
                return true;
            }

            private string Key
            {
                get
                {
                    StringBuilder builder = new StringBuilder();
                    // The tokens are joined with spaces. "Font-Header" with two tokens gives "Font
                    // Header ".
                    for (int i = 0; i < _iNrTokens; i++)
                    {
                        builder.Append(_entry.GetToken(i));
                        builder.Append(" ");
                    }
                    return builder.ToString();
                }
            }
        }

        private StyleEntriesHierarchicalNodeBase _sentinel;

        internal StyleEntriesTreeifier(IEnumerable<StyleDataEntry> entriesToTreeify)
        {
            List<TokenizedEntry> tokenizedEntries = SortEntriesByTokens(entriesToTreeify);
            _sentinel = new StyleEntriesSentinelNode();
            Dictionary<TokenNodeKey, StyleEntriesHierarchicalNodeBase> dictTokenToNode = new Dictionary<TokenNodeKey, StyleEntriesHierarchicalNodeBase>();
            StyleEntriesHierarchicalNodeBase currentNode = _sentinel;
            // Each entry restarts at the sentinel. An entry whose tokens all exist already, such
            // as a duplicate name, creates no node of its own, and a name with zero tokens adds
            // nothing.
            foreach (TokenizedEntry entry in tokenizedEntries)
            {
                currentNode = _sentinel;
                for (int iTokenNr = 1; iTokenNr <= entry.TokenCount; iTokenNr++)
                {
                    // look for existing entry
                    TokenNodeKey key = new TokenNodeKey(entry, iTokenNr);
                    StyleEntriesHierarchicalNodeBase childNode;
                    if (!dictTokenToNode.TryGetValue(key, out childNode))
                    {
                        // add node
                        if (iTokenNr == entry.TokenCount)
                        {
                            childNode = new StyleEntriesTreeNode(entry);
                        }
                        else
                        {
                            childNode = new StyleVirtualEntriesTreeNode(entry.GetToken(iTokenNr - 1));
                        }
                        currentNode.AddChild(childNode);
                        dictTokenToNode.Add(key, childNode);
                    }
                    currentNode = childNode;
                }
            }
        }

        internal IStyleEntriesTreeNode Sentinel
        {
            get
            {
                return _sentinel;
            }
        }

        /// <summary>
        /// Sorting places every name before the names it is a prefix of. Font-Header therefore
        /// creates its own entry node before Font-Header-Bold can create a virtual Header node in
        /// that slot.
        /// </summary>
        private static List<TokenizedEntry> SortEntriesByTokens(IEnumerable<StyleDataEntry> entriesToTreeify)
        {
            List<TokenizedEntry> tokenizedEntries = new List<TokenizedEntry>();
            foreach (StyleDataEntry entry in entriesToTreeify)
            {
                tokenizedEntries.Add(new TokenizedEntry(entry));
            }
            tokenizedEntries.Sort();

            return tokenizedEntries;
        }
    }
    [DebuggerDisplay("TokenizedEntry: {string.Join(\" \", _stNameTokens)}")]
    internal class TokenizedEntry : IComparable<TokenizedEntry>
    { 
        public TokenizedEntry(StyleDataEntry entry)
        {
            _entry = entry;
            // Empty tokens are dropped, so "A--B" and "A-B" both yield the tokens A and B.
            _stNameTokens = entry.Name.Split(new char[] { StyleControlStylesModel.TOKEN_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Compares tokens pairwise with culture-sensitive string comparison. When all shared
        /// tokens are equal, the name with fewer tokens sorts first, so "A-B" comes before "A-B-C".
        /// </summary>
        public int CompareTo(TokenizedEntry other)
        {
            for (int iTokenIndex = 0; iTokenIndex < Math.Min(_stNameTokens.Length, other._stNameTokens.Length); iTokenIndex++)
            {
                int iResult = _stNameTokens[iTokenIndex].CompareTo(other._stNameTokens[iTokenIndex]);
                if (iResult != 0)
                {
                    return iResult;
                }
            }
            int iLengthDiff = _stNameTokens.Length - other._stNameTokens.Length;
            if (iLengthDiff != 0)
            {
                return iLengthDiff;
            }
            return 0;
        }

        public string GetToken(int nIndex)
        {
            if (nIndex < 0 || nIndex >= _stNameTokens.Length)
            {
                throw new ArgumentOutOfRangeException("nIndex", nIndex, "Argument out of range");
            }
            return _stNameTokens[nIndex];
        }
        public int TokenCount
        {
            get
            {
                return _stNameTokens.Length;
            }
        }

        public StyleDataEntry StyleEntry
        {
            get
            {
                return _entry;
            }
        }

        /// <summary>
        /// Overwrites one token in place without checking the index. The CompareTo and TokenNodeKey
        /// results change with it.
        /// </summary>
        internal void SetToken(string value, int iIndex)
        {
            _stNameTokens[iIndex] = value;
        }


        private string[] _stNameTokens;
        private StyleDataEntry _entry;
    }
    /// <summary>
    /// Children are kept and enumerated in insertion order, and enumeration yields only direct
    /// children.
    /// </summary>
    internal abstract class StyleEntriesHierarchicalNodeBase : IStyleEntriesTreeNode, IEnumerable<IStyleEntriesTreeNode>, IEnumerable
    {
        public abstract string NodeName { get; }

        public abstract StyleDataEntry Entry { get; }

        public abstract void SetNameToken(string value, int index);

        /// <summary>
        /// Appends a child node.
        /// </summary>
        internal void AddChild(IStyleEntriesTreeNode node)
        {
            _children.Add(node);
        }

        private List<IStyleEntriesTreeNode> _children = new List<IStyleEntriesTreeNode>();

        public IEnumerator<IStyleEntriesTreeNode> GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _children.GetEnumerator();
        }
    }
}
