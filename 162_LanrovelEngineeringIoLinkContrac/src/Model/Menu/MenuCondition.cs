namespace Lanrovel.Engineering.IoLink.Contracts.Model.Menu
{
  /// <summary>
  /// Unsupported feature
  /// </summary>
  public class MenuCondition
  {
    /// <summary>
    /// 
    /// </summary>
    /// <param name="variableId"></param>
    /// <param name="subIndex"></param>
    /// <param name="conditionParameterValue"></param>
    public MenuCondition(string variableId, byte? subIndex, IoLinkParameterValue conditionParameterValue)
    {
      // A null subindex is kept as null, not turned into zero.
      this.VariableId = variableId;
      this.SubIndex = subIndex;
      this.Value = conditionParameterValue;
    }

    /// <summary>
    /// 
    /// </summary>
    public string VariableId { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public byte? SubIndex { get; private set; }

    /// <summary>
    /// 
    /// </summary>
    public IoLinkParameterValue Value { get; private set; }
  }
}
