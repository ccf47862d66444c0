using System;
using PELTELOR.ElreVia.Core.Components;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
	#region flags & SPs

	/// <summary>
	/// Overall State of a single line of a diff
	/// </summary>
	/// <remarks>Contains flags to combine individual states.</remarks>
	[Flags]
	public enum DiffState : byte
	{
		/// <summary>
		/// Item is equal
		/// </summary>
		[ReleasedEnumMember]Equal				= 0,
		/// <summary>
		/// Item was added
		/// </summary>
		[ReleasedEnumMember]Added				= 1 << 0,
		/// <summary>
		/// Item was deleted
		/// </summary>
		[ReleasedEnumMember]Deleted				= 1 << 1,
		/// <summary>
		/// Only content of an item is different
		/// </summary>
		[ReleasedEnumMember]ContentDifferent	= 1 << 2,
		/// <summary>
		/// Only the folder of the item is different
		/// </summary>
		[ReleasedEnumMember]FolderDifferent		= 1 << 3,
		/// <summary>
		/// Only the accessright of the item is different
		/// </summary>
		[ReleasedEnumMember]AccessRightsDifferent= 1 << 4,
		/// <summary>
		/// Only the properties of an item are different
		/// </summary>
		[ReleasedEnumMember]PropertiesDifferent	= 1 << 5,
		/// <summary>
		/// Any properties of an item are different
		/// </summary>
		[ReleasedEnumMember]AnyPropertyDifferent	= 7 << 3,
		/// <summary>
		/// Anything in an item is different
		/// </summary>
		[ReleasedEnumMember]AnythingDifferent		= 15 << 2,
		/// <summary>
		/// The name of an item chaned
		/// </summary>
		[ReleasedEnumMember]NameChanged = 1 << 6,
		// The names the safety editors (639) read: an item on one side only, or one whose content differs.
		Add = Added, SourceExists = Added, Remove = Deleted, Removed = Deleted, TargetExists = Deleted,
		Changed = ContentDifferent, Match = Equal,
		/// <summary>
		/// Either something changed or added/deleted
		/// </summary>
		[ReleasedEnumMember]AnyChange = Added|Deleted|AnythingDifferent|NameChanged,

		/// <summary>
		/// Outside AnyChange, so a skipped run of equal items never counts as a change.
		/// </summary>
		[ReleasedEnumMember]SkippedEqualItems = 1 << 7,

		/// <summary>
		/// The names the IEC text editor's diff viewer (506) gives the state of a line.
		/// </summary>
		[ReleasedEnumMember]None = Equal,
		[ReleasedEnumMember]NoDiff = Equal,
		[ReleasedEnumMember]New = Added,
		[ReleasedEnumMember]Inserted = Added,
		[ReleasedEnumMember]Modified = ContentDifferent,
		[ReleasedEnumMember]Replaced = ContentDifferent,
		[ReleasedEnumMember]All = AnyChange,

		/// <summary>
		/// The names the project compare (632) gives these states: its diff engine marks an item of the
		/// left list only as Left (added), of the right list only as Right (deleted), an equal one as Unchanged.
		/// </summary>
		[ReleasedEnumMember]Unchanged = Equal,
		[ReleasedEnumMember]Identical = Equal,
		[ReleasedEnumMember]eNothingDifferent = Equal,
		[ReleasedEnumMember]Null = Equal,
		[ReleasedEnumMember]Left = Added,
		[ReleasedEnumMember]LeftOnly = Added,
		[ReleasedEnumMember]Addition = Added,
		[ReleasedEnumMember]Right = Deleted,
		[ReleasedEnumMember]RightOnly = Deleted,
		[ReleasedEnumMember]Deletion = Deleted,
		[ReleasedEnumMember]InsideRightList = Deleted,
		[ReleasedEnumMember]Content = ContentDifferent,
		[ReleasedEnumMember]eContentsDifferent = ContentDifferent,
		[ReleasedEnumMember]Change = ContentDifferent,
		[ReleasedEnumMember]Replace = ContentDifferent,
		[ReleasedEnumMember]Moved = FolderDifferent,
		[ReleasedEnumMember]PositionDifferent = FolderDifferent,
		[ReleasedEnumMember]AccessRights = AccessRightsDifferent,
		[ReleasedEnumMember]Property = PropertiesDifferent,
		[ReleasedEnumMember]UnequalAttributes = PropertiesDifferent,
		[ReleasedEnumMember]Renamed = NameChanged,
		[ReleasedEnumMember]NameDifferent = NameChanged,
		[ReleasedEnumMember]Different = AnythingDifferent,
		[ReleasedEnumMember]Structural = AnythingDifferent,
		[ReleasedEnumMember]AnyChanged = AnyChange,
		[ReleasedEnumMember]Skip = SkippedEqualItems
	}

	/// <summary>
	/// Overall State of a single line of a three-way diff
	/// </summary>
	public enum Diff3ItemState : byte
	{
		/// <summary>
		/// Plain values, not flags, so exactly one state applies to a three-way row.
		/// </summary>
		[ReleasedEnumMember]None = 0,
		[ReleasedEnumMember]BothEqual = 1,
		[ReleasedEnumMember]LeftAdded = 2,
		[ReleasedEnumMember]RightAdded = 3,
		[ReleasedEnumMember]LeftDeleted = 4,
		[ReleasedEnumMember]RightDeleted = 5,
		[ReleasedEnumMember]BothAdded = 6,
		[ReleasedEnumMember]BothDeleted = 7,
		[ReleasedEnumMember]Skipped = 8,
		// The names the project compare (632) gives these states.
		[ReleasedEnumMember]NoChanges = BothEqual,
		[ReleasedEnumMember]LeftAndRightMatch = BothAdded,
		[ReleasedEnumMember]Skip = Skipped
	}

	/// <summary>
	/// Flags that represent individual DiffStates
	/// </summary>
	[Flags]
	public enum Diff3SequenceState : byte
	{
	    [ReleasedEnumMember]None = 0,
		[ReleasedEnumMember]Equal = 1 << 0,
		[ReleasedEnumMember]Mergeable = 1 << 1,
		/// <summary>
		/// Conflict is 3, the union of Equal and Mergeable, so testing for Mergeable also matches
		/// Conflict.
		/// </summary>
		[ReleasedEnumMember]Conflict = 3 << 0,
		/// <summary>
		/// The names the project compare (632) gives these states; Skipped marks a collapsed run of equal rows.
		/// </summary>
		[ReleasedEnumMember]Undefined = None,
		[ReleasedEnumMember]Same = Equal,
		[ReleasedEnumMember]NonMergeableConflict = Conflict,
		[ReleasedEnumMember]Skipped = 1 << 2
	}

	/// <summary>
	/// Custom is 0x0004 and ThreeWay 0x0008; Partial takes the sign bit, so the combined value is
	/// negative as an int.
	/// </summary>
	[Flags]
	public enum DiffDisplayMode
	{
		[ReleasedEnumMember]None				= 0x0000,
		[ReleasedEnumMember]TwoColumn			= 0x0001,
		[ReleasedEnumMember]SingleColumn		= 0x0002,
		[ReleasedEnumMember]ThreeWay			= 0x0008,
		[ReleasedEnumMember]Custom				= 0x0004,
		[ReleasedEnumMember]Partial				= unchecked((int)0x80000000),
		// The names the IEC text editor's diff viewer (506) gives its display modes.
		[ReleasedEnumMember]SideBySide			= TwoColumn,
		[ReleasedEnumMember]InlineDifference	= SingleColumn,
		[ReleasedEnumMember]ThreeWayMerge		= ThreeWay,
		// The names the project compare (632) gives them; All masks the bare modes, NoChangesOnLeft and
		// PerCombinedStream modify one.
		[ReleasedEnumMember]All					= TwoColumn | SingleColumn | Custom | ThreeWay,
		[ReleasedEnumMember]NoChangesOnLeft		= 0x0010,
		// The numeric format choice of the GVL editor's settings viewer (238), which the combined viewer does not offer.
		[ReleasedEnumMember]NumericFormat		= 0x0100,
		[ReleasedEnumMember]PerCombinedStream	= Partial,
		[ReleasedEnumMember]Normal				= TwoColumn,
		[ReleasedEnumMember]TwoColumnDisplay	= TwoColumn,
		[ReleasedEnumMember]LeftToRight			= TwoColumn,
		[ReleasedEnumMember]ObjectRelated		= TwoColumn,
		[ReleasedEnumMember]SingleColumnDisplay	= SingleColumn,
		[ReleasedEnumMember]CombinedStream		= SingleColumn,
		[ReleasedEnumMember]BinaryExact			= SingleColumn,
		[ReleasedEnumMember]BinaryTextOnly		= SingleColumn,
		[ReleasedEnumMember]ThreeColumn			= ThreeWay,
		[ReleasedEnumMember]ProjectRelated		= Custom,
		[ReleasedEnumMember]Raw					= Custom,
		[ReleasedEnumMember]ObjectEqualOAll		= None,
	}

	#endregion

	#region delegates

	/// <summary>
	/// Marks a method to compose a list of objects from the left, base and right objects of a conflict.
	/// </summary>
	[ReleasedDelegate]
	public delegate IEnumerable<Object> ConflictFormatter(
		IEnumerable<Object> leftObjects,
		IEnumerable<Object> baseObjects,
		IEnumerable<Object> rightObjects);

	/// <summary>
	/// Returning true lets the comparison of these two objects be skipped.
	/// </summary>
	[ReleasedDelegate]
	public delegate bool AssumeEqualDelegate(Guid leftObjectGuid, Guid rightObjectGuid);

	/// <returns>Returns the list of exceptions produced by the comparison</returns>
	[ReleasedDelegate]
	public delegate IEnumerable<Exception> AssumeFailureDelegate(Guid leftObjectGuid, Guid rightObjectGuid);

	/// <summary>
	/// IgnoreableFlagsMask covers the low 16 bits, which hold all three ignore flags.
	/// </summary>
	[Flags]
	public enum DiffFlags : int
	{
		[ReleasedEnumMember]None			= 0,
		[ReleasedEnumMember] IgnoreableFlagsMask = 0xffff,
		[ReleasedEnumMember]IgnoreWhitespace	= 1 << 0,
		[ReleasedEnumMember]IgnoreComments		= 1 << 1,
		[ReleasedEnumMember]IgnoreProperties	= 1 << 2
	}

	/// <summary>
	/// Marks a method to compose a list of objects to represent a single conflict.
	/// </summary>
	[ReleasedDelegate]
	public delegate IEnumerable<Object> RejectedHunkFormatter(IDiff3Item rowWithConflict);
	#endregion
}
