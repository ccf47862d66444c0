/*
 * Shows the messages of one or more exceptions in a label, standing in for a diff view where none
 * can be shown. The constructors collect the exceptions and OnLoad joins their messages into the
 * label text. Every IEmbeddedDiffViewer2 member is inert: counts are zero, nothing is dirty or
 * accepted, navigation and accept options report false, and the action methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

namespace PELTELOR.ElreVia.ProjectCompare
{
	internal partial class ExceptionDiffViewer : UserControl, IEmbeddedDiffViewer2
	{
		/// <summary>
		/// Read only in OnLoad, so exceptions added after the control has loaded never reach the
		/// label.
		/// </summary>
		internal readonly List<Exception> Exceptions = new List<Exception>();

		internal ExceptionDiffViewer()
		{
			InitializeComponent();
		}

		internal ExceptionDiffViewer(IEnumerable<Exception> exceptions)
			: this()
		{
			// Requires a non-null sequence with at least one exception; unlike Debug.Assert,
			// Trace.Assert also stays in builds that define TRACE.
			Trace.Assert(exceptions != null && exceptions.Any());
			Exceptions.AddRange(exceptions);
		}

		/// <summary>
		/// The cast to IEnumerable routes the call to the internal constructor rather than back to
		/// this params overload.
		/// </summary>
		public ExceptionDiffViewer(params Exception[] exceptions)
			: this((IEnumerable<Exception>)exceptions)
		{ }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Null or empty messages are skipped and each other message gets its own line, so
			// exceptions with messages "A", "" and "B" give "A", newline, "B", newline.
			StringBuilder sb = new StringBuilder();
			foreach (Exception ex in Exceptions)
			{
				if (!String.IsNullOrEmpty(ex.Message))
				{
					sb.AppendLine(ex.Message)
					;
				}
			}
			_messageLabel.Text = sb.ToString();
		}

		#region IEmbeddedDiffViewer2 Members

		/// <summary>
		/// Nothing to refresh or commit, because the control holds no content besides the exception
		/// messages.
		/// </summary>
		public void UpdateContents(bool bOpposeChanges)
		{
		}

		public void Finish(bool bCommit)
		{
		}

		public Control EmbeddedControl
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return null; }
		}

		public bool CanNextDiff
		{
			get { return false; }
		}

		public void NextDiff()
		{
		}

		public bool CanPreviousDiff
		{
			get { return false; }
		}

		public void PreviousDiff()
		{
		}

		public bool CanAcceptBlock
		{
			get { return false; }
		}

		public void AcceptBlock()
		{
		}

		public bool CanAcceptSingle
		{
			get { return false; }
		}

		public void AcceptSingle()
		{
		}

		public bool CanAcceptProperties
		{
			get { return false; }
		}

		public void AcceptProperties()
		{
		}

		public bool CanOpposeChanges
		{
			get { return true; }
		}

		public string LeftLabel
		{
			get { return ""; }
		}

		public string RightLabel
		{
			get { return ""; }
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
			get { return true; }
		}

		public int AdditionsCount
		{
			get { return 0; }
		}

		public int DeletionsCount
		{
			get { return 0; }
		}

		public int ChangesCount
		{
			get { return 0; }
		}

		public bool IsDirty()
		{
			return false;
		}

		public void SetAllAcceptStates(AcceptState acceptState)
		{
		}

		public Nullable<AcceptState> CurrentAcceptState
		{
			get { return AcceptState.NotAccepted; }
		}

		public Nullable<DiffState> CurrentDiffState
		{
			get { return DiffState.Equal; }
		}

		public bool IsEverythingAccepted()
		{
			return false;
		}

		public void SetBlockAcceptState(AcceptState state)
		{
		}

		public void SetSingleAcceptState(AcceptState state)
		{
		}

		public DiffDisplayMode CurrentDisplayMode
		{
			get { return DiffDisplayMode.BinaryTextOnly; }
		}

		public DiffDisplayMode SupportedDisplayModes
		{
			get { return DiffDisplayMode.BinaryTextOnly; }
		}

		public void SetDisplayMode(DiffDisplayMode mode)
		{
		}

		#endregion

		#region IEmbeddedDiffViewer Members

		/// <summary>
		/// Always 0, matching the zero counts and IsDirty returning false.
		/// </summary>
		public Nullable<int> GetAcceptionCount(DiffState state)
		{
			return 0;
		}

		#endregion
	}
}
