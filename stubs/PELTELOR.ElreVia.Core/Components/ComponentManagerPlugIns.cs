// Stand-in for the IDE platform's component manager (the host that loads the plug-in parts is not
// rebuilt): the installation's folders, its plug-in cache and profiles, and plug-in install and
// uninstall. Installed plug-ins live in PlugIns/<plug-in guid>/<version>/ beneath the root folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      private static string s_stRootFolder;
      private static string s_stAdditionalRootFolder;
      private static string s_stRelativeCommonFolder = "Common";
      private static string s_stRelativePlugInsFolder = "PlugIns";
      private static string s_stRelativeProfilesFolder = "Profiles";
      private static string s_stBootStrapFilePath;
      private static bool s_bShadowCopyFiles;

      private readonly PlugInCache _plugInCache = new PlugInCache();
      private readonly InstanceFactory _instanceFactory;
      private string _stActiveProfileName;

      /// <summary>
      /// Creates the component manager and makes it the singleton; it resolves the assemblies of
      /// the installation for the plug-ins it loads.
      /// </summary>
      public ComponentManager()
      {
         _instanceFactory = new InstanceFactory(this);
         AdditionalGacSearchPathesDuringInstall = new List<string>();
         s_singleton = this;
         AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
      }

      public static void SetRootFolder(string stRootFolder)
      {
         s_stRootFolder = stRootFolder;
      }

      /// <summary>
      /// A second installation folder whose plug-ins and profiles count as well; ignored where it
      /// does not exist.
      /// </summary>
      public static void SetAdditionalRootFolder(string stFolder)
      {
         s_stAdditionalRootFolder = stFolder;
      }

      public static void SetRelativeCommonFolder(string stRelativePath)
      {
         s_stRelativeCommonFolder = stRelativePath;
      }

      public static void SetRelativePlugInsFolder(string stRelativePath)
      {
         s_stRelativePlugInsFolder = stRelativePath;
      }

      public static void SetRelativeProfilesFolder(string stRelativePath)
      {
         s_stRelativeProfilesFolder = stRelativePath;
      }

      public static void SetSetShadowCopyFiles(bool bShadowCopyFiles)
      {
         s_bShadowCopyFiles = bShadowCopyFiles;
      }

      /// <summary>
      /// The bootstrap file that names the installation's folders; null for none.
      /// </summary>
      public static void SetBootStrapFilePath(string stPath)
      {
         s_stBootStrapFilePath = stPath;
      }

      /// <summary>
      /// Whether the running program lies in the common folder of an installation.
      /// </summary>
      private static bool ProgramInCommonFolder
      {
         get { return string.Equals(Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)), s_stRelativeCommonFolder, StringComparison.OrdinalIgnoreCase); }
      }

      /// <summary>
      /// The installation's root folder; where none is set, the folder above the running program's
      /// common folder, else the running program's folder.
      /// </summary>
      public string RootFolder
      {
         get
         {
            if (s_stRootFolder != null)
            {
               return s_stRootFolder;
            }
            return ProgramInCommonFolder ? Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)) : AppDomain.CurrentDomain.BaseDirectory;
         }
      }

      public string CommonFolder
      {
         get { return Path.Combine(RootFolder, s_stRelativeCommonFolder); }
      }

      /// <summary>
      /// The folder the plug-in assemblies are loaded from; where the root folder is the running
      /// program's folder, that folder.
      /// </summary>
      public string PlugInsFolder
      {
         get { return s_stRootFolder == null && !ProgramInCommonFolder ? AppDomain.CurrentDomain.BaseDirectory : Path.Combine(RootFolder, s_stRelativePlugInsFolder); }
      }

      public string ProfilesFolder
      {
         get { return Path.Combine(RootFolder, s_stRelativeProfilesFolder); }
      }

      public string DeferredInstallFolder
      {
         get { return Path.Combine(RootFolder, "DeferredInstall"); }
      }

      /// <summary>
      /// A folder for the plug-in cache file other than the user's own; null for the default.
      /// </summary>
      public string CustomPlugInCachePath { get; set; }

      public string CustomPlugInCacheFile
      {
         get { return CustomPlugInCachePath == null ? null : Path.Combine(CustomPlugInCachePath, Path.GetFileName(CalculatePlugInCacheFile(RootFolder, false))); }
      }

      public bool DisableReferenceChecksDuringInstall { get; set; }

      public bool PermitUnresolvedAssembliesIfPresentInGAC { get; set; }

      public IList<string> AdditionalGacSearchPathesDuringInstall { get; }

      public PlugInCache PlugInCache
      {
         get { return _plugInCache; }
      }

      public InstanceFactory InstanceFactory
      {
         get { return _instanceFactory; }
      }

      public ProfileList ProfileList
      {
         get { return new ProfileList(ProfilesFolder); }
      }

      public string ActiveProfileName
      {
         get { return _stActiveProfileName; }
         set
         {
            ProfileList.GetProfile(value);
            _stActiveProfileName = value;
            _activeProfile = null;
         }
      }

      public Profile ActiveProfile
      {
         get { return _activeProfile ?? (_stActiveProfileName == null ? null : ProfileList.GetProfile(_stActiveProfileName)); }
      }

      /// <summary>Activates the profile as the program gives it (with the constraints it merged in).</summary>
      public void SetActiveProfile(string stProfileName, Profile profile)
      {
         _stActiveProfileName = stProfileName;
         _activeProfile = profile;
      }

      // The profile the program activated, or null where it named one only.
      private Profile _activeProfile;

      private string PlugInCacheFile
      {
         get { return CustomPlugInCacheFile ?? CalculatePlugInCacheFile(RootFolder, true); }
      }

      private IEnumerable<string> PlugInFolders
      {
         get
         {
            yield return PlugInsFolder;
            if (s_stAdditionalRootFolder != null && Directory.Exists(s_stAdditionalRootFolder))
            {
               string stPlugIns = Path.Combine(s_stAdditionalRootFolder, s_stRelativePlugInsFolder);
               yield return Directory.Exists(stPlugIns) ? stPlugIns : s_stAdditionalRootFolder;
            }
         }
      }

      public void InitializePlugInCache(object callback)
      {
         bool bLoadError;
         InitializePlugInCache(callback, null, out bLoadError);
      }

      /// <summary>
      /// Reads the installation's plug-ins into the cache (from the cache file where their files are
      /// unchanged) and asks the reporter which are licensed: those that are not are left out of the
      /// licensed queries and reported together.
      /// </summary>
      public void InitializePlugInCache(object callback, ILicensingInitializationReporter reporter, out bool bLoadError)
      {
         bLoadError = false;
         _plugInCache.Refresh(PlugInFolders, PlugInCacheFile);
         if (reporter != null)
         {
            List<PlugInInformation> unlicensed = _plugInCache.All.Where(p => !reporter.CheckLicense(p)).ToList();
            unlicensed.ForEach(p => _plugInCache.MarkUnlicensed(p.Name));
            if (unlicensed.Count > 0)
            {
               reporter.ReportMissingLicenses(unlicensed);
            }
         }
      }

      public Type GetPlugInType(Guid typeGuid, bool bThrowOnError)
      {
         return _instanceFactory.GetPlugInType(typeGuid, null, bThrowOnError);
      }

      /// <summary>
      /// Copies the plug-in assembly (and the files beside it that share its name) into the
      /// plug-ins folder and adds it to the cache. Its references must be resolvable unless the
      /// checks are disabled.
      /// </summary>
      public PlugInInformation InstallPlugIn(string stPath)
      {
         string stSource = Path.GetFullPath(stPath);
         PlugInInformation source = PlugInCache.Inspect(stSource);
         if (source == null)
         {
            throw new BadImageFormatException("Not a plug-in assembly: " + stPath);
         }
         if (_plugInCache.All.Any(p => p.Name.Equals(source.Name)))
         {
            throw new InvalidOperationException("The plug-in " + source + " is installed already.");
         }
         if (!DisableReferenceChecksDuringInstall)
         {
            string stMissing = source.References.FirstOrDefault(r => !CanResolve(r));
            if (stMissing != null)
            {
               throw new InvalidOperationException("The plug-in " + source + " references " + stMissing + ", which is not installed.");
            }
         }
         string stTargetFolder = Path.Combine(PlugInsFolder, source.Name.Guid.ToString("N"), source.Name.Version.ToString());
         Directory.CreateDirectory(stTargetFolder);
         foreach (string stFile in Directory.GetFiles(Path.GetDirectoryName(stSource), Path.GetFileNameWithoutExtension(stSource) + ".*"))
         {
            File.Copy(stFile, Path.Combine(stTargetFolder, Path.GetFileName(stFile)), true);
         }
         PlugInInformation installed = PlugInCache.Inspect(Path.Combine(stTargetFolder, Path.GetFileName(stSource)));
         _plugInCache.Add(installed);
         _plugInCache.Write(PlugInCacheFile);
         return installed;
      }

      private bool CanResolve(string stAssemblyName)
      {
         if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == stAssemblyName)
            || _plugInCache.All.Any(p => p.AssemblyName == stAssemblyName)
            || new[] { CommonFolder, AppDomain.CurrentDomain.BaseDirectory }.Concat(AdditionalGacSearchPathesDuringInstall).Any(f => File.Exists(Path.Combine(f, stAssemblyName + ".dll"))))
         {
            return true;
         }
         try
         {
            Assembly.Load(stAssemblyName);
            return true;
         }
         catch (IOException)
         {
            return false;
         }
      }

      /// <summary>
      /// Removes the plug-in's files and its cache entry.
      /// </summary>
      public void UninstallPlugIn(PlugInName plugInName)
      {
         PlugInInformation info = _plugInCache.GetPlugInInformation(plugInName);
         string stFolder = Path.GetDirectoryName(info.Path);
         if (string.Equals(stFolder, Path.Combine(Path.GetFullPath(PlugInsFolder), plugInName.Guid.ToString("N"), plugInName.Version.ToString()), StringComparison.OrdinalIgnoreCase))
         {
            Directory.Delete(stFolder, true);
         }
         else
         {
            File.Delete(info.Path);
         }
         _plugInCache.Remove(plugInName);
         _plugInCache.Write(PlugInCacheFile);
      }

      /// <summary>
      /// Puts the plug-in assembly in the deferred-install folder; it is installed by
      /// CompleteDeferredPlugInInstallations.
      /// </summary>
      public PlugInInformation DeferInstallPlugIn(string stPath)
      {
         PlugInInformation info = PlugInCache.Inspect(Path.GetFullPath(stPath));
         if (info == null)
         {
            throw new BadImageFormatException("Not a plug-in assembly: " + stPath);
         }
         string stFolder = Path.Combine(DeferredInstallFolder, info.Name.Guid.ToString("N") + "_" + info.Name.Version);
         Directory.CreateDirectory(stFolder);
         File.Copy(stPath, Path.Combine(stFolder, Path.GetFileName(stPath)), true);
         return info;
      }

      public IList<PlugInInformation> CompleteDeferredPlugInInstallations(IList<Exception> exceptions)
      {
         List<PlugInInformation> installed = new List<PlugInInformation>();
         if (!Directory.Exists(DeferredInstallFolder))
         {
            return installed;
         }
         foreach (string stFolder in Directory.GetDirectories(DeferredInstallFolder).Where(d => Path.GetFileName(d) != "Prepare"))
         {
            foreach (string stFile in Directory.GetFiles(stFolder, "*.dll"))
            {
               try
               {
                  installed.Add(InstallPlugIn(stFile));
               }
               catch (Exception e)
               {
                  exceptions.Add(e);
               }
            }
            Directory.Delete(stFolder, true);
         }
         return installed;
      }

      public void CleanUpDeferredPlugInInstallation(bool bKeepPrepared)
      {
         if (Directory.Exists(DeferredInstallFolder))
         {
            foreach (string stFolder in Directory.GetDirectories(DeferredInstallFolder).Where(d => !bKeepPrepared || Path.GetFileName(d) != "Prepare"))
            {
               Directory.Delete(stFolder, true);
            }
         }
      }

      /// <summary>
      /// Installs a library assembly: a signed one into LacBinaries/<name>/<version>_<key token>/
      /// beneath the root folder, an unsigned one into the common folder unless a newer version is
      /// there.
      /// </summary>
      public void InstallLACAssembly(string stPath)
      {
         AssemblyName name = AssemblyName.GetAssemblyName(stPath);
         byte[] token = name.GetPublicKeyToken();
         string stTarget;
         if (token != null && token.Length > 0)
         {
            stTarget = Path.Combine(RootFolder, "LacBinaries", name.Name, name.Version + "_" + BitConverter.ToString(token).Replace("-", "").ToLowerInvariant(), Path.GetFileName(stPath));
         }
         else
         {
            stTarget = Path.Combine(CommonFolder, name.Name + ".dll");
            if (File.Exists(stTarget) && AssemblyName.GetAssemblyName(stTarget).Version > name.Version)
            {
               return;
            }
         }
         Directory.CreateDirectory(Path.GetDirectoryName(stTarget));
         File.Copy(stPath, stTarget, true);
      }

      /// <summary>
      /// Installs an interface assembly that plug-ins built against another version name, like a
      /// library assembly.
      /// </summary>
      public void InstallCompatibilityInterface(string stPath)
      {
         InstallLACAssembly(stPath);
      }

      private string StartupCultureFile
      {
         get { return Path.Combine(CommonFolder, "StartupCulture.txt"); }
      }

      /// <summary>
      /// Whether the platform starts in the operating system's culture; kept in the common folder.
      /// </summary>
      public bool SameStartupCultureAsOS
      {
         get { return SpecificStartupCulture == null; }
         set
         {
            if (value)
            {
               File.Delete(StartupCultureFile);
            }
         }
      }

      public System.Globalization.CultureInfo SpecificStartupCulture
      {
         get { return File.Exists(StartupCultureFile) ? new System.Globalization.CultureInfo(File.ReadAllText(StartupCultureFile).Trim()) : null; }
         set
         {
            Directory.CreateDirectory(CommonFolder);
            File.WriteAllText(StartupCultureFile, value.Name);
         }
      }

      /// <summary>
      /// An assembly that a plug-in references and where it was found.
      /// </summary>
      public sealed class ReferencedAssembly
      {
         [Flags]
         public enum AssemblyResolutionType
         {
            AssemblyPath = 1,
            InterfacesPath = 2,
            Gac = 4,
            Fail = 8,
            FailButExistInGac = Fail | 16,
            Failed = Fail | 32
         }

         public sealed class RelatedFile
         {
            public string Type { get; set; }

            public string RelPath { get; set; }
         }

         public string FullName { get; set; }

         public string Location { get; set; }

         public string Explanation { get; set; }

         public AssemblyResolutionType ResolutionType { get; set; }

         public IList<RelatedFile> RelatedFiles { get; } = new List<RelatedFile>();
      }

      /// <summary>
      /// The plug-in assembly and each assembly it references, with where it is found: beside the
      /// plug-in, in the common folder or an installed plug-in, or among the framework's assemblies.
      /// </summary>
      public ICollection<ReferencedAssembly> ResolvePluginDependencies(string stPath, out ICollection<string> notResolvableFiles)
      {
         notResolvableFiles = new List<string>();
         string stFolder = Path.GetDirectoryName(Path.GetFullPath(stPath));
         AssemblyName main = AssemblyName.GetAssemblyName(stPath);
         List<ReferencedAssembly> references = new List<ReferencedAssembly>
         {
            new ReferencedAssembly { FullName = main.FullName, Location = Path.GetFullPath(stPath), ResolutionType = ReferencedAssembly.AssemblyResolutionType.AssemblyPath }
         };
         foreach (AssemblyName reference in Assembly.LoadFrom(stPath).GetReferencedAssemblies())
         {
            ReferencedAssembly referenced = new ReferencedAssembly { FullName = reference.FullName };
            string stFile = new[] { stFolder, CommonFolder }.Concat(AdditionalGacSearchPathesDuringInstall).Select(f => Path.Combine(f, reference.Name + ".dll")).FirstOrDefault(File.Exists)
               ?? _plugInCache.All.Where(p => p.AssemblyName == reference.Name).Select(p => p.Path).FirstOrDefault();
            if (stFile != null)
            {
               referenced.Location = stFile;
               referenced.ResolutionType = ReferencedAssembly.AssemblyResolutionType.InterfacesPath;
            }
            else
            {
               try
               {
                  referenced.Location = Assembly.Load(reference).Location;
                  referenced.ResolutionType = ReferencedAssembly.AssemblyResolutionType.Gac;
               }
               catch (IOException e)
               {
                  referenced.ResolutionType = ReferencedAssembly.AssemblyResolutionType.Failed;
                  referenced.Explanation = e.Message;
                  notResolvableFiles.Add(reference.Name + ".dll");
               }
            }
            references.Add(referenced);
         }
         return references;
      }

      /// <summary>
      /// Resolves an assembly that a loaded plug-in asks for: one loaded already, else one in the
      /// common folder, else the newest installed plug-in of that name.
      /// </summary>
      private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
      {
         string stName = new AssemblyName(args.Name).Name;
         Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == stName);
         if (loaded != null)
         {
            return loaded;
         }
         string stFile = Path.Combine(CommonFolder, stName + ".dll");
         if (!File.Exists(stFile))
         {
            stFile = _plugInCache.All.Where(p => p.AssemblyName == stName).OrderByDescending(p => p.Name.Version).Select(p => p.Path).FirstOrDefault();
         }
         return stFile != null && File.Exists(stFile) ? Assembly.LoadFrom(stFile) : null;
      }
   }

   public partial class ComponentManager
   {
      /// <summary>
      /// Tells the reporter of each plug-in of the profile that has no installed version that its
      /// constraint accepts (plug-in keys are not kept here).
      /// </summary>
      public void CheckProfile(Profile profile, ICheckProfileReporter reporter)
      {
         if (!reporter.CheckMissingPlugInVersions)
         {
            return;
         }
         foreach (Guid plugInGuid in profile.GetEntries())
         {
            if (profile.GetVersionConstraint(plugInGuid).FindVersionFast(PlugInCache.GetPlugInVersionsFast(plugInGuid)) == null)
            {
               reporter.OnPlugInVersionIsMissing(plugInGuid);
            }
         }
      }
   }

   /// <summary>
   /// The component manager with profile checks (the security manager, 644, calls them on ComponentManager).
   /// </summary>
   public class ComponentManager3 : ComponentManager
   {
   }

   /// <summary>
   /// The component manager that creates the system instances with an argument.
   /// </summary>
   public class ComponentManager5 : ComponentManager3
   {
   }
}
