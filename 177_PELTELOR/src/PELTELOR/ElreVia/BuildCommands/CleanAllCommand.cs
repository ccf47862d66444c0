/*
 * Implements the command that cleans every application in the primary project, from the menu or
 * from batch as "project cleanall". Name and Description switch to alternative resource strings
 * when the main window title marks a prerelease build. The batch entry point reads "--force",
 * shows an extra warning on prerelease builds, and rejects more than one argument. It then asks
 * for confirmation unless forced and calls BuildCommandHelper.CleanAll.
 */
using System;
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
  /// This command starts a clean for all applications in the project.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_clean_all.htm")]
  [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/clean_all.htm")]
  [TypeGuid("{024a0dc9-987d-42be-add4-5775c60d128a}")]
  public class CleanAllCommand : IStandardCommand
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

    /// <summary>
    /// True only when the main frame exists and its title ends with that exact suffix. Name,
    /// Description and ExecuteBatch all branch on it.
    /// </summary>
    private bool PrereleaseVersion
    {
      get { return APEnvironment.FrameForm != null && APEnvironment.FrameForm.Text.EndsWith("(PRERELEASE VERSION - NOT FOR RESALE!)"); }
    }

    public string Description
    {
      get
      {
        if (PrereleaseVersion)
          return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAll_Description_PRERELEASE");
        else
          return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAll_Description");
      }
    }

    public bool IsVisible(bool bContextMenu)
    {
      return !bContextMenu;
    }

    public string Name
    {
      get
      {
        if (PrereleaseVersion)
          return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAll_Name_PRERELEASE");
        else
          return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAll_Name");
      }
    }

    public bool Enabled
    {
      get
      {
        // Disabled while any application is logged in, or while libraries are still waiting in the
        // load queue. Otherwise it is enabled whenever a primary project is open.
        if (APEnvironment.OnlineMgr.GetLoggedInApplications(true).Length != 0) { return false; }
        else if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0) { return false; }
        else
        {
          return APEnvironment.Engine.Projects.PrimaryProject != null;
        }
      }
    }

    static readonly string[] BATCH_COMMAND = new string[] { "project", "cleanall" };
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
      }

      // The warning is shown before the argument count is checked, so a prerelease run with two
      // arguments warns and then throws.
      if (PrereleaseVersion && !bForce)
      {
        String stAdditionalMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAll_PRERELEASE_Additional_Query");
        APEnvironment.MessageService.Warning(stAdditionalMessage, "CleanAll_PRERELEASE_Additional_Query");
      }

      // At most one argument is accepted, so the only useful call is with "--force" or with
      // nothing.
      if (arguments.Length > 1)
      {
        throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
      }

      // A primary project whose path has the extension ".library", compared case-insensitively,
      // and that has no active application is cleaned without asking, as if "--force" had been
      // given.
      if (APEnvironment.Engine.Projects.PrimaryProject != null
        && String.Equals(System.IO.Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject.Path), ".library", StringComparison.OrdinalIgnoreCase)
        && APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication == Guid.Empty)
      {
        bForce = true;
      }

      PromptResult userAnswer;
      if (bForce)
      {
        // A forced run skips the prompt. It first waits until every project has finished loading,
        // because device descriptions must be present before cleaning.
        userAnswer = PromptResult.OK;
        // must wait until device descriptions are loaded
        BuildCommandHelper.EnsureAllProjectsFinishedLoading();
      }
      else
      {
        String question = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CleanAll_Query");
        // The prompt defaults to Cancel, so anything but an explicit OK leaves the project
        // untouched.
        userAnswer = APEnvironment.MessageService.Prompt(question, PromptChoice.OKCancel, PromptResult.Cancel, "CleanAll_Query");
      }

      if (userAnswer == PromptResult.OK)
      {
        BuildCommandHelper.CleanAll();
      }
    }

    public Icon SmallIcon
    {
      get { return null; }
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
