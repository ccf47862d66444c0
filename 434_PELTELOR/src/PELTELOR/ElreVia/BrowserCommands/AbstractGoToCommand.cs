/*
 * Base class for the "go to" browsing commands that appear in the context menu while an
 * application is online. A command is shown only when these checks all pass: it was asked for by a
 * context menu, the environment preconditions hold, the active application is logged in and in a
 * state the subclass accepts, and the subclass accepts the current selection. The GetSelection
 * overloads read the selected expression, using GetEditorSelectionHelper when it is available so
 * that a project handle and instance path can also be returned. OpenEditorOfSignature chooses the
 * owning project, either a source library or the primary project. It then opens the editor,
 * setting up the online instance state first whenever an instance path is known.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.BrowserCommands
{
	public abstract class AbstractGoToCommand : InterfaceVariableHandling
	{
		/// <summary>
		/// One fixed category GUID, reported through Category by every subclass.
		/// </summary>
		private static readonly Guid GUID_BROWSINGCOMMANDCATEGORY = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");

		public Guid Category => GUID_BROWSINGCOMMANDCATEGORY;

		public abstract string Description { get; }

		/// <summary>
		/// The tooltip defaults to Description unless a subclass overrides it.
		/// </summary>
		public virtual string ToolTipText => Description;

		public abstract System.Drawing.Icon SmallIcon { get; }

		protected abstract bool CurrentSelectionIsValid();

		public virtual bool IsVisible(bool bContextMenu)
		{
			// The && chain runs left to right. PreconditionsAreMet has already ensured a non-empty
			// ActiveApplication before ApplicationIsOnline looks it up. The subclass selection
			// analysis, which may be costly, runs last.
			return bContextMenu && PreconditionsAreMet() && ApplicationIsOnline() && CurrentSelectionIsValid();
		}

		public virtual bool Enabled => true;

		public System.Drawing.Icon LargeIcon => SmallIcon;

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public string[] CreateBatchArguments()
		{
			// Batch execution takes no arguments, which matches ExecuteBatchPreprocessingChecks
			// rejecting any argument.
			return Array.Empty<string>();
		}

		protected bool ApplicationIsOnline()
		{
			// Without an online application object for the active application, the command counts
			// as offline.
			IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(ActiveApplication);
			if (null == oa)
				return false;
			return oa.IsLoggedIn
				&& IsValidApplicationState(oa.ApplicationState);
		}

		/// <summary>
		/// Hook for subclasses; the base accepts every application state.
		/// </summary>
		protected virtual bool IsValidApplicationState(ApplicationState eApplicationState)
		{
			return true;
		}

		protected bool PreconditionsAreMet()
		{
			// Frame is tested before Frame.ActiveView, so the short-circuit prevents dereferencing
			// a null frame.
			return ActiveApplication != Guid.Empty
				&& null != PrimaryProject
				&& null != APEnvironment.Engine.Frame
				&& null != APEnvironment.Engine.Frame.ActiveView;
		}

		/// <summary>
		/// Shortcut for expression found by browsing, for GoTo commands Expression record is needed
		/// </summary>
		protected void GetSelection(out IExpression6 ExpFound, out string stExpression, out Guid ObjectGuid,
			out IPreCompileContext pcc)
		{
			APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.Expression, out ExpFound, out stExpression, out ObjectGuid, out pcc);
		}

		/// <summary>
		/// Shortcut for expression found by browsing, for GoTo commands Expression record is needed
		/// </summary>
		protected void GetSelection(out IExpression6 ExpFound, out string stExpression, out Guid ObjectGuid,
			out IPreCompileContext pcc, out string stLastFoundCompleteInstancePath)
		{
			// This overload does not return the project handle, so it is discarded.
			int dummy;
			GetSelection(out ExpFound, out stExpression, out dummy, out ObjectGuid, out pcc, out stLastFoundCompleteInstancePath);
		}

		/// <summary>
		/// Shortcut for expression found by browsing, for GoTo commands Expression record is needed
		/// </summary>
		protected void GetSelection(out IExpression6 ExpFound, out string stExpression, out int iProjectHandle,
			out Guid ObjectGuid, out IPreCompileContext pcc, out string stLastFoundCompleteInstancePath)
		{
			// Only GetEditorSelectionHelper can supply the instance path and project handle; any
			// other helper takes the fallback branch.
			GetEditorSelectionHelper sh = APEnvironment.BrowserCommandHelper as GetEditorSelectionHelper;
			if (null != sh)
			{
				Selection s = sh.GetCurrentSelectionWithInstancePath(WhatToFind.Expression);
				if (null == s)
				{
					// With no selection, every output is reset: ObjectGuid is Guid.Empty and the
					// project handle is -1, so callers can detect the empty case.
					ExpFound = null;
					stExpression = null;
					iProjectHandle = -1;
					ObjectGuid = Guid.Empty;
					pcc = null;
					stLastFoundCompleteInstancePath = null;
					return;
				}
				ExpFound = s.ExpFound;
				stExpression = s.Expression;
				iProjectHandle = s.ProjectHandle;
				ObjectGuid = s.ObjectGuid;
				pcc = s.Pcc;
				stLastFoundCompleteInstancePath = s.FullInstancePath;
			}
			else
			{
				APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.Expression, out ExpFound, out stExpression, out ObjectGuid, out pcc);
				// The fallback always reports the primary project's handle and has no instance
				// path.
				iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				stLastFoundCompleteInstancePath = null;
			}
		}

		/// <summary>
		/// Gives the selected expression the types of the application's compile context.
		/// </summary>
		protected IExpression6 TypifySelection(ISignature signPou, IExpression6 exp)
		{
			return Helper.TypifySelection(APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ActiveApplication), signPou, exp);
		}

		protected bool SelectionIsOnStack(ISignature signPou, IExpression6 exp)
		{
			IScope5 scope = APEnvironment.LanguageModelMgr.CreateScope(signPou, ActiveApplication) as IScope5;
			IVariable v = exp.GetVariable(scope);
			// True only when the expression resolves to a variable carrying PROPERTY_VARIABLE; an
			// unresolved variable gives false.
			return null != v && v.GetFlag(VarFlag.PROPERTY_VARIABLE);
		}

		protected bool SelectionIsCompiledLib(ISignature7 signatureOfSelection)
		{
			var cc = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signatureOfSelection);
			var signatureObj2 = cc.GetSignature(signatureOfSelection.ObjectGuid) as ISignature7;
			// Looks the object up again in the precompile context of the selection's own
			// signature, and reports whether that copy is a compiled library object.
			return signatureObj2.IsCompiledLibraryObject;
		}

		protected void OpenEditorOfSignature(ISignature7 signatureOfSelection, string stInstancePath, bool bDynamicInstance)
		{
			if (signatureOfSelection != null)
			{
				if (SelectionIsLocatedInSourceLibrary(signatureOfSelection))
					OpenSourceLibrary(signatureOfSelection, stInstancePath, bDynamicInstance);
				else
					OpenEditor(PrimaryProject.Handle, signatureOfSelection, stInstancePath, bDynamicInstance);
			}
		}

		private static bool SelectionIsLocatedInSourceLibrary(ISignature7 SignatureOfSelection)
		{
			// A non-empty LibraryPath marks a signature that belongs to a library; an empty string
			// means the object is in the primary project.
			return SignatureOfSelection.LibraryPath != string.Empty; // Selection is located in library
		}

		private void OpenSourceLibrary(ISignature7 SignatureOfSelection, string stInstancePath, bool bDynamicInstance)
		{
			IProject sourceLibProj = Helper.GetProjectByLibraryId(SignatureOfSelection.LibraryPath);
			// If no loaded project matches the library id, nothing is opened and no message is
			// shown.
			if (sourceLibProj == null)
				return;

			// This POU belongs to a source library
			OpenEditor(sourceLibProj.Handle, SignatureOfSelection, stInstancePath, bDynamicInstance);
		}

		private void OpenEditor(int ProjectHandle, ISignature7 signatureOfSelection, string stInstancePath, bool bDynamicInstance)
		{
			try
			{
				// preselect online state
				if (!string.IsNullOrEmpty(stInstancePath))
				{
					OnlineState os = new OnlineState();
					os.OnlineApplication = ActiveApplication;
					os.InstancePath = stInstancePath;
					APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(os);
				}

				IMetaObjectStub objm = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, signatureOfSelection.ObjectGuid);
				var hol = APEnvironment.Engine.Frame.OpenEditorView(objm, Guid.Empty, null) as ISupportOnlineInstancePreselection2;
				// Only for dynamic instances is the editor's instance path replaced by a
				// descriptive text.
				if (hol != null && !string.IsNullOrEmpty(stInstancePath) && bDynamicInstance)
				{
					string stEditorViewText;
					if (Operator.METHOD == signatureOfSelection.POUType)
					{
						if (signatureOfSelection.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
						{
							// Property accessor methods carry a five-character prefix. For
							// "__getSpeed", the getter resource is formatted with "Speed"; any
							// prefix other than "__get" selects the setter text.
							string stProperty = signatureOfSelection.OrgName.Substring(0, 5);
							string stPropertyName = signatureOfSelection.OrgName.Substring(5);
							string stKeySuffix = "__get" == stProperty ? "DynamicInstancePropertyGetter" : "DynamicInstancePropertySetter";
							stEditorViewText = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stKeySuffix), stPropertyName);
						}
						else
							stEditorViewText = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DynamicInstanceMethod"), signatureOfSelection.OrgName);
					}
					else
						stEditorViewText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DynamicInstance");
					hol.SetInstancePath(stEditorViewText, false);
				}
			}
			finally
			{
				if (!string.IsNullOrEmpty(stInstancePath))
				{
					APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
				}
			}
		}

		protected bool ExecuteBatchPreprocessingChecks(string[] batchCommand, string[] arguments)
		{
			// The checks run in a fixed order: a null argument array, then any argument at all,
			// then the absence of an interactive frame. Only after these does the precondition
			// result decide, and false makes the caller return silently.
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(batchCommand, arguments.Length, 0);
			}
			if (null == APEnvironment.Engine.Frame)
			{
				throw new BatchInteractiveException(batchCommand);
			}
			return PreconditionsAreMet();
		}
	}
}
