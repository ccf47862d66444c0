/*
 * Shares the tree-building flow of the frame element categories in the input assistant. GetItems
 * asks the derived class for a collector, takes its root items and runs two passes. The first pass
 * prunes empty visualization nodes from each root and calls the derived hook with bTopLevel true.
 * The second pass calls the hook with false, and only for roots more than two levels deep. The
 * hook chooses which nodes go into the shared TopLevelItems list, which is cleared at the start of
 * each GetItems call and returned as the result. The second pass starts only after every root has
 * been through the first, so a derived class can rely on what the first pass recorded.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using System;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.VisualEditor
{
  /// <summary>
  /// Common base of the frame element input assistant categories.
  /// </summary>
  public abstract class AvailableFrameElementsInputAssistantCategoryBase : IInputAssistantCategory2
  {
    /// <summary>
    /// Filled only by the derived hooks through the TopLevelItems property, and a node is returned
    /// only if a hook adds it here.
    /// </summary>
    private List<FrameInputAssistantItemBase> _TopLevelItems = new List<FrameInputAssistantItemBase>();

    protected AvailableFrameElementsInputAssistantCategoryBase()
    {
    }

    public abstract string Name
    {
      get;
      set;
    }

    /// <summary>
    /// Called anew on each GetItems call, and the collector's CollectItems supplies the roots that
    /// both passes walk.
    /// </summary>
    public abstract FramesCollectorBase CreateFramesCollector(int iProjHandle, Guid gdRequestingObject);

    /// <summary>
    /// Decides which nodes are exposed. A call with bTopLevel true comes from the first pass for
    /// every root, and a call with false comes from the second pass for deep roots only.
    /// Implementations add nodes to TopLevelItems, and a node that is not added is not returned.
    /// </summary>
    protected abstract void CreateInstanceFrameInputAssistantItem(FrameInputAssistantItemBase item, bool bTopLevel);

    public virtual IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
      FrameInputAssistantItemBase[] items = CreateFramesCollector(nProjectHandle, objectGuid).CollectItems();
      _TopLevelItems.Clear();
      foreach (FrameInputAssistantItemBase item in items)
      {
        item.RemoveEmptyVisuNodes();
        CreateInstanceFrameInputAssistantItem(item, true);
      }
      foreach (FrameInputAssistantItemBase item in items)
      {
        // Example: a root whose GetChildLevels returns 3 gets a second call, and one returning 2
        // does not.
        if (item.GetChildLevels() > 2)
          CreateInstanceFrameInputAssistantItem(item, false);
      }
      return _TopLevelItems.ToArray();
    }

    public bool EnableStructuredView
    {
      get
      {
        return true;
      }
    }

    public bool Sorted
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Runs a full GetItems, with collection and both passes, just to count the result, and it
    /// replaces the contents of TopLevelItems as it does so.
    /// </summary>
    public bool IsEmpty(int nProjectHandle, Guid objectGuid)
    {
      return GetItems(true, nProjectHandle, objectGuid).Length == 0;
    }

    public void SetFlag(CategoryFlags cfFlags, bool bSetTrue)
    {
    }

    public bool GetFlag(CategoryFlags cfFlag)
    {
      // Only DisplayStructured is reported as set, and since SetFlag stores nothing this answer
      // never changes.
      return cfFlag == CategoryFlags.DisplayStructured;
    }

    protected List<FrameInputAssistantItemBase> TopLevelItems
    {
      get
      {
        return _TopLevelItems;
      }
    }
  }

	#region Category FrameElementInstances
	
	/// <summary>
	/// Summary description for AvailableFrameElementInstancesInputAssistantCategory.
	/// </summary>
  [TypeGuid("{B47A43DA-45E5-4321-ACF0-54F787AAAC83}")]
  public class AvailableFrameElementInstancesInputAssistantCategory : AvailableFrameElementsInputAssistantCategoryBase
  {
    private Dictionary<string, FrameInputAssistantItemBase> _dictTopLevelItems = new Dictionary<string, FrameInputAssistantItemBase>(); 
    
    public AvailableFrameElementInstancesInputAssistantCategory()
    {
    }

    private string m_stName = Strings.AvailableFrameElementInstancesInputAssistantCategory_Name;

    public override IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
      _dictTopLevelItems.Clear();
      return base.GetItems(bStructuredView, nProjectHandle, objectGuid);
    }

    public override string Name
    {
      get
      {
        return m_stName;
      }
      set
      {
        m_stName = value;
      }
    }

    public override FramesCollectorBase CreateFramesCollector(int iProjHandle, Guid gdRequestingObject)
    {
      return new FrameInstancesCollector(iProjHandle, gdRequestingObject);
    }

    protected override void CreateInstanceFrameInputAssistantItem(FrameInputAssistantItemBase item, bool bTopLevel)
    {
      if (bTopLevel)
      {
        foreach (FrameInputAssistantItemBase childItem in item.GetItems())
        {
          if (!TopLevelItems.Contains(item))
          {
            TopLevelItems.Add(item);
          }
          _dictTopLevelItems.Add(childItem.QualifiedName, childItem);

          FrameInputAssistantItemBase newItem = new FrameInstancesInputAssistantItem(childItem.QualifiedName, childItem, FrameType.None, true);
          childItem.AddChildItem(newItem);
        }
      }
      else
      {
        foreach (FrameInputAssistantItemBase childItem in item.GetItems())
        {
          if (childItem.ChildCount > 0)
            HandleInstanceItemsRecursive(childItem);
        }
      }
    }

    private void HandleInstanceItemsRecursive(FrameInputAssistantItemBase item)
    {
      foreach (FrameInputAssistantItemBase childItem in item.GetItems())
      {
        if (childItem.FrameType == FrameType.None && childItem.ChildCount > 0)
        {
          foreach (FrameInputAssistantItemBase innerItem in childItem.GetItems())
          {
            FrameInputAssistantItemBase newItem;
            if (_dictTopLevelItems.TryGetValue(innerItem.TopLevelName, out newItem))
            {
              FrameInputAssistantItemBase newInnerItem = new FrameInstancesInputAssistantItem(innerItem.QualifiedName, newItem, FrameType.None, true);
              newItem.AddChildItem(newInnerItem);
            }
            else
            {
              if (!TopLevelItems.Contains(childItem))
              {
                TopLevelItems.Add(childItem);
              }
              _dictTopLevelItems.Add(innerItem.QualifiedName, innerItem);

              FrameInputAssistantItemBase newInnerItem = new FrameInstancesInputAssistantItem(innerItem.QualifiedName, innerItem, FrameType.None, true);
              childItem.AddChildItem(newInnerItem);
            }

            if (innerItem.ChildCount > 0)
            {
              HandleInstanceItemsRecursive(innerItem);
            }

            item.RemoveChildItem(childItem);
            childItem.SetParent(null);
          }
        }
      }
    }
  }
#endregion
}
