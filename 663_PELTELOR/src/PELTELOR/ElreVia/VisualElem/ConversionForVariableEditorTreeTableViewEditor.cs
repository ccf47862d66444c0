using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.VisualElem
{
    //-- ---------------------------------------------
    //-- class ConversionForVariableEditorTreeTableViewEditor
    //-- ---------------------------------------------
    public class ConversionForVariableEditorTreeTableViewEditor : IPropertyViewEditor
	#region "IPropertyViewEditor2 Members"
        , IPropertyViewEditor2
	#endregion
    {
        // Objekt
        private System.Guid _gdObject;
        /// <summary>
        /// Project handle and object identifier select the conversion completion category and the
        /// input assistant context for every edit this instance serves.
        /// </summary>
        private int _nProjectHandle;
        /// ----------------------------------
        /// <summary>
        /// constructor for ConversionForVariableEditor
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// ----------------------------------
        public ConversionForVariableEditorTreeTableViewEditor(int nProjectHandle, System.Guid objectGuid)
        {
            _gdObject = objectGuid;
            _nProjectHandle = nProjectHandle;
        }
        /// ----------------------------------
        /// <summary>
        /// Callback - is called on accepting the edit value
        /// </summary>
        /// <param name="nodeDescription">association between the value of a node and an attribute
        /// Can be use of further attributes itself.</param>
        /// <param name="control">The editor which must create a new control.</param>
        /// <returns>New node value which is set by the view. (null - nothing to do)</returns>
        /// <remarks>
        /// Is called by the Property view when the edit process has to be accepted.
        /// </remarks>
        /// ----------------------------------
        public object AcceptEdit(
            IPropertyViewNodeDescription nodeDescription,
            Control control)
        {
            // The panel built in BeginEdit carries the edited node value in its Tag and the text
            // editor as its first child; both casts depend on that layout.
            VariableWithConversion varc = control.Tag as VariableWithConversion;
            ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;

            if (varc != null && editor != null)
            {
                // The typed text is written back into the same object that was shown, so the node
                // value is changed in place before it is returned.
                varc.Conversion = editor.Text;
                // An empty conversion gives back only the bare variable, so clearing the text
                // drops the conversion wrapper from the node value.
                if (varc.Conversion == string.Empty)
                    return varc.Variable;
                else
                    return varc;
            }

            // Null tells the view there is nothing to set, which happens when the value held no
            // conversion or the first child is not the text editor.
            return null;
        }
        /// ----------------------------------
        /// <summary>
        /// Callback - is called on begin of edit process
        /// </summary>
        /// <param name="nodeDescription">association between the value of a node and an attribute
        /// Can be use of further attributes itself.</param>
        /// <param name="nColumnIndex">Zero based column index. Identifies the tree table row and column.</param>
        /// <param name="cImmediate">Initial immediate sign (keystroke). (Char.MinValue = none / default)</param>
        /// <returns>Control associated with the value. (or null if editing not allowed / implemented)</returns>
        /// <remarks>
        /// This is a part of the callback methode for implementing new tree table view editors.<br></br>
        /// Is called by the property viewer on begin of editing.
        /// </remarks>
        /// ----------------------------------
        public Control BeginEdit(
            IPropertyViewNodeDescription nodeDescription, 
            int nColumnIndex, 
            char cImmediate,
            ref bool bEditComplete)
        {
            if (nodeDescription == null)
            {
                throw new ArgumentNullException("nodeDescription");
            }

            //-- handle from pointer --
            object objHandle = nodeDescription.Value;
            string stConversion = null;
            // The test is against the interface but the cast is to the concrete class, so a value
            // that implements the interface with another class would throw here.
            if (objHandle is IVariableWithConversion)
                stConversion = ((VariableWithConversion)objHandle).Conversion;

            Panel panel = new Panel();
            panel.Bounds = nodeDescription.Bounds;
            // Insetting by one pixel on the left and top keeps the cell border visible around the
            // editor.
            panel.Bounds = new Rectangle(panel.Bounds.X + 1, panel.Bounds.Y + 1, panel.Bounds.Width - 1, panel.Bounds.Height - 1);

            // help button
            Button buttonHelp = new Button();
            buttonHelp.FlatStyle = FlatStyle.Standard;
            buttonHelp.Text = "...";
            buttonHelp.Size = new Size(24, panel.Bounds.Height);
            // The help button sits left of the delete button: for a 200 pixel wide panel it starts
            // at 200 - 48 - 4 = 148, the delete button at 200 - 24 - 2 = 174.
            buttonHelp.Location = new Point(panel.Bounds.Width - 2 * buttonHelp.Size.Width - 4, 0);
            buttonHelp.Font = nodeDescription.Font;
            buttonHelp.Click += OnButtonClick;

            // delete button
            Button buttonDelete = new Button();
            buttonDelete.FlatStyle = FlatStyle.Standard;
            buttonDelete.Image = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.DeleteDynamicArrayNode.ico");
            buttonDelete.Size = new Size(24, panel.Bounds.Height);
            buttonDelete.Location = new Point(panel.Bounds.Width - buttonDelete.Size.Width - 2, 0);
            buttonDelete.Font = nodeDescription.Font;
            buttonDelete.Click += DeleteButton_Click;           
            
            // text editor
            ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();

            editor.InputAssistantCategories = InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject);
            
            editor.BackColor = nodeDescription.BackColor;
            // The editor fills what the two 24 pixel buttons and the 4 pixel margin leave, so it
            // ends at the help button's left edge.
            editor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - buttonHelp.Bounds.Width - buttonDelete.Bounds.Width - 4, panel.Bounds.Height);
            editor.Font = nodeDescription.Font;
            editor.ForeColor = nodeDescription.ForeColor;
            // A keystroke that started the edit replaces the stored conversion; otherwise the
            // stored conversion, or empty text, is shown.
            editor.Text = cImmediate != Char.MinValue ? cImmediate.ToString() : (stConversion != null ? stConversion : string.Empty);
           
            editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);

            // Without a keystroke the whole text is selected for overwriting; after a keystroke
            // the caret goes behind that single character.
            if (cImmediate == Char.MinValue)
                editor.SelectAll();
            else
                editor.Select(1, 0);

            // The button handlers and AcceptEdit find the node value through the panel Tag and the
            // panel through each button Tag.
            panel.Tag = objHandle;
            buttonDelete.Tag = (object)panel;
            buttonHelp.Tag = (object)panel;                      
                       
            // The editor must be added first: every other method reads it back as Controls[0].
            panel.Controls.Add(editor.Control);
            panel.Controls.Add(buttonHelp);
            panel.Controls.Add(buttonDelete);
            return panel;
        }

        /// <summary>
        /// if returns true:
        /// no further user actions required to start editing, 
        /// to start editing childview sets the 
        /// TreeTableViewFlags.ImmedEdit flag and sets the SelectedNode
        /// </summary>
        /// <param name="nodeDescription"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // Editing never starts on a single click; the view needs a further user action.
            return false;
        }
        #region "IPropertyViewEditor2 Members"
        public void DeleteButton_Click(object sender, EventArgs e)
        {
            // The clicked button serves both as dialog owner and as the control whose Tag leads
            // back to the panel.
            PerformDeleteButtonClick(sender as Control, sender as Control);
        }

        public void OnButtonClick(object sender, EventArgs e)
        {
            PerformInsertButtonClick(sender as Control, sender as Control);
        }

		public Control PerformInsertButtonClick(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Control control)
		{
			if (control == null)
			{
				return null;
			}

            // Only the two buttons of the panel built in BeginEdit are expected here; another
            // control without a panel Tag would fail on the next line.
            Panel panel = control.Tag as Panel;

            ISingleLineIECTextEditor editor = panel.Controls[0] as ISingleLineIECTextEditor;
            VariableWithConversion varc = panel.Tag as VariableWithConversion;

            // Without a conversion-carrying value the assistant is not opened, so a plain variable
            // gets a conversion only by typing it.
            if (editor == null || varc == null)
                return null;

			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return null;
			}

			object activeApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

			try
			{
				int nProjectHandle;
				Guid gdContext;
				// The context may name another project than the stored handle; a negative handle
				// falls back to the primary project below.
				InputAssistantUtilities.GetIntellisenseContext(_nProjectHandle, _gdObject, out nProjectHandle, out gdContext);

				IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();

				int nUseProjectHandle = nProjectHandle >= 0 ? nProjectHandle : APEnvironment.Engine.Projects.PrimaryProject.Handle;

                System.Diagnostics.Debug.Assert(inputAssistantService != null);
				string result = inputAssistantService.Invoke(
									InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject),
					                null, null, null, null, null, 
					                nUseProjectHandle,
									gdContext, owner);

				// A null result leaves the text and the stored conversion untouched.
				if (result != null)
				{
					editor.Text = result;
					varc.Conversion = result;
				}
			}
			catch { }

			// Focus returns to the editor whether the assistant succeeded, was cancelled or threw.
			editor.Control.Focus();

			return null;
		}

        public Control PerformDeleteButtonClick(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                return null;
            }
            
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
				return null;
			}

            // Clearing writes empty text both into the stored value and into the editor, so a
            // later AcceptEdit returns the bare variable.
            Panel panel = control.Tag as Panel;

            VariableWithConversion varc = panel.Tag as VariableWithConversion;
            if (varc != null)
                varc.Conversion = string.Empty;

            ISingleLineIECTextEditor editor = panel.Controls[0] as ISingleLineIECTextEditor;

            if (editor != null)
                editor.Text = string.Empty;

            // Focus moves to the panel's parent, leaving the editor that was just emptied.
            if (control.Parent.Parent != null)
                control.Parent.Parent.Focus();

            return panel;
        }
        #endregion
        /// ----------------------------------
        /// <summary>
        /// Set position offset
        /// </summary>
        /// <param name="lPositionOffset">position offset to be set</param>
        /// <param name="control">control</param>
        /// <remarks>
        /// If supports the interface <see cref="PELTELOR.ElreVia.PropertyView.IPropertyViewEditor2">
        /// PELTELOR.ElreVia.PropertyView.IPropertyViewEditor2</see>
        ///</remarks>
        /// ----------------------------------
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int nSelectionStart;
            int nSelectionLength;

            // The single long packs selection start and length; GetPositionOffset produces it with
            // the matching combine call.
            ControlPositionHelper.SplitPosition(lPositionOffset, out nSelectionStart, out nSelectionLength);

            // get handle pointer
            object objHandle = control.Tag;

            ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;

            editor.Select(nSelectionStart, nSelectionLength);
        }
        /// ----------------------------------
        /// <summary>
        /// Get position offset
        /// </summary>
        /// <param name="control">control</param>
        /// <returns>position offset</returns>
        /// <remarks>
        /// If supports the interface <see cref="PELTELOR.ElreVia.PropertyView.IPropertyViewEditor2">
        /// PELTELOR.ElreVia.PropertyView.IPropertyViewEditor2</see>
        ///</remarks>
        /// ----------------------------------
        public long GetPositionOffset(Control control)
        {
			if (control == null)
			{
				// Zero is returned for a missing control, the same value as a selection at start
				// with no length.
				return 0;
			}

            // get handle pointer
            object objHandle = control.Tag;
            ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;

            int nSelectionStart = editor.SelectionStart;
            int nSelectionLength = editor.SelectionLength;

            return ControlPositionHelper.CombinePosition(nSelectionStart, nSelectionLength);
        }
		/// <summary>
		/// Callback for editor which allows retrieval of supported intellisense items.
		/// </summary>
		/// <param name="stAccessPath"></param>
		/// <param name="icons"></param>
		/// <param name="texts"></param>
		/// <param name="descriptions"></param>
		/// <param name="bIncludeKeywordsIfAppropriate"></param>
		private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
            // Completion uses the same conversion category as the input assistant, so both offer
            // the same entries.
            InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory(
				stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate,
				_nProjectHandle, _gdObject, false, InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject));
		}
    } // end class ConversionForVariableEditorTreeTableViewEditor
} // end namespace PELTELOR.ElreVia.VisualElem
