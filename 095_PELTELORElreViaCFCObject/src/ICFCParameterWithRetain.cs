/*
 * Exposes one settable IsRetainVariable flag for an implementing type.
 */
namespace PELTELOR.ElreVia.CFCObject
{
	[Core.Components.ReleasedInterface]
	public interface ICFCParameterWithRetain
	{
		bool IsRetainVariable {get; set;}
	}
}
