/*
 * Edits one language name in a text box, with a button that opens an input assistant listing the
 * languages found in the primary project and in its libraries. InitializeBounds fits the text box
 * and button into a given node rectangle. SetPositionOffset and GetPositionOffset turn the text
 * box selection into one packed long and back, using ControlPositionHelper.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Input Action Control class implementation for the settings of new language.
    /// </summary>
	public class ChangeLanguageInputActionControl : UserControl, IInputActionControl
	{
		private Label label1;
		private TextBox _tbVar;
		private Button _btnInputAssistant;

		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeLanguageInputActionControl));
            this.label1 = new System.Windows.Forms.Label();
            this._tbVar = new System.Windows.Forms.TextBox();
            this._btnInputAssistant = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbVar
            // 
            resources.ApplyResources(this._tbVar, "_tbVar");
            this._tbVar.Name = "_tbVar";
            // 
            // _btnInputAssistant
            // 
            resources.ApplyResources(this._btnInputAssistant, "_btnInputAssistant");
            this._btnInputAssistant.Name = "_btnInputAssistant";
            this._btnInputAssistant.Click += new System.EventHandler(this._btnInputAssistant_Click);
            // 
            // ChangeLanguageInputActionControl
            // 
            this.Controls.Add(this._btnInputAssistant);
            this.Controls.Add(this._tbVar);
            this.Controls.Add(this.label1);
            this.Name = "ChangeLanguageInputActionControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		public ChangeLanguageInputActionControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The assistant is shown with two categories, one for project languages and one for
		/// library languages; a null result leaves the current text unchanged.
		/// </summary>
		private void _btnInputAssistant_Click(object sender, EventArgs e)
		{
			IInputAssistantService service = APEnvironment.CreateInputAssistantService();

			IInputAssistantCategory[] categoryArray = new IInputAssistantCategory[] 
				{ APEnvironment.CreateAvailableLanguagesInProjectInputAssistantCategory(), APEnvironment.CreateAvailableLanguagesInLibrariesInputAssistantCategory() };

			String text = service.Invoke(categoryArray, null, null, null, null, null,
				APEnvironment.Engine.Projects.PrimaryProject.Handle, System.Guid.Empty, this);
			if (text != null)
				_tbVar.Text = text;
		}

		/// <summary>
		/// Gets or sets the name of the new language.
		/// </summary>
		public String Language
		{
			get { return _tbVar.Text; }
			set { _tbVar.Text = value; }
		}

		/// <summary>
		/// Überschreibung von IInputActionControl.
		/// Initialisiert die Subcontrols
		/// </summary>
		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			// The label is taken out so that only the text box and the button share the node area.
			this.Controls.Remove(label1);

			this.Bounds = nodeBounds;

			// The button keeps a fixed width of 24 and sits at the right edge, and the text box
			// gets the rest. For example, a node 200 wide puts the button at x = 176 and makes the
			// text box 176 wide.
			_btnInputAssistant.Size = new Size(24, nodeBounds.Height);
			_btnInputAssistant.Location = new Point(nodeBounds.Width - _btnInputAssistant.Size.Width, 0);

			_tbVar.Bounds = new Rectangle(0,0,nodeBounds.Width - _btnInputAssistant.Bounds.Width,nodeBounds.Height);
		}

		/// <summary>
		/// Überschreibung von IInputActionControl.
		/// Setzt das Text-Feld und dessen Cursor an die gewünschte Position
		/// </summary>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			int selStart;
			int length;
			ControlPositionHelper.SplitPosition(lPositionOffset, out selStart, out length);

			// The user control is focused first and then the text box, so the selection below is
			// applied in the text box.
			Focus();

			_tbVar.Focus();
			_tbVar.Select(selStart,length);
		}

		/// <summary>
		/// Überschreibung von IInputActionControl.
		/// Liefert die Cursor-Position des Text-Felds
		/// </summary>
		public long GetPositionOffset(Control control)
		{
			// The result is the same packed form that SetPositionOffset splits again, so the two
			// calls round-trip a selection.
			int selStart = _tbVar.SelectionStart;
			int length = _tbVar.SelectionLength;

			return ControlPositionHelper.CombinePosition(selStart, length);
		}

	}
}
