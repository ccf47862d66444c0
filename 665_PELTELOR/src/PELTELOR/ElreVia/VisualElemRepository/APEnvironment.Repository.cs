// The repository system instance, moved unchanged out of APEnvironment.Pending.cs; out with the repository class (OutForNow.props).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    static partial class APEnvironment
    {
        public static VisualElementRepository VisualElementRepository
        {
            get
            {
                return s_bag.Value.VisualElementRepositoryProvider.Value;
            }
        }
    }
}
