// Stand-in for the NullGuard weaver's attribute library (not served): marks a parameter that may be null.
// Without the weaver no null checks are added, so the attribute only documents the parameter.
using System;

namespace NullGuard
{
   [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue)]
   public sealed class AllowNullAttribute : Attribute
   {
   }
}
