/*
 * Shows a modal dialog where the user picks managed libraries in a browser control, and returns
 * what was picked. The form handles only the UI; an AddManagedLibraryController built over the
 * form does the work and reports back through SetEnabled. Both static entry points go through
 * CreateAndShowDialogCommon, which builds the form, switches it to list view in find mode,
 * restores the saved position, shows it modally and always saves its state afterwards. OK or a
 * double-click reads the selection; an empty selection keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    public partial class AddManagedLibraryDialog2 : Form, IAddManagedLibraryModelListener
    {
        private static readonly Guid STATE_GUID = new Guid("{2B1E08F8-7BFA-46D5-91C8-B8C1D2F06C1B}");

        private readonly IAddManagedLibraryViewListener _viewListener;

        /// <summary>
        /// InitializeComponent must run first so that _browserControl exists before it gets its
        /// owner and before the controller is built with this form as its listener.
        /// </summary>
        private AddManagedLibraryDialog2()
        {
            InitializeComponent();

            _browserControl.Owner = this;

            _viewListener = new AddManagedLibraryController(this);
        }

        /// <summary>
        /// Chains to the parameterless constructor so that _viewListener is already set when
        /// Initialize hands it the project, the object and the browser control.
        /// </summary>
        private AddManagedLibraryDialog2(int projectHandle, Guid objectGuid)
           : this()
        {
            _viewListener.Initialize(projectHandle, objectGuid, _browserControl);
        }

        private static IEnumerable<LibrarySelectionInfo> CreateAndShowDialogCommon(IWin32Window owner, int nProjectHandle, Guid objectGuid, bool findDialog)
        {
            // A null owner falls back to the main frame window.
            IWin32Window pOwner = owner ?? APEnvironment.FrameForm;

            using (var dlg = new AddManagedLibraryDialog2(nProjectHandle, objectGuid))
            {
                // Find mode shows the list view at once and changes the title.
                if (findDialog)
                {
                    dlg._browserControl.UpdateFromToolStrip(BrowserControl.AddManagedLibraryBrowserControl.ToolStripAction.ListView);
                    dlg.Text = PELTELOR.ElreVia.LibManEditor.Strings.FindLibrary;
                }

                try
                {
                    // State is restored before showing and stored in the finally block, so it is
                    // saved even if ShowDialog throws.
                    DialogHelper.RestoreStateWithPosition(dlg, STATE_GUID);
                    if (DialogResult.OK != dlg.ShowDialog(pOwner))
                    {
                        return Enumerable.Empty<LibrarySelectionInfo>();
                    }
                    else
                    {
                        // AddResult was filled by ApplyChanges during the OK click or
                        // double-click.
                        return dlg.AddResult;
                    }
                }
                finally
                {
                    DialogHelper.StoreState(dlg, STATE_GUID);
                }
            }
        }

        internal static string[] CreateAndShowDialog(IWin32Window owner, int nProjectHandle, Guid objectGuid)
        {
            // The batch arguments of each selected entry are joined end to end into one flat
            // array.
            return CreateAndShowDialogCommon(owner, nProjectHandle, objectGuid, false)
                .SelectMany(selectinfo => AbstractAddInfo.CreateAddInfo(nProjectHandle, objectGuid, selectinfo).CreateBatchArguments()).ToArray();
        }

        internal static LibrarySelectionInfo[] CreateAndShowFindDialog(IWin32Window owner)
        {
            // Find mode has no project or object, so it passes -1 and Guid.Empty.
            return CreateAndShowDialogCommon(owner, -1, Guid.Empty, true).ToArray();
        }

        private IReadOnlyList<LibrarySelectionInfo> AddResult { get; set; }

        private void OnBrowserControlSelectionChanged(object sender, EventArgs e)
        {
            _viewListener.LibraryBrowserSelectionChanged();
        }

        private void ApplyChanges()
        {
            AddResult = _viewListener.GetSelectionInfo();
            // The OK button has already set DialogResult to OK before this handler runs, so
            // setting None here keeps the dialog open when nothing is selected.
            if (AddResult.Count == 0)
            {
                DialogResult = DialogResult.None;
            }
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        private void OnBrowserControlItemDoubleClick(object sender, EventArgs e)
        {
            // A double-click is not a button click, so OK is set here by hand; ApplyChanges may
            // still reset it to None.
            DialogResult = DialogResult.OK;
            ApplyChanges();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            _viewListener.DiscardChanges();
        }

        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            // Only the OK position is handled; any other position is ignored.
            if (eEditorPosition == EEditorPosition.Ok)
            {
                _okButton.Enabled = bEnable;
            }
        }
    }
}
