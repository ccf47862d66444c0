/*
 * Implements two code-generation commands for an application that differ only in where they
 * appear. One is visible for ordinary projects ("project generatecodeactiveapp"), the other only
 * when the primary project is a library ("project generatecodeactiveappinlib"). Both batch entry
 * points delegate to the shared static ExecuteBuildCommmand. That method resolves the application
 * GUID from an optional argument or from the active application. It then checks the application's
 * compile context for online-change code and passes that flag to BuildCommandHelper.GenerateCode.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Messages;

using _3S.ElreVia.BuildCommands;

namespace PELTELOR.ElreVia.BuildCommands
{
  /// <summary>
  /// This command starts a code generation for the active application in the primary project.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_generate_code.htm")]
  [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/Generate_code_for_application.htm")]
  [TypeGuid("{095EB048-7E69-4a49-8C7C-3B3EFB494BC5}")]
  public class GenerateCodeForActiveApplicationCommand : IStandardCommand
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
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateCodeForActiveApplication_Description"); }
    }

    public bool IsVisible(bool bContextMenu)
    {
      // Hidden for library projects, where the InLibrary variant below is shown instead. The two
      // are never visible at the same time.
      return (!bContextMenu && !BuildCommandHelper.PrimaryProjectIsLibrary);
    }

    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateCodeForActiveApplication_Name"); }
    }

    public bool Enabled
    {
      // Needs an active application and a primary project that is not a library.
      get { return BuildCommandHelper.ActiveApplicationGuid != Guid.Empty && !BuildCommandHelper.PrimaryProjectIsLibrary; }
    }

    static readonly string[] BATCH_COMMAND = new string[] { "project", "generatecodeactiveapp" };
    public void ExecuteBatch(string[] arguments)
    {
      ExecuteBuildCommmand(arguments);
    }

    /// <summary>
    /// Shared by both commands. The exceptions raised here always carry this class's BATCH_COMMAND,
    /// whichever command called it.
    /// </summary>
    internal static void ExecuteBuildCommmand(string[] arguments)
    {
      if (arguments == null)
      {
        throw new ArgumentNullException("arguments");
      }
      else if (arguments.Length > 1)
      {
        // Zero arguments select the active application. One argument must be
        // "--applicationGuid=GUID". Two or more are rejected.
        throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
      }

      Guid gActiveApplicationGuid;
      if (arguments.Length == 1)
      {
        if (arguments[0].StartsWith("--applicationGuid="))
        {
          // The 18-character prefix "--applicationGuid=" is dropped before parsing, so
          // "--applicationGuid=" followed by a GUID yields that GUID.
          gActiveApplicationGuid = new Guid(arguments[0].Substring(18));
        }
        else
        {
          throw new BatchWrongArgumentTypeException(BATCH_COMMAND, 0, "--applicationGuid=GUID");
        }
      }
      else
      {
        // Only checked in debug builds. In release builds an empty active GUID flows on to
        // GenerateCode unchanged.
        Debug.Assert(BuildCommandHelper.ApplicationName != BuildCommandHelper.NoActiveApplication);
        gActiveApplicationGuid = BuildCommandHelper.ActiveApplicationGuid;
      }
      // The flag stays false when there is no compile context for the GUID, or when the context
      // does not implement ICompileContext14.
      ICompileContext14 cc = APEnvironment.LanguageModelMgr.GetCompileContext(gActiveApplicationGuid) as ICompileContext14;
      bool bContainsOnlineCode = false;
      if (cc != null)
        bContainsOnlineCode = cc.ContainsOnlineChangeCode;
      BuildCommandHelper.GenerateCode(gActiveApplicationGuid, bContainsOnlineCode, false);
    }

    public Icon SmallIcon
    {
      // Unlike most of the other build commands, this one loads an icon from the assembly's
      // embedded resources.
      get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.BuildCommands.Resources.Build.ico"); }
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

  /// <summary>
  /// Library-project counterpart of the command above. It uses its own batch name and resource
  /// strings but runs the same generation logic.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_generate_code.htm")]
  [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/Generate_code_for_application.htm")]
  [TypeGuid("{331BBD71-97ED-4035-99A4-F64C3B78C698}")]
  public class GenerateCodeForActiveApplicationCommandInLibrary : IStandardCommand
  {
    public string[] CreateBatchArguments()
    {
      return new string[0];
    }

    public Icon LargeIcon
    {
      get { return this.SmallIcon; }
    }

    public bool IsVisible(bool bContextMenu)
    {
      // Visible only for library projects; this is the exact opposite of
      // GenerateCodeForActiveApplicationCommand.IsVisible.
      return (!bContextMenu && BuildCommandHelper.PrimaryProjectIsLibrary);
    }

    public void AddedToUI()
    {
    }

    public void RemovedFromUI()
    {
    }

    static readonly string[] BATCH_COMMAND = new string[] { "project", "generatecodeactiveappinlib" };
    public void ExecuteBatch(string[] arguments)
    {
      // Reuses the shared parser and generator, so it accepts the same "--applicationGuid="
      // argument.
      GenerateCodeForActiveApplicationCommand.ExecuteBuildCommmand(arguments);
    }

    public bool Enabled
    {
      // Needs an active application and a primary project that is a library.
      get { return BuildCommandHelper.ActiveApplicationGuid != Guid.Empty && BuildCommandHelper.PrimaryProjectIsLibrary; }
    }

    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateCodeForActiveApplicationInLibrary_Name"); }
    }

    public Icon SmallIcon
    {
#pragma warning disable CS0436 // Type conflicts with imported type
      get { return null; }
#pragma warning restore CS0436 // Type conflicts with imported type
    }

    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return BuildCommandCategory.Guid; }
    }

    public string Description
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateCodeForActiveApplicationInLibrary_Description"); }
    }

    public string ToolTipText
    {
      get { return this.Name; }
    }
  }
}
