/*
 * Changes how an existing standard command is presented in the UI while keeping its behaviour. The
 * command is identified by the GUID returned from OriginalCommandGuid. Every member receives that
 * original command, and most simply forward to it. Name, description and both icons instead depend
 * on a customization flag that is read on each call. With the flag off, name and description
 * return one resource string and both icons return an installer icon. With it on, name and
 * description return another string and the icons come from the original command.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;
using Lanrovel.PlcDesigner.ProjectInspection.Plugin.Properties;

namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin.Commands
{
  [TypeGuid("{93511557-508A-4A37-A203-F0E26CDA97E2}")]
  public class CommandPackageManagerOverride : ICustomizedStandardCommand, ICustomizedCommand
  {
    /// <summary>
    /// Identifies the standard command this class customizes and is exposed only through
    /// OriginalCommandGuid.
    /// </summary>
    private readonly Guid GUID_ORG_PACKAGEMANAGER = new Guid("{7d20f8e2-a557-47ff-abab-70d417887ac3}");
    
    public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
    {
      return originalCommand.CreateBatchArguments();
    }

    public Guid OriginalCommandGuid
    {
      get { return this.GUID_ORG_PACKAGEMANAGER; }
    }
    
    public void AddedToUI(ICommand originalCommand)
    {
      originalCommand.AddedToUI();
    }

    public void RemovedFromUI(ICommand originalCommand)
    {
      originalCommand.RemovedFromUI();
    }

    public Guid GetCategory(ICommand originalCommand)
    {
      return originalCommand.Category;
    }

    public string GetName(ICommand originalCommand)
    {
      // The flag is read on every call rather than cached, so the returned name always follows its
      // current value.
      if (!ProjectInspectionCustomizationProvider.USE_LANROVEL_PROJECT_INSPECTOR.Value)
        return Resources.PlcDesignerInstallerAsPackageManager;
      
      return Resources.ElreviaPackageManager;
    }

    /// <summary>
    /// Uses exactly the same branch and strings as GetName, so name and description never disagree.
    /// </summary>
    public string GetDescription(ICommand originalCommand)
    {
      if (!ProjectInspectionCustomizationProvider.USE_LANROVEL_PROJECT_INSPECTOR.Value)
        return Resources.PlcDesignerInstallerAsPackageManager;

      return Resources.ElreviaPackageManager;
    }

    public string GetToolTipText(ICommand originalCommand)
    {
      return originalCommand.ToolTipText;
    }

    /// <summary>
    /// With the flag on, only the texts change and the original icon is kept. With it off, the
    /// installer icon replaces both the small and the large icon.
    /// </summary>
    public Icon GetSmallIcon(ICommand originalCommand)
    {
      if (!ProjectInspectionCustomizationProvider.USE_LANROVEL_PROJECT_INSPECTOR.Value)
        return Resources.PlcDesignerInstaller;
      
      return originalCommand.SmallIcon;

    }

    public Icon GetLargeIcon(ICommand originalCommand)
    {
      if (!ProjectInspectionCustomizationProvider.USE_LANROVEL_PROJECT_INSPECTOR.Value)
        return Resources.PlcDesignerInstaller;
      
      return originalCommand.LargeIcon;
    }

    public bool GetEnabled(ICommand originalCommand)
    {
      return originalCommand.Enabled;
    }

    public bool IsVisible(bool bContextMenu, ICommand originalCommand)
    {
      return originalCommand.IsVisible(bContextMenu);
    }

    public string[] GetBatchCommand(ICommand originalCommand)
    {
      return originalCommand.BatchCommand;
    }

    /// <summary>
    /// Execution, enabling, visibility and batch handling all pass straight through, so this
    /// override alters appearance only.
    /// </summary>
    public void ExecuteBatch(string[] arguments, ICommand originalCommand)
    {
      originalCommand.ExecuteBatch(arguments);
    }
  }
}
