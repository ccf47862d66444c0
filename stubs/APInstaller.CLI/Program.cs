// Stand-in for the installer's command line (APInstaller.CLI.exe; the installer is in no part, the installer
// integration (part 513) starts it): it answers its version and discovers the add-ons (package files) of its
// catalogue that hold the searched plug-ins or plug-in types. The catalogue is the folder "AddOns" beside the
// program. The installer's other commands (installations, installing add-ons) are not served: exit code 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace APInstaller.CLI
{
   public static class Program
   {
      public static int Main(string[] args)
      {
         Dictionary<string, string> options = args.Where(a => a.StartsWith("--")).Select(a => a.Substring(2).Split(new[] { '=' }, 2))
            .ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : null, StringComparer.OrdinalIgnoreCase);
         if (options.ContainsKey("version"))
         {
            Console.WriteLine(typeof(Program).Assembly.GetName().Version);
            return 0;
         }
         if (options.ContainsKey("discoverAddOns"))
         {
            string stCatalogue = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddOns");
            List<AddOn> addOns = Directory.Exists(stCatalogue) ? Directory.GetFiles(stCatalogue, "*.package").Select(AddOn.Read).ToList() : new List<AddOn>();
            IEnumerable<JObject> criteria = JArray.Parse(File.ReadAllText(options["searchCriteriaFile"])).Select(c => JObject.Parse((string)c["plugIn"]));
            var found = addOns.Where(addOn => criteria.Any(addOn.Matches)).Select(addOn => new { addOn.Id, Version = addOn.Version.ToString(), addOn.Name });
            File.WriteAllText(options["outputfile"], JsonConvert.SerializeObject(found));
            return 0;
         }
         Console.Error.WriteLine("The installer stand-in serves --version and --discoverAddOns only.");
         return 1;
      }
   }

   /// <summary>A package file of the catalogue: its identity and its plug-ins (guid, version and type guids).</summary>
   internal class AddOn
   {
      public Guid Id;
      public Version Version;
      public string Name;
      private readonly List<PlugIn> _plugIns = new List<PlugIn>();

      private class PlugIn
      {
         public Guid Guid;
         public Version Version;
         public HashSet<Guid> Types = new HashSet<Guid>();
      }

      public static AddOn Read(string stFile)
      {
         using (ZipArchive zip = ZipFile.OpenRead(stFile))
         {
            XmlDocument manifest = new XmlDocument();
            using (Stream stream = zip.GetEntry("package.manifest").Open())
               manifest.Load(stream);
            AddOn addOn = new AddOn
            {
               Id = new Guid(manifest.SelectSingleNode("/Package/General/Id").InnerText),
               Version = new Version(manifest.SelectSingleNode("/Package/General/Version").InnerText),
               Name = manifest.SelectSingleNode("/Package/General/Name")?.InnerText,
            };
            foreach (XmlNode path in manifest.SelectNodes("/Package/Components/Component/Items/PlugIn/Path"))
            {
               ZipArchiveEntry entry = zip.GetEntry(path.InnerText.Replace('\\', '/'));
               if (entry != null)
                  addOn._plugIns.Add(ReadPlugIn(entry));
            }
            return addOn;
         }
      }

      /// <summary>A plug-in is known by its assembly's Guid attribute and version; its types by their TypeGuid attributes.</summary>
      private static PlugIn ReadPlugIn(ZipArchiveEntry entry)
      {
         MemoryStream image = new MemoryStream();
         using (Stream stream = entry.Open())
            stream.CopyTo(image);
         image.Position = 0;
         using (PEReader pe = new PEReader(image))
         {
            MetadataReader metadata = pe.GetMetadataReader();
            AssemblyDefinition assembly = metadata.GetAssemblyDefinition();
            PlugIn plugIn = new PlugIn { Version = assembly.Version };
            foreach (CustomAttributeHandle handle in assembly.GetCustomAttributes())
               if (AttributeName(metadata, handle) == "GuidAttribute")
                  plugIn.Guid = new Guid(StringArgument(metadata, handle));
            foreach (TypeDefinitionHandle type in metadata.TypeDefinitions)
               foreach (CustomAttributeHandle handle in metadata.GetTypeDefinition(type).GetCustomAttributes())
                  if (AttributeName(metadata, handle) == "TypeGuidAttribute")
                     plugIn.Types.Add(new Guid(StringArgument(metadata, handle)));
            return plugIn;
         }
      }

      private static string AttributeName(MetadataReader metadata, CustomAttributeHandle handle)
      {
         EntityHandle constructor = metadata.GetCustomAttribute(handle).Constructor;
         EntityHandle type = constructor.Kind == HandleKind.MemberReference
            ? metadata.GetMemberReference((MemberReferenceHandle)constructor).Parent
            : metadata.GetMethodDefinition((MethodDefinitionHandle)constructor).GetDeclaringType();
         return type.Kind == HandleKind.TypeReference
            ? metadata.GetString(metadata.GetTypeReference((TypeReferenceHandle)type).Name)
            : metadata.GetString(metadata.GetTypeDefinition((TypeDefinitionHandle)type).Name);
      }

      /// <summary>The first constructor argument, a string: after the prolog 0x0001 its packed length and its UTF-8 bytes.</summary>
      private static string StringArgument(MetadataReader metadata, CustomAttributeHandle handle)
      {
         BlobReader blob = metadata.GetBlobReader(metadata.GetCustomAttribute(handle).Value);
         blob.ReadUInt16();
         return blob.ReadSerializedString();
      }

      /// <summary>A criterion names plug-in types ({"Types":[{"Guid":...}]}) or a plug-in ({"Guid":...,"Version":...}).</summary>
      public bool Matches(JObject criterion)
      {
         if (criterion["Types"] is JArray types)
            return types.Select(t => new Guid((string)t["Guid"])).Any(g => _plugIns.Any(p => p.Types.Contains(g)));
         Guid guid = new Guid((string)criterion["Guid"]);
         string stVersion = (string)criterion["Version"];
         return _plugIns.Any(p => p.Guid == guid && (stVersion == null || p.Version == new Version(stVersion)));
      }
   }
}
