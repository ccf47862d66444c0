/*
 * Holds the static callbacks shared by every navigator that AbstractNavigatorFactory creates:
 * FilterCallback decides which objects appear, RenderingCallback styles them, and the event
 * handlers push the control's selection into its project before running the edit-object command or
 * showing its context menu. Visibility is resolved by walking the object hierarchy upward through
 * the object manager and asking the hidden-object adorners at each level. CheckSubDevices is a
 * separate recursive test over device objects that combines online module status bits and returns
 * false once an object reports a status other than zero or the accepted value.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Compilation;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.Core.Text;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	internal abstract class Common
	{
		/// <summary>
		/// Command GUID used both to run the edit action in OnPerformAction and to pick the context
		/// menu in OnPopupContextMenu.
		/// </summary>
		private static readonly Guid GUID_EDITOBJECT = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");

		/// <summary>
		/// Loaded during type initialization through APEnvironment, so initializing Common also
		/// creates the dependency bag and resolves the engine.
		/// </summary>
		private static readonly Icon ICON_MODULEOK = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Ok.ico");
		private static readonly Icon ICON_MODULEERROR = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Error.ico");
		private static readonly Icon ICON_MODULEERROR_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Error_Diagnosis.ico");
		private static readonly Icon ICON_MODULENOLICENSE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_NoLicense.ico");
		private static readonly Icon ICON_MODULENOLICENSE_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_NoLicense_Diagnosis.ico");
		private static readonly Icon ICON_EMPTY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Empty.ico");
		private static readonly Icon ICON_MODULEREDUNDANCYPASSIVE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_RedundancyPassive.ico");
		private static readonly Icon ICON_MODULEREDUNDANCYPASSIVE_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_RedundancyPassive_Diagnosis.ico");
		private static readonly Icon ICON_MODULEUNKNOWN = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Unknown.ico");
		private static readonly Icon ICON_MODULE_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Diagnosis.ico");
		private static readonly Icon ICON_MODULEWARNING = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Warning.ico");
		private static readonly Icon ICON_MODULEWARNING_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Warning_Diagnosis.ico");

		private static readonly Icon ICON_MODULEERROR_DIAGNOSIS_CLEARED = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Error_Diagnosis_Cleared.ico");
		private static readonly Icon ICON_MODULENOLICENSE_DIAGNOSIS_CLEARED = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_NoLicense_Diagnosis_Cleared.ico");
		private static readonly Icon ICON_MODULEREDUNDANCYPASSIVE_DIAGNOSIS_CLEARED = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_RedundancyPassive_Diagnosis_Cleared.ico");
		private static readonly Icon ICON_MODULEWARNING_DIAGNOSIS_CLEARED = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Warning_Diagnosis_Cleared.ico");
		private static readonly Icon ICON_MODULE_DIAGNOSIS_CLEARED = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Diagnosis_Cleared.ico");

		#region DestroyIcon

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern bool DestroyIcon(IntPtr handle);

		#endregion // DestroyIcon

		#region FilterCallback

		/// <summary>
		/// Returns true when the object's node may be shown. Hidden objects are rejected first;
		/// folders are kept only if the control's structured view contains them; with a null or
		/// "All" filter every other object passes; otherwise an object is kept only when its root
		/// object's type maps to this control's structured view.
		/// </summary>
		public static bool FilterCallback(INavigatorControl control, IMetaObjectStub mos, object data)
		{
			// The data comes from SetContent in AbstractNavigatorFactory.Create; null or
			// non-string data counts as "All".
			string filter = data as string;
			if (filter == null)
				filter = "All";

			Type oType = mos.ObjectType;
			Debug.Assert(oType != null);

			var shouldBeHidden = IsHidden(mos);
			var folderObject = typeof(IFolderObject).IsAssignableFrom(oType);

			#region reasons to return false

			// delegate to 'IHiddenObjectAdorners'
			if (shouldBeHidden)
				return false;

			#endregion

			#region evaluate the chosen rules

			// special filter rule for displaying folders
			if (folderObject)
			{
				// challenge the given folder object: 
				// is it contained in the asked view? - false if not.
				var svm = APEnvironment.ObjectMgr.GetStructuredView(mos.ProjectHandle, control.StructuredViewGuid);
				Debug.Assert(svm != null);
				// Folders are decided here, so the filter string never affects them.
				return svm.GetNode(mos.ObjectGuid) != null;
			}

			// special treatment for nodes which should be only visible in their specific tree view
			if (filter == "All")
				return true;

			// Example: with a filter other than "All", an object whose root type maps to a
			// different structured view GUID returns false and stays out of this tree.
			var rootType = GetRoot(mos).ObjectType;
			return APEnvironment.StructuredViewDeterminator.GetStructuredViewGuidForRootObjectType(rootType) == control.StructuredViewGuid;

			#endregion
		}

		/// <summary>
		/// True if the object or any ancestor implements IHiddenObject, or if any adorner asks to
		/// hide the object or any ancestor. Each step loads the parent stub, so the work grows with
		/// depth times the number of adorners; with no adorners only the interface test is left.
		/// </summary>
		private static bool IsHidden(IMetaObjectStub mos)
		{
			if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
				return true;

			while (true)
			{
				// Any on an empty adorner sequence yields false, so the walk simply continues to
				// the parent.
				if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
					return true;

				if (mos.ParentObjectGuid == Guid.Empty)
					return false;

				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

				if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
					return true;
			}
		}

		#endregion // FilterCallback

		#region RenderingCallback

		/// <summary>
		/// Objects excluded from the build are shown in gray, objects with an external implementation in italics.
		/// </summary>
		public static void RenderingCallback(INavigatorControl control, IMetaObjectStub mos, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
		{
			// The two checks are independent, so an excluded external object is both gray and
			// italic; the text, back color and decorating icons are left as the control supplied
			// them.
			if (IsExcludedFromBuild(mos))
				foreColor = SystemColors.GrayText;
			if (IsExternalImplementation(mos))
				fontStyle |= FontStyle.Italic;
		}

		private static bool IsExcludedFromBuild(IMetaObjectStub mos)
		{
			return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid);
		}

		/// <summary>
		/// Takes the build flag <see cref="IBuildProperty.External"/>
		/// into account which is part of the corresponding object.
		/// </summary>
		/// <param name="mos">The object to check.</param>
		/// <returns><c>true</c> if the given object carries the external build flag.</returns>
		private static bool IsExternalImplementation(IMetaObjectStub mos)
		{
			// Only the first IBuildProperty among the object's properties is consulted; having
			// none gives false.
			var buildProp = mos.Properties.OfType<IBuildProperty>().FirstOrDefault();
			return buildProp != null && buildProp.External;
		}

		/// <summary>
		/// OR of every value declared in ModuleStatus, computed on first use and cached; online
		/// status bits outside it are stripped before evaluation. If the declared values OR to
		/// zero, the loop runs again on every access.
		/// </summary>
		private static ModuleStatus DefinedModuleStatusBits
		{
			get
			{
				if (s_DefinedModuleStatusBits == 0)
				{
					foreach (ModuleStatus status in Enum.GetValues(typeof(ModuleStatus)))
					{
						s_DefinedModuleStatusBits |= status;
					}
				}
				return s_DefinedModuleStatusBits;
			}
		}
		private static ModuleStatus s_DefinedModuleStatusBits = 0;

		private const ModuleStatus INVERTED_STATUS_BITS = (ModuleStatus)0xF1;
		private const ModuleStatus IGNORED_STATUS_BITS = (ModuleStatus)0x07;
		private const ModuleStatus ACCEPTED_STATUS = (ModuleStatus)0x08;

		/// <summary>
		/// Returns true unless some existing, non-excluded object in objectGuids, or any of its
		/// sub-objects recursively, has a combined online status that is neither zero nor exactly
		/// ACCEPTED_STATUS. Without a device controller it returns true at once; GUIDs that do not
		/// exist are skipped, and an object excluded from build is skipped together with its whole
		/// subtree.
		/// </summary>
		internal static bool CheckSubDevices(int nProjectHandle, Guid[] objectGuids)
		{
			bool cs = true;
			IDeviceController controller = APEnvironment.DeviceControllerOrNull;
			if (controller != null)
			{
				foreach (Guid subObjectGuid in objectGuids)
				{
					if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, subObjectGuid))
					{
						ModuleStatus combinedModuleStatus = 0;
						IMetaObjectStub subObjectMos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjectGuid);
						if (!IsExcludedFromBuild(subObjectMos))
						{
							foreach (IModuleRuntimeInfo info in controller.GetDeviceInfo(nProjectHandle, subObjectGuid))
							{
								if (info.StatusAvailable)
								{
									// Each available status is masked to the defined bits, XOR-ed
									// with INVERTED_STATUS_BITS and stripped of
									// IGNORED_STATUS_BITS before being OR-ed into the combined
									// value. Example: if the masked status is 0xF9, XOR gives
									// 0x08, clearing 0x07 leaves 0x08, equal to ACCEPTED_STATUS; a
									// masked 0xF1 becomes 0 and adds nothing.
									ModuleStatus onlineModuleStatus = info.Status & DefinedModuleStatusBits;
									onlineModuleStatus = onlineModuleStatus ^ INVERTED_STATUS_BITS;
									onlineModuleStatus = onlineModuleStatus & ~IGNORED_STATUS_BITS;

									combinedModuleStatus |= onlineModuleStatus;
								}
							}

							// An unaccepted status ends the whole loop, so later siblings are not
							// checked; a zero result, as when no info reports StatusAvailable,
							// counts as passing.
							if (combinedModuleStatus != 0 && combinedModuleStatus != ACCEPTED_STATUS)
							{
								cs = false;
								break;
							}

							// A failing subtree only clears cs through &= and does not break, so
							// later siblings are still examined.
							cs &= CheckSubDevices(nProjectHandle, subObjectMos.SubObjectGuids);
						}
					}
				}
			}
			return cs;
		}

		/// <summary>
		/// Follows ParentObjectGuid until it is empty; an object without a parent is its own root.
		/// </summary>
		public static IMetaObjectStub GetRoot(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
			}
			return mos;
		}

		/// <summary>
		/// Starts with the parent, so an application object passed in is never returned for itself;
		/// yields the nearest ancestor implementing IApplicationObject, or Guid.Empty when there is
		/// none.
		/// </summary>
		public static Guid GetApplicationGuid(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					return mos.ObjectGuid;
				}
			}
			return Guid.Empty;
		}

		#endregion // RenderingCallback

		#region PerformAction

		/// <summary>
		/// Publishes the selection first so the command sees the activated nodes, then runs the
		/// edit command only if it exists and is enabled and visible. ICommandManager3 and
		/// ICommandManager2 are used when the command manager implements them; otherwise the
		/// command's own state and batch execution apply, and nothing runs when
		/// CreateBatchArguments returns null.
		/// </summary>
		public static void OnPerformAction(object sender, EventArgs e)
		{
			UpdateGlobalSelection(sender as INavigatorControl);
			IStandardCommand command = APEnvironment.Engine.CommandManager.GetCommand(GUID_EDITOBJECT) as IStandardCommand;
			bool enabled, visible;
			var mgr3 = APEnvironment.Engine.CommandManager as ICommandManager3;
			if (mgr3 != null)
			{
				enabled = mgr3.GetCommandEnabled(GUID_EDITOBJECT);
				visible = mgr3.IsCommandVisible(GUID_EDITOBJECT, true);
			}
			else
			{
				enabled = command.Enabled;
				visible = command.IsVisible(true);
			}
			if (command != null && enabled && visible)
			{
				var mgr2 = APEnvironment.Engine.CommandManager as ICommandManager2;
				if (mgr2 != null)
					mgr2.ExecuteStandardCommand(GUID_EDITOBJECT, true);
				else
				{
					string[] args = command.CreateBatchArguments();
					if (args != null)
						command.ExecuteBatch(args);
				}
			}
		}

		#endregion // PerformAction

		#region SelectionChanged

		public static void OnSelectionChanged(object sender, EventArgs e)
		{
			UpdateGlobalSelection(sender as INavigatorControl);
		}

		#endregion // SelectionChanged

		#region FocusEnter

		public static void OnFocusEnter(object sender, EventArgs e)
		{
			UpdateGlobalSelection(sender as INavigatorControl);
		}

		#endregion // FocusEnter

		#region PopupContextMenu

		public static void OnPopupContextMenu(object sender, EventArgs e)
		{
			UpdateGlobalSelection(sender as INavigatorControl);
			// The sender must be a Control; the menu appears at the current mouse position
			// converted to that control's client coordinates.
			APEnvironment.Engine.Frame.DisplayContextMenu(GUID_EDITOBJECT, null, null, (Control)sender, ((Control)sender).PointToClient(Control.MousePosition));
		}

		#endregion // PopupContextMenu

		#region UpdateGlobalSelection

		/// <summary>
		/// Copies the control's selected nodes into its project's SelectedSVNodes; nothing happens
		/// for a null control, for an INavigatorControl6 whose UpdateGlobalSelection is false, or
		/// when no project has the control's handle.
		/// </summary>
		private static void UpdateGlobalSelection(INavigatorControl control)
		{
			if (control != null)
			{
				INavigatorControl6 nc6 = (control as INavigatorControl6);
				if (nc6 == null || nc6.UpdateGlobalSelection)
				{
					IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(control.ProjectHandle);
					if (project != null)
					{
						project.SelectedSVNodes = control.SelectedSVNodes;
					}
				}
			}
		}

		#endregion // UpdateGlobalSelection

	}
}
