using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace _3S.ElreVia.NavigatorControl
{
  /// <summary>
  /// Interface for adaptions of the project navigator appearance
  /// </summary>
  [ReleasedInterface]
  public interface INavigatorControlExtension {
  	/// <summary>
  	/// Retrieves the address of an application specific filter callback function for a specific navigator control.
  	/// </summary>
  	/// <param name="control">Processed navigator control.</param>
  	/// <returns>Address of the filter function.</returns>
  	NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control);
  
  	/// <summary>
  	/// Retrieves the address of an application specific rendering callback function for a specific navigator control.
  	/// </summary>
  	/// <param name="control">Processed navigator control.</param>
  	/// <returns>Address of the renderng function.</returns>
  	NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control);
  }

  /// <summary>
  /// Interface for adaptions of the project navigator appearance
  /// </summary>
  [ReleasedInterface]
  public interface INavigatorControlExtension2 : INavigatorControlExtension {
    /// <summary>
    /// Retrieves the address of an application specific icon callback function for a specific navigator control.
    /// </summary>
    /// <param name="control">Processed navigator control.</param>
    /// <returns>Address of the icon function.</returns>
    NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control);
  }

  /// <summary>
  /// Interface for adaptions of the project navigator appearance
  /// </summary>
  [ReleasedInterface]
  public interface INavigatorControlExtension3 : INavigatorControlExtension2 {
    /// <summary>
    /// Retrieves the address of an application specific project rendering callback function.
    /// </summary>
    /// <param name="control">Processed navigator control.</param>
    /// <returns>Address of the renderng function.</returns>
    NavigatorProjectRenderingCallback GetProjectRenderingCallback(INavigatorControl control);
  }

  /// <summary>
  /// Interface for adaptions of the project navigator appearance
  /// </summary>
  [ReleasedInterface]
  public interface INavigatorControlExtension4 : INavigatorControlExtension3
  {
    /// <summary>
    /// Retrieves the address of an application specific action button callback function.
    /// </summary>
    /// <param name="control">Processed navigator control.</param>
    /// <returns>Address of the action button function.</returns>
    NavigatorActionButtonCallback GetAdditionalActionButtonCallback(INavigatorControl control);
  }
  
  /// <summary>
  /// Icons and execute callbacks are passed by ref so the extension can replace both arrays. They
  /// are meant to line up index by index, one execute callback per icon, as ActionButtonIcons and
  /// ActionButtonExecuteCallbacks expose them.
  /// </summary>
  [ReleasedDelegate]
  public delegate void NavigatorActionButtonCallback(INavigatorControl control, IMetaObjectStub mos,
	object data, ref Icon[] actionButtonIcons, ref NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks);

  /// <summary>
  /// buttonRect gives the bounds of the clicked button, so the handler can position a popup next to
  /// it.
  /// </summary>
  [ReleasedDelegate]
  public delegate void NavigatorActionButtonExecuteCallback(INavigatorControl control, IMetaObjectStub mos, Rectangle buttonRect, object data);

  /// <summary>
  /// Interface for newly drawing NavigatorControlObjectNodes
  /// </summary>
  [ReleasedInterface]
  public interface INavigatorControlExtension5 : INavigatorControlExtension4
  {
    /// <summary>
    /// Retrieves an application specific INavigatorControlObjectNodeRenderer.
    /// </summary>
    /// <param name="control">Processed navigator control.</param>
    /// <returns>The node renderer.</returns>
    INavigatorControlObjectNodeRenderer GetObjectNodeRenderer(INavigatorControl control);
  }

  /// <summary>
  /// NonClientNode-data.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
  public interface INavigatorControlObjectNodeData
  {
    /// <summary>
    /// The ProjectHandle.
    /// </summary>
    int ProjectHandle { get; }
    /// <summary>
    /// the associated META-object-guid
    /// </summary>
    Guid ObjectGuid { get; }

    /// <summary>
    /// the associated icon
    /// </summary>
    Image Icon { get; }

    /// <summary>
    /// DecoratingIcons
    /// </summary>
    Icon[] DecoratingIcons { get; }

    /// <summary>
    /// display name of object without any code indicator markings
    /// </summary>
    string OrgName { get; }

    /// <summary>
    /// display name of object that must not be changed by applications/dlls with 
    /// code indicator markings
    /// </summary>
    string Text { get; }

    /// <summary>
    /// font color of object
    /// </summary>
    Color ForeColor { get; }

    /// <summary>
    /// background color of object
    /// </summary>
    Color BackColor { get; }

    /// <summary>
    /// font style of object
    /// </summary>
    FontStyle FontStyle { get; }

    /// <summary>
    /// indicates whether the node is checkable
    /// </summary>
    bool Checkable { get; }

    /// <summary>
    /// indicating whether the node is checked if it is checkable
    /// </summary>
    bool Checked { get; }

    /// <summary>
    /// action button icons
    /// </summary>
    Icon[] ActionButtonIcons { get; }

    /// <summary>
    /// the callback per action button
    /// </summary>
    NavigatorActionButtonExecuteCallback[] ActionButtonExecuteCallbacks { get; }
  }

  /// <summary>
  /// This adds message associations per node. Associated messages drive the rendering of the
  /// message group, and ReferenceSubMessage marks a specific one.
  /// </summary>
  [ReleasedInterface]
  public interface INavigatorControlObjectNodeData2 : INavigatorControlObjectNodeData
  {
    System.Collections.Generic.IEnumerable<IAssociatedMessage> AssociatedMessages { get; }
    IAssociatedMessage ReferenceSubMessage { get; }
  }

  /// <summary>
  /// The renderer may only draw within the given bounds. The proposal values are the control's own
  /// defaults, which the implementation may return unchanged.
  /// </summary>
  [ReleasedInterface]
  public interface INavigatorControlObjectNodeRenderer
  {
    /// <summary>
    /// Returns the width the cell needs. Returning proposal keeps the control's default width.
    /// </summary>
    int GetPreferredWidth(Graphics g, INavigatorControlObjectNodeData nodeData, int proposal, object data);
    /// <summary>
    /// Returns the rectangle used for in-place renaming. Returning proposal keeps the default area.
    /// </summary>
    Rectangle GetEditableArea(Graphics g, Rectangle bounds, NavigatorControlObjectNodeState state, INavigatorControlObjectNodeData nodeData, Rectangle proposal, object data);
    /// <summary>
    /// Returns whether the renderer drew the cell. The value presumably tells the control whether
    /// to skip its own drawing, so check the control before relying on that.
    /// </summary>
    bool DrawCell(Graphics g, Rectangle bounds, NavigatorControlObjectNodeState state, INavigatorControlObjectNodeData nodeData, object data);
  }
  /// <summary>
  /// These are flags, so they combine. For example, a selected node under the mouse has the value
  /// Selected | Hovered = 5.
  /// </summary>
  [Flags]
  public enum NavigatorControlObjectNodeState
  {
    /// <summary>
    /// None is zero, which means the node is not selected, focused or hovered.
    /// </summary>
    [ReleasedEnumMember]
    None = 0,
    [ReleasedEnumMember]
    Selected = 1,
    [ReleasedEnumMember]
    Focused = 2,
    [ReleasedEnumMember]
    Hovered = 4
  }
}
