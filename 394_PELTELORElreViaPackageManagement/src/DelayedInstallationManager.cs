/*
 * Queues package installations and uninstallations that must be deferred, stores them as a
 * checksummed XML file under the common application data folder, and later hands them to an
 * elevated PackageManager.exe. Each save, remove or query call reads the whole file, changes the
 * in-memory DelayedInstallationContexts and writes it back. All of these calls share one file
 * path, computed once per process. FinalizeDelayedInstallations consumes the queue: it runs the
 * uninstall pass and waits for it, then starts the install pass, or deletes the queue when nothing
 * is left to install.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.PackageManagement
{
  [TypeGuid("{D8FE33BE-14C1-4CC3-8CE7-8B4332379B2C}")]
  public class DelayedInstallationManager : IDelayedPackageInstallationManager2
  {
    private const string CMDLINE_OPTION_DELAYED_INSTALL = "performDelayedInstall";
    private const string CMDLINE_OPTION_DELAYED_UNINSTALL = "performDelayedUninstall";
    private const string CMDLINE_OPTION_CALLINGPROCESSID = "callingProcessId";

    /// <summary>
    /// Caches the result of GetInstallationIdFileName. A null result is not kept, so a failed
    /// computation is retried on the next access.
    /// </summary>
    private static string s_ContextFileName = null;
    private static string FileName
    {
      get
      {
        if (s_ContextFileName == null)
          s_ContextFileName = GetInstallationIdFileName();
        return s_ContextFileName;
      }
    }

    /// <summary>
    /// Deletes the queue folder recursively, but only when the queue file is absent, so a pending
    /// queue is never removed here.
    /// </summary>
    public static void Cleanup()
    {
      string folder = LongPath.GetDirectoryName(FileName);
      if (!LongPathFile.Exists(FileName) && LongPathDirectory.Exists(folder))
        LongPathDirectory.Delete(folder, true, false, false, false);
    }

    /// <summary>
    /// Running processes are checked only when the queue was recorded by an application in the same
    /// directory as the current entry assembly. A null assembly name or an unset recorded path
    /// skips the check, and the caller then returns without finalizing.
    /// </summary>
    private static bool ShouldCheckForRunningProcesses(AssemblyName assemblyName, DelayedInstallationContexts delayedInstallationContexts, Assembly entryAssembly)
    {
      if (assemblyName == null || delayedInstallationContexts.EntryAssemblyPath == null) return false;
      var result = LongPath.GetDirectoryName(entryAssembly.Location).Equals(delayedInstallationContexts.EntryAssemblyPath, StringComparison.OrdinalIgnoreCase);
      return result;
    }

    /// <summary>
    /// Selects processes whose main module sits in the recorded application directory, leaving out
    /// the process id passed on the command line. A null directory never matches.
    /// </summary>
    private static Process[] GetCurrentlyRunningProcesses(DelayedInstallationContexts delayedInstallationContexts, int callingId)
    {
      return Process.GetProcesses().Where(process => LongPath.GetDirectoryName(process.GetMainModuleFileName(1024))?.Equals(delayedInstallationContexts.EntryAssemblyPath, StringComparison.OrdinalIgnoreCase) == true 
        && callingId != process.Id).ToArray();
    }

    public static void FinalizeDelayedInstallations()
    {
      Assembly entryAssembly = Assembly.GetEntryAssembly();
      var assemblyName = entryAssembly?.GetName();

      // A missing or unreadable queue means there is nothing to finalize.
      DelayedInstallationContexts contexts = ReadContexts();
      if (contexts == null) return;

      CommandLine cmd = new CommandLine();
      int callingIdTemp = -1;
      // If the option is missing or not numeric, the id ends up 0, because TryParse writes 0 on
      // failure. The initial -1 is always overwritten.
      int.TryParse(cmd.GetOptionValue(CMDLINE_OPTION_CALLINGPROCESSID), out callingIdTemp);

      Process[] currentProcesses = null;
      if (ShouldCheckForRunningProcesses(assemblyName, contexts, entryAssembly))
      {
        currentProcesses = GetCurrentlyRunningProcesses(contexts, callingIdTemp);
      }
      // Finalization continues only when the check ran and found at most one process from the
      // application directory, for example the current one. A second running instance defers the
      // work.
      if (currentProcesses == null || currentProcesses.Length > 1) return;

      // A missing package manager throws instead of skipping, so the queue file stays on disk.
      string stPackageManager = LongPath.Combine(ComponentManager.Singleton.CommonFolder, "PackageManager.exe");
      if (!LongPathFile.Exists(stPackageManager))
        throw new System.NotSupportedException("Could not finalize package installations. Error: Package manager process "
        + stPackageManager + " not found.");
      string tempFileName = null;
      try
      {
        // User environment variables reach the elevated process through a temp file. If
        // userVariables names an existing file, that file is copied; if the option is absent, the
        // current variables are serialized; if it names a missing file, no file is passed.
        // Failures are ignored and simply leave no file.
        string userVariablesFile = cmd.GetOptionValue("userVariables");
        if (AuthFile.Exists(userVariablesFile))
        {
          tempFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
          AuthFile.Copy(userVariablesFile, tempFileName);
        }
        else if (string.IsNullOrEmpty(userVariablesFile))
        {
          tempFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
          EnvironmentVariables.SerializeUserEnvironmentVariables(tempFileName);
        }
      }
      catch
      {
        // ignore
      }
      
      // Uninstallations run first and the call waits for them, so the install pass starts only
      // after they end.
      if (contexts.Contexts.Any(p => !p.Installation))
      {
        PerformUninstallation(stPackageManager, callingIdTemp, tempFileName);
      }
      if (contexts.Contexts.Any(p => p.Installation))
      {
        PerformInstallation(stPackageManager, callingIdTemp, tempFileName);
      }
      else
      {
        // With nothing to install, the queue file and its folder are removed here. Otherwise the
        // file is left for the launched installer, which gets its path.
        try
        {
          LongPathFile.Delete(FileName, false, false);
          Cleanup();
        }
        catch
        {
          // ignore
        }
      }
    }

    static void PerformUninstallation(string executablePath, int callingId, string userEnvironmentVariablesFile)
    {
      PerformAction(executablePath, CMDLINE_OPTION_DELAYED_UNINSTALL, callingId, userEnvironmentVariablesFile);
    }

    static void PerformInstallation(string executablePath, int callingId, string userEnvironmentVariablesFile)
    {
      PerformAction(executablePath, CMDLINE_OPTION_DELAYED_INSTALL, callingId, userEnvironmentVariablesFile);
    }

    static void PerformAction(string executablePath, string actionParameter, int callingId, string userEnvironmentVariablesFile)
    {
      // For profile P, the result looks like: --profile="P" --performDelayedInstall="<queue file>"
      // --callingProcessId="<own id>; <calling id>", optionally followed by --additionalfolder and
      // --userVariables.
      StringBuilder revisedArgumentsForSetup = new StringBuilder();
      revisedArgumentsForSetup.AppendFormat(" --profile=\"{0}\"", APEnvironment.ProfileName);
      revisedArgumentsForSetup.Append(" --" + actionParameter + "=\"" + FileName + "\"");
      if (!string.IsNullOrEmpty(ComponentManager.Singleton.AdditionalRootFolder))
        revisedArgumentsForSetup.AppendFormat(" --additionalfolder=\"{0}\"", ComponentManager.Singleton.AdditionalRootFolder);
      revisedArgumentsForSetup.AppendFormat(" --callingProcessId=\"{0}\"", String.Format("{0}; {1}", Process.GetCurrentProcess().Id, callingId));
      if (!string.IsNullOrEmpty(userEnvironmentVariablesFile))
        revisedArgumentsForSetup.Append(" --userVariables=\"" + userEnvironmentVariablesFile + "\"");
      // The runas verb asks the shell to start the package manager with elevation.
      var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
      {
        Verb = "runas",
        FileName = executablePath,
        Arguments = revisedArgumentsForSetup.ToString(),
      });
      // Only uninstallation blocks until the child exits; installation returns right after
      // starting it.
      if (actionParameter == CMDLINE_OPTION_DELAYED_UNINSTALL)
      {
        process.WaitForExit();
      }
    }

    #region IDelayedPackageInstallationManager Members

    public void SaveContextForDelayedInstallation(string packagePath, IPackageInstallationContext context, bool installation)
    {
      SaveContextForDelayedInstallation(packagePath, context, installation, null);
    }

    public IDelayedInstallationContexts LoadContextsForDelayedInstallation()
    {
      return ReadContexts();
    }

    #endregion

    #region IDelayedPackageInstallationManager2

    public void SaveContextForDelayedInstallation(string packagePath, IPackageInstallationContext context, bool installation, IEnumerable<IAcceptedPackageSignature> acceptedPackageSignatures)
    {
      // Creates the queue folder on first use so the file can be written.
      string folder = LongPath.GetDirectoryName(FileName);
      if (!LongPathDirectory.Exists(folder))
        LongPathDirectory.CreateDirectory(folder, true, false);
      DelayedInstallationContexts contexts = null;
      if (!LongPathFile.Exists(FileName))
        contexts = new DelayedInstallationContexts();
      else
        contexts = ReadContexts() ?? new DelayedInstallationContexts();
      // If a package with the same id and version is already queued, for either direction, it is
      // left alone and this request is dropped.
      if (contexts.Contexts.Any(dc => dc.Id == context.Package.Id && dc.Version == context.Package.Version))
      {
        return;
      }
      string newPackagePath = packagePath;
      // The package's folder is compared with the current user's temp folder, case-sensitively.
      // GetTempPath ends with a separator, so GetDirectoryName yields the temp folder itself. On a
      // match, the package is copied next to the queue file, overwriting any file of the same
      // name, and the copy is queued instead.
      string currentUserTemp = LongPath.GetDirectoryName(System.IO.Path.GetTempPath());
      string newPackageTemp = LongPath.GetDirectoryName(newPackagePath);
      if (currentUserTemp.Equals(newPackageTemp)) // saved to the wrong temp
      {
        newPackagePath = LongPath.Combine(LongPath.GetDirectoryName(FileName), LongPath.GetFileName(newPackagePath));
        LongPathFile.Copy(packagePath, newPackagePath, true);
      }

      // AddContext throws when the queue belongs to another application directory; the file is
      // then not rewritten.
      contexts.AddContext(newPackagePath, context, installation, acceptedPackageSignatures);
      WriteContexts(contexts);
    }

    public void RemoveContextFromDelayedInstallation(Guid id, Version version, bool installation)
    {
      if (!LongPathFile.Exists(FileName))
        return;
      var contexts = ReadContexts();
      if(contexts != null)
      {
        contexts.RemoveContext(id, version, installation);
        // Removing the last entry deletes the queue file instead of writing an empty list. The
        // folder stays until Cleanup.
        if (contexts.Contexts.Count == 0)
        {
          LongPathFile.Delete(FileName, false, false);
          return;
        }
        WriteContexts(contexts);
      }
    }

    public bool IsPendingDelayedInstallation(Guid id, Version version, bool installation)
    {
      if (!LongPathFile.Exists(FileName))
        return false;
      // Id, version and direction must all match, unlike the duplicate check in
      // SaveContextForDelayedInstallation, which ignores direction.
      return ReadContexts()?.Contexts?.Any(c => c.Id == id && (c.Version == version) && (c.Installation == installation)) == true;
    }

    #endregion

    private static void WriteContexts(DelayedInstallationContexts contexts)
    {
      // The XML is serialized to memory first and then written through ChecksumStreamHelper, in
      // the form ReadContexts reads back.
      using (AuthFileStream file = new AuthFileStream(FileName, FileMode.Create))
      {
        using (var tempFile = new ChunkedMemoryStream())
        {
          var x = new XmlSerializer(typeof(DelayedInstallationContexts));
          x.Serialize(tempFile, contexts);
          // Rewinding lets the helper read the serialized XML from its start.
          tempFile.Position = 0;
          
          // The file is opened with Create, so any existing content is truncated.
          ChecksumStreamHelper.SaveChecksumStream(tempFile, file);
        }
      }
    }

    private static DelayedInstallationContexts ReadContexts()
    {
      try
      {
        if (LongPathFile.Exists(FileName))
        {
          using (AuthFileStream inputFile = LongPathFile.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.None))
          {
            // Any failure, whether wrong magic, checksum loading or XML errors, is caught below
            // and yields null, so callers treat a damaged queue like an absent one.
            if (!ChecksumStreamHelper.IsMatchingMagic(inputFile))
              throw new InvalidOperationException("Wrong file magic for delayed package installation file!");

            using (ChunkedMemoryStream workingCopy = new ChunkedMemoryStream())
            {
              ChecksumStreamHelper.LoadChecksumStream(inputFile, workingCopy);
              var x = new XmlSerializer(typeof(DelayedInstallationContexts));
              return x.Deserialize(workingCopy) as DelayedInstallationContexts;
            }
          }
        }
        return null;
      }
      catch
      {
        return null;
      }
    }
    private static string GetInstallationIdFileName()
    {
      try
      {
        // For a root folder C:\Apps\Tool, the name is Tool-H1-H2.xml, where H1 is the hex hash of
        // "c:\apps" and H2 the hex hash of the profile name. The file goes in <common app
        // data>\<product path component>\Packages. Lowercasing and slash replacement make
        // differently spelled parents hash alike; the last segment keeps its case.
        String stAppDataPath = APEnvironment.SandboxService.CommonAppDataPath;
        var stRootFolder = ComponentManager.Singleton.RootFolder;
        // "(root)" stands in when the root folder yields no parent or no name.
        var parent = LongPath.GetDirectoryName(stRootFolder) ?? "(root)";
        var test = LongPath.GetFileName(stRootFolder) ?? "(root)";
        var stRootFolderParentNormalized = parent.ToLowerInvariant().Replace('/', '\\');
        var stRootFolderLastChildNormalized = test;
        var stDelayedInstallationFileName = string.Format("{0}-{1}-{2}.xml",
          stRootFolderLastChildNormalized,
          stRootFolderParentNormalized.GetHashCode().ToString("X", CultureInfo.InvariantCulture),
          APEnvironment.ProfileName.GetHashCode().ToString("X", CultureInfo.InvariantCulture));
        var result = LongPath.Combine(LongPath.Combine(LongPath.Combine(stAppDataPath, ProductPathComponent), "Packages"), stDelayedInstallationFileName);
        return result;
      }
      catch
      {
        return null;
      }
    }

    internal static string ProductPathComponent => ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent;

    internal static string ProductName => ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductName;

    public int PendingDelayedInstallations
    {
      get
      {
        // Reports 0 when the queue is missing or unreadable.
        DelayedInstallationContexts contexts = ReadContexts();
        if (contexts == null)
          return 0;
        return contexts.Contexts.Count;
      }
    }

    public void CleanUp()
    {
      // The file is deleted first, so the static Cleanup that follows finds it gone and removes
      // the folder.
      if (LongPathFile.Exists(FileName))
        LongPathFile.Delete(FileName, false, false);
      Cleanup();
    }
  }

  /// <summary>
  /// The serialized root of the queue file: the queued packages plus the directory of the
  /// application that created them.
  /// </summary>
  [Serializable]
  [XmlRoot("DelayedInstallationContexts")]
  public class DelayedInstallationContexts : IDelayedInstallationContexts
  {
    public DelayedInstallationContexts()
    {
      Contexts = new List<DelayedContext>();
    }

    [XmlIgnore]
    IEnumerable<IDelayedInstallationContext> IDelayedInstallationContexts.Contexts => Contexts;
    /// <summary>
    /// This list has only a getter. XmlSerializer adds the read entries to the list the constructor
    /// created.
    /// </summary>
    public List<DelayedContext> Contexts { get; }
    public string EntryAssemblyPath { get; set; }

    public void AddContext(string path, IPackageInstallationContext context, bool installation, IEnumerable<IAcceptedPackageSignature> acceptedPackageSignatures)
    {
      var entryAssembly = Assembly.GetEntryAssembly();
      // The first add binds the queue to the current entry assembly's directory. Adds from any
      // other directory then throw, so one queue serves one application directory.
      if (EntryAssemblyPath == null)
      {
        EntryAssemblyPath = LongPath.GetDirectoryName(entryAssembly?.Location);
      }
      else if (EntryAssemblyPath != LongPath.GetDirectoryName(entryAssembly?.Location))
      {
        throw new System.AccessViolationException("The current process is not allowed to queue packages for delayed installation.");
      }
      DelayedContext ctxt = new DelayedContext(path, context, installation);
      ctxt.AcceptedPackageSignatures = acceptedPackageSignatures?.Select(AcceptedPackageSignature.Convert).ToArray();
      // Replaces any entry with the same id, version and direction, so at most one such entry
      // exists.
      RemoveContext(ctxt.Id, ctxt.Version, installation);
      Contexts.Add(ctxt);
    }

    public void RemoveContext(Guid id, Version version, bool installation)
    {
      // Matches on id, version and direction; an entry for the same package in the other direction
      // is kept.
      Contexts.RemoveAll(p => p.Id.Equals(id) && (p.Version.Equals(version)) && p.Installation == installation);
    }
  }
  [Serializable]
  public class DelayedContext : IDelayedInstallationContext
  {
    /// <summary>
    /// XmlSerializer uses this constructor to create entries when reading the queue.
    /// </summary>
    public DelayedContext()
    {

    }

    public DelayedContext(string path, IPackageInstallationContext context, bool installation)
    {
      this.Installation = installation;
      this.Id = context.Package.Id;
      // The version is stored as a string under the Version element; the Version property parses
      // it back.
      _Version = context.Package.Version.ToString();
      this.PackagePath = path;
      this.SelectedComponents = context.GetSelectedComponents();
      this.TargetProfiles = context.GetSelectedTargetProfiles();
      var dirs = new Dictionary<int, string>();
      var dirStrings = new List<string>();
      // Only directory definitions with a chosen target are kept, each written as "id=path". For
      // example, definition 3 targeting C:\Lib becomes "3=C:\Lib". With none chosen, the array is
      // empty, not null.
      foreach (var dirDef in context.Package.GetTargetDirectoryDefinitions())
      {
        string stDir = context.GetTargetDirectory(dirDef.Id);
          if(stDir != null)
            dirs[dirDef.Id] = stDir;
      }
      if (dirs.Count > 0)
      {
        foreach (var kvp in dirs)
        {
          dirStrings.Add(string.Format("{0}={1}", kvp.Key, kvp.Value));
        }
      }
      TargetDirectories = dirStrings.ToArray();
    }

    public Guid Id { get; set; }

    [XmlElement("Version")]
    public string _Version { get; set; }

    public string PackagePath { get; set; }
    
    public int[] SelectedComponents { get; set; }

    public string[] TargetDirectories { get; set; }

    public string[] TargetProfiles { get; set; }

    public bool Installation { get; set; }

    /// <summary>
    /// Parsed from _Version on every read and never serialized itself. A missing or malformed
    /// string makes Version.Parse throw.
    /// </summary>
    [XmlIgnore]
    public Version Version
    {
      get { return Version.Parse(_Version); }
    }

    public AcceptedPackageSignature[] AcceptedPackageSignatures { get; set; }

    #region interface implementation

    /// <summary>
    /// These return the stored arrays themselves, not copies.
    /// </summary>
    int[] IDelayedInstallationContext.GetSelectedComponents() => SelectedComponents;
    string[] IDelayedInstallationContext.GetTargetDirectories() => TargetDirectories;
    string[] IDelayedInstallationContext.GetTargetProfiles() => TargetProfiles;
    IAcceptedPackageSignature[] IDelayedInstallationContext.GetAcceptedPackageSignatures() => AcceptedPackageSignatures;
    #endregion
  }
}
