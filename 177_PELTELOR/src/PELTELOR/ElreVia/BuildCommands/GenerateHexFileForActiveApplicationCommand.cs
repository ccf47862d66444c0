/*
 * Implements the command that writes a hex file for the active application, from the menu or from
 * batch as "project generatehexfileactiveapp". The command is enabled only when an active
 * application exists and its target settings turn on the HexFile option. The batch entry point
 * takes no arguments. It always calls BuildCommandHelper.GenerateHexFile for the active
 * application.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;

using _3S.ElreVia.BuildCommands;

namespace PELTELOR.ElreVia.BuildCommands
{
  /// <summary>
  /// This command starts a hex file generation for the active application in the primary project.
  /// </summary>
  [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
  [TypeGuid("{A5283C89-09B8-4e4b-A920-CC80F1F2ADB8}")]
  public class GenerateHexFileForActiveApplicationCommand : IStandardCommand
  {
    #region ICommand member

    public void AddedToUI()
    {
    }

    public void RemovedFromUI()
    {
    }

    public string[] CreateBatchArguments()
    {
      // Returns an empty array, so no extra arguments are stored when this command is recorded for
      // batch use.
      return new string[0];
    }

    public string ToolTipText
    {
      get { return this.Name; }
    }

    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    public string Description
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateHexFileForActiveApplication_Description"); }
    }

    public bool IsVisible(bool bContextMenu)
    {
      // Shown in menus and toolbars but never in a context menu.
      return !bContextMenu;
    }

    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateHexFileForActiveApplication_Name"); }
    }

    public bool Enabled
    {
      get 
      {
        // Returns early so that target settings are never looked up for an empty GUID.
        if (BuildCommandHelper.ActiveApplicationGuid == Guid.Empty) { return false; }

        Core.TargetSettings.ITargetSettings targetSettings = BuildCommandHelper.TargetSettings(BuildCommandHelper.ActiveApplicationGuid);
        // The HexFile target setting, read for the active application's target, decides whether
        // the command can run.
        return LocalTargetSettings.HexFile.GetBoolValue(targetSettings);
      }
    }

    static readonly string[] BATCH_COMMAND = new string[] { "project", "generatehexfileactiveapp" };
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
      {
        throw new ArgumentNullException("arguments");
      }
      else if (arguments.Length != 0)
      {
        // Any argument at all is rejected as too many. This command has no "--applicationGuid="
        // form.
        throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
      }

      // Checked only in debug builds; a release build continues with whatever GUID the helper
      // returns.
      System.Diagnostics.Debug.Assert(BuildCommandHelper.ApplicationName != BuildCommandHelper.NoActiveApplication);
      BuildCommandHelper.GenerateHexFile(BuildCommandHelper.ActiveApplicationGuid);
    }

    public Icon SmallIcon
    {
#pragma warning disable CS0436 // Type conflicts with imported type
      get { return null; }
#pragma warning restore CS0436 // Type conflicts with imported type
    }

    public Guid Category
    {
      get { return BuildCommandCategory.Guid; }
    }

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    #endregion

  }
}
