// Stand-in for the IDE platform's released-API attributes of members and enums (the host that loads
// the plug-in parts is not rebuilt). Called members only.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
   [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Field)]
   public sealed class ReleasedMemberAttribute : Attribute { }

   [AttributeUsage(AttributeTargets.Enum)]
   public sealed class ReleasedEnumAttribute : Attribute { }
}
