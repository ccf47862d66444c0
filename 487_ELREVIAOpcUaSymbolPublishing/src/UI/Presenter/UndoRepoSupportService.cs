using System;
using System.Collections.Generic;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextList;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Presenter
{
	/// <summary>
	/// Service class that executes undoable actions and provides undo/redo support through an undo manager.
	/// </summary>
	internal class UndoRepoSupportService
	{
		internal UndoRepoSupportService()
		{
			// The undo manager may be null, and every member below checks for that before use.
			UndoManager = APEnvironment.CreateUndoMgr();
		}

		internal IUndoManager UndoManager { get; }

		/// <summary>
		/// Checks if the specified standard command(Undo or Redo) guid can be executed.
		/// This is done by calling the corresponding method in the undo manager.
		/// </summary>
		/// <param name="commandGuid">The standard command guid to be checked.This can be either Undo or Redo</param>
		/// <returns>Whether the command can be executed or not</returns>
		internal bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Any command GUID other than Undo or Redo gives false.
			bool bRes = false;

			if (this.UndoManager != null)
			{
				if (Guids.EDIT_UNDO == commandGuid)
				{
					bRes = this.UndoManager.CanUndo;
				}
				else if (Guids.EDIT_REDO == commandGuid)
				{
					bRes = this.UndoManager.CanRedo;
				}
			}

			return bRes;
		}

		/// <summary>
		/// Executes the undo or redo actions based on the given command guid.
		/// These actions are performed by calling the corresponding methods in the undo manager.
		/// </summary>
		/// <param name="commandGuid">The standard command guid to be executed.This can be either Undo or Redo</param>
		internal void ExecuteStandardCommand(Guid commandGuid)
		{
			if (this.UndoManager != null)
			{
				if (Guids.EDIT_UNDO == commandGuid)
				{
					this.UndoManager.Undo();
				}
				else if (Guids.EDIT_REDO == commandGuid)
				{
					this.UndoManager.Redo();
				}
			}
		}

		/// <summary>
		/// Executes the given undoable action and adds it to the undo manager if such a one has been provided.
		/// </summary>
		/// <param name="undoableAction">The <see cref="IUndoableAction"/>>to execute</param>
		internal void ExecuteUndoableAction(IUndoableAction undoableAction)
		{
			// A null action is ignored, which lets callers pass the possibly-null results of
			// AddEvents without checking.
			if (undoableAction != null)
			{
				if (null == this.UndoManager)
				{
					// There is no undo manager so execute the action directly
					undoableAction.Redo();
				}
				else
				{
					// compund action for the action itself
					try
					{
						// Even a single action is wrapped in a compound so it is recorded as one
						// undo step.
						this.UndoManager.BeginCompoundAction(string.Empty);
						undoableAction.Redo();
						this.UndoManager.AddAction(undoableAction);
					}
					finally
					{
						// EndCompoundAction runs in finally so a failing Redo still closes the
						// compound and does not leave it open.
						this.UndoManager.EndCompoundAction();
					}
				}
			}
		}

		/// <summary>
		/// Executes the given undoable actions and adds mthem to the undo manager.
		/// All the actions are executed sequentially as a compund action.
		/// </summary>
		/// <param name="undoableActions">List of <see cref="IUndoableAction"/> to execute as a group/compund </param>
		internal void ExecuteUndoableActions(ICollection<IUndoableAction> undoableActions)
		{
			if (undoableActions != null)
			{
				if (null == this.UndoManager)
				{
					// There is no undo manager so execute the action directly
					foreach (IUndoableAction action in undoableActions)
					{
						action.Redo();
					}
				}
				else
				{
					// Compund actions for all the actions
					try
					{
						// The whole collection becomes one undo step. If one action throws, the
						// ones already run stay applied and recorded.
						this.UndoManager.BeginCompoundAction(string.Empty);
						foreach (IUndoableAction action in undoableActions)
						{
							action.Redo();
							this.UndoManager.AddAction(action);
						}
					}
					finally
					{
						this.UndoManager.EndCompoundAction();
					}
				}
			}
		}
	}
}
