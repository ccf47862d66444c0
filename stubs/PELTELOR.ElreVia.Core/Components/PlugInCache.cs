// Stand-in for the IDE platform's plug-in cache, plug-in names, version constraints and profiles
// (the host that loads the plug-in parts is not rebuilt). A plug-in is an assembly in a plug-ins
// folder; its identity is its assembly name and version: the guid is the assembly's Guid attribute,
// else one made from the assembly name. The cache scans the folders, keeps what it found in the
// cache file and answers the queries from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>
   /// A plug-in's guid and version.
   /// </summary>
   [ReleasedClass]
   public sealed class PlugInName
   {
      public PlugInName(Guid guid, Version version)
      {
         Guid = guid;
         Version = version;
      }

      public Guid Guid { get; }

      public Version Version { get; }

      public override bool Equals(object obj)
      {
         PlugInName other = obj as PlugInName;
         return other != null && other.Guid == Guid && Equals(other.Version, Version);
      }

      public override int GetHashCode()
      {
         return Guid.GetHashCode() ^ (Version == null ? 0 : Version.GetHashCode());
      }

      public override string ToString()
      {
         return Guid.ToString("B") + ", " + Version;
      }
   }

   /// <summary>
   /// Chooses one version among the versions of a plug-in that are there.
   /// </summary>
   [ReleasedClass]
   public abstract class VersionConstraint
   {
      public abstract Version FindVersionFast(IEnumerable<Version> versions);

      internal static VersionConstraint Parse(string stText)
      {
         return stText == NewestVersionConstraint.Text ? (VersionConstraint)new NewestVersionConstraint() : new ExactVersionConstraint(new Version(stText));
      }
   }

   [ReleasedClass]
   public sealed class NewestVersionConstraint : VersionConstraint
   {
      internal const string Text = "Newest";

      public override Version FindVersionFast(IEnumerable<Version> versions)
      {
         return versions == null ? null : versions.OrderByDescending(v => v).FirstOrDefault();
      }

      public override string ToString()
      {
         return Text;
      }
   }

   [ReleasedClass]
   public sealed class ExactVersionConstraint : VersionConstraint
   {
      public ExactVersionConstraint(Version version)
      {
         Version = version;
      }

      public Version Version { get; }

      public override Version FindVersionFast(IEnumerable<Version> versions)
      {
         return versions == null ? null : versions.FirstOrDefault(v => v == Version);
      }

      public override string ToString()
      {
         return Version.ToString();
      }
   }

   /// <summary>
   /// The plug-in that a plug-in type belongs to.
   /// </summary>
   [ReleasedClass]
   public sealed class OwningPlugInComponent : OwningComponent
   {
      public OwningPlugInComponent(PlugInName plugInName)
      {
         PlugInName = plugInName;
      }

      public PlugInName PlugInName { get; }

      public PlugInInformation PlugInInfo => ComponentManager.Singleton.PlugInCache.GetPlugInInformation(PlugInName);
   }

   /// <summary>
   /// What a type belongs to.
   /// </summary>
   [ReleasedClass]
   public abstract class OwningComponent
   {
   }

   /// <summary>
   /// A plug-in class: its type guid, full name and the full names of the interfaces it implements.
   /// </summary>
   [ReleasedClass]
   public sealed class TypeInformation
   {
      internal TypeInformation(Guid typeGuid, string stTypeName, string[] itfTypes, string stSystemItf, OwningPlugInComponent owningComponent)
      {
         TypeGuid = typeGuid;
         TypeName = stTypeName;
         ItfTypesFast = itfTypes;
         SystemItf = stSystemItf;
         OwningComponent = owningComponent;
      }

      public Guid TypeGuid { get; }

      public string TypeName { get; }

      public string[] ItfTypesFast { get; }

      public string[] ItfTypes
      {
         get { return ItfTypesFast; }
      }

      /// <summary>
      /// The system interface that the type is the system instance of; null for none.
      /// </summary>
      public string SystemItf { get; }

      public OwningPlugInComponent OwningComponent { get; }
   }

   /// <summary>
   /// What the cache knows of one plug-in version.
   /// </summary>
   [ReleasedClass]
   public sealed class PlugInInformation
   {
      internal PlugInInformation(PlugInName name, string stAssemblyName, string stTitle, string stCompany, string stPath, long lStamp, string[] references)
      {
         Name = name;
         AssemblyName = stAssemblyName;
         Title = stTitle;
         Company = stCompany;
         Path = stPath;
         Stamp = lStamp;
         References = references;
         TypeInfosFast = new TypeInformation[0];
      }

      public PlugInName Name { get; }

      public string AssemblyName { get; }

      public string Title { get; }

      public string Company { get; }

      /// <summary>
      /// The plug-in's assembly file.
      /// </summary>
      public string Path { get; }

      internal long Stamp { get; }

      /// <summary>
      /// The names of the assemblies that the plug-in's assembly references.
      /// </summary>
      public string[] References { get; }

      public TypeInformation[] TypeInfosFast { get; internal set; }

      /// <summary>
      /// The flags of the plug-in's licence key: none, the stand-in keeps no plug-in keys.
      /// </summary>
      public string[] PlugInKeyFlagsFast
      {
         get { return new string[0]; }
      }

      public TypeInformation[] TypeInfos
      {
         get { return TypeInfosFast; }
      }

      public override string ToString()
      {
         return Title + " " + Name.Version;
      }
   }

   /// <summary>
   /// The plug-ins of an installation, read from its plug-ins folders and kept in the cache file.
   /// </summary>
   [ReleasedClass]
   public sealed class PlugInCache
   {
      private readonly Dictionary<PlugInName, PlugInInformation> _plugIns = new Dictionary<PlugInName, PlugInInformation>();
      private readonly HashSet<PlugInName> _unlicensed = new HashSet<PlugInName>();

      internal IEnumerable<PlugInInformation> All
      {
         get { return _plugIns.Values; }
      }

      public Guid[] GetPlugIns()
      {
         return _plugIns.Keys.Where(n => !_unlicensed.Contains(n)).Select(n => n.Guid).Distinct().ToArray();
      }

      public Guid[] GetPlugInsFast()
      {
         return _plugIns.Keys.Select(n => n.Guid).Distinct().ToArray();
      }

      /// <summary>
      /// The versions of the plug-in that are there, newest first.
      /// </summary>
      public Version[] GetPlugInVersions(Guid plugInGuid)
      {
         return _plugIns.Keys.Where(n => n.Guid == plugInGuid && !_unlicensed.Contains(n)).Select(n => n.Version).OrderByDescending(v => v).ToArray();
      }

      public Version[] GetPlugInVersionsFast(Guid plugInGuid)
      {
         return _plugIns.Keys.Where(n => n.Guid == plugInGuid).Select(n => n.Version).OrderByDescending(v => v).ToArray();
      }

      public PlugInInformation GetPlugInInformation(PlugInName plugInName)
      {
         PlugInInformation info;
         if (!_plugIns.TryGetValue(plugInName, out info))
         {
            throw new ArgumentException("The plug-in " + plugInName + " is not installed.", "plugInName");
         }
         return info;
      }

      public Guid[] GetTypes()
      {
         return _plugIns.Values.Where(p => !_unlicensed.Contains(p.Name)).SelectMany(p => p.TypeInfosFast).Select(t => t.TypeGuid).Distinct().ToArray();
      }

      public Guid[] GetTypesFast()
      {
         return _plugIns.Values.SelectMany(p => p.TypeInfosFast).Select(t => t.TypeGuid).Distinct().ToArray();
      }

      /// <summary>
      /// The plug-in type with the guid, in the plug-in version that the constraint chooses among the
      /// versions that hold it (the newest where the constraint is null); null where there is none.
      /// </summary>
      public TypeInformation GetTypeInformation(Guid typeGuid, VersionConstraint versionConstraint)
      {
         List<TypeInformation> candidates = _plugIns.Values.SelectMany(p => p.TypeInfosFast).Where(t => t.TypeGuid == typeGuid).ToList();
         Version version = (versionConstraint ?? new NewestVersionConstraint()).FindVersionFast(candidates.Select(t => t.OwningComponent.PlugInName.Version));
         return candidates.FirstOrDefault(t => t.OwningComponent.PlugInName.Version == version);
      }

      internal void Add(PlugInInformation info)
      {
         _plugIns[info.Name] = info;
      }

      internal void Remove(PlugInName name)
      {
         _plugIns.Remove(name);
         _unlicensed.Remove(name);
      }

      internal void MarkUnlicensed(PlugInName name)
      {
         _unlicensed.Add(name);
      }

      /// <summary>
      /// Brings the cache up to the plug-in assemblies in the folders: entries whose file is
      /// unchanged are taken from the cache file, the others are read from their assembly. Writes the
      /// cache file where anything changed.
      /// </summary>
      internal void Refresh(IEnumerable<string> plugInFolders, string stCacheFile)
      {
         Dictionary<string, PlugInInformation> cached = Read(stCacheFile).ToDictionary(p => p.Path, StringComparer.OrdinalIgnoreCase);
         bool bChanged = false;
         _plugIns.Clear();
         foreach (string stFile in plugInFolders.Where(Directory.Exists).SelectMany(f => Directory.GetFiles(f, "*.dll", SearchOption.AllDirectories)).Distinct(StringComparer.OrdinalIgnoreCase))
         {
            string stPath = System.IO.Path.GetFullPath(stFile);
            PlugInInformation info;
            if (!cached.TryGetValue(stPath, out info) || info.Stamp != File.GetLastWriteTimeUtc(stPath).Ticks)
            {
               info = Inspect(stPath);
               bChanged = true;
            }
            cached.Remove(stPath);
            if (info != null)
            {
               Add(info);
            }
         }
         if (bChanged || cached.Count > 0 || !File.Exists(stCacheFile))
         {
            Write(stCacheFile);
         }
      }

      /// <summary>
      /// The two prefixes of the platform name one namespace.
      /// </summary>
      private static string NormalizeName(string stName)
      {
         return stName.StartsWith("_3S.") ? "PELTELOR." + stName.Substring(4) : stName;
      }

      internal static Guid GetPlugInGuid(Assembly assembly)
      {
         CustomAttributeData guidAttribute = CustomAttributeData.GetCustomAttributes(assembly).FirstOrDefault(a => a.Constructor.DeclaringType.FullName == typeof(System.Runtime.InteropServices.GuidAttribute).FullName);
         if (guidAttribute != null)
         {
            return new Guid((string)guidAttribute.ConstructorArguments[0].Value);
         }
         using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
         {
            return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(assembly.GetName().Name)));
         }
      }

      /// <summary>
      /// Reads a plug-in assembly: its identity, title, references and the plug-in classes with a
      /// type guid. Null where the file is no loadable assembly.
      /// </summary>
      internal static PlugInInformation Inspect(string stPath)
      {
         Assembly assembly;
         try
         {
            assembly = Assembly.LoadFrom(stPath);
         }
         catch (BadImageFormatException)
         {
            return null;
         }
         catch (FileLoadException)
         {
            return null;
         }
         AssemblyName name = assembly.GetName();
         PlugInName plugInName = new PlugInName(GetPlugInGuid(assembly), name.Version);
         AssemblyTitleAttribute title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
         AssemblyCompanyAttribute company = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
         PlugInInformation info = new PlugInInformation(plugInName, name.Name, title != null && title.Title.Length > 0 ? title.Title : name.Name, company == null ? "" : company.Company, stPath,
            File.GetLastWriteTimeUtc(stPath).Ticks, assembly.GetReferencedAssemblies().Select(r => r.Name).ToArray());
         Type[] types;
         try
         {
            types = assembly.GetTypes();
         }
         catch (ReflectionTypeLoadException e)
         {
            types = e.Types.Where(t => t != null).ToArray();
         }
         OwningPlugInComponent owner = new OwningPlugInComponent(plugInName);
         List<TypeInformation> typeInfos = new List<TypeInformation>();
         foreach (Type type in types.Where(t => t.IsClass && !t.IsAbstract))
         {
            CustomAttributeData typeGuid = CustomAttributeData.GetCustomAttributes(type).FirstOrDefault(a => NormalizeName(a.Constructor.DeclaringType.FullName) == typeof(TypeGuidAttribute).FullName);
            if (typeGuid != null)
            {
               string[] itfTypes;
               try
               {
                  itfTypes = type.GetInterfaces().Select(i => NormalizeName(i.FullName)).ToArray();
               }
               catch (TypeLoadException)
               {
                  itfTypes = new string[0];
               }
               CustomAttributeData systemItf = CustomAttributeData.GetCustomAttributes(type).FirstOrDefault(a => NormalizeName(a.Constructor.DeclaringType.FullName) == typeof(SystemInterfaceAttribute).FullName);
               typeInfos.Add(new TypeInformation(new Guid((string)typeGuid.ConstructorArguments[0].Value), type.FullName, itfTypes,
                  systemItf == null ? null : NormalizeName((string)systemItf.ConstructorArguments[0].Value), owner));
            }
         }
         info.TypeInfosFast = typeInfos.ToArray();
         return info;
      }

      private static IEnumerable<PlugInInformation> Read(string stCacheFile)
      {
         List<PlugInInformation> plugIns = new List<PlugInInformation>();
         XmlDocument doc = new XmlDocument();
         try
         {
            doc.Load(stCacheFile);
         }
         catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException)
         {
            // No cache file yet, or an empty or broken one: everything is read anew.
            return plugIns;
         }
         foreach (XmlElement plugIn in doc.DocumentElement.SelectNodes("PlugIn"))
         {
            PlugInName name = new PlugInName(new Guid(plugIn.GetAttribute("Guid")), new Version(plugIn.GetAttribute("Version")));
            PlugInInformation info = new PlugInInformation(name, plugIn.GetAttribute("AssemblyName"), plugIn.GetAttribute("Title"), plugIn.GetAttribute("Company"), plugIn.GetAttribute("Path"),
               long.Parse(plugIn.GetAttribute("Stamp"), CultureInfo.InvariantCulture), plugIn.SelectNodes("Reference").Cast<XmlElement>().Select(r => r.InnerText).ToArray());
            OwningPlugInComponent owner = new OwningPlugInComponent(name);
            info.TypeInfosFast = plugIn.SelectNodes("Type").Cast<XmlElement>()
               .Select(t => new TypeInformation(new Guid(t.GetAttribute("Guid")), t.GetAttribute("Name"), t.SelectNodes("Interface").Cast<XmlElement>().Select(i => i.InnerText).ToArray(),
                  t.HasAttribute("SystemInterface") ? t.GetAttribute("SystemInterface") : null, owner))
               .ToArray();
            plugIns.Add(info);
         }
         return plugIns;
      }

      internal void Write(string stCacheFile)
      {
         XmlDocument doc = new XmlDocument();
         XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("PlugInCache"));
         foreach (PlugInInformation info in _plugIns.Values)
         {
            XmlElement plugIn = (XmlElement)root.AppendChild(doc.CreateElement("PlugIn"));
            plugIn.SetAttribute("Guid", info.Name.Guid.ToString("B"));
            plugIn.SetAttribute("Version", info.Name.Version.ToString());
            plugIn.SetAttribute("AssemblyName", info.AssemblyName);
            plugIn.SetAttribute("Title", info.Title);
            plugIn.SetAttribute("Company", info.Company);
            plugIn.SetAttribute("Path", info.Path);
            plugIn.SetAttribute("Stamp", info.Stamp.ToString(CultureInfo.InvariantCulture));
            foreach (string stReference in info.References)
            {
               plugIn.AppendChild(doc.CreateElement("Reference")).InnerText = stReference;
            }
            foreach (TypeInformation typeInfo in info.TypeInfosFast)
            {
               XmlElement type = (XmlElement)plugIn.AppendChild(doc.CreateElement("Type"));
               type.SetAttribute("Guid", typeInfo.TypeGuid.ToString("B"));
               type.SetAttribute("Name", typeInfo.TypeName);
               if (typeInfo.SystemItf != null)
               {
                  type.SetAttribute("SystemInterface", typeInfo.SystemItf);
               }
               foreach (string stItf in typeInfo.ItfTypesFast)
               {
                  type.AppendChild(doc.CreateElement("Interface")).InnerText = stItf;
               }
            }
         }
         Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(stCacheFile)));
         doc.Save(stCacheFile);
      }
   }

   /// <summary>
   /// Creates plug-in types in the plug-in version that a version constraint chooses.
   /// </summary>
   [ReleasedClass]
   public sealed partial class InstanceFactory
   {
      private readonly ComponentManager _componentManager;

      internal InstanceFactory(ComponentManager componentManager)
      {
         _componentManager = componentManager;
      }

      /// <summary>
      /// Loads the plug-in assembly that holds the type and returns the type; a null constraint
      /// takes the newest version.
      /// </summary>
      public Type GetPlugInType(Guid typeGuid, VersionConstraint versionConstraint, bool bThrowOnError)
      {
         TypeInformation typeInfo = _componentManager.PlugInCache.GetTypeInformation(typeGuid, versionConstraint);
         if (typeInfo == null)
         {
            if (bThrowOnError)
            {
               throw new ArgumentException("No installed plug-in holds the type " + typeGuid.ToString("B"), "typeGuid");
            }
            return null;
         }
         PlugInInformation plugIn = _componentManager.PlugInCache.GetPlugInInformation(typeInfo.OwningComponent.PlugInName);
         return Assembly.LoadFrom(plugIn.Path).GetType(typeInfo.TypeName, bThrowOnError);
      }
   }

   /// <summary>
   /// A profile: the plug-ins and their version constraints that make up one product installation.
   /// </summary>
   [ReleasedClass]
   public partial class Profile
   {
      private readonly Dictionary<Guid, VersionConstraint> _constraints = new Dictionary<Guid, VersionConstraint>();
      private readonly HashSet<Guid> _extensions = new HashSet<Guid>();

      /// <summary>
      /// Marks the plug-in as an extension of the profile, or takes the mark away.
      /// </summary>
      public void SetExtension(Guid plugInGuid, bool bExtension)
      {
         if (bExtension)
         {
            _extensions.Add(plugInGuid);
         }
         else
         {
            _extensions.Remove(plugInGuid);
         }
      }

      public Guid[] GetEntries()
      {
         return _constraints.Keys.ToArray();
      }

      /// <summary>
      /// The constraint of the plug-in, or null where the profile does not hold it.
      /// </summary>
      public VersionConstraint GetVersionConstraint(Guid plugInGuid)
      {
         VersionConstraint constraint;
         return _constraints.TryGetValue(plugInGuid, out constraint) ? constraint : null;
      }

      /// <summary>
      /// Sets the constraint of the plug-in; null takes the plug-in out of the profile.
      /// </summary>
      public void SetVersionConstraint(Guid plugInGuid, VersionConstraint versionConstraint)
      {
         if (versionConstraint == null)
         {
            _constraints.Remove(plugInGuid);
         }
         else
         {
            _constraints[plugInGuid] = versionConstraint;
         }
      }

      internal static Profile Load(string stFile)
      {
         Profile profile = new Profile();
         XmlDocument doc = new XmlDocument();
         doc.Load(stFile);
         foreach (XmlElement plugIn in doc.DocumentElement.SelectNodes("PlugIn"))
         {
            Guid guid = new Guid(plugIn.GetAttribute("Guid"));
            profile._constraints[guid] = VersionConstraint.Parse(plugIn.GetAttribute("Version"));
            profile.SetExtension(guid, plugIn.GetAttribute("Extension") == "true");
         }
         return profile;
      }

      internal void Save(string stFile)
      {
         XmlDocument doc = new XmlDocument();
         XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("Profile"));
         foreach (KeyValuePair<Guid, VersionConstraint> entry in _constraints)
         {
            XmlElement plugIn = (XmlElement)root.AppendChild(doc.CreateElement("PlugIn"));
            plugIn.SetAttribute("Guid", entry.Key.ToString("B"));
            plugIn.SetAttribute("Version", entry.Value.ToString());
            if (_extensions.Contains(entry.Key))
            {
               plugIn.SetAttribute("Extension", "true");
            }
         }
         Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(stFile)));
         doc.Save(stFile);
      }
   }

   /// <summary>
   /// The profiles of an installation: one file "name.profile" each in its profiles folder.
   /// </summary>
   [ReleasedClass]
   public sealed class ProfileList
   {
      private const string Extension = ".profile";
      private readonly string _stFolder;

      internal ProfileList(string stFolder)
      {
         _stFolder = stFolder;
      }

      private string GetFile(string stProfile)
      {
         return System.IO.Path.Combine(_stFolder, stProfile + Extension);
      }

      public string[] GetProfiles()
      {
         if (!Directory.Exists(_stFolder))
         {
            return new string[0];
         }
         return Directory.GetFiles(_stFolder, "*" + Extension).Select(System.IO.Path.GetFileNameWithoutExtension).OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToArray();
      }

      public Profile GetProfile(string stProfile)
      {
         string stFile = GetFile(stProfile);
         if (!File.Exists(stFile))
         {
            throw new ArgumentException("There is no profile " + stProfile + ".", "stProfile");
         }
         return Profile.Load(stFile);
      }

      public Profile CreateProfile(string stProfile)
      {
         if (File.Exists(GetFile(stProfile)))
         {
            throw new ArgumentException("The profile " + stProfile + " exists already.", "stProfile");
         }
         Profile profile = new Profile();
         SaveProfile(stProfile, profile);
         return profile;
      }

      public void SaveProfile(string stProfile, Profile profile)
      {
         profile.Save(GetFile(stProfile));
      }

      /// <summary>Copies a profile file into the folder, under its own file name.</summary>
      public void ImportProfile(string stFile)
      {
         Directory.CreateDirectory(_stFolder);
         File.Copy(stFile, System.IO.Path.Combine(_stFolder, System.IO.Path.GetFileName(stFile)), true);
      }

      public void DeleteProfile(string stProfile)
      {
         File.Delete(GetFile(stProfile));
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>
   /// Told by ComponentManager3.CheckProfile what is wrong with a profile; it decides what the
   /// check looks at.
   /// </summary>
   [ReleasedInterface]
   public interface ICheckProfileReporter
   {
      bool CheckMissingPlugInVersions { get; }

      bool CheckMissingPlugInKeys { get; }

      bool CheckInvalidPlugInKeys { get; }

      bool OnPlugInVersionIsMissing(Guid plugInGuid);

      bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo);

      bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo);
   }
}

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
   /// <summary>
   /// The online help topic of a class.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
   public sealed class AssociatedOnlineHelpTopicAttribute : Attribute
   {
      public AssociatedOnlineHelpTopicAttribute(string stUrl)
      {
         Url = stUrl;
      }

      public string Url { get; }
   }

   /// <summary>
   /// The online help topic of a plug-in assembly.
   /// </summary>
   [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
   public sealed class AssociatedOnlineHelpDefaultTopicAttribute : Attribute
   {
      public AssociatedOnlineHelpDefaultTopicAttribute(string stUrl)
      {
         Url = stUrl;
      }

      public string Url { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Licensing
{
   using PELTELOR.ElreVia.Core.Components;

   /// <summary>
   /// Told by the plug-in cache's initialization which plug-ins are licensed.
   /// </summary>
   [ReleasedInterface]
   public interface ILicensingInitializationReporter
   {
      bool CheckLicense(PlugInInformation plugInInfo);

      bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos);
   }
}
