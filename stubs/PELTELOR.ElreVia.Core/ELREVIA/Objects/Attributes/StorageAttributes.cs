// Stand-in for the IDE platform's storage attributes of archived fields (the host's object archive,
// which reads them, is not rebuilt). Called members only.
using System;

namespace ELREVIA.Objects.Attributes
{
   /// <summary>
   /// The value a stored field takes when an archive holds none for it.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class StorageDefaultValueAttribute : StorageDefaultValueBaseAttribute
   {
      public StorageDefaultValueAttribute(object defaultValue)
      {
         DefaultValue = defaultValue;
      }

      public object DefaultValue { get; }
   }

   /// <summary>
   /// Marks a stored field whose value an older archive writer may skip without a warning.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class StorageIgnoreDataSkippedAttribute : Attribute
   {
   }
}
