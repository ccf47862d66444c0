/*
 * Declares the frame's management of views and editor views: opening them by factory Guid and
 * instance data string, listing them by meta object stub, project handle and object Guid or
 * factory Guid, activating, closing and re-captioning them. It also shows filtered context menus,
 * selects editor view factories, supplies icons, and raises ViewOpening, ViewOpened and
 * ViewClosed. IFrame2 through IFrame18 each extend the previous one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IFrame
	{
		[Obsolete("Use the SystemInstances.FrameForm instead. If you continue using this property, 'null' will be returned for non-Windows Forms implementations.")]
		Form Form { get; }
		IViewFactoryManager ViewFactoryManager { get; }
		IEditorView OpenEditorView (IMetaObjectStub metaObject, Guid factoryGuid, string stInstanceData);
		IEditorView[] GetEditorViews ();
		IEditorView[] GetEditorViews (IMetaObjectStub metaObject);
		IEditorView[] GetEditorViews (int nProjectHandle, Guid objectGuid);
		IView OpenView (Guid factoryGuid, string stInstanceData);
		void CloseView (IView view);
		IView[] GetViews ();
		IView[] GetViews (Guid factoryGuid);
		IView ActiveView { get; set; }
		IEditorView EditorViewInFront { get; set; }
		void UpdateCaption (IView view);
		/// <summary>
		/// The returned IProgressCallback is the handle for reporting progress; IFrame12 tells
		/// whether a lengthy operation is active, and IFrame18 adds a second way to start one.
		/// </summary>
		IProgressCallback StartLengthyOperation ();
		IMessageService MessageService { get; }
		void DisplayContextMenu (Guid defaultCommandGuid, Guid[] additionalCommandGuids, ContextMenuFilterCallback filterCallback, Control control, Point clientPos);
		Guid SelectEditorViewFactory (IMetaObjectStub mos);
		bool FullScreen { get;set;}
		Icon GetIconForObject (IMetaObjectStub mos, bool bLargeIcon);
		Icon GetCommonIcon (string stIconName);
		event ViewCancelEventHandler ViewOpening;
		event ViewEventHandler ViewOpened;
		event ViewEventHandler ViewClosed;
	}
}
