/*
 * Shows the differences between two versions of a property accessor with two diff viewers, one for
 * the declaration text and one for the implementation, placed in the two panels of a split
 * container. Initialize creates the declaration viewer itself and wraps the implementation viewer
 * passed in; without one, the split container is removed and the declaration viewer fills the
 * control. Navigation, accepting and capability queries go to the viewer that last received focus,
 * tracked by _bInterfaceActive through Enter events. Counts, dirty state, commit, content updates
 * and accept-all combine or reach both viewers. Initialize must run before other members, as most
 * of them dereference the declaration viewer.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.VarDeclObject;
using _3S.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ImplementationObject;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.PropertyEditor
{
    /// <summary>
    /// Diff viewer for a property accessor, showing its declaration and implementation parts.
    /// </summary>
    [TypeGuid("{A805B1F1-583B-4b2b-A61F-C70CCF7A4086}")]
    public class PropertyAccessorEmbeddedDiffViewer : UserControl, IPropertyAccessorEmbeddedDiffViewer
    {
        /// <summary>
        /// Only builds the split container; both viewers are added later by Initialize.
        /// </summary>
        public PropertyAccessorEmbeddedDiffViewer()
        {
            InitializeComponent();
        }

        #region EmbeddedDiffViwer

        public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, IEmbeddedDiffViewer implementationDiffViewer)
        {
            // The assert is checked in debug builds only. A null result would make the Initialize
            // call below throw, and a viewer not implementing IEmbeddedDiffViewer2 makes the cast
            // throw InvalidCastException.
            IIECEmbeddedDiffViewer interfaceDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
            System.Diagnostics.Debug.Assert(interfaceDiffViewer != null);
            _interfaceDiffViewer = (IEmbeddedDiffViewer2)interfaceDiffViewer;
            // TEXT_DOCUMENT_PROVIDER maps each compared accessor to the text document of its
            // declaration, which is what this viewer compares.
            interfaceDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, TEXT_DOCUMENT_PROVIDER);
            _stLeftLabel = stLeftLabel;
            _stRightLabel = stRightLabel;
            InterfaceDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
            // Entering the declaration viewer makes it the target of all focus-routed calls.
            InterfaceDiffViewer.EmbeddedControl.Enter += OnInterfaceDiffViewerEnter;

            if (implementationDiffViewer != null)
            {
                // The helper gets the object handles, GUIDs and
                // TransferImplementationEmbeddedObject as callback, and its result is kept as
                // IEmbeddedDiffViewer2.
                _implementationDiffViewer = APEnvironment.MultiEmbeddedDiffViewerHelper.WrapEmbeddedToVersion2IfNeeded(implementationDiffViewer, nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, new PELTELOR.ElreVia.ProjectCompare.TransferEmbeddedObjectCallback(TransferImplementationEmbeddedObject));
                ImplementationDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
                this._splitContainer.Panel1.Controls.Add(InterfaceDiffViewer.EmbeddedControl);
                this._splitContainer.Panel2.Controls.Add(ImplementationDiffViewer.EmbeddedControl);
                ImplementationDiffViewer.EmbeddedControl.Enter += OnImplementationDiffViewerEnter;
            }
            else
            {
                this.Controls.Clear(); //the splitcontainer is also contained, so we remove it here
                this.Controls.Add(InterfaceDiffViewer.EmbeddedControl);
                // With one viewer the flag starts true, and since no implementation Enter handler
                // is attached, nothing sets it back to false.
                _bInterfaceActive = true;
            }
        }

        /// <summary>
        /// Gives the destination accessor a clone of the source accessor's implementation. Both
        /// objects must be IPropertyAccessorObject and the implementation must be ICloneable, or
        /// the casts throw InvalidCastException.
        /// </summary>
        private static void TransferImplementationEmbeddedObject(IObject sourceObject, IObject destObject)
        {
            IPropertyAccessorObject sourceAccessor = (IPropertyAccessorObject)sourceObject;
            IPropertyAccessorObject destAccessor = (IPropertyAccessorObject)destObject;
            IImplementationObject newImpl = (IImplementationObject)((ICloneable)sourceAccessor.Implementation).Clone();
            destAccessor.Implementation = newImpl;
        }

        public IEmbeddedDiffViewer InterfaceDiffViewer
        {
            get { return _interfaceDiffViewer; }
        }

        /// <summary>
        /// Null when Initialize got no implementation viewer; members below check for that before
        /// using it.
        /// </summary>
        public IEmbeddedDiffViewer ImplementationDiffViewer
        {
            get { return _implementationDiffViewer; }
        }

        /// <summary>
        /// Both viewers get the same flag, declaration first.
        /// </summary>
        public void UpdateContents(bool bOpposeChanges)
        {
            InterfaceDiffViewer.UpdateContents(bOpposeChanges);
            if (ImplementationDiffViewer != null)
                ImplementationDiffViewer.UpdateContents(bOpposeChanges);
        }

        /// <summary>
        /// Commit or discard reaches both parts with the same flag, declaration first.
        /// </summary>
        public void Finish(bool bCommit)
        {
            InterfaceDiffViewer.Finish(bCommit);
            if (ImplementationDiffViewer != null)
                ImplementationDiffViewer.Finish(bCommit);
        }

        public Control EmbeddedControl
        {
            get { return this; }
        }

        /// <summary>
        /// Builds a new array on each call with the declaration panes first; a viewer or pane list
        /// that is null adds nothing.
        /// </summary>
        public Control[] Panes
        {
            get
            {
                System.Collections.Generic.List<Control> panes = new System.Collections.Generic.List<Control>();
                if (InterfaceDiffViewer != null && InterfaceDiffViewer.Panes != null)
                    panes.AddRange(new System.Collections.Generic.List<Control>(InterfaceDiffViewer.Panes));
                if (ImplementationDiffViewer != null && ImplementationDiffViewer.Panes != null)
                    panes.AddRange(new System.Collections.Generic.List<Control>(ImplementationDiffViewer.Panes));

                return panes.ToArray();
            }
        }

        public bool CanNextDiff
        {
            get
            {
                // _bInterfaceActive starts false when an implementation viewer exists. Until the
                // declaration viewer receives focus, this then reports the implementation viewer.
                if (_bInterfaceActive)
                    return InterfaceDiffViewer.CanNextDiff;
                return ImplementationDiffViewer != null && ImplementationDiffViewer.CanNextDiff;
            }
        }

        /// <summary>
        /// Moves only within the active viewer; it does not continue into the other part when that
        /// viewer has no more differences.
        /// </summary>
        public void NextDiff()
        {
            if (_bInterfaceActive)
                InterfaceDiffViewer.NextDiff();
            else if (ImplementationDiffViewer != null)
                ImplementationDiffViewer.NextDiff();
        }

        public bool CanPreviousDiff
        {
            get
            {
                if (_bInterfaceActive)
                    return InterfaceDiffViewer.CanPreviousDiff;
                return ImplementationDiffViewer != null && ImplementationDiffViewer.CanPreviousDiff;
            }
        }

        public void PreviousDiff()
        {
            if (_bInterfaceActive)
                InterfaceDiffViewer.PreviousDiff();
            else if (ImplementationDiffViewer != null)
                ImplementationDiffViewer.PreviousDiff();
        }

        /// <summary>
        /// Accepting, like navigating, acts only on the viewer that last had focus.
        /// </summary>
        public bool CanAcceptBlock
        {
            get
            {
                if (_bInterfaceActive)
                    return InterfaceDiffViewer.CanAcceptBlock;
                return ImplementationDiffViewer != null && ImplementationDiffViewer.CanAcceptBlock;
            }
        }

        public void AcceptBlock()
        {
            if (_bInterfaceActive)
                InterfaceDiffViewer.AcceptBlock();
            else if(ImplementationDiffViewer != null)
                ImplementationDiffViewer.AcceptBlock();
        }

        public bool CanAcceptSingle
        {
            get
            {
                if (_bInterfaceActive)
                    return InterfaceDiffViewer.CanAcceptSingle;
                return ImplementationDiffViewer != null && ImplementationDiffViewer.CanAcceptSingle;
            }
        }

        public void AcceptSingle()
        {
            if (_bInterfaceActive)
                InterfaceDiffViewer.AcceptSingle();
            else if(ImplementationDiffViewer != null)
                ImplementationDiffViewer.AcceptSingle();
        }

        public bool CanAcceptProperties
        {
            get
            {
                if (_bInterfaceActive)
                    return InterfaceDiffViewer.CanAcceptProperties;
                return ImplementationDiffViewer != null && ImplementationDiffViewer.CanAcceptProperties;
            }
        }

        public void AcceptProperties()
        {
            if (_bInterfaceActive)
                InterfaceDiffViewer.AcceptProperties();
            else if(ImplementationDiffViewer != null)
                ImplementationDiffViewer.AcceptProperties();
        }

        /// <summary>
        /// Unlike the focus-routed queries, this is true if either viewer can oppose changes.
        /// </summary>
        public bool CanOpposeChanges
        {
            get { return InterfaceDiffViewer.CanOpposeChanges || (ImplementationDiffViewer != null && ImplementationDiffViewer.CanOpposeChanges); }
        }

        /// <summary>
        /// The labels are the ones passed to Initialize.
        /// </summary>
        public string LeftLabel
        {
            get { return _stLeftLabel; }
        }

        public string RightLabel
        {
            get { return _stRightLabel; }
        }

        /// <summary>
        /// Capability queries follow the active viewer, so the answer can change as focus moves
        /// between the two parts.
        /// </summary>
        public bool CanHandleIgnoreWhitespace
        {
            get
            {
                if (_bInterfaceActive)
                    return InterfaceDiffViewer.CanHandleIgnoreWhitespace;
                return ImplementationDiffViewer != null && ImplementationDiffViewer.CanHandleIgnoreWhitespace;
            }
        }

        public bool CanHandleIgnoreComments
        {
            get
            {
                if (_bInterfaceActive)
                    return InterfaceDiffViewer.CanHandleIgnoreComments;
                return ImplementationDiffViewer != null && ImplementationDiffViewer.CanHandleIgnoreComments;
            }
        }

        public bool CanHandleIgnoreProperties
        {
            get
            {
                if (_bInterfaceActive)
                    return InterfaceDiffViewer.CanHandleIgnoreProperties;
                return ImplementationDiffViewer != null && ImplementationDiffViewer.CanHandleIgnoreProperties;
            }
        }

        /// <summary>
        /// Counts add both parts, e.g. 3 additions in the declaration and 2 in the implementation
        /// give 5; a missing implementation viewer adds 0.
        /// </summary>
        public int AdditionsCount
        {
            get { return InterfaceDiffViewer.AdditionsCount + (ImplementationDiffViewer != null ? ImplementationDiffViewer.AdditionsCount : 0); }
        }

        public int DeletionsCount
        {
            get { return InterfaceDiffViewer.DeletionsCount + (ImplementationDiffViewer != null ? ImplementationDiffViewer.DeletionsCount : 0); }
        }

        public int ChangesCount
        {
            get { return InterfaceDiffViewer.ChangesCount + (ImplementationDiffViewer != null ? ImplementationDiffViewer.ChangesCount : 0); }
        }

        /// <summary>
        /// The implementation viewer is asked only when the declaration viewer is not dirty.
        /// </summary>
        public bool IsDirty()
        {
            return InterfaceDiffViewer.IsDirty() || (ImplementationDiffViewer != null && ImplementationDiffViewer.IsDirty());
        }

        #endregion EmbeddedDiffViwer
        #region EmbeddedDiffViwer2

        /// <summary>
        /// Enter fires when focus moves into a viewer's control, so the flag follows the part the
        /// user last clicked or tabbed into.
        /// </summary>
        private void OnInterfaceDiffViewerEnter(object sender, EventArgs e)
        {
            this._bInterfaceActive = true;
        }

        private void OnImplementationDiffViewerEnter(object sender, EventArgs e)
        {
            this._bInterfaceActive = false;
        }

        /// <summary>
        /// Applies to both viewers regardless of which one has focus.
        /// </summary>
        public void SetAllAcceptStates(AcceptState acceptState)
        {
            _interfaceDiffViewer.SetAllAcceptStates(acceptState);
            if (null != _implementationDiffViewer)
                _implementationDiffViewer.SetAllAcceptStates(acceptState);
        }

        public AcceptState? CurrentAcceptState
        {
            get 
            {
                if (_bInterfaceActive)
                    return _interfaceDiffViewer.CurrentAcceptState;
                else if (null != _implementationDiffViewer)
                    return _implementationDiffViewer.CurrentAcceptState;
                // Reached only when the implementation side is active but there is no
                // implementation viewer.
                return null;
            }
        }

        public DiffState? CurrentDiffState
        {
            get 
            {
                if (_bInterfaceActive)
                    return _interfaceDiffViewer.CurrentDiffState;
                else if (null != _implementationDiffViewer)
                    return _implementationDiffViewer.CurrentDiffState;
                return null;
            }
        }

        /// <summary>
        /// True only if the declaration viewer is fully accepted and the implementation viewer,
        /// when present, is too.
        /// </summary>
        public bool IsEverythingAccepted()
        {
            return _interfaceDiffViewer.IsEverythingAccepted() && (null == _implementationDiffViewer || _implementationDiffViewer.IsEverythingAccepted());
        }

        public void SetBlockAcceptState(AcceptState state)
        {
            if (_bInterfaceActive)
                _interfaceDiffViewer.SetBlockAcceptState(state);
            else if (null != _implementationDiffViewer)
                _implementationDiffViewer.SetBlockAcceptState(state);
        }

        public void SetSingleAcceptState(AcceptState state)
        {
            if (_bInterfaceActive)
                _interfaceDiffViewer.SetSingleAcceptState(state);
            else if (null != _implementationDiffViewer)
                _implementationDiffViewer.SetSingleAcceptState(state);
        }

        public DiffDisplayMode CurrentDisplayMode
        {
            get 
            {
                // The helper receives both viewers in an array whose second entry is null when
                // there is no implementation viewer; the same holds for the display-mode and
                // acceptance-count members below.
                return APEnvironment.MultiEmbeddedDiffViewerHelper.GetCombinedCurrentDisplayMode(new IEmbeddedDiffViewer2[]{_interfaceDiffViewer, _implementationDiffViewer});
            }
        }

        public DiffDisplayMode SupportedDisplayModes
        {
            get 
            {
                return APEnvironment.MultiEmbeddedDiffViewerHelper.GetCombinedSupportedDisplayModes(new IEmbeddedDiffViewer2[]{_interfaceDiffViewer, _implementationDiffViewer});
            }
        }

        public void SetDisplayMode(DiffDisplayMode mode)
        {
            APEnvironment.MultiEmbeddedDiffViewerHelper.SetDisplayModes(mode, new IEmbeddedDiffViewer2[] { _interfaceDiffViewer, _implementationDiffViewer });
        }

        public int? GetAcceptionCount(DiffState state)
        {
            return APEnvironment.MultiEmbeddedDiffViewerHelper.GetAcceptionCount(state,new IEmbeddedDiffViewer2[]{_interfaceDiffViewer,_implementationDiffViewer});
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// base.Dispose also disposes the child controls, which include the embedded viewer
        /// controls added by Initialize.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The split container added here is emptied and removed again by Initialize when there is
        /// no implementation viewer.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyAccessorEmbeddedDiffViewer));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            // 
            // PropertyAccessorEmbeddedDiffViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Name = "PropertyAccessorEmbeddedDiffViewer";
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer _splitContainer;
        /// <summary>
        /// Set by Initialize; _implementationDiffViewer stays null without an implementation
        /// viewer.
        /// </summary>
        private IEmbeddedDiffViewer2 _interfaceDiffViewer;
        private IEmbeddedDiffViewer2 _implementationDiffViewer;
        /// <summary>
        /// One provider is shared by every instance of this viewer; it has no fields of its own.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new AccessorTextDocumentProvider();
        private string _stLeftLabel, _stRightLabel;
        /// <summary>
        /// False until the declaration viewer is entered, or true from the start when there is no
        /// implementation viewer.
        /// </summary>
        private bool _bInterfaceActive;
    }
}
