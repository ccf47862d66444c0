/*
 * Fills the import tree for the current project-tree selection and reports which entries the user
 * left checked. Refill resolves the selection to a non-folder object and builds root nodes from
 * the root entries. Each node then builds its children through GetChildEntries. Folders that end
 * up empty are removed, and the roots are sorted by name. GetCheckedEntries later walks the
 * finished tree from the sentinel.
 */
namespace AlleTro.Import_Export_MM {
  using System;
  using System.Collections.Generic;
  using PELTELOR.ElreVia;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Utilities;

  /// <summary>
  /// A general purpose tree table model which represents a list of objects.
  /// </summary>
  internal class ImportObjectsModel : AbstractImportObjectsModel {
    #region Construction

    internal ImportObjectsModel(int projectHandle, CopyObject[] entries)
      : base(projectHandle, entries, true)
      { }

    #endregion

    #region Others

    internal void Refill(IPSNode[] selectedPSNodes)
     {
      UnderlyingModel.ClearRootNodes();
      // A null selection or a multiple selection leaves the tree empty. An empty selection
      // continues with no selected object.
      if (selectedPSNodes == null || selectedPSNodes.Length > 1)
        return;

      IPSNode selectedNode = selectedPSNodes.Length == 0 ? null : selectedPSNodes[0];
      // Climbs from a selected folder to its nearest non-folder ancestor. If there is none, no
      // object is selected.
      for (; selectedNode != null && selectedNode.IsFolder; selectedNode = selectedNode.ParentNode)
        { }
      IMetaObject selectedMetaObject = selectedNode != null ? APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, selectedNode.ObjectGuid) : null;

      InsertInsertableEntries(selectedMetaObject);

      Sort(null, true, Comparer.Singleton);
      }

    internal ICollection<CopyObject> GetCheckedEntries()
      {
      // The dictionary serves as a set, so an entry found at several nodes is reported once.
      LDictionary<CopyObject, object> checkedEntriesDict = new LDictionary<CopyObject, object>();
      CollectCheckedEntries(checkedEntriesDict, UnderlyingModel.Sentinel);
      return checkedEntriesDict.Keys;
      }

    private void CollectCheckedEntries(
      IDictionary<CopyObject, object> dict,
      ITreeTableNode node
    )
      {
      for (int i = 0; i < node.ChildCount; ++i)
        {
        // The walk descends into unchecked nodes too. Children of any other node type are skipped
        // together with their subtrees.
        if (node.GetChild(i) is ImportObjectNode entryItem)
          {
          if (entryItem.Checked)
            dict[entryItem.Entry] = null;
          CollectCheckedEntries(dict, entryItem);
          }
        }
      }

    private void InsertInsertableEntries(IMetaObject selectedMetaObject)
      {
      IObject obj = selectedMetaObject == null ? null : selectedMetaObject.Object;

      LList<ImportObjectNode> newRootItems = new LList<ImportObjectNode>();
      if (Entries != null)
        {
        foreach (CopyObject entry in Entries)
          {
          // An entry that throws while it is tested or while its subtree is built is left out
          // without stopping the remaining entries.
          try
            {
            bool showEntry = false;
            // Only root entries become top-level nodes. A root entry is shown if its type accepts
            // the selected object as parent, or if it is a folder.
            if (entry.Root)
              {
              if (AcceptsParentObject(entry,selectedMetaObject))
                {
                showEntry = true;
                }
              else if (entry.IsFolder)
                showEntry = true;
              }

            if (showEntry)
              newRootItems.Add(new ImportObjectNode(selectedMetaObject, entry, this));
            }
          catch { }
          }

        // Reverse order keeps RemoveAt from shifting items not yet checked. Folders with no
        // remaining descendants are dropped before anything is added to the model.
        for (int i = newRootItems.Count - 1; i >= 0; --i)
          if (newRootItems[i].PurgeEmptyFolders())
            newRootItems.RemoveAt(i);

        foreach (ImportObjectNode newRootItem in newRootItems)
          UnderlyingModel.AddRootNode(newRootItem);
        }
      }

    internal override IEnumerable<CopyObject> GetChildEntries(ImportObjectNode node, IMetaObject selectedMetaObject)
      {
      foreach (CopyObject entry in GetAllChildEntries(node.Entry))
        {
        bool showEntry = false;
        // A non-folder child is always shown. For a folder, every branch also ends with showEntry
        // true, because the last test repeats the folder check. So each child from
        // GetAllChildEntries is yielded, and AcceptsParentObject still runs for folders that have
        // no non-folder ancestor.
        if (!entry.IsFolder)
          showEntry = true;
        else
          {
          bool hasNonFolderAncestor = false;
          for (ImportObjectNode ancestor = node.Parent as ImportObjectNode; ancestor != null; ancestor = ancestor.Parent as ImportObjectNode)
            {
            if (!ancestor.Entry.IsFolder)
              {
              hasNonFolderAncestor = true;
              break;
              }
            }

          if (hasNonFolderAncestor)
            showEntry = true;
          else if (AcceptsParentObject(entry, selectedMetaObject))
            showEntry = true;
          else if (entry.IsFolder)
            showEntry = true;
          }

        if (showEntry)
          yield return entry;
        }
      }

    #region Macros

    /// <summary>
    /// Returns true if entry.ItfType accepts the object of selectedMetaObject as parent.
    /// </summary>
    /// <param name="selectedMetaObject">The parent this object may be added to.</param>
    internal bool AcceptsParentObject(CopyObject entry,IMetaObject selectedMetaObject)
    {
      bool result = false;
      IObject parentObject = selectedMetaObject == null ? null : selectedMetaObject.Object;
      // Returns true as soon as any factory for the entry's type accepts the parent object, which
      // is null when nothing is selected.
      if (entry.ItfType != null && entry.ItfType.Length > 0)
        {
          foreach (IObjectFactory factory in GetObjectFactories(entry))
            {
              if (APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(this.ProjectHandle, factory, parentObject))
                return true;
            }
        }
      Guid selectedObjectGuid = selectedMetaObject == null ? Guid.Empty : selectedMetaObject.ObjectGuid;
      // When no factory accepts, each direct sub-object of the selection that is an
      // IMergeableObject is read, or each top-level object when nothing is selected. The method
      // then returns false.
      foreach (Guid objectGuid in GetSubObjectGuids(selectedObjectGuid))
        {
        IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
        if (typeof(IMergeableObject).IsAssignableFrom(metaObject.ObjectType))
          {
          APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid);
          }
        }
      return result;
    }

    private IEnumerable<Guid> GetSubObjectGuids(Guid objectGuid)
      {
      // An empty guid stands for no selection and enumerates the project objects that have no
      // parent object.
      if (objectGuid != Guid.Empty)
        {
        IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
        foreach (Guid guid in metaObject.SubObjectGuids)
          yield return guid;
        }
      else
        foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle))
          {
          if (APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objGuid).ParentObjectGuid == Guid.Empty)
            yield return objGuid;
          }
      }
    #endregion


    #endregion
    
    private static readonly Guid GUID_SVDEVICES                = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
    private static readonly Guid GUID_MODULENAVIGATORFACTORY   = new Guid("{1B602951-1910-457d-B59E-5453FF202F68}");
    }
}
