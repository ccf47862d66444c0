namespace Lanrovel.Engineering.Resources
{
  /// <summary>
  /// The state image indexes of a check box tree: the order in which the tree adds its check icons.
  /// </summary>
  public enum IoddCheckBoxState
  {
    Unchecked = 0,
    Intermediate = 1,
    Checked = 2,
    Disabled = 3
  }
}
