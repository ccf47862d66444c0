using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using System.Windows.Forms;
using System.Drawing;

namespace _3S.ElreVia.NavigatorControl {
	/// <summary>
	/// Derive from this interface to implement your own Project-Navigator!
	/// </summary>
	/// <category type="Derive">
	///<referencedtype name="PELTELOR.ElreVia.Core.Views.IView" vereinbarung="optional_implement"/>
	/// </category>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface INavigatorControl : PELTELOR.ElreVia.Core.Views.IView {
		/// <summary>
		/// Sets the appearance for the navigator control
		/// </summary>
		/// <param name="smallIcon">Icon for small icons</param>
		/// <param name="largeIcon">Icon for large icons</param>
		/// <param name="stCaption">The text for the title, caption and location.</param>
		/// <param name="defaultDockingPosition">The default docking position for the view.</param>
		/// <param name="possibleDockingPositions">The number of possible docking position for the view.</param>
		void SetAppearance(Icon smallIcon, Icon largeIcon, string stCaption, PELTELOR.ElreVia.Core.Views.DockingPosition defaultDockingPosition, 
		  PELTELOR.ElreVia.Core.Views.DockingPosition possibleDockingPositions, NavigatorRenderingCallback renderingCallback, object renderingCallbackData);

		/// <summary>
		/// Sets the structured view to be used e.g. with the Project-Navigator, and the callback function for the filtering 
		/// of the objects in IMetaObject.
		/// </summary>
    /// <param name="nProjectHandle">Project handle.</param>
		/// <param name="structuredViewGuid">The structured view guid.</param>
		/// <param name="callback">Address of a filter callback function.</param>
		/// <param name="callbackData">User data to pass to the filter callback function.</param>
		void SetContent(int nProjectHandle, Guid structuredViewGuid, NavigatorControlFilterCallback callback, object callbackData);

		/// <summary>
		/// The project handle of the object the Control has been set up with.
		/// </summary>
		int ProjectHandle { get; }

		/// <summary>
		/// The structured view guid of the object the Control has been set up with.
		/// </summary>
		Guid StructuredViewGuid { get; }

		/// <summary>
		/// The callback for the appearance that was set for the Navigator.
		/// </summary>
		NavigatorControlFilterCallback Callback { get; }

		/// <summary>
		/// The data that is used for the filter callback of the Navigator.
		/// </summary>
		object CallbackData { get; }

		/// <summary>
		/// The callback for the renderings that was set for the Navigator.
		/// </summary>
		NavigatorRenderingCallback RenderingCallback { get; }

		/// <summary>
		/// The data that is used for the renderings that was set for the Navigator.
		/// </summary>
		object RenderingCallbackData { get; }

		/// <summary>
		/// True:=Show a toolbar at the top of the control.
		/// </summary>
		bool ShowTools { get; set; }

		/// <summary>
		/// True:=The control is read-only and no editing is allowed.
		/// </summary>
		bool ReadOnly { get; set; }

		/// <summary>
		/// True:=delete, undo, redo, paste and add commands are enabled.
		/// False:=delete, undo, redo, paste and add commands are disabled.
		/// default:=true
		/// </summary>
		bool EnablePerformAction { get; set; }

		/// <summary>
		/// Ļf set to true, the navigator sorts by type by default
		/// </summary>
		bool SortByType { get; set; }

		/// <summary>
		/// If set to true, the navigator sorts ascending by default
		/// </summary>
		bool SortAscending { get; set; }

		/// <summary>
		/// If set to true, the navigator can span selections.
		/// </summary>
		bool MultiSelect { get; set; }

		/// <summary>
		///  moves the focus away from the navigator control
		/// </summary>
		/// <returns>true := focus was moved</returns>
		bool Focus();

		/// <summary>
		/// expand all nodes 
		/// </summary>
		void ExpandAll();

		/// <summary>
		/// collapse all nodes 
		/// </summary>
		void CollapseAll();

		/// <summary>
		/// persistence guid of the control
		/// </summary>
		Guid PersistenceGuid { get; set; }

		/// <summary>
		/// set selected nodes
		/// </summary>
		ISVNode[] SelectedSVNodes { get; set; }

		/// <summary>
		/// all displayed nodes
		/// </summary>
		ISVNode[] AllSVNodes { get; }

		/// <summary>
		/// used to update the node text
		/// </summary>
		/// <param name="objectGuids">guids of objects to be updated, if null then update the entire tree</param>
		void UpdateNodes(Guid[] objectGuids);

		/// <summary>
		/// Redraws the control
		/// </summary>
		void Refill();

		/// <summary>
		/// Retrieves the number of top-level - objects in the Navigator
		/// </summary>
		int TopLevelObjectCount { get; }

		/// <summary>
		/// is called when selection has changed
		/// </summary>
		event EventHandler SelectionChanged;

		/// <summary>
		/// is called to perform a default action e.g. double click or hit enter
		/// </summary>
		event EventHandler PerformAction;

		/// <summary>
		/// is called when a popup menu is requested
		/// </summary>
		event EventHandler PopupContextMenu;

		/// <summary>
		/// is called when focus enters navigator control
		/// </summary>
		event EventHandler FocusEnter;

		/// <summary>
		/// is called when focus leaves navigator control
		/// </summary>
		event EventHandler FocusLeave;
	}

	#region INavigatorControl2
	/// <summary>
	/// Each numbered interface only adds members, so a caller holding an INavigatorControl can test
	/// for INavigatorControl2 and later versions to reach the newer members. Released interfaces
	/// are extended by adding a new number, never by editing an existing one.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface INavigatorControl2 : INavigatorControl {
		/// <summary>
		/// show checkboxes for nodes
		/// </summary>
		bool CheckableNodes { get; set; }

		/// <summary>
		/// set checked nodes
		/// </summary>
		ISVNode[] CheckedSVNodes { get; set; }

		/// <summary>
		/// is called when a checkbox has changed to full checked or unchecked
		/// </summary>
		event EventHandler CheckChanged;
	}
	#endregion INavigatorControl2

	#region INavigatorControl3
	/// <summary>
	/// This interface relists IView, INavigatorControl and INavigatorControl2 even though
	/// INavigatorControl2 already implies them. It adds no members and keeps the inheritance chain
	/// explicit.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface INavigatorControl3 : PELTELOR.ElreVia.Core.Views.IView, INavigatorControl, INavigatorControl2 {
		/// <summary>
		/// collapse a Node that is identified by the META-object guid
		/// </summary>
		/// <param name="objectGuid">META-object guid</param>
		void Collapse(Guid objectGuid);

		/// <summary>
		/// expand a Node that is identified by the META-object guid
		/// </summary>
		/// <param name="objectGuid">META-object guid</param>
		void Expand(Guid objectGuid);

		/// <summary>
		/// check whether a Node, that is identified by the META-object guid, is expanded
		/// </summary>
		/// <param name="objectGuid">META-object guid</param>
		/// <returns>true := node is expanded</returns>
		bool Expanded(Guid objectGuid);
	}
	#endregion INavigatorControl3

	#region helper delegates
	/// <summary>
	/// The control calls this for each object factory it may offer for adding objects. The data
	/// argument is passed through unchanged, as the caller supplied it.
	/// </summary>
	[ReleasedDelegate]
	public delegate bool NavigatorControlAddObjectFilterCallback(INavigatorControl control, PELTELOR.ElreVia.Core.Objects.IObjectFactory objectFactory, object data);

	/// <summary>
	/// The filter receives the callbackData given to SetContent. The bool result decides whether
	/// the meta object is shown, which callers must check in the implementation.
	/// </summary>
	[ReleasedDelegate]
	public delegate bool NavigatorControlFilterCallback(INavigatorControl control, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObject, object data);
	#endregion helper delegates

  #region INavigatorControl4
  /// <summary>
  /// This adds the sort menus as a pair of separate switches, so the sort-type and sort-order menus
  /// can be shown independently.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
  public interface INavigatorControl4 : PELTELOR.ElreVia.Core.Views.IView, INavigatorControl, INavigatorControl2, INavigatorControl3 {
    /// <summary>
    /// Ļf set to true, the navigator shows a sorttype menu
    /// </summary>
    bool ShowMenuSortType { get; set; }

    /// <summary>
    /// If set to true, the navigator shows a sortorder menu
    /// </summary>
    bool ShowMenuSortOrder { get; set; }
  }
  #endregion INavigatorControl4

  #region INavigatorControl5
  /// <summary>
  /// Setting ProjectModelProvider replaces the model the control builds through CreateProjectModel
  /// with the extension's own.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
  public interface INavigatorControl5 : PELTELOR.ElreVia.Core.Views.IView, INavigatorControl, INavigatorControl2, INavigatorControl3, INavigatorControl4 {
    /// <summary>
    /// IProjectModel implementation to use
    /// </summary>
    IProjectModelProvider ProjectModelProvider { get; set; }
  }
  #endregion INavigatorControl5

  #region INavigatorControl6
  /// <summary>
  /// UpdateGlobalSelection defaults to true. Setting it to false keeps selection changes local to
  /// this control.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
  public interface INavigatorControl6 : PELTELOR.ElreVia.Core.Views.IView, INavigatorControl, INavigatorControl2, INavigatorControl3, INavigatorControl4, INavigatorControl5 {
    /// <summary>
    /// Sets or gets if the global selection is updated after a selection change.
    /// Default: true.
    /// </summary>
    bool UpdateGlobalSelection { get; set; }
  }
  #endregion INavigatorControl6

  #region INavigatorControl7
  /// <summary>
  /// This filter applies when adding objects rather than when showing them, and is distinct from
  /// the display filter passed to SetContent.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
  public interface INavigatorControl7 : PELTELOR.ElreVia.Core.Views.IView, INavigatorControl, INavigatorControl2, INavigatorControl3, INavigatorControl4, INavigatorControl5, INavigatorControl6 {
    /// <summary>
    /// This can be read and replaced after setup, unlike the display filter, which is fixed by
    /// SetContent.
    /// </summary>
    NavigatorControlAddObjectFilterCallback AddObjectFilterCallback { get; set; }
  }
  #endregion INavigatorControl7
}
