/*
 * Implements the command that builds one application, either from the menu or from batch as
 * "project buildactiveapp". The batch entry point resolves which application to build, from an
 * optional GUID argument or else from the active application. It then loads that application's
 * object from the primary project. If the object wraps its own build step, the build is handed to
 * that wrapper together with BuildCommandHelper.Build; otherwise BuildCommandHelper.Build runs
 * directly.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using _3S.ElreVia.BuildCommands;

namespace PELTELOR.ElreVia.BuildCommands
{
  /// <summary>
  /// This command starts a build for the active application in the primary project.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_build.htm")]
  [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/Build_application.htm")]
  [TypeGuid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}")]
  public class BuildActiveApplicationCommand : IStandardCommand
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
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BuildActiveApplicationCommand_Description"); }
    }

    public bool IsVisible(bool bContextMenu)
    {
      // Shown in menus and toolbars but never in a context menu.
      return !bContextMenu;
    }

    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BuildActiveApplicationCommand_Name"); }
    }

    public bool Enabled
    {
      // Enabled only while an active application exists, meaning the helper reports a non-empty
      // GUID.
      get { return BuildCommandHelper.ActiveApplicationGuid != Guid.Empty; }
    }

    /// <summary>
    /// Shared batch name, returned by BatchCommand and passed to the argument exceptions thrown
    /// below.
    /// </summary>
    static readonly string[] BATCH_COMMAND = new string[] { "project", "buildactiveapp" };
    /// <summary>
    /// Accepts either no argument or exactly one argument. For example "--applicationGuid={guid}"
    /// builds that application, while an empty array builds the active one.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
      {
        throw new ArgumentNullException("arguments");
      }
      else if (arguments.Length > 1)
      {
        throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
      }

      Guid gApplication;
      if (arguments.Length == 1)
      {
        if (arguments[0].StartsWith("--applicationGuid="))
        {
          // The prefix "--applicationGuid=" is 18 characters long, so Substring(18) leaves only
          // the GUID text. A malformed GUID makes the Guid constructor throw.
          gApplication = new Guid(arguments[0].Substring(18));
        }
        else
        {
          throw new BatchWrongArgumentTypeException(BATCH_COMMAND, 0, "--applicationGuid=GUID");
        }
      }
      else
      {
        gApplication = BuildCommandHelper.ActiveApplicationGuid;
      }

      // is current application a LM-internal "build system" (HMI...)?
      IProject project = APEnvironment.Engine.Projects.PrimaryProject;
      // The wrapper path is only tried when there is a primary project and a non-empty GUID;
      // otherwise control falls straight to the plain build.
      if (project != null && gApplication != Guid.Empty)
      {
        try
        {
          IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, gApplication);
          if (metaObj != null)
          {
            // The object handles the build itself and receives Build as a callback. The return
            // skips the plain build so the application is not built twice.
            if (metaObj.Object is ApplicationObject.IApplicationObjectWrapBuildCommand aow)
            {
              aow.BuildActiveApplication(gApplication, BuildCommandHelper.Build);
              return;
            }
          }
        }
        catch { }
      }

      // Reached when the object is absent, is not a wrapper, or any exception was thrown in the
      // block above, which the empty catch swallows.
      BuildCommandHelper.Build(gApplication);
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
