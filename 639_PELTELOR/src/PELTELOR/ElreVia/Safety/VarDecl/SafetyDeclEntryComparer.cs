namespace PELTELOR.ElreVia.Safety.VarDecl
{
  using System;
  using PELTELOR.ElreVia.ProjectCompare;

  /// <summary>
  /// Comparer to compare two SafetyDeclarationTableEntry with each other
  /// </summary>
  public class SafetyDeclEntryComparer : IDiffComparer
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SafetyDeclEntryComparer"/> class.
    /// </summary>
    public SafetyDeclEntryComparer()
      : base()
    { }

    /// <summary>
    /// Determines whether the specified right variable declaration corresponds to the given left one.
    /// </summary>
    /// <param name="leftItem">The left item.</param>
    /// <param name="rightItem">The right item.</param>
    /// <param name="bIgnoreWhitespace">if set to <c>true</c> [b ignore whitespace].</param>
    /// <param name="bIgnoreComments">if set to <c>true</c> [b ignore comments].</param>
    /// <param name="bIgnoreProperties">if set to <c>true</c> [b ignore properties].</param>
    /// <returns>true, if it corresponds</returns>
    public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace,
                       bool bIgnoreComments, bool bIgnoreProperties)
    {
      ISafetyDeclarationTableEntry leftEntry = (ISafetyDeclarationTableEntry)leftItem;
      ISafetyDeclarationTableEntry rightEntry = (ISafetyDeclarationTableEntry)rightItem;
      // Entries correspond only by Id, so renamed or retyped entries still pair up as the same
      // row.
      return (leftEntry.Id == rightEntry.Id);
    }

    /// <summary>
    /// Gets the hash code.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="bIgnoreWhitespace">if set to <c>true</c> [b ignore whitespace].</param>
    /// <param name="bIgnoreComments">if set to <c>true</c> [b ignore comments].</param>
    /// <param name="bIgnoreProperties">if set to <c>true</c> [b ignore properties].</param>
    /// <returns>
    /// returns the hash code for this entry
    /// </returns>
    public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
    {
      ISafetyDeclarationTableEntry entry = (ISafetyDeclarationTableEntry)item;
      // Scope, name and type are lower-cased, so their case is ignored in the hash; initial value
      // and comment stay case-sensitive. The ignore flags are not used here. A changed field gives
      // a different hash while Equals still pairs the entries by Id.
      string stToHash = entry.Id.ToString() + entry.OutCommented.ToString() + entry.Scope.ToLowerInvariant() +
                        entry.Name.ToLowerInvariant() + entry.Type.ToLowerInvariant() +
                        entry.InitialValue + entry.Comment;
      return stToHash.GetHashCode();
    }
  }
}
