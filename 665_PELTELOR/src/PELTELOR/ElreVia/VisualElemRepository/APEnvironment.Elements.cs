// The flat element list's creation, moved unchanged out of APEnvironment.Pending.cs.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    static partial class APEnvironment
    {
        public static PELTELOR.ElreVia.VisualObject.IFlatVisualElementList CreateFlatVisualElementWrapper()
        {
            return s_bag.Value.FlatVisualElementWrapperProvider.Create();
        }
    }
}
