// Stand-in for the IDE platform's storage-versioning constants and the archive and registration attributes that part 574
// (library manager plug-in) names (the host's object archive and plug-in registry are not rebuilt). Called members only.
using System;

namespace PELTELOR.ElreVia.Core.StorageVersioning
{
   /// <summary>
   /// The storage versions that archived members are marked with.
   /// </summary>
   public static class FileIntro
   {
      public const string c_stVersion_3_3_0_0 = "3.3.0.0";

      public const string c_stVersion_3_5_14_0 = "3.5.14.0";

      public const string c_stVersion_3_5_16_0 = "3.5.16.0";
   }
}

namespace ELREVIA.Objects.Attributes
{
   /// <summary>
   /// Marks a stored generic collection that is written as a plain (non-generic) collection.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class StorageSaveAsNonGenericCollectionAttribute : Attribute
   {
      public StorageSaveAsNonGenericCollectionAttribute()
      {
      }

      /// <summary>Only in the storage versions of the range list (as StorageVersionAttribute's).</summary>
      public StorageSaveAsNonGenericCollectionAttribute(string stVersionRangeList)
      {
         VersionRangeList = stVersionRangeList;
      }

      public string VersionRangeList { get; }
   }

   /// <summary>
   /// Marks a stored member that a reader may leave out when the archive does not hold it.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class StorageIgnorableAttribute : Attribute
   {
   }

   /// <summary>
   /// Marks a stored collection that takes an empty collection when the archive holds none.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class StorageDefaultValueEmptyCollectionAttribute : Attribute
   {
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>
   /// Registers, on the assembly, a class as the implementation of an interface.
   /// </summary>
   [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
   public sealed class ImplementsInterfaceAttribute : Attribute
   {
      public ImplementsInterfaceAttribute(Type implementation, Type interfaceType)
      {
         Implementation = implementation;
         InterfaceType = interfaceType;
      }

      public Type Implementation { get; }

      public Type InterfaceType { get; }
   }
}
