/*
 * Implements a WinForms diff viewer for an object that exists on only one side of a project
 * compare. The user accepts or rejects the whole addition or removal with two radio buttons. The
 * constructor records both project handles, the object Guid and the direction, and shows the
 * matching label. Building the editor is deferred: `OnLoad` and `OnHandleCreated` queue
 * `TryInitialize` on `Application.Idle`, and `UpdateContents` calls it directly. It opens the
 * object from the project that holds it and docks the editor into the right pane for an addition
 * or the left pane for a removal; otherwise it shows the no-editors label. Every accept member
 * reads or sets only the radio buttons, and most other `IEmbeddedDiffViewer2` members return fixed
 * answers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{E44F6086-01FF-4C74-977C-7E01F3FA425B}")]
    public class AddedOrRemovedObjectDiffViewer : UserControl, IEmbeddedDiffViewer2
    {
        /// <summary>
        /// Null until `TryInitialize` creates an editor; together with
        /// `_noEditorsFoundLabel.Visible` it is the test for initialization having already
        /// finished.
        /// </summary>
        private IEditorView _editorView;
        /// <summary>
        /// The -1 defaults remain only if the private parameterless constructor is used on its own;
        /// the internal constructor always overwrites both handles.
        /// </summary>
        private readonly int _nLeftProjectHandle = -1;
        private readonly int _nRightProjectHandle = -1;
        private Control _innerControl;
        private readonly Guid _objectGuid;
        /// <summary>
        /// True means the object is taken from the right project and shown in `Panel2`; false means
        /// the left project and `Panel1`.
        /// </summary>
        private readonly bool _bIsAddition;

        /// <summary>
        /// Is raised by `CompatAcceptCheckedChanged` whenever either radio button changes. It is a
        /// plain delegate field, not an event, so it is invoked only when non-null.
        /// </summary>
        internal EventHandler AcceptStateChanged;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _addedLabel;
        private System.Windows.Forms.FlowLayoutPanel _compatibilityModeWrapperPanel;
        private System.Windows.Forms.RadioButton _compatAcceptAllRadioButton;
        private System.Windows.Forms.RadioButton _compatAcceptNothingRadioButton;
        private System.Windows.Forms.Label _removedLabel;
        private System.Windows.Forms.Label _noEditorsFoundLabel;
        private System.Windows.Forms.SplitContainer _splitContainer;

        private AddedOrRemovedObjectDiffViewer()
        {
            // Creates all child controls; the internal constructor chains here first so the labels
            // exist before their visibility is set.
            this.InitializeComponent();
        }

        internal AddedOrRemovedObjectDiffViewer(int nLeftProjectHandle, int nRightProjectHandle, Guid objectGuid, bool bIsAddition)
            : this()
        {
            this._nLeftProjectHandle = nLeftProjectHandle;
            this._nRightProjectHandle = nRightProjectHandle;
            this._objectGuid = objectGuid;
            this._bIsAddition = bIsAddition;

            // Exactly one of the added or removed labels is visible, matching the direction.
            this._addedLabel.Visible = bIsAddition;
            this._removedLabel.Visible = !bIsAddition;
        }

        /// <summary>
        /// Accepts only `Accepted` and `Rejected`; any other value throws `ArgumentException`.
        /// `SetBlockAcceptState`, by contrast, treats every non-`Rejected` value as accept.
        /// </summary>
        public void SetAllAcceptStates(AcceptState acceptState)
        {
            if (acceptState == AcceptState.Accepted)
            {
                // Both radio buttons sit in the same `FlowLayoutPanel`, so checking one unchecks
                // the other.
                this._compatAcceptAllRadioButton.Checked = true;
            }
            else if (acceptState == AcceptState.Rejected)
            {
                this._compatAcceptNothingRadioButton.Checked = true;
            }
            else
            {
                throw new ArgumentException("AcceptState");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.DesignMode)
            {
                return;
            }

            // Queues initialization only while neither outcome (editor created or no-editors label
            // shown) has happened yet.
            if (this._editorView == null && !this._noEditorsFoundLabel.Visible)
            {
                System.Windows.Forms.Application.Idle += this.TryInitialize;
            }
        }

        /// <summary>
        /// Runs once per queued subscription or per `UpdateContents` call. If both `OnLoad` and
        /// `OnHandleCreated` queued it, the second run removes its own subscription and stops at
        /// the guard below.
        /// </summary>
        private void TryInitialize(object sender, EventArgs eventArgs)
        {
            // Unsubscribes before doing any work, so a throwing call is not repeated on every idle
            // cycle.
            System.Windows.Forms.Application.Idle -= this.TryInitialize;

            if (this._editorView != null || this._noEditorsFoundLabel.Visible)
            {
                return;
            }

            // Example: with left handle 3, right handle 5 and `_bIsAddition` true, the object is
            // looked up in project 5, since an added object exists only on the right.
            int nProjectHandle = this._bIsAddition ? this._nRightProjectHandle : this._nLeftProjectHandle;
            // If the object is missing from that project, control falls through to showing the
            // no-editors label.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, this._objectGuid))
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, this._objectGuid);

                IViewFactoryManager viewFactoryManager = APEnvironment.Engine.Frame.ViewFactoryManager;
                Guid guid = viewFactoryManager.GetDefaultEditorViewFactory(metaObject.ObjectType, metaObject.EmbeddedObjectTypes);
                // The `as` cast yields null for a factory that is not modeless, which also leads
                // to the no-editors label.
                var editorViewFactory = viewFactoryManager.GetEditorViewFactory(guid) as IModelessEditorViewFactory;

                if (editorViewFactory != null && editorViewFactory.AcceptsObjectType(metaObject.ObjectType, metaObject.EmbeddedObjectTypes))
                {
                    this._editorView = editorViewFactory.Create();
                    System.Diagnostics.Trace.Assert(this._editorView != null);

                    // The editor is bound to the same project handle and object Guid that were
                    // just checked with `ExistsObject`.
                    this._editorView.Editor.SetObject(nProjectHandle, this._objectGuid);

                    _innerControl = this._editorView.Control;
                    this._innerControl.Dock = System.Windows.Forms.DockStyle.Fill;

                    // Only one pane of the split container ever gets the editor; the other side
                    // stays empty to show absence.
                    if (this._bIsAddition)
                    {
                        this._splitContainer.Panel2.Controls.Add(this._innerControl);
                    }
                    else
                    {
                        this._splitContainer.Panel1.Controls.Add(this._innerControl);
                    }

                    // Returning here skips the fallback label, so a created editor and the label
                    // are never both shown.
                    return;
                }
            }

            // Showing the label is permanent and counts as finished initialization, so the guards
            // stop any further attempts.
            this._noEditorsFoundLabel.Visible = true;
        }


        protected override void OnHandleCreated(EventArgs e)
        {
            // In design mode `base.OnHandleCreated` is not called and no initialization is queued.
            if (this.DesignMode)
            {
                return;
            }

            base.OnHandleCreated(e);

            if (this._editorView == null && !this._noEditorsFoundLabel.Visible)
            {
                System.Windows.Forms.Application.Idle += this.TryInitialize;
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        // IEmbeddedDiffViewer
        ////////////////////////////////////////////////////////////////////////////////

        public AcceptState? CurrentAcceptState
        {
            // Never returns null: the state is `Accepted` exactly when the accept-all button is
            // checked, otherwise `Rejected`.
            get
            {
                if (this.IsEverythingAccepted())
                {
                    return AcceptState.Accepted;
                }
                else
                {
                    return AcceptState.Rejected;
                }
            }
        }

        public DiffState? CurrentDiffState
        {
            get
            {
                // Direction alone decides the state; it never changes after construction.
                if (this._bIsAddition)
                {
                    return DiffState.Addition;
                }
                else
                {
                    return DiffState.Deletion;
                }
            }
        }

        /// <summary>
        /// Counts this object as one accepted change only if it is accepted and asked about its own
        /// direction. Example: an accepted addition gives 1 for `Addition` and 0 for `Deletion`; a
        /// rejected one gives 0 for both.
        /// </summary>
        public int? GetAcceptionCount(DiffState state)
        {
            if (this._compatAcceptAllRadioButton.Checked && state == this.CurrentDiffState)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public bool IsEverythingAccepted()
        {
            return this._compatAcceptAllRadioButton.Checked;
        }

        /// <summary>
        /// `bOpposeChanges` is ignored. Calling `TryInitialize` directly builds the editor now and
        /// removes one pending idle subscription, if there is one.
        /// </summary>
        public void UpdateContents(bool bOpposeChanges)
        {
            this.TryInitialize(this, EventArgs.Empty);
        }

        /// <summary>
        /// Has an empty body, so `bCommit` has no effect on this control.
        /// </summary>
        public void Finish(bool bCommit)
        {
        }

        public System.Windows.Forms.Control EmbeddedControl
        {
            get
            {
                return this;
            }
        }
        ////////////////////////////////////////////////////////////////////////////////
        // IEmbeddedDiffViewer2
        ////////////////////////////////////////////////////////////////////////////////

        public System.Windows.Forms.Control[] Panes
        {
            get
            {
                // Holds `_innerControl`, which is null until an editor was created, so the single
                // array element can be null.
                return new System.Windows.Forms.Control[] { this._innerControl };
            }
        }

        public bool CanNextDiff
        {
            get
            {
                return false;
            }
        }

        public void NextDiff()
        {
        }

        public bool CanPreviousDiff
        {
            get
            {
                return false;
            }
        }

        public void PreviousDiff()
        {
        }

        public bool CanAcceptBlock
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Toggles between accept and reject; `AcceptSingle` does the same, because the whole
        /// object is handled as one block.
        /// </summary>
        public void AcceptBlock()
        {
            // Every accept member reads only `_compatAcceptAllRadioButton`, so unchecking it
            // counts as `Rejected` whatever the other button shows.
            this._compatAcceptAllRadioButton.Checked = !this._compatAcceptAllRadioButton.Checked;
        }

        public bool CanAcceptSingle
        {
            get
            {
                return true;
            }
        }

        public void AcceptSingle()
        {
            this._compatAcceptAllRadioButton.Checked = !this._compatAcceptAllRadioButton.Checked;
        }

        public bool CanAcceptProperties
        {
            get
            {
                return false;
            }
        }

        public void AcceptProperties()
        {
        }

        public bool CanOpposeChanges
        {
            get
            {
                return false;
            }
        }

        public string LeftLabel
        {
            get
            {
                return string.Empty;
            }
        }

        public string RightLabel
        {
            get
            {
                return string.Empty;
            }
        }

        public bool CanHandleIgnoreWhitespace
        {
            get
            {
                return false;
            }
        }

        public bool CanHandleIgnoreComments
        {
            get
            {
                return false;
            }
        }

        public bool CanHandleIgnoreProperties
        {
            get
            {
                return false;
            }
        }

        public int AdditionsCount
        {
            get
            {
                // An addition reports one addition and no deletions, and `DeletionsCount` mirrors
                // it; `ChangesCount` is always 0.
                return this._bIsAddition ? 1 : 0;
            }
        }

        public int DeletionsCount
        {
            get
            {
                return this._bIsAddition ? 0 : 1;
            }
        }

        public int ChangesCount
        {
            get
            {
                return 0;
            }
        }

        public bool IsDirty()
        {
            // Dirty means the same thing as accepted, since the default state is reject.
            return this._compatAcceptAllRadioButton.Checked;
        }

        /// <summary>
        /// Any value other than `Rejected` checks accept-all, so unexpected values are treated as
        /// accept instead of throwing.
        /// </summary>
        public void SetBlockAcceptState(AcceptState state)
        {
            if (state == AcceptState.Rejected)
            {
                this._compatAcceptNothingRadioButton.Checked = true;
            }
            else
            {
                this._compatAcceptAllRadioButton.Checked = true;
            }
        }

        public void SetSingleAcceptState(AcceptState state)
        {
            this.SetBlockAcceptState(state);
        }

        public DiffDisplayMode CurrentDisplayMode
        {
            get
            {
                // Only the combined-stream mode exists here, so `SetDisplayMode` has nothing to
                // switch.
                return DiffDisplayMode.CombinedStream;
            }
        }

        public DiffDisplayMode SupportedDisplayModes
        {
            get
            {
                return DiffDisplayMode.CombinedStream;
            }
        }

        public void SetDisplayMode(DiffDisplayMode mode)
        {
        }
        ////////////////////////////////////////////////////////////////////////////////

        private void CompatAcceptCheckedChanged(object sender, EventArgs e)
        {
            // Both buttons are wired here. Switching from one to the other changes `Checked` on
            // both, so one user click raises `AcceptStateChanged` twice.
            if (this.AcceptStateChanged != null)
            {
                this.AcceptStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// `base.Dispose` also disposes child controls, including a docked editor control inside
        /// the split container panels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the reject button starts checked, so a new viewer starts as `Rejected`.
        /// Both buttons share one flow panel, which makes them a single radio group, and control
        /// texts and sizes come from the resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddedOrRemovedObjectDiffViewer));
            this._addedLabel = new System.Windows.Forms.Label();
            this._compatibilityModeWrapperPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._noEditorsFoundLabel = new System.Windows.Forms.Label();
            this._removedLabel = new System.Windows.Forms.Label();
            this._compatAcceptAllRadioButton = new System.Windows.Forms.RadioButton();
            this._compatAcceptNothingRadioButton = new System.Windows.Forms.RadioButton();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._compatibilityModeWrapperPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _addedLabel
            // 
            resources.ApplyResources(this._addedLabel, "_addedLabel");
            this._addedLabel.Name = "_addedLabel";
            // 
            // _compatibilityModeWrapperPanel
            // 
            resources.ApplyResources(this._compatibilityModeWrapperPanel, "_compatibilityModeWrapperPanel");
            this._compatibilityModeWrapperPanel.BackColor = System.Drawing.SystemColors.Control;
            this._compatibilityModeWrapperPanel.Controls.Add(this._noEditorsFoundLabel);
            this._compatibilityModeWrapperPanel.Controls.Add(this._addedLabel);
            this._compatibilityModeWrapperPanel.Controls.Add(this._removedLabel);
            this._compatibilityModeWrapperPanel.Controls.Add(this._compatAcceptAllRadioButton);
            this._compatibilityModeWrapperPanel.Controls.Add(this._compatAcceptNothingRadioButton);
            this._compatibilityModeWrapperPanel.Name = "_compatibilityModeWrapperPanel";
            // 
            // _noEditorsFoundLabel
            // 
            resources.ApplyResources(this._noEditorsFoundLabel, "_noEditorsFoundLabel");
            this._noEditorsFoundLabel.BackColor = System.Drawing.Color.Yellow;
            this._noEditorsFoundLabel.Name = "_noEditorsFoundLabel";
            // 
            // _removedLabel
            // 
            resources.ApplyResources(this._removedLabel, "_removedLabel");
            this._removedLabel.Name = "_removedLabel";
            // 
            // _compatAcceptAllRadioButton
            // 
            resources.ApplyResources(this._compatAcceptAllRadioButton, "_compatAcceptAllRadioButton");
            this._compatAcceptAllRadioButton.Name = "_compatAcceptAllRadioButton";
            this._compatAcceptAllRadioButton.UseVisualStyleBackColor = true;
            this._compatAcceptAllRadioButton.CheckedChanged += new System.EventHandler(this.CompatAcceptCheckedChanged);
            // 
            // _compatAcceptNothingRadioButton
            // 
            resources.ApplyResources(this._compatAcceptNothingRadioButton, "_compatAcceptNothingRadioButton");
            this._compatAcceptNothingRadioButton.Checked = true;
            this._compatAcceptNothingRadioButton.Name = "_compatAcceptNothingRadioButton";
            this._compatAcceptNothingRadioButton.TabStop = true;
            this._compatAcceptNothingRadioButton.UseVisualStyleBackColor = true;
            this._compatAcceptNothingRadioButton.CheckedChanged += new System.EventHandler(this.CompatAcceptCheckedChanged);
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            // 
            // AddedOrRemovedObjectDiffViewer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._compatibilityModeWrapperPanel);
            this.Name = "AddedOrRemovedObjectDiffViewer";
            this._compatibilityModeWrapperPanel.ResumeLayout(false);
            this._compatibilityModeWrapperPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
