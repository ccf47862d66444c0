namespace PELTELOR.ElreVia.Safety
{
  using System.Collections;

  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;

  /// <summary>
  /// provides access to the safety nvl receiver network items.
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyNVLMainPLCConfigProvider
  {
    /// <summary>
    /// The list of network items of the safety main plc configuration.
    /// </summary>
    IList SNVLReceiverNetworkItems { get; set; }

    /// <summary>
    /// Gets the Safety NVL receiver ident range start.
    /// </summary>
    string ListIdentFrom { get; }

    /// <summary>
    /// Gets the Safety NVL receiver ident range end.
    /// </summary>
    string ListIdentTo { get; }

    /// <summary>
    /// Gets or sets the Safety NVL receiver ident range.
    /// </summary>
    ushort SNVLIdentRange { get; set; }
  }
}
