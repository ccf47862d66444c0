using PELTELOR.ElreVia.BrowserCommands.GoToDefinition;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.WatchList;
using System;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// Base class for go to definition handling for interface variables both invocable from declaration or from online watch view
    /// </summary>
	abstract public class InterfaceVariableHandling
	{
		#region Fields
		/// <summary>
		/// Signature of the instance referenced by an interface variable
		/// </summary>
		protected ISignature _signInstance = null;
		/// <summary>
		/// Dynamic interface instance watch variable description to be used to register temporary watch variables for interface memeber variables
		/// </summary>
		protected IDynamicInterfaceInstanceWatchVarDescription _dynamicInterfaceInstanceWatchVarDescription = null;
		/// <summary>
		/// Temporary watch variable onlne variable reference, it is used to determine the pou of an interface variable
		/// </summary>
		protected ITemporaryWatchVarOnlineVarRef _ovrTmpVar = null;
		/// <summary>
		/// Interface online variable reference not yet full initialized, since the referenced instance signature is not yet determined
		/// </summary>
		protected IInterfaceOnlineVarRef _itfOvr = null;
		#endregion  Fields

		#region Properties
		/// <summary>
		/// Gets the active application id or'Guid.Empty' if it couldn't be determined
		/// </summary>
		protected Guid ActiveApplication
		{
			get
			{
				// PrimaryProject is read twice, so a project closed between the check and the read
				// still yields a null dereference; with no project open this returns Guid.Empty,
				// which callers treat as "not online".
				if (null != APEnvironment.Engine.Projects.PrimaryProject)
				{
					return APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Gets the project handle of the primary project
		/// </summary>
		protected IProject PrimaryProject
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject;
			}
		}

		/// <summary>
		/// Gets the name of the active application including target providers and device but not including the project name.
		/// May be empty if no application was active.
		/// </summary>
		protected string QualifiedApplicationName
		{
			get
			{
				string appQualifiedName = string.Empty;
				Guid activeApplication = ActiveApplication;
				// With no active application the name stays empty, so callers that format
				// "{0}.{1}" with it get a path that starts with a bare dot.
				if (Guid.Empty != activeApplication)
				{
					int nProjectHandle = this.PrimaryProject.Handle;
					IObjectMgrUtilsFacade mgrUtilsFacade = ObjectMgrUtilsFacade.Instance;
					appQualifiedName = mgrUtilsFacade.GetFullApplicationName(nProjectHandle, activeApplication);
				}
				return appQualifiedName;
			}
		}
		#endregion  Properties

		#region Methods
		/// <summary>
		/// Releases already created online variable references if any
		/// </summary>
		protected void ReleaseInterfaceMonitoringVarrefs()
		{
			// Monitoring is suspended before the reference is released for each one, and both
			// fields are nulled afterwards, so calling this twice in a row does nothing the second
			// time.
			_itfOvr?.SuspendMonitoring();
			_itfOvr?.Release();
			_itfOvr = null;
			_ovrTmpVar?.SuspendMonitoring();
			_ovrTmpVar?.Release();
			_ovrTmpVar = null;
			// The instance signature and the watch description belong to the released references,
			// so they are cleared with them and a later registration starts empty.
			_signInstance = null;
			_dynamicInterfaceInstanceWatchVarDescription = null;
		}

		/// <summary>
		/// Creates online variable references needed for goto tooltip handling of interface variable references
		/// </summary>
		/// <param name="stExpression">Expression string of the variable at the caret</param>
		/// <param name="signatureOfOwningPou">Signature of the POU owning declaration or expression at caret</param>
		/// <param name="guidOfOwningPou">Guid of the POU owning declaration or expression at caret</param>
		/// <param name="eventHandler">Event handler for the event indicating the monitoring results can be gathered</param>
		protected bool RegisterInterfaceMonitoringVarref(string stExpression,
			ISignature signatureOfOwningPou, Guid guidOfOwningPou, OnlineVarRefEventHandler eventHandler)
		{
			bool bRet = false;
			// Any earlier registration is dropped first, so at most one interface reference and
			// one temporary watch reference are ever live for this object.
			this.ReleaseInterfaceMonitoringVarrefs();

			Guid activeApplication = ActiveApplication;
			if (Guid.Empty != activeApplication)
			{
				IVarRef varRef = null;
				int nProjectHandle = this.PrimaryProject.Handle;

				IWatchListView4 focusedWatchListView = Helper.GetFocusedWatchListView4();
				if (null != focusedWatchListView)
				{
					// in online mode with instance path, just try to handle access for the underlying instance
					bool bExpressionHasInstancePath;
					// The expression passed in by the caller is replaced by the one selected in
					// the focused watch view; the parameter only survives when no watch view has
					// focus.
					stExpression = focusedWatchListView.GetSelectedExpression(false, out bExpressionHasInstancePath);
					if (signatureOfOwningPou.POUType == Operator.Method ||
						signatureOfOwningPou.POUType == Operator.UserDefinedAspectElement)
					{
						//align to what the engine computes if a method is the owner!
						if (focusedWatchListView.InstancePath != null)
						{
							// An expression that already begins with the instance path is left
							// with varRef null and falls through to the global form below, so the
							// path is never prefixed twice.
							if (!stExpression.StartsWith(focusedWatchListView.InstancePath))
							{
								string completeExpression = focusedWatchListView.InstancePath + "." + stExpression;
								varRef = APEnvironment.LanguageModelMgr.GetVarReference(activeApplication,
									focusedWatchListView.InstancePath, completeExpression, nProjectHandle, guidOfOwningPou);
							}
						}
					}
				}

				// either no watch view or no instance path at watch view:
				if (null == varRef)
				{
					string appQualifiedName = this.QualifiedApplicationName;
					// The owning POU is addressed as if it were a global variable list under the
					// application, e.g. app "Dev.App" and POU "FB_A" with expression "itf" give
					// "Dev.App.FB_A.itf".
					string asGlobalVarList = string.Format("{0}.{1}", appQualifiedName, signatureOfOwningPou.OrgName);
					string completeExpression = string.Format("{0}.{1}", asGlobalVarList, stExpression);
					varRef = APEnvironment.LanguageModelMgr.GetVarReference(activeApplication, asGlobalVarList,
						completeExpression, nProjectHandle, guidOfOwningPou);
				}

				// Only runs a lookup when both attempts above produced no reference; a non-null
				// varRef is returned unchanged.
				varRef = HandleAccessToInterfaceMemberFromSubsignature(varRef, stExpression, signatureOfOwningPou, activeApplication, nProjectHandle);

				IInterfaceMonitoringHelper helper = APEnvironment.CreateInterfaceMonitoringHelper();
				// Data area addresses are read before the interface reference is initialized with
				// this helper, since resolving the referenced instance needs them.
				helper.ReadAllDataAreaAddresses(activeApplication);

				_itfOvr = APEnvironment.CreateInterfaceOnlineVarRef();
				_itfOvr.Initialize(helper, varRef, activeApplication);
				// The handler is attached before monitoring resumes so the first availability
				// event is not missed; it is never detached here, only dropped with the reference
				// on release.
				_itfOvr.ReferencedInstanceAvailable += eventHandler;
				_itfOvr.ResumeMonitoring();
				// True only means monitoring was started; the referenced instance arrives later
				// through the event handler.
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// Revisits online monitoring for interface members at caret, that are from a refined signature.
		/// Handles first refinement level in this implementation.
		/// Position may be in an interface section of a sub FB, with the interface variable selected that is actually declared in the super FB.
		/// Example:
		/// SUPER_FB_DECLARING_MYITF:
		/// VAR_INPUT
		///   myItf: I_WITH_MESSAGE_BOX
		/// END_VAR
		/// 
		/// SUB_FB_REDEFINING_MYITF: SUPER_FB_DECLARING_MYITF
		/// VAR_IN_OUT
		///   // (*select here*): 
		///   myItf: I_WITH_MESSAGE_BOX // (*position to jump to: SUPER_FB_DECLARING_MYITF*)
		/// END_VAR
		/// </summary>
		protected IVarRef HandleAccessToInterfaceMemberFromSubsignature(IVarRef itfVarRef, string stExpression,
			ISignature signatureOfOwningPou, Guid gdApplication, int iProjectHandle)
		{
			// just handle here no valid var ref
			if (null != itfVarRef)
			{
				return itfVarRef;
			}

			// A ParentSignatureId of -1 means the owning POU extends nothing, so there is no
			// parent to look the member up in.
			if (-1 == signatureOfOwningPou.ParentSignatureId)
			{
				return itfVarRef;
			}

			ICompileContext compileCtx = APEnvironment.LanguageModelMgr.GetCompileContext(gdApplication);
			ISignature parentSign = compileCtx.GetSignatureById(signatureOfOwningPou.ParentSignatureId);
			if (null == parentSign)
			{
				return itfVarRef;
			}

			// wrong signature
			ISignaturePart varPart = parentSign[stExpression];
			if (null == varPart)
			{
				return itfVarRef;
			}

			IHasOnlineMode frame = APEnvironment.Engine.Frame?.ActiveView as IHasOnlineMode;
			if (null == frame)
			{
				return itfVarRef;
			}

			// The last path segment is the sub FB's own element, so cutting at the last dot gives
			// the enclosing instance, e.g. "App.PLC_PRG.fbSub.x" becomes "App.PLC_PRG.fbSub". A
			// path without a dot gives up.
			if (null == frame.OnlineState.InstancePath)
			{
				return itfVarRef;
			}
			int iIndexOfDot = frame.OnlineState.InstancePath.LastIndexOf(".");
			if (0 > iIndexOfDot)
			{
				return itfVarRef;
			}

			// if monitoring for declaration is running already re-register it with the other signature
			string stInstancePath = frame.OnlineState.InstancePath.Substring(0, iIndexOfDot);
			string stQualifiedIdentifier = stInstancePath + "." + stExpression;
			// Resolved against the parent signature's object, so the reference points at the super
			// FB's declaration.
			itfVarRef = APEnvironment.LanguageModelMgr.GetVarReference(gdApplication, stInstancePath, stQualifiedIdentifier, iProjectHandle, parentSign.ObjectGuid);
			return itfVarRef;
		}

		/// <summary>
		/// Creates a temporary watch var online variable reference to get the referenced instance.
		/// The referenced instance is subsequently used to open an ondevice interface monitoring.
		/// As side effect the temporary watch var on the device will be deleted if not already present before monitoring.
		/// </summary>
		/// <param name="varRef">Non initialized variable reference of type interface</param>
		/// <param name="ulAddressInstance">Datarea address of an memory block of type interface needed to obtain the originally referenced instance</param>
		protected void RegisterTemporaryWatchVarOnlineVarRef(IOnlineVarRef varRef, ulong ulAddressInstance)
		{
			Guid activeApplication = ActiveApplication;
			string appQualifiedName = QualifiedApplicationName;

			_dynamicInterfaceInstanceWatchVarDescription = APEnvironment.CreateDynamicInterfaceInstanceWatchVarDescription();
			// The expression text of the interface reference names the temporary watch variable;
			// the instance signature must already be set in _signInstance by the caller.
			_dynamicInterfaceInstanceWatchVarDescription.Initialize(activeApplication, appQualifiedName, ulAddressInstance, false,
				_signInstance, ((IExprement)varRef.Expression).ToString());
			_ovrTmpVar = APEnvironment.CreateTemporaryWatchVarOnlineVarRef();
			_ovrTmpVar.Initialize(activeApplication, _dynamicInterfaceInstanceWatchVarDescription);
			_ovrTmpVar.Changed += new OnlineVarRefEventHandler(OnOnlineVarRefTempVarChanged);
			_ovrTmpVar.ResumeMonitoring();
			// If the reference is already valid when monitoring resumes, no Changed event may come
			// for that state, so the handler is invoked directly once; it can therefore run twice
			// and must tolerate that.
			if (VarRefState.Valid == _ovrTmpVar.State)
			{
				OnOnlineVarRefTempVarChanged(_ovrTmpVar);
			}
		}

		/// <summary>
		/// Event fired when variable reference found for temporary watch variable listening to a datarea address of an
		/// instance of an interface variable to determine the initally referenced instance
		/// </summary>
		/// <param name="onlineVarRef">Online variable reference of the temporary watch variable</param>
		protected abstract void OnOnlineVarRefTempVarChanged(IOnlineVarRef onlineVarRef);
		#endregion  Methods
	}
}
