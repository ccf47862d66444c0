namespace Lanrovel.Engineering.IoLink.Contracts.Model.Menu
{
  /// <summary>
  /// Describes one button of a menu
  /// </summary>
  public class Button
  {
    /// <summary>
    /// Creates an instance of class Button.
    /// </summary>
    /// <param name="value">Value of the variable written if button is pressed</param>
    /// <param name="description">Description until you press the button</param>
    /// <param name="actionStartedMessage">Message after you press the button</param>
    public Button(IoLinkParameterValue value, string description, string actionStartedMessage)
    {
      // The value may be null, but Name then throws, because it dereferences the value.
      this.Value = value;
      this.Description = description;
      this.ActionStartedMessage = actionStartedMessage;
    }

    /// <summary>
    /// Value of the command
    /// </summary>
    public IoLinkParameterValue Value { get; }

    /// <summary>
    /// Name of the command
    /// </summary>
    public string Name => this.Value.Name;

    /// <summary>
    /// 
    /// </summary>
    public string Description { get; }

    /// <summary>
    /// 
    /// </summary>
    public string ActionStartedMessage { get; }
  }
}
