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
      InSameProject,
      Direct,
      Serialize,
      // Named by the NWL object (595).
      ByValue,
      DeepCopy,
      Content,
      Generic,
      // Named by the data sources object (299).
      New, NewGuid, Reinitialize, GenerateNewOnDuplication,
      // Named by the data sources provider (113).
      Reset,
      // Named by the data sources editor (488).
      Duplicate,
      // Named by the online manager (481).
      CreateCopy,
      // Named by the recipe manager object (634).
      UseDefault,
      // Named by the unit conversion object (659) and its editor (658).
      Recursive,
      ApplyValue,
      // Named by the OPC UA data model (479).
      UseSameValue,
      UseNewInstance,
      DeepObject,
      DoNothing,
      // Named by the OPC UA symbol publishing (487).
      MemberwiseClone, PointerClone, DuplicateNew,
      // Named by the visual element model (662/663).
      CreateClone = 3850,
      MakeNew = 3851,
      CopyContent = 3852,
      CloneReference = 3853,
      DependsOnRuntimeType = 3854,
      ReferenceCounter = 3855,
      // Named by the safety network operands (639).
      TypeDuplication = 3900,
      // Named by the PROFINET IO configuration (279).
      ByReference = 4300,
      // Named by the visual element repository (664/665).
      UseFirstMethodFound = 4500,
      // Named by the safety POU and application objects (639).
      UseClone = 4350,
      SharedRef = 4351,
      // Named by the alarm configuration objects (019).
      Asign = 4700,
      duplicateByReference = 4701,
      Recreate = 4702,
      // Named by the visual paint commands (667).
      Dup = 4800,
      CopyValue = 4801,
      // Named by the visual object (164/666).
      Minimal = 4550,
      CopyByValue = 4551,
      CloneByValue = 4552,
      Make = 4553,
      // Named by the visual object's serializable color (666).
      Shared = 4898,
      // Named by the visual element model (663) and the visual object (666).
      Assign = 7000,
      CallBack = 7001,
      CreateObject = 7002,
      NewInstance = 7003,
      ReferencedLevel = 7004,
      Standard = 7005,
      Unique = 7006,
      // Named by the object manager (596).
      ObjectSerializable = 10000,
      ObjectCloneable = 10001,
      NewCopy = 10002,
      // Named by the visual element model's element creators (663): the copy shares the field's object.
      Connected = Reference,
   }

   /// <summary>
   /// Marks a field with the way it is duplicated.
   /// </summary>
   [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
   public sealed class DefaultDuplicationAttribute : Attribute
   {
      // Without a method, as the alarm configuration objects (019) name it: the default one.
      public DefaultDuplicationAttribute()
      {
      }

      public DefaultDuplicationAttribute(DuplicationMethod method)
      {
         Method = method;
      }

      public DuplicationMethod Method { get; }
   }

   /// <summary>
   /// The base of the host's archivable objects; its Clone is what the plug-ins call to duplicate one
   /// (also as ICloneable, as the NWL object's PLCopenXML import does).
   /// </summary>
   public abstract partial class GenericObject : ICloneable
   {
      public abstract object Clone();
   }

   /// <summary>
   /// The base of objects that are stored field by field and property by property (see DefaultSerializationAttribute).
   /// </summary>
   public abstract partial class GenericObject2 : GenericObject, IArchivable5
   {
      private MemberInfo[] SerializedFields
      {
         get
         {
            // Private members of base classes are only returned by their declaring type.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            System.Collections.Generic.List<MemberInfo> members = new System.Collections.Generic.List<MemberInfo>();
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
               members.AddRange(type.GetFields(flags).Where(f => f.IsDefined(typeof(DefaultSerializationAttribute), false)));
               members.AddRange(type.GetProperties(flags).Where(p => p.IsDefined(typeof(DefaultSerializationAttribute), false)));
            }
            return members.ToArray();
         }
      }

      private MemberInfo FindField(string stValueName) => SerializedFields.FirstOrDefault(f => ((DefaultSerializationAttribute)f.GetCustomAttributes(typeof(DefaultSerializationAttribute), false)[0]).ValueName == stValueName);

      /// <summary>
      /// The value names of the fields and properties marked with DefaultSerialization.
      /// </summary>
      public virtual string[] SerializableValueNames => SerializedFields.Select(f => ((DefaultSerializationAttribute)f.GetCustomAttributes(typeof(DefaultSerializationAttribute), false)[0]).ValueName).ToArray();

      public virtual object GetSerializableValue(string stValueName)
      {
         MemberInfo member = FindField(stValueName);
         return member is PropertyInfo property ? property.GetValue(this) : (member as FieldInfo)?.GetValue(this);
      }

      /// <summary>
      /// The value names written for the archive's target version; by default those of SerializableValueNames.
      /// </summary>
      public virtual string[] GetSerializableValueNames(IArchiveVersionInfo versionInfo, IArchiveReporter reporter) => SerializableValueNames;

      public virtual object GetSerializableValue(string stValueName, IArchiveVersionInfo versionInfo, IArchiveReporter reporter) => GetSerializableValue(stValueName);

      /// <summary>
      /// Sets the marked field or property; a name that none carries is ignored.
      /// </summary>
      public virtual void SetSerializableValue(string stValueName, object value)
      {
         MemberInfo member = FindField(stValueName);
         if (member is PropertyInfo property)
            property.SetValue(this, value);
         else
            (member as FieldInfo)?.SetValue(this, value);
      }

      public virtual void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter) => SetSerializableValue(stValueName, value);

      /// <summary>
      /// An empty collection of the marked member's type; each nesting step goes down to the type
      /// of the collection's items (the values of a dictionary).
      /// </summary>
      public virtual object CreateSerializableValue(string stValueName, byte[] nesting, object context)
      {
         MemberInfo member = FindField(stValueName);
         Type type = member is PropertyInfo property ? property.PropertyType : (member as FieldInfo)?.FieldType;
         foreach (byte _ in nesting ?? new byte[0])
         {
            type = type?.GetInterfaces().Concat(new[] { type })
               .FirstOrDefault(t => t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>) || t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IDictionary<,>)))
               ?.GetGenericArguments().Last();
         }
         return type == null || type.IsInterface || type.IsAbstract ? null : Activator.CreateInstance(type, true);
      }

      /// <summary>
      /// A copy with the same field values (arrays and objects are shared, except that an object of a field marked
      /// DuplicationMethod.Clone or Deep is cloned with it, and a list of a field marked DuplicationMethod.Generic is copied
      /// with its objects cloned); AfterClone runs on the copy.
      /// </summary>
      public override object Clone()
      {
         GenericObject2 copy = (GenericObject2)MemberwiseClone();
         const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
         for (Type type = GetType(); type != null; type = type.BaseType)
         {
            foreach (FieldInfo field in type.GetFields(flags))
            {
               DuplicationMethod? method = (Attribute.GetCustomAttribute(field, typeof(DefaultDuplicationAttribute)) as DefaultDuplicationAttribute)?.Method;
               if (field.GetValue(this) is GenericObject value && (method == DuplicationMethod.Clone || method == DuplicationMethod.Deep))
                  field.SetValue(copy, value.Clone());
               else if (field.GetValue(this) is System.Collections.IList list && !(list is Array) && method == DuplicationMethod.Generic)
               {
                  // A list duplicated generically: the copy has its own list, holding copies of the items that are objects.
                  var listCopy = (System.Collections.IList)Activator.CreateInstance(list.GetType(), true);
                  foreach (object item in list)
                     listCopy.Add(item is GenericObject itemObject ? itemObject.Clone() : item);
                  field.SetValue(copy, listCopy);
               }
            }
         }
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
      /// Called before the object is written for the archive's target version; by default as BeforeSerialize.
      /// </summary>
      public virtual void BeforeSerialize(IArchiveVersionInfo versionInfo) => BeforeSerialize();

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
