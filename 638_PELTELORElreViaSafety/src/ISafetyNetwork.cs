namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Expressions;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Safety.NWLObject;

  /// <summary>
  /// The interface for all safety networks.
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyNetwork : INetwork4
  {
    /// <summary>
    /// Gets or sets the box tree.
    /// </summary>
    IBoxTree Tree { get; set; }
  }
}
