/*
 * Gathers diagnostics after an exception into temporary files and then either hands them to an
 * external mail sender or saves them as a zip archive. The constructor writes the exception chain
 * and a component version list to temp files at once, and it may also export an installation
 * configuration. SetOptions records the user's description and choices, and Process then chooses
 * between sending and saving. Both paths build the zip through CreateBugReportArchive, which packs
 * the temp files and, on request, the primary project file. Dispose or the finalizer deletes the
 * temp files, so the archive has to be built before disposing.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;

namespace PELTELOR.ElreVia.Main
{
  [SuppressMessage(
    "Critical Code Smell",
    "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
    Justification = "This is old code, we shouldn't change the structure of it.")]

  public class BugReport: IDisposable
  {
    /// <summary>
    /// Temp path of the exception text; it is created in the constructor, packed as "Exception.txt"
    /// and deleted in Dispose.
    /// </summary>
    private readonly string _stExceptionFile;
    private readonly string _stVersionsFile;

    /// <summary>
    /// Goes into the mail's Description; it stays empty until SetOptions is called.
    /// </summary>
    string _stUserDescription = string.Empty;
    /// <summary>
    /// Stays null when the service cannot be created or the export fails; CreateBugReportArchive
    /// and Dispose check for that before using it.
    /// </summary>
    private readonly string _stInstallationConfigurationFile;

    /// <summary>
    /// Read by Process; it is reset to false when sending fails so that the retry falls through to
    /// saving.
    /// </summary>
    bool _bSend = false;
    bool _bIncludeProject = false;
    bool _bDisposed = false;

    #region Constructor / Destructor
    /// <summary>
    /// Erzeuge ein neues Bug-Report-Objekt
    /// </summary>
    /// <param name="ex">Tritt-die-Exception-auf</param>
    /// <param name="componentMgr">Application-Components</param>
    public BugReport(System.Exception ex, ComponentManager componentMgr)
    {
      // Both arguments are checked before any temp file is written, so a null argument leaves
      // nothing behind on disk.
      if (ex == null)
        throw new ArgumentNullException("ex");
      if (componentMgr == null)
        throw new ArgumentNullException("componentMgr");

      // The exception and version files are written here, before any option is set, so they show
      // the state at the time the report object was built.
      _stExceptionFile = CreateExceptionFile(ex);
      _stVersionsFile = CreateVersionsFile(componentMgr);

      // Any failure while looking up or exporting the installation configuration is swallowed, so
      // the report still works with just the two text files.
      try
      {
        var installationConfigurationService =
          componentMgr.TryCreateInstance<ELREVIA.InstallerIntegration.IInstallationConfigurationService>(Guid.Parse("096AA32C-D0F6-404A-9B72-71885449040E"));
        if (installationConfigurationService != null)
        {
          _stInstallationConfigurationFile = CreateInstallationConfigurationFile(installationConfigurationService);
        }
      }
      catch
      {
        //Never throw error in this case
      }
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~BugReport()
    {
      // The finalizer path does the same file deletion as Dispose; it only touches the file
      // system, not other managed objects.
      Dispose(false);
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="bDisposing">true if disposing, false if finalizing</param>    
    private void Dispose(bool bDisposing)
    {
      // The flag makes a second Dispose call, or the finalizer after a missed Dispose, do nothing.
      if (!_bDisposed)
      {
        if (File.Exists(_stExceptionFile))
          File.Delete(_stExceptionFile);
        if (File.Exists(_stVersionsFile))
          File.Delete(_stVersionsFile);
        // File.Exists returns false for a null path, so a missing configuration export is skipped
        // without an exception.
        if (File.Exists(_stInstallationConfigurationFile))
          File.Delete(_stInstallationConfigurationFile);

        _bDisposed = true;
      }
    }
    #endregion

    #region Administration
    /// <summary>
    /// Setze die Optionen, wie das Report-File erzeugt und gesendet werden soll.
    /// </summary>
    /// <param name="stUserDescription">Bschreibung des Benutzers</param>
    /// <param name="bSend">Versenden des Reports gewünscht</param>
    /// <param name="bIncludeProject">inkludieren des aktuellen Projekts</param>
    public void SetOptions(string stUserDescription, bool bSend, bool bIncludeProject)
    {
      // A null description is rejected, while an empty string is accepted.
      _stUserDescription = stUserDescription ?? throw new ArgumentNullException("stUserDescription");
      _bSend = bSend;
      _bIncludeProject = bIncludeProject;
    }

    /// <summary>
    /// Senden/Speichern des Berichts
    /// </summary>
    /// <param name="autoSaveCrashReport">Bericht automatisch im Crash-Report-Ordner speichern?</param>
    public void Process(bool autoSaveCrashReport = false)
    {
      // Passing true for autoSaveCrashReport overrides the send wish: the report is then always
      // saved to the crash folder without any dialog.
      if (_bSend && !autoSaveCrashReport)
      {
        try
        {
          SendTo("Lanrovel SE - Technical Support", "support@vendor.example");
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

          // Clearing the flag before the recursive call makes that call take the save branch, so
          // the user gets the save dialog instead of losing the report; the recursion goes only
          // one level deep.
          _bSend = false;
          Process(false);
        }
      }
      else
      {
        try
        {
          // Errors from saving are only shown to the user and are not retried.
          Save(autoSaveCrashReport);
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    /// <summary>
    /// Speichere BugReport File
    /// </summary>
    /// <param name="autoSaveCrashReport">automatisch im Crash-Report-Ordner speichern</param>
    void Save(bool autoSaveCrashReport = false)
    {
      string crashReportFilePath = null;
      if (autoSaveCrashReport)
      {
        //auto save crash report in the predefined folder

        string timestamp = DateTime.Now.ToString("yyyyMMdd-HHmmss");

        // The process id goes into the file name so that two crashes in the same second from
        // different processes get distinct archives, for example
        // CrashReport_<yyyyMMdd-HHmmss>_4120.zip.
        int processId = System.Diagnostics.Process.GetCurrentProcess().Id;

        // The folder under CommonApplicationData is created on first use, so the first auto-save
        // on a machine also works.
        string AutomationToolAppDataCrashReportsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AP", "CrashReports");

        if (!Directory.Exists(AutomationToolAppDataCrashReportsPath))
        {
          Directory.CreateDirectory(AutomationToolAppDataCrashReportsPath);
        }

        crashReportFilePath = Path.Combine(AutomationToolAppDataCrashReportsPath, string.Format("CrashReport_{0}_{1}.zip", timestamp, processId));
      }
      else
      {
        //prompt user with save dialog

        var saveFileDialog = new SaveFileDialog();

        saveFileDialog.DefaultExt = ".zip";
        saveFileDialog.Filter = "Bugreport archives (*.zip)|*.zip|All files (*.*)|*.*";
        saveFileDialog.Title = "Save Bugreport";

        // If the dialog is cancelled the path stays null and no archive is written.
        if (saveFileDialog.ShowDialog() == DialogResult.OK)
        {
          crashReportFilePath = saveFileDialog.FileName;
        }
      }

      if (crashReportFilePath != null)
      {
        CreateBugReportArchive(crashReportFilePath);
      }
    }

    /// <summary>
    /// Returns only a path, not a file: a random name in the temp folder whose extension is
    /// replaced, for example "k3x9q1ab.tmp" with ".zip" becomes "k3x9q1ab.zip".
    /// </summary>
    string GetTempFile(string extension)
    {
      string tempFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      return Path.ChangeExtension(tempFileName, extension);
    }

    /// <summary>
    /// Versende BugReport Mail
    /// </summary>
    /// <param name="stName">Empfänger Name</param>
    /// <param name="stAddress">Empfänger E-Mail-Adresse</param>
    void SendTo(string stName, string stAddress)
    {
      // The archive is first built at a temp path; the finally block below deletes it whether or
      // not sending succeeds.
      string zipFileToSend = CreateBugReportArchive(GetTempFile(".zip"));
      // The sender executable is looked up through the ComponentManager singleton, not through the
      // manager passed to the constructor.
      string senderExe = Path.Combine(ComponentManager.Singleton.Common32Folder, "SendBugReport.exe");

      // create the send mail data
      var sendMailData = new SendMailData
      {
        Name = stName,
        Address = stAddress,
        Description = _stUserDescription,
        AttachmentPath = zipFileToSend,
        Subject = "Lanrovel Bug Report",
        AttachmentName = "BugReport.zip"
      };

      // create the xml serializer
      var serializer = new XmlSerializer(typeof(SendMailData));

      // create a xml file with the data
      string stSendMailFile = GetTempFile(".xml");
      // The stream is closed before the sender process starts, so the XML is fully written when
      // the sender reads it.
      FileStream fs = File.Create(stSendMailFile);
      serializer.Serialize(fs, sendMailData);
      fs.Close();

      // The path is quoted so that spaces in the temp folder stay part of a single argument.
      string arguments = $"\"{stSendMailFile}\"";

      // call EXE
      try
      {
        var p = System.Diagnostics.Process.Start(new ProcessStartInfo(senderExe, arguments) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true });
        // Reading the redirected output to the end before WaitForExit avoids a hang when the child
        // fills its output pipe.
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        // A non-zero exit code turns the sender's output into the exception message, which Process
        // shows before falling back to saving.
        if (p.ExitCode != 0)
          throw new ApplicationException(output);
      }
      finally
      {
        if (File.Exists(zipFileToSend))
          File.Delete(zipFileToSend);
        if (File.Exists(stSendMailFile))
          File.Delete(stSendMailFile);
      }
    }

    /// <summary>
    /// Erzeuge BugReport im ZIP-File Format
    /// </summary>
    /// <returns>Der Dateiname</returns>
    string CreateBugReportArchive(string fileName)
    {
      // The two lists are parallel: entry i of the sources is stored in the zip under entry i of
      // the relative target names.
      var source = new List<string>();
      source.Add(_stExceptionFile);
      source.Add(_stVersionsFile);

      var relativeTargetsPaths = new List<string>();
      relativeTargetsPaths.Add("Exception.txt");
      relativeTargetsPaths.Add("Versions.txt");

      // Check if an active project exists and can be added to the report:
      if (_bIncludeProject
        && SystemInstances.EngineOrNull != null
        && SystemInstances.Engine.Projects.PrimaryProject != null
        && File.Exists(SystemInstances.Engine.Projects.PrimaryProject.Path))
      {
        // The project file is added under its own file name only when the option is set, an engine
        // and primary project exist, and the file is on disk.
        source.Add(SystemInstances.Engine.Projects.PrimaryProject.Path);
        relativeTargetsPaths.Add(Path.GetFileName(SystemInstances.Engine.Projects.PrimaryProject.Path));
      }

      // Add the installation configuration if available and valid:
      if (!string.IsNullOrEmpty(_stInstallationConfigurationFile) && AuthFile.Exists(_stInstallationConfigurationFile))
      {
        // The exported configuration has no extension of its own; the entry name in the zip gives
        // it one.
        source.Add(_stInstallationConfigurationFile);
        relativeTargetsPaths.Add("installation.installation-config");
      }

      // The archive is written to the path that was passed in, and that same path is returned so
      // SendTo can attach it.
      AuthFile.PackIntoZip(fileName, source.ToArray(), relativeTargetsPaths.ToArray(), 9);

      return fileName;
    }

    /// <summary>
    /// Erstellen des Exception-Files
    /// </summary>
    /// <returns>Pfad zur Exception-Datei</returns>
    static string CreateExceptionFile(Exception ex)
    {
      Debug.Assert(ex != null);

      StreamWriter writer = null;
      try
      {
        // Path.GetTempFileName already creates an empty file, which File.CreateText then
        // overwrites.
        string stExceptionFile = Path.GetTempFileName();

        writer = File.CreateText(stExceptionFile);
        writer.WriteLine("--------------------------------------------------------------------------------");
        writer.WriteLine(" Lanrovel Exception File ");
        writer.WriteLine(" Created at: {0} {1}", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
        writer.WriteLine("--------------------------------------------------------------------------------");
        // Each pass writes the information for the current exception, then moves on to its inner
        // exception until none is left.
        while (ex != null)
        {
          writer.Write(GetExceptionInfo(ex));
          writer.WriteLine("- - - - - - - - - -");
          ex = ex.InnerException;
        }

        return stExceptionFile;
      }
      finally
      {
        // The writer is closed even when writing throws; the exception still propagates out of the
        // constructor.
        if (writer != null)
          writer.Close();
      }
    }

    /// <summary>
    /// Erzeuge die Exception Information
    /// </summary>
    static string GetExceptionInfo(Exception ex)
    {
      Debug.Assert(ex != null);

      string stStackTrace = string.Empty;
      // StackTrace is null for an exception that was never thrown, and the block then prints an
      // empty trace.
      if (ex.StackTrace != null)
      {
        stStackTrace = "   " + ex.StackTrace.Trim();
      }

      var stringBuilder = new StringBuilder();

      // The assembly-qualified name records the assembly identity along with the type, which helps
      // tell apart plug-in versions loaded side by side.
      stringBuilder.AppendFormat("Type:       {0}" + Environment.NewLine, ex.GetType().AssemblyQualifiedName);
      stringBuilder.AppendFormat("Message:    {0}" + Environment.NewLine, ex.Message);
      stringBuilder.AppendFormat("Source:     {0}" + Environment.NewLine, ex.Source);
      stringBuilder.AppendFormat("Stack trace:" + Environment.NewLine + "{0}" + Environment.NewLine, stStackTrace);

      // Loader exceptions are listed only for the exception passed in, not for the inner
      // exceptions handled in the loop below.
      AppendLoaderExceptions(ex, stringBuilder);

      while (ex.InnerException != null)
      {
        ex = ex.InnerException;
        stStackTrace = string.Empty;
        if (ex.StackTrace != null)
        {
          stStackTrace = "   " + ex.StackTrace.Trim();
        }

        stringBuilder.Append(Environment.NewLine + "- - - - - - - - - -");
        stringBuilder.Append(Environment.NewLine + "InnerException:" + Environment.NewLine);
        stringBuilder.AppendFormat("Type:       {0}" + Environment.NewLine, ex.GetType().AssemblyQualifiedName);
        stringBuilder.AppendFormat("Message:    {0}" + Environment.NewLine, ex.Message);
        stringBuilder.AppendFormat("Source:     {0}" + Environment.NewLine, ex.Source);
        stringBuilder.AppendFormat("Stack trace:" + Environment.NewLine + "{0}" + Environment.NewLine, stStackTrace);
      }

      return stringBuilder.ToString();
    }

    /// <summary>
    /// For a ReflectionTypeLoadException, each loader exception is formatted through
    /// GetExceptionInfo, so its own inner exceptions also appear in the text.
    /// </summary>
    private static void AppendLoaderExceptions(Exception ex, StringBuilder result)
    {
      var reflectionTypeLoadException = ex as ReflectionTypeLoadException;

      if (reflectionTypeLoadException != null
        && reflectionTypeLoadException.LoaderExceptions != null
        && reflectionTypeLoadException.LoaderExceptions.Any())
      {
        result.AppendLine("Loader Exceptions");

        foreach (var loaderException in reflectionTypeLoadException.LoaderExceptions)
        {
          result.AppendLine(GetExceptionInfo(loaderException));
        }
      }
    }

    /// <summary>
    /// Erstelle File mit Versionsinformation über alle Lanrovel-Komponenten
    /// </summary>
    /// <returns>Pfad zu Versionsinformation-Datei</returns>
    static string CreateVersionsFile(ComponentManager componentMgr)
    {
      Debug.Assert(componentMgr != null);

      StreamWriter writer = null;
      try
      {
        string stVersionsFile = Path.GetTempFileName();

        writer = File.CreateText(stVersionsFile);
        writer.WriteLine("--------------------------------------------------------------------------------");
        writer.WriteLine(" Lanrovel Versions File ");
        writer.WriteLine(" Created at: {0} {1}", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
        writer.WriteLine("--------------------------------------------------------------------------------");
        writer.WriteLine(TabbedOutput("Startup profile:", componentMgr.ActiveProfileName));
        writer.WriteLine(TabbedOutput("OS version:", Environment.OSVersion.ToString()));
        writer.WriteLine(TabbedOutput(".NET version:", Environment.Version.ToString()));
        writer.WriteLine("- - - - - - - - - -");
        // Keyed by plug-in title, so the version list comes out sorted by title; if a title
        // appears twice, Add throws and the catch below drops the second plug-in.
        SortedDictionary<string, string> SortedProductVersions = new SortedDictionary<string, string>();
        foreach (Guid guid in componentMgr.PlugInCache.GetPlugInsFast())
        {
          try
          {
            IEnumerable<Version> versions = componentMgr.PlugInCache.GetPlugInVersionsFast(guid);
            VersionConstraint constraint = componentMgr.ActiveProfile.GetVersionConstraint(guid);
            // Plug-ins with no known versions or no constraint in the active profile are left out
            // of the list.
            if (versions == null || constraint == null)
            {
              continue;
            }

            // The profile's constraint picks which of the available versions is reported; if it
            // matches none, the plug-in is skipped.
            Version ver = constraint.FindVersionFast(versions);
            if (ver == null)
            {
              continue;
            }

            PlugInName name = new PlugInName(guid, ver);

            PlugInInformation info = componentMgr.PlugInCache.GetPlugInInformation(name);
            SortedProductVersions.Add(info.Title, ver.ToString());
          }
          catch
          {
            //in some cases this info crashes as well (missing registry value)
            //There is not really much we can do about the error
          }

        }
        foreach (string key in SortedProductVersions.Keys)
        {
          writer.WriteLine(TabbedOutput(key, SortedProductVersions[key]));
        }
        return stVersionsFile;
      }
      finally
      {
        if (writer != null)
          writer.Close();
      }
    }

    /// <summary>
    /// Creates the installation configuration file by exporting it from the IInstallationConfigurationService
    /// </summary>
    /// <param name="installationConfigurationService">The installation configuration service</param>
    /// <returns>The path to the *.installation-config file or null if the exporting failed</returns>
    private string CreateInstallationConfigurationFile(ELREVIA.InstallerIntegration.IInstallationConfigurationService installationConfigurationService)
    {
      try
      {
        // The exported text goes to a random temp name; when this fails, null is returned and the
        // constructor leaves the field unset.
        var serialzedInstallationConfig = installationConfigurationService.GetSerializedInstallationConfiguration();

        var tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        AuthFile.WriteAllText(tempFile, serialzedInstallationConfig);

        return tempFile;
      }
      catch
      {
        //Never throw error in this case
        return null;
      }
    }

    /// <summary>
    /// Erzwinge eine einheitliche Ausgabe im Support File.
    /// </summary>
    /// <param name="st1">Linker Teil</param>
    /// <param name="st2">Rechter Teil</param>
    static string TabbedOutput(string st1, string st2)
    {
      StringBuilder stLine = new StringBuilder();
      stLine.Append(st1);
      stLine.Append(' ');
      // The label is padded with dots to 49 characters so that values line up: "OS version:" plus
      // a space is 12 characters, then 37 dots follow, then a space and the value. A label of 48
      // characters or more gets no dots at all.
      while (stLine.Length < 49)
        stLine.Append('.');
      stLine.Append(' ');
      stLine.Append(st2);
      return stLine.ToString();
    }
    #endregion Administration

    /// <summary>
    /// Das zu versendende Mail-Datum
    /// </summary>
    [Serializable()]
    public class SendMailData
    {
      /// <summary>
      /// erzeugen von sendbug report
      /// </summary>
      public SendMailData()
      {
      }

      /// <summary>
      /// Name des Empfängers.
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Adresse des Empfängers.
      /// </summary>
      public string Address { get; set; }

      /// <summary>
      /// Beschreibung des Problems
      /// </summary>
      public string Description { get; set; }

      /// <summary>
      /// Betreff
      /// </summary>
      public string Subject { get; set; }

      /// <summary>
      /// Dateiname des Anhangs.
      /// </summary>
      public string AttachmentName { get; set; }

      /// <summary>
      /// Pfad zum Anhang.
      /// </summary>
      public string AttachmentPath { get; set; }
    }
  }
}
