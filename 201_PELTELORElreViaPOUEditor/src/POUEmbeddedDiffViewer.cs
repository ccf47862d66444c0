/*
 * Compares two POU objects with two diff viewers placed in one split container. The IEC text
 * viewer, created here, shows the declaration part in the first panel. The caller's implementation
 * viewer, wrapped to version 2 when needed, goes in the second panel. Initialize must run first,
 * because most members use both inner viewers without null checks. Entering either embedded
 * control sets _bInterfaceActive, which decides which viewer receives navigation, accept and
 * capability queries. Counts, dirtiness and the everything-accepted test combine both viewers.
 * Display modes and acception counts are merged by the environment's multi-viewer helper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUEditor
{
    [TypeGuid("{5D7540D9-C9D7-42bb-839D-2F5572EB9889}")]
    public class POUEmbeddedDiffViewer: UserControl, IPOUEmbeddedDiffViewer, IEmbeddedDiffViewer, IEmbeddedDiffViewer2
    {
        /// <summary>
        /// One provider shared by all instances. It hands the IEC viewer the text document of a
        /// POU's declaration part.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new POUTextDocumentProvider();

        private IEmbeddedDiffViewer2 _interfaceDiffViewer;
        private IEmbeddedDiffViewer2 _implementationDiffViewer;
        private string _stLeftLabel;
        private string _stRightLabel;
        /// <summary>
        /// Starts false, so the implementation viewer receives commands until the declaration
        /// viewer's control is entered.
        /// </summary>
        private bool _bInterfaceActive;
        private System.ComponentModel.IContainer components = null;
        private SplitContainerEx _splitContainer;

        public POUEmbeddedDiffViewer()
        {
            InitializeComponent();
        }

        #region IEmbeddedDiffViewer Members

        public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, IEmbeddedDiffViewer implementationDiffViewer)
        {
            if (implementationDiffViewer == null)
            {
                throw new ArgumentNullException("implementationDiffViewer");
            }

            // The created viewer is used both as IIECEmbeddedDiffViewer and, through the cast
            // below, as IEmbeddedDiffViewer2. The cast throws InvalidCastException if the second
            // interface is missing.
            IIECEmbeddedDiffViewer iecDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
            Debug.Assert(iecDiffViewer != null);
            this._interfaceDiffViewer = (IEmbeddedDiffViewer2)iecDiffViewer;

            iecDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, TEXT_DOCUMENT_PROVIDER);
            // The wrapper receives a callback that moves the implementation part between objects,
            // because the implementation viewer compares only that part of the POU.
            this._implementationDiffViewer = APEnvironment.MultiEmbeddedDiffViewerHelper.WrapEmbeddedToVersion2IfNeeded(implementationDiffViewer, nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, new TransferEmbeddedObjectCallback(TransferImplementationEmbeddedObject));
            this._stLeftLabel = stLeftLabel;
            this._stRightLabel = stRightLabel;
            _interfaceDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
            _implementationDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
            // The declaration viewer goes in the first panel and the implementation viewer in the
            // second. Both are docked to fill their panels.
            _splitContainer.Panel1.Controls.Add(_interfaceDiffViewer.EmbeddedControl);
            _splitContainer.Panel2.Controls.Add(_implementationDiffViewer.EmbeddedControl);
            // These Enter handlers are the only code that changes _bInterfaceActive.
            _interfaceDiffViewer.EmbeddedControl.Enter += new EventHandler(OnInterfaceDiffViewerEnter);
            _implementationDiffViewer.EmbeddedControl.Enter += new EventHandler(OnImplementationDiffViewerEnter);
        }

        /// <summary>
        /// Copies the implementation part from one POU to another by assigning a clone of the
        /// source's implementation. Both casts throw if either object is not an IPOUObject.
        /// </summary>
        private static void TransferImplementationEmbeddedObject(IObject sourceObject, IObject destObject)
        {
            IPOUObject source = (IPOUObject)sourceObject;
            IPOUObject dest = (IPOUObject)destObject;
            IImplementationObject newImpl = (IImplementationObject)source.Implementation.Clone();
            dest.Implementation = newImpl;
        }

        public IEmbeddedDiffViewer InterfaceDiffViewer
        {
            get { return _interfaceDiffViewer; }
        }

        public IEmbeddedDiffViewer ImplementationDiffViewer
        {
            get { return _implementationDiffViewer; }
        }

        public void UpdateContents(bool bOpposeChanges)
        {
            _interfaceDiffViewer.UpdateContents(bOpposeChanges);
            _implementationDiffViewer.UpdateContents(bOpposeChanges);
        }

        public void Finish(bool bCommit)
        {
            _interfaceDiffViewer.Finish(bCommit);
            _implementationDiffViewer.Finish(bCommit);
        }

        public Control EmbeddedControl
        {
            get { return this; }
        }

        /// <summary>
        /// Collects the declaration viewer's panes first, then the implementation viewer's. A
        /// viewer that is not set, or that reports no panes, is skipped, so this getter works even
        /// before Initialize.
        /// </summary>
        public Control[] Panes
        {
            get 
            {
                List<Control> allControls = new List<Control>();
                if (_interfaceDiffViewer != null)
                {
                    if (_interfaceDiffViewer.Panes != null)
                        allControls.AddRange(_interfaceDiffViewer.Panes);
                }
                if (_implementationDiffViewer != null)
                {
                    if (_implementationDiffViewer.Panes != null)
                        allControls.AddRange(_implementationDiffViewer.Panes);
                }
                return allControls.ToArray();
            }
        }

        public bool CanNextDiff
        {
            // Like the other Can and accept members below, this asks only the viewer that last
            // received focus.
            get { return _bInterfaceActive? _interfaceDiffViewer.CanNextDiff : _implementationDiffViewer.CanNextDiff; }
        }

        public void NextDiff()
        {
            if(_bInterfaceActive)
                _interfaceDiffViewer.NextDiff();
            else
                _implementationDiffViewer.NextDiff();
        }

        public bool CanPreviousDiff
        {
            get { return _bInterfaceActive ? _interfaceDiffViewer.CanPreviousDiff : _implementationDiffViewer.CanPreviousDiff; }
        }

        public void PreviousDiff()
        {
            if (_bInterfaceActive)
                _interfaceDiffViewer.PreviousDiff();
            else
                _implementationDiffViewer.PreviousDiff();
        }

        public bool CanAcceptBlock
        {
            get { return _bInterfaceActive ? _interfaceDiffViewer.CanAcceptBlock : _implementationDiffViewer.CanAcceptBlock; }
        }

        public void AcceptBlock()
        {
            if (_bInterfaceActive)
                _interfaceDiffViewer.AcceptBlock();
            else
                _implementationDiffViewer.AcceptBlock();
        }

        public bool CanAcceptSingle
        {
            get { return _bInterfaceActive ? _interfaceDiffViewer.CanAcceptSingle : _implementationDiffViewer.CanAcceptSingle; }
        }

        public void AcceptSingle()
        {
            if (_bInterfaceActive)
                _interfaceDiffViewer.AcceptSingle();
            else
                _implementationDiffViewer.AcceptSingle();
        }

        public bool CanAcceptProperties
        {
            get { return _bInterfaceActive ? _interfaceDiffViewer.CanAcceptProperties : _implementationDiffViewer.CanAcceptProperties; }
        }

        public void AcceptProperties()
        {
            if (_bInterfaceActive)
                _interfaceDiffViewer.AcceptProperties();
            else
                _implementationDiffViewer.AcceptProperties();
        }

        public bool CanOpposeChanges
        {
            // True if either viewer can oppose changes, no matter which one is active.
            get { return _interfaceDiffViewer.CanOpposeChanges || _implementationDiffViewer.CanOpposeChanges; }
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
            get { return _bInterfaceActive ? _interfaceDiffViewer.CanHandleIgnoreWhitespace : _implementationDiffViewer.CanHandleIgnoreWhitespace; }
        }

        public bool CanHandleIgnoreComments
        {
            get { return _bInterfaceActive ? _interfaceDiffViewer.CanHandleIgnoreComments : _implementationDiffViewer.CanHandleIgnoreComments; }
        }

        public bool CanHandleIgnoreProperties
        {
            get { return _bInterfaceActive ? _interfaceDiffViewer.CanHandleIgnoreProperties : _implementationDiffViewer.CanHandleIgnoreProperties; }
        }

        public int AdditionsCount
        {
            // Sums both parts. For example, 2 additions in the declaration and 3 in the
            // implementation give 5. DeletionsCount and ChangesCount work the same way.
            get { return _interfaceDiffViewer.AdditionsCount + _implementationDiffViewer.AdditionsCount; }
        }

        public int DeletionsCount
        {
            get { return _interfaceDiffViewer.DeletionsCount + _implementationDiffViewer.DeletionsCount; }
        }

        public int ChangesCount
        {
            get { return _interfaceDiffViewer.ChangesCount + _implementationDiffViewer.ChangesCount; }
        }

        public bool IsDirty()
        {
            // Dirty when either part has changes.
            return _interfaceDiffViewer.IsDirty() || _implementationDiffViewer.IsDirty();
        }

        #endregion

        private void OnInterfaceDiffViewerEnter(object sender, EventArgs e)
        {
            _bInterfaceActive = true;
        }

        private void OnImplementationDiffViewerEnter(object sender, EventArgs e)
        {
            _bInterfaceActive = false;
        }

        #region IEmbeddedDiffViewer2 Members

        public void SetAllAcceptStates(AcceptState state)
        {
            this._interfaceDiffViewer.SetAllAcceptStates(state);
            this._implementationDiffViewer.SetAllAcceptStates(state);
        }

        /// <summary>
        /// Reads the nullable state of the active viewer only.
        /// </summary>
        public AcceptState? CurrentAcceptState
        {
            get
            {
                if (_bInterfaceActive)
                {
                    return this._interfaceDiffViewer.CurrentAcceptState;
                }
                else
                {
                    return this._implementationDiffViewer.CurrentAcceptState;
                }
            }
        }

        public DiffState? CurrentDiffState
        {
            get
            {
                if (_bInterfaceActive)
                {
                    return this._interfaceDiffViewer.CurrentDiffState;
                }
                else
                {
                    return this._implementationDiffViewer.CurrentDiffState;
                }
            }
        }

        /// <summary>
        /// True only when both parts are fully accepted.
        /// </summary>
        public bool IsEverythingAccepted()
        {
            return this._interfaceDiffViewer.IsEverythingAccepted() && this._implementationDiffViewer.IsEverythingAccepted();
        }

        public void SetBlockAcceptState(AcceptState state)
        {
            if (_bInterfaceActive)
            {
                this._interfaceDiffViewer.SetBlockAcceptState(state);
            }
            else
            {
                this._implementationDiffViewer.SetBlockAcceptState(state);
            }
        }

        public void SetSingleAcceptState(AcceptState state)
        {
            if (_bInterfaceActive)
            {
                this._interfaceDiffViewer.SetSingleAcceptState(state);
            }
            else
            {
                this._implementationDiffViewer.SetSingleAcceptState(state);
            }
        }

        /// <summary>
        /// The helper combines the two viewers' modes into one value. SetDisplayMode passes a mode
        /// back to both through the same helper.
        /// </summary>
        public DiffDisplayMode CurrentDisplayMode
        {
            get
            {
                return APEnvironment.MultiEmbeddedDiffViewerHelper.GetCombinedCurrentDisplayMode(this._interfaceDiffViewer, this._implementationDiffViewer);
            }
        }

        public DiffDisplayMode SupportedDisplayModes
        {
            get
            {
                return APEnvironment.MultiEmbeddedDiffViewerHelper.GetCombinedSupportedDisplayModes(this._interfaceDiffViewer, this._implementationDiffViewer);
            }
        }

        public void SetDisplayMode(DiffDisplayMode mode)
        {
            APEnvironment.MultiEmbeddedDiffViewerHelper.SetDisplayModes(mode, this._interfaceDiffViewer, this._implementationDiffViewer);
        }

        /// <summary>
        /// With no argument, counts over DiffState.All for both viewers together.
        /// </summary>
        public int? GetAcceptionCount(DiffState state = DiffState.All)
        {
            return APEnvironment.MultiEmbeddedDiffViewerHelper.GetAcceptionCount(state, this._interfaceDiffViewer, this._implementationDiffViewer);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the split container that later holds the two viewers. SplitterWidth is set before
        /// ApplyResources, so a width stored in the resources would replace it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(POUEmbeddedDiffViewer));
            this._splitContainer = new SplitContainerEx();
            this._splitContainer.SplitterWidth = 9;
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Name = "POUEmbeddedDiffViewer";
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
