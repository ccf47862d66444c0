/*
 * Defines a command category and a context-menu command that hands nearly all of its work to a
 * TciCommandHelper for entry point index 0. The command returns the category's GUID as its
 * Category, which places it in this group. Visibility, batch arguments and execution all go
 * through the helper, which resolves the device tool for the selected node; the command itself has
 * no icons and is always enabled.
 */
using System;
using System.Resources;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProfinetIO.TCI
{
  /// <summary>
  /// Command category for the TCI entry point commands
  /// </summary>
  [TypeGuid("{2BCBD9EA-9AD1-4CE2-8A1C-0D1096E94526}")]
  public class TciCommandCategory : ICommandCategory
  {
    /// <summary>
    /// Same value as the class's TypeGuid attribute. Commands return it from Category to place
    /// themselves in this category.
    /// </summary>
    static internal readonly Guid GUID = new Guid("{2BCBD9EA-9AD1-4CE2-8A1C-0D1096E94526}");

    #region ICommandCategory Members

    public string Text
    {
      get { return TCIResources.TCICommandCat_Text; }
    }

    public string Description
    {
      get { return TCIResources.TCICommandCat_Descr; }
    }

    #endregion
  }

  [TypeGuid("{A72F722E-5B29-4449-A6EA-D6280C2A2ED4}")]
  public class TciEntryPointCommand1 : IStandardCommand
  {
    internal TciCommandHelper _helper;

    public TciEntryPointCommand1()
    {
      // Index 0 selects the first entry point of the device's PID file. It is also the only index
      // that falls back to the PID file's first tool description.
      _helper = new TciCommandHelper(0);
    }

    public Guid Category
    {
      get
      {
        return TciCommandCategory.GUID;
      }
    }

    public string Name
    {
      get
      {
        return _helper.Name;
      }
    }

    public string Description
    {
      get
      {
        return _helper.Description;
      }
    }

    public string ToolTipText
    {
      get
      {
        return _helper.ToolTipText;
      }
    }

    public System.Drawing.Icon SmallIcon
    {
      get
      {
        return null;
      }
    }

    public System.Drawing.Icon LargeIcon
    {
      get
      {
        return null;
      }
    }

    public bool Enabled
    {
      get
      {
        return true;
      }

    }

    public string[] BatchCommand
    {
      get { return _helper.BatchCommand; }
    }

    public void AddedToUI()
    {
      // not used
    }

    public string[] CreateBatchArguments()
    {
      return _helper.CreateBatchArguments();
    }

    public void ExecuteBatch(string[] arguments)
    {
      _helper.ExecuteBatch(arguments);
    }

    public bool IsVisible(bool bContextMenu)
    {
      return _helper.IsVisible(bContextMenu);
    }

    public void RemovedFromUI()
    {
      // not used
    }
  }
}
