/*
 * Shows two stored objects' texts as line-aligned virtual texts in a left and a right editor, with
 * an optional third, editable merge editor, and writes the result back into the left object.
 * UpdateContents reads both objects through the object manager and the text document provider. It
 * builds two TextDiff instances from the same texts and loads the virtual texts into the read-only
 * side panes, plus a copy of the left text into the merge pane. Accepting lines changes states in
 * _textDiff and rewrites the left pane, while picks and edits in the merge pane are tracked per
 * line in _mergeDiff. Finish rebuilds the left object's text from whichever of these the display
 * mode selects. Initialize must run before UpdateContents, and shared scroll handlers keep the
 * three editors aligned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
	[TypeGuid("{CFE9061F-18DB-4df0-AE74-B876E42E3108}")]
	public partial class IECEmbeddedDiffViewer : UserControl, IIECEmbeddedDiffViewer2, IIECEmbeddedDiffViewer, IEmbeddedDiffViewer, IEmbeddedDiffViewer2, IEmbeddedDiffViewerWithConflictResolution
	{
		/// <summary>
		/// Values stored in _lastFocusedSynEdControl: Finish records which side pane had focus, and
		/// UpdateContents restores the caret into that pane.
		/// </summary>
		private const int ID_LEFT_SYN_ED_CONTROL = 0;
		private const int ID_RIGHT_SYN_ED_CONTROL = 1;
		/// <summary>
		/// Passed as the first argument of AddExtension when the diff painter is attached to each
		/// of the three text areas.
		/// </summary>
		private const int DIFF_PAINTER_EXTENSION = -40;

		/// <summary>
		/// Project handle and object GUID pairs for the two compared objects. Initialize sets them,
		/// UpdateContents reads both, and Finish writes only the left one.
		/// </summary>
		private int _nLeftProjectHandle;
		private Guid _leftObjectGuid;
		private int _nRightProjectHandle;
		private Guid _rightObjectGuid;

		/// <summary>
		/// Diff options forwarded to both TextDiff instances built in UpdateContents.
		/// </summary>
		private bool _bIgnoreWhitespace;
		private bool _bIgnoreComments;
		private string _stLeftLabel;
		private string _stRightLabel;

		/// <summary>
		/// Supplies the ITextDocument for each object and is used by both UpdateContents and
		/// Finish.
		/// </summary>
		private ITextDocumentProvider _textDocumentProvider;

		/// <summary>
		/// Reentrancy guards for the scroll handlers. Setting FirstLine or HorizontalOffset on one
		/// editor raises that editor's scroll event, which would otherwise re-enter the handler.
		/// </summary>
		private bool _bDuringScrollVertically;
		private bool _bDuringScrollHorizontally;

		private readonly ThemeHelper _themeHelper = new ThemeHelper();

		/// <summary>
		/// _textDiff holds the side-by-side accept states and drives navigation. _mergeDiff is
		/// built from the same texts but records where each merge pane line came from.
		/// </summary>
		private TextDiff _textDiff;
		private TextDiff _mergeDiff;

		/// <summary>
		/// Holds one of the ID_ constants above.
		/// </summary>
		private int _lastFocusedSynEdControl;

		/// <summary>
		/// While true, edits in the merge pane are not recorded as MergeLine states. It starts
		/// true, so loading in UpdateContents goes unrecorded, and it is also set around edits made
		/// by code.
		/// </summary>
		private bool _ignoreLineCommits = true;

		/// <summary>
		/// Copy of the flag last passed to UpdateContents. When set, Finish keeps every merge line
		/// and the left-before-right and right-before-left commands are unavailable.
		/// </summary>
		private bool _opposeChanges;

		/// <summary>
		/// Set by Finish and cleared when contents are loaded or the merge pane is changed. While
		/// true, IsDirty_MergeDiff reports no merge changes.
		/// </summary>
		private bool _isMerged;

		private IContainer components;
		private SplitContainer _splitContainer;
		private SynEdControl _leftSynEdControl;
		private SynEdControl _rightSynEdControl;
		private SynEdControl _synEdControlMerge;
		private SplitContainer _splitContainerMerge;

		public IECEmbeddedDiffViewer()
		{
			InitializeComponent();

			// PaintReadOnlyState is switched off here, after InitializeComponent set it to true.
			// Each side pane gets a DiffTokenMarker and a painter extension that read line data
			// through TextDiffCallback.
			_leftSynEdControl.PaintReadOnlyState = false;
			_leftSynEdControl.Buffer.TokenMarker = new DiffTokenMarker(TextDiffCallback);
			_leftSynEdControl.TextArea.AddExtension(DIFF_PAINTER_EXTENSION, new DiffTextAreaExtension(_leftSynEdControl, TextDiffCallback, false));

			_rightSynEdControl.PaintReadOnlyState = false;
			_rightSynEdControl.Buffer.TokenMarker = new DiffTokenMarker(TextDiffCallback);
			_rightSynEdControl.TextArea.AddExtension(DIFF_PAINTER_EXTENSION, new DiffTextAreaExtension(_rightSynEdControl, TextDiffCallback, false));

			// The merge pane reads through MergeTextDiffCallback instead, so its marking follows
			// _mergeDiff. Its marker also has UseStandardTokenMarkers enabled, and its painter is
			// created with true as the third argument, unlike the side panes.
			_synEdControlMerge.PaintReadOnlyState = false;
			DiffTokenMarker mergeDiffTokenMarker = new DiffTokenMarker(MergeTextDiffCallback);
			mergeDiffTokenMarker.UseStandardTokenMarkers = true;
			_synEdControlMerge.Buffer.TokenMarker = mergeDiffTokenMarker;
			// Content, key and context menu events of the merge pane are what feed the merge
			// states in _mergeDiff.
			_synEdControlMerge.ContentInserted += new ContentInsertedEventHandler(SynEdControlMerge_ContentModified);
			_synEdControlMerge.ContentRemoved += new ContentRemovedEventHandler(SynEdControlMerge_ContentModified);
			_synEdControlMerge.TextArea.KeyDown += new KeyEventHandler(MergeTextArea_KeyDown);
			_synEdControlMerge.TextAreaContextMenu += new EventHandler(OnMergeTextAreaContextMenu);
			_synEdControlMerge.TextArea.AddExtension(DIFF_PAINTER_EXTENSION, new DiffTextAreaExtension(_synEdControlMerge, MergeTextDiffCallback, true));

			// The merge pane starts hidden; SetDisplayMode shows it only for ThreeWayMerge.
			_splitContainerMerge.Panel2Collapsed = true;

			// Themes are disabled here and again in Initialize, so SetupSynEdControl reads its
			// ThemeHelper colours with themes off.
			_themeHelper.ThemesEnabled = false;
		}

		#region IIECEmbeddedDiffViewer2 Members

		/// <summary>
		/// Packs the arguments into a configuration and delegates to the other overload. Only this
		/// overload rejects a null provider.
		/// </summary>
		public void Initialize(
			int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid,
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
			string stLeftLabel, string stRightLabel,
			ITextDocumentProvider textDocumentProvider)
		{
			if (textDocumentProvider == null)
			{
				throw new ArgumentNullException("textDocumentProvider");
			}

			IECEmbeddedDiffViewerConfiguration configuration = new IECEmbeddedDiffViewerConfiguration();
			configuration.LeftProjectHandle = nLeftProjectHandle;
			configuration.LeftObjectGuid = leftObjectGuid;
			configuration.RightProjectHandle = nRightProjectHandle;
			configuration.RightObjectGuid = rightObjectGuid;
			configuration.IgnoreWhitespace = bIgnoreWhitespace;
			configuration.IgnoreComments = bIgnoreComments;
			configuration.IgnoreProperties = bIgnoreProperties;
			configuration.LeftLabel = stLeftLabel;
			configuration.RightLabel = stRightLabel;
			configuration.TextDocumentProvider = textDocumentProvider;
			Initialize(configuration);
		}

		/// <summary>
		/// Only stores the settings; nothing is read or displayed until UpdateContents is called.
		/// </summary>
		public void Initialize(IECEmbeddedDiffViewerConfiguration configuration)
		{
			_nLeftProjectHandle = configuration.LeftProjectHandle;
			_leftObjectGuid = configuration.LeftObjectGuid;
			_nRightProjectHandle = configuration.RightProjectHandle;
			_rightObjectGuid = configuration.RightObjectGuid;
			_bIgnoreWhitespace = configuration.IgnoreWhitespace;
			_bIgnoreComments = configuration.IgnoreComments;
			_stLeftLabel = configuration.LeftLabel;
			_stRightLabel = configuration.RightLabel;
			_textDocumentProvider = configuration.TextDocumentProvider;

			_themeHelper.ThemesEnabled = false;
		}

		/// <summary>
		/// Supplies the colours applied to each editor in SetupSynEdControl.
		/// </summary>
		internal ThemeHelper ThemeHelper
		{
			get { return _themeHelper; }
		}

		public void UpdateContents(bool bOpposeChanges)
		{
			// Suppresses merge change recording while the three buffers are refilled below,
			// because refilling raises the merge pane's content events.
			_ignoreLineCommits = true;

			// The caret line is captured before reloading, because SetSynEdControlText moves every
			// caret to offset 0.
			int lastSelectedLine = _lastFocusedSynEdControl == ID_LEFT_SYN_ED_CONTROL ? _leftSynEdControl.CaretLine
				: _rightSynEdControl.CaretLine;

			// Both objects are read again on every call, so text written by Finish appears after
			// the next update.
			IObject leftObject = APEnvironment.ObjectMgr.GetObjectToRead(_nLeftProjectHandle, _leftObjectGuid).Object;
			IObject rightObject = APEnvironment.ObjectMgr.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid).Object;

			ITextDocument leftTextDocument = _textDocumentProvider.GetTextDocument(leftObject);
			ITextDocument rightTextDocument = _textDocumentProvider.GetTextDocument(rightObject);

			string stLeftText = leftTextDocument.Text;
			string stRightText = rightTextDocument.Text;

			// Two separate instances from the same inputs, so accept states set on one never show
			// in the other.
			_textDiff = new TextDiff(stLeftText, stRightText, _bIgnoreWhitespace, _bIgnoreComments, bOpposeChanges);
			_mergeDiff = new TextDiff(stLeftText, stRightText, _bIgnoreWhitespace, _bIgnoreComments, bOpposeChanges);

			SetSynEdControlText(_leftSynEdControl, _textDiff.GetVirtualLeftText(), true);
			SetSynEdControlText(_rightSynEdControl, _textDiff.GetVirtualRightText(), true);
			// The merge pane starts as an editable copy of the already loaded left virtual text,
			// so its lines match the side panes by index until the user edits it.
			SetSynEdControlText(_synEdControlMerge, _leftSynEdControl.Text, false);

			// Merge recording is turned back on only after all three panes are filled.
			_opposeChanges = bOpposeChanges;
			_ignoreLineCommits = false;
			_isMerged = false;
			TryToRestoreLastSelection(lastSelectedLine);
		}

		private void TryToRestoreLastSelection(int lastSelectedLine)
		{
			if (lastSelectedLine < 1)
			{
				return;
			}
			// Any exception from moving the caret or setting focus is swallowed, leaving the
			// carets where the reload put them.
			try
			{
				SelectedVirtualLine = lastSelectedLine;
				if (_lastFocusedSynEdControl == ID_LEFT_SYN_ED_CONTROL)
				{
					_leftSynEdControl.Focus();
				}
				else
				{
					_rightSynEdControl.Focus();
				}

			}
			catch
			{
				// ignore if caretposition can't be restored
			}
		}

		private static void SetSynEdControlText(SynEdControl control, string stText, bool readOnly)
		{
			// The buffer is made writable first, because the side panes are read-only after a
			// previous load. The content is then replaced by select all, delete and insert at
			// offset 0.
			control.Buffer.ReadOnly = false;
			control.SelectAll();
			control.Delete();
			control.Buffer.Insert(0, stText);

			// Undo history is cleared so the user cannot undo back to text from an earlier load.
			control.Buffer.ReadOnly = readOnly;
			control.CaretPosition = 0;
			control.Buffer.ClearUndoHistory();
		}

		public void Finish(bool bCommit)
		{
			// IsDirty is evaluated before _isMerged is set, because IsDirty_MergeDiff returns
			// false once _isMerged is true. Swapping these two lines would make merge-only changes
			// look clean and skip the write.
			bool isDirty = IsDirty();
			_isMerged = true;
			// Finish(false), or a view with nothing changed, only marks the merge as done.
			if (!bCommit || !isDirty)
			{
				//nothing to do
				return;
			}

			_ignoreLineCommits = true;
			IMetaObject leftObject = null;
			try
			{
				// Only the left object is modified; the right object is never written.
				leftObject = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
				Debug.Assert(leftObject != null);

				ITextDocument leftTextDocument = _textDocumentProvider.GetTextDocument(leftObject.Object);
				Debug.Assert(leftTextDocument != null);
				StringBuilder sb = new StringBuilder();

				// In three-way mode the result comes from the merge pane. Otherwise it comes from
				// the left virtual lines, which already carry the accept states.
				if (CurrentDisplayMode.HasFlag(DiffDisplayMode.ThreeWayMerge))
				{
					Finish_ThreeWayMerge(sb);
				}
				else
				{
					Finish_ClassicCompare(sb);
				}

				leftTextDocument.Text = sb.ToString();
			}
			finally
			{
				// The object taken for modification is handed back with SetObject in this finally
				// block, so it is written back even if building the text throws.
				if (leftObject != null)
				{
					// write modified left object
					APEnvironment.ObjectMgr.SetObject(leftObject, true, this);
				}
			}

			// Remembers which side pane had focus so the next UpdateContents can restore the caret
			// there.
			if (_rightSynEdControl != null)
			{
				_lastFocusedSynEdControl = _rightSynEdControl.ContainsFocus ? ID_RIGHT_SYN_ED_CONTROL : ID_LEFT_SYN_ED_CONTROL;
			}
		}

		private void Finish_ClassicCompare(StringBuilder sb)
		{
			bool bLineWritten = false;
			// Virtual lines whose left text is null have no left content and are skipped. The rest
			// are joined with '\n' with no trailing newline; for example, left lines "a", null,
			// "b" give "a\nb".
			for (int i = 0; i < _textDiff.GetVirtualLineCount(); i++)
			{
				string leftLineText = _textDiff.GetVirtualLeftLineText(i);
				if (leftLineText != null)
				{
					// do not insert a '\n' prior to the first line
					if (bLineWritten)
					{
						sb.Append("\n");
					}

					sb.Append(leftLineText);
					bLineWritten = true;
				}
			}
		}

		private void Finish_ThreeWayMerge(StringBuilder sb)
		{
			//Attention: Text must be constructed from merge control and not from the left one
			int lineCount = _synEdControlMerge.Buffer.LineCount;
			bool bLineWritten = false;
			_isMerged = true;

			// The loop index is a merge buffer line and is used directly as the line index into
			// _mergeDiff for both the diff item and the merge state.
			for (int i = 0; i < lineCount; i++)
			{
				string lineText = _synEdControlMerge.Buffer.GetLineText(i);
				IDiffItem diffItem = _mergeDiff.GetDiffItem(i);
				AcceptState acceptState = _mergeDiff.GetAcceptState(i);

				// Lines rejected by Finish_ThreeWayMerge_LineCheck are left out of the result
				// entirely.
				if (Finish_ThreeWayMerge_LineCheck(diffItem, acceptState, lineText))
				{
					if (i == lineCount - 1 && string.IsNullOrEmpty(lineText))
					{
						// empty line at the end - do not append
						break;
					}

					if (lineText != null)
					{
						// don't insert a '\n' before the first line
						if (bLineWritten)
						{
							sb.Append("\n");
						}

						sb.Append(lineText);
						bLineWritten = true;
					}
				}
			}
		}

		private bool Finish_ThreeWayMerge_LineCheck(IDiffItem diffItem, AcceptState state, string lineText)
		{
			// With oppose changes set, every merge line is kept as it stands.
			if (_opposeChanges)
			{
				return true;
			}

			// if the line was deleted in revision, but not in base -> delete it
			if ((state == AcceptState.RevisionLine) && (diffItem.RightItem == null) && (lineText == string.Empty))
			{
				return false;
			}

			return true;
		}
		#endregion

		#region IEmbeddedDiffViewer Members
		public Control EmbeddedControl
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Only the two side panes are reported; the merge pane is not included.
		/// </summary>
		public Control[] Panes
		{
			get
			{
				return new Control[] { _leftSynEdControl, _rightSynEdControl };
			}
		}

		public bool CanNextDiff
		{
			get
			{
				int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
				int nVirtualLine;
				nVirtualLine = GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine)
					? nEndVirtualLine + 1
					: SelectedVirtualLine + 1;
				// Returns true as soon as any later virtual line has a diff state, using the same
				// scan as NextDiff.
				while (nVirtualLine < _textDiff.GetVirtualLineCount())
				{
					if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
					{
						return true;
					}
					nVirtualLine++;
				}
				return false;
			}
		}

		public void NextDiff()
		{
			int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
			int nVirtualLine;
			nVirtualLine = GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine)
				? nEndVirtualLine + 1
				: SelectedVirtualLine + 1;
			// Because the search starts past the current block, the caret lands on the first line
			// of the next block. With no later difference, the caret stays where it is.
			while (nVirtualLine < _textDiff.GetVirtualLineCount())
			{
				if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
				{
					SelectedVirtualLine = nVirtualLine;
					return;
				}
				nVirtualLine++;
			}
		}

		public bool CanPreviousDiff
		{
			get
			{
				int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
				int nVirtualLine;
				// Starts above the current block, or above the caret when the caret is not in a
				// block.
				nVirtualLine = GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine)
					? nStartVirtualLine - 1
					: SelectedVirtualLine - 1;
				while (nVirtualLine >= 0)
				{
					if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
					{
						return true;
					}
					nVirtualLine--;
				}
				return false;
			}
		}

		public void PreviousDiff()
		{
			int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
			int nVirtualLine;
			nVirtualLine = GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine)
				? nStartVirtualLine - 1
				: SelectedVirtualLine - 1;
			while (nVirtualLine >= 0)
			{
				if (_textDiff.GetDiffState(nVirtualLine) != DiffState.NoDiff)
				{
					while (nVirtualLine >= 0)
					{
						if (_textDiff.GetDiffState(nVirtualLine) == DiffState.NoDiff)
						{
							break;
						}
						nVirtualLine--;
					}
					SelectedVirtualLine = nVirtualLine + 1;
					return;
				}
				nVirtualLine--;
			}
		}

		/// <summary>
		/// Both accept commands are available on any line that has a diff state.
		/// </summary>
		public bool CanAcceptBlock
		{
			get
			{
				return SelectedDiffState != DiffState.NoDiff;
			}
		}

		public void AcceptBlock()
		{
			int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
			if (!GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
			{
				return;
			}
			// Toggles the caret line's state: NotAccepted becomes Accepted, and any other state
			// becomes NotAccepted. The result is applied to every line of the block, so a mixed
			// block becomes uniform.
			AcceptState acceptState = _textDiff.GetAcceptState(nAnchorVirtualLine) == AcceptState.NotAccepted
				? AcceptState.Accepted
				: AcceptState.NotAccepted;
			for (int nVirtualLine = nStartVirtualLine; nVirtualLine <= nEndVirtualLine; nVirtualLine++)
			{
				SetAcceptState(nVirtualLine, acceptState);
			}
			// Moves the caret back to the start of the selected line in the focused side pane
			// after the left buffer was rewritten.
			ResetCaretPosition();
		}

		public bool CanAcceptSingle
		{
			get
			{
				return SelectedDiffState != DiffState.NoDiff;
			}
		}

		public void AcceptSingle()
		{
			int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
			// Without block widening, the range is only the caret line, so only that line is
			// toggled.
			if (!GetSelectedDiffRange(false, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
			{
				return;
			}
			AcceptState acceptState = _textDiff.GetAcceptState(nAnchorVirtualLine) == AcceptState.NotAccepted
				? AcceptState.Accepted
				: AcceptState.NotAccepted;
			for (int nVirtualLine = nStartVirtualLine; nVirtualLine <= nEndVirtualLine; nVirtualLine++)
			{
				SetAcceptState(nVirtualLine, acceptState);
			}
			ResetCaretPosition();
		}

		/// <summary>
		/// Property comparison is not handled here: the property flags report false and
		/// AcceptProperties does nothing.
		/// </summary>
		public bool CanAcceptProperties
		{
			get
			{
				return false;
			}
		}

		public void AcceptProperties()
		{
			// nothing to do
		}

		/// <summary>
		/// Always offered; the oppose flag itself arrives through UpdateContents.
		/// </summary>
		public bool CanOpposeChanges
		{
			get
			{
				return true;
			}
		}

		public string LeftLabel
		{
			get { return _stLeftLabel; }
		}

		public string RightLabel
		{
			get { return _stRightLabel; }
		}

		public bool CanHandleIgnoreWhitespace
		{
			get { return true; }
		}

		public bool CanHandleIgnoreComments
		{
			get { return true; }
		}

		public bool CanHandleIgnoreProperties
		{
			get { return false; }
		}

		/// <summary>
		/// The counts come from the latest TextDiff and are 0 before the first UpdateContents.
		/// </summary>
		public int AdditionsCount
		{
			get { return _textDiff == null ? 0 : _textDiff.AdditionsCount; }
		}

		public int DeletionsCount
		{
			get { return _textDiff == null ? 0 : _textDiff.DeletionsCount; }
		}

		public int ChangesCount
		{
			get { return _textDiff == null ? 0 : _textDiff.ChangesCount; }
		}

		public bool IsDirty()
		{
			// Any accepted line in _textDiff makes the view dirty and returns early, leaving
			// RequestsModification unchanged. Only when no line is accepted is
			// RequestsModification refreshed from the merge state.
			if (_textDiff != null)
			{
				for (int i = 0; i < _textDiff.GetVirtualLineCount(); i++)
				{
					if (_textDiff.GetAcceptState(i) == AcceptState.Accepted)
					{
						return true;
					}
				}
			}

			RequestsModification = IsDirty_MergeDiff();

			return RequestsModification;
		}

		private bool IsDirty_MergeDiff()
		{
			if (_isMerged)
			{
				// nothing to do
				return false;
			}

			if (_mergeDiff != null && _synEdControlMerge != null && _synEdControlMerge.Buffer != null)
			{
				int lineCount = _mergeDiff.GetVirtualLineCount();
				// Compares the merge buffer length with the virtual line count. With 10 virtual
				// lines, a buffer of 12 lines, or of 11 lines whose last line is not empty, counts
				// as changed. A buffer of 10 lines, or of 11 ending in an empty line, falls
				// through to the per-line check.
				if (_synEdControlMerge.Buffer.LineCount == lineCount + 1 && _synEdControlMerge.Buffer.GetLineText(lineCount) != string.Empty ||
					_synEdControlMerge.Buffer.LineCount > lineCount + 1)
				{
					//there is something like a new line, because of new inserted empty lines
					return true;
				}

				// A line taken from the right side or edited by hand marks the merge as changed;
				// LeftLine states alone do not.
				for (int i = 0; i < lineCount; i++)
				{
					AcceptState checkAcceptState = _mergeDiff.GetAcceptState(i);
					if (checkAcceptState == AcceptState.RevisionLine || checkAcceptState == AcceptState.MergeLine)
					{
						return true;
					}
				}
			}

			return false;
		}

		#endregion

		#region private event handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Editor options are applied on load. SetupSynEdControl turns line numbers off, so
			// they are turned back on for the left and merge panes only.
			SetupSynEdControl(_leftSynEdControl);
			SetupSynEdControl(_rightSynEdControl);
			SetupSynEdControl(_synEdControlMerge);

			_leftSynEdControl.Properties.MarginLineNumbers = true;
			_synEdControlMerge.Properties.MarginLineNumbers = true;
		}

		private void SetupSynEdControl(SynEdControl synEdControl)
		{
			Debug.Assert(synEdControl != null);

			// Layout and editing options come from OptionsHelper and colours from ThemeHelper.
			// Wrapping, folding, line highlight and the wrap guide are always off, and margin
			// clicks do nothing.
			synEdControl.Properties.TabSize = OptionsHelper.TabSize;
			synEdControl.Properties.IndentSize = OptionsHelper.IndentSize;
			synEdControl.Properties.NoTabs = OptionsHelper.NoTabs;
			synEdControl.Properties.UndoCount = OptionsHelper.UndoCount;
			synEdControl.Properties.Wrap = Wrap.None;
			synEdControl.Properties.MaxLineLength = OptionsHelper.MaxLineLength;
			synEdControl.Properties.Folding = Folding.None;
			synEdControl.Properties.Font = OptionsHelper.Font;
			synEdControl.Properties.FontSize = OptionsHelper.FontSize;
			synEdControl.Properties.BackgroundColor = ThemeHelper.BackgroundColor;
			synEdControl.Properties.LineHighlight = false;
			synEdControl.Properties.LineHighlightColor = ThemeHelper.LineHighlightColor;
			synEdControl.Properties.BracketHighlight = OptionsHelper.BracketHighlight;
			synEdControl.Properties.BracketHighlightColor = ThemeHelper.BracketHighlightColor;
			synEdControl.Properties.EolMarkers = OptionsHelper.EolMarkers;
			synEdControl.Properties.EolMarkerColor = ThemeHelper.EolMarkerColor;
			synEdControl.Properties.WrapGuide = false;
			synEdControl.Properties.WrapGuideColor = ThemeHelper.WrapGuideColor;
			synEdControl.Properties.CaretColor = ThemeHelper.CaretColor;
			synEdControl.Properties.SelectionColor = ThemeHelper.SelectionColor;
			synEdControl.Properties.InactiveSelectionColor = ThemeHelper.InactiveSelectionColor;
			synEdControl.Properties.MarginBackgroundColor = ThemeHelper.MarginBackgroundColor;
			synEdControl.Properties.MarginForegroundColor = ThemeHelper.MarginForegroundColor;
			synEdControl.Properties.MarginHighlightColor = ThemeHelper.MarginHighlightColor;
			synEdControl.Properties.MarginBracketHighlight = OptionsHelper.MarginBracketHighlight;
			synEdControl.Properties.MarginBracketHighlightColor = ThemeHelper.MarginBracketHighlightColor;
			synEdControl.Properties.MarginFocusBorderColor = ThemeHelper.MarginFocusBorderColor;
			synEdControl.Properties.MarginNoFocusBorderColor = ThemeHelper.MarginNoFocusBorderColor;
			synEdControl.Properties.MarginFont = OptionsHelper.MarginFont;
			synEdControl.Properties.MarginFontSize = OptionsHelper.MarginFontSize;
			synEdControl.Properties.MarginFontStyle = OptionsHelper.MarginFontStyle;
			synEdControl.Properties.MarginLineNumbers = false;
			synEdControl.Properties.MarginHighlightCurrentLine = OptionsHelper.MarginHighlightCurrentLine;
			synEdControl.Properties.MarginClickAction = ClickAction.None;
			synEdControl.Properties.MarginShiftClickAction = ClickAction.None;
			synEdControl.Properties.MarginControlClickAction = ClickAction.None;
			synEdControl.Properties.MarginAltClickAction = ClickAction.None;
			synEdControl.Properties.FoldLineStyle = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.FoldLineForegroundColor,
				ThemeHelper.FoldLineBackgroundColor,
				ThemeHelper.FoldLineFontStyle
			);
			// Each numbered slot in SyntaxStyles gets the theme colours and font style from the
			// ThemeHelper properties named in its assignment.
			synEdControl.Properties.SyntaxStyles[10] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.BooleanForegroundColor,
				ThemeHelper.BooleanBackgroundColor,
				ThemeHelper.BooleanFontStyle);
			synEdControl.Properties.SyntaxStyles[11] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.DateForegroundColor,
				ThemeHelper.DateBackgroundColor,
				ThemeHelper.DateFontStyle);
			synEdControl.Properties.SyntaxStyles[12] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.DateAndTimeForegroundColor,
				ThemeHelper.DateAndTimeBackgroundColor,
				ThemeHelper.DateAndTimeFontStyle);
			synEdControl.Properties.SyntaxStyles[13] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.DurationForegroundColor,
				ThemeHelper.DurationBackgroundColor,
				ThemeHelper.DurationFontStyle);
			synEdControl.Properties.SyntaxStyles[14] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.TimeOfDayForegroundColor,
				ThemeHelper.TimeOfDayBackgroundColor,
				ThemeHelper.TimeOfDayFontStyle);
			synEdControl.Properties.SyntaxStyles[15] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.DoubleByteStringForegroundColor,
				ThemeHelper.DoubleByteStringBackgroundColor,
				ThemeHelper.DoubleByteStringFontStyle);
			synEdControl.Properties.SyntaxStyles[16] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.SingleByteStringForegroundColor,
				ThemeHelper.SingleByteStringBackgroundColor,
				ThemeHelper.SingleByteStringFontStyle);
			synEdControl.Properties.SyntaxStyles[17] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.IntegerForegroundColor,
				ThemeHelper.IntegerBackgroundColor,
				ThemeHelper.IntegerFontStyle);
			synEdControl.Properties.SyntaxStyles[18] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.RealForegroundColor,
				ThemeHelper.RealBackgroundColor,
				ThemeHelper.RealFontStyle);
			synEdControl.Properties.SyntaxStyles[19] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.CommentForegroundColor,
				ThemeHelper.CommentBackgroundColor,
				ThemeHelper.CommentFontStyle);
			synEdControl.Properties.SyntaxStyles[25] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.DocCommentForegroundColor,
				ThemeHelper.DocCommentBackgroundColor,
				ThemeHelper.DocCommentFontStyle);
			synEdControl.Properties.SyntaxStyles[20] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.PragmaForegroundColor,
				ThemeHelper.PragmaBackgroundColor,
				ThemeHelper.PragmaFontStyle);
			synEdControl.Properties.SyntaxStyles[26] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.RegionPragmaForegroundColor,
				ThemeHelper.RegionPragmaBackgroundColor,
				ThemeHelper.RegionPragmaFontStyle);
			synEdControl.Properties.SyntaxStyles[21] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.DirectVariableForegroundColor,
				ThemeHelper.DirectVariableBackgroundColor,
				ThemeHelper.DirectVariableFontStyle);
			synEdControl.Properties.SyntaxStyles[22] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.IdentifierForegroundColor,
				ThemeHelper.IdentifierBackgroundColor,
				ThemeHelper.IdentifierFontStyle);
			synEdControl.Properties.SyntaxStyles[23] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.OperatorForegroundColor,
				ThemeHelper.OperatorBackgroundColor,
				ThemeHelper.OperatorFontStyle);
			synEdControl.Properties.SyntaxStyles[24] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.KeywordForegroundColor,
				ThemeHelper.KeywordBackgroundColor,
				ThemeHelper.KeywordFontStyle);

			synEdControl.Properties.SyntaxStyles[100] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.ErrorForegroundColor,
				ThemeHelper.ErrorBackgroundColor,
				ThemeHelper.ErrorFontStyle);
			synEdControl.Properties.SyntaxStyles[105] = new SyntaxStyle(synEdControl.Properties,
				ThemeHelper.UnusedForegroundColor,
				ThemeHelper.UnusedBackgroundColor,
				ThemeHelper.UnusedFontStyle);

			// Diff styles
			synEdControl.Properties.SyntaxStyles[50] = new SyntaxStyle(synEdControl.Properties, Color.Green, Color.Transparent, FontStyle.Bold);
			// Together with slot 50 above, slots 51 and 52 use fixed bold green, red and blue on a
			// transparent background, whatever the theme settings.
			synEdControl.Properties.SyntaxStyles[51] = new SyntaxStyle(synEdControl.Properties, Color.Red, Color.Transparent, FontStyle.Bold);
			synEdControl.Properties.SyntaxStyles[52] = new SyntaxStyle(synEdControl.Properties, Color.Blue, Color.Transparent, FontStyle.Bold);

			// Every configured editor reports scrolling to these shared handlers, which keep all
			// three panes aligned.
			synEdControl.ScrollVertically += OnScrollVertically;
			synEdControl.ScrollHorizontally += OnScrollHorizontally;
		}

		private void OnScrollVertically(object sender, EventArgs e)
		{
			// The guard stays set for the whole sync, so the scroll events raised by the FirstLine
			// assignments below return here immediately.
			if (_bDuringScrollVertically)
			{
				return;
			}

			try
			{
				_bDuringScrollVertically = true;

				if (sender == _leftSynEdControl)
				{
					// update right scroll position
					_rightSynEdControl.FirstLine = _leftSynEdControl.FirstLine;

					// Maybe the property set shifted the right control.
					if (_rightSynEdControl.FirstLine != _leftSynEdControl.FirstLine)
					{
						// adjust left scroll position
						_leftSynEdControl.FirstLine = _rightSynEdControl.FirstLine;
					}
					// The merge pane follows the side pane after any correction, so all three show
					// the same first line.
					_synEdControlMerge.FirstLine = _leftSynEdControl.FirstLine;
				}
				else if (sender == _rightSynEdControl)
				{
					// update left scroll position
					_leftSynEdControl.FirstLine = _rightSynEdControl.FirstLine;

					// Maybe the property set shifted the left control.
					if (_leftSynEdControl.FirstLine != _rightSynEdControl.FirstLine)
					{
						// adjust right scroll position
						_rightSynEdControl.FirstLine = _leftSynEdControl.FirstLine;
					}
					_synEdControlMerge.FirstLine = _rightSynEdControl.FirstLine;
				}
				else
				{
					// Scrolling the merge pane moves both side panes, with no correction step in
					// this direction.
					_leftSynEdControl.FirstLine = _synEdControlMerge.FirstLine;
					_rightSynEdControl.FirstLine = _synEdControlMerge.FirstLine;
				}
			}
			finally
			{
				_bDuringScrollVertically = false;
			}
		}

		private void OnScrollHorizontally(object sender, EventArgs e)
		{
			// Same guard as for vertical scrolling; horizontal offsets are copied without any
			// correction step.
			if (_bDuringScrollHorizontally)
			{
				return;
			}

			try
			{
				_bDuringScrollHorizontally = true;

				if (sender == _leftSynEdControl)
				{
					_rightSynEdControl.HorizontalOffset = _leftSynEdControl.HorizontalOffset;
					_synEdControlMerge.HorizontalOffset = _leftSynEdControl.HorizontalOffset;
				}
				else if (sender == _rightSynEdControl)
				{
					_leftSynEdControl.HorizontalOffset = _rightSynEdControl.HorizontalOffset;
					_synEdControlMerge.HorizontalOffset = _rightSynEdControl.HorizontalOffset;
				}
				else
				{
					_leftSynEdControl.HorizontalOffset = _synEdControlMerge.HorizontalOffset;
					_rightSynEdControl.HorizontalOffset = _synEdControlMerge.HorizontalOffset;
				}
			}
			finally
			{
				_bDuringScrollHorizontally = false;
			}
		}
		#endregion

		#region private helpers
		private int SelectedVirtualLine
		{
			get
			{
				// The focused pane decides which caret counts, and the merge pane also counts when
				// its split container is the active control. With no focused editor, -1 is
				// returned, which callers treat as no selection.
				if (_leftSynEdControl.ContainsFocus)
				{
					return _leftSynEdControl.CaretLine;
				}
				if (_rightSynEdControl.ContainsFocus)
				{
					return _rightSynEdControl.CaretLine;
				}
				if (_synEdControlMerge != null && (_synEdControlMerge.ContainsFocus || this.ActiveControl == _splitContainerMerge))
				{
					return _synEdControlMerge.CaretLine;
				}

				return -1;
			}
			// Both side panes share virtual line indices, so the same line is applied to each. The
			// merge pane moves only when it has focus and has that many lines, since its length
			// can differ after edits.
			set
			{
				// set left and right caret positions
				_leftSynEdControl.CaretPosition = _leftSynEdControl.Buffer.GetLineStartOffset(value);
				_rightSynEdControl.CaretPosition = _rightSynEdControl.Buffer.GetLineStartOffset(value);

				try
				{
					if (_synEdControlMerge != null && _synEdControlMerge.ContainsFocus && value < _synEdControlMerge.Buffer.LineCount)
					{
						_synEdControlMerge.CaretPosition = _synEdControlMerge.Buffer.GetLineStartOffset(value);
					}
				}
				catch
				{
					// not possible to set offset - may be because the changed content. Must be ignored.
				}
			}
		}

		private bool GetSelectedDiffRange(bool bBlock, out int nStartVirtualLine, out int nAnchorVirtualLine, out int nEndVirtualLine)
		{
			// All three outputs start at the caret line. The anchor stays there, while start and
			// end may be widened to the block.
			nStartVirtualLine = nAnchorVirtualLine = nEndVirtualLine = SelectedVirtualLine;

			if (_textDiff == null
				|| nAnchorVirtualLine < 0)
			{
				//reference, origin or target isn't set - no diff view elements initialized
				return false;
			}

			// A caret beyond the last virtual line, for example on extra lines of an edited merge
			// pane, counts as no difference.
			DiffState diffState = nAnchorVirtualLine < _textDiff.GetVirtualLineCount()
				? _textDiff.GetDiffState(nAnchorVirtualLine)
				: DiffState.NoDiff;

			// Returns true only when the caret line has a diff state; in block mode the range is
			// widened first.
			if (bBlock && (diffState != DiffState.NoDiff))
			{
				GetSelectedDiffRange_ForBlocks(ref nStartVirtualLine, ref nEndVirtualLine);
			}

			return diffState != DiffState.NoDiff;
		}

		private void GetSelectedDiffRange_ForBlocks(ref int nStartVirtualLine, ref int nEndVirtualLine)
		{
			for (int i = nStartVirtualLine; i >= 0; i--)
			{
				if (_textDiff.GetDiffState(i) == DiffState.NoDiff)
				{
					break;
				}
				nStartVirtualLine = i;
			}
			for (int i = nEndVirtualLine; i < _textDiff.GetVirtualLineCount(); i++)
			{
				if (_textDiff.GetDiffState(i) == DiffState.NoDiff)
				{
					break;
				}
				nEndVirtualLine = i;
			}
		}

		/// <summary>
		/// Returns NoDiff when no pane has focus, no diff is loaded, or the caret is past the last
		/// virtual line.
		/// </summary>
		private DiffState SelectedDiffState
		{
			get
			{
				int nVirtualLine = SelectedVirtualLine;
				return _textDiff != null
					&& nVirtualLine >= 0
					&& nVirtualLine < _textDiff.GetVirtualLineCount()
					? _textDiff.GetDiffState(nVirtualLine)
					: DiffState.NoDiff;
			}
		}

		private void SetAcceptState(int nVirtualLine, AcceptState acceptState)
		{
			// After the state change, the left text for the line is read again from the diff and
			// written over that line in the left pane, which is made writable only for the
			// replacement. A null text becomes an empty line.
			_textDiff.SetAcceptState(nVirtualLine, acceptState);
			string stText = _textDiff.GetVirtualLeftLineText(nVirtualLine);
			if (stText == null)
			{
				stText = string.Empty;
			}
			int start = _leftSynEdControl.Buffer.GetLineStartOffset(nVirtualLine);
			int length = _leftSynEdControl.Buffer.GetLineLength(nVirtualLine);
			_leftSynEdControl.Buffer.ReadOnly = false;
			_leftSynEdControl.Buffer.Remove(start, length);
			_leftSynEdControl.Buffer.Insert(start, stText);
			_leftSynEdControl.Buffer.ReadOnly = true;
			//Note: Don't want to invalidate at a fix time, but now -> we come from the new accept buttons
			// and not from a row of text area.
			// In this case the other control must invalidate, because no line changed in this control.
			_leftSynEdControl.InvalidateLine(nVirtualLine);
			_rightSynEdControl.InvalidateLine(nVirtualLine);
		}

		private void ResetCaretPosition()
		{
			// Only a focused side pane is moved; when the merge pane or nothing has focus, the
			// carets stay as they are.
			if (_leftSynEdControl.ContainsFocus)
			{
				_leftSynEdControl.CaretPosition = _leftSynEdControl.Buffer.GetLineStartOffset(SelectedVirtualLine);
			}
			else if (_rightSynEdControl.ContainsFocus)
			{
				_rightSynEdControl.CaretPosition = _rightSynEdControl.Buffer.GetLineStartOffset(SelectedVirtualLine);
			}
		}
		#endregion

		#region Accept states

		/// <summary>
		/// Sets every line that has a difference to the specified state.
		/// </summary>
		/// <param name="state">New state of the lines.</param>
		public void SetAllAcceptStates(AcceptState state)
		{
			// Goes through SetAcceptState for each line so the left pane text is refreshed too;
			// lines without a difference are left alone.
			int lineCount = _textDiff.GetVirtualLineCount();
			for (int i = 0; i < lineCount; i++)
			{
				if (_textDiff.GetDiffState(i) != DiffState.NoDiff)
				{
					SetAcceptState(i, state);
				}
			}
		}

		/// <summary>
		/// Gets the state of the currently selected line.
		/// </summary>
		/// <returns>State of the currently selected line or null if no line selected.</returns>
		public AcceptState? CurrentAcceptState
		{
			get
			{
				int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
				// Null is also returned when the caret is on a line with no difference, not only
				// when nothing is selected.
				if (!GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
				{
					return null;
				}
				return _textDiff.GetAcceptState(nAnchorVirtualLine);
			}
		}

		/// <summary>
		/// Discovers the state of the currently selected line.
		/// </summary>
		/// <returns>The diff state of the selected line.</returns>
		public DiffState? CurrentDiffState
		{
			// SelectedDiffState always yields a value, NoDiff when no line applies, so this is
			// never null.
			get { return SelectedDiffState; }
		}

		/// <summary>
		/// Discovers whether the state of any line is not accepted.
		/// </summary>
		/// <returns>True if everything is accepted, false otherwise. If no line exist the return value is true.</returns>
		public bool IsEverythingAccepted()
		{
			// With no diff loaded this reports true; lines without a difference are ignored
			// whatever their accept state.
			if (_textDiff != null)
			{
				for (int i = 0; i < _textDiff.GetVirtualLineCount(); i++)
				{
					if (_textDiff.GetDiffState(i) != DiffState.NoDiff && _textDiff.GetAcceptState(i) == AcceptState.NotAccepted)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Sets the state of the currecnlty selected diff region and its neighbours.
		/// Only the state NotAccepted or Accepted can be set.
		/// </summary>
		/// <param name="state">Accept state.</param>
		public void SetBlockAcceptState(AcceptState state)
		{
			// Only Accepted and NotAccepted are allowed; any other state, such as the merge
			// states, throws.
			if ((state != AcceptState.Accepted) && (state != AcceptState.NotAccepted))
			{
				throw new ArgumentException("value");
			}

			int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
			// The end and anchor out arguments are passed in the other order here. So
			// nAnchorVirtualLine receives the block end, and the loop runs from block start to
			// block end.
			if (!GetSelectedDiffRange(true, out nStartVirtualLine, out nEndVirtualLine, out nAnchorVirtualLine))
			{
				return;
			}
			for (int i = nStartVirtualLine; i <= nAnchorVirtualLine; i++)
			{
				SetAcceptState(i, state);
			}
			ResetCaretPosition();
		}

		/// <summary>
		/// Sets the state of the currently selected diff region without its neighbours.
		/// Only the state NotAccepted or Accepted can be set.
		/// </summary>
		/// <param name="state">Accept state.</param>
		public void SetSingleAcceptState(AcceptState state)
		{
			if ((state != AcceptState.Accepted) && (state != AcceptState.NotAccepted))
			{
				throw new ArgumentException("value");
			}

			int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;
			// Without block widening, start, anchor and end are all the caret line, so exactly one
			// line is set.
			if (!GetSelectedDiffRange(false, out nStartVirtualLine, out nEndVirtualLine, out nAnchorVirtualLine))
			{
				return;
			}
			for (int i = nStartVirtualLine; i <= nAnchorVirtualLine; i++)
			{
				SetAcceptState(i, state);
			}
			ResetCaretPosition();
		}
		#endregion

		#region IEmbeddedDiffViewer2 Members

		public DiffDisplayMode CurrentDisplayMode
		{
			get
			{
				// A collapsed right pane means inline mode regardless of the merge pane. Otherwise
				// the merge pane decides between side by side and three-way merge.
				if (_splitContainer.Panel2Collapsed)
				{
					return DiffDisplayMode.InlineDifference;
				}
				if (_splitContainerMerge.Panel2Collapsed)
				{
					return DiffDisplayMode.SideBySide;
				}
				else
				{
					return DiffDisplayMode.ThreeWayMerge;
				}
			}
		}

		public DiffDisplayMode SupportedDisplayModes
		{
			get
			{
				return DiffDisplayMode.SideBySide | DiffDisplayMode.InlineDifference | DiffDisplayMode.ThreeWayMerge;
			}
		}

		public void SetDisplayMode(DiffDisplayMode mode)
		{
			// Flags are read independently: InlineDifference hides the right pane, and
			// ThreeWayMerge shows the merge pane. For example, SideBySide alone shows both side
			// panes and hides the merge pane, while ThreeWayMerge alone shows all three.
			_splitContainer.Panel2Collapsed = mode.HasFlag(DiffDisplayMode.InlineDifference);
			_splitContainerMerge.Panel2Collapsed = !mode.HasFlag(DiffDisplayMode.ThreeWayMerge);
		}

		public int? GetAcceptionCount(DiffState state = DiffState.All)
		{
			int count = 0;

			if (_textDiff != null)
			{
				for (int i = 0; i < _textDiff.GetVirtualLineCount(); i++)
				{
					// state is used as a flag mask. A line counts when its diff state shares a
					// flag with it and its accept state is anything other than NotAccepted. The
					// result is never null and is 0 before contents are loaded.
					if (((_textDiff.GetDiffState(i) & state) != DiffState.NoDiff) &&
						(_textDiff.GetAcceptState(i) != AcceptState.NotAccepted))
					{
						count++;
					}
				}
			}

			return count;
		}

		#endregion

		#region IEmbeddedDiffViewerWithConflictResolution Members

		/// <summary>
		/// Conflict navigation is not offered; both of its availability checks return false.
		/// </summary>
		public void NextConflict()
		{
			// not supported
		}

		public void PreviousConflict()
		{
			// not supported
		}

		public bool CanNextConflict {
			get
			{
				return false;
			}
		}

		public bool CanPreviousConflict {
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The left and right variants share one availability check, which depends only on the
		/// selected range, not on the side.
		/// </summary>
		public bool CanUseLeft {
			get
			{
				return CanUseLeftOrRight(false);
			}
		}

		public void UseLeft()
		{
			UseLeftOrRight(true, false);
		}

		public bool CanUseLeftBlock
		{
			get
			{
				return CanUseLeftOrRight(true);
			}
		}

		public void UseLeftBlock()
		{
			UseLeftOrRight(true, true);
		}

		public bool CanUseRight {
			get
			{
				return CanUseLeftOrRight(false);
			}
		}

		public void UseRight()
		{
			UseLeftOrRight(false, false);
		}

		public bool CanUseRightBlock
		{
			get
			{
				return CanUseLeftOrRight(true);
			}
		}

		public void UseRightBlock()
		{
			UseLeftOrRight(false, true);
		}

		public bool CanUseLeftBeforeRightBlock
		{
			get
			{
				// Combining both sides is unavailable while oppose changes is set.
				return !_opposeChanges && CanUseLeftOrRight(true);
			}
		}

		public void UseLeftBeforeRightBlock()
		{
			UseLeftAndRight(true);
		}

		public bool CanUseRightBeforeLeftBlock
		{
			get
			{
				return !_opposeChanges && CanUseLeftOrRight(true);
			}
		}

		public void UseRightBeforeLeftBlock()
		{
			UseLeftAndRight(false);
		}

		#endregion

		/// <summary>
		/// Refreshed by IsDirty, and only when the side-by-side diff has no accepted line.
		/// </summary>
		public bool RequestsModification { get; private set; }

		private void SynEdControlMerge_ContentModified(object sender, ContentChangedEventArgs e)
		{
			if (_ignoreLineCommits)
			{
				//nothing to do
				return;
			}

			// A user edit marks the line where the change starts as MergeLine, passing the whole
			// merge text along. RefreshMergeAcceptStates then rechecks every line.
			_mergeDiff.SetAcceptState(AcceptState.MergeLine, e.StartLine, _synEdControlMerge.Text);
			RefreshMergeAcceptStates(e);
		}

		private void RefreshMergeAcceptStates(ContentChangedEventArgs e)
		{
			try
			{
				int mergeStateEqualLineCount = 0;
				// Each merge line is compared with the side pane lines at the same index. A match
				// with the left gives LeftLine, otherwise a match with the right gives
				// RevisionLine, otherwise the earlier state stays. Where a side pane is shorter
				// than the merge pane, null is used for that side.
				for (int accept_merge_lineCounter = 0; accept_merge_lineCounter < _synEdControlMerge.Buffer.LineCount; accept_merge_lineCounter++)
				{
					string leftAcceptLine = accept_merge_lineCounter < _leftSynEdControl.Buffer.LineCount ? _leftSynEdControl.Buffer.GetLineText(accept_merge_lineCounter) : null;
					string rightAcceptLine = accept_merge_lineCounter < _rightSynEdControl.Buffer.LineCount ? _rightSynEdControl.Buffer.GetLineText(accept_merge_lineCounter) : null;
					string mergeAcceptLine = _synEdControlMerge.Buffer.GetLineText(accept_merge_lineCounter);

					if (leftAcceptLine == mergeAcceptLine)
					{
						_mergeDiff.SetAcceptState(AcceptState.LeftLine, accept_merge_lineCounter);
						mergeStateEqualLineCount++;
					}
					else if (rightAcceptLine == mergeAcceptLine)
					{
						_mergeDiff.SetAcceptState(AcceptState.RevisionLine, accept_merge_lineCounter);
					}
				}

				// For a change of length 1 whose following line is empty, that following line is
				// marked MergeLine as well.
				if (e.Length == 1 &&
					e.StartLine < _synEdControlMerge.Buffer.LineCount &&
					_synEdControlMerge.Buffer.GetLineText(e.StartLine + 1) == string.Empty)
				{
					// after inserting one line is a '\n' expected -> must be set as change
					_mergeDiff.SetAcceptState(AcceptState.MergeLine, e.StartLine + 1);
				}
			}
			catch
			{
				// Try catch needed, because this happens to be a rare case situaion
				// and it shoudn't comes to any abort
			}
		}

		private void MergeTextArea_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// Convert.ToChar throws unless the key's name is exactly one character. Only keys
				// such as letters get past this line; named keys like arrows or Delete go to the
				// catch and leave the state unchanged.
				Convert.ToChar(e.KeyCode.ToString());

				// any key might change the line -> change merge state
				_mergeDiff.SetAcceptState(AcceptState.MergeLine, _synEdControlMerge.CaretLine);
				// Clearing _isMerged lets IsDirty_MergeDiff count merge changes again after an
				// earlier Finish.
				_isMerged = false;
			}
			catch
			{
				// ignore if current char can't be changed/is not a stateful change
			}
		}

		private void OnMergeTextAreaContextMenu(object sender, EventArgs e)
		{
			// Shows the frame's context menu with the merge command list. ContextMenuCallback then
			// limits it to those commands and the basic edit commands.
			ContextMenuFilterCallback cb = new ContextMenuFilterCallback(ContextMenuCallback);
			Point positionInSynEdControl = _synEdControlMerge.TextArea.PointToClient(Control.MousePosition);
			APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, ThreeWayMergeCommands.ToArray(), cb, _synEdControlMerge.TextArea, positionInSynEdControl);
		}

		private bool ContextMenuCallback(Guid commandGuid)
		{
			// Only allow the commands of the command list or editor relevant commands
			return
				ThreeWayMergeCommands.Contains(commandGuid) ||
				commandGuid == IECTextEditor.GUID_EDITSELECTALL ||
				commandGuid == IECTextEditor.GUID_EDITCOPY ||
				commandGuid == IECTextEditor.GUID_EDITCUT ||
				commandGuid == IECTextEditor.GUID_EDITPASTE ||
				commandGuid == IECTextEditor.GUID_EDITDELETE;
		}

		private bool CanUseLeftOrRight(bool isBlock)
		{
			bool available = false;

			int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;

			if (GetSelectedDiffRange(isBlock, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
			{
				// The whole range must exist in the merge buffer, which can be shorter than the
				// virtual text after lines were deleted there.
				available = (nEndVirtualLine < _synEdControlMerge.Buffer.LineCount);
			}

			return available;
		}

		private void UseLeftOrRight(bool useLeft, bool isBlock)
		{
			try
			{
				int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;

				if (!GetSelectedDiffRange(isBlock, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
				{
					return;
				}

				// Edits made here are wrapped in one compound action with recording off, so the
				// content handler does not mark them as MergeLine; the states are set explicitly
				// afterwards.
				_isMerged = false;
				_ignoreLineCommits = true;
				_synEdControlMerge.Buffer.BeginCompoundAction();

				for (int i = nStartVirtualLine; i <= nEndVirtualLine; i++)
				{
					// Merge line i is overwritten with the chosen side's virtual line i. Where
					// that side has no line, the merge line is left empty.
					string text = useLeft ? _textDiff.GetVirtualLeftLineText(i) : _textDiff.GetVirtualRightLineText(i);
					if (text == null)
					{
						text = string.Empty;
					}

					int synEdControlMergeStart = _synEdControlMerge.Buffer.GetLineStartOffset(i);
					int synEdControlMergeLength = _synEdControlMerge.Buffer.GetLineLength(i);
					_synEdControlMerge.Buffer.Remove(synEdControlMergeStart, synEdControlMergeLength);
					_synEdControlMerge.Buffer.Insert(synEdControlMergeStart, text);
				}

				// Every line of the range gets LeftLine or RevisionLine, including lines emptied
				// above.
				AcceptState aState = useLeft ? AcceptState.LeftLine : AcceptState.RevisionLine;
				for (int i = nStartVirtualLine; i <= nEndVirtualLine; i++)
				{
					_mergeDiff.SetAcceptState(i, aState);
				}
				return;
			}
			catch
			{
				// ignore if lines can't be changed -> no ussue, it results in dirty state too
				return;
			}
			finally
			{
				// The compound action is closed and recording is restored even when an edit threw
				// and the error was swallowed.
				if (_synEdControlMerge.Buffer.InsideCompoundAction)
				{
					_synEdControlMerge.Buffer.EndCompoundAction();
				}
				_ignoreLineCommits = false;
			}
		}

		private void UseLeftAndRight(bool useLeftFirst)
		{
			try
			{
				int nStartVirtualLine, nAnchorVirtualLine, nEndVirtualLine;

				if (!GetSelectedDiffRange(true, out nStartVirtualLine, out nAnchorVirtualLine, out nEndVirtualLine))
				{
					return;
				}

				_isMerged = false;
				_ignoreLineCommits = true;
				_synEdControlMerge.Buffer.BeginCompoundAction();

				// Counts merge lines written so far from the block start. The upper pass writes
				// the first side's lines, and the lower pass continues below them with the other
				// side's lines.
				int offsetForInsertion = 0;

				// once left - then right, left and right first are the same

				offsetForInsertion = UseLeftAndRight_HandleUpperBlock(useLeftFirst, nStartVirtualLine, nEndVirtualLine, offsetForInsertion);

				UseLeftAndRight_HandleLowerBlock(useLeftFirst, nStartVirtualLine, nEndVirtualLine, offsetForInsertion);
				return;
			}
			catch
			{
				// ignore if lines cant't be changed - no issue, cause state is dirty
				return;
			}
			finally
			{
				if (_synEdControlMerge.Buffer.InsideCompoundAction)
				{
					_synEdControlMerge.Buffer.EndCompoundAction();
				}
				_ignoreLineCommits = false;
			}
		}

		private int UseLeftAndRight_HandleUpperBlock(bool useLeftFirst, int nStartVirtualLine, int nEndVirtualLine, int offsetForInsertion)
		{
			for (int i = nStartVirtualLine; i <= nEndVirtualLine; i++)
			{
				string text;
				if (useLeftFirst)
				{
					text = _textDiff.GetVirtualLeftLineText(i);
				}
				else
				{
					text = _textDiff.GetVirtualRightLineText(i);
				}

				if (text == null)
				{
					continue;
				}

				if (useLeftFirst)
				{
					_mergeDiff.SetAcceptState(nStartVirtualLine + offsetForInsertion, AcceptState.LeftLine);
				}
				else
				{
					_mergeDiff.SetAcceptState(nStartVirtualLine + offsetForInsertion, AcceptState.RevisionLine);
				}

				// Writing replaces the content of an existing merge line rather than inserting a
				// new one; the state is set for the same index just before.
				int start = _synEdControlMerge.Buffer.GetLineStartOffset(nStartVirtualLine + offsetForInsertion);
				int length = _synEdControlMerge.Buffer.GetLineLength(nStartVirtualLine + offsetForInsertion);
				_synEdControlMerge.Buffer.Remove(start, length);
				_synEdControlMerge.Buffer.Insert(start, text);

				offsetForInsertion++;
			}

			return offsetForInsertion;
		}

		private void UseLeftAndRight_HandleLowerBlock(bool useLeftFirst, int nStartVirtualLine, int nEndVirtualLine, int offsetForInsertion)
		{
			for (int i = nStartVirtualLine; i <= nEndVirtualLine; i++)
			{
				string text;
				if (useLeftFirst)
				{
					text = _textDiff.GetVirtualRightLineText(i);
				}
				else
				{
					text = _textDiff.GetVirtualLeftLineText(i);
				}

				if (text != null)
				{
					if (useLeftFirst)
					{
						_mergeDiff.SetAcceptState(nStartVirtualLine + offsetForInsertion, AcceptState.RevisionLine);
					}
					else
					{
						_mergeDiff.SetAcceptState(nStartVirtualLine + offsetForInsertion, AcceptState.LeftLine);
					}

					int start = _synEdControlMerge.Buffer.GetLineStartOffset(nStartVirtualLine + offsetForInsertion);
					int length = _synEdControlMerge.Buffer.GetLineLength(nStartVirtualLine + offsetForInsertion);
					_synEdControlMerge.Buffer.Remove(start, length);
					_synEdControlMerge.Buffer.Insert(start, text);
					offsetForInsertion++;
				}
			}
		}

		/// <summary>
		/// Created once and shared by all instances. It fills the merge pane's context menu and is
		/// also the list ContextMenuCallback allows.
		/// </summary>
		internal static List<Guid> ThreeWayMergeCommands
		{
			get
			{
				if (_threeWayMergeCommands == null)
				{
					_threeWayMergeCommands = new List<Guid>()
					{
						new Guid("{87C1E27E-E098-470A-A100-8DD8FC28A3F3}"),
						new Guid("{EF9C68AD-C6BE-462F-AE43-8D4F42A601B6}"),
						new Guid("{E6EBE2F4-2A33-4FF8-8FB8-278B081AD5C1}"),
						new Guid("{0B271DE3-7B2F-4B95-BF51-9D3371BF18AE}"),
						new Guid("{FD775E4D-84B2-4CBA-B84D-5410FB85A70D}"),
						new Guid("{7904315E-1408-4411-A230-1924D3222CFE}")
					};
				}
				return _threeWayMergeCommands;
			}
		}
		private static List<Guid> _threeWayMergeCommands;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: the outer split container holds the left/right split container in its
		/// first panel and the merge editor in its second. The constructor later overrides the
		/// PaintReadOnlyState values set here.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(IECEmbeddedDiffViewer));
			_splitContainer = new SplitContainer();
			_leftSynEdControl = new SynEdControl();
			_rightSynEdControl = new SynEdControl();
			_synEdControlMerge = new SynEdControl();
			_splitContainerMerge = new SplitContainer();
			((ISupportInitialize)_splitContainer).BeginInit();
			_splitContainer.Panel1.SuspendLayout();
			_splitContainer.Panel2.SuspendLayout();
			_splitContainer.SuspendLayout();
			((ISupportInitialize)_splitContainerMerge).BeginInit();
			_splitContainerMerge.Panel1.SuspendLayout();
			_splitContainerMerge.Panel2.SuspendLayout();
			_splitContainerMerge.SuspendLayout();
			this.SuspendLayout();
			// 
			// _splitContainer
			// 
			resources.ApplyResources(_splitContainer, "_splitContainer");
			_splitContainer.Name = "_splitContainer";
			_splitContainer.Panel1.Controls.Add(_leftSynEdControl);
			_splitContainer.Panel2.Controls.Add(_rightSynEdControl);
			// 
			// _leftSynEdControl
			// 
			_leftSynEdControl.AcceptsEnter = true;
			_leftSynEdControl.AcceptsEscape = true;
			_leftSynEdControl.AcceptsTab = true;
			_leftSynEdControl.CaretPosition = 0;
			_leftSynEdControl.ControlReturnForNewline = false;
			resources.ApplyResources(_leftSynEdControl, "_leftSynEdControl");
			_leftSynEdControl.FirstLine = 0;
			_leftSynEdControl.HorizontalOffset = 0;
			_leftSynEdControl.MultiSelect = false;
			_leftSynEdControl.Name = "_leftSynEdControl";
			_leftSynEdControl.Overwrite = false;
			_leftSynEdControl.PaintReadOnlyState = true;
			_leftSynEdControl.SelectedText = null;
			_leftSynEdControl.Selection = new Selection[0];
			_leftSynEdControl.ShowZoomButtons = true;
			_leftSynEdControl.SingleLine = false;
			_leftSynEdControl.SingleLineCueEvenIfFocused = true;
			_leftSynEdControl.SingleLineCueText = "";
			_leftSynEdControl.ZoomFactor = 1f;
			// 
			// _rightSynEdControl
			// 
			_rightSynEdControl.AcceptsEnter = true;
			_rightSynEdControl.AcceptsEscape = true;
			_rightSynEdControl.AcceptsTab = true;
			_rightSynEdControl.CaretPosition = 0;
			_rightSynEdControl.ControlReturnForNewline = false;
			resources.ApplyResources(_rightSynEdControl, "_rightSynEdControl");
			_rightSynEdControl.FirstLine = 0;
			_rightSynEdControl.HorizontalOffset = 0;
			_rightSynEdControl.MultiSelect = false;
			_rightSynEdControl.Name = "_rightSynEdControl";
			_rightSynEdControl.Overwrite = false;
			_rightSynEdControl.PaintReadOnlyState = true;
			_rightSynEdControl.SelectedText = null;
			_rightSynEdControl.Selection = new Selection[0];
			_rightSynEdControl.ShowZoomButtons = true;
			_rightSynEdControl.SingleLine = false;
			_rightSynEdControl.SingleLineCueEvenIfFocused = true;
			_rightSynEdControl.SingleLineCueText = "";
			_rightSynEdControl.ZoomFactor = 1f;
			// 
			// _synEdControlMerge
			// 
			_synEdControlMerge.AcceptsEnter = true;
			_synEdControlMerge.AcceptsEscape = true;
			_synEdControlMerge.AcceptsTab = true;
			_synEdControlMerge.CaretPosition = 0;
			_synEdControlMerge.ControlReturnForNewline = false;
			resources.ApplyResources(_synEdControlMerge, "_synEdControlMerge");
			_synEdControlMerge.FirstLine = 0;
			_synEdControlMerge.HorizontalOffset = 0;
			_synEdControlMerge.MultiSelect = false;
			_synEdControlMerge.Name = "_synEdControlMerge";
			_synEdControlMerge.Overwrite = false;
			_synEdControlMerge.PaintReadOnlyState = true;
			_synEdControlMerge.SelectedText = null;
			_synEdControlMerge.Selection = new Selection[0];
			_synEdControlMerge.ShowZoomButtons = true;
			_synEdControlMerge.SingleLine = false;
			_synEdControlMerge.SingleLineCueEvenIfFocused = true;
			_synEdControlMerge.SingleLineCueText = "";
			_synEdControlMerge.ZoomFactor = 1f;
			// 
			// _splitContainerMerge
			// 
			resources.ApplyResources(_splitContainerMerge, "_splitContainerMerge");
			_splitContainerMerge.Name = "_splitContainerMerge";
			_splitContainerMerge.Panel1.Controls.Add(_splitContainer);
			_splitContainerMerge.Panel2.Controls.Add(_synEdControlMerge);
			// 
			// IECEmbeddedDiffViewer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(_splitContainerMerge);
			this.Name = "IECEmbeddedDiffViewer";
			_splitContainer.Panel1.ResumeLayout(false);
			_splitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)_splitContainer).EndInit();
			_splitContainer.ResumeLayout(false);
			_splitContainerMerge.Panel1.ResumeLayout(false);
			_splitContainerMerge.Panel2.ResumeLayout(false);
			((ISupportInitialize)_splitContainerMerge).EndInit();
			_splitContainerMerge.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
