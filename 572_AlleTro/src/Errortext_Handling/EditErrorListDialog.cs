/*
 * Edits the error entries of one DUT wrapper in a tree table view. Init must run before any
 * handler: it keeps the wrapper, shows its machine module name, builds an ErrorListModel from the
 * wrapper and its template, binds it to the view and adds a node for each existing entry. The add,
 * remove and paste handlers change the wrapper through AddErrorMessage and RemoveErrorMessage.
 * Copy and paste move the selected entries through the clipboard under the "ErrorEntryList"
 * format. Selection changes turn the copy and remove controls on and off.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using Clipboard = System.Windows.Forms.Clipboard;
using DataObject = System.Windows.Forms.DataObject;
using System.Xml.Serialization;
using System.IO;
using PELTELOR.ElreVia.Controls;

namespace AlleTro.Errortext_Handling
{
   	public partial class EditErrorListDialog : Form
	{
		#region Fields

        /// <summary>
        /// Set by Init. Every add, remove and paste handler calls into it, so a handler that fires
        /// before Init fails with a null reference.
        /// </summary>
        private DUTWrapper _dutWrapper;
        private ErrorListModel _model;
        /// <summary>
        /// Taken from the wrapper's TemplateType and given to ErrorEntryFactory.Create, so new
        /// entries are made for this DUT's template.
        /// </summary>
        private Template _template;
        #endregion //Fields

        #region Initialization

        public EditErrorListDialog()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Initializes the dialog with the error entries of the given DUT.
        /// </summary>       
        internal void Init(DUTWrapper dutWrapper)
        {
            _dutWrapper = dutWrapper;
            _tbMachineModule.Text = _dutWrapper.MachineModuleName;
            _template = dutWrapper.TemplateType;
            // The model has to exist and be bound before the loop below, because AddErrorListNode
            // passes each entry to _model.AddNode.
            this._model = new ErrorListModel(_dutWrapper, _template);
            this._treeTableViewErrorList.Model = _model;


            // Init current error entries from dutWrapper 
           
            foreach (IErrorEntry comm in dutWrapper)
            {
                // Enumerating the wrapper yields its current entries, and each one becomes a node.
                AddErrorListNode(comm);
            }

        }

        public DUTWrapper DUTWrapper
        {
            get { return _dutWrapper; }
        }

        /// <summary>
		/// Adds an error entry node to the list.
		/// </summary>
		/// <param name="entry">The error entry.</param>
        internal void AddErrorListNode(IErrorEntry entry)
		{
            // A null entry is rejected here before it reaches the model.
            if (entry == null) {
                throw new ArgumentNullException("entry == null");
            }
			
            _model.AddNode(entry);

		}

        #endregion //Initialization

        private void OnSizeChanged(object sender, System.EventArgs e)
        {
            // Columns are resized only when there are exactly seven. Six get an eighth of the view
            // width and column 4 gets a quarter. For a width of 800 that is 100 each and 200 for
            // column 4. Integer division can leave a few pixels: for 805 the columns sum to 801.
            if ((_treeTableViewErrorList.Columns != null) && (_treeTableViewErrorList.Columns.Count == 7))
            {
                _treeTableViewErrorList.Columns[0].Width = (_treeTableViewErrorList.Width / 8);
                _treeTableViewErrorList.Columns[1].Width = (_treeTableViewErrorList.Width / 8);
                _treeTableViewErrorList.Columns[2].Width = (_treeTableViewErrorList.Width / 8);
                _treeTableViewErrorList.Columns[3].Width = (_treeTableViewErrorList.Width / 8);
                _treeTableViewErrorList.Columns[4].Width = (_treeTableViewErrorList.Width / 4);
                _treeTableViewErrorList.Columns[5].Width = (_treeTableViewErrorList.Width / 8);
                _treeTableViewErrorList.Columns[6].Width = (_treeTableViewErrorList.Width / 8);
            }
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            // Applies the same seven-column split once the window handle exists, so the widths are
            // right before the first resize.
            _treeTableViewErrorList.Columns[0].Width = (_treeTableViewErrorList.Width / 8);
            _treeTableViewErrorList.Columns[1].Width = (_treeTableViewErrorList.Width / 8);
            _treeTableViewErrorList.Columns[2].Width = (_treeTableViewErrorList.Width / 8);
            _treeTableViewErrorList.Columns[3].Width = (_treeTableViewErrorList.Width / 8);
            _treeTableViewErrorList.Columns[4].Width = (_treeTableViewErrorList.Width / 4);
            _treeTableViewErrorList.Columns[5].Width = (_treeTableViewErrorList.Width / 8);
            _treeTableViewErrorList.Columns[6].Width = (_treeTableViewErrorList.Width / 8);

            // The caption and description depend on whether the selected object's name contains
            // the PackML postfix. That choice also picks "alarm" or "error" for the format string.
            if (AlleTroHelper.GetSelectedObject().Name.Contains(RefactoringConstants.PACKML_POSTFIX))
            {
                _groupBoxErrorList.Text = AlleTro.Properties.Resources.AlarmList;
                _descriptionLabel.Text = String.Format(AlleTro.Properties.Resources.ErrorListDescriptionLable,"alarm");
                this.Text = "Edit Alarmlist";
            }
            else
            {
                _groupBoxErrorList.Text = AlleTro.Properties.Resources.ErrorList;
                _descriptionLabel.Text = String.Format(AlleTro.Properties.Resources.ErrorListDescriptionLable,"error");
                this.Text = "Edit Errorlist";
 	        }
        }

        private void OnToolStripButtonClick(object sender, System.EventArgs e)
        {
            // Creates a blank entry for the DUT's template. A null result adds nothing.
            IErrorEntry item = ErrorEntryFactory.Create(_template);
            
            if (item != null)
            {
                try
                {
                    // When the wrapper signals its maximum entry count, the user sees an error
                    // message instead of an exception. Any other exception is rethrown.
                    _dutWrapper.AddErrorMessage(item);
                }
                catch (MaxNumberOfErrorEntriesException ex)
                {

                    APEnvironment.MessageService.Error(ex.Message, "Max Number Of Error Entries");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        private void OnRemoveButtonClick(object sender, System.EventArgs e)
        {
            // Each selected view node is mapped back to its model node, and that node's ErrorEntry
            // is removed from the wrapper.
            foreach (TreeTableViewNode node in _treeTableViewErrorList.SelectedNodes)
            {
                ErrorListTreeTableViewEntry tableViewEntry = node.View.GetModelNode(node) as ErrorListTreeTableViewEntry;
                _dutWrapper.RemoveErrorMessage(tableViewEntry.ErrorEntry);
            }               
        }

        private void AddErrorEntryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu path rejects null event arguments before creating the entry.
            if (e == null) {
                throw new ArgumentNullException("e==null");
            }

            IErrorEntry item = ErrorEntryFactory.Create(_template);
            try
            {
                _dutWrapper.AddErrorMessage(item);
            }
            catch (MaxNumberOfErrorEntriesException ex)
            {

                APEnvironment.MessageService.Error(ex.Message, "Max Number Of Error Entries");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void RemoveErrorEntryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (TreeTableViewNode node in _treeTableViewErrorList.SelectedNodes)
            {
                ErrorListTreeTableViewEntry tableViewEntry = node.View.GetModelNode(node) as ErrorListTreeTableViewEntry;
                _dutWrapper.RemoveErrorMessage(tableViewEntry.ErrorEntry);
            }     
        }

        private void CopyErrorList(ErrorEntryList items) {
            // The clipboard is cleared first, so an old ErrorEntryList cannot be pasted if
            // building the new data object fails.
            Clipboard.Clear();

            if (items == null)
            {
                throw new ArgumentNullException("items == null");
            }
            System.Windows.Forms.IDataObject data = ClipboardHelper.CreateDataObject(items, "ErrorEntryList");
            // Passing true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(data, true);
            ClipboardHelper.ExtractFromRootDataObject(data, "ErrorEntryList");
            // Once something has been copied, paste is enabled in both the toolbar and the context
            // menu.
            _pasteButton.Enabled = _pasteToolStripMenuItem.Enabled = true;
        }

        private void PasteErrorList()
        {
            // Anything on the clipboard that is not an ErrorEntryList under that format name gives
            // null, and paste then does nothing.
            ErrorEntryList entryList = ClipboardHelper.ExtractFromRootDataObject(Clipboard.GetDataObject(), "ErrorEntryList") as ErrorEntryList;
            if (entryList == null)
            {
                return;
            }

            foreach (AbstractErrorEntry error in entryList)
            {
                try
                {
                    _dutWrapper.AddErrorMessage(error);
                }
                catch (MaxNumberOfErrorEntriesException ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "Max Number Of Error Entries");
                    // Pasting stops at the first limit error, and entries added before it stay in
                    // the list. If the wrapper raises it on the third of five pasted entries, the
                    // first two are kept, the message is shown and the last three are skipped.
                    break;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }   
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // With nothing selected, copy and remove are disabled in both the toolbar and the
            // menu. Any selection enables them all. Paste state is not changed here.
            if (_treeTableViewErrorList.SelectedNodes.Count == 0)
            {
                _copyButton.Enabled = _removeButton.Enabled = _copyToolStripMenuItem.Enabled = _removeErrorEntryToolStripMenuItem.Enabled = false;
                return;
            }

            _copyButton.Enabled = _removeButton.Enabled = _copyToolStripMenuItem.Enabled = _removeErrorEntryToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// The menu item and the toolbar button share the same copy and paste helpers, so both
        /// paths behave the same.
        /// </summary>
        private void OnCopyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyErrorList(GetSelectedErrorListNodes());
        }

        private ErrorEntryList GetSelectedErrorListNodes() 
        {
            // Builds a new list of the selected entries cast to AbstractErrorEntry, in the order
            // the view reports the selection.
            ErrorEntryList errorList = new ErrorEntryList();
            foreach (TreeTableViewNode node in _treeTableViewErrorList.SelectedNodes)
            {
                ErrorListTreeTableViewEntry tableViewEntry = node.View.GetModelNode(node) as ErrorListTreeTableViewEntry;
                errorList.Add(tableViewEntry.ErrorEntry as AbstractErrorEntry);
            }
            return errorList;
        }

        private void OnCopyButton_Click(object sender, EventArgs e)
        {
            CopyErrorList(GetSelectedErrorListNodes());
        }

        private void OnPasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PasteErrorList();
        }

        private void OnPasteButton_Click(object sender, EventArgs e)
        {
            PasteErrorList();
        }
    }
}
