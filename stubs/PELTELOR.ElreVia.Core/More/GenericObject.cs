// Stand-in for the IDE platform's base of archivable objects and its duplication attributes (the host
// that loads the plug-in parts is not rebuilt). Called members only.
using System;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// How a field is carried over when its object is duplicated.
   /// </summary>
   public enum DuplicationMethod
   {
      Normal,
      Mirror, Use, Create, Original, Reference,
      ReferenceCopy,
      StoreData,
      Default,
      TypeGuidClone,
      Clone,
      Deep,
      Never,
      NewId,
      CopyById,
      Ignore,
      None,
      Shallow,
      Value,
      ByCopy,
      Copy,
      CopyReference,
      ShallowCopy,
      Iterative,
      // Named by the task object (133).
      Keep,
      Simple,
      Interface,
      InSameProject
   }

   /// <summary>
   /// Marks a field with the way it is duplicated.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class DefaultDuplicationAttribute : Attribute
   {
      public DefaultDuplicationAttribute(DuplicationMethod method)
      {
         Method = method;
      }

      public DuplicationMethod Method { get; }
   }

   /// <summary>
   /// The base of objects that are stored field by field (see DefaultSerializationAttribute).
   /// </summary>
   public abstract partial class GenericObject2 : IArchivable
   {
      private FieldInfo[] SerializedFields
      {
         get
         {
            // Private fields of base classes are only returned by their declaring type.
            System.Collections.Generic.List<FieldInfo> fields = new System.Collections.Generic.List<FieldInfo>();
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
               fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                  .Where(f => f.IsDefined(typeof(DefaultSerializationAttribute), false)));
            }
            return fields.ToArray();
         }
      }

      private FieldInfo FindField(string stValueName) => SerializedFields.FirstOrDefault(f => ((DefaultSerializationAttribute)f.GetCustomAttributes(typeof(DefaultSerializationAttribute), false)[0]).ValueName == stValueName);

      /// <summary>
      /// The value names of the fields marked with DefaultSerialization.
      /// </summary>
      public virtual string[] SerializableValueNames => SerializedFields.Select(f => ((DefaultSerializationAttribute)f.GetCustomAttributes(typeof(DefaultSerializationAttribute), false)[0]).ValueName).ToArray();

      public virtual object GetSerializableValue(string stValueName) => FindField(stValueName)?.GetValue(this);

      /// <summary>
      /// The value names written for the archive's target version; by default those of SerializableValueNames.
      /// </summary>
      public virtual string[] GetSerializableValueNames(IArchiveVersionInfo versionInfo, IArchiveReporter reporter) => SerializableValueNames;

      public virtual object GetSerializableValue(string stValueName, IArchiveVersionInfo versionInfo, IArchiveReporter reporter) => GetSerializableValue(stValueName);

      /// <summary>
      /// Sets the marked field; a name that no field carries is ignored.
      /// </summary>
      public virtual void SetSerializableValue(string stValueName, object value) => FindField(stValueName)?.SetValue(this, value);

      public virtual void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter) => SetSerializableValue(stValueName, value);

      /// <summary>
      /// A copy with the same field values (arrays and objects are shared); AfterClone runs on the copy.
      /// </summary>
      public virtual object Clone()
      {
         GenericObject2 copy = (GenericObject2)MemberwiseClone();
         copy.AfterClone();
         return copy;
      }

      /// <summary>
      /// Orders objects by their text (ToString), ordinal.
      /// </summary>
      public virtual int CompareTo(object obj) => string.CompareOrdinal(ToString(), obj?.ToString());

      public virtual void BeforeSerialize()
      {
      }

      /// <summary>
      /// Called on the copy once all fields are duplicated.
      /// </summary>
      public virtual void AfterClone()
      {
      }

      /// <summary>
      /// Called once all stored fields are read back.
      /// </summary>
      public virtual void AfterDeserialize()
      {
      }
   }
}
