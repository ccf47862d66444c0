// The nullable analysis attribute the hierarchical properties editor's parameters carry; net48's own is internal.
namespace System.Diagnostics.CodeAnalysis
{
	/// <summary>Null is allowed as input even where the type disallows it.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = false)]
	internal sealed class AllowNullAttribute : Attribute
	{
	}
}
