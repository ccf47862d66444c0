// Stand-in for the IDE platform host (not rebuilt): the engine version, the sandbox's data folders,
// the active profile's injection, profiles stored as files, and the legacy serialization binder that
// the object manager utilities (part 346) use. Called members only.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   [ReleasedInterface]
   public interface IEngine10 : IEngine3
   {
   }
}

namespace ELREVIA.Engine
{
   /// <summary>
   /// The folders that the installation may write to.
   /// </summary>
   [ReleasedInterface]
   public interface ISandboxService
   {
      string CommonAppDataPath { get; }

      /// <summary>Whether the host runs as a sandbox installation (its data beside its components).</summary>
      bool IsSandbox { get; }
   }
}

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// Marks the dependency-bag property that takes the active profile (IProfileInformation).
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectActiveProfileAttribute : Attribute
   {
   }

   public static class AnyTypeInformationExtensions
   {
      /// <summary>The type information of the type guid, or null where no plug-in declares it.</summary>
      public static TypeInformation GetTypeInformation(this IAnyTypeInformation anyTypeInformation, Guid typeGuid) => anyTypeInformation.TryGetTypeInformation(typeGuid);
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   [ReleasedInterface]
   public interface IProfileInformation
   {
      Profile Profile { get; }

      string ProfileName { get; }
   }

   /// <summary>
   /// A profile that could not be read; carries the profile's name.
   /// </summary>
   [Serializable]
   public class ProfileLoadException : Exception
   {
      public ProfileLoadException(string stProfileName, Exception innerException)
         : base("The profile '" + stProfileName + "' cannot be loaded: " + innerException?.Message, innerException)
      {
         ProfileName = stProfileName;
      }

      public string ProfileName { get; }
   }

   /// <summary>
   /// A profile serializes as its entries: plug-in guid, version constraint and extension mark.
   /// </summary>
   [Serializable]
   public partial class Profile : ISerializable
   {
      public Profile()
      {
      }

      protected Profile(SerializationInfo info, StreamingContext context)
      {
         Guid[] guids = (Guid[])info.GetValue("Guids", typeof(Guid[]));
         string[] constraints = (string[])info.GetValue("Constraints", typeof(string[]));
         bool[] extensions = (bool[])info.GetValue("Extensions", typeof(bool[]));
         for (int i = 0; i < guids.Length; i++)
         {
            _constraints[guids[i]] = VersionConstraint.Parse(constraints[i]);
            SetExtension(guids[i], extensions[i]);
         }
      }

      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         Guid[] guids = GetEntries();
         info.AddValue("Guids", guids);
         info.AddValue("Constraints", Array.ConvertAll(guids, g => _constraints[g].ToString()));
         info.AddValue("Extensions", Array.ConvertAll(guids, g => _extensions.Contains(g)));
      }

      /// <summary>
      /// Reads a profile that was stored with the binary formatter.
      /// </summary>
      public static Profile FromFile(string stFile)
      {
         using (Stream stream = File.OpenRead(stFile))
         {
            return (Profile)new BinaryFormatter { Binder = new LegacyELREVIASerializationBinder() }.Deserialize(stream);
         }
      }
   }

   /// <summary>
   /// Binds type names stored under either prefix of the platform name ("_3S." or "PELTELOR.") to
   /// the loaded type.
   /// </summary>
   public sealed class LegacyELREVIASerializationBinder : SerializationBinder
   {
      public override Type BindToType(string assemblyName, string typeName)
      {
         string stTypeName = typeName.Replace("_3S.", "PELTELOR.");
         string stAssemblyName = assemblyName.StartsWith("_3S.") ? "PELTELOR." + assemblyName.Substring(4) : assemblyName;
         return Type.GetType(stTypeName + ", " + stAssemblyName, false);
      }
   }
}
