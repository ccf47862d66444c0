// The flat element list provider, moved unchanged out of DependencyBag.Pending.cs.
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal partial class DependencyBag
    {
        [InjectSingleInstance]
        public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }
    }
}
