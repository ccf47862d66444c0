/*
 * An undoable editor action that replaces the set of visualizations a frame element references.
 * The first Redo snapshots the frame's current references and then writes the new ones, and Undo
 * writes that snapshot back. Writing goes through a wrapper picked by which frame-info interface
 * the element supports: the newest interface takes the reference objects directly, while the older
 * ones only accept the visualization names as strings. After writing, any reference that carries
 * an initial parameter value is applied to the matching member under the frame's description tree,
 * located by position. The editor then saves, refreshes and repaints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region class ChangeFrameReferencesAction

    internal class ChangeFrameReferencesAction : SingleElementModificationAction
    {
        #region Nested classes

        internal abstract class FrameInfoWrapper
        {
            /// <summary>
            /// Chooses the wrapper by testing the interfaces from newest to oldest.
            /// IVisualFrameInfo4 is tested before IVisualFrameInfo3, so an object implementing both
            /// gets the object-based wrapper. Anything else falls back to the plain
            /// IVisualFrameInfo wrapper, which means a non-null input always yields a wrapper.
            /// </summary>
            internal static FrameInfoWrapper CreateFrameInfoWrapperr(IVisualFrameInfo frameInfo)
            {
                Debug.Assert(frameInfo != null, "frameInfo != null");

                IVisualFrameInfo4 fiBig = frameInfo as IVisualFrameInfo4;
                IVisualFrameInfo3 fi3 = frameInfo as IVisualFrameInfo3;

                if (fiBig != null)
                {
                    return new RecentFrameInfoWrapper(fiBig);
                }

                if (fi3 != null)
                {
                    return new FrameInfo3WrapperAssigner(fi3);
                }

                return new OldFrameInfoWrapper(frameInfo);
            }

            /// <summary>
            /// Writes the given references into the wrapped frame info. Implementations differ in
            /// whether the project handle and application guid are used.
            /// </summary>
            internal abstract void Assign(IEnumerable<IVisualFrameReference> references, int projectHandle, Guid appGuid);
            internal abstract IEnumerable<IVisualFrameReference> GetReferences();
        }

        internal abstract class FrameInfoWrapperBase<T> : FrameInfoWrapper where T : IVisualFrameInfo
        {
            /// <summary>
            /// The frame info captured at construction; each wrapper instance works on this one
            /// object only.
            /// </summary>
            protected T _frameInfo;

            protected FrameInfoWrapperBase(T fi)
            {
                Debug.Assert(fi != null, "fi != null");
                _frameInfo = fi;
            }
        }

        internal class RecentFrameInfoWrapper : FrameInfoWrapperBase<IVisualFrameInfo4>
        {
            internal RecentFrameInfoWrapper(IVisualFrameInfo4 fi) : base(fi)
            { }

            /// <summary>
            /// The newest interface accepts the reference objects themselves, so nothing is lost in
            /// conversion.
            /// </summary>
            internal override void Assign(IEnumerable<IVisualFrameReference> references, int projectHandle, Guid appGuid)
            {
                _frameInfo.SetReferencedVisualizations(references, projectHandle, appGuid);
            }

            internal override IEnumerable<IVisualFrameReference> GetReferences()
            {
                return _frameInfo.ReferencedVisualizations;
            }
        }

        internal abstract class StringBasedFrameInfoWrapper<T> : FrameInfoWrapperBase<T> where T : IVisualFrameInfo
        {
            protected StringBasedFrameInfoWrapper(T fi) : base(fi)
            { }

            /// <summary>
            /// The lambda keeps only each reference's ReferencedVisualization name, in enumeration
            /// order, and forwards the resulting string array to the subclass overload. Any other
            /// data on a reference does not reach these older interfaces.
            /// </summary>
            internal override void Assign(IEnumerable<IVisualFrameReference> references, int projectHandle, Guid appGuid)
            {
                Debug.Assert(references != null, "references != null");
                Assign(Fun.ToArr(Fun.Map(frameRef => frameRef.ReferencedVisualization, references)), projectHandle, appGuid);
            }

            protected abstract void Assign(string[] references, int projectHandle, Guid appGuid);

            internal override IEnumerable<IVisualFrameReference> GetReferences()
            {
                // Reading does not use the string properties directly. A helper rebuilds reference
                // objects from the frame info, so both string-based wrappers return the same kind
                // of result as the newest one.
                return Utilities.GetFrameReferenceObjects(_frameInfo);
            }
        }

        internal class FrameInfo3WrapperAssigner : StringBasedFrameInfoWrapper<IVisualFrameInfo3>
        {
            internal FrameInfo3WrapperAssigner(IVisualFrameInfo3 fi) : base(fi)
            { }

            protected override void Assign(string[] references, int projectHandle, Guid appGuid)
            {
                _frameInfo.SetContainedVisualizations(references, projectHandle, appGuid);
            }
        }

        internal class OldFrameInfoWrapper : StringBasedFrameInfoWrapper<IVisualFrameInfo>
        {
            internal OldFrameInfoWrapper(IVisualFrameInfo fi) : base(fi)
            { }

            protected override void Assign(string[] references, int projectHandle, Guid appGuid)
            {
                // This oldest interface has only a settable property, so the project handle and
                // application guid are ignored here.
                _frameInfo.ContainedVisualizations = references;
            }
        }

        #endregion

        #region private fields

        /// <summary>
        /// Set once in the constructor and written on every Redo.
        /// </summary>
        private IEnumerable<IVisualFrameReference> _newReferences;
        /// <summary>
        /// Null until the first Redo captures the frame's references. After that it is never
        /// replaced, so every Undo restores the state from before the first execution.
        /// </summary>
        private IEnumerable<IVisualFrameReference> _oldReferences;

        #endregion

        #region public constructor

        /// <summary>
        /// The sequence is stored as given and enumerated twice per assignment (by the wrapper and
        /// by the parameter pass). Parameter positions line up with the written references only if
        /// each enumeration yields the same items in the same order.
        /// </summary>
        internal ChangeFrameReferencesAction(VisualEditor editor, int elementId, IEnumerable<IVisualFrameReference> newReferences)
            : base(editor, elementId)
        {
            Debug.Assert(newReferences != null, "newReferences != null");

            _newReferences = newReferences;
        }

        #endregion

        #region public properties

        public override string Description
        {
            get { return string.Empty; }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Requires an earlier Redo, because only Redo fills the snapshot that is written back
        /// here.
        /// </summary>
        protected override object DoUndo(IVisualElem modifiableElement)
        {
            Debug.Assert(modifiableElement.IsFrame, "modifiableElement.IsFrame");
            Debug.Assert(_oldReferences != null, "_oldReferences != null");

            AssignVisus(modifiableElement, _oldReferences);

            return modifiableElement;
        }

        protected override object DoRedo(IVisualElem modifiableElement)
        {
            Debug.Assert(modifiableElement.IsFrame, "modifiableElement.IsFrame");

            if (_oldReferences == null)
            {
                // The snapshot must be taken before the new references are written; otherwise Undo
                // would restore the new state.
                _oldReferences = FrameInfoWrapper.CreateFrameInfoWrapperr(modifiableElement.FrameInformation).GetReferences();
            }

            AssignVisus(modifiableElement, _newReferences);

            return modifiableElement;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Applies in a fixed order: write the references, apply initial parameters, save, let the
        /// element pick up its changes, then refresh the property view and repaint. The wrapper is
        /// created again on each call from the frame's current FrameInformation.
        /// </summary>
        private void AssignVisus(IVisualElem frame, IEnumerable<IVisualFrameReference> visus)
        {
            Debug.Assert(frame != null, "frame != null");
            Debug.Assert(visus != null, "visus != null");

            IVisualFrameInfo fi = frame.FrameInformation;
            Debug.Assert(fi != null, "frameinfo != null");

            FrameInfoWrapper assigner = FrameInfoWrapper.CreateFrameInfoWrapperr(fi);
            Debug.Assert(assigner != null, "assigner != null");

            // The application guid passed along is the ParentObjectGuid of the object the editor
            // reads.
            assigner.Assign(visus, Editor.ProjectHandle, Editor.GetObjectToRead().ParentObjectGuid);
            AssignParametersIfNecessary(frame, visus);

            Editor.Save(true);
            frame.UpdateChanges();
            Editor.UpdatePropertyView();
            Editor.Invalidate();
        }

        /// <summary>
        /// nCount advances for every reference, not only for those carrying parameter info, so it
        /// stays equal to the reference's position. For example, with references A, B (with info)
        /// and C (with info), B uses visualization node 1 and C uses node 2.
        /// </summary>
        private void AssignParametersIfNecessary(IVisualElem frame, IEnumerable<IVisualFrameReference> visus)
        {
            int nCount = 0;

            foreach (IVisualFrameReference reference in visus)
            {
                IInitiallyAssignParamInfo assignInfo = reference as IInitiallyAssignParamInfo;

                if (assignInfo != null)
                {
                    AssignParameter(frame, assignInfo, nCount);
                }

                nCount++;
            }
        }

        /// <summary>
        /// Does nothing unless the frame is also an IVisualElemMemberProvider. Otherwise it
        /// searches the items of the count-th visualization node for basic type nodes whose name
        /// matches VariableName, ignoring case. For every match it obtains the member by the node's
        /// CRCIdNumber and sets it to the parameter value, so several matching nodes are all set.
        /// </summary>
        private void AssignParameter(IVisualElem frame, IInitiallyAssignParamInfo paramInfo, int count)
        {
            Debug.Assert(frame != null, "frame != null");
            Debug.Assert(paramInfo != null, "paramInfo != null");
            
            IVisualElemMemberProvider mp = frame as IVisualElemMemberProvider;

            if (mp != null)
            {
                var refNode = FindNthVisuNode(frame.DescriptionTree, count);
                Debug.Assert(refNode != null, "refNode != null");

                foreach (ITypeNode basicTypeNode in refNode)
                {
                    IBasicTypeNode btn = basicTypeNode as IBasicTypeNode;

                    if (btn != null && btn.Name != null && btn.Name.Equals(paramInfo.VariableName, StringComparison.OrdinalIgnoreCase))
                    {
                        IVisualElemMember member = mp.GetVisualElemMember(btn.CRCIdNumber, null, true, paramInfo.Value);
                        member.Value = paramInfo.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the zero-based index-th visualization node in a depth-first,
        /// parent-before-children walk over all top-level nodes, or null if there are fewer. The
        /// counter is shared across roots through ref. For example, roots X (visu, with child Y
        /// visu) and Z (visu) give X=0, Y=1, Z=2, so index 1 returns Y.
        /// </summary>
        private IVisualizationNode FindNthVisuNode(ITypeNodeTree tnt, int index)
        {
            Debug.Assert(tnt != null, "tnt != null");
            int count = 0;

            foreach (ITypeNode node in tnt.TypeNodes)
            {
                IVisualizationNode iVisuNode = WalkAndSearch(node, index, ref count);

                if (iVisuNode != null)
                {
                    return iVisuNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Only visualization nodes are counted; other nodes are still descended into but leave
        /// currentCount unchanged. A node is compared against the index before its children, and
        /// the counter is incremented only when it does not match.
        /// </summary>
        private IVisualizationNode WalkAndSearch(ITypeNode tn, int requestedIndex, ref int currentCount)
        {
            IVisualizationNode iVisuTn = tn as IVisualizationNode;

            if (iVisuTn != null)
            {
                if (requestedIndex == currentCount)
                {
                    return iVisuTn;
                }
                currentCount++;
            }

            foreach (ITypeNode child in tn)
            {
                IVisualizationNode foundNode = WalkAndSearch(child, requestedIndex, ref currentCount);

                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        #endregion
    }

    #endregion
}
