/*
 * Implements the rebuild command, run from the menu or from batch as "project rebuildactiveapp".
 * The batch entry point resolves the application from an optional "--applicationGuid=" argument or
 * else from the active application. It calls BuildCommandHelper.ForceRebuildAll and then
 * BuildCommandHelper.Build for that application. Unlike the build command, it does not look for an
 * application object that handles its own build.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

using _3S.ElreVia.BuildCommands;

namespace PELTELOR.ElreVia.BuildCommands
{
  /// <summary>
  /// This command generates code and performs a rebuild (rebuild all objects).
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_rebuild.htm")]
  [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/Rebuild_application.htm")]
  [TypeGuid("{50dc8f97-9e21-4b15-a504-ea2549ab61e0}")]
  public class RebuildActiveApplicationCommand : IStandardCommand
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
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RebuildActiveApplication_Description"); }
    }

    public bool IsVisible(bool bContextMenu)
    {
      // Shown in menus and toolbars but never in a context menu.
      return !bContextMenu;
    }

    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RebuildActiveApplication_Name"); }
    }

    public bool Enabled
    {
      // Enabled exactly when the helper reports a non-empty active application GUID.
      get { return BuildCommandHelper.ActiveApplicationGuid != Guid.Empty; }
    }

    static readonly string[] BATCH_COMMAND = new string[] { "project", "rebuildactiveapp" };
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
      {
        throw new ArgumentNullException("arguments");
      }
      else if (arguments.Length > 1)
      {
        // Zero arguments rebuild the active application, one argument must name a GUID, and more
        // are rejected.
        throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
      }

      Guid gActiveApplicationGuid;
      if (arguments.Length == 1)
      {
        if (arguments[0].StartsWith("--applicationGuid="))
        {
          // Strips the 18-character prefix "--applicationGuid=" and parses the remainder. Invalid
          // GUID text makes the constructor throw.
          gActiveApplicationGuid = new Guid(arguments[0].Substring(18));
        }
        else
        {
          throw new BatchWrongArgumentTypeException(BATCH_COMMAND, 0, "--applicationGuid=GUID");
        }
      }
      else
      {
        gActiveApplicationGuid = BuildCommandHelper.ActiveApplicationGuid;
      }

      // ForceRebuildAll must run before Build for the same GUID, so the build starts after the
      // rebuild of all objects has been requested. Without it this would be an ordinary build.
      BuildCommandHelper.ForceRebuildAll(gActiveApplicationGuid);
      BuildCommandHelper.Build(gActiveApplicationGuid);
    }

    public Icon SmallIcon
    {
#pragma warning disable CS0436 // Type conflicts with imported type
      get { return null /* no icon */; }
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
