/*
 * Go-to-implementation command: it navigates from a selected method call to the editor of the
 * method that actually runs online. GetSignatureOfCurrentSelection turns the selection into a
 * CurrentSelectionDescription, and the same analysis decides visibility: only method signatures
 * outside compiled libraries qualify. A direct call opens the editor at once. A call through an
 * interface, a dereferenced pointer or a reference instead registers an online variable reference,
 * and navigation continues in OnReferencedInstanceAvailable once the runtime instance is known.
 * Interface lookups keep the description in the Tag of the base class's _itfOvr, pointer and
 * reference lookups keep their reference in _povr, and dynamic interface instances finish in
 * OnOnlineVarRefTempVarChanged.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.BrowserCommands
{
	[TypeGuid("{224C5075-A190-4D7C-AF49-F2351E2E8B4A}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_goto_implementation.htm")]
	public class GoToImplementationCommand : AbstractGoToCommand, IStandardCommand
	{
		/// <summary>
		/// Words that select this command in batch mode.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[2] { "browse", "gotoimplementation" };

		/// <summary>
		/// The pointer or reference lookup this command is waiting on. The callback compares
		/// against it to ignore other references, and clears it after navigating.
		/// </summary>
		private IPointerOnlineVarRef _povr;

		public string[] BatchCommand => BATCH_COMMAND;

		public string Name => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToImplementationCommandName");

		public override string Description => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToImplementationCommandDescription");

		public override System.Drawing.Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.BrowserCommands.Resources.GoToImplementationSmall.ico");

		public void ExecuteBatch(string[] arguments)
		{
			if (!ExecuteBatchPreprocessingChecks(BatchCommand, arguments))
				return;

			CurrentSelectionDescription CurDesc = GetSignatureOfCurrentSelection();
			if (CurDesc.Valid)
			{
				if (CurDesc.InterfaceMethod)
				{
					// For an interface call, the text before the last dot is the interface
					// variable. For example, "itf.Run" gives "itf", which is parsed and typed
					// again to check its type.
					int LastDotIndex = CurDesc.Expression.LastIndexOf('.');
					if (LastDotIndex >= 0)
					{
						string name = CurDesc.Expression.Substring(0, LastDotIndex);
						IScanner s = APEnvironment.LanguageModelMgr.CreateScanner(name, false, false, false, false);
						IParser2 p = APEnvironment.LanguageModelMgr.CreateParser(s) as IParser2;
						IExpression6 expr = p?.ParseExpression() as IExpression6;
						expr = TypifySelection(CurDesc.SignatureOfOwningPou, expr);
						IUserdefType2 ud = null;
						if ((ud = expr.Type as IUserdefType2) != null)
						{
							// Once registration succeeds, the description is attached as Tag so
							// the callback can recover it; navigation then happens asynchronously.
							// If there is no dot, the type is not user-defined, or registration
							// fails, the command ends without doing anything.
							if (RegisterInterfaceMonitoringVarref(name, CurDesc.SignatureOfOwningPou, CurDesc.GuidOfOwningPou, OnReferencedInstanceAvailable))
							{
								IOnlineVarRef2 varRef = _itfOvr as IOnlineVarRef2;
								if (varRef != null)
								{
									varRef.Tag = CurDesc;
								}
								return;
							}
						}
					}
				}
				else if (CurDesc.DeRefPointerCall)
				{
					// The returned reference is stored so that
					// OnReferencedInstanceAvailablePointerVarRef can recognise its own callback.
					_povr = DeRefRecognizer.Instance.DetermineEffectiveCallExpressionForDeref(CurDesc, OnReferencedInstanceAvailable);
					return;
				}
				else if (CurDesc.ReferenceCall)
				{
					_povr = DeRefRecognizer.Instance.DetermineEffectiveCallExpressionForReference(CurDesc, OnReferencedInstanceAvailable);
					return;
				}
				else
				{
					// Signatures hidden from parent commands produce an error instead of opening
					// an editor.
					if (APEnvironment.LanguageModelMgr.IsHiddenSignature(CurDesc.SignatureOfSelection, GUIHidingFlags.PARENT_COMMANDS))
					{
						string MethodHiddenMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToImplementationHiddenMethod");
						APEnvironment.MessageService.Error(MethodHiddenMessage, "GoToImplementationHiddenMethod");
					}
					else
					{
						OpenEditorOfSignature(CurDesc.SignatureOfSelection, CurDesc.InstancePath, CurDesc.DynamicInstance);
					}
				}
			}
		}

		/// <summary>
		/// determine is there is a current selected editor
		/// determine there instance path
		/// </summary>
		private bool DetermineTHIS_SUPER_InstacePath(CurrentSelectionDescription selectionDescription, IExpression6 expFound)
		{
			// Uses the online instance path of the front editor. For example, with path
			// "App.PLC_PRG.fb", "THIS^.Run" becomes "App.PLC_PRG.fb.Run" and a plain variable "x"
			// becomes "App.PLC_PRG.fb.x". It returns false when there is no online path or neither
			// case applies.
			var view = APEnvironment.Engine.Frame.EditorViewInFront as IHasOnlineMode;
			var stInstancePath = view?.OnlineState.InstancePath;
			if (!string.IsNullOrEmpty(stInstancePath))
			{
				string selectionText = expFound.ToString();
				if (selectionText.Contains("SUPER^") || selectionText.Contains("THIS^"))
				{
					// when selection is THIS^ or SUPER^
					string resultInstancePath = selectionText.Replace("SUPER^", stInstancePath).Replace("THIS^", stInstancePath);
					selectionDescription.InstancePath = resultInstancePath;
					return true;
				}

				if (expFound is IVariableExpression)
				{
					// when selection is a vaiable
					selectionDescription.InstancePath = stInstancePath + "." + selectionText;
					return true;
				}

			}

			return false;
		}


		private CurrentSelectionDescription GetSignatureOfCurrentSelection()
		{
			// Each early return below leaves Valid unset. Both ExecuteBatch and
			// CurrentSelectionIsValid then treat the selection as unusable.
			CurrentSelectionDescription CurDesc = new CurrentSelectionDescription();
			string stExpression;
			Guid GuidOfOwningPou;
			IPreCompileContext pcc;
			IExpression6 expFound;

			GetSelection(out expFound, out stExpression, out GuidOfOwningPou, out pcc);
			CurDesc.Expr = expFound;
			CurDesc.Expression = stExpression;
			CurDesc.GuidOfOwningPou = GuidOfOwningPou;

			if (GuidOfOwningPou == Guid.Empty || stExpression == null)
				return CurDesc;

			ICompileContext referenceContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ActiveApplication);
			if (referenceContext == null)
				return CurDesc;
			ISignature signOfOwningPou = referenceContext.GetSignature(GuidOfOwningPou);
			CurDesc.ReferenceContext = referenceContext;
			CurDesc.SignatureOfOwningPou = signOfOwningPou;

			expFound = TypifySelection(CurDesc.SignatureOfOwningPou, expFound);
			if (null == expFound?.Type)
				return CurDesc;

			// A selection that SelectionIsOnStack reports, meaning a property variable, is not
			// navigated.
			if (SelectionIsOnStack(CurDesc.SignatureOfOwningPou, expFound))
				return CurDesc;

			string applicationName = QualifiedApplicationName;
			IUserdefType2 ud = null;
			// A user-defined type resolves the selected signature by id. For example, with POU
			// "PLC_PRG" and expression "fb.Run", the default path is the application name followed
			// by ".PLC_PRG.fb.Run".
			if ((ud = expFound.Type as IUserdefType2) != null)
			{
				CurDesc.Valid = true;
				int SelectionSignatureId = ud.SignatureId;

				if (!DetermineTHIS_SUPER_InstacePath(CurDesc, expFound))
					CurDesc.InstancePath = string.Format("{0}.{1}.{2}", applicationName, CurDesc.SignatureOfOwningPou.OrgName, expFound);

				CurDesc.SignatureOfSelection = referenceContext.GetSignatureById(SelectionSignatureId) as ISignature7;
			}
			else if (PropertyRecognizer.Instance.IsProperty(expFound, CurDesc.ReferenceContext, out short dummy))
			{
				CurDesc.Property = true;
				CurDesc.Valid = true;

				IExpression6 ExpressionOfSelection = null;
				APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.SymbolDependentProperties, out ExpressionOfSelection, out stExpression, out GuidOfOwningPou, out pcc);
				TypifySelection(CurDesc.SignatureOfOwningPou, ExpressionOfSelection);

				bool bGet;
				var resolvedSignature = PropertyRecognizer.Instance.GetMethodSignature(ExpressionOfSelection, CurDesc.ReferenceContext, dummy, out bGet);
				CurDesc.SignatureOfSelection = resolvedSignature as ISignature7;
				string stInstancePath = expFound.ToString();
				int nLastDotIndex = stInstancePath.LastIndexOf('.');
				if (nLastDotIndex >= 0)
				{
					LStringBuilder lsb = new LStringBuilder(stInstancePath, stInstancePath.Length + 5);
					lsb.Insert(nLastDotIndex + 1, bGet ? "__get" : "__set");
					stInstancePath = lsb.ToString();
				}
				CurDesc.InstancePath = string.Format("{0}.{1}.{2}", applicationName, CurDesc.SignatureOfOwningPou.OrgName, stInstancePath);
			}
			// The selection counts as an interface method when its parent object is an
			// INTERFACE_METHOD POU.
			if (CurDesc.SignatureOfSelection != null && Guid.Empty != CurDesc.SignatureOfSelection.ParentObjectGuid)
			{
				ISignature parentSignature = CurDesc.ReferenceContext.GetSignature(CurDesc.SignatureOfSelection.ParentObjectGuid);
				CurDesc.InterfaceMethod = parentSignature != null && Operator.INTERFACE_METHOD == parentSignature.POUType;
			}
			// For deref and reference calls, the path is cut back to the application name. The
			// pointer callback later appends the resolved instance and method name.
			DeRefRecognizer.Instance.CheckReferenceOrDeRefPointerCall(CurDesc);
			if (CurDesc.DeRefPointerCall || CurDesc.ReferenceCall)
			{
				CurDesc.InstancePath = applicationName;
			}
			return CurDesc;
		}

		/// <summary>
		/// Runs the full selection analysis on every visibility query.
		/// </summary>
		protected override bool CurrentSelectionIsValid()
		{
			CurrentSelectionDescription CurDesc = GetSignatureOfCurrentSelection();
			if (CurDesc.Valid)
			{
				if (CurDesc.SignatureOfSelection != null)
				{
					if (SelectionIsCompiledLib(CurDesc.SignatureOfSelection))
						return false; // for external program in compiled libs, cross instance method can not be determined
					var compoAccessExpression = CurDesc.Expr as ICompoAccessExpression;
					if (compoAccessExpression != null)
					{
						// only check access to method, property, deref and reference
						if (CurDesc.DeRefPointerCall || CurDesc.ReferenceCall)
						{
							// For deref and reference calls, the left operand of the component
							// access is checked with SelectionIsOnStack as well.
							var left = compoAccessExpression.Left as IExpression6;
							if (SelectionIsOnStack(CurDesc.SignatureOfOwningPou, left))
								return false;
						}
					}
					return Operator.METHOD == CurDesc.SignatureOfSelection.POUType;
				}
			}
			return false;
		}

		private void OnReferencedInstanceAvailable(IOnlineVarRef varRef)
		{
			// Both handlers receive every callback; each ignores references that are not of its
			// own type, or, for pointers, not its own instance.
			OnReferencedInstanceAvailableInterfaceVarRef(varRef);
			OnReferencedInstanceAvailablePointerVarRef(varRef);
		}

		private void OnReferencedInstanceAvailableInterfaceVarRef(IOnlineVarRef varRef)
		{
			ulong ulInstanceAddress = 0;
			bool ExternalProgramm = false;
			IInterfaceOnlineVarRef interfaceVarRef = varRef as IInterfaceOnlineVarRef;
			if (null != interfaceVarRef)
			{
				IOnlineVarRef2 myOnlineVarRef = _itfOvr as IOnlineVarRef2;
				CurrentSelectionDescription CurDesc = myOnlineVarRef?.Tag as CurrentSelectionDescription;
				// If the instance cannot be determined yet, or no description was tagged, nothing
				// happens and the monitoring stays registered.
				if (interfaceVarRef.DetermineInstanceSignatureIfPossible(true, ref ExternalProgramm, ref ulInstanceAddress, ref _signInstance) && CurDesc != null)
				{
					string stInstancePath = interfaceVarRef.StaticInstancePath;
					EInterfaceOnlineVarRefState eInterfaceVarRefState = interfaceVarRef.InterfaceOnlineVarRefState;
					string MethodHiddenMessage;
					// An ambiguous instance path across POUs is reported with the same
					// hidden-method error as a hidden signature, and monitoring is released.
					if (EInterfaceOnlineVarRefState.AmbiguousCrossPouInstancePath == eInterfaceVarRefState ||
						APEnvironment.LanguageModelMgr.IsHiddenSignature(CurDesc.SignatureOfSelection, GUIHidingFlags.PARENT_COMMANDS))
					{
						MethodHiddenMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToImplementationHiddenMethod");
						APEnvironment.MessageService.Error(MethodHiddenMessage, "GoToImplementationHiddenMethod");
						ReleaseInterfaceMonitoringVarrefs();
						return;
					}

					if (string.IsNullOrEmpty(stInstancePath))
					{
						//interface method call - instance not known until runtime
						CurDesc.DynamicInstance = true;
						// The instance is known only at runtime, so a temporary watch variable is
						// registered at the instance address. Monitoring is deliberately not
						// released here, because OnOnlineVarRefTempVarChanged still needs _itfOvr
						// and _signInstance.
						RegisterTemporaryWatchVarOnlineVarRef(varRef, ulInstanceAddress);
						return;
					}
					else
					{
						// Looks up the selected method by name within the resolved instance's
						// signature, giving the path "qualifier.instancePath.Method".
						ISignature selSignatureInstance = _signInstance.GetSubSignature(CurDesc.SignatureOfSelection.Name);

						string stApplicationQualifier = QualifiedApplicationName;
						if (!string.IsNullOrEmpty(stApplicationQualifier))
						{
							if (selSignatureInstance != null)
							{
								stInstancePath = stApplicationQualifier + "." + stInstancePath + "." + selSignatureInstance.OrgName;

								OpenEditorOfSignature(selSignatureInstance as ISignature7, stInstancePath, CurDesc.DynamicInstance);
							}
						}
					}
					// Reached after a static instance path, even when nothing was opened because
					// the qualifier is empty or the method was not found.
					ReleaseInterfaceMonitoringVarrefs();
				}
			}
		}


		private void OnReferencedInstanceAvailablePointerVarRef(IOnlineVarRef varRef)
		{
			ulong ulInstanceAddress = 0;
			bool ExternalProgramm = false;

			IPointerOnlineVarRef pointerVarRef = varRef as IPointerOnlineVarRef;
			// Only the reference stored in _povr is handled here.
			if (pointerVarRef != null && pointerVarRef.Equals(_povr))
			{
				CurrentSelectionDescription CurDesc = (pointerVarRef as IOnlineVarRef2)?.Tag as CurrentSelectionDescription;
				if (pointerVarRef.DetermineInstanceSignatureIfPossible(true, ref ExternalProgramm, ref ulInstanceAddress, ref _signInstance) && CurDesc != null)
				{
					uint areaBegin; uint offset;
					ISignature selSignatureInstance = _signInstance.GetSubSignature(CurDesc.SignatureOfSelection.Name);
					if (null == selSignatureInstance)
						selSignatureInstance = CurDesc.SignatureOfSelection;
					// The instance address is mapped to a memory area and offset so that the
					// variable holding the instance can be located.
					if (Helper.GetAreaOffset(out areaBegin, out offset, Helper.ActiveApplication, ulInstanceAddress))
					{
						IVariable selVariable; ISignature7 instanceSignature; string sInstancePathBelow; bool variableFoundInCompleteAddressArea;
						if (Helper.FindVariableAtLocation(areaBegin, offset, _signInstance.Size, Helper.ActiveApplication, out selVariable, out instanceSignature, out sInstancePathBelow, out variableFoundInCompleteAddressArea))
						{
							string stInstancePath = CurDesc.InstancePath;
							// Extends the application-name path set in
							// GetSignatureOfCurrentSelection with the instance's owner, the path
							// below it, and the method name.
							stInstancePath = stInstancePath + "." + instanceSignature.OrgName + "." + sInstancePathBelow + "." + CurDesc.SignatureOfSelection.OrgName;
							OpenEditorOfSignature(selSignatureInstance as ISignature7, stInstancePath, CurDesc.DynamicInstance);
							_povr?.SuspendMonitoring();
							_povr?.Release();
							_povr = null;
						}
					}
					else
					{
						// An address outside static memory only shows information and leaves _povr
						// registered.
						string errMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToReferenceError_NoStaticMemory");
						APEnvironment.MessageService.Information(errMessage, "GoToReferenceError_NoStaticMemory");
					}
				}
			}
		}
		protected override void OnOnlineVarRefTempVarChanged(IOnlineVarRef onlineVarRef)
		{
			// Acts only on valid data with a non-zero value, which is an instance that exists at
			// runtime.
			if (onlineVarRef.State == VarRefState.NormalData && Convert.ToUInt64(onlineVarRef.Value) != 0)
			{
				IOnlineVarRef2 myOnlineVarRef = _itfOvr as IOnlineVarRef2;
				CurrentSelectionDescription CurDesc = myOnlineVarRef?.Tag as CurrentSelectionDescription;
				if (CurDesc != null)
				{
					ISignature selSignatureInstance = _signInstance.GetSubSignature(CurDesc.SignatureOfSelection.Name);
					if (selSignatureInstance != null)
					{
						string sFullyQualifiedPath = _dynamicInterfaceInstanceWatchVarDescription.FullyQualifiedWatchExpression + "." + selSignatureInstance.OrgName;
						OpenEditorOfSignature(selSignatureInstance as ISignature7, sFullyQualifiedPath, CurDesc.DynamicInstance);
						// Released only after navigation, so a value whose method cannot be found
						// keeps the watch active.
						ReleaseInterfaceMonitoringVarrefs();
					}
				}
			}
		}

		protected override bool IsValidApplicationState(ApplicationState eApplicationState)
		{
			// Shown in every application state except None and Debugging.
			return ApplicationState.None != eApplicationState && ApplicationState.Debugging != eApplicationState;
		}

	}
}
