namespace PELTELOR.ElreVia.Refactoring
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.UndoManager;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.PropertyObject;
	using PELTELOR.ElreVia.Refactoring.Properties;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.VarDeclObject;


	/// <summary>
	/// Implementation of interface <see cref="IAutomaticRefactoringHelper"/>.
	/// </summary>
	/// <since>3.5.12.20</since>
	class AutomaticRefactoringHelper : IAutomaticRefactoringHelper3, IAutomaticRefactoringHelper2, IAutomaticRefactoringHelper
	{
		/// <summary>
		/// Tries to query and perform an automatic rename operation of an object. Automatic rename operations are triggered, when the user uses the common rename dialog in an editor's context menu (e.g. in a textual editor, the POU object).
		/// </summary>
		/// <param name="contextGuid">The GUID of the context, where the resp. operation should be performed.</param>
		/// <param name="nProjectHandle">The project handle of the object to be renamed.</param>
		/// <param name="objectGuid">The object identification of the object to be renamed.</param>
		/// <param name="stNewName">The new name of the object.</param>
		/// <returns>
		/// <para>If the renaming of the object was processed automatically then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the renaming of the object was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the renaming of the object should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		public AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfObject(Guid contextGuid, int nProjectHandle, Guid objectGuid, string stNewName)
		{
			return TryQueryAndPerformRenameOfObject(contextGuid, DefaultAutomaticOperationDefinitions.ConfigDesc_RenameObject, nProjectHandle, objectGuid, stNewName);
		}

		/// <summary>
		/// Tries to query and perform an automatic rename operation of an object. Automatic rename operations are triggered, when the user uses the common rename dialog in an editor's context menu (e.g. in a textual editor, the POU object).
		/// </summary>
		/// <param name="contextGuid">The GUID of the context, where the resp. operation should be performed.</param>
		/// <param name="operationGuid">The GUID of the operation's 'kind' to be performed.</param>
		/// <param name="nProjectHandle">The project handle of the object to be renamed.</param>
		/// <param name="objectGuid">The object identification of the object to be renamed.</param>
		/// <param name="stNewName">The new name of the object.</param>
		/// <returns>
		/// <para>If the renaming of the object was processed automatically then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the renaming of the object was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the renaming of the object should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		public AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfObject(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid objectGuid, string stNewName)
		{
			// Pending editor changes are saved before the object is read, so the checks below see
			// the current state. This call is outside the try, so an exception here reaches the
			// caller instead of becoming an Error result.
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			try
			{
				// get object to rename
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
				Guid guidFoundObject;
				// Any one of three conditions means the rename is left to the manual path: the
				// object refuses renaming, rejects the name, or already has a sibling of that name
				// in the namespace. For a taken name, GetUniqueName returns an altered name, so
				// the name no longer equals stNewName.
				if (!mo.Object.CanRename
					|| !mo.Object.CheckName(stNewName)
					|| stNewName != APEnvironment.ObjectMgr.GetUniqueName(nProjectHandle, mo.ParentObjectGuid, mo.Namespace, stNewName, out guidFoundObject))
				{
					// cannot rename with given name - give up
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				IAutomaticRefactoringOperationInfo opInfo = Common.Configuration.OperationByGuid(operationGuid);
				// Trace.Assert only reports a missing operation. Execution continues, and the
				// configuration is then queried with a null operation.
				Trace.Assert(opInfo != null, "OpInfo not found");
				IAutomaticRefactoringOperationContext opContext = Common.Configuration.ContextByGuid(contextGuid);

				// A context or operation the user has switched off is handed back for manual
				// handling, without any prompt.
				if (!Common.Configuration.IsEnabled(opContext, opInfo))
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				// An online application blocks automatic rename. Unlike the variable paths, the
				// user chooses here: OK means rename manually without refactoring (NotApplicable),
				// and anything else cancels the whole rename (Aborted).
				if (Common.IsAnyApplicationInPrimaryProjectOnline())
				{
					PromptResult r = APEnvironment.MessageService.Prompt(Strings.ApplicationOnline, PromptChoice.OKCancel, PromptResult.Cancel, "ApplicationOnline");
					if (r == PromptResult.OK)
					{
						return AutomaticRefactoringQueryResult.NotApplicable;
					}
					else
					{
						return AutomaticRefactoringQueryResult.Aborted;
					}
				}

				// create operation

				IObject obj = mo.Object;
				// Only objects implementing IRefactoringCommandContext can redirect the rename.
				// For all others, rct stays Undefined and control falls through to the object-type
				// checks further down.
				var optarg = obj as IRefactoringCommandContext;		// this is a helper to cover the old variant (badly designed)
				var guidVar = objectGuid;
				string stSignatureName = null;
				RefactoringContextType rct = RefactoringContextType.Undefined;
				// GetRefactoringContext may replace guidVar and stSignatureName. The branches
				// below use the replaced values, not objectGuid.
				if (optarg != null)
					rct = optarg.GetRefactoringContext( out guidVar, out stSignatureName );

				IRefactoringRenameOperation op = null;
				try
				{
					// The context may carry several flags, and the first matching branch wins.
					// Reordering these checks changes which operation is built.
					if( rct.HasFlag( RefactoringContextType.TextualEditor ) )
					{
						// a textual editor's 'POU name'
						op = Common.Factories.CreateRenameLanguageModelProvidingObjectOperation(mo.ProjectHandle, mo.ObjectGuid, null, stNewName);
					}
					else if( rct.HasFlag( RefactoringContextType.Property ) )
					{
						// a property
						op = Common.Factories.CreateRenamePropertyOperation(mo.ParentObjectGuid, mo.Name, null, stNewName);
					}
					else if( rct.HasFlag ( RefactoringContextType.Signature ) )
					{
						// helpful, if e.g. an FB instance is renamed in FBD
						op = Common.Factories.CreateRenameSignatureOperation(guidVar, null, stNewName);
					}
					else if( rct.HasFlag( RefactoringContextType.Variable ) )
					{
						// a variable
						op = Common.Factories.CreateRenameVariableOperation(guidVar, stSignatureName, null, stNewName);
					}
					else if (rct.HasFlag(RefactoringContextType.Transition))
					{
						// a transition
						op = Common.Factories.CreateRenameTransitionOperation(guidVar, mo.Name, stSignatureName, stNewName);
					}
					else if( (obj is IPropertyObject) || (obj is IInterfacePropertyObject) )
					{
						// a property object -> rename in schedule
						op = Common.Factories.CreateRenamePropertyOperation(mo.ParentObjectGuid, mo.Name, null, stNewName);
					}
					else
					{
						// As a last resort, the object's signature is renamed. This only happens
						// when the signature's name matches the object's name, ignoring case, and
						// the signature has no library path. Anything else is left to the manual
						// path.
						ISignature sig = null;
						IPreCompileContext _ipccTarget;
						sig = Common.FindSignature(mo.ObjectGuid, out _ipccTarget);
						if (sig != null && sig.Name.Equals(mo.Name, StringComparison.InvariantCultureIgnoreCase) && string.IsNullOrEmpty(sig.LibraryPath))
						{
							// rename signature
							op = Common.Factories.CreateRenameSignatureOperation(objectGuid, null, stNewName);
						}
						else
						{
							return AutomaticRefactoringQueryResult.NotApplicable;
						}
					}
				}
				catch (ArgumentException)
				{
					// The factories reject unsuitable targets by throwing ArgumentException. That
					// is treated as "not automatic", not as an error.
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				// pass operation thru 'common code' for e.g. querying the operation and/or displaying usages

				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
				string stMessage = string.Format(Resources.AutomaticRenameSignatureMessage, mo.Name, stNewName);
				return TryQueryAndPerformGenericRename(nProjectHandle, objectGuid, op, stMessage, mos);
			}
			catch (Exception ex)
			{
				// Any other failure is reported with the call arguments and yields Error, so the
				// caller can tell it apart from a user abort.
				APEnvironment.MessageService.Error(ex.Message, "ErrorDuringAutoRefactoringRename", ex, contextGuid, nProjectHandle, objectGuid, stNewName);
				return AutomaticRefactoringQueryResult.Error;
			}
		}

		/// <summary>
		/// Tries to query and perform an automatic rename operation of a variable. Automatic rename operations are triggered, when the user uses the common rename dialog in an editor's context menu (e.g. in a textual editor).
		/// </summary>
		/// <param name="contextGuid">The GUID of the context, where the resp. operation should be performed.</param>
		/// <param name="nProjectHandle">The project handle of the variable to be renamed.</param>
		/// <param name="objectGuid">The object identification of the variable to be renamed.</param>
		/// <param name="signatureGuid">The variable's signature identification.</param>
		/// <param name="stVariable">The variable's name.</param>
		/// <param name="stNewName">The new name of the variable.</param>
		/// <returns>
		/// <para>If the renaming of the object was processed automatically then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the renaming of the object was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the renaming of the object should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		public AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfVariable(Guid contextGuid, int nProjectHandle, Guid objectGuid, Guid signatureGuid, string stVariable, string stNewName)
		{
			// This overload fills in the default variable-rename operation kind.
			return TryQueryAndPerformRenameOfVariable(contextGuid, DefaultAutomaticOperationDefinitions.ConfigDesc_RenameVar, nProjectHandle, objectGuid, signatureGuid, stVariable, stNewName);
		}

		/// <summary>
		/// Tries to query and perform an automatic rename operation of a variable. Automatic rename operations are triggered, when the user uses the common rename dialog in an editor's context menu (e.g. in a textual editor).
		/// </summary>
		/// <param name="contextGuid">The GUID of the context, where the resp. operation should be performed.</param>
		/// <param name="operationGuid">The GUID of the operation's 'kind' to be performed.</param>
		/// <param name="nProjectHandle">The project handle of the variable to be renamed.</param>
		/// <param name="objectGuid">The object identification of the variable to be renamed.</param>
		/// <param name="signatureGuid">The variable's signature identification.</param>
		/// <param name="stVariable">The variable's name.</param>
		/// <param name="stNewName">The new name of the variable.</param>
		/// <returns>
		/// <para>If the renaming of the object was processed automatically then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the renaming of the object was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the renaming of the object should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		public AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid objectGuid, Guid signatureGuid, string stVariable, string stNewName)
		{
			// Without an acknowledgement flag, the user is always asked.
			return TryQueryAndPerformRenameOfVariable(contextGuid, operationGuid, nProjectHandle, objectGuid, signatureGuid, stVariable, stNewName, false);
		}
		/// <summary>
		/// Tries to query and perform an automatic rename operation of a variable. Automatic rename operations are triggered, when the user uses the common rename dialog in an editor's context menu (e.g. in a textual editor).
		/// </summary>
		/// <param name="contextGuid">The GUID of the context, where the resp. operation should be performed.</param>
		/// <param name="operationGuid">The GUID of the operation's 'kind' to be performed.</param>
		/// <param name="nProjectHandle">The project handle of the variable to be renamed.</param>
		/// <param name="objectGuid">The object identification of the variable to be renamed.</param>
		/// <param name="signatureGuid">The variable's signature identification.</param>
		/// <param name="stVariable">The variable's name.</param>
		/// <param name="stNewName">The new name of the variable.</param>
		/// <param name="backnowledged">If set then report the configured operation without acknowledgment.</param>
		/// <returns>
		/// <para>If the renaming of the object was processed automatically then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the renaming of the object was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the renaming of the object should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		public AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid objectGuid, Guid signatureGuid, string stVariable, string stNewName, bool backnowledged)
		{
			try
			{
				// The name check runs first, so an invalid name returns before editors are saved
				// or configuration is read.
				if( !Common.IsValidIecIdentifier(stNewName) )
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				IAutomaticRefactoringOperationInfo opInfo = Common.Configuration.OperationByGuid(operationGuid);
				Trace.Assert(opInfo != null, "OpInfo not found");
				IAutomaticRefactoringOperationContext opContext = Common.Configuration.ContextByGuid(contextGuid);

				if (!Common.Configuration.IsEnabled(opContext, opInfo))
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				// When online, a variable rename falls back to the manual path without prompting,
				// unlike an object rename.
				if( Common.IsAnyApplicationInPrimaryProjectOnline() )
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				// Saving happens only after the cheap rejections, so a refused rename leaves the
				// editors untouched.
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);

				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

				// create operation

				IRefactoringRenameOperation op;
				try
				{
					op = Common.Factories.CreateRenameVariableOperation(signatureGuid, stVariable, null, stNewName);

					// If the new name is already declared in the same signature, the rename would
					// clash, so it is left to the manual path.
					if (op.Signature[stNewName] != null)
					{
						return AutomaticRefactoringQueryResult.NotApplicable;
					}
				}
				catch
				{
					// Every exception from building the operation, including an unknown signature
					// or variable, means "not automatic" rather than Error.
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				// pass operation thru 'common code' for e.g. querying the operation and/or displaying usages

				string stMessage = string.Format(Resources.AutomaticRenameVariableeMessage, stVariable, stNewName);
				return TryQueryAndPerformGenericRename(nProjectHandle, objectGuid, op, stMessage, mo, backnowledged);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "ErrorDuringAutoRefactoringRename", ex, contextGuid, nProjectHandle, objectGuid, stNewName);
				return AutomaticRefactoringQueryResult.Error;
			}
		}

		/// <summary>
		/// Tries to query and perform an automatic rename operation of a specified operation.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		/// <param name="op">The operation.</param>
		/// <param name="stMessage">The message to be printed / queried within the usage dialog.</param>
		/// <param name="mos">The <see cref="IMetaObjectStub"/> backing the refactored object.</param>
		/// <param name="acknowledged">If set to <c>true</c> the operation is performed without prompting for acknowledgment.</param>
		/// <returns>
		/// <para>If the renaming of the object was processed automatically or succesfully then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the renaming of the object was not performed due an error then <see cref="AutomaticRefactoringQueryResult.Error"/> is returned.</para>
		/// <para>If the renaming of the object was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the renaming of the object should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		static AutomaticRefactoringQueryResult TryQueryAndPerformGenericRename(int nProjectHandle, Guid objectGuid, IRefactoringRenameOperation op, string stMessage, IMetaObjectStub mos, bool acknowledged = false)
		{
			try
			{
				bool bNeedsToBeQueried = false;

				// A query is needed when the object itself supports this operation type, or else
				// when an external supporter handles it for the object or its embedded types. The
				// object is only loaded when its type can support refactoring at all. The
				// supporter found is not used further.
				if (typeof(ISupportRefactoring).IsAssignableFrom(mos.ObjectType)
					&& ((ISupportRefactoring)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object).Supports(op.GetType()))
				{
					bNeedsToBeQueried = true;
				}

				ISupportExternalRefactoring supporter;

				if (!bNeedsToBeQueried && Common.Helper.FindExternalRefactoringSupporterFor(op.GetType(), mos.ObjectType, mos.EmbeddedObjectTypes, out supporter))
				{
					bNeedsToBeQueried = true;
				}

				// If nobody can carry out the operation, the caller renames manually.
				if (!bNeedsToBeQueried)
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				DialogResult drDialogResult;

				// A caller that already has the user's consent skips the dialog, and this is
				// treated exactly like a Yes.
				if (acknowledged)
				{
					drDialogResult = DialogResult.Yes;
				}
				else
				{
					using (QueryAutomaticRefactoringDialog dlg = new QueryAutomaticRefactoringDialog(Resources.AutomaticRefactoringRenameTitle, stMessage))
					{
						drDialogResult = dlg.ShowDialog(APEnvironment.FrameForm);
					}
				}

				// Yes performs the refactoring across the project. No means "change only here", so
				// the caller goes on manually. Cancel or closing the dialog aborts the whole
				// operation.
				if (drDialogResult == DialogResult.Yes)
				{
					APEnvironment.RefactoringService.PerformRefactoring(op, null);
					return AutomaticRefactoringQueryResult.Performed;
				}
				else if (drDialogResult == DialogResult.No)
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}
				else
				{
					return AutomaticRefactoringQueryResult.Aborted;
				}
			}
			catch (UnresolvableShadowingConflictException ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "UnresolvableShadowingConflict", ex);
				Common.TryToOpenNodeEditor(ex.UnresolvableNode);
			}

			return AutomaticRefactoringQueryResult.Error;
		}

		/// <summary>
		/// Tries to query and remove of a variable (variable declaration). This may be triggered when a variable is removed with the Edit > Clear command for example.
		/// </summary>
		/// <param name="contextGuid">The GUID of the context, where the resp. operation should be performed.</param>
		/// <param name="operationGuid">The GUID of the operation's 'kind' to be performed.</param>
		/// <param name="nProjectHandle">The project handle of the resp. variable's declaration.</param>
		/// <param name="objectGuid">The GUID which identifies the object, which holds the resp. variable declaration.</param>
		/// <param name="signatureGuid">The 'path' segment identifing the variable's scope, in which the variable is declared. Might be an empty Guid if the variable is part of the param, textlist or global variable list.</param>
		/// <param name="stVariable">The variable's name.</param>
		/// <param name="bAcknowledged">If set then report the configured operation without acknowledgment.</param>
		/// <returns>
		/// <para>If the removal of the variable was processed automatically then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the removal of the variable was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the removal of the variable should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		public AutomaticRefactoringQueryResult TryQueryAndPerformRemoveOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid objectGuid, Guid signatureGuid, string stVariable, bool bAcknowledged)
		{
			try
			{
				IAutomaticRefactoringOperationInfo opInfo = Common.Configuration.OperationByGuid(operationGuid);
				if (opInfo == null)
				{
					// An unknown operation or context is thrown and then caught by the outer
					// handler below. It becomes an error message and an Error result, not
					// NotApplicable.
					throw new KeyNotFoundException(string.Format("Unknown operation guid {0}", operationGuid));
				}
				IAutomaticRefactoringOperationContext opContext = Common.Configuration.ContextByGuid(contextGuid);

				if (opContext == null)
				{
					throw new KeyNotFoundException(string.Format("Unknown operation context {0}", contextGuid));
				}
				if (!Common.Configuration.IsEnabled(opContext, opInfo))
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				if (Common.IsAnyApplicationInPrimaryProjectOnline())
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				APEnvironment.Engine.EditorManager.SaveAllEditors(true);

				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

				// create operation

				IRefactoringRemoveVariableOperation op;
				op = Common.Factories.CreateRemoveVariableOperation(signatureGuid, stVariable, null, true);

				// local only
				if (!op.Variable.HasFlag(VarFlag.Local) && !op.Variable.HasFlag(VarFlag.VarInOut) && !op.Variable.HasFlag(VarFlag.Parameter))
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				// pass operation thru 'common code' for e.g. querying the operation and/or displaying usages
				try
				{
					// This repeats the support check of the rename path, using the remove
					// operation's type.
					bool bNeedsToBeQueried = false;

					if (typeof(ISupportRefactoring).IsAssignableFrom(mo.ObjectType)
						&& ((ISupportRefactoring)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object).Supports(op.GetType()))
					{
						bNeedsToBeQueried = true;
					}

					ISupportExternalRefactoring supporter;

					if (!bNeedsToBeQueried && Common.Helper.FindExternalRefactoringSupporterFor(op.GetType(), mo.ObjectType, mo.EmbeddedObjectTypes, out supporter))
					{
						bNeedsToBeQueried = true;
					}

					if (!bNeedsToBeQueried)
					{
						return AutomaticRefactoringQueryResult.NotApplicable;
					}

					string stMessage = string.Format(Resources.AutomaticRemoveVariableMessage, stVariable);

					DialogResult drDialogResult;

					// An acknowledged removal skips the dialog and behaves as if Yes was chosen.
					if (bAcknowledged)
					{
						drDialogResult = DialogResult.Yes;
					}
					else
					{
						using (QueryAutomaticRefactoringDialog dlg = new QueryAutomaticRefactoringDialog(Resources.AutomaticRefactoringRemoveTitle, stMessage))
						{
							drDialogResult = dlg.ShowDialog(APEnvironment.FrameForm);
						}
					}

					// No lets the caller delete the declaration without updating usages, and
					// Cancel aborts.
					if (drDialogResult == DialogResult.Yes)
					{
						APEnvironment.RefactoringService.PerformRefactoring(op, null);
						return AutomaticRefactoringQueryResult.Performed;
					}
					else if (drDialogResult == DialogResult.No)
					{
						return AutomaticRefactoringQueryResult.NotApplicable;
					}
					else
					{
						return AutomaticRefactoringQueryResult.Aborted;
					}
				}
				catch (UnresolvableShadowingConflictException ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "UnresolvableShadowingConflict", ex);
					Common.TryToOpenNodeEditor(ex.UnresolvableNode);
				}
			}
			catch (Exception ex)
			{
				// Failures are reported with the variable name and yield Error.
				APEnvironment.MessageService.Error(ex.Message, "ErrorDuringAutoRefactoringRemove", ex, contextGuid, nProjectHandle, objectGuid, stVariable);
			}

			return AutomaticRefactoringQueryResult.Error;
		}

		/// <summary>
		/// Tries to query and perform an automatic add of a variable (variable declaration). This may be triggered when a variable is added with the Edit > New command for example.
		/// </summary>
		/// <param name="contextGuid">The GUID of the context, where the resp. operation should be performed.</param>
		/// <param name="operationGuid">The GUID of the operation's 'kind' to be performed.</param>
		/// <param name="nProjectHandle">The project handle of the resp. variable's declaration.</param>
		/// <param name="objectGuid">The GUID which identifies the object, which holds the resp. variable declaration.</param>
		/// <param name="signatureGuid">The 'path' segment identifing the variable's scope, in which the variable should be added. Might be an empty Guid if the variable is to be added to the param, textlist or global variable list.</param>
		/// <param name="variable">The variable declaration to be added.</param>
		/// <param name="bAcknowledged">If set then report the configured operation without acknowledgment.</param>
		/// <returns>
		/// <para>If the removal of the variable was processed automatically then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the removal of the variable was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the removal of the variable should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		public AutomaticRefactoringQueryResult TryQueryAndPerformAdditionOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid objectGuid, Guid signatureGuid, IVarDeclaration variable, bool bAcknowledged)
		{
			try
			{
				IAutomaticRefactoringOperationInfo opInfo = Common.Configuration.OperationByGuid(operationGuid);
				if (opInfo == null)
				{
					throw new KeyNotFoundException(string.Format("Unknown operation guid {0}", operationGuid));
				}
				IAutomaticRefactoringOperationContext opContext = Common.Configuration.ContextByGuid(contextGuid);

				if (opContext == null)
				{
					throw new KeyNotFoundException(string.Format("Unknown operation context {0}", contextGuid));
				}

				// only local, input, output VARs for now
				if (variable.Scope != VarDeclarationScope.Local && variable.Scope != VarDeclarationScope.Output && variable.Scope != VarDeclarationScope.Input)
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				if (!Common.Configuration.IsEnabled(opContext, opInfo))
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				if (Common.IsAnyApplicationInPrimaryProjectOnline())
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				// Editors are saved only once the addition passed all cheap checks.
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);

				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

				// create operation

				IRefactoringAddVariableOperation op;
				op = Common.Factories.CreateAddVariableOperation(signatureGuid, variable, null);

				// pass operation thru 'common code' for e.g. querying the operation and/or displaying usages
				try
				{
					bool bNeedsToBeQueried = false;

					// The add operation must be supported by the object holding the declaration,
					// either directly or through an external supporter.
					if (typeof(ISupportRefactoring).IsAssignableFrom(mo.ObjectType)
						&& ((ISupportRefactoring)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object).Supports(op.GetType()))
					{
						bNeedsToBeQueried = true;
					}

					ISupportExternalRefactoring supporter;

					if (!bNeedsToBeQueried && Common.Helper.FindExternalRefactoringSupporterFor(op.GetType(), mo.ObjectType, mo.EmbeddedObjectTypes, out supporter))
					{
						bNeedsToBeQueried = true;
					}

					if (!bNeedsToBeQueried)
					{
						return AutomaticRefactoringQueryResult.NotApplicable;
					}

					string stMessage = string.Format(Resources.AutomaticAddVariableMessage, variable.Name);

					DialogResult drDialogResult;

					// An acknowledged addition skips the dialog and behaves as if Yes was chosen.
					if (bAcknowledged)
					{
						drDialogResult = DialogResult.Yes;
					}
					else
					{
						using (QueryAutomaticRefactoringDialog dlg = new QueryAutomaticRefactoringDialog(Resources.AutomaticRefactoringAddTitle, stMessage))
						{
							drDialogResult = dlg.ShowDialog(APEnvironment.FrameForm);
						}
					}

					// Yes adds the declaration through the refactoring service. No leaves it to
					// the caller, and Cancel aborts.
					if (drDialogResult == DialogResult.Yes)
					{
						APEnvironment.RefactoringService.PerformRefactoring(op, null);
						return AutomaticRefactoringQueryResult.Performed;
					}
					else if (drDialogResult == DialogResult.No)
					{
						return AutomaticRefactoringQueryResult.NotApplicable;
					}
					else
					{
						return AutomaticRefactoringQueryResult.Aborted;
					}
				}
				catch (UnresolvableShadowingConflictException ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "UnresolvableShadowingConflict", ex);
					Common.TryToOpenNodeEditor(ex.UnresolvableNode);
				}
			}
			catch (Exception ex)
			{
				// Failures are reported with the declaration and yield Error.
				APEnvironment.MessageService.Error(ex.Message, "ErrorDuringAutoRefactoringAddition", ex, contextGuid, nProjectHandle, objectGuid, variable);
			}

			return AutomaticRefactoringQueryResult.Error;
		}

		/// <summary>
		/// Tries to query and perform an automatic move of a variable (variable declaration). This may be triggered when a variable is cut and pasted with the Edit > Cut/Edit > Paste commands for example.
		/// </summary>
		/// <param name="contextGuid">The GUID of the context, where the resp. operation should be performed.</param>
		/// <param name="operationGuid">The GUID of the operation's 'kind' to be performed.</param>
		/// <param name="nProjectHandle">The project handle of the resp. variable's declaration..</param>
		/// <param name="oldObjectGuid">The old GUID which identifies the object, which holds the resp. variable declaration.</param>
		/// <param name="oldSignatureGuid">The 'path' segment identifing the old variable's scope, where the variable was declared before. Might be an empty Guid if the variable was part of the param, textlist or global variable list.</param>
		/// <param name="oldName">The variable's old name.</param>
		/// <param name="newObjectGuid">The new GUID which identifies the object, which now holds the resp. variable declaration.</param>
		/// <param name="newSignatureGuid">The 'path' segment identifing the new variable's scope, where the variable is declared now. Might be an empty Guid if the variable is now declared in the param, textlist or global variable list.</param>
		/// <param name="variable">The variable declaration to be moved.</param>
		/// <param name="bAcknowledged">If set then report the configured operation without acknowledgment.</param>
		/// <returns>
		/// <para>If the removal of the variable was processed automatically then <see cref="AutomaticRefactoringQueryResult.Performed"/> is returned.</para>
		/// <para>If the removal of the variable was aborted by the user then <see cref="AutomaticRefactoringQueryResult.Aborted"/> is returned.</para>
		/// <para>If the removal of the variable should be performed manually the <see cref="AutomaticRefactoringQueryResult.NotApplicable"/> is returned.</para>
		/// </returns>
		public AutomaticRefactoringQueryResult TryQueryAndPerformMoveOfVariable(Guid contextGuid, Guid operationGuid, int nProjectHandle, Guid oldObjectGuid, Guid oldSignatureGuid, string oldName, Guid newObjectGuid, Guid newSignatureGuid, IVarDeclaration variable, bool bAcknowledged)
		{
			// A move across different scope segments is never refactored. It returns before any
			// configuration lookup or editor save.
			if (oldSignatureGuid != newSignatureGuid)
			{
				// senseless - give up
				return AutomaticRefactoringQueryResult.NotApplicable;
			}
			try
			{
				IAutomaticRefactoringOperationInfo opInfo = Common.Configuration.OperationByGuid(operationGuid);
				if (opInfo == null)
				{
					throw new KeyNotFoundException(string.Format("Unknown operation guid {0}", operationGuid));
				}
				IAutomaticRefactoringOperationContext opContext = Common.Configuration.ContextByGuid(contextGuid);

				if (opContext == null)
				{
					throw new KeyNotFoundException(string.Format("Unknown operation context {0}", contextGuid));
				}
				if (!Common.Configuration.IsEnabled(opContext, opInfo))
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				if (Common.IsAnyApplicationInPrimaryProjectOnline())
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				APEnvironment.Engine.EditorManager.SaveAllEditors(true);

				IMetaObjectStub oldMO = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, oldObjectGuid);

				// create operations

				IRefactoringRemoveVariableOperation removeOp;
				// Both operations are always built, but each is discarded when its side is outside
				// the supported variable kinds. A move can therefore refactor only its removal,
				// only its addition, or both.
				removeOp = Common.Factories.CreateRemoveVariableOperation(oldSignatureGuid, oldName, Resources.AutomaticRefactoringMoveRemoveDescription, true);
				// As with removal, only local, VAR_IN_OUT and parameter declarations keep the
				// remove operation.
				if (!removeOp.Variable.HasFlag(VarFlag.Local) && !removeOp.Variable.HasFlag(VarFlag.VarInOut) && !removeOp.Variable.HasFlag(VarFlag.Parameter))
				{
					removeOp = null;
				}

				IMetaObjectStub newMO = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, newObjectGuid);

				IRefactoringAddVariableOperation addOp;
				addOp = Common.Factories.CreateAddVariableOperation(newSignatureGuid, variable, Resources.AutomaticRefactoringMoveAddDescription);
				// As with addition, only local, output and input scopes keep the add operation.
				if (variable.Scope != VarDeclarationScope.Local && variable.Scope != VarDeclarationScope.Output && variable.Scope != VarDeclarationScope.Input)
				{
					addOp = null;
				}

				// With neither side applicable, the whole move is manual.
				if (removeOp == null && addOp == null)
				{
					return AutomaticRefactoringQueryResult.NotApplicable;
				}

				// pass operation thru 'common code' for e.g. querying the operation and/or displaying usages
				try
				{
					bool bNeedsToBeQueried = false;

					// Each retained operation must be supported on its own object, the source for
					// the removal and the target for the addition. If either side is unsupported,
					// the entire move becomes NotApplicable, even when the other side alone would
					// work.
					if (removeOp != null)
					{
						if (typeof(ISupportRefactoring).IsAssignableFrom(oldMO.ObjectType)
							&& ((ISupportRefactoring)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, oldObjectGuid).Object).Supports(removeOp.GetType()))
						{
							bNeedsToBeQueried = true;
						}

						ISupportExternalRefactoring supporter;

						if (!bNeedsToBeQueried && Common.Helper.FindExternalRefactoringSupporterFor(removeOp.GetType(), oldMO.ObjectType, oldMO.EmbeddedObjectTypes, out supporter))
						{
							bNeedsToBeQueried = true;
						}

						if (!bNeedsToBeQueried)
						{
							return AutomaticRefactoringQueryResult.NotApplicable;
						}
					}

					if (addOp != null)
					{
						bool bNeedsToBeQueriedInTarget = false;

						if (typeof(ISupportRefactoring).IsAssignableFrom(newMO.ObjectType)
							&& ((ISupportRefactoring)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, newObjectGuid).Object).Supports(addOp.GetType()))
						{
							bNeedsToBeQueriedInTarget = true;
						}

						ISupportExternalRefactoring supporter;

						if (!bNeedsToBeQueriedInTarget && Common.Helper.FindExternalRefactoringSupporterFor(addOp.GetType(), newMO.ObjectType, newMO.EmbeddedObjectTypes, out supporter))
						{
							bNeedsToBeQueriedInTarget = true;
						}

						if (!bNeedsToBeQueriedInTarget)
						{
							return AutomaticRefactoringQueryResult.NotApplicable;
						}
					}

					// A side without an operation is described by its object's name instead of a
					// scope type.
					string stSourceScope = removeOp != null ? Common.GetScopeType(removeOp.Variable) : oldMO.Name;
					string stTargetScope = addOp != null ? Common.GetScopeType(addOp.VariableDeclaration) : newMO.Name;

					string stMessage = string.Format(Resources.AutomaticRefactoringMoveVariableMessage, variable.Name, stSourceScope, stTargetScope);

					DialogResult drDialogResult;

					// An acknowledged move skips the dialog and behaves as if Yes was chosen.
					if (bAcknowledged)
					{
						drDialogResult = DialogResult.Yes;
					}
					else
					{
						using (QueryAutomaticRefactoringDialog dlg = new QueryAutomaticRefactoringDialog(Resources.AutomaticRefactoringMoveTitle, stMessage))
						{
							drDialogResult = dlg.ShowDialog(APEnvironment.FrameForm);
						}
					}

					if (drDialogResult == DialogResult.Yes)
					{
						IRefactoringOperation op;

						// if both, create multioperation
						if (removeOp != null && addOp != null)
						{
							op = Common.Factories.CreateMultiRefactoringOperation(new IRefactoringOperation[] { removeOp, addOp });
						}
						else
						{
							// The cast gives both operands of ?? a common type. At least one of
							// them is non-null here because of the check above.
							op = (IRefactoringOperation)removeOp ?? addOp;
						}
						APEnvironment.RefactoringService.PerformRefactoring(op, null);
						return AutomaticRefactoringQueryResult.Performed;
					}
					else if (drDialogResult == DialogResult.No)
					{
						// No leaves the plain cut and paste to the caller without updating usages,
						// and Cancel aborts the move.
						return AutomaticRefactoringQueryResult.NotApplicable;
					}
					else
					{
						return AutomaticRefactoringQueryResult.Aborted;
					}
				}
				catch (UnresolvableShadowingConflictException ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "UnresolvableShadowingConflict", ex);
					Common.TryToOpenNodeEditor(ex.UnresolvableNode);
				}
			}
			catch (Exception ex)
			{
				// Failures are reported with both the old and new locations and yield Error.
				APEnvironment.MessageService.Error(ex.Message, "ErrorDuringAutoRefactoringMove", ex, contextGuid, nProjectHandle, oldObjectGuid, oldSignatureGuid, oldName, newObjectGuid, newSignatureGuid, variable);
			}

			return AutomaticRefactoringQueryResult.Error;
		}
	}
}
