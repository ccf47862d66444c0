namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core.Components;

  /// <summary>
  /// ISafetyNVLReceiverTableEntry interface
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyNVLReceiverTableEntry : ISafetyDeclarationTableEntry
  {
    /// <summary>
    /// Gets or sets the name of the remote object (e.g. the variable name of the sender in case of a NVLVariable).
    /// </summary>
    string RemoteName { get; set; }

    /// <summary>
    /// Sets the name, that is, sets the NameProp at wanted index.
    /// </summary>
    /// <param name="idx">The index.</param>
    /// <param name="newName">New name of the entry.</param>
    void SetName(int idx, string newName);

    /// <summary>
    /// Gets the name in code.
    /// </summary>
    string NameInCode { get; }

    /// <summary>
    /// Gets scope in safety code.
    /// </summary>
    string ScopeInSafetyCode { get; }
  }
}
