/*
 * Holds one row of a three-way comparison: the left, base and right entries, the diff state of
 * each pair, the item's overall state and its place in a sequence. At least one entry must be
 * non-null, and a missing entry stays null. Everything is fixed at construction except
 * SequenceState, which code in this assembly can change through the internal setter. SkipCount is
 * always 0.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("{79b94bd1-b3a2-456f-b78c-11247f0b9860}")]
	internal class Diff3Item : IDiff3Item
	{
		
		/// <summary>
		/// Leaves every entry null and every state at its enum default.
		/// </summary>
		public Diff3Item()
		{
		}
		
		internal Diff3Item(object leftItem, object baseItem, object rightItem, DiffState leftBaseState, DiffState rightBaseState, DiffState leftRightState, Diff3ItemState itemState, Diff3SequenceState sequenceState = Diff3SequenceState.None)
		{
			if (leftItem == null && baseItem == null && rightItem == null)
			{
				throw new ArgumentNullException("leftItem");
			}
			this._leftItem = leftItem;
			this._baseItem = baseItem;
			this._rightItem = rightItem;
			this._leftBaseState = leftBaseState;
			this._rightBaseState = rightBaseState;
			this._leftRightState = leftRightState;
			this._itemState = itemState;
			this._sequenceState = sequenceState;
		}
		
		public object LeftItem => this._leftItem;

	    public object BaseItem => this._baseItem;

	    public object RightItem => this._rightItem;

	    public DiffState LeftBaseDiffState => this._leftBaseState;

	    public DiffState RightBaseDiffState => this._rightBaseState;

	    public DiffState LeftRightDiffState => this._leftRightState;

	    public Diff3ItemState ItemState => this._itemState;

	    public Diff3SequenceState SequenceState
		{
			get => this._sequenceState;
            internal set => this._sequenceState = value;
		}
		
		public int SkipCount => 0;

	    private readonly object _leftItem;
		
		private readonly object _baseItem;
		
		private readonly object _rightItem;
		
		private readonly DiffState _leftBaseState;
		
		private readonly DiffState _rightBaseState;
		
		private readonly DiffState _leftRightState;
		
		private readonly Diff3ItemState _itemState;
		
		private Diff3SequenceState _sequenceState;
	}
}
