/*
 * Connects the placeholder dialog to its model and writes the user's choices back to the library
 * manager object. Initialize must run first, because it builds the PlaceholderModel2 that every
 * other method reads. It also hands the model to the view listener, sorts the rows by name and
 * enables the Update action only when some placeholder still needs a choice.
 * UpdateUnresolvedUnboundPlaceholder fills those rows with the newest candidate found by name.
 * ApplyChanges validates every changed row before writing any redirection, then reports the
 * changed names to the dialog consumer.
 */
namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.LibManObject;

    internal class PlaceholderController : IPlaceholderViewListener
    {
        private readonly IPlaceholderModelListener _modelListener;

        private PlaceholderModel2 Model { get; set; }

        private IPlaceholderDialogConsumer PlaceholderDialogConsumer { get; set; }

        internal PlaceholderController(IPlaceholderModelListener modelListener) => _modelListener = modelListener;

        /// <summary>
        /// Walks only the root rows of the model, because placeholder nodes are leaves; it yields
        /// the rows whose current redirection differs from their initial one.
        /// </summary>
        private IEnumerable<PlaceholderNode2> ChangedPlaceholderNodes()
        {
            for (int nRootNodeCount = Model.Sentinel.ChildCount, i = 0; i < nRootNodeCount; i++)
            {
                if (Model.Sentinel.GetChild(i) is PlaceholderNode2 plclnd && plclnd.Changed)
                    yield return plclnd;
            }
        }

        public void Initialize(ILibManObject5 lmo, IPlaceholderDialogConsumer placeholderDialogConsumer)
        {
            Model = new PlaceholderModel2(lmo);
            PlaceholderDialogConsumer = placeholderDialogConsumer;
            _modelListener.SetTableModel(Model);
            Model.SortByColumn(0, true);
            // The Update action is enabled only when the model found at least one placeholder with
            // no resolution that is neither optional nor marked not required.
            _modelListener.SetEnabled(EEditorPosition.Update, Model.UnresolvedUnboundPlaceholdersExist);
        }

        public void UpdateUnresolvedUnboundPlaceholder()
        {
            // The list is taken before any node changes, and sorting is held back until the end,
            // so the rows are not reordered while they are being visited.
            var unresolvedUnboundPlaceholders = Model.GetUnresolvedUnboundPlaceholders().ToList();
            foreach (var unresolvedUnboundPlaceholder in unresolvedUnboundPlaceholders)
            {
                var strSuggestedDisplayName = APEnvironment.UnboundPlaceholderService.FindNewestCandidatesForPlaceholderUsingNameOnly(unresolvedUnboundPlaceholder.Name).FirstOrDefault();
                if (string.IsNullOrEmpty(strSuggestedDisplayName))
                {
                    // When no candidate exists, the row keeps no redirection and shows an error
                    // icon with this message as its tooltip.
                    unresolvedUnboundPlaceholder.AssignErrorIcon(string.Format(Strings.NoLibraryWithPlaceholderFound_Error, unresolvedUnboundPlaceholder.Name));
                }
                else
                {
                    // False skips the per-row resort; the single ReSort after the loop orders all
                    // rows at once.
                    unresolvedUnboundPlaceholder.SetRedirection(strSuggestedDisplayName, false);
                }
            }
            Model.ReSort();
            _modelListener.SetEnabled(EEditorPosition.Update, false);
        }

        public void ApplyChanges(out DialogResult dialogResult)
        {
            dialogResult = DialogResult.OK;
            // prepare
            var names = new List<string>();
            foreach (var changed in ChangedPlaceholderNodes())
            {
                names.Add(changed.Name);
                // A reset row has a null redirection and passes this check. Any other redirection
                // must parse as a display name, or the whole apply stops before anything is
                // written.
                if (changed.CurrentRedirection != null && !Common.ParseDisplayName(changed.CurrentRedirection, out string _, out ILibraryVersion _, out string _))
                {
                    string msg = string.Format(Strings.InvalidPlaceholderResolution, changed.Name, changed.CurrentRedirection);
                    APEnvironment.MessageService.Error(msg, "InvalidPlaceholderResolution");
                    // DialogResult.None tells the caller not to close the dialog.
                    dialogResult = DialogResult.None;
                    return;
                }
            }
            // With no changes the result stays OK, and the library manager object is not fetched.
            if (names.Count == 0) return;
            var _lmo = PlaceholderDialogConsumer.GetLibManObject(true);
            if (_lmo == null)
            {
                dialogResult = DialogResult.None;
                return;
            }
            // Null redirections are written too, so a reset row clears its stored redirection.
            var redirection = _lmo.PlaceholderRedirection;
            System.Diagnostics.Debug.Assert(redirection != null);
            // change redirections
            foreach (var changed in ChangedPlaceholderNodes())
                redirection.SetRedirectedPlaceholderResolution(changed.Name, changed.CurrentRedirection);
            // inform
            if (names.Any())
                PlaceholderDialogConsumer.PlaceholdersChanged(names);
        }
    }
}
