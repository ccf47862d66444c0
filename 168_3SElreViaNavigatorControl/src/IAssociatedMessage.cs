using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace _3S.ElreVia.NavigatorControl
{
  /// <summary>
  /// This interface can be used be INavigatorControlExtension4::GetAdditionalActionButtonCallback
  /// to add buttons dynamically without modifying MessageCategories.
  /// Then the NavigatorControl renders a IAssociatedMessageGroup or marks 
  /// IAssociatedSpecificMessageGroups based on the values of this interface.
  /// </summary>
  [ReleasedInterface]
  public interface IAssociatedMessage
  {
    /// <summary>
    /// guid of the messages' category
    /// </summary>
    Guid CategoryGuid { get; }
    /// <summary>
    /// message (can be null)
    /// </summary>
    IMessage Message { get; }
  }
}
