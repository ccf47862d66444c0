/*
 * A cell editor for a variable in the hierarchical properties tree. BeginEdit builds a panel with
 * a single-line IEC text editor on the left and a 24-pixel "..." button on the right. The panel
 * and the button both keep the text editor in their Tag, which is how the button handler and
 * AcceptEdit find it again. Completion and the button's input assistant both ask GetCategories
 * with the project handle and object guid given to the constructor. While the edit is open, every
 * text change checks the text against the entry of the row that BeginEdit stored in _node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Cell editor for a variable of the hierarchical properties: a single line IEC text field with completion from
    /// the input assistant's categories and a "..." button that opens the input assistant; the typed variable is
    /// checked against the edited row's entry while the edit is open.
    /// </summary>
    internal class InputAssistantTextBoxTreeTableViewEditor : InputAssistantTargetBase, ITreeTableViewEditor
    {
        protected int _nProjectHandle;
        protected Guid _gdObject;
        /// <summary>
        /// This is replaced by each BeginEdit. While it is null, or has no entry, UpdateErrors does
        /// nothing.
        /// </summary>
        protected PropertyNode _node;

        internal InputAssistantTextBoxTreeTableViewEditor(int nProjectHandle, Guid objectGuid, bool bAllowConstants, ErrorProviderPositionConfiguration errorProvider)
            : base(errorProvider)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            // The constants flag is kept in the inherited field rather than in this class.
            _bAllowConstants = bAllowConstants;
        }

        protected int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        protected Guid GuidObject
        {
            get { return _gdObject; }
        }

        /// <summary>
        /// When cImmediate is not zero, the edit was started by a typed character. The text then
        /// becomes that character with the caret after it (for example 'x' gives "x" with the caret
        /// at 1). Otherwise the cell's current text is shown and all of it is selected.
        /// </summary>
        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TreeTableView view = node.View;
            _node = view.GetModelNode(node) as PropertyNode;

            var panel = new Panel();
            // The panel fills the cell's content area. The button and the editor share it side by
            // side.
            panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContents);

            var btn = new Button();
            btn.FlatStyle = FlatStyle.Standard;
            btn.Text = "...";
            btn.Size = new Size(24, panel.Bounds.Height);
            // The button sits at the right edge. For a cell 200 pixels wide it starts at x = 176,
            // and the editor below gets the remaining 176 pixels.
            btn.Location = new Point(panel.Bounds.Width - btn.Size.Width, 0);
            btn.Font = view.Font;
            btn.Click += OnButtonClick;

            ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
            editor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - btn.Bounds.Width, panel.Bounds.Height);
            editor.Font = view.Font;
            editor.ForeColor = view.ForeColor;
            // A cell value that is not a string becomes null here and is shown as empty text.
            string stValue = node.CellValues[nColumnIndex] as string;
            editor.Text = (cImmediate == 0) ? (stValue ?? string.Empty) : cImmediate.ToString();
            editor.SetIntelliSenseItemsCallback(GeneralIntellisenseCallbackHelper);
            if (cImmediate == 0)
                editor.SelectAll();
            else
                editor.Select(1, 0);
            // The errors are checked again on each keystroke, against the panel, so they follow
            // the text as it is typed.
            editor.Control.TextChanged += (sender, e) => UpdateErrors(panel);

            panel.Tag = editor;
            btn.Tag = editor;
            // The panel is what the view gets back, so focus given to it is passed on to the text
            // field.
            panel.GotFocus += (sender, e) => editor.Control.Focus();
            panel.Controls.Add(editor.Control);
            panel.Controls.Add(btn);
            // The errors are checked once before the panel is shown, so the initial text is
            // validated too.
            UpdateErrors(panel);
            return panel;
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            // The sender is the button, whose Tag holds the text editor set up in BeginEdit.
            var editor = ((Control)sender).Tag as ISingleLineIECTextEditor;
            if (editor == null)
                return;
            string stResult = APEnvironment.CreateInputAssistantService().Invoke(GetCategories(), null, null, null, null, null, _nProjectHandle, _gdObject, (Control)sender);
            // If the input assistant returns null, the typed text is left unchanged.
            if (stResult != null)
                editor.Text = stResult;
            editor.Control.Focus();
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The control here is the panel from BeginEdit. If its Tag holds no text editor, null
            // is returned.
            var editor = control.Tag as ISingleLineIECTextEditor;
            return editor != null ? editor.Text : null;
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>The completion of the typed access path from the editor's categories.</summary>
        protected virtual void GeneralIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // The typed access path is not used: the list is the same whatever has been typed, and
            // each name appears only once.
            bIncludeKeywordsIfAppropriate = true;
            InputAssistantUtilities.GetIntellisenseCallbackHelperOutput(GetCategories(), _nProjectHandle, _gdObject, out icons, out texts, out descriptions);
        }

        /// <summary>Checks the typed variable against the edited row's entry.</summary>
        protected virtual void UpdateErrors(Control control)
        {
            if (control == null || _node == null || _node.Entry == null)
                return;
            // The error helper is pointed at the control before it checks, so the error shows on
            // the panel being edited.
            _errorProviderHelper.SetControl(control);
            _errorProviderHelper.UpdateErrors(_nProjectHandle, _gdObject, control, _node.Entry, CheckTypes.VariableName);
        }
    }
}
