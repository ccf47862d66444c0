// The structured-text implementation contract of part 128 (not built; it declares none) that the POU
// object uses: held here until 128 comes in, then moved there.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STObject
{
	[ReleasedInterface]
	public interface ISTImplementationObject : IImplementationObject
	{
		ITextDocument TextDocument { get; }
	}
}
