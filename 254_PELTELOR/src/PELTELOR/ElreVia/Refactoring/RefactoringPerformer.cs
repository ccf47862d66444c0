/*
 * Runs a refactoring operation on a snapshot copy of the primary project inside one undo compound
 * action, and shows the result in a UI before it is kept. PerformRefactoring drives the sequence:
 * it saves editors, finishes precompilation, checks prerequisites and collects dependent
 * operations, creates the snapshot, finds cross references, and then runs a pass that changes each
 * affected object in the snapshot through internal or external supporters. An ObjectSet handler
 * records the objects committed to the snapshot, and MarkAsFailure records per-object errors; both
 * are handed to the UI. A configuration change in the UI discards the snapshot and reruns the
 * pass, and a static flag blocks a second instance until Dispose clears it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring.MultiRefactoringOp;
using PELTELOR.ElreVia.Refactoring.Messages;
using PELTELOR.ElreVia.Refactoring.Properties;
using PELTELOR.ElreVia.Utilities;
using System.Collections.ObjectModel;

namespace PELTELOR.ElreVia.Refactoring {
	/// <summary>
	/// Meant for one run: construct, call PerformRefactoring, then Dispose, which clears the static
	/// reentrancy flag, closes the snapshot project and finishes the progress callback.
	/// </summary>
	internal sealed class RefactoringPerformer : IDisposable {
		#region Nested Types
		/// <summary>
		/// Thrown only by Cancelled, so any cancel point unwinds straight to PerformRefactoring,
		/// which returns false; the per-object loop rethrows it instead of recording it as a
		/// failure.
		/// </summary>
		private sealed class UserCancelledException : Exception {
			public UserCancelledException() { }
		}
		#endregion

		#region static members
		/// <summary>
		/// Set at the end of the constructor and cleared in Dispose; while it is set, any new
		/// instance throws.
		/// </summary>
		private static volatile bool s_bDuringRefactoring;
		#endregion

		#region members
		private readonly MultiRefactoringOperation _operation;
		private readonly RefactoringService _service;

		private bool _bUserCancelled;
		private Exception _exception;
		private IProgressCallback _callback;

		private readonly IProject _primaryProject;
		private readonly IProjectStructure6 _primaryProjectStructure;
		private IUndoManager _primaryUndoManager;
		/// <summary>
		/// -1 means no snapshot exists yet; Dispose closes a project only for a handle of zero or
		/// more.
		/// </summary>
		private int _destinationProjectHandle = -1;
		private ISnapshotProjectSource _destinationSnapshotSource;
		private ICrossRefCollection _crossReferences;

		/// <summary>
		/// Maps each injected additional node to the node that carried it, compared by reference;
		/// the splitter uses it to skip injected nodes whose originating operation is not selected.
		/// </summary>
		private readonly Dictionary<ICrossReferenceNode, ICrossReferenceNode> _injectedReferences = new Dictionary<ICrossReferenceNode, ICrossReferenceNode>(IdentityComparer<ICrossReferenceNode>.Instance);

		private readonly IRefactoringUI _ui;

		/// <summary>
		/// Guids of objects committed to the snapshot, filled by ObjectManagerObjectSet; it is not
		/// cleared between passes.
		/// </summary>
		private readonly HashSet<Guid> _modifiedObjects = new HashSet<Guid>();
		/// <summary>
		/// Cleared at the start of each pass; its count drives the UI warning.
		/// </summary>
		private readonly Dictionary<Guid, IList<Exception>> _failedObjects = new Dictionary<Guid, IList<Exception>>();

		#endregion

		#region constructors
		public RefactoringPerformer(IRefactoringOperation operation, IRefactoringUI ui, RefactoringService service) {
			if (s_bDuringRefactoring) {
				throw new InvalidOperationException("Refactoring is not reentrant!");
			}

			Trace.Assert(operation != null);
			Trace.Assert(service != null);
			_service = service;

			// A single operation is wrapped so the rest of the code always works with a
			// MultiRefactoringOperation and its sub-operations.
			_operation = operation as MultiRefactoringOperation ?? new MultiRefactoringOperation(operation);
			_ui = ui ?? new RefactoringDialog();

			_primaryProject = Common.Projects.PrimaryProject;
			if (_primaryProject == null) {
				throw new InvalidOperationException("No primary project opened.");
			}
			_primaryProjectStructure = Common.GetProjectStructure(_primaryProject.Handle);
			// Set last, so a constructor that throws leaves no flag that no Dispose will clear.
			s_bDuringRefactoring = true;
		}
		#endregion

		/// <summary>
		/// Appends the reason, creating the list on the first failure for that guid, so an
		/// unsupported operation followed by a later exception gives two entries. It is also passed
		/// to the event args, so supporters can report failures.
		/// </summary>
		private void MarkAsFailure(Guid guid, Exception reason) {
			IList<Exception> reasons;
			if (!_failedObjects.TryGetValue(guid, out reasons)) {
				reasons = new List<Exception>();
				_failedObjects[guid] = reasons;
			}
			reasons.Add(reason);
		}

		/// <summary>
		/// Returns true when the dialog is confirmed and false on cancellation; other exceptions
		/// are stored and rethrown. In every case the finally raises either the aborted or the
		/// committed event.
		/// </summary>
		public bool PerformRefactoring() {
			try {
				_callback = APEnvironment.Engine.StartLengthyOperation();
				_callback.Abortable = true;

				// Each NextTask checks for an abort first, so a cancel takes effect between steps.
				NextTask(Resources.Progress_SaveOpenEditors);
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);

				NextTask(Resources.Progress_FinishLoadProject);
				Common.PreCompileUtilities7.EnforcePresenceOfAllPreCompileContexts(_callback);

				NextTask(Resources.Progress_FinishPrecompile);
				APEnvironment.LanguageModelMgr.FinishPrecompileChecks();

				NextTask(Resources.Progress_CheckPrerequisites);
				CheckPrerequisites();

				NextTask(Resources.Progress_CreateSnapshot);
				_destinationSnapshotSource = Common.CreateSnapShotProject(_primaryProject.Handle);
				_destinationProjectHandle = _destinationSnapshotSource.SnapshotHandle;

				_primaryUndoManager = Common.GetUndoManager(_primaryProject.Handle);
				// The whole refactoring forms one compound action, so it cannot start inside one
				// that is already open.
				if (_primaryUndoManager.InCompoundAction) {
					throw new InvalidOperationException("Refactoring cannot be nested into undoManager transactions!");
				}
				// Subscribed before any modification, so every commit to the snapshot is recorded;
				// the outer finally unsubscribes it.
				APEnvironment.ObjectMgr.ObjectSet += ObjectManagerObjectSet;
				_primaryUndoManager.BeginCompoundAction(_operation.Description);
				var projectStructure = (IProjectStructure6)APEnvironment.ObjectMgr.GetProjectStructure(_primaryProject.Handle);
				try {
					APEnvironment.MessageStorage.ClearMessages(RefactoringMessageCategory.Instance);

					NextTask(Resources.Progress_SearchingCrossReferences);
					_operation.FindCrossReferences(out _crossReferences);
					// An empty search result takes the aborted path through the general catch.
					if (_crossReferences.Count == 0) {
						throw new InvalidOperationException("No Cross References found!");
					}
					// Done before injection, so a Shadow match aborts before anything is modified.
					CheckUnresolvableShadowNodes();

					CollectInjectedCrossReferences();

					PerformRefactoringPass(true);

					NextTask(Resources.Progress_ShowChanges);
					_operation.ConfigurationUpdated += OperationConfigurationUpdated;
					_ui.Initialize(_primaryProject.Handle, _destinationProjectHandle, _operation,
							_modifiedObjects, _failedObjects);

					// Any result other than OK goes through Cancelled, which throws.
					if (_ui.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK) {
						Cancelled();
					}
				} catch {
					// Attached only on failure, so during EndCompoundAction in the finally a
					// rollback query for the primary project is answered with DoRollback; it is
					// detached right after.
					projectStructure.QueryRollback += ProjectStructureQueryRollback;
					throw;
				} finally {
					_operation.ConfigurationUpdated -= OperationConfigurationUpdated;
					_primaryUndoManager.EndCompoundAction();
					projectStructure.QueryRollback -= ProjectStructureQueryRollback;
				}
				return true;
			} catch (UserCancelledException) {
				Trace.Assert(_bUserCancelled);
				return false;
			} catch (Exception e) {
				_exception = e;
				throw;
			} finally {
				// _exception is set only by the general catch, and the flag only by Cancelled.
				// _crossReferences is still null when the failure happens before the search, hence
				// the empty collection.
				if (_bUserCancelled || _exception != null) {
					_service.OnRefactoringAborted(new RefactoringAbortedEventArgs(
							_primaryProject.Handle, _destinationProjectHandle, _operation, _crossReferences ?? CrossRefCollection.EMTPY,
							_bUserCancelled, _exception));
				} else {
					_service.OnRefactoringCommitted(new RefactoringCommittedEventArgs(
							_primaryProject.Handle, _destinationProjectHandle, _operation, _crossReferences));
				}
				APEnvironment.ObjectMgr.ObjectSet -= ObjectManagerObjectSet;
			}
		}

		/// <summary>
		/// Rolls back only for the primary project and never while the undo manager is undoing.
		/// </summary>
		private void ProjectStructureQueryRollback(object sender, PSQueryRollbackEventArgs e) {
			if (e.ChangedEventArgs.ProjectHandle != _primaryProject.Handle || _primaryUndoManager.InUndo) return;
			e.DoRollback();
		}

		/// <summary>
		/// For each node carrying additional nodes, every sub-operation of type
		/// IRefactoringOperation2 that reports being affected claims the additional node; if
		/// several match, the last one wins in both maps. Example: node A with additional node B
		/// and affected operation X gives _injectedReferences[B] = A and mapper[B] = X, and the
		/// union then adds B under X.
		/// </summary>
		private void CollectInjectedCrossReferences() {
			_injectedReferences.Clear();
			var mapper = new Dictionary<ICrossReferenceNode, IRefactoringOperation>(IdentityComparer<ICrossReferenceNode>.Instance);
			foreach (var node0 in _crossReferences.OfType<ICrossReferenceNode2>()) {
				var parentOperation = _crossReferences.GetOperationFor(node0);

				foreach (var additionalNode in node0.AdditionalNodes) {
					foreach (var op in _operation.OfType<IRefactoringOperation2>()) {
						if (!op.IsAffectedBy(additionalNode, node0, parentOperation)) continue;

						_injectedReferences[additionalNode] = node0;
						mapper[additionalNode] = op;
					}
				}
			}
			// With no injected nodes the collection stays as it is.
			if (mapper.Count <= 0) return;

			var injectedCollection = new CrossRefCollection(mapper.Keys.ToList(), node => mapper[node]);
			_crossReferences = _crossReferences.GetUnion(injectedCollection);
		}

		/// <summary>
		/// A single Shadow match aborts the refactoring; messages are added for all such nodes, and
		/// the exception carries the first.
		/// </summary>
		private void CheckUnresolvableShadowNodes() {
			var unresolvableShadowNodes = _crossReferences.Where(node => node.MatchType == CrossReferenceMatchType.Shadow).ToArray();
			if (unresolvableShadowNodes.Length == 0) return;

			RefactoringMessageFactory.AddShadowingErrorMessages(_operation, unresolvableShadowNodes);
			throw new UnresolvableShadowingConflictException(string.Format(Resources.UnresolvableCrossReferenceMessage, _operation.Description),
					unresolvableShadowNodes[0], _crossReferences, _operation);
		}

		/// <summary>
		/// Only committed sets on the snapshot project count.
		/// </summary>
		private void ObjectManagerObjectSet(object sender, ObjectSetEventArgs e) {
			if (!e.Commit || e.MetaObject.ProjectHandle != _destinationProjectHandle) return;

			_modifiedObjects.Add(e.MetaObject.ObjectGuid);
		}

		/// <summary>
		/// For each affected object this applies its selected operations to the snapshot copy,
		/// stores the object, and then runs the cleanup callbacks registered during Perform. An
		/// exception for one object is recorded and the loop goes on; only cancellation stops the
		/// pass.
		/// </summary>
		private void PerformRefactoringPass(bool bFirstRun) {
			// Filled through cleanupCallbacks.Add in the event args and cleared for each object,
			// so only callbacks from the object just processed are run.
			var cleanupCallbacks = new List<StructuralRefactoringCallback>();
			var eventArgs = new RefactoringExecutionPerformerEventArgs(_primaryProject.Handle, _destinationProjectHandle, _operation,
					_crossReferences, bFirstRun, MarkAsFailure, cleanupCallbacks.Add);

			var wholeSetOfAffectedObjects = _crossReferences.AffectedSignatureGuids;
			NextTask(Resources.Progress_PerformRefactoring, wholeSetOfAffectedObjects.Count, Resources.ProgressUnit_Objects);

			// Cleared before the performing event, so failures from an earlier pass are dropped.
			_failedObjects.Clear();
			_service.OnRefactoringPerforing(eventArgs);

			// Checked again because the performing event handlers have just run.
			if (Common.IsAnyApplicationInPrimaryProjectOnline()) {
				throw new InvalidOperationException(Resources.RefactoringNotPossibleInOnlineMode);
			}

			foreach (var signatureGuid in wholeSetOfAffectedObjects) {
				try {
					cleanupCallbacks.Clear();

					bool bMetaObjectChanged = false;
					IMetaObject mo = null;
					var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_primaryProject.Handle, signatureGuid);

					// Adds one per object, matching the total given to NextTask, and also checks
					// for an abort.
					TaskProgress(mos.Name);

					try {
						ICrossRefCollection affectedNodesInSignature;
						if (_crossReferences.TryGetForSignature(signatureGuid, out affectedNodesInSignature)) {
							IRefactoringOperation unsupportedOp;
							var splitOperations = SplitBySupporterFilterInactive(affectedNodesInSignature, mos, out unsupportedOp);
							// Null means a selected operation has no supporter; the object is then
							// left untouched and marked as failed below. An empty list still
							// fetches the object and stores it as unchanged.
							if (splitOperations != null) {
								mo = APEnvironment.ObjectMgr.GetObjectToModify(_destinationProjectHandle, signatureGuid);
								// A null ExternalSupporter in a split entry is produced only for
								// nodes that the object's own supporter accepted in the split.
								var internalSupporter = mo.Object as ISupportRefactoring; //not always the case
								foreach (var op in splitOperations) {
									var external = op.ExternalSupporter;
									var affectedNodes = op.Collection;
									if (external == null) {
										bMetaObjectChanged |= internalSupporter.Perform(eventArgs, affectedNodes);
									} else {
										bMetaObjectChanged |= external.Perform(eventArgs, mo, affectedNodes);
									}
								}
							}
							if (unsupportedOp != null) {
								var strPath = _primaryProjectStructure.FindNode(signatureGuid, true).GetName(true);
								MarkAsFailure(signatureGuid, new RefactoringNotSupportedException(
										string.Format(Resources.RefactoringNotSupportedByObject, strPath, mos.ObjectType.Name, unsupportedOp.Description),
										mos.ProjectHandle, mos.ObjectGuid, mos.Name, strPath, mos.ObjectType,
										new ReadOnlyCollection<Type>(mos.EmbeddedObjectTypes)));
							}
						}
					} finally {
						// Runs even when Perform throws, passing the change flag as it stood at
						// that point.
						if (mo != null) {
							APEnvironment.ObjectMgr.SetObject(mo, bMetaObjectChanged, eventArgs);
						}
					}

					// call additional structural operations
					foreach (var cleanupCallback in cleanupCallbacks) {
						cleanupCallback(eventArgs, mos);
					}
				} catch (UserCancelledException) {
					throw;
				} catch (Exception ex) {
					MarkAsFailure(signatureGuid, ex);
				}
			}
			_service.OnRefactoringPerformed(eventArgs);

			if (_failedObjects.Count > 0) {
				_ui.Warning = string.Format(Resources.FailedObjectsWarning, _failedObjects.Count);
			} else {
				_ui.Warning = "";
			}
		}

		/// <summary>
		/// A run of consecutive nodes handled by one supporter; a null ExternalSupporter means the
		/// object's own ISupportRefactoring.
		/// </summary>
		private struct SameSupporterOperation {
			internal ISupportExternalRefactoring ExternalSupporter;
			internal ICrossRefCollection Collection;
		}
		/// <summary>
		/// Walks the nodes in order, skipping those whose operation, or whose injecting node's
		/// operation, is not selected. The object's own supporter is preferred, and a change of
		/// supporter closes the current run. Example: n1 internal, n2 and n3 external E, n4
		/// internal gives [internal: n1], [E: n2, n3], [internal: n4]. A node that no supporter
		/// handles makes the whole call return null.
		/// </summary>
		private IEnumerable<SameSupporterOperation> SplitBySupporterFilterInactive(ICrossRefCollection affectedNodes, IMetaObjectStub mos, out IRefactoringOperation unsupportedOperation) {
			var result = new List<SameSupporterOperation>();
			var currentList = new List<ICrossReferenceNode>();
			var internalSupporter = (ISupportRefactoring)null;
			// Read from the primary project only to ask which operation types it supports.
			if (typeof(ISupportRefactoring).IsAssignableFrom(mos.ObjectType)) {
				internalSupporter = (ISupportRefactoring)APEnvironment.ObjectMgr.GetObjectToRead(_primaryProject.Handle, mos.ObjectGuid).Object;
			}
			var externalSupporter = (ISupportExternalRefactoring)null;
			foreach (var affectedNode in affectedNodes) {
				IRefactoringOperation op = affectedNodes[affectedNode];
				if (!_operation.SelectedSubOperations.Contains(op)) continue;

				if (_injectedReferences.TryGetValue(affectedNode, out var nodeDirty)) {
					var opDirty = _crossReferences.GetOperationFor(nodeDirty);
					if (!_operation.SelectedSubOperations.Contains(opDirty)) continue;
				}
				if (internalSupporter != null && internalSupporter.Supports(op.GetType())) {
					if (externalSupporter != null && currentList.Count > 0) { //don't mix supporters
						result.Add(new SameSupporterOperation { Collection = new CrossRefCollection(currentList, affectedNodes.GetOperationFor), ExternalSupporter = externalSupporter });
						currentList = new List<ICrossReferenceNode>();
					}
					currentList.Add(affectedNode);
					externalSupporter = null;
				} else if (Common.FindExternalRefactoringSupporterFor(op.GetType(), mos, out var external)) {
					if (externalSupporter != external && currentList.Count > 0) { //don't mix supporters
						result.Add(new SameSupporterOperation { Collection = new CrossRefCollection(currentList, affectedNodes.GetOperationFor), ExternalSupporter = externalSupporter });
						currentList = new List<ICrossReferenceNode>();
					}
					currentList.Add(affectedNode);
					externalSupporter = external;
				} else {
					unsupportedOperation = op;
					return null;
				}
			}
			if (currentList.Count > 0) {
				result.Add(new SameSupporterOperation { Collection = new CrossRefCollection(currentList, affectedNodes.GetOperationFor), ExternalSupporter = externalSupporter });
			}
			unsupportedOperation = null;
			return result;
		}

		/// <summary>
		/// Closes the current snapshot, creates a fresh one from the primary project and reruns the
		/// pass with bFirstRun false, then refreshes the UI.
		/// </summary>
		private void OperationConfigurationUpdated(object sender, EventArgs e) {
			NextTask(Resources.Progress_RefreshingRefactoring);
			APEnvironment.Engine.Projects.GetProjectByHandle(_destinationProjectHandle).Close();
			_destinationSnapshotSource = Common.CreateSnapShotProject(_primaryProject.Handle);
			_destinationProjectHandle = _destinationSnapshotSource.SnapshotHandle;
			PerformRefactoringPass(false);
			NextTask(Resources.Progress_ShowChanges);
			_ui.Refresh(_destinationProjectHandle);
			_ui.TaskFinished();
		}

		/// <summary>
		/// Sets the flag before throwing, so the finally in PerformRefactoring reports a user
		/// cancellation.
		/// </summary>
		private void Cancelled() {
			_bUserCancelled = true;
			throw new UserCancelledException();
		}

		private void CheckPrerequisites() {
			if (Common.IsAnyApplicationInPrimaryProjectOnline()) {
				throw new InvalidOperationException(Resources.RefactoringNotPossibleInOnlineMode);
			}

			var prepEventArgs = new RefactoringCancelEventArgs(_primaryProject.Handle, _operation);
			// A dialog that is confirmed but leaves the operation unconfigured is treated as an
			// error, not a cancellation.
			if (!_operation.IsPreconfigured) {
				_service.OnRefactoringPreconfiguring(prepEventArgs);
				if (prepEventArgs.Cancelled) {
					Cancelled();
				}

				if (_operation.ShowPreconfigurationDialog(APEnvironment.FrameForm) != DialogResult.OK) {
					Cancelled();
				}
				if (!_operation.IsPreconfigured) {
					throw new InvalidOperationException("Operation not preconfigured " +
							"after ShowPreconfigurationDialog()");
				}
			}

			int oldCount;
			var depEventArgs = new RefactoringCollectDependingRefactoringsEventArgs(
					_primaryProject.Handle, _operation, _operation.AddDependingOperation);
			// Repeats until a round adds no operation, so operations added in one round get their
			// own dependents in the next. For example, a count that goes from 1 to 3 triggers
			// another round, and the loop stops once the count stays at 3.
			do {
				oldCount = _operation.Count;
				_service.OnCollectingDependentRefactorings(depEventArgs);
				if (depEventArgs.Cancelled) {
					Cancelled();
				}

				foreach (var provider in APEnvironment.ProvideDependentRefactorings) {
					provider.ProvideDependentRefactorings(depEventArgs);
					if (depEventArgs.Cancelled) {
						Cancelled();
					}
				}
			} while (oldCount != _operation.Count);

			_service.OnRefactoringPrepared(prepEventArgs);
			if (prepEventArgs.Cancelled) {
				Cancelled();
			}
		}

		/// <summary>
		/// An abort can come from the progress callback or from the UI.
		/// </summary>
		private void CheckAbort() {
			if (_callback.Aborting || _ui.Aborting) {
				Cancelled();
			}
		}

		/// <summary>
		/// -1 means the total is unknown; a null unit becomes "".
		/// </summary>
		private void NextTask(string stTask, int nItemsTotal = -1, string stItemsUnit = "") {
			CheckAbort();

			_callback.NextTask(stTask, nItemsTotal, stItemsUnit ?? "");
			_ui.NextTask(stTask, nItemsTotal, stItemsUnit ?? "");
		}

		private void TaskProgress(string stItem, int nItemsCompletedIncrement = 1) {
			CheckAbort();

			_callback.TaskProgress(stItem, nItemsCompletedIncrement);
			_ui.TaskProgress(stItem, nItemsCompletedIncrement);
		}

		/// <summary>
		/// Closes the snapshot only when a handle was assigned and the project still exists.
		/// </summary>
		public void Dispose() {
			(_ui as IDisposable)?.Dispose();
			if (_destinationProjectHandle >= 0 && APEnvironment.ObjectMgr.ExistsProject(_destinationProjectHandle)) {
				APEnvironment.Engine.Projects.GetProjectByHandle(_destinationProjectHandle).Close();
			}
			if (_callback != null) {
				_callback.Finish();
			}
			s_bDuringRefactoring = false;
		}
	}
}
