namespace Lanrovel.Engineering.Annotations
{
    using System;

    /// <summary>
    /// Marks a parameter or property whose value is a key of the annotation's contract.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal sealed class ContractKeyAttribute : Attribute
    {
    }
}
