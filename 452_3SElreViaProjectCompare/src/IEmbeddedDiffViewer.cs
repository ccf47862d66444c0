using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// A diff viewer is a control that displays two objects to be compared
	/// </summary>
	[ReleasedInterface]
	public interface IEmbeddedDiffViewer
	{
		/// <summary>
		/// re-create and display the object comparison contents
		/// </summary>
		void UpdateContents(bool bOpposeChanges);

		/// <summary>
		/// Leave the diff viewer
		/// </summary>
		/// <param name="bCommit">When true, save and accept all unsaved changes</param>
		void Finish(bool bCommit);

		/// <summary>
		/// The diff viewer's embedded control to be displayed
		/// </summary>
		Control EmbeddedControl { get;}

		/// <summary>
		/// In the embedded control, panels for left, right and base displays
		/// </summary>
		Control[] Panes { get; }
 
		/// <summary>
		/// Each Can property tells whether the matching action may run now.
		/// </summary>
		bool CanNextDiff { get; }
		void NextDiff();
		bool CanPreviousDiff { get; }
		void PreviousDiff();
		bool CanAcceptBlock { get; }
		void AcceptBlock();
		bool CanAcceptSingle { get; }
		void AcceptSingle();
		bool CanAcceptProperties { get; }
		void AcceptProperties();

		/// <summary>
		/// Tells whether this viewer supports the bOpposeChanges mode.
		/// </summary>
		bool CanOpposeChanges { get; }

		String LeftLabel { get; }
		String RightLabel { get; }
		/// <summary>
		/// Tells whether the viewer honors each ignore option.
		/// </summary>
		bool CanHandleIgnoreWhitespace { get; }
		bool CanHandleIgnoreComments { get; }
		bool CanHandleIgnoreProperties { get; }

		/// <summary>
		/// Counts shown for the current comparison.
		/// </summary>
		int AdditionsCount { get; }
		int DeletionsCount { get; }
		int ChangesCount { get; }
		bool IsDirty();
	}

	[ReleasedInterface]
	public interface IEmbeddedDiffViewer2 : IEmbeddedDiffViewer
	{
		/// <summary>
		/// Sets accept states for all differences, the current block or the current item.
		/// </summary>
		void SetAllAcceptStates(AcceptState state);
		void SetBlockAcceptState(AcceptState state);
		void SetSingleAcceptState(AcceptState state);

		/// <summary>
		/// SupportedDisplayModes is a flag set; pass SetDisplayMode one of its modes.
		/// </summary>
		DiffDisplayMode CurrentDisplayMode { get; }
		DiffDisplayMode SupportedDisplayModes { get; }
		void SetDisplayMode(DiffDisplayMode mode);

		/// <summary>
		/// Null when no difference is selected.
		/// </summary>
		AcceptState? CurrentAcceptState { get; }
		DiffState? CurrentDiffState { get; }
		/// <summary>
		/// Null when no count is available; by default counts every state in AnyChange.
		/// </summary>
		int? GetAcceptionCount(DiffState state = DiffState.AnyChange);

		bool IsEverythingAccepted();
	}

	[ReleasedInterface]
	public interface IEmbeddedDiffViewer3 : IEmbeddedDiffViewer2
	{
		/// <summary>
		/// When true, no changes may be accepted.
		/// </summary>
		bool ReadOnly { get; }
	}

	/// <summary>
	/// The lower four bits match DiffState's difference bits shifted right by two.
	/// </summary>
	[Flags]
	public enum AcceptState : byte
	{
		[ReleasedEnumMember] None                     = 0,
		[ReleasedEnumMember] Content                  = 1 << 0,
		[ReleasedEnumMember] Folder                   = 1 << 1,
		[ReleasedEnumMember] AccessRights             = 1 << 2,
		[ReleasedEnumMember] Properties               = 1 << 3,
		[ReleasedEnumMember] AnyProperty              = Folder | AccessRights | Properties,
		[ReleasedEnumMember] Anything                 = AnyProperty | Content,
		[ReleasedEnumMember] ContentLeftSide          = 1 << 4, 
		[ReleasedEnumMember] ContentRightSide         = 1 << 5,
		[ReleasedEnumMember] ContentChanged           = 1 << 6,
		[ReleasedEnumMember] ContentAdded             = 1 << 7,
		// The names the IEC text editor's diff viewer (506) gives a line's state: accepted or not, the side a
		// two-way diff took, and in a three-way merge the pane a line came from; Unknown where no state is kept.
		[ReleasedEnumMember] NotAccepted              = None,
		[ReleasedEnumMember] Accepted                 = Content,
		// The name the refactoring's dialog (254) gives accepting everything.
		Yes                                           = Anything,
		[ReleasedEnumMember] Left                     = ContentLeftSide,
		[ReleasedEnumMember] Right                    = ContentRightSide,
		[ReleasedEnumMember] LeftLine                 = ContentLeftSide,
		[ReleasedEnumMember] RevisionLine             = ContentRightSide,
		[ReleasedEnumMember] MergeLine                = ContentChanged,
		[ReleasedEnumMember] AcceptLeft               = LeftLine,
		[ReleasedEnumMember] AcceptRight              = RevisionLine,
		[ReleasedEnumMember] AcceptNew                = MergeLine,
		// The names the project compare (632) gives them: Forward takes the left side, Backward the right.
		[ReleasedEnumMember] Rejected                 = None,
		[ReleasedEnumMember] eNothingAccepted         = None,
		[ReleasedEnumMember] Unspecified              = None,
		[ReleasedEnumMember] Name                     = Properties,
		[ReleasedEnumMember] All                      = Anything,
		[ReleasedEnumMember] Forward                  = ContentLeftSide,
		[ReleasedEnumMember] Backward                 = ContentRightSide,
		[ReleasedEnumMember] Forced                   = ContentChanged,
		// The name the NVL diff viewer (181) gives a state on which nothing is decided: nothing accepted.
		[ReleasedEnumMember] DecisionPending          = None,
		[ReleasedEnumMember] Matching                 = 0xFE,
		[ReleasedEnumMember] Unknown                  = 0xFF
	}
}
