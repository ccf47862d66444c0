/*
 * Builds a single-column tree-table model over a fixed set of CopyObject entries and supplies the
 * shared helpers that the node tree and the concrete model rely on. Child lookup matches each
 * entry's Parent guid against the parent entry's BaseObjectGuid, and root entries stand at the
 * top. Object factories are looked up per entry type on first use and cached for the model's
 * lifetime, and icons are taken from them. Subclasses decide which children appear by overriding
 * GetChildEntries, which each ImportObjectNode calls while it builds its subtree.
 */
namespace AlleTro.Import_Export_MM {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing;
  using PELTELOR.ElreVia;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Utilities;
  using AlleTro.Properties;
  internal abstract class AbstractImportObjectsModel : AbstractTreeTableModel {
    #region Construction

    protected AbstractImportObjectsModel(int projectHandle, IEnumerable<CopyObject> entries, bool showCheckboxes)
      {
      ProjectHandle = projectHandle; Entries = entries;
      // The column has an empty header, and showCheckboxes goes to the renderer, so one model
      // class can show the tree with or without check boxes.
      UnderlyingModel.AddColumn(string.Empty, System.Windows.Forms.HorizontalAlignment.Left,
                                new ImportObjectNodeRenderer(showCheckboxes), ImportObjectNodeEditor.Singleton, false);
      }

    #endregion

    #region Nested types

    protected class Comparer : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            // Both arguments must be ImportObjectNode; any other type throws InvalidCastException.
            // Ordering is the node's case-insensitive name comparison.
            ImportObjectNode xNode = (ImportObjectNode)x;
            ImportObjectNode yNode = (ImportObjectNode)y;

            return xNode.CompareTo(yNode);
        }

        #endregion

        internal static readonly Comparer Singleton = new Comparer();
    }

    #endregion

    #region Others

    internal Icon GetIcon(CopyObject entry)
      {
      // Returns the first non-null SmallIcon in factory order, or null when the entry has no type
      // or no factory has an icon.
      IEnumerable<IObjectFactory> factories = GetObjectFactories(entry);
      if (factories == null)
        return null;
      foreach (IObjectFactory factory in factories)
        {
        if (factory.SmallIcon != null)
          return factory.SmallIcon;
        }
      return null;
      }

    internal abstract IEnumerable<CopyObject> GetChildEntries(ImportObjectNode node, IMetaObject selectedMetaObject);
    protected IEnumerable<CopyObject> GetAllChildEntries(CopyObject parentEntry)
      {
      // A null parent maps to Guid.Empty, which selects the entries flagged Root. Because && binds
      // tighter than ||, a parent whose BaseObjectGuid is empty also yields the root entries. No
      // entry is matched through an empty Parent guid.
      Guid parentObjectGuid = parentEntry != null ? parentEntry.BaseObjectGuid : Guid.Empty;
      foreach (CopyObject entry in Entries)
        {
        if (entry.Parent != Guid.Empty && entry.Parent == parentObjectGuid || parentObjectGuid == Guid.Empty && entry.Root)
          yield return entry;
        }
      }

    protected IEnumerable<IObjectFactory> GetObjectFactories(CopyObject entry)
      {
      IObjectFactory[] factories;
      _objectFactories.TryGetValue(entry, out factories);
      // An entry with an empty ItfType gets null and is not cached. A null result from the manager
      // is stored as an empty array, so a type with no factories is looked up only once.
      if (factories == null && !string.IsNullOrEmpty(entry.ItfType))
        {
        factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(entry.ItfType);
        if (factories == null)
          factories = new IObjectFactory[0];
        _objectFactories[entry] = factories;
        }
      return factories;
      }

    internal int ProjectHandle { get; private set; }
    internal IEnumerable<CopyObject> Entries { get; private set; }
    private readonly LDictionary<CopyObject, IObjectFactory[]> _objectFactories = new LDictionary<CopyObject, IObjectFactory[]>(PSObjectStreamEntryComparer.Singleton);

    #endregion
    }
}
