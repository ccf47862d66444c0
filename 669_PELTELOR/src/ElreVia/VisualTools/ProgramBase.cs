/*
 * Drives the start and lifetime of a desktop editor. RunProgram prepares Windows Forms, installs a
 * handler that reports any unhandled exception and exits with code 1, runs Startup, shows the main
 * form until it closes and then shuts the engine down. Startup takes an optional extra component
 * folder and a profile name from the command line and App.config. It then either hands control to
 * an external startup assembly, or scans plug-ins behind a wait form, asks for a profile if none
 * was named and creates the system instances behind a splash form. Subclasses supply the caption,
 * main form, config section, state GUID, picture and profile name.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Properties;
using PELTELOR.VisualStylesEditor;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualTools
{
  public abstract class ProgramBase
  {
    protected ProgramBase()
    {
      this.AppConfigAccess = new AppConfigAccess(this);
    }

    public void RunProgram()
    {
      // Shadow copying lets assembly files loaded by this domain be replaced on disk while it
      // runs.
      AppDomain.CurrentDomain.SetShadowCopyFiles();
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      this.RunEditor();
    }

    private void RunEditor()
    {
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.OnUnhandledException);
      // Startup returns false only when the user cancels profile selection; its errors end the
      // process before returning.
      if (!this.Startup())
        return;
      this.RunApplication();
      SystemInstances.Engine.Shutdown();
    }

    internal AppConfigAccess AppConfigAccess { get; private set; }

    /// <summary>
    /// The box shows the exception's message and stack trace, and the process then ends with exit
    /// code 1.
    /// </summary>
    protected void OnUnhandledException (object sender, UnhandledExceptionEventArgs e)
    {
      // The message's exception details are the exception's message and its stack trace.
      Exception exception = (Exception) e.ExceptionObject;
      MessageBox.Show(string.Format(Resources.UnhandledExceptionMsg, (object) exception.Message, (object) exception.StackTrace), this.Caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
      Environment.Exit(1);
    }

    public abstract string Caption { get; }

    protected abstract MainFormBase MainFormBase { get; }

    protected abstract string AdditionalInfoSection { get; }

    protected abstract Guid StateGuid { get; }

    protected abstract Image ImagePictureBox { get; }

    protected abstract string ProfileName { get; }

    /// <summary>
    /// When ForbidCommandLineProfile is "true" in any letter case, the name must come from
    /// StartupProfileName, and a missing one fails startup. Otherwise a profile option on the
    /// command line overrides StartupProfileName. A null or empty result makes DefaultStartup ask
    /// the user.
    /// </summary>
    private string TryDeriveProfileNameNonUI(CommandLine cmdLine)
    {
      Debug.Assert(cmdLine != null, "cmdLine != null");
      string str = (string) null;
      bool forbiddenCmdLineProfile = string.Equals(this.AppConfigAccess.GetConfigValue("Startup", "ForbidCommandLineProfile"), "true", StringComparison.OrdinalIgnoreCase);
      str = this.AppConfigAccess.GetConfigValue("Startup", "StartupProfileName");
      if (forbiddenCmdLineProfile)
      {
        if (string.IsNullOrEmpty(str))
          throw new InvalidOperationException("Missing StartupProfileName from app.config");
      }
      else
        str = cmdLine.GetOptionValue("profile") ?? str;
      return str;
    }

    private bool DefaultStartup(string optProfileName)
    {
      ProgramBase.InitComponentManager();
      string profileToInitWith = optProfileName;
      if (string.IsNullOrEmpty(profileToInitWith))
      {
        // With no profile name the user picks from every profile the component manager lists, and
        // closing the dialog with anything but OK aborts startup.
        SelectProfileDialog selectProfileDialog = new SelectProfileDialog((IEnumerable<string>) ComponentManager.Singleton.ProfileList.GetProfiles(), this.ImagePictureBox);
        if (selectProfileDialog.ShowDialog() != DialogResult.OK)
          return false;
        profileToInitWith = selectProfileDialog.Profile;
      }
      this.InitProfileAndSystemInstances(ComponentManager.Singleton.ProfileList.GetProfile(profileToInitWith));
      return true;
    }

    protected bool Startup()
    {
      try
      {
        CommandLine cmdLine = new CommandLine();
        string optionValue1 = cmdLine.GetOptionValue("additionalfolder");
        // The additionalfolder option must name an existing directory, or startup fails through
        // the catch below.
        if (!string.IsNullOrEmpty(optionValue1))
        {
          if (Directory.Exists(optionValue1))
            ComponentManager.SetAdditionalRootFolder(optionValue1);
          else
            throw new InvalidOperationException(string.Format(Resources.AdditionalFolderDoesNotExist, (object) optionValue1));
        }
        string profileNameNonUi = this.TryDeriveProfileNameNonUI(cmdLine);
        SpecificStartup specificStartup = new SpecificStartup(this);
        // A configured external startup assembly replaces the default path entirely, including
        // plug-in scanning and the profile dialog, and receives the profile name even when it is
        // null.
        if (specificStartup.ExternalAssemblyExists())
        {
          specificStartup.ExecuteExternalStartupCode(profileNameNonUi);
          return true;
        }
        return this.DefaultStartup(profileNameNonUi);
      }
      catch (Exception ex)
      {
        // Any startup failure, including a missing StartupProfileName or unknown profile, shows
        // its message and ends the process with exit code 1.
        MessageBox.Show(string.Format(Resources.CannotStartEditor, (object) ex.Message), this.Caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        Environment.Exit(1);
        return false;
      }
    }

    private void InitProfileAndSystemInstances(Profile profile)
    {
      Debug.Assert(profile != null, "profile != null");
      SplashForm splashForm = (SplashForm) null;
      try
      {
        // The UI culture is switched before the splash form appears and before any instance is
        // created.
        if (!ComponentManager.Singleton.SameStartupCultureAsOS)
          Thread.CurrentThread.CurrentUICulture = ComponentManager.Singleton.SpecificStartupCulture;
        // Version pins from App.config are merged before the profile becomes active, so instance
        // creation sees them.
        this.MergeAdditionalVersionConstraintsFromAppConfig(profile);
        ComponentManager.Singleton.SetActiveProfile(this.ProfileName, profile);
        (splashForm = new SplashForm()).Show();
        // The callback advances the splash progress for each created type from its current and
        // total counts.
        ComponentManager.Singleton.CreateSystemInstances((CreateSystemInstancesCallback) ((name, typeGuid, nCurrentType, nTotalTypes) => splashForm.ShowProgress(nCurrentType, nTotalTypes)));
        // Only an engine implementing IEngine2 receives a message service from here.
        if (SystemInstances.Engine is IEngine2 engine)
          engine.SetMessageService((IMessageService) new MessageService(this.Caption));
        SystemInstances.Engine.Initialize();
      }
      finally
      {
        // The splash hides whether initialization succeeds or throws; an exception then reaches
        // Startup's handler.
        splashForm?.Hide();
      }
    }

    private void MergeAdditionalVersionConstraintsFromAppConfig(Profile profile)
    {
      Debug.Assert(profile != null, "profile != null");
      try
      {
        if (!(ConfigurationManager.GetSection(this.AdditionalInfoSection) is NameValueCollection section))
          return;
        foreach (string allKey in section.AllKeys)
        {
          Guid targetPluginTypeGuid = Guid.Parse(allKey);
          Version version = Version.Parse(section[allKey]);
          profile.SetVersionConstraint(targetPluginTypeGuid, (VersionConstraint) new ExactVersionConstraint(version));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(string.Format(Resources.StartupImpossibleDueToInconsistentAppConfig, (object) ex.Message), this.Caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        Environment.Exit(2);
      }
    }

    private static void InitComponentManager()
    {
      // The new instance is not kept here; later steps reach the manager only through
      // ComponentManager.Singleton.
      new ComponentManager();
      ProgramBase.ShowWaitFormAndInitComponentManager();
    }

    private static void ShowWaitFormAndInitComponentManager()
    {
      PleaseWaitForm pleaseWaitForm = (PleaseWaitForm) null;
      try
      {
        (pleaseWaitForm = new PleaseWaitForm()).Show();
        // The plug-in cache is built on a worker thread while this thread pumps messages with
        // DoEvents, keeping the wait form responsive until the worker ends.
        Thread thread = new Thread(new ThreadStart(ProgramBase.InitializeComponentManager));
        thread.Name = "Initialize Component Manager";
        thread.Start();
        while (thread.IsAlive)
          Application.DoEvents();
      }
      finally
      {
        pleaseWaitForm?.Close();
      }
    }

    protected void RunApplication()
    {
      MainFormBase mainFormBase = this.MainFormBase;
      // Loading precedes restoring the main form's position, and storing its final state precedes
      // saving all dialog states.
      OptionsHelper.Instance.LoadDialogStates();
      DialogHelper.RestoreStateWithPosition((Form) mainFormBase, this.StateGuid);
      ((Form) mainFormBase).Activate();
      ((Control) mainFormBase).BringToFront();
      Application.Run((Form) mainFormBase);
      DialogHelper.StoreState((Form) mainFormBase, this.StateGuid);
      OptionsHelper.Instance.SaveDialogStates();
    }

    /// <summary>
    /// Runs on the worker thread. If the plug-in cache requires a restart, the program relaunches
    /// its own executable with the command line rebuilt, then exits with code 0. For example,
    /// option profile=Main and switch debug give ' --profile="Main" --debug'. A failure while
    /// rebuilding leaves a shorter argument list rather than stopping the restart.
    /// </summary>
    private static void InitializeComponentManager()
    {
      bool restartRequired;
      ComponentManager.Singleton.InitializePlugInCache((InitializePlugInCacheCallback) null, out restartRequired);
      if (!restartRequired)
        return;
      StringBuilder stringBuilder = new StringBuilder();
      try
      {
        CommandLine commandLine = new CommandLine();
        if (commandLine.Options != null)
        {
          foreach (string option in commandLine.Options)
            stringBuilder.AppendFormat(" --{0}=\"{1}\"", (object) option, (object) commandLine.GetOptionValue(option));
        }
        if (commandLine.Switches != null)
        {
          foreach (string str in commandLine.Switches)
            stringBuilder.AppendFormat(" --{0}", (object) str);
        }
        if (commandLine.Subjects != null)
        {
          foreach (string subject in commandLine.Subjects)
            stringBuilder.AppendFormat(" \"{0}\"", (object) subject);
        }
      }
      catch
      {
      }
      Process.Start(Application.ExecutablePath, stringBuilder.ToString());
      Environment.Exit(0);
    }
  }
}
