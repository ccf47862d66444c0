/*
 * Hooks into a staged setup sequence and acts at three of its steps. Once planning completes, it
 * saves the process's command-line arguments to a text file in the working folder. When
 * installation starts, it starts a lazily created message file watcher. When installation ends, it
 * deletes that file and stops the watcher, and after a successful install or repair it rewrites a
 * date inside a per-user options file. The file path lives in a field, so the write step must run
 * before the delete step can find anything.
 */
namespace Lanrovel.Setup.Plugin.Plcd {
  public class Plugin : Lanrovel.Setup.Frame.Contracts.IPlugin {
    /// <summary>
    /// Set only by WriteCommandArgumentsFile; while it is null, DeleteCommandArgumentsFile does
    /// nothing.
    /// </summary>
    private string commandArgumentsFile;

    /// <summary>
    /// Built on first access to Value, so if Start never ran, the Stop call at the end constructs a
    /// fresh watcher just to stop it.
    /// </summary>
    private readonly System.Lazy<Lanrovel.Setup.MessageTunnel.MessageFileWatcher> messageFile =
      new System.Lazy<Lanrovel.Setup.MessageTunnel.MessageFileWatcher>(() => new Lanrovel.Setup.MessageTunnel.MessageFileWatcher());

    public string Name { get { return TextData.Title; } }
    public int Priority { get { return 10; } }

    public void OnStep1PreInitialize(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) { }
    public void OnStep2Initialized(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) { }
    public void OnStep3LicenseChange(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) { }
    public void OnStep4PlanningComplete(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) {
      WriteCommandArgumentsFile(config);
    }

    public void OnStep5StartInstall(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) {
      try {
        // A start failure is logged as an error, but setup continues.
        messageFile.Value.Start(config);
      } catch (System.Exception ex) {
        config.Log(ex.ToString(), Lanrovel.Setup.Frame.Contracts.LogLevelType.Error, false);
      }
    }
    public void OnStep6InstallationDone(Lanrovel.Setup.Frame.Contracts.ISetupConfig config, bool success) {
      // Runs whether or not installation succeeded.
      DeleteCommandArgumentsFile(config);
      try {
        messageFile.Value.Stop();
      } catch (System.Exception ex) {
        config.Log(ex.ToString(), Lanrovel.Setup.Frame.Contracts.LogLevelType.Warning, false);
      }
      // Only a successful Install or Repair edits the options file; other actions and failed runs
      // skip it.
      if (success && IsInstallOrRepair(config)) {
        SuppressSurvey(config);
      }
    }

    public void OnStep7HiddenRemoval(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) { }

    private void DeleteCommandArgumentsFile(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) {
      try {
        // If no path was recorded or the file is already gone, there is nothing to delete.
        if (string.IsNullOrEmpty(commandArgumentsFile) || !System.IO.File.Exists(commandArgumentsFile)) {
          return;
        }
        config.Log(string.Format(TextData.LogRemovingCommandArgumentsFile, commandArgumentsFile), Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
        System.IO.File.Delete(commandArgumentsFile);
      } catch (System.Exception ex) {
        config.Log(ex.ToString(), Lanrovel.Setup.Frame.Contracts.LogLevelType.Warning, false);
      }
    }

    private bool IsInstallOrRepair(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) {
      return config.BootstrapperAction == Lanrovel.Setup.Frame.Contracts.LaunchActionType.Install
        || config.BootstrapperAction == Lanrovel.Setup.Frame.Contracts.LaunchActionType.Repair;
    }

    private void SuppressSurvey(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) {
      config.Log(TextData.LogSuppressSurveyStart, Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
      var document = new System.Xml.XmlDocument();
      // The search root is the PLCDesigner folder under the user's roaming application data.
      string searchPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "PLCDesigner");
      config.Log(string.Format(TextData.LogSuppressSurveySearchPath, searchPath), Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
      try {
        // Searches every subfolder and takes the first path ending in PLCDesigner.opt, in whatever
        // order GetFiles returns. A missing search folder throws and is caught below.
        string optionFile = System.Linq.Enumerable.FirstOrDefault(
          System.IO.Directory.GetFiles(searchPath, "*.opt", System.IO.SearchOption.AllDirectories),
          file => file.EndsWith("PLCDesigner.opt"));
        if (string.IsNullOrEmpty(optionFile)) {
          config.Log(string.Format(TextData.LogSuppressSurveyNoFile, searchPath), Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
          return;
        }
        config.Log(string.Format(TextData.LogSuppressSurveyLoadFile, optionFile), Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
        document.Load(optionFile);
        // Matches DateTime-typed values in the Values dictionary of the entry keyed by this
        // identifier; only the first match is changed.
        System.Xml.XmlNode dateNode = document.SelectSingleNode("Single/Dictionary/Entry/Value/Single[Single='{717FF764-BC0D-4052-A7CF-BF5059A78206}']/Dictionary[@Name='Values']/Entry/Value/Single[@Type='System.DateTime']");
        if (dateNode == null) {
          config.Log(string.Format(TextData.LogSuppressSurveyNodeNotFound, optionFile), Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
          return;
        }
        // Pushes the stored date to the last representable year, then saves the file in place.
        dateNode.InnerText = "01/01/9999 00:00:00";
        document.Save(optionFile);
      } catch (System.Exception ex) {
        // Errors here are logged at Information level and never stop setup.
        config.Log(string.Format(TextData.LogSuppressSurveyError, ex), Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
      }
    }

    private void WriteCommandArgumentsFile(Lanrovel.Setup.Frame.Contracts.ISetupConfig config) {
      try {
        string[] args = System.Environment.GetCommandLineArgs();
        // The file name is fixed, so a later run in the same working folder overwrites the earlier
        // file.
        commandArgumentsFile = System.IO.Path.Combine(config.WorkingFolderPath, "DA65B5F1-2DAC-4E69-AA7A-5167EDCB3342.txt");
        config.Log(string.Format(TextData.LogWritingCommandArgumentsFile, args.Length, commandArgumentsFile), Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
        foreach (string arg in args) {
          config.Log(string.Format(TextData.LogWritingCommandArg, arg), Lanrovel.Setup.Frame.Contracts.LogLevelType.Information, false);
        }
        // Writes one argument per line; the first entry is the program path, as GetCommandLineArgs
        // returns it.
        System.IO.File.WriteAllLines(commandArgumentsFile, args);
      } catch (System.Exception ex) {
        config.Log(ex.ToString(), Lanrovel.Setup.Frame.Contracts.LogLevelType.Warning, false);
      }
    }
  }
}
