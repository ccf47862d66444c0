/*
 * Holds a read-only list of cross-reference nodes and pairs each node with the refactoring
 * operation returned by a mapper delegate. It also groups the nodes by a Guid, taken from the
 * node's meta object or, failing that, from the node itself. Each group is sorted by
 * CrossRefComparer so that later source positions come first, using mapped line numbers when a
 * mapper for the group's first object can be found. Per-Guid views, unions and position splits are
 * new CrossRefCollection instances whose mapper looks operations up in the collection they came
 * from, so derived views hand back the same operation objects as their source.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Delegate for mapping cross reference nodes to refactoring operations.
    /// </summary>
    /// <param name="node">Cross reference node</param>
    /// <returns>Refactoring operation or <span class="keyword">null</span> if no suitable refactoring operation does exist</returns>
    public delegate IRefactoringOperation CrossRefNodeMapper(ICrossReferenceNode node);

    /// <summary>
    /// A collection of cross references that are <span class="cs">ReadOnlyCollection&lt;ICrossReferenceNode&gt;
    /// </span>and <span class="cs">ICrossRefCollection</span> at the same time.
    /// </summary>
    internal sealed class CrossRefCollection : ReadOnlyCollection<ICrossReferenceNode>, ICrossRefCollection
    {
        /// <summary>
        /// Group key to its node list; the public constructor stores each group sorted and wrapped
        /// read-only, the private one stores the given list as its single group.
        /// </summary>
        private readonly Dictionary<Guid, IList<ICrossReferenceNode>> _byGuid;
        /// <summary>
        /// Keyed by reference identity rather than Equals, so two distinct node objects that
        /// compare equal each get their own operation, and a lookup with an equal but different
        /// instance fails.
        /// </summary>
        private readonly Dictionary<ICrossReferenceNode, IRefactoringOperation> _byNode;
        private readonly ReadOnlyCollectionWrapper<Guid> _guids;

        /// <summary>
        /// Shared instance with no nodes; its mapper is never called because there is nothing to
        /// map.
        /// </summary>
        internal static readonly CrossRefCollection EMTPY = new CrossRefCollection(
            new ICrossReferenceNode[0], node => null);

        /// <summary>
        /// Creates a new instance of <span class="cs">CrossRefCollection</span> with the given cross references.
        /// </summary>
        /// <param name="nodes">Cross references to be used</param>
        /// <param name="mapper">Delegate for mapping cross reference nodes to refactoring operation</param>
        public CrossRefCollection(IList<ICrossReferenceNode> nodes, CrossRefNodeMapper mapper)
            : base(nodes)
        {
            _byGuid = new Dictionary<Guid, IList<ICrossReferenceNode>>();
            _byNode = new Dictionary<ICrossReferenceNode, IRefactoringOperation>(Utilities.IdentityComparer<ICrossReferenceNode>.Instance);

            var lists = new Dictionary<Guid, LList<ICrossReferenceNode>>();
            foreach (ICrossReferenceNode node in nodes)
            {
                // Key choice: the meta object's Guid wins, and the node's own ObjectGuid is used
                // when there is no meta object or its Guid is Guid.Empty.
                Guid key = Guid.Empty;
                IMetaObject mo = node.MetaObject;
                if (null != mo)
                    key = mo.ObjectGuid;
                if (Guid.Empty == key)
                    key = node.ObjectGuid;
                LList<ICrossReferenceNode> list;
                if (!lists.TryGetValue(key, out list))
                {
                    list = new LList<ICrossReferenceNode>();
                    lists.Add(key, list);
                }
                list.Add(node);
                // The mapper runs exactly once per node, here; Dictionary.Add throws
                // ArgumentException if the same node instance appears twice in nodes, so callers
                // must pass distinct instances.
                _byNode.Add(node, mapper(node));
            }
            foreach (KeyValuePair<Guid, LList<ICrossReferenceNode>> kvp in lists)
            {
                LList<ICrossReferenceNode> xref = kvp.Value;
                // Single-node groups skip sorting; CrossRefComparer asserts a non-empty list and
                // reads its first element.
                if (xref.Count > 1)
                {
                    var comparer = new CrossRefComparer(xref);
                    xref.Sort(comparer);
                }
                _byGuid.Add(kvp.Key, new ReadOnlyCollection<ICrossReferenceNode>(xref));
            }
            // These keys are what AffectedSignatureGuids returns, one per distinct group key.
            _guids = _byGuid.Keys.ToReadOnlyCollectionWrapper();
        }

        /// <summary>
        /// Builds a view over one already sorted group: no regrouping or sorting happens, and
        /// mapper is the parent's GetOperationFor, so operations are shared rather than recomputed.
        /// </summary>
        private CrossRefCollection(IList<ICrossReferenceNode> nodes, Guid objectGuid, CrossRefNodeMapper mapper)
            : base(nodes)
        {
            _byGuid = new Dictionary<Guid, IList<ICrossReferenceNode>>();
            _byNode = new Dictionary<ICrossReferenceNode, IRefactoringOperation>(Utilities.IdentityComparer<ICrossReferenceNode>.Instance);
#pragma warning disable 168, 219
            foreach (ICrossReferenceNode node in nodes)
            {
                IMetaObject mo = node.MetaObject;
            }
#pragma warning restore 168, 219
            _guids = new ReadOnlyCollectionWrapper<Guid>(new[] { objectGuid });
            foreach (ICrossReferenceNode node in nodes)
                _byNode.Add(node, mapper(node));
            // The given list becomes the only group, keyed by objectGuid whatever the nodes' own
            // Guids are.
            _byGuid.Add(objectGuid, nodes);
        }

        #region ICrossRefCollection Members

        /// <seealso cref="ICrossRefCollection.ContainsKey"/>
        public bool ContainsKey(Guid key)
        {
            return _byGuid.ContainsKey(key);
        }

        /// <seealso cref="ICrossRefCollection.AffectedSignatureGuids"/>
        public ICollection<Guid> AffectedSignatureGuids
        {
            get { return _guids; }
        }

        /// <seealso cref="ICrossRefCollection.TryGetForSignature"/>
        public bool TryGetForSignature(Guid key, out ICrossRefCollection value)
        {
            IList<ICrossReferenceNode> nodes;
            if (_byGuid.TryGetValue(key, out nodes))
            {
                // A new view is built on each successful call; nothing is cached.
                value = new CrossRefCollection(nodes, key, GetOperationFor);
                return true;
            }
            value = null;
            return false;
        }

        /// <seealso cref="ICrossRefCollection.this[Guid]"/>
        public ICrossRefCollection this[Guid key]
        {
            // Unlike TryGetForSignature, an unknown key throws KeyNotFoundException from the
            // dictionary.
            get { return new CrossRefCollection(_byGuid[key], key, GetOperationFor); }
        }

        /// <seealso cref="ICrossRefCollection.GetOperationFor"/>
        public IRefactoringOperation GetOperationFor(ICrossReferenceNode node)
        {
            // Throws KeyNotFoundException for a node instance that is not in this collection.
            return _byNode[node];
        }

        /// <seealso cref="ICrossRefCollection.this[ICrossReferenceNode]"/>
        public IRefactoringOperation this[ICrossReferenceNode node]
        {
            get { return _byNode[node]; }
        }

        /// <seealso cref="ICrossRefCollection.GetUnion"/>
        public ICrossRefCollection GetUnion(ICrossRefCollection other)
        {
            // The identity set drops nodes that are the same instance in both collections, so a
            // shared node appears once in the union.
            var nodes = new HashSet<ICrossReferenceNode>(Utilities.IdentityComparer<ICrossReferenceNode>.Instance);
            foreach (ICrossReferenceNode node in this)
                nodes.Add(node);
            foreach (ICrossReferenceNode node in other)
                nodes.Add(node);
            // The result goes through the public constructor, so it is regrouped by Guid and each
            // group is sorted again.
            return new CrossRefCollection(nodes.ToLList(), node =>
            {
                IRefactoringOperation op;
                // When both sides know a node, this collection's operation wins; only nodes
                // unknown here are asked of other.
                return _byNode.TryGetValue(node, out op) ? op : other.GetOperationFor(node);
            });
        }

        /// <seealso cref="ICrossRefCollection.SplitByPositionId"/>
        public IDictionary<long, ICrossRefCollection> SplitByPositionId()
        {
            var lists = new Dictionary<long, List<ICrossReferenceNode>>();
            foreach (ICrossReferenceNode node in this)
            {
                // Nodes without AccessInfo or without a Position all share the bucket
                // long.MaxValue.
                long key = long.MaxValue;
                if (null != node.AccessInfo && null != node.AccessInfo.Position)
                    key = node.AccessInfo.Position.Position;
                List<ICrossReferenceNode> list;
                if (!lists.TryGetValue(key, out list))
                {
                    list = new List<ICrossReferenceNode>();
                    lists.Add(key, list);
                }
                list.Add(node);
            }
            var dict = new Dictionary<long, ICrossRefCollection>();
            foreach (KeyValuePair<long, List<ICrossReferenceNode>> kvp in lists)
            {
                long key = kvp.Key;
                // Each bucket is regrouped by Guid and sorted by the public constructor, while
                // operations are taken from this collection's map.
                var xref = new CrossRefCollection(kvp.Value, node => _byNode[node]);
                dict[key] = xref;
            }
            return dict;
        }

        #endregion

        /// <summary>
        /// Orders one group by descending position; nodes listed as AdditionalNodes of an
        /// ICrossReferenceNode2 in the group are ordered by the position of the node that lists
        /// them.
        /// </summary>
        private sealed class CrossRefComparer : IComparer<ICrossReferenceNode>
        {
            private readonly LDictionary<ICrossReferenceNode, Int64> _injectingPositions;
            /// <summary>
            /// Cache from the key part of a combined position to its mapped line number, so the
            /// mapper runs once per key.
            /// </summary>
            private readonly LDictionary<Int64, int> _lineNumbers;
            private readonly LineNumberMapper _mapper;

            public CrossRefComparer(IList<ICrossReferenceNode> list)
            {
                _injectingPositions = new LDictionary<ICrossReferenceNode, long>(Utilities.IdentityComparer<ICrossReferenceNode>.Instance);
                _lineNumbers = new LDictionary<long, int>();

                Trace.Assert(list.Count > 0);
                // Only the first node's meta object is used to find the line-number mapper;
                // without one, comparisons fall back to raw combined positions.
                if (null != list[0].MetaObject)
                {
                    ISupportExternalLineNumberMapping deviceInfo; // ignored
                    _mapper = Common.Helper.FindLineNumberMapper(list[0].MetaObject, out deviceInfo);
                }

                foreach (ICrossReferenceNode2 node in list.OfType<ICrossReferenceNode2>())
                {
                    // Each additional node is recorded with this node's combined position; a node
                    // listed by several nodes keeps the position of the last one processed.
                    Int64 combinedPosition = node.AccessInfo.Position.PositionCombination;
                    foreach (ICrossReferenceNode node2 in node.AdditionalNodes)
                        _injectingPositions[node2] = combinedPosition;
                }
            }

            public int Compare(ICrossReferenceNode a, ICrossReferenceNode b)
            {
                if (ReferenceEquals(a, b))
                    return 0;
                // Both nodes must have AccessInfo with a Position, as these are dereferenced
                // without checks.
                Int64 posA = a.AccessInfo.Position.PositionCombination;
                Int64 posB = b.AccessInfo.Position.PositionCombination;
                Int64 injectingA, injectingB;
                bool aIsInjecting = _injectingPositions.TryGetValue(a, out injectingA);
                bool bIsInjecting = _injectingPositions.TryGetValue(b, out injectingB);

                int result = 0;
                // Two injected nodes are ordered by their injecting positions, and on a tie by
                // their own positions at the end.
                if (aIsInjecting && bIsInjecting)
                    result = CompareWithLineNumbers(injectingB, injectingA);
                else if (aIsInjecting)
                {
                    // An injected A is compared with B's real position; when they are equal, A is
                    // placed after B, so a node at a position precedes what is injected there.
                    result = CompareWithLineNumbers(posB, injectingA);
                    if (0 == result) // B is the real position, A the injected -> need special handling
                        return 1;
                }
                else if (bIsInjecting)
                {
                    result = CompareWithLineNumbers(injectingB, posA);
                    if (0 == result) // A is the real position, B the injected -> need special handling
                        return -1;
                }
                if (0 != result)
                    return result;
                // Arguments are reversed to sort descending: with no mapper, posA 100 and posB 200
                // give 200.CompareTo(100) = 1, so A sorts after B.
                return CompareWithLineNumbers(posB, posA);
            }

            private int CompareWithLineNumbers(Int64 a, Int64 b)
            {
                if (null != _mapper) // otherwise nothing to be compare
                {
                    int lineNumberA = GetLineNumberFor(a);
                    int lineNumberB = GetLineNumberFor(b);
                    // Line numbers decide first; equal lines fall through to the full combined
                    // positions, which orders entries within a line.
                    int r = lineNumberA.CompareTo(lineNumberB);
                    if (0 != r)
                        return r;
                }
                return a.CompareTo(b);
            }

            private int GetLineNumberFor(Int64 combinedPosition)
            {
                Int64 key;
                short extension;
                // Only the key part is mapped; the extension is dropped, so positions differing
                // only in extension get the same line number.
                PositionHelper.SplitPosition(combinedPosition, out key, out extension);
                int lineNumber;
                if (_lineNumbers.TryGetValue(key, out lineNumber))
                    return lineNumber;
                lineNumber = _mapper(key);
                _lineNumbers.Add(key, lineNumber);
                return lineNumber;
            }
        }
    }
}
