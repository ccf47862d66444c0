// Stand-in for the IDE platform's injection of the active profile (the host that loads the plug-in parts is not
// rebuilt): a dependency-bag property marked InjectActiveProfile gets the component manager's active profile.
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   public sealed partial class ComponentModel
   {
      private static void InjectActiveProfile(object target, PropertyInfo property)
      {
         if (Attribute.IsDefined(property, typeof(InjectActiveProfileAttribute)))
            property.GetSetMethod(true).Invoke(target, new object[] { new ActiveProfileInformation() });
      }

      private sealed class ActiveProfileInformation : IProfileInformation
      {
         public Profile Profile => ComponentManager.Singleton.ActiveProfile;

         public string ProfileName => ComponentManager.Singleton.ActiveProfileName;
      }
   }
}
