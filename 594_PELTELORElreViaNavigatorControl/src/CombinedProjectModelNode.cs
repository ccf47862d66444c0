/*
 * Adapts one project structure node to IProjectModelNode, forwarding identity and name and
 * wrapping its parent and children in new instances on each access. Rename either lets the
 * refactoring service handle or cancel the change, or renames the node directly. With automatic
 * renaming enabled, that work is dispatched through the engine's primary-thread invoker. SVNode
 * finds the node's structured view by climbing to the nearest folder or the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public class CombinedProjectModelNode : IProjectModelNode
    {
        #region constructor

        public CombinedProjectModelNode(IPSNode psNode)
        {
            if (psNode == null)
            {
                // The null check lets every member dereference _psNode without a guard.
                throw new ArgumentNullException(nameof(psNode));
            }

            _psNode = psNode;
        }

        #endregion

        #region IProjectModelNode Members

        /// <summary>
        /// Computed on each access, so every read climbs the tree again.
        /// </summary>
        public ISVNode SVNode => GetStructuredView().GetNode(_psNode.ObjectGuid);

        public int ProjectHandle => _psNode.ProjectHandle;

        public Guid ObjectGuid => _psNode.ObjectGuid;

        public IProjectModelNode ParentNode
        {
            get
            {
                var psParentNode = _psNode.ParentNode;
                if (psParentNode == null)
                {
                    return null;
                }

                return new CombinedProjectModelNode(psParentNode);
            }
        }

        public IEnumerable<IProjectModelNode> GetChildNodes()
        {
            return _psNode.GetNodes().Select(psNode => new CombinedProjectModelNode(psNode));
        }

        public string Name => _psNode.GetName(false);

        public void Rename(string newName)
        {
            if (NavigatorControlAutomaticRefactoringOperationDefinitions.AutoRenameObjectEnabled)
            {
                // Runs DoRename through the engine's primary-thread invoker instead of on the
                // calling thread.
                APEnvironment.Engine.InvokeInPrimaryThread(new DoRenameDelegate(DoRename), new object[] { newName }, true);
                return;
            }
            DoRename(newName);
        }

        private delegate void DoRenameDelegate(string newName);

        private void DoRename(string name)
        {
            var refactoringService = APEnvironment.RefactoringServiceOrNull;
            if (refactoringService != null)
            {
                // Any result other than NotApplicable, such as a performed or aborted query, leaves the name
                // unchanged. Without a refactoring service the rename goes ahead directly.
                if (refactoringService.AutomaticRefactoringHelper.TryQueryAndPerformRenameOfObject(
                    NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator,
                    _psNode.ProjectHandle,
                    _psNode.ObjectGuid,
                    name) != AutomaticRefactoringQueryResult.NotApplicable)
                {
                    return;
                }
            }
            _psNode.Rename(name);
        }
        #endregion

        #region private Methods

        private IStructuredView GetStructuredView()
        {
            var parentNode = _psNode;
            // Stops at the first folder, which may be the node itself, or at the root. Example: an
            // object inside folder F under root P stops at F; with no folder above it, it stops at
            // P.
            while (parentNode.ParentNode != null && !parentNode.IsFolder)
            {
                parentNode = parentNode.ParentNode;
            }

            // A stop node that is a folder with an IFolderObject supplies the view GUID; every
            // other case, including a folder whose object is not IFolderObject, chooses the view
            // by the stop node's object type.
            if (parentNode.IsFolder)
            {
                var folderObject = parentNode.GetObject(false) as IFolderObject;
                if (folderObject != null)
                {
                    return APEnvironment.ObjectMgr.GetStructuredView(parentNode.ProjectHandle, folderObject.StructuredViewGuid);
                }
            }
            return APEnvironment.StructuredViewDeterminator.GetStructuredViewForRootObjectType(parentNode.ProjectHandle, parentNode.ObjectType);
        }

        #endregion

        #region fields

        private readonly IPSNode _psNode;

        #endregion
    }
}
