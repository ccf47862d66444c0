/*
 * Implements the command that cleans one application, from the menu or from batch as "project
 * cleanactiveapp". It is disabled while the active application is logged in online. The batch
 * entry point scans the arguments. A "--applicationGuid=" argument cleans that application at
 * once. Otherwise the user is prompted to confirm, unless "--force" was given, and then the active
 * application is cleaned.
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
  /// This command starts a clean for the active application in the project.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_clean.htm")]
  [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/Clean_application.htm")]
  [TypeGuid("{83524479-d23b-4e4c-96f4-3e89898e7277}")]
  public class CleanActiveApplicationCommand : IStandardCommand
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
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanActiveApplication_Description"); }
    }

    public bool IsVisible(bool bContextMenu)
    {
      return !bContextMenu;
    }

    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanActiveApplication_Name"); }
    }

    /// <summary>
    /// False when there is no active application. Otherwise it is true unless the online manager
    /// returns an application for that GUID that is currently logged in; a null lookup counts as
    /// not logged in.
    /// </summary>
    public bool Enabled
    {
      get
      {
        Guid gActiveApplication = BuildCommandHelper.ActiveApplicationGuid;
        if (gActiveApplication == Guid.Empty) { return false; }
        else
        {
          Core.Online.IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(gActiveApplication);
          return onlineApp == null || !onlineApp.IsLoggedIn;
        }
      }
    }

    static readonly string[] BATCH_COMMAND = new string[] { "project", "cleanactiveapp" };
    /// <summary>
    /// Arguments are scanned in order. Unrecognised arguments are ignored, and there is no count
    /// limit.
    /// </summary>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
      {
        throw new ArgumentNullException("arguments");
      }

      bool bForce = false;

      // parse arguments
      foreach (String stArg in arguments)
      {
        if (stArg == "--force")
        {
          bForce = true;
        }
        else if (stArg.StartsWith("--applicationGuid="))
        {
          // Cleans the named application immediately and returns. No prompt is shown and any
          // "--force" is irrelevant, so ["--applicationGuid=X"] never asks. The 18-character
          // prefix is cut off before parsing.
          BuildCommandHelper.Clean(new Guid(stArg.Substring(18)));
          return;
        }
      }
      System.Diagnostics.Debug.Assert(BuildCommandHelper.ApplicationName != BuildCommandHelper.NoActiveApplication);


      PromptResult userAnswer;
      if (bForce)
      {
        userAnswer = PromptResult.OK;
      }
      else
      {
        String question = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanActiveApplication_Query");
        // The prompt defaults to Cancel. Only an explicit OK leads to the clean.
        userAnswer = APEnvironment.MessageService.Prompt(question, PromptChoice.OKCancel, PromptResult.Cancel, "CleanActiveApplication_Query");
      }

      if (userAnswer == PromptResult.OK)
      {
        // This path always targets the active application, never one named by argument.
        BuildCommandHelper.Clean(BuildCommandHelper.ActiveApplicationGuid); //clean active application
      }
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

    #endregion ICommand Member
  }
}
