// Stand-in for Microsoft.Practices.Unity's DependencyAttribute: marks a property or field that the container fills.
// The engineering's system manager (142) fills members that carry an attribute of this name.
using System;

namespace Microsoft.Practices.Unity
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class DependencyAttribute : Attribute
    {
    }
}
