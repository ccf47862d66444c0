/*
 * A user control that compares property objects by wrapping an IEC embedded diff viewer. That
 * viewer is created through APEnvironment and fed by a shared PropertyTextDocumentProvider.
 * Initialize builds the inner viewer and docks its control inside this one. Every navigation,
 * accept, count and state member except the labels, EmbeddedControl and Panes forwards to the
 * inner viewer. Initialize must therefore run before any forwarded member, because the inner
 * viewer is null until then.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace PELTELOR.ElreVia.PropertyEditor
{
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    [TypeGuid("{C5218B1B-8408-42DC-839F-5C2B6E6F1D54}")]
    public partial class PropertyEmbeddedDiffViewer : UserControl, IEmbeddedDiffViewer2
    {
        #region Fields
        /// <summary>
        /// Inner viewer that does the diffing. It is null until Initialize runs.
        /// </summary>
        private IEmbeddedDiffViewer2 _interfaceDiffViewer;
        /// <summary>
        /// Label for the left side, stored locally because LeftLabel reads it from here and not
        /// from the inner viewer.
        /// </summary>
        private string _leftLabel;
        /// <summary>
        /// Label for the right side, stored locally because RightLabel reads it from here and not
        /// from the inner viewer.
        /// </summary>
        private string _rightLabel;
        /// <summary>
        /// Static and readonly, so one provider instance serves every viewer of this type.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new PropertyTextDocumentProvider();
        #endregion


        #region Constructor
        public PropertyEmbeddedDiffViewer()
        {
            InitializeComponent();
        }
        #endregion


        #region IEmbeddedDiffViewer2 Members

        public void Initialize(int leftProjectHandle, Guid leftObjectGuid, 
                               int rightProjectHandle, Guid rightObjectGuid, 
                               bool ignoreWhitespace,
                               bool ignoreComments,
                               bool ignoreProperties, 
                               string leftLabel, string rightLabel)
        {
            // create our internal embedded diffviewer for IEC files
            IIECEmbeddedDiffViewer interfaceDiffControl = APEnvironment.CreateIECEmbeddedDiffViewer();
            // The created object must implement both interfaces. The direct cast throws
            // InvalidCastException if it does not, so the assert only guards against null.
            _interfaceDiffViewer = (IEmbeddedDiffViewer2)interfaceDiffControl;
            Debug.Assert(_interfaceDiffViewer != null);
            // Unlike the IEmbeddedDiffViewer2 signature, the inner Initialize also takes the text
            // document provider as its last argument.
            interfaceDiffControl.Initialize(leftProjectHandle, leftObjectGuid,
                                            rightProjectHandle, rightObjectGuid,
                                            ignoreWhitespace, ignoreComments, ignoreProperties,
                                            leftLabel, rightLabel,
                                            TEXT_DOCUMENT_PROVIDER);
            _leftLabel = leftLabel;
            _rightLabel = rightLabel;
            // Filling the dock makes the inner control occupy this control's whole client area.
            _interfaceDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
            // As a child control it is shown inside this control and, under WinForms rules,
            // disposed with it.
            this.Controls.Add(_interfaceDiffViewer.EmbeddedControl);

        }

        public void SetAllAcceptStates(AcceptState state)
        {
            _interfaceDiffViewer.SetAllAcceptStates(state);
        }
        public void SetBlockAcceptState(AcceptState state)
        {
            _interfaceDiffViewer.SetBlockAcceptState(state);
        }
        public void SetSingleAcceptState(AcceptState state)
        {
            _interfaceDiffViewer.SetSingleAcceptState(state);
        }
        public DiffDisplayMode CurrentDisplayMode
        {
            get { return _interfaceDiffViewer.CurrentDisplayMode; }
        }
        public DiffDisplayMode SupportedDisplayModes
        {
            get { return _interfaceDiffViewer.SupportedDisplayModes; }
        }
        public void SetDisplayMode(DiffDisplayMode mode)
        {
            _interfaceDiffViewer.SetDisplayMode(mode);
        }
        public AcceptState? CurrentAcceptState
        {
            get { return _interfaceDiffViewer.CurrentAcceptState; }
        }
        public DiffState? CurrentDiffState
        {
            get { return _interfaceDiffViewer.CurrentDiffState; }
        }
        /// <summary>
        /// With no argument the count covers DiffState.AnyChange.
        /// </summary>
        public int? GetAcceptionCount(DiffState state = DiffState.AnyChange)
        {
            return _interfaceDiffViewer.GetAcceptionCount(state);
        }
        public bool IsEverythingAccepted()
        {
            return _interfaceDiffViewer.IsEverythingAccepted();
        }

        /// <summary>
        /// The inner viewer decides what opposing changes means.
        /// </summary>
        public void UpdateContents(bool bOpposeChanges)
        {
            _interfaceDiffViewer.UpdateContents(bOpposeChanges);
        }

        /// <summary>
        /// The commit flag passes through unchanged, and this wrapper adds no cleanup of its own.
        /// </summary>
        public void Finish(bool bCommit)
        {
            _interfaceDiffViewer.Finish(bCommit);
        }

        /// <summary>
        /// Returns the wrapper itself rather than the inner control, so a host places this control
        /// and the inner one comes along as its child.
        /// </summary>
        public Control EmbeddedControl
        {
            get { return this; }
        }

        public Control[] Panes
        {
            // No separate panes are exposed.
            get { return null; }
        }

        public bool CanNextDiff
        {
            get { return _interfaceDiffViewer.CanNextDiff; }
        }

        public void NextDiff()
        {
            _interfaceDiffViewer.NextDiff();
        }

        public bool CanPreviousDiff
        {
            get { return _interfaceDiffViewer.CanPreviousDiff; }
        }

        public void PreviousDiff()
        {
            _interfaceDiffViewer.PreviousDiff();
        }

        public bool CanAcceptBlock
        {
            get { return _interfaceDiffViewer.CanAcceptBlock; }
        }
        public void AcceptBlock()
        {
            _interfaceDiffViewer.AcceptBlock();
        }

        public bool CanAcceptSingle
        {
            get { return _interfaceDiffViewer.CanAcceptSingle; }
        }

        public void AcceptSingle()
        {
            _interfaceDiffViewer.AcceptSingle();
        }

        public bool CanAcceptProperties
        {
            get { return _interfaceDiffViewer.CanAcceptProperties; }
        }

        public void AcceptProperties()
        {
            _interfaceDiffViewer.AcceptProperties();
        }

        public bool CanOpposeChanges
        {
            get { return _interfaceDiffViewer.CanOpposeChanges; }
        }

        /// <summary>
        /// The value given to Initialize, or null before Initialize runs.
        /// </summary>
        public string LeftLabel
        {
            get { return _leftLabel; }
        }
        public string RightLabel
        {
            get { return _rightLabel; }
        }

        public bool CanHandleIgnoreWhitespace
        {
            get { return _interfaceDiffViewer.CanHandleIgnoreWhitespace; }
        }

        public bool CanHandleIgnoreComments
        {
            get { return _interfaceDiffViewer.CanHandleIgnoreComments; }
        }
        public bool CanHandleIgnoreProperties
        {
            get { return _interfaceDiffViewer.CanHandleIgnoreProperties; }
        }
        /// <summary>
        /// Additions, deletions and changes are all counted by the inner viewer.
        /// </summary>
        public int AdditionsCount
        {
            get { return _interfaceDiffViewer.AdditionsCount; }
        }

        public int DeletionsCount
        {
            get { return _interfaceDiffViewer.DeletionsCount; }
        }

        public int ChangesCount
        {
            get { return _interfaceDiffViewer.ChangesCount; }
        }

        /// <summary>
        /// Dirty state comes solely from the inner viewer.
        /// </summary>
        public bool IsDirty()
        {
            return _interfaceDiffViewer.IsDirty();
        }

        #endregion
    }
}
