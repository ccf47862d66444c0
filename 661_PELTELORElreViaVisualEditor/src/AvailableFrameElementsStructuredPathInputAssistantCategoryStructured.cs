/*
 * Shows frame elements as a structured tree in the input assistant, using the base class's
 * two-pass flow with its own collector. Its hook only picks top-level nodes. In the first pass it
 * adds each root that has at least one child, once, and in the second pass it does nothing, so
 * deep roots keep the shape the collector gave them.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region Category FrameElementsStructured
 
  /// <summary>
  /// Summary description for AvailableFrameElementsStructuredPathInputAssistantCategoryStructured.
  /// </summary>
  [TypeGuid("{EECE411F-DDB9-4D89-AC1C-E68A000C6ECF}")]
  public class AvailableFrameElementsStructuredPathInputAssistantCategoryStructured : AvailableFrameElementsInputAssistantCategoryBase
  {
    public AvailableFrameElementsStructuredPathInputAssistantCategoryStructured()
    {
    }

    private string m_stName = Strings.AvailableFrameElementsStructuredInputAssistantCategory_Name;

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
      return new FramesStructuredCollector(iProjHandle, gdRequestingObject);
    }

    protected override void CreateInstanceFrameInputAssistantItem(FrameInputAssistantItemBase item, bool bTopLevel)
    {
      if (bTopLevel)
      {
        foreach (IInputAssistantItem childItem in item.GetItems())
        {
          // The cast throws InvalidCastException if a child is not a FrameInputAssistantItemBase.
          FrameInputAssistantItemBase castedItem = (FrameInputAssistantItemBase)childItem;
          if (!TopLevelItems.Contains(item))
          {
            TopLevelItems.Add(item);
          }
        }
      }
    }
  }
  #endregion
}
