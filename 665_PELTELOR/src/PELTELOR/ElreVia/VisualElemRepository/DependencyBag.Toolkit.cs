// The element toolkit provider, moved unchanged out of DependencyBag.Pending.cs (the toolkit contract is written in
// VisuElementToolkitContracts.cs).
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.VisuElementToolkit;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal partial class DependencyBag
    {
        /// <summary>
        /// Optional; the element toolkit may be missing from the host.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IVisuElementToolkit> VisuElementToolkitProvider { get; private set; }
    }
}
