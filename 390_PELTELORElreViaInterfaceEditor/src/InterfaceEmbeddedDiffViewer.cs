using System;
using System.Resources;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.InterfaceEditor
{
	/// <summary>
	/// The diff viewer.
	/// </summary>
	[TypeGuid("{368EC357-793D-4CCE-AAF0-554520758895}")]
	public class InterfaceEmbeddedDiffViewer : UserControl, IEmbeddedDiffViewer2
	{
		/// <summary>
		/// Same stateless provider type as the editor, so the comparison works on the same text
		/// document the editor edits.
		/// </summary>
		private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new InterfaceTextDocumentProvider();

		#region Constructors

		/// <summary>
		/// Contructor.
		/// </summary>
		public InterfaceEmbeddedDiffViewer()
		{
			InitializeComponent();
		}
		#endregion

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public void Initialize(int leftProjectHandle, Guid leftObjectGuid, int rightProjectHandle, Guid rightObjectGuid, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties, string leftLabel, string rightLabel)
		{
			// Every other member dereferences _interfaceDiffViewer, which stays null until this
			// method runs. Initialize must therefore come first.
			IIECEmbeddedDiffViewer diffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
			// The cast throws InvalidCastException if the created viewer lacks
			// IEmbeddedDiffViewer2. The assert only catches a null result, which then fails at the
			// next line.
			_interfaceDiffViewer = (IEmbeddedDiffViewer2)diffViewer;
			Debug.Assert(_interfaceDiffViewer != null);
			// The generic IEC diff viewer is told through the text document provider how to get
			// the interface text for both sides.
			diffViewer.Initialize(leftProjectHandle, leftObjectGuid, rightProjectHandle, rightObjectGuid, ignoreWhitespace,
				ignoreComments, ignoreProperties, leftLabel, rightLabel, TEXT_DOCUMENT_PROVIDER);

			// The labels are kept here, so LeftLabel and RightLabel answer without the inner
			// viewer.
			_leftLabel = leftLabel;
			_rightLabel = rightLabel;

			// The inner control fills this wrapper. EmbeddedControl returns the wrapper, not the
			// inner control.
			_interfaceDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
			Controls.Add(_interfaceDiffViewer.EmbeddedControl);
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public void UpdateContents(bool bOpposeChanges)
		{
			_interfaceDiffViewer.UpdateContents(bOpposeChanges);
		}

		/// <summary>
		///Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public void Finish(bool bCommit)
		{
			_interfaceDiffViewer.Finish(bCommit);
		}

		/// <summary>
		/// Return the diff control itself.
		/// </summary>
		public Control EmbeddedControl
		{
			get { return this; }
		}

		/// <summary>
		/// Not used
		/// </summary>
		public Control[] Panes
		{
			// No panes are offered. Callers get null, not an empty array.
			get { return null; }
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanNextDiff
		{
			get
			{
				return _interfaceDiffViewer.CanNextDiff;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public void NextDiff()
		{
			_interfaceDiffViewer.NextDiff();
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanPreviousDiff
		{
			get
			{
				return _interfaceDiffViewer.CanPreviousDiff;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public void PreviousDiff()
		{
			_interfaceDiffViewer.PreviousDiff();
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanAcceptBlock
		{
			get
			{
				return _interfaceDiffViewer.CanAcceptBlock;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public void AcceptBlock()
		{
			_interfaceDiffViewer.AcceptBlock();
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanAcceptSingle
		{
			get
			{
				return _interfaceDiffViewer.CanAcceptSingle;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public void AcceptSingle()
		{
			_interfaceDiffViewer.AcceptSingle();
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanAcceptProperties
		{
			get
			{
				return _interfaceDiffViewer.CanAcceptProperties;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public void AcceptProperties()
		{
			_interfaceDiffViewer.AcceptProperties();
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanOpposeChanges
		{
			get
			{
				return _interfaceDiffViewer.CanOpposeChanges;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public string LeftLabel
		{
			get { return _leftLabel; }
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public string RightLabel
		{
			get { return _rightLabel; }
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanHandleIgnoreWhitespace
		{
			get
			{
				return _interfaceDiffViewer.CanHandleIgnoreWhitespace;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanHandleIgnoreComments
		{
			get
			{
				return _interfaceDiffViewer.CanHandleIgnoreComments;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool CanHandleIgnoreProperties
		{
			get
			{
				return _interfaceDiffViewer.CanHandleIgnoreProperties;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public int AdditionsCount
		{
			get
			{
				return _interfaceDiffViewer.AdditionsCount;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public int DeletionsCount
		{
			get
			{
				return _interfaceDiffViewer.DeletionsCount;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public int ChangesCount
		{
			get
			{
				return _interfaceDiffViewer.ChangesCount;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer
		/// <seealso cref="IEmbeddedDiffViewer"/>
		/// </summary>
		public bool IsDirty()
		{
			return _interfaceDiffViewer.IsDirty();
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public void SetAllAcceptStates(AcceptState acceptState)
		{
			_interfaceDiffViewer.SetAllAcceptStates(acceptState);
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public AcceptState? CurrentAcceptState
		{
			get { return _interfaceDiffViewer.CurrentAcceptState; }
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public DiffState? CurrentDiffState
		{
			get { return _interfaceDiffViewer.CurrentDiffState; }
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public bool IsEverythingAccepted()
		{
			return _interfaceDiffViewer.IsEverythingAccepted();
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public void SetBlockAcceptState(AcceptState state)
		{
			_interfaceDiffViewer.SetBlockAcceptState(state);
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public void SetSingleAcceptState(AcceptState state)
		{
			_interfaceDiffViewer.SetSingleAcceptState(state);
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public DiffDisplayMode CurrentDisplayMode
		{
			get
			{
				return _interfaceDiffViewer.CurrentDisplayMode;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public DiffDisplayMode SupportedDisplayModes
		{
			get
			{
				return _interfaceDiffViewer.SupportedDisplayModes;
			}
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public void SetDisplayMode(DiffDisplayMode mode)
		{
			_interfaceDiffViewer.SetDisplayMode(mode);
		}

		/// <summary>
		/// Part of IEmbeddedDiffViewer2
		/// <seealso cref="IEmbeddedDiffViewer2"/>
		/// </summary>
		public int? GetAcceptionCount(DiffState state)
		{
			return _interfaceDiffViewer.GetAcceptionCount(state);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The inner viewer's control is a child control, so base.Dispose disposes it along
			// with this control.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InterfaceEmbeddedDiffViewer));
			SuspendLayout();
			// 
			// InterfaceEmbeddedDiffViewer
			//
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Name = "InterfaceEmbeddedDiffViewer";
			ResumeLayout(false);
		}
		#endregion

		#region Fields

		/// <summary>
		/// Set only in Initialize. Holds the same object as the created IEC diff viewer.
		/// </summary>
		IEmbeddedDiffViewer2 _interfaceDiffViewer;
		string _leftLabel;
		string _rightLabel;

		// Required designed variable.
		private System.ComponentModel.IContainer components;
		#endregion
	}
}
