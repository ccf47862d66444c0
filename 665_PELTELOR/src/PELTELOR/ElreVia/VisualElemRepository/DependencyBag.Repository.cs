// The repository provider, moved unchanged out of DependencyBag.Pending.cs; out with the repository class (OutForNow.props).
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal partial class DependencyBag
    {
        /// <summary>
        /// Provides the repository itself through the shared component model. Use this instead of
        /// constructing a new VisualElementRepository.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<VisualElementRepository> VisualElementRepositoryProvider { get; private set; }
    }
}
