// Stand-in for the IDE platform's component model contracts of injection targets and values (the host that
// loads the plug-in parts is not rebuilt; 227 holds the frame form's target). Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel.Internal;

namespace PELTELOR.ElreVia.Core.ComponentModel.Internal
{
   /// <summary>What the host knows while it injects; the injection values get it to prepare themselves.</summary>
   public interface IComponentModelContext
   {
   }

   /// <summary>The value a target hands to the members it is initialized with.</summary>
   public interface IInjectionValue
   {
      void Prepare(IComponentModelContext context);
   }

   /// <summary>One injectable member and the way its value is made and set.</summary>
   public interface IInjectionTarget
   {
      void Initialize(MemberInfo member);

      MemberInfo Member { get; }

      IInjectionValue GetInjectionValue(Type callingType);

      PELTELOR.ElreVia.Core.ComponentModel.IDependency CreateDependency(Guid targetPlugInGuid, Version targetPlugInVersion);

      void Assign(PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable injectable, IInjectionValue value);
   }

   /// <summary>Thrown where the injected member cannot take the value the target makes.</summary>
   public class WrongMemberTypeForInjectionException : Exception
   {
      public WrongMemberTypeForInjectionException(MemberInfo member, Type expectedType)
         : base("Member " + member?.DeclaringType?.FullName + "." + member?.Name + " cannot take " + expectedType.FullName)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   public sealed partial class ComponentModel
   {
      /// <summary>The plug-in class that makes the frame form's proxy (227).</summary>
      private static readonly Guid FrameFormInjectionTargetGuid = new Guid("{375FE0A8-4F0B-4D19-8956-532259E99DFF}");

      /// <summary>
      /// A property marked InjectFrameForm gets the value of the frame form's injection target, where a loaded
      /// plug-in holds it; else it stays unset.
      /// </summary>
      private static void InjectFrameForm(object target, PropertyInfo property)
      {
         var injectable = target as IDependencyInjectable;
         if (injectable == null || !Attribute.IsDefined(property, typeof(InjectFrameFormAttribute)))
         {
            return;
         }
         var injectionTarget = ComponentManager.Singleton.TryCreateInstance(FrameFormInjectionTargetGuid) as IInjectionTarget;
         if (injectionTarget == null)
         {
            return;
         }
         injectionTarget.Initialize(property);
         IInjectionValue value = injectionTarget.GetInjectionValue(target.GetType());
         value.Prepare(null);
         injectionTarget.Assign(injectable, value);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      internal IEnumerable<object> GetAllSystemInstances()
      {
         lock (_lock)
         {
            return _systemInstances.Values.ToList();
         }
      }
   }

   public sealed partial class InstanceFactory
   {
      /// <summary>The system instances created so far.</summary>
      public IEnumerable<object> GetAllSystemInstances()
      {
         return _componentManager.GetAllSystemInstances();
      }
   }
}
