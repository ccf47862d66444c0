// Stand-in for the IDE platform host (not rebuilt): the engine version, the object stubs that name
// their types, the installation's customization providers and the profile read from a project's
// stream, as the project inspector (part 361) uses them. Called members only.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The engine as the project inspector asks for it; its projects are the IProjectManager system instance.</summary>
   [ReleasedInterface]
   public interface IEngine5 : IEngine3
   {
   }

   /// <summary>
   /// A value that the installation's maker sets, by section and key; the engine's OEM customization
   /// asks every plug-in that implements it.
   /// </summary>
   [ReleasedInterface]
   public interface IOEMCustomizationProvider
   {
      bool HasValue(string stSection, string stKey);

      object GetValue(string stSection, string stKey);
   }

   /// <summary>Cancels an operation without an error message to the user; the cause is the inner exception.</summary>
   [Serializable]
   public class SilentOperationCancelledException : Exception
   {
      public SilentOperationCancelledException(Exception innerException)
         : base(innerException?.Message, innerException)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class Profile
   {
      /// <summary>Reads a profile that was stored with the binary formatter, from the stream's position on.</summary>
      public static Profile FromStream(Stream stream)
      {
         return (Profile)new BinaryFormatter { Binder = new LegacyELREVIASerializationBinder() }.Deserialize(stream);
      }

      public bool IsExtension(Guid plugInGuid)
      {
         return _extensions.Contains(plugInGuid);
      }
   }

   public static class ProjectInspectionHostExtensions
   {
      extension(IProfileInformation profileInformation)
      {
         /// <summary>The name of the active profile, the one that the information tells of.</summary>
         public string ProfileName => ComponentManager.Singleton.ActiveProfileName;
      }

      extension(TypeGuidAttribute)
      {
         /// <summary>The type guid attribute of the type, or null where it has none.</summary>
         public static TypeGuidAttribute FromType(Type type) => (TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute));
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>An object whose type is not loaded.</summary>
   [ReleasedInterface]
   public interface IUnknownObject : IObject
   {
   }

   public partial class UnknownObject : IUnknownObject
   {
   }

   /// <summary>What the object stub tells of the types that storing the object needs.</summary>
   [ReleasedInterface]
   public interface IMetaObjectStub6 : IMetaObjectStub
   {
      Guid ObjectTypeGuid { get; }

      Guid[] EmbeddedObjectTypeGuids { get; }

      Guid[] PropertyTypeGuids { get; }

      /// <summary>Null where the object was read in full.</summary>
      IncompleteDeserializationInfo IncompleteDeserializationInfo { get; }
   }

   /// <summary>The type whose data could not be read when the object was loaded.</summary>
   public class IncompleteDeserializationInfo
   {
      public IncompleteDeserializationInfo(Type type)
      {
         Type = type;
      }

      public Type Type { get; }
   }
}
