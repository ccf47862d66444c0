/*
 * Runs a diff without any window and reports only how many changes it found. Compare links the
 * caller's content provider to a private DummyViewer, builds a GenericDiffViewModel over that
 * provider, lets the view model compute its contents, and copies its three counts into an
 * immutable DiffGenericResult. DummyViewer keeps just the whitespace and comment flags that
 * Initialize hands it. Its members that would display, navigate or edit throw
 * InvalidOperationException, while its capability and state queries return fixed values that steer
 * callers away from those members. The steps in Compare run in a fixed order: the viewer first,
 * then the provider link, then the view model and its update.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{6F22383A-E8FE-44B3-A74F-658FADF8824D}")]
    public class DiffGenericService : IDiffGenericComparisonService
    {
        /// <summary>
        /// A null contentProvider is rejected before anything is built. The bIgnoreProperties flag
        /// reaches DummyViewer.Initialize but is not stored there, so only the whitespace and
        /// comment flags can be read back through the viewer. Each call builds a new viewer and
        /// view model, so calls share no state apart from the provider passed in, whose
        /// ParentViewer is overwritten.
        /// </summary>
        public IDiffGenericComparisonResult Compare(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace,
            bool bIgnoreComments, bool bIgnoreProperties)
        {
            if (contentProvider == null)
                throw new ArgumentNullException("contentProvider");

            var viewer = new DummyViewer();
            // The two labels are passed as empty strings; DummyViewer discards them.
            viewer.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, string.Empty,
                string.Empty);

            // The provider is pointed at the viewer before the view model exists. Anything that
            // reads ParentViewer while the view model is built or updated therefore finds this
            // viewer with the flags just set, not whatever viewer the provider held before.
            contentProvider.ParentViewer = viewer;

            var viewModel = new GenericDiffViewModel(contentProvider);
            // The counts read on the next line are taken after this update, so the result holds
            // whatever values the view model reports at that moment.
            viewModel.UpdateContents();

            // Counts map by position into the constructor (modifications, insertions, deletions):
            // a view model with ChangesCount 3, AdditionsCount 1 and DeletionsCount 2 yields
            // Modifications 3, Insertions 1 and Deletions 2.
            return new DiffGenericResult(viewModel.ChangesCount, viewModel.AdditionsCount, viewModel.DeletionsCount);
        }

        /// <summary>
        /// Immutable snapshot of the three counts; being plain ints, they are copied at
        /// construction and do not follow later changes in the view model.
        /// </summary>
        private class DiffGenericResult : IDiffGenericComparisonResult
        {
            private readonly int _modifications;
            private readonly int _insertions;
            private readonly int _deletions;

            internal DiffGenericResult(int modifications, int insertions, int deletions)
            {
                _modifications = modifications;
                _insertions = insertions;
                _deletions = deletions;
            }

            public int Modifications => _modifications;

            public int Deletions => _deletions;

            public int Insertions => _insertions;
        }

        /// <summary>
        /// Viewer without a visible control that satisfies IDiffGenericViewer during Compare. Only
        /// Initialize writes state, and only the two Ignore getters read it; every other member
        /// returns a fixed, empty or null value or throws.
        /// </summary>
        private class DummyViewer : IDiffGenericViewer
        {
            /// <summary>
            /// False until Initialize runs; Initialize is the only writer of this field and of
            /// _ignoreComments.
            /// </summary>
            private bool _ignoreWhitespace;
            private bool _ignoreComments;


            /**
             * unused methods are left necessary by the interface and bare minimum implemented
             * to reduce the chance of runtime issues
             */

            #region IDiffGenericViewer impl

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.Initialize"/>
            public void Initialize(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace,
                bool bIgnoreComments,
                bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
            {
                _ignoreComments = bIgnoreComments;
                _ignoreWhitespace = bIgnoreWhitespace;
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.IgnoreWhitespace"/>
            public bool IgnoreWhitespace => _ignoreWhitespace;

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.IgnoreComments"/>
            public bool IgnoreComments => _ignoreComments;

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.GetParentNode(PELTELOR.ElreVia.Core.Objects.IDiffGenericNode)"/>
            public IDiffGenericNodePair GetParentNode(IDiffGenericNode child)
            {
                // Navigation, searching, updating and finishing all throw. An unexpected call made
                // during Compare therefore surfaces at once as InvalidOperationException instead
                // of returning made-up nodes.
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.GetParentNode(PELTELOR.ElreVia.Core.Objects.IDiffGenericNodePair)"/>
            public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair child)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.FindNodes"/>
            public System.Collections.Generic.IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.GetChildren"/>
            public System.Collections.Generic.IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair parent)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.SelectedNodes"/>
            public System.Collections.Generic.IEnumerable<IDiffGenericNodePair> SelectedNodes
            {
                // The yield break turns the getter into an iterator, so every enumeration yields
                // nothing and never throws, unlike the navigation members.
                get { yield break; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.UpdateContents"/>
            public void UpdateContents(bool bOpposeChanges)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.Finish"/>
            public void Finish(bool bCommit)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.EmbeddedControl"/>
            public System.Windows.Forms.Control EmbeddedControl
            {
                // No control exists to embed, so null is returned instead of throwing.
                get { return null; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.Panes"/>
            public System.Windows.Forms.Control[] Panes
            {
                // A new zero-length array is returned on each read, so callers that loop over
                // panes get no iterations rather than a null reference.
                get { return new System.Windows.Forms.Control[0]; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.CanNextDiff"/>
            public bool CanNextDiff
            {
                // Every Can property in this class returns false, so callers that check them
                // before NextDiff, PreviousDiff or the Accept methods never reach those throwing
                // members.
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.NextDiff"/>
            public void NextDiff()
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.CanPreviousDiff"/>
            public bool CanPreviousDiff
            {
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.PreviousDiff"/>
            public void PreviousDiff()
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.CanAcceptBlock"/>
            public bool CanAcceptBlock
            {
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.AcceptBlock"/>
            public void AcceptBlock()
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.CanAcceptSingle"/>
            public bool CanAcceptSingle
            {
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.AcceptSingle"/>
            public void AcceptSingle()
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.CanAcceptProperties"/>
            public bool CanAcceptProperties
            {
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.AcceptProperties"/>
            public void AcceptProperties()
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.CanOpposeChanges"/>
            public bool CanOpposeChanges
            {
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.LeftLabel"/>
            public string LeftLabel
            {
                // The labels given to Initialize are not kept, so both label getters throw rather
                // than return them.
                get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IEmbeddedDiffViewer.RightLabel"/>
            public string RightLabel
            {
                get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.CanHandleIgnoreWhitespace"/>
            public bool CanHandleIgnoreWhitespace
            {
                // These report false for all three ignore options, even though IgnoreWhitespace
                // and IgnoreComments return the flags stored by Initialize.
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.CanHandleIgnoreComments"/>
            public bool CanHandleIgnoreComments
            {
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.CanHandleIgnoreProperties"/>
            public bool CanHandleIgnoreProperties
            {
                get { return false; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.AdditionsCount"/>
            public int AdditionsCount
            {
                // The viewer's own counts throw; Compare reads its counts from
                // GenericDiffViewModel instead.
                get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.DeletionsCount"/>
            public int DeletionsCount
            {
                get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.ChangesCount"/>
            public int ChangesCount
            {
                get { throw new InvalidOperationException("Unexpected call on DummyViewer"); }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.IsDirty"/>
            public bool IsDirty()
            {
                // With IsDirty false and ReadOnly true, the viewer reports that it holds no edits
                // and accepts none.
                return false;
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.ReadOnly"/>
            public bool ReadOnly
            {
                get { return true; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.SetAllAcceptStates(PELTELOR.ElreVia.Core.Objects.AcceptState)"/>
            public void SetAllAcceptStates(AcceptState state)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.SetBlockAcceptState(PELTELOR.ElreVia.Core.Objects.AcceptState)"/>
            public void SetBlockAcceptState(AcceptState state)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.SetSingleAcceptState(PELTELOR.ElreVia.Core.Objects.AcceptState)"/>
            public void SetSingleAcceptState(AcceptState state)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.CurrentDisplayMode"/>
            public DiffDisplayMode CurrentDisplayMode
            {
                // Normal is both the current mode and the only supported mode, and SetDisplayMode
                // throws, so the mode never changes.
                get { return DiffDisplayMode.Normal; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.SupportedDisplayModes"/>
            public DiffDisplayMode SupportedDisplayModes
            {
                get { return DiffDisplayMode.Normal; }
            }

            /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IDiffGenericViewer.SetDisplayMode"/>
            public void SetDisplayMode(DiffDisplayMode mode)
            {
                throw new InvalidOperationException("Unexpected call on DummyViewer");
            }

            /// <summary>
            /// These are get-only auto-properties with no initializer and no assignment in any
            /// constructor, so both always read as null.
            /// </summary>
            public AcceptState? CurrentAcceptState { get; }
            public DiffState? CurrentDiffState { get; }

            /// <summary>
            /// The default argument combines several DiffState flags, but the body ignores state
            /// and returns null for any value.
            /// </summary>
            public int? GetAcceptionCount(DiffState state = DiffState.InsideRightList | DiffState.Different |
                                                            DiffState.Structural | DiffState.Null |
                                                            DiffState.Replace | DiffState.None |
                                                            DiffState.Identical)
            {
                return null;
            }

            /// <summary>
            /// Returns false without consulting any state.
            /// </summary>
            public bool IsEverythingAccepted()
            {
                return false;
            }

            #endregion
        }
    }
}
