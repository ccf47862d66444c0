namespace ELREVIA.PLCopenXMLCommon
{
  /// <summary>
  /// Handles the decision whether a connection's destination or source reference belongs to a terminal or not.
  /// </summary>
  /// <param name="gob">The object to be queried</param>
  /// <param name="nLocalId">Set for LD/FBD to check a specific ConnectionPoint. Ignored in other languages</param>
  /// <returns>True if gob refers to a terminal - false otherwise</returns>
  public delegate bool IsNotTerminalHandler(GraphicalObjectBase gob, ulong nLocalId);
}
