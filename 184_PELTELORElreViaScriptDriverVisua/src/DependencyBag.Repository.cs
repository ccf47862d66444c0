namespace PELTELOR.ElreVia.ScriptDriverVisualization
{
  using PELTELOR.ElreVia.Core.ComponentModel;
  using PELTELOR.ElreVia.VisualElemRepository;

  // Moved unchanged from DependencyBag.cs: the visual element repository's contract
  // (IVisualElementRepository10, 664) is out for now in 665's project, so this provider is too.
  internal partial class DependencyBag
  {
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IVisualElementRepository10> VisualElementRepositoryProvider { get; private set; }
  }
}
