namespace ELREVIA.PLCopenXMLCommon
{
  /// <summary>
  /// Enumeration of qualifiers for SFC actions kept in the order of  the TC6 XML schema
  /// </summary>
  public enum Qualifier
  {
    /// <summary>
    /// Keep schema order; P1 first makes it default(Qualifier), not N.
    /// </summary>
    P1,
    N,
    P0,
    R,
    S,
    L,
    D,
    P,
    DS,
    DL,
    SD,
    SL,
  }
}
