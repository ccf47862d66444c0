// Stand-in for the IDE platform's released-API attributes in the form that names the version a
// member was released in (the host that loads the plug-in parts is not rebuilt).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
   public sealed partial class ReleasedInterfaceAttribute
   {
      public ReleasedInterfaceAttribute() { }

      public ReleasedInterfaceAttribute(string stVersion) { Version = stVersion; }

      public ReleasedInterfaceAttribute(string stComponent, string stVersion, string stRemark) { Version = stVersion; }

      public string Version { get; }
   }

   public sealed partial class ReleasedEnumMemberAttribute
   {
      public ReleasedEnumMemberAttribute() { }

      public ReleasedEnumMemberAttribute(string stVersion) { Version = stVersion; }

      public string Version { get; }
   }

   public sealed partial class ReleasedDelegateAttribute
   {
      public ReleasedDelegateAttribute() { }

      public ReleasedDelegateAttribute(string stVersion) { Version = stVersion; }

      public string Version { get; }
   }

   public sealed partial class ReleasedPropertyAttribute
   {
      public ReleasedPropertyAttribute() { }

      public ReleasedPropertyAttribute(string stVersion) { Version = stVersion; }

      public string Version { get; }
   }

   [AttributeUsage(AttributeTargets.Method)]
   public sealed class ReleasedMethodAttribute : Attribute
   {
      public ReleasedMethodAttribute(string stVersion) { Version = stVersion; }

      public string Version { get; }
   }

   [AttributeUsage(AttributeTargets.Event)]
   public sealed class ReleasedEventAttribute : Attribute
   {
      public ReleasedEventAttribute(string stVersion) { Version = stVersion; }

      public string Version { get; }
   }
}
