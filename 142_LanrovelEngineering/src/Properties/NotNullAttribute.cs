using System;

namespace Lanrovel.Engineering.Properties
{
    /// <summary>
    /// Code-analysis annotation: the marked element never holds null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
