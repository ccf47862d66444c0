/*
 * Holds the ladder toolbox items and maps dragged data back to an ItemType. InitToolboxItems must
 * run before ToolBoxItems or ToolBoxItemFromDataObject, which read the list it creates.
 */
using PELTELOR.ElreVia.ToolBox;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.LadderEditor.Editing.Toolbox
{
  /// <summary>
  /// This class provides the ladder toolbox items
  /// </summary>
  public sealed class ToolboxHandler
  {
    private List<IToolBoxItem> _toolBoxItems;

    internal void InitToolboxItems()
    {
      _toolBoxItems = new List<IToolBoxItem> {
        new LadderContactToolBoxItem(),
        new LadderCoilToolBoxItem(),
        new LadderJumpToolBoxItem(),
        new LadderReturnToolBoxItem(),
        new LadderNetworkToolBoxItem(),
        new LadderBlockToolBoxItem(),
        new LadderInVariableBoxItem(),
        new LadderOutVariableBoxItem(),
        new LadderStructuredTextblockBoxItem(),
      };
    }

    /// <summary>
    /// Returns a new array on each call, so callers cannot change the handler's list.
    /// </summary>
    internal IToolBoxItem[] ToolBoxItems => _toolBoxItems.ToArray();

    /// <summary>
    /// Checks whether the data object holds data under each item's runtime type, in list order, and
    /// returns the first match's ItemType. It returns ItemType.None when nothing matches.
    /// </summary>
    public ItemType ToolBoxItemFromDataObject(IDataObject dataObject)
    {
      foreach (IToolBoxItem item in _toolBoxItems)
      {
        if (dataObject.GetDataPresent(item.GetType()))
        {
          if (item is AbstractLadderToolBoxItem ladderItem)
            return ladderItem.ItemType;
        }
      }
      return ItemType.None;
    }
  }
}
