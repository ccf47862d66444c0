/*
 * Wraps the IEC text editor's diff viewer so that a data type's declaration can be compared like
 * any other text. Initialize creates the inner viewer through the component manager and gives it a
 * DUTTextDocumentProvider, which turns each compared object into its declaration's text document.
 * It then docks the inner control inside this one. Apart from the labels, EmbeddedControl and
 * Panes, every member forwards to the inner viewer, so Initialize must run first: until then the
 * field is null and those calls throw NullReferenceException.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VarDeclObject;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.DUTEditor
{
	/// <summary>
	/// The diff viewer of a data type: the IEC text editor's diff viewer, created by the component manager, on the
	/// text of the data type's declaration.
	/// </summary>
	public class DUTEmbeddedDiffViewer : UserControl, IEmbeddedDiffViewer2
	{
		/// <summary>
		/// Type key that the component manager resolves to the IEC diff viewer implementation;
		/// CreateInstance receives only this value.
		/// </summary>
		private static readonly Guid IECEmbeddedDiffViewerTypeGuid = new Guid("{CFE9061F-18DB-4df0-AE74-B876E42E3108}");

		private IEmbeddedDiffViewer2 _diffViewer;

		/// <summary>
		/// Builds the inner viewer. The ignore flags and labels go straight to it, and the labels
		/// are also kept here to back LeftLabel and RightLabel.
		/// </summary>
		public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			// The cast throws InvalidCastException if the created instance is not an IEC diff
			// viewer; the cast to IEmbeddedDiffViewer2 below does the same.
			IIECEmbeddedDiffViewer diffViewer = (IIECEmbeddedDiffViewer)ComponentManager.Singleton.CreateInstance(IECEmbeddedDiffViewerTypeGuid);
			diffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, new DUTTextDocumentProvider());
			_diffViewer = (IEmbeddedDiffViewer2)diffViewer;
			LeftLabel = stLeftLabel;
			RightLabel = stRightLabel;
			// Filling this control lets the inner editor take the whole area that the host gives
			// the wrapper.
			_diffViewer.EmbeddedControl.Dock = DockStyle.Fill;
			Controls.Add(_diffViewer.EmbeddedControl);
		}

		public void UpdateContents(bool bOpposeChanges) => _diffViewer.UpdateContents(bOpposeChanges);
		public void Finish(bool bCommit) => _diffViewer.Finish(bCommit);
		/// <summary>
		/// The host embeds the wrapper, not the inner control, which is already a child of the
		/// wrapper.
		/// </summary>
		public Control EmbeddedControl => this;
		public Control[] Panes => null;
		public bool CanNextDiff => _diffViewer.CanNextDiff;
		public void NextDiff() => _diffViewer.NextDiff();
		public bool CanPreviousDiff => _diffViewer.CanPreviousDiff;
		public void PreviousDiff() => _diffViewer.PreviousDiff();
		public bool CanAcceptBlock => _diffViewer.CanAcceptBlock;
		public void AcceptBlock() => _diffViewer.AcceptBlock();
		public bool CanAcceptSingle => _diffViewer.CanAcceptSingle;
		public void AcceptSingle() => _diffViewer.AcceptSingle();
		public bool CanAcceptProperties => _diffViewer.CanAcceptProperties;
		public void AcceptProperties() => _diffViewer.AcceptProperties();
		public bool CanOpposeChanges => _diffViewer.CanOpposeChanges;
		public string LeftLabel { get; private set; }
		public string RightLabel { get; private set; }
		public bool CanHandleIgnoreWhitespace => _diffViewer.CanHandleIgnoreWhitespace;
		public bool CanHandleIgnoreComments => _diffViewer.CanHandleIgnoreComments;
		public bool CanHandleIgnoreProperties => _diffViewer.CanHandleIgnoreProperties;
		public int AdditionsCount => _diffViewer.AdditionsCount;
		public int DeletionsCount => _diffViewer.DeletionsCount;
		public int ChangesCount => _diffViewer.ChangesCount;
		public bool IsDirty() => _diffViewer.IsDirty();
		public void SetAllAcceptStates(AcceptState state) => _diffViewer.SetAllAcceptStates(state);
		public void SetBlockAcceptState(AcceptState state) => _diffViewer.SetBlockAcceptState(state);
		public void SetSingleAcceptState(AcceptState state) => _diffViewer.SetSingleAcceptState(state);
		public DiffDisplayMode CurrentDisplayMode => _diffViewer.CurrentDisplayMode;
		public DiffDisplayMode SupportedDisplayModes => _diffViewer.SupportedDisplayModes;
		public void SetDisplayMode(DiffDisplayMode mode) => _diffViewer.SetDisplayMode(mode);
		public AcceptState? CurrentAcceptState => _diffViewer.CurrentAcceptState;
		public DiffState? CurrentDiffState => _diffViewer.CurrentDiffState;
		public int? GetAcceptionCount(DiffState state = DiffState.AnyChange) => _diffViewer.GetAcceptionCount(state);
		public bool IsEverythingAccepted() => _diffViewer.IsEverythingAccepted();
	}

	/// <summary>The text of a data type: the text document of its declaration.</summary>
	internal class DUTTextDocumentProvider : ITextDocumentProvider
	{
		public PELTELOR.ElreVia.TextDocument.ITextDocument GetTextDocument(IObject obj)
		{
			// A null object, an object that is not a data type, and a data type whose interface is
			// not text-declared all end in null here and then in the ArgumentException.
			ITextVarDeclObject textVarDeclObj = (obj as IDUTObject)?.Interface as ITextVarDeclObject;
			if (textVarDeclObj == null)
				throw new ArgumentException("Wrong type.");
			return textVarDeclObj.TextDocument;
		}
	}
}
