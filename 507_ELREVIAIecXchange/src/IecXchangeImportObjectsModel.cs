/*
 * Builds the tree-table model of import objects a user can pick from. The constructor keeps the
 * top-level list and a flattened list of every descendant, and sets up an item column, an optional
 * conflict-resolution column and a device column. Refill with selected nodes lists only the
 * objects that fit under the selected object and flags name conflicts. Refill without arguments
 * lists every top-level object. Callers then read checked root objects, check nodes in bulk by
 * type display name, or apply one conflict resolution to all conflicting root nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Plugins;

namespace ELREVIA.IecXchange
{
    internal class IecXchangeImportObjectsModel : AbstractTreeTableModel
    {
        internal const int COLUMN_ITEM = 0;
        internal const int COLUMN_CONFLICT_RESOLUTION = 1;
        internal const int COLUMN_DEVICE = 2;
        /// <summary>
        /// The caller's top-level list, shown as-is when there is no selected parent object.
        /// </summary>
        private readonly List<IIecXchangeImportObject> Objects;
        /// <summary>
        /// Every object at any depth, each one before its children, so that a selection-based
        /// refill can also offer nested objects.
        /// </summary>
        private readonly List<IIecXchangeImportObject> AllObjects;

        /// <summary>
        /// Filled on the first call to GetAllObjectTypes and never reset, so later Refill calls do
        /// not change the cached set.
        /// </summary>
        private IEnumerable<string> _allObjectTypes = null;

        internal IecXchangeImportObjectsModel(List<IIecXchangeImportObject> objects, bool supportConflictResolving)
        {
            Objects = objects;
            AllObjects = GetAllObjectsRecursively(objects);
            UnderlyingModel.AddColumn(Resources.Column_Header_InsertableItem, HorizontalAlignment.Left,
                IecXchangeObjectNodeRenderer.Singleton, IecXchangeObjectNodeEditor.Singleton, false);
            // The conflict column is added only when conflict resolving is supported; the device
            // column is added after it in both cases.
            if (supportConflictResolving)
            {
                UnderlyingModel.AddColumn(Resources.Column_Header_ConflictResolution,
                    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new ConflictResolutionDropDownTreeTableViewEditor(), true);
            }
            UnderlyingModel.AddColumn("Device", HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, new DeviceSelectionTreeTableViewEditor(), true);
        }

        internal void Refill(ISVNode[] selectedSVNodes)
        {
            UnderlyingModel.ClearRootNodes();

            // Selecting more than one node leaves the tree empty.
            if (selectedSVNodes != null && selectedSVNodes.Length > 1)
            {
                return;
            }

            ISVNode node = selectedSVNodes?.FirstOrDefault();
            // Folders are skipped upward, so the nearest non-folder ancestor becomes the candidate
            // parent; with no selection, obj ends up null.
            while (node != null && node.IsFolder)
            {
                node = node.Parent;
            }
            IObject obj = node?.GetObjectToRead()?.Object;

            // With no parent object, only top-level objects are offered. With a parent, nested
            // objects are offered too, since an object at any depth may fit it; for example, an
            // Application nested in another import object can appear when a device is selected.
            List<IIecXchangeImportObject> localList = obj == null ? Objects : AllObjects;

            InsertInsertableObjects(obj, localList);
        }
        internal void Refill()
        {
            UnderlyingModel.ClearRootNodes();
            InsertAllObjects(Objects);
        }


        /// <summary>
        /// Adds each given object as a root node without flattening its children.
        /// </summary>
        private void InsertAllObjects(IEnumerable<IIecXchangeImportObject> objects)
        {
            if (objects == null)
            {
                return;
            }
            foreach (IIecXchangeImportObject import in objects)
            {
                UnderlyingModel.AddRootNode(new IecXchangeImportObjectNode(import, this, false, false));
            }
        }


        /// <summary>
        /// Inserts the insertable objects.
        /// </summary>
        /// <param name="selectedObject">The selected object.</param>
        /// <param name="objects">The objects.</param>
        private void InsertInsertableObjects(IObject selectedObject, IEnumerable<IIecXchangeImportObject> objects)
        {
            if (objects == null)
            {
                return;
            }
            List<IIecXchangeImportObject> localAddedObjects = new List<IIecXchangeImportObject>();
            foreach (IIecXchangeImportObject importObject in objects)
            {
                // Guards against adding the same object reference twice as a root node.
                if (!localAddedObjects.Contains(importObject))
                {
                    bool canBeInserted = importObject.AcceptsParentObject(selectedObject);

                    bool isProjectInfo = IsProjectInfoUnderRoot(importObject, selectedObject);

                    bool isApplication = IsApplicationUnderDevice(importObject, selectedObject);

                    // An object qualifies if the relationship check accepts the parent, if it is
                    // project info with no selected object, or if it is an Application and the
                    // parent is a device.
                    if (canBeInserted || isProjectInfo || isApplication)
                    {
                        localAddedObjects.Add(importObject);
                        UnderlyingModel.AddRootNode(new IecXchangeImportObjectNode(importObject, this, true, CheckForConflicts(importObject, selectedObject)));
                    }
                }
            }
        }

        private static bool IsApplicationUnderDevice(IIecXchangeImportObject childObj, IObject parentObj)
        {
            if (parentObj == null || childObj == null)
                return false;
            return parentObj is IDeviceObject && childObj.Type == IecXchangeObjectType.Application;
        }

        private static bool IsProjectInfoUnderRoot(IIecXchangeImportObject childObj, IObject parentObj)
        {
            return childObj is ProjectInfoImportObject && parentObj == null;
        }

        /// <summary>
        /// A conflict means GetUniqueName would hand back a name different from importObject.Name,
        /// within the object's namespace under the parent. Without a selected object, the primary
        /// project's handle and an empty parent GUID are used. Any exception, and any object
        /// without a factory namespace, counts as no conflict.
        /// </summary>
        private bool CheckForConflicts(IIecXchangeImportObject importObject, IObject selectedObject)
        {
            bool hasConflicts = false;
            try
            {
                if (importObject is AbstractIecXchangeImportObject importObject2
                    && importObject2.TryToGetNamespace(out Guid guidNamespace))
                {
                    Guid guidParent = Guid.Empty;

                    int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    if (selectedObject != null && selectedObject.MetaObject is IMetaObject metaObject)
                    {
                        nHandle = (selectedObject.MetaObject).ProjectHandle;
                        guidParent = (selectedObject.MetaObject).ObjectGuid;
                    }
                    string uniqueName = APEnvironment.ObjectMgr.GetUniqueName(nHandle, guidParent, guidNamespace, importObject.Name, out Guid _);
                    hasConflicts = uniqueName != importObject.Name;
                }
            }
            catch
            {
                // Intentionally left blank.
            }
            return hasConflicts;
        }



        internal ICollection<IIecXchangeImportObject> GetCheckedObjects()
        {
            // Starts at the sentinel, whose children are the root nodes.
            return CollectCheckedObjects(UnderlyingModel.Sentinel);
        }


        private List<IIecXchangeImportObject> CollectCheckedObjects(ITreeTableNode node)
        {
            List<IIecXchangeImportObject> selectedChildren = new List<IIecXchangeImportObject>();
            // Only the root nodes' check state is read; nested nodes are not visited.
            for (int i = 0; i < node.ChildCount; i++)
            {
                if ((node.GetChild(i) is IecXchangeImportObjectNode child) && child.Checked)
                {
                    selectedChildren.Add(child.Object);
                }
            }
            return selectedChildren;
        }


        internal IEnumerable<string> GetAllObjectTypes()
        {
            // Lazy initialisation: the tree is walked only once.
            if (_allObjectTypes == null)
            {
                HashSet<string> stRetVal = new HashSet<string>();
                CollectAllObjectTypes(stRetVal, UnderlyingModel.Sentinel);
                _allObjectTypes = stRetVal;
            }
            return _allObjectTypes;
        }


        private void CollectAllObjectTypes(ISet<string> dict, ITreeTableNode node)
        {
            // Walks the whole tree depth-first; the HashSet keeps each type display name once,
            // even when many nodes share a type.
            for (int i = 0; i < node.ChildCount; i++)
            {
                IecXchangeImportObjectNode child = node.GetChild(i) as IecXchangeImportObjectNode;
                if (child != null && child.Object != null)
                {
                    if (child.Object is AbstractIecXchangeImportObject obj && obj.TypeDisplayName != null)
                    {
                        dict.Add(obj.TypeDisplayName);
                    }
                }
                CollectAllObjectTypes(dict, child);
            }
        }

        internal void SetCheck(string stObjectType, bool bCheck, bool checkChildren = true)
        {
            SetCheck(UnderlyingModel.Sentinel, stObjectType, bCheck, checkChildren);
        }

        private void SetCheck(ITreeTableNode node, string stObjectType, bool bCheck, bool checkChildren = true)
        {
            for (int i = 0; i < node.ChildCount; i++)
            {
                IecXchangeImportObjectNode child = node.GetChild(i) as IecXchangeImportObjectNode;
                // A null stObjectType matches every node backed by an abstract import object.
                if (child.Object is AbstractIecXchangeImportObject obj
                   && (stObjectType == null
                   || obj.TypeDisplayName == stObjectType))
                {
                    child.SetChecked(bCheck, checkChildren);
                }
                // The subtree is visited whether or not this node matched, so nested nodes of the
                // requested type are also set.
                SetCheck(child, stObjectType, bCheck, checkChildren);
            }
        }


        internal void SetConflictResolution(ConflictResolve conflictResolve)
        {
            // Only root nodes are visited, and of those only nodes flagged as conflicting are
            // changed.
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                if (Sentinel.GetChild(i) is IecXchangeImportObjectNode importObject
                 && importObject.Object != null
                 && importObject.IsConflicting)
                {
                    importObject.Object.ConflictResolution = conflictResolve;
                    // Raises a model change event for the node so the view refreshes its row.
                    RaiseChanged(new TreeTableModelEventArgs(null, -1, importObject));
                }
            }
        }


        /// <summary>
        /// Pre-order flattening: for A with children B and C, where B has child D, the result is A,
        /// B, D, C.
        /// </summary>
        private static List<IIecXchangeImportObject> GetAllObjectsRecursively(List<IIecXchangeImportObject> objects)
        {
            List<IIecXchangeImportObject> all = new List<IIecXchangeImportObject>();
            foreach (IIecXchangeImportObject obj in objects)
            {
                all.Add(obj);
                all.AddRange(GetAllObjectsRecursively(obj.Children.ToList()));
            }
            return all;
        }
    }
}
