using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.POUObject;

namespace _3S.ElreVia.VisualElemRepository
{
}
