namespace PELTELOR.ElreVia.ScriptDriverVisualization
{
  using PELTELOR.ElreVia.VisualElemRepository;

  // Moved unchanged from APEnvironment.cs: the visual element repository's contract
  // (IVisualElementRepository10, 664) is out for now in 665's project, so this member is too.
  internal static partial class APEnvironment
  {
    public static IVisualElementRepository10 VisualElementRepository
    {
      get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
    }
  }
}
