/*
 * Dialog in which the user chooses the content of a template and its position information, and
 * then the target file. OnLoad fills the four checkboxes and the combo box from OptionsHelper. The
 * Create button opens a save dialog, copies that dialog's result into this dialog's DialogResult
 * and closes. On closing with OK after a checkbox change, the choices are written back to
 * OptionsHelper. The Content and PositionInformation properties read OptionsHelper, so callers see
 * the stored options once ShowDialog has returned.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    [AssociatedOnlineHelpTopic(CreateLocalizationTemplateFileCommand.HELP_URL)]	
	public partial class CreateTranslationFileDialog : Form
    {
		#region Member

        /// <summary>
        /// Set by the CheckedChanged handler shared by the four content checkboxes; OnFormClosing
        /// writes options only when it is true.
        /// </summary>
        bool                            _bChanged;
        /// <summary>
        /// Empty until Create is clicked; then it holds the save dialog's FileName, whatever that
        /// dialog's result was.
        /// </summary>
        string                          _stFilename = string.Empty;
        string                          _stFilenameProposal = string.Empty;

        /// <summary>
        /// These indices follow the order of the three combo items: none, first appearance, all.
        /// </summary>
        const int                       POSITIONINFORMATION_NONE  = 0;
        const int                       POSITIONINFORMATION_FIRST = 1;
        const int                       POSITIONINFORMATION_ALL   = 2;

        #endregion

        #region Constructor

        public CreateTranslationFileDialog(string stFilenameProposal)
        {
            InitializeComponent();

            _stFilenameProposal = stFilenameProposal;
        }

        #endregion

        #region Events

        private void OnLoad(object sender, EventArgs e)
        {
            // Each checkbox reflects one flag of the stored content, tested with HasFlag.
            _cbNames.Checked = OptionsHelper.Content.HasFlag(LocalizationContent.Names);
            _cbIdentifiers.Checked = OptionsHelper.Content.HasFlag(LocalizationContent.Identifiers);
            _cbStrings.Checked = OptionsHelper.Content.HasFlag(LocalizationContent.Strings);
            _cbComments.Checked = OptionsHelper.Content.HasFlag(LocalizationContent.Comments);
            _cbPositions.SelectedIndex = PositionInformationToIndex(OptionsHelper.PositionInformation);
        }

        /// <summary>
        /// Only records that something changed; the values themselves are read again on closing.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            _bChanged = true;
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Options are written only when the dialog closes with OK after a recorded change; a
            // cancel leaves them untouched.
            if (_bChanged)
            {
                if (DialogResult == DialogResult.OK)
                {
                    // save content
                    LocalizationContent content = LocalizationContent.None;
                    if (_cbNames.Checked) content |= LocalizationContent.Names;
                    if (_cbIdentifiers.Checked) content |= LocalizationContent.Identifiers;
                    if (_cbStrings.Checked) content |= LocalizationContent.Strings;
                    if (_cbComments.Checked) content |= LocalizationContent.Comments;
                    // If no box is checked the content becomes All, so the stored content is never
                    // None. Example: checking only Strings stores Strings, while clearing all four
                    // stores All.
                    if (content == LocalizationContent.None) content = LocalizationContent.All;
                    OptionsHelper.Content = content;

                    // save position information
                    OptionsHelper.PositionInformation = IndexToPositionInformation(_cbPositions.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Any value other than None or FirstAppereance maps to index 2, the All entry.
        /// </summary>
        private int PositionInformationToIndex(PositionInformation position)
        {
            switch (position)
            {
                case PositionInformation.None: return POSITIONINFORMATION_NONE;
                case PositionInformation.FirstAppereance: return POSITIONINFORMATION_FIRST;
                case PositionInformation.All:
                default: return POSITIONINFORMATION_ALL;
            }
        }

        /// <summary>
        /// Index -1, meaning no selection, or any unexpected index maps to All.
        /// </summary>
        private PositionInformation IndexToPositionInformation(int nIndex)
        {
            switch (nIndex)
            {
                case POSITIONINFORMATION_NONE: return PositionInformation.None;
                case POSITIONINFORMATION_FIRST: return PositionInformation.FirstAppereance;
                case POSITIONINFORMATION_ALL:
                default: return PositionInformation.All;
            }
        }

        private void OnCreateClick(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            Guid fileDialogGuid = new Guid("{3F1AD172-5951-4F83-B7B4-395305C90F25}");

            FileDialogHelper.RestoreState(saveFileDialog, fileDialogGuid);

            // DefaultExt makes the save dialog append .pot when the user types a name without an
            // extension.
            saveFileDialog.DefaultExt = "pot";
            saveFileDialog.Filter = Strings.OFD_POT_Filter;
            saveFileDialog.FileName = _stFilenameProposal;

            // The save dialog's result becomes this dialog's result, so cancelling the file choice
            // cancels the whole dialog. Close then raises FormClosing with that result.
            DialogResult = saveFileDialog.ShowDialog(APEnvironment.FrameForm);
            _stFilename = saveFileDialog.FileName;

            FileDialogHelper.StoreState(saveFileDialog, fileDialogGuid);

            Close();
        }

        #endregion

        #region Properties

        public string FileName
        {
            get { return _stFilename; }
        }

        /// <summary>
        /// Comes from OptionsHelper rather than the checkboxes, so it reflects the user's choices
        /// only after OnFormClosing has saved them.
        /// </summary>
        public LocalizationContent Content
        {
            get { return OptionsHelper.Content; }
        }

        public PositionInformation PositionInformation
        {
            get { return OptionsHelper.PositionInformation; }
        }

        #endregion
	}
}
