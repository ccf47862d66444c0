// The element toolkit's creation, moved unchanged out of APEnvironment.Pending.cs.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    static partial class APEnvironment
    {
        public static PELTELOR.ElreVia.VisuElementToolkit.IVisuElementToolkit TryCreateVisuElementToolkit()
        {
            return s_bag.Value.VisuElementToolkitProvider.Create();
        }
    }
}
