/*
 * Defines the ladder editor's toolbox category and the toolbox items it offers, each reporting its
 * localized name, description, icon and ItemType. Every item reports the same shared category
 * object, so they all appear together in the toolbox. Only ItemType is read by ToolboxHandler and
 * DefaultToolboxElements, which use it to decide what a drop creates.
 */
using PELTELOR.ElreVia.ToolBox;
using System.Drawing;

namespace PELTELOR.ELREVIA.LadderEditor.Editing.Toolbox
{
  /// <summary>
  /// The toolbox category of the ladder editor. This will refelct in the categories of toolbox.
  /// </summary>
  internal class LadderToolBoxCategory : IToolBoxCategory
  {
    /// <summary>
    /// Every item's Category returns this one instance, so all ladder items are grouped under the
    /// same category.
    /// </summary>
    internal static readonly LadderToolBoxCategory Singleton = new LadderToolBoxCategory(); // singleton class shared between documents

    #region IToolBoxCategory Members

    /// <summary>
    /// Both strings come from the localized resources.
    /// </summary>
    public string Description
    {
      get { return Resource.ToolBoxCategory_Description; }
    }

    public string Text
    {
      get { return Resource.ToolBoxCategory_Name; }
    }

    #endregion
  }

  #region LadderToolBoxItems
  /// <summary>
  /// Base for every ladder toolbox item. It fixes the shared category, reuses the small icon as the
  /// large one, and keeps every item enabled. Subclasses supply only the name, description, small
  /// icon and ItemType.
  /// </summary>
  internal abstract class AbstractLadderToolBoxItem : IToolBoxItem
  {
    public IToolBoxCategory Category
    {
      get { return LadderToolBoxCategory.Singleton; }
    }

    public Icon LargeIcon
    {
      // No separate large icon exists; the small icon is returned for both sizes.
      get { return SmallIcon; }
    }

    public bool Enabled
    {
      get { return true; }
    }

    /// <summary>
    /// Virtual so an item could opt out of dragging; none of the items here override it.
    /// </summary>
    public virtual bool Draggable
    {
      get { return true; }
    }

    #region IToolBoxItem Members

    public abstract string Description { get; }

    public abstract string Name { get; }

    public abstract Icon SmallIcon { get; }

    #endregion

    /// <summary>
    /// Internal, so it is not part of IToolBoxItem. ToolboxHandler reads it after recognising a
    /// dropped item, and DefaultToolboxElements uses it to build the element.
    /// </summary>
    internal abstract ItemType ItemType { get; }
  }

  /// <summary>
  /// Creates a contact with a placeholder operand when dropped.
  /// </summary>
  internal class LadderContactToolBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemContact_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemContact_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.LDContactSmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.Contact; }
    }
  }
  /// <summary>
  /// Creates a coil with a placeholder operand when dropped.
  /// </summary>
  internal class LadderCoilToolBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemCoil_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemCoil_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.LDCoilSmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.Coil; }
    }
  }
  /// <summary>
  /// Creates a jump with a placeholder target when dropped.
  /// </summary>
  internal class LadderJumpToolBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemJump_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemJump_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.LDJumpSmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.Jump; }
    }
  }

  /// <summary>
  /// Creates a return element when dropped.
  /// </summary>
  internal class LadderReturnToolBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemReturn_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemReturn_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.LDReturnSmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.Return; }
    }
  }

  /// <summary>
  /// Its ItemType has no case in GetNewLadderElementForTBItem; the network is built by
  /// GetNewNetworkElementFromToolbox instead.
  /// </summary>
  internal class LadderNetworkToolBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemNetwork_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemNetwork_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.LDInsertNetworkSmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.Network; }
    }
  }

  /// <summary>
  /// The block it creates depends on the EN/ENO insertion option.
  /// </summary>
  internal class LadderBlockToolBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemBlock_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemBlock_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.LDBlockEmptySmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.Block; }
    }
  }
  /// <summary>
  /// Creates an input variable with a placeholder operand when dropped.
  /// </summary>
  internal class LadderInVariableBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemInVariable_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemInVariable_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.InputSmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.InVariable; }
    }
  }

  /// <summary>
  /// Creates an output variable with a placeholder operand when dropped.
  /// </summary>
  internal class LadderOutVariableBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemOutVariable_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemOutVariable_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.OutputSmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.OutVariable; }
    }
  }

  /// <summary>
  /// Creates a structured text block with empty text and EN/ENO pins when dropped.
  /// </summary>
  internal class LadderStructuredTextblockBoxItem : AbstractLadderToolBoxItem
  {
    public override string Description
    {
      get { return Resource.ToolBoxItemSTBlock_Description; }
    }

    public override string Name
    {
      get { return Resource.ToolBoxItemSTBlock_Name; }
    }

    public override Icon SmallIcon
    {
      get { return Resource.LDSTBlockEmptySmall; }
    }

    internal override ItemType ItemType
    {
      get { return ItemType.StructuredTextBlock; }
    }
  }
  #endregion
}
