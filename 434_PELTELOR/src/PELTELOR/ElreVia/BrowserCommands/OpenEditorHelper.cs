using PELTELOR.ElreVia.BrowserCommands.GoToDefinition;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.OnlineUI;
using System;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Helper class for CgIdeViewHandling when opening pou editors with go to definition commands
    /// </summary>
    static internal class OpenEditorHelper
	{
		#region Methods
		/// <summary>
		/// Opens a pou editor at the source position of the given signature
		/// </summary>
		internal static void OpenEditor(Guid activeApplicationGuid, int iProjectHandle, Guid selectionObjectGuid,
			string stInstancePath, IIdentifierInfo identinfo, ISignature sign)
		{
			// A missing signature or object to show ends the command silently without opening
			// anything.
			if (null == sign)
			{
				return;
			}

			IProject proj = Helper.GetProjectByLibraryId(sign.LibraryPath);
			IMetaObjectStub moToShow = DetermineMetaObjectStubForEditorToOpen(sign, identinfo, proj);
			if (null == moToShow)
			{
				return;
			}

			try
			{
				// The online state is preselected only for a non-empty instance path, and the
				// finally below ends it under the same condition, so Begin and End always pair up
				// even if opening throws.
				if (!string.IsNullOrEmpty(stInstancePath))
				{
					OnlineState onlineState;
					onlineState.OnlineApplication = activeApplicationGuid;
					onlineState.InstancePath = stInstancePath;
					APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(onlineState);
				}
				OpenEditor(iProjectHandle, selectionObjectGuid, identinfo, proj, moToShow);
			}
			finally
			{
				if (!string.IsNullOrEmpty(stInstancePath))
				{
					APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
				}
			}
		}

		/// <summary>
		/// Determines the stub of the meta object which shall be opened (takes care of a pou that is only source of a property)
		/// </summary>
		private static IMetaObjectStub DetermineMetaObjectStubForEditorToOpen(ISignature sign, IIdentifierInfo identinfo, IProject proj)
		{
			// Falls back to the primary project when the signature's library project is not found.
			int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (null != proj)
			{
				nPrimaryProjectHandle = proj.Handle;
			}

			IMetaObjectStub moToShow = null;
			// if it's a propertyimplementation only its property contains the guid
			if (((null == identinfo.Variable) || !identinfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)) &&
				APEnvironment.ObjectMgr.ExistsObject(nPrimaryProjectHandle, sign.ObjectGuid))
			{
				moToShow = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryProjectHandle, sign.ObjectGuid);
			}
			else if (null != identinfo.Variable &&
				APEnvironment.ObjectMgr.ExistsObject(nPrimaryProjectHandle, identinfo.Variable.SourcePosition.ObjectGuid))
			{
				moToShow = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryProjectHandle, identinfo.Variable.SourcePosition.ObjectGuid);
			}

			return moToShow;
		}

		/// <summary>
		/// Gets the guid of the pou requested to be opened.
		/// </summary>
		private static Guid GetGuidOfLibManToShow(Guid objectGuid, IProject proj)
		{
			int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			Guid gdToShow = Guid.Empty;
			// A directly referenced library is searched non-recursively first; only if that finds
			// nothing is the recursive search done for indirect use.
			if (APEnvironment.ObjectMgr.ExistsObject(nPrimaryProjectHandle, objectGuid))
			{
				// it's an library pou used directly in a project
				gdToShow = LibManHelper.FindLibMan(proj, false);
			}

			// it's an pou that belongs to a library but used indirectly
			if (Guid.Empty == gdToShow)
			{
				gdToShow = LibManHelper.FindLibMan(proj, true);
			}

			return gdToShow;
		}

		/// <summary>
		/// Opens a pou editor
		/// </summary>
		/// <returns>The opened editor view or null on failure</returns>
		private static IEditorView OpenEditor(int iProjectHandle, Guid objectGuid, IMetaObjectStub moToShow)
		{
			IEditorView ed = null;
			// it's the active editor?:
			if (moToShow.ObjectGuid == objectGuid && moToShow.ProjectHandle == iProjectHandle)
			{
				ed = APEnvironment.Engine.Frame.ActiveView as IEditorView;
			}

			if (null == ed)
			{
				ed = APEnvironment.Engine.Frame.OpenEditorView(moToShow, Guid.Empty, null);
			}

			return ed;
		}

		/// <summary>
		/// Standard opening methods. After opening of the pou editor the preselection of the source position and
		/// if needed selection of an pou inside the library manager is done.
		/// </summary>
		/// <param name="iProjectHandle">Project handle of the currently active project</param>
		/// <param name="objectGuid">Guid of the object (declaration/implementation) to open</param>
		/// <param name="identinfo">Structure containing source position of the non-qualified root identifier</param>
		/// <param name="proj">The project containing the object</param>
		/// <param name="moToShow">The meta object stub of the project</param>
		private static void OpenEditor(int iProjectHandle, Guid objectGuid, IIdentifierInfo identinfo,
			IProject proj, IMetaObjectStub moToShow)
		{
			IEditorView ed = OpenEditor(iProjectHandle, objectGuid, moToShow);
			if (null != ed)
			{
				if (null != identinfo.Variable)
				{
					ISourcePosition sp = identinfo.Variable.SourcePosition;
					// The selection length is the declared name's length, so only the identifier
					// itself is highlighted.
					ed.Select(sp.PositionCombination, identinfo.Variable.OrgName.Length);
				}

				return;
			}

			// No editor could be opened; only compiled libraries fall back to showing the object
			// in the library manager.
			if (null == proj || !proj.HasAttribute(ProjectAttributes.CompiledLibrary))
			{
				return;
			}

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			Guid gdToShow = GetGuidOfLibManToShow(objectGuid, proj);
			if (Guid.Empty == gdToShow)
			{
				return;
			}

			IMetaObjectStub moLm = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdToShow);
			if (null == moLm)
			{
				return;
			}

			ILibManEditor iLibManEditor = APEnvironment.Engine.Frame.OpenEditorView(moLm, Guid.Empty, null) as ILibManEditor;

			ILibManEditor3 iLibManEditor3 = iLibManEditor as ILibManEditor3;
			// The newer interface is preferred because it can also select the member name; the
			// older one selects only the object.
			if (null != iLibManEditor3 && null != identinfo.Variable)
			{
				iLibManEditor3.SelectObject(moToShow.ProjectHandle, moToShow.ObjectGuid, identinfo.Variable.OrgName);
				return;
			}

			ILibManEditor2 iLibManEditor2 = iLibManEditor as ILibManEditor2;
			if (null != iLibManEditor2)
			{
				iLibManEditor2.SelectObject(moToShow.ProjectHandle, moToShow.ObjectGuid);
			}
		}
		#endregion Methods
	}
}
