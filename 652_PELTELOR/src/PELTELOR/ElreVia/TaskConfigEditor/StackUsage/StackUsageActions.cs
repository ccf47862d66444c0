using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	/// <summary>The configured stack size changed; undo restores the size before.</summary>
	internal sealed class ChangeStackSizeAction : IUndoableAction
	{
		private readonly uint _uiOldStackSize;
		private readonly uint _uiNewStackSize;
		private readonly IStackUsageUndoRedoPerformer _performer;

		internal ChangeStackSizeAction(uint uiOldStackSize, uint uiNewStackSize, IStackUsageUndoRedoPerformer performer)
		{
			_uiOldStackSize = uiOldStackSize;
			_uiNewStackSize = uiNewStackSize;
			_performer = performer;
		}

		public string Description => Resources.ActionChangeStackSize_Description;
		public object Undo() => _performer.StackSizeChangedUndoRedo(_uiOldStackSize);
		public object Redo() => _performer.StackSizeChangedUndoRedo(_uiNewStackSize);
		public bool Merge(IUndoableAction action) => false;
	}

	/// <summary>The configuration's own stack size was switched on or off.</summary>
	internal sealed class ChangeUseOverriddenStackSizeAction : IUndoableAction
	{
		private readonly bool _bOldUse;
		private readonly bool _bNewUse;
		private readonly IStackUsageUndoRedoPerformer _performer;

		internal ChangeUseOverriddenStackSizeAction(bool bOldUse, bool bNewUse, IStackUsageUndoRedoPerformer performer)
		{
			_bOldUse = bOldUse;
			_bNewUse = bNewUse;
			_performer = performer;
		}

		public string Description => Resources.ActionUseOverriddenStackSize_Description;
		public object Undo() => _performer.UseOverriddenStackSizeChangedUndoRedo(_bOldUse);
		public object Redo() => _performer.UseOverriddenStackSizeChangedUndoRedo(_bNewUse);
		public bool Merge(IUndoableAction action) => false;
	}

	/// <summary>
	/// Back to the target's stack size: no size of its own, not overridden. Reset is offered only
	/// while the size is overridden, so undo gives the old size back with the override on.
	/// </summary>
	internal sealed class ResetToDefaultAction : IUndoableAction
	{
		private readonly uint _uiOldStackSize;
		private readonly IStackUsageUndoRedoPerformer _performer;

		internal ResetToDefaultAction(uint uiOldStackSize, IStackUsageUndoRedoPerformer performer)
		{
			_uiOldStackSize = uiOldStackSize;
			_performer = performer;
		}

		public string Description => Resources.ActionResetToDefault_Description;
		public object Undo() => _performer.ResetToDefaultUndoRedo(_uiOldStackSize, true);
		public object Redo() => _performer.ResetToDefaultUndoRedo(0, false);
		public bool Merge(IUndoableAction action) => false;
	}

	/// <summary>The one row the stack usage table shows while no task has a stack usage: the hint to build first.</summary>
	internal sealed class HintRootNode : ITreeTableNode
	{
		public bool HasChildren => false;
		public int ChildCount => 0;
		public ITreeTableNode Parent => null;
		public object GetValue(int nColumnIndex) => 0 == nColumnIndex ? Resources.StackUsageHint : string.Empty;
		public bool IsEditable(int nColumnIndex) => false;
		public void SetValue(int nColumnIndex, object value) { }
		public ITreeTableNode GetChild(int nIndex) => null;
		public int GetIndex(ITreeTableNode node) => -1;
		public void SwapChildren(int nIndex1, int nIndex2) { }
	}
}
