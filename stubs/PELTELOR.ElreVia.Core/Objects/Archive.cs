// Stand-in for the IDE platform's archive interfaces (readers, writers, the versions they write for)
// and the injection of any plug-in instance or type information (the host that loads the plug-in
// parts is not rebuilt). Called members only.
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// Tells an archive writer which version each object is stored for.
   /// </summary>
   [ReleasedInterface]
   public interface IArchiveVersionInfo
   {
      Profile Profile { get; }
      Version GetTargetVersion(object obj);
      Version GetCurrentVersion(object obj);
   }

   [ReleasedInterface]
   public interface IArchivable4 : IArchivable2
   {
      void BeforeSerialize(IArchiveVersionInfo versionInfo);
   }

   /// <summary>
   /// How a generic collection member is stored.
   /// </summary>
   public enum GenericCollectionSerializationMode
   {
      Array,
      List0,
      List1,
      List2,
      Dictionary0,
      Dictionary1,
      Dictionary2,
      Legacy,
      // The visual styles' (668) repository sources: stored one after the other.
      Flat = 3801
   }

   [ReleasedInterface]
   public interface IArchivable5 : IArchivable4
   {
      GenericCollectionSerializationMode? GetGenericCollectionSerializationMode(string stValueName, IArchiveVersionInfo versionInfo, bool bForceNonGeneric, IArchiveReporter reporter);
      object CreateSerializableValue(string stValueName, byte[] nesting, object context);
   }

   [ReleasedInterface]
   public interface IArchiveReader
   {
      void Initialize(string stFileName);
      void Initialize(Stream stream);
      IArchivable Load();
      void Fill(IArchivable obj);
   }

   [ReleasedInterface]
   public interface IArchiveWriter
   {
      void Initialize(string stFileName, Encoding encoding);
      void Initialize(Stream stream, Encoding encoding);
      void Save(IArchivable rootObject);
   }

   [ReleasedInterface]
   public interface IArchiveWriter2 : IArchiveWriter
   {
      ISharedDataStorage CreateSharedDataStorage();
      void Save(IArchivable obj, ISharedDataStorage sds);
   }

   [ReleasedInterface]
   public interface IArchiveWriter3 : IArchiveWriter2
   {
      bool ForceNonGenericCollectionSerialization { get; set; }
   }

   [ReleasedInterface]
   public interface IArchiveWriter4 : IArchiveWriter3
   {
      bool SupportsCanonicalRepresentation { get; }
      bool WriteCanonicalRepresentation { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>
   /// Names the plug-in that an assembly belongs to.
   /// </summary>
   [AttributeUsage(AttributeTargets.Assembly)]
   public sealed class PlugInGuidAttribute : Attribute
   {
      public PlugInGuidAttribute(string stGuid)
      {
         Guid = new Guid(stGuid);
      }

      public Guid Guid { get; }

      /// <summary>The plug-in guid of the assembly: its attribute, else the guid the plug-in cache gives it.</summary>
      public static PlugInGuidAttribute FromAssembly(System.Reflection.Assembly assembly) => (PlugInGuidAttribute)GetCustomAttribute(assembly, typeof(PlugInGuidAttribute)) ?? new PlugInGuidAttribute(PlugInCache.GetPlugInGuid(assembly).ToString("B"));
   }
}

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// Creates any plug-in instance of T by its type guid.
   /// </summary>
   public partial interface IAnyInstanceProvider<T>
   {
      T Create(Guid typeGuid);
   }

   /// <summary>
   /// The runtime type and the type information of any plug-in type guid.
   /// </summary>
   public interface IAnyTypeInformation
   {
      Type GetType(Guid typeGuid);
      TypeInformation TryGetTypeInformation(Guid typeGuid);
   }

   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectAnyInstanceAttribute : Attribute
   {
   }

   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectAnyTypeInformationAttribute : Attribute
   {
   }
}

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   internal sealed partial class AnyInstanceProvider<T> : IAnyInstanceProvider<T>
   {
      public T Create(Guid typeGuid)
      {
         return (T)ComponentManager.Singleton.CreateInstance(typeGuid);
      }
   }

   internal sealed class AnyTypeInformation : IAnyTypeInformation
   {
      public Type GetType(Guid typeGuid)
      {
         // A class of the loaded parts first (an instance tells its type; an abstract one is named by its guid),
         // then the installed plug-ins.
         object instance = ComponentManager.Singleton.TryCreateInstance(typeGuid);
         return instance != null ? instance.GetType() : ComponentManager.Singleton.FindAbstractClass(typeGuid) ?? ComponentManager.Singleton.GetPlugInType(typeGuid, true);
      }

      public TypeInformation TryGetTypeInformation(Guid typeGuid)
      {
         return ComponentManager.Singleton.PlugInCache.GetTypeInformation(typeGuid, null);
      }
   }
}
