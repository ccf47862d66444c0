/*
 * Shows a small button inside an IEC text editor below a smart tag's position and offers the tags'
 * actions in a drop-down menu. Initialize must be called after construction to bind the editor,
 * its inner SynEdControl and a timer and to create the empty provider list. UpdateState asks every
 * registered ISmartTagsProvider for tags at the caret and either places the control under the
 * first tag or hides it. While it is shown, the editor's key-down events drive it: Ctrl+Period
 * opens the menu, Escape hides it, and Space hides it and forces a language model update. Choosing
 * a menu item hides the control and runs that tag's action.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Smart Tags may be offered by this control, that is placed inside the text editor below the smart tag's position. 
	/// </summary>
	public class SmartTagControl : UserControl
	{
		private SynEdControl _synEdControl;
		private IECTextEditor _textEditor;

		private Timer _timer;
		private int _nOffset; //Offset of smart tag execution

		private bool _bIntelliSenseViewOpen;

		private System.ComponentModel.IContainer components = null;
		private Button _button;
		private ContextMenuStrip _contextMenuStrip;
		private ToolTip _toolTip;

		public SmartTagControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must be called before UpdateState or CollectSmartTags; the inner editor is taken from
		/// textEditor.SynEdControl.
		/// </summary>
		public void Initialize(IECTextEditor textEditor, Timer smartTagsTimer, SynEdControl synEdControl)
		{
			_textEditor = textEditor;
			_timer = smartTagsTimer;
			_synEdControl = textEditor.SynEdControl;
			Visible = false;
			_textEditor.Leave += new EventHandler(OnTextEditor_Leave);

			SmartTagProviders = new LList<ISmartTagsProvider>();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			// Removing a handler that is not attached has no effect, so the key handler can be
			// removed here in every case.
			if (_textEditor != null)
			{
				_textEditor.Leave -= new EventHandler(OnTextEditor_Leave);
				_textEditor.KeyDown -= new EventHandler<KeyEventArgs>(SmartTagControl_KeyDown);
			}
		}

		public IList<ISmartTagsProvider> SmartTagProviders { get; set; }

		/// <summary>
		/// Collect all smart tags for the given line and column. 
		/// </summary>
		/// <param name="nPhysicalLine">The physical line to be taken from caret or mouse cursor position</param>
		/// <param name="nCaretPosition">
		/// The caret position to be queried. If there is exactly one selection, its range is passed along as well.
		/// </param>
		public System.Collections.Generic.IList<ISmartTag> CollectSmartTags(int nPhysicalLine, int nCaretPosition)
		{
			System.Collections.Generic.IList<ISmartTag> smartTagList = null;

			// Selection bounds stay -1 unless exactly one selection exists and the caret lies
			// within the buffer.
			int nSelectionStart = -1, nSelectionEnd = -1;
			if (nCaretPosition <= _synEdControl.Buffer.Length && _synEdControl.SelectionCount == 1)
			{
				Selection selection = _synEdControl.Selection[0];
				nSelectionStart = selection.Start;
				nSelectionEnd = selection.End;
			}
			foreach(ISmartTagsProvider provider in SmartTagProviders)
			{
				// A fresh context describing the project, object, document, queried line, caret
				// and selection is built for each provider.
				ISmartTagContext context = new SmartTagContext(
					_textEditor.ProjectHandle, 
					_textEditor.ObjectGuid, 
					_textEditor.GetTextDocument(false), 
					_textEditor.OnlineState,
					_textEditor.IsDeclarationEditor(),
					_synEdControl.Buffer.GetLineStartOffset(nPhysicalLine), 
					_synEdControl.Buffer.GetLineText(nPhysicalLine),
					nCaretPosition, 
					nSelectionStart, 
					nSelectionEnd);
				
				System.Collections.Generic.IList<ISmartTag> il = 
					provider.GetSmartTags(context, _synEdControl);
				if (il != null && il.Count > 0)
				{
					// The list is created only when some provider returns tags, so a null result
					// means no tags at all.
					if (smartTagList == null)
						smartTagList = new LList<ISmartTag>();
					smartTagList.AddRange(il);
				}
			}
			return smartTagList;
		}
				   
		public void UpdateState()
		{
			int nLine = _synEdControl.CaretLine;
			int nCaretPosition = _synEdControl.CaretPosition;

			// IntelliSense was open at the last update and is now closed: force a language model
			// update and delay the smart tag update.
			if (_bIntelliSenseViewOpen && _synEdControl.IntelliSense == null)
			{
				ForceUpdateLanguageModelAndDelaySmartTagUpdate();
			}
			_bIntelliSenseViewOpen = _synEdControl.IntelliSense != null;
 
			System.Collections.Generic.IList<ISmartTag> il = CollectSmartTags(nLine, nCaretPosition);
			if (il != null && il.Count > 0)
			{
				// Only the first tag positions the control and supplies the stored offset.
				ISmartTag provider = il[0]; 
				object coords = _synEdControl.OffsetToXY(provider.Offset);
				if (coords != null)
				{
					Point pt = (Point)coords;
					int height = 25;
					Size = new Size(height, height);
					// The 25 by 25 control sits one line height below the tag's point, shifted by
					// the text area's left edge.
					Location = new Point(pt.X + _synEdControl.TextArea.Left, pt.Y + _synEdControl.TextArea.LineHeight);
					_textEditor.HideToolTip();
					BringToFront();
					Visible = true;
					// Removing before adding keeps exactly one key handler attached however often
					// UpdateState runs.
					_textEditor.KeyDown -= new EventHandler<KeyEventArgs>(SmartTagControl_KeyDown);
					_textEditor.KeyDown += new EventHandler<KeyEventArgs>(SmartTagControl_KeyDown);
					_nOffset = provider.Offset;
					return;
				}
			}
			Visible = false;
		}

		private void OnTextEditor_Leave(object sender, EventArgs e)
		{
			Visible = false;
		}

		private void SmartTagControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (!Visible)
			{
				// A hidden control detaches its key handler on the next key press.
				_textEditor.KeyDown -= new EventHandler<KeyEventArgs>(SmartTagControl_KeyDown);
				return;
			}
			if (e.KeyCode == Keys.OemPeriod && e.Control)
			{
				_button_Click(this, null);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape)
			{
				Visible = false;
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Space)
			{
				ForceUpdateLanguageModelAndDelaySmartTagUpdate();
			}
		}

		private void ForceUpdateLanguageModelAndDelaySmartTagUpdate()
		{
			Visible = false;

			// The timer is stopped while the message indication controller is forced to update,
			// then restarted with a "skip" tag and a 2000 ms interval.
			_timer.Stop();
			_textEditor.MessageIndicationController.ForceUpdate();

			_timer.Tag = "skip";
			_timer.Interval = 2000;
			_timer.Start();
		}
		
		private void _button_Click(object sender, EventArgs e)
		{
			Visible = true;

			// The menu is rebuilt from the tags at the current caret every time it opens.
			_contextMenuStrip.Items.Clear();
			System.Collections.Generic.IList<ISmartTag> il = 
				CollectSmartTags(_synEdControl.CaretLine, _synEdControl.CaretPosition);
			if (il != null)
			{
				foreach (ISmartTag provider in il)
				{
					ToolStripMenuItem menuItem = new ToolStripMenuItem();
					if (provider.Icon != null)
						menuItem.Image = provider.Icon.ToBitmap();
					menuItem.Text = provider.Text;
					menuItem.Tag = provider;
					menuItem.Click += new EventHandler(OnExecuted);
					_contextMenuStrip.Items.Add(menuItem);
				}
			}
			_contextMenuStrip.Show(_button, new Point(0, _button.Height));
		}

		private void OnExecuted(object sender, EventArgs e)
		{
			Visible = false;
			_synEdControl.BringToFront();
			// Only menu items whose Tag is an ISmartTag run an action.
			if (sender is ToolStripMenuItem && (sender as ToolStripMenuItem).Tag is ISmartTag)
				((sender as ToolStripMenuItem).Tag as ISmartTag).ExecuteAction();
		}

		public int Offset 
		{
			get { return _nOffset; }
		}

		private void _contextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			// Closing the menu, with or without a choice, hides the control.
			Visible = false;
		}

		/// <summary>
		/// Dispose 
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows-partial - code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartTagControl));
			this._button = new System.Windows.Forms.Button();
			this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// _button
			// 
			resources.ApplyResources(this._button, "_button");
			this._button.ContextMenuStrip = this._contextMenuStrip;
			this._button.Name = "_button";
			this._button.TabStop = false;
			this._toolTip.SetToolTip(this._button, resources.GetString("_button.ToolTip"));
			this._button.UseVisualStyleBackColor = false;
			this._button.Click += new System.EventHandler(this._button_Click);
			// 
			// _contextMenuStrip
			// 
			this._contextMenuStrip.Name = "_contextMenuStrip";
			resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
			this._contextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this._contextMenuStrip_Closed);
			// 
			// SmartTagControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._button);
			this.Name = "SmartTagControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
