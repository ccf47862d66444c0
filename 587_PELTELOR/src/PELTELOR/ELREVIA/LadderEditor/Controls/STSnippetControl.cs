#region Using directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
    /// <summary>
    /// Control to show an ST implemenation within a <see cref="STSnippetEditor">STSnippetEditor</see>.
    /// </summary>
    public class STSnippetControl : UserControl
    {

        private readonly STSnippetEditor _editor; 

        #region CTor

        /// <summary>
        /// Constructor for creating a <see cref="STSnippetControl">STSnippetControl</see>.
        /// </summary>
        /// <param name="guidObject"><see cref="Guid">Identifier</see> of the object for which the <see cref="STSnippetControl">STSnippetControl</see> is to be created.</param>
        /// <param name="implObj">The ST implementation that is shown.</param>
        /// <param name="idGenerator">Generator for Ruuid. Can be used to get the next free Ruuid.</param>
        /// <param name="bLocalizationActive">Globalise first to make namings global available</param>
        public STSnippetControl(Guid guidObject, ISTImplementationObject implObj, IUniqueIdGenerator idGenerator, bool bLocalizationActive)
        {
            // The snippet editor and the text editor are linked both ways: the text editor is
            // initialized with _editor, then _editor with the text editor.
            if (IecTextEditor == null)
            {
                _editor = new STSnippetEditor(guidObject, implObj, idGenerator);
                PELTELOR.ElreVia.IECTextEditor.IIECTextEditor7 newEditor = APEnvironment.CreateIECTextEditor();
                newEditor.Initialize(_editor, null, null, TEXT_DOCUMENT_PROVIDER, MonitoringMode.Online, true);

                _editor.Initialize(newEditor);
                IecTextEditor = newEditor;

                // Disable implicit RETURN helper for all STObjectEditorImpl with Ladder networks
                IecTextEditor.DisableImplicitReturn();
			    ((IEditor)newEditor).Reload();
                // The editor's events are re-raised by this control with itself as sender.
                IecTextEditor.TextChanged += OnTextChanged;
                IecTextEditor.KeyUp += OnSTSnippetControlKeyUp;
                IecTextEditor.KeyDown += OnSTSnippetControlKeyDown;

            }

            // The designer setup runs before the editor control is added to Controls.
            InitializeComponent();
            IecTextEditor.Control.Dock = DockStyle.Fill;

            IecTextEditor.Control.SetBounds(20, 0, IecTextEditor.Control.Bounds.Width, IecTextEditor.Control.Bounds.Height);

            // With a black background, the 1-pixel padding shows as a thin frame around the
            // editor's content.
            IecTextEditor.Control.Padding = new Padding(1);
            IecTextEditor.Control.BackColor = Color.Black;

            Controls.Add(IecTextEditor.Control);
            // Applies the docking now; AutoScroll is turned on only afterwards.
            PerformLayout();
            AutoScroll = true;
        }

        #endregion

		#region methods

		/// <summary>
		/// Gives focus to IEC text editor of the <see cref="STSnippetControl">snippet</see>.
		/// </summary>
		internal void Focus()
		{
			// This hides Control.Focus, so a call made through a Control reference reaches the
			// base method. It falls back to base.Focus when there is no editor, no child control,
			// or a child of another type.
			if (IecTextEditor == null || IecTextEditor.Control.Controls.Count <= 0 || !FocusSynEdControlViaReflection(IecTextEditor.Control.Controls[0]))
				base.Focus();
		}

		internal bool HasIncreasedZoomFactor()
		{
			float zoomFactor;
			// The 1.001 threshold absorbs float rounding: 1.0005 counts as not zoomed, 1.1 as
			// zoomed.
			return IecTextEditor != null &&
			IecTextEditor.Control.Controls.Count > 0 && IsSynEdControlViaReflection(IecTextEditor.Control.Controls[0], out zoomFactor) &&
			zoomFactor > 1.001f;

		}

		/// <summary>
		/// The type is matched by its full name and read by reflection, so no compile-time
		/// reference to it is needed.
		/// </summary>
		private bool IsSynEdControlViaReflection(Control control, out float zoomFactor)
		{
			// zoomFactor stays 1 whenever false is returned.
			zoomFactor = 1;
			if (control == null || control.GetType().FullName != "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
				return false;
			// The cast unboxes, so ZoomFactor must be a float property.
			zoomFactor = (float)control?.GetType().GetProperty("ZoomFactor").GetGetMethod().Invoke(control, null);
			return true;
		}

		/// <summary>
		/// Returns false for null, a control whose type name differs, or no text area to focus.
		/// </summary>
		private bool FocusSynEdControlViaReflection(Control control)
		{
			if (control == null || control.GetType().FullName != "PELTELOR.ElreVia.Controls.Controls.SynEdControl")
				return false;

			// get text area
			object textArea = control?.GetType().GetProperty("TextArea").GetGetMethod().Invoke(control, null);

			// call Focus
			if (textArea != null && textArea.GetType().FullName != "PELTELOR.ElreVia.Controls.Controls.SynEdControl.TextArea")
			{
				textArea.GetType().GetMethod("Focus").Invoke(textArea, null);
				return true;
			}

			return false;
		}

		#endregion
		
        /// <summary>
        /// Gets the underlying <see cref="IIECTextEditor">Ied Text Editor control</see> used for displaying an ST implementation.
        /// </summary>
        internal IIECTextEditor7 IecTextEditor { get; private set; }

        #region Public interface

        /// <summary>
        /// Gets the underlying <see cref="IIECTextEditor">Ied Text Editor control</see> used for displaying an ST implementation.
        /// </summary>
        internal IIECTextEditor Editor
        {
            get { return IecTextEditor; }
        }

        /// <summary>
        /// Sets the <see cref="OnlineState">online state</see> for the <see cref="STSnippetControl">STSnippetControl</see>. 
        /// </summary>
        /// <param name="onlineState">The new <see cref="OnlineState">online state</see>.</param>
        public void SetOnlineState(OnlineState onlineState)
        {
            // If the editor does not implement IHasOnlineMode, the call has no effect.
            IHasOnlineMode hasOnlineMode = IecTextEditor as IHasOnlineMode;
            if (hasOnlineMode != null)
            {
                hasOnlineMode.OnlineState = onlineState;

                // A state with an instance path makes the editor read-only. ReadOnly is never
                // reset here.
                if (onlineState.InstancePath != null)
                    IecTextEditor.ReadOnly = true;
            }
        }

        /// <summary>
        /// The KeyDown, KeyUp and TextChanged events declared below hide the Control events of the
        /// same name. A handler attached through a Control reference does not receive these
        /// forwarded events.
        /// </summary>
        void OnSTSnippetControlKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(sender, e);
        }

        void OnSTSnippetControlKeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(sender, e);
        }
        

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            // With no subscribers nothing is raised.
            KeyDown?.Invoke(this, e);
        }

        void OnKeyUp(object sender, KeyEventArgs e)
        {
            KeyUp?.Invoke(this, e);
        }

        void OnTextChanged(object sender, EventArgs e)
        {
            TextChanged?.Invoke(this, e);
        }

        #endregion

        #region public Props

        /// <summary>
        /// This hides Control.PreferredSize. It returns Size.Empty when there is no editor control.
        /// </summary>
        internal Size PreferredSize
        {
            get
            {
                if (IecTextEditor != null && IecTextEditor.Control != null)
                    return IecTextEditor.Control.Size;
                else
                    return Size.Empty;
            }
        }

        /// <summary>
        /// Gets the ST document of this <see cref="STSnippetControl">STSnippetControl</see>.
        /// </summary>
        public ITextDocument STTextDocument
        {
            get { return _editor.Implementation.TextDocument; }
        }

        /// <summary>
        /// Selects the specified text within the current IExtTextBox.
        /// </summary>
        /// <param name="nSelectionStart">The character position of the first character of the selection.</param>
        /// <param name="nSelectionLength">The length of the selection, in characters.</param>
        internal void Select(int nSelectionStart, int nSelectionLength)
        {
            // Converts a flat document offset into a line id plus a column. For example, a line
            // starting at 120 with nSelectionStart 135 gives column 15. A column that does not fit
            // in a short (above 32767) selects nothing.
            if (IecTextEditor != null && _editor != null)
            {
                int lineByOffset = _editor.Implementation.TextDocument.FindLineByOffset(nSelectionStart);
                long lineId = _editor.Implementation.TextDocument.GetLineId(lineByOffset);
                var lineOffset = _editor.Implementation.TextDocument.GetLineStartOffset(lineByOffset);

                short offsetByLine;
                if (short.TryParse((nSelectionStart - lineOffset).ToString(), out offsetByLine))
                {
                    long position = PositionHelper.CombinePosition(lineId, offsetByLine);
                    IecTextEditor.Select(position, nSelectionLength);

                }
            }
        }

        internal int GetLineByOffset(int nOffset)
        {
            if (_editor != null)
            {
                return _editor.Implementation.TextDocument.FindLineByOffset(nOffset);
            }

            // -1 signals that there is no snippet editor.
            return -1;
        }

        internal short GetLineOffsetByLine(int nLine, short nOffset)
        {
            short offsetByLine;

            if (_editor != null)
            {
                var lineofs = _editor.Implementation.TextDocument.GetLineStartOffset(nLine);
                // Example: line start 100 and nOffset 130 give 30. If the difference does not fit
                // in a short, TryParse yields 0, and 0 is returned.
                short.TryParse((nOffset - lineofs).ToString(), out offsetByLine);

                return offsetByLine;
            }
            return -1;
        }

        /// <summary>
        /// Updated Impl and Text editor
        /// </summary>
        /// <param name="implObj"></param>
        internal void UpdateImplementation(ISTImplementationObject implObj)
        {
            // The new implementation is handed to _editor before the text editor reloads, so the
            // reload shows the new text.
            if (_editor != null)
            {
                _editor.UpdateImplementation(implObj);
                ((IEditor)IecTextEditor).Reload();
            }
        }

		#endregion 

        #region Events

        /// <summary>
        /// Occurs when the <see cref="System.Windows.Forms.Control.Text">Text</see> property value changes.
        /// </summary>
        public event EventHandler<EventArgs> TextChanged;

        /// <summary>
        /// Occurs when a key is pressed while the control has focus.
        /// </summary>
        public event EventHandler<KeyEventArgs> KeyDown;

        /// <summary>
        /// Occurs when a key is released while the control has focus.
        /// </summary>
        public event EventHandler<KeyEventArgs> KeyUp;

        #endregion

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(STSnippetControl));
            this.SuspendLayout();
            // 
            // STSnippetControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "STSnippetControl";
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
        #region Fields

        /// <summary>
        /// A single provider instance is shared by every STSnippetControl.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STSnippetTextDocumentProvider();
        private IContainer components;

        #endregion
    }
}
