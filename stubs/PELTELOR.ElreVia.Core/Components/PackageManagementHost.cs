// Stand-in for the IDE platform host (not rebuilt): what the package management (394) calls of it. The
// installation's additional and interface folders, the deferred copy operations file, satellite and global
// assemblies, plug-in inspection and checksums, the version constraints of profiles and package references,
// controlled profile extensions, option keys kept in streams, the command line and the product's name.
// Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>The option storage that reads and writes keys from and to streams.</summary>
   [ReleasedInterface]
   public interface IOptionStorage2 : IOptionStorage
   {
      IOptionKey Load(Stream stream);

      void Save(IOptionKey key, Stream stream);
   }

   /// <summary>An engine that keeps the options of each user in an option file of the user's.</summary>
   [ReleasedInterface]
   public partial interface IOptionFileHandler
   {
   }

   public partial interface IOptionKey
   {
      bool HasSubKey(string stName);

      IOptionKey OpenSubKey(string stName);
   }

   public partial class OptionStorage
   {
      public IOptionKey Load(Stream stream)
      {
         OptionKey key = new OptionKey();
         key.Restore((Hashtable)new BinaryFormatter().Deserialize(stream));
         return key;
      }

      public void Save(IOptionKey key, Stream stream)
      {
         new BinaryFormatter().Serialize(stream, ((OptionKey)key).Snapshot());
      }
   }

   public partial class OptionKey
   {
      public bool HasSubKey(string stName)
      {
         return _subKeys.ContainsKey(stName);
      }

      public IOptionKey OpenSubKey(string stName)
      {
         OptionKey key;
         return _subKeys.TryGetValue(stName, out key) ? key : null;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   [Flags]
   public enum CalculateChecksumFlags
   {
      CalculateFileChecksums = 1,
      IgnoreLinkerVersion = 2
   }

   /// <summary>A plug-in assembly that is inspected but not installed.</summary>
   public sealed class PlugInInformationContext
   {
      internal PlugInInformationContext(PlugInInformation plugInInformation)
      {
         PlugInInformation = plugInInformation;
      }

      public PlugInInformation PlugInInformation { get; }
   }

   public static class PackageManagementHostExtensions
   {
      extension(PlugInInformation plugIn)
      {
         /// <summary>The SHA-256 of the plug-in's assembly file and the files beside it that share its name.</summary>
         public string CalculateChecksum(CalculateChecksumFlags flags)
         {
            using (SHA256 sha = SHA256.Create())
            {
               foreach (string stFile in Directory.GetFiles(System.IO.Path.GetDirectoryName(plugIn.Path), System.IO.Path.GetFileNameWithoutExtension(plugIn.Path) + ".*").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
               {
                  byte[] content = File.ReadAllBytes(stFile);
                  sha.TransformBlock(content, 0, content.Length, null, 0);
               }
               sha.TransformFinalBlock(new byte[0], 0, 0);
               return BitConverter.ToString(sha.Hash).Replace("-", "");
            }
         }
      }

      extension(IOEMCustomization customization)
      {
         /// <summary>The product's name ("Product", "Name"; else "ElreVia").</summary>
         public string ProductName => customization.HasValue("Product", "Name") ? Convert.ToString(customization.GetValue("Product", "Name")) : "ElreVia";
      }

      extension(IEngine engine)
      {
         /// <summary>The option file of a user (of the installation where the user is null).</summary>
         public string GetUserOptionFilePath(string stUser) => System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Settings", "Options", (stUser ?? "Installation") + ".opt");
      }

      extension(IEngine engine)
      {
         /// <summary>The switches and options the program was started with.</summary>
         public ICommandLineManager CommandLineManager => new CommandLineManager(Environment.GetCommandLineArgs().Skip(1));
      }

      extension(PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 manager)
      {
         /// <summary>The compiler versions installed: none, the host has no compiler.</summary>
         public Version[] AvailableCompilerVersions => new Version[0];
      }
   }

   public partial class ComponentManager
   {
      public string AdditionalRootFolder => s_stAdditionalRootFolder;

      public string AdditionalPlugInsFolder => s_stAdditionalRootFolder == null ? null : System.IO.Path.Combine(s_stAdditionalRootFolder, s_stRelativePlugInsFolder);

      public string AdditionalProfilesFolder => s_stAdditionalRootFolder == null ? null : System.IO.Path.Combine(s_stAdditionalRootFolder, s_stRelativeProfilesFolder);

      public string CompatibilityInterfacesFolder => System.IO.Path.Combine(RootFolder, "CompatibilityInterfaces");

      /// <summary>The "source;destination" copies that the bootstrapper carries out at the next start.</summary>
      public string BootStrappedCopyOperationsFile => System.IO.Path.Combine(DeferredInstallFolder, "BootStrappedCopyOperations.txt");

      public PlugInInformationContext GetPlugInformationContext(string stPath)
      {
         return new PlugInInformationContext(GetPlugInInformation(stPath));
      }

      public PlugInInformation GetPlugInInformation(string stPath)
      {
         return PlugInCache.Inspect(System.IO.Path.GetFullPath(stPath));
      }

      public PlugInInformation DeferInstallPlugIn(string stPath, PlugInInformationContext context)
      {
         return DeferInstallPlugIn(stPath);
      }

      /// <summary>Satellite assemblies go to the culture's folder beside their plug-in.</summary>
      public void InstallPlugInSatelliteAssembly(string stPath, PlugInName plugInName, CultureInfo culture)
      {
         string stFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_plugInCache.GetPlugInInformation(plugInName).Path), culture.Name);
         Directory.CreateDirectory(stFolder);
         File.Copy(stPath, System.IO.Path.Combine(stFolder, System.IO.Path.GetFileName(stPath)), true);
      }

      public void UninstallPlugInSatelliteAssembly(PlugInName plugInName, CultureInfo culture)
      {
         string stFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_plugInCache.GetPlugInInformation(plugInName).Path), culture.Name);
         if (Directory.Exists(stFolder))
            Directory.Delete(stFolder, true);
      }

      public void InstallInterfaceSatelliteAssembly(string stPath, CultureInfo culture)
      {
         string stFolder = System.IO.Path.Combine(CommonFolder, culture.Name);
         Directory.CreateDirectory(stFolder);
         File.Copy(stPath, System.IO.Path.Combine(stFolder, System.IO.Path.GetFileName(stPath)), true);
      }

      /// <summary>There is no global assembly cache here: the assembly goes to the library assemblies.</summary>
      public void InstallGACAssembly(string stPath)
      {
         InstallLACAssembly(stPath);
      }
   }

   public partial class Profile
   {
      private readonly Dictionary<string, Version> _controlledExtensions = new Dictionary<string, Version>();

      /// <summary>The version of a plug-in that the originator (a package) put into the profile, or null.</summary>
      public Version GetControlledExtension(string stOriginator, Guid plugInGuid)
      {
         Version version;
         return _controlledExtensions.TryGetValue(stOriginator + "|" + plugInGuid, out version) ? version : null;
      }

      public void AddControlledExtension(string stOriginator, Guid plugInGuid, Version version, string stDescription)
      {
         _controlledExtensions[stOriginator + "|" + plugInGuid] = version;
         SetVersionConstraint(plugInGuid, new ExactVersionConstraint(version));
         SetExtension(plugInGuid, true);
      }

      public void RemoveControlledExtension(string stOriginator, Guid plugInGuid)
      {
         if (_controlledExtensions.Remove(stOriginator + "|" + plugInGuid))
            SetVersionConstraint(plugInGuid, null);
      }

      /// <summary>Saves the profile in the profiles folder under its name.</summary>
      public void ToFile(string stProfileName)
      {
         ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, this);
      }
   }

   /// <summary>The file extensions that belong to a profile.</summary>
   public static class ProfileCommon
   {
      public static readonly string[] ProfileExtensions = { ".profile" };
   }

   [ReleasedClass]
   public sealed class NewestBeforeVersionConstraint : VersionConstraint
   {
      public NewestBeforeVersionConstraint(Version version)
      {
         Version = version;
      }

      public Version Version { get; }

      public override Version FindVersionFast(IEnumerable<Version> versions)
      {
         return versions?.Where(v => v < Version).OrderByDescending(v => v).FirstOrDefault();
      }
   }

   [ReleasedClass]
   public sealed class NewestBetweenVersionConstraint : VersionConstraint
   {
      public NewestBetweenVersionConstraint(Version fromVersion, Version toVersion)
      {
         FromVersion = fromVersion;
         ToVersion = toVersion;
      }

      public Version FromVersion { get; }

      public Version ToVersion { get; }

      public override Version FindVersionFast(IEnumerable<Version> versions)
      {
         return versions?.Where(v => v >= FromVersion && v <= ToVersion).OrderByDescending(v => v).FirstOrDefault();
      }
   }

   [ReleasedClass]
   public sealed class OldestVersionConstraint : VersionConstraint
   {
      public override Version FindVersionFast(IEnumerable<Version> versions)
      {
         return versions?.OrderBy(v => v).FirstOrDefault();
      }
   }

   [ReleasedClass]
   public sealed class OldestAfterVersionConstraint : VersionConstraint
   {
      public OldestAfterVersionConstraint(Version version)
      {
         Version = version;
      }

      public Version Version { get; }

      public override Version FindVersionFast(IEnumerable<Version> versions)
      {
         return versions?.Where(v => v > Version).OrderBy(v => v).FirstOrDefault();
      }
   }

   [ReleasedClass]
   public sealed class OldestBetweenVersionConstraint : VersionConstraint
   {
      public OldestBetweenVersionConstraint(Version fromVersion, Version toVersion)
      {
         FromVersion = fromVersion;
         ToVersion = toVersion;
      }

      public Version FromVersion { get; }

      public Version ToVersion { get; }

      public override Version FindVersionFast(IEnumerable<Version> versions)
      {
         return versions?.Where(v => v >= FromVersion && v <= ToVersion).OrderBy(v => v).FirstOrDefault();
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The command line: "--name" or "/name" is a switch, "--name=value" an option.</summary>
   internal sealed class CommandLineManager : ICommandLineManager
   {
      private readonly Dictionary<string, string> _arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

      internal CommandLineManager(IEnumerable<string> arguments)
      {
         foreach (string stArgument in arguments.Where(a => a.StartsWith("--") || a.StartsWith("/")))
         {
            string stText = stArgument.TrimStart('-', '/');
            int nEquals = stText.IndexOf('=');
            _arguments[nEquals < 0 ? stText : stText.Substring(0, nEquals)] = nEquals < 0 ? null : stText.Substring(nEquals + 1).Trim('"');
         }
      }

      public string[] Subjects => new string[0];

      public List<ICommandLineSwitchDescription> Switches { get; } = new List<ICommandLineSwitchDescription>();

      public List<ICommandLineOptionDescription> Options { get; } = new List<ICommandLineOptionDescription>();

      public void Initialize(IEnumerable<ICommandLineSwitchDescription> earlySwitches, IEnumerable<ICommandLineOptionDescription> earlyOptions)
      {
      }

      public List<string> CreateCommandLineInfoCache() => _arguments.Keys.ToList();

      public bool HasSwitch(string stName) => _arguments.ContainsKey(stName);

      public string GetOption(string stName)
      {
         string stValue;
         return _arguments.TryGetValue(stName, out stValue) ? stValue : null;
      }

      public T GetOption<T>(string stName) => (T)Convert.ChangeType(GetOption(stName), typeof(T), CultureInfo.InvariantCulture);
   }
}
