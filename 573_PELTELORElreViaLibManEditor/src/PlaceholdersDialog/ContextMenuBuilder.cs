/*
 * Builds and shows a drop-down menu under the placeholder resolution cell (column 1) when the user
 * left-clicks a row that is already selected. The mouse handling is split into two calls on the
 * one shared Instance. PrepareShowContextMenu arms a flag, and ShowContextMenu consumes it,
 * re-checks the cell, asks the PlaceholderNode2 for its PlaceholderNode2Actions and fills the menu
 * from them. Each menu item's Click handler writes straight back to the node through
 * SetRedirection or ResetRedirection. The node then raises the model change that refreshes the
 * view.
 */
namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Controls.Common;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;

    /// <summary>
    /// Constructs the popup window when right-clicking on certain fields.
    /// </summary>
    internal class ContextMenuBuilder
    {
        private ContextMenuBuilder()
        {
        }

        /// <summary>
        /// Single shared instance, so the arming flag is shared by every view that routes its mouse
        /// events through it.
        /// </summary>
        internal static ContextMenuBuilder Instance { get; } = new ContextMenuBuilder();

        /// <summary>
        /// Armed only by PrepareShowContextMenu and cleared by every ShowContextMenu call that gets
        /// past the button check, so one armed click opens at most one menu.
        /// </summary>
        private bool _lookingForwardForContextMenu;
        /// <summary>
        /// Guards against building a second menu while one is being built; it is cleared in the
        /// finally block whatever happens.
        /// </summary>
        private bool _inContextMenu;

        /// <summary>
        /// Determines whether the right-clicked field qualifies for the "context-menu" and prepares for it.
        /// This call must be followed by a <c>ShowContextMenu</c> call.
        /// </summary>
        internal void PrepareShowContextMenu(TreeTableView _treeTableView, MouseEventArgs e)
        {
            // Disarmed first, so every early return below leaves the next ShowContextMenu call
            // doing nothing.
            _lookingForwardForContextMenu = false;
            if (e.Button != MouseButtons.Left)
                return;
            var node = _treeTableView.GetNodeAt(e.X, e.Y, out int nColumn);
            if (node == null || nColumn != 1)
                return;
            // Taking the selection state before the click is handled means a click that first
            // selects the row does not arm the menu; only a second click on the selected row does.
            _lookingForwardForContextMenu = node.Selected;
        }

        /// <summary>
        /// Shows the "context menu" if appropriate.
        /// </summary>
        internal void ShowContextMenu(Form form, TreeTableView _treeTableView, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            // only open if it's known that it's not the first click when the form window gains focus.
            if (!_lookingForwardForContextMenu)
                return;
            // Consumed before the remaining checks, so a failed check still needs a fresh
            // PrepareShowContextMenu before the next attempt.
            _lookingForwardForContextMenu = false;

            var node = _treeTableView.GetNodeAt(e.X, e.Y, out int nColumn);
            // Checked again because the pointer may have moved to another cell or row since
            // PrepareShowContextMenu.
            if (node == null || !node.Selected || nColumn != 1)
                return;

            // Rows whose model node is not a PlaceholderNode2 get no menu.
            if (!(_treeTableView.GetModelNode(node) is PlaceholderNode2 modelNode))
                return;

            var actions = modelNode.GetActions();
            if (actions == null)
                return;

            // An empty actions object still yields a menu with at least the browse item, because
            // GetActions never returns null and only a null result stops here.
            if (_inContextMenu)
                return;

            try
            {
                // The bold, underlined caption font is disposed when the menu closes, because the
                // menu items use it while the menu is shown.
                var captionFont = new Font(form.Font, FontStyle.Bold | FontStyle.Underline);
                {
                    _inContextMenu = true;

                    // Item order is: the reset item and a separator, then an other-versions
                    // caption with its versions and a separator, then a candidates caption with
                    // its candidates, and last the browse item. Each group is left out when its
                    // data is missing.
                    var contextMenu = new ContextMenuStrip();
                    contextMenu.Closed += (s, ea) => captionFont.Dispose();
                    AddResetMenuItem(modelNode, actions, contextMenu);
                    AddOtherVersionsMenuItems(modelNode, actions, captionFont, contextMenu);
                    AddCandidatesMenuItems(modelNode, actions, captionFont, contextMenu);
                    AddBrowseLibraryMenuItem(form, modelNode, contextMenu);

                    // Opens the menu one pixel below the bottom-left corner of the clicked cell,
                    // in view coordinates.
                    var rect = node.GetBounds(nColumn, CellBoundsPortion.Cell);
                    contextMenu.Renderer = new ProfessionalToolStripRenderer();
                    contextMenu.Show(_treeTableView, new Point(rect.Left, rect.Bottom + 1));
                }
            }
            finally
            {
                // Cleared even when building or showing the menu throws, so a failure cannot block
                // later menus.
                _inContextMenu = false;
            }
        }

        /// <summary>
        /// Contribute the "Other Library ..." field to the context menu.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object,System.Object)", Justification = "Will be removed with eifon253975")]
        static void AddBrowseLibraryMenuItem(Form form, PlaceholderNode2 modelNode, ContextMenuStrip contextMenu)
        {
            // Always added, so there is a way to pick any library even when the node offers no
            // reset, versions or candidates.
            var singleRedirection = new ToolStripMenuItem();
            singleRedirection.Text = Strings.OtherLibrary;
            singleRedirection.Click += (s, ea) =>
            {
                var dlg = new AddLibraryWithoutPlaceholderDialog();
                dlg.Initialize(Strings.BrowseResolutionCaption, false, -1, Guid.Empty);
                if (dlg.ShowDialog(form) == DialogResult.OK)
                {
                    // Only the first selected library is used; the dialog is expected to return at
                    // least one entry when it reports OK.
                    var mangedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(dlg.SelectedLibraries[0], out _);
                    bool bPlaceHolderMismatch = false;
                    if (mangedLibrary != null && mangedLibrary.ProjectInfo != null)
                    {
                        string stLibPlaceholder = mangedLibrary.ProjectInfo.GetValue("Placeholder") as string;
                        // A mismatch exists only when the library is found and declares a
                        // placeholder name different from this node's name. A library with no such
                        // value, or one the manager cannot find, is accepted without asking.
                        if (stLibPlaceholder != null && stLibPlaceholder != modelNode.Name)
                        {
                            bPlaceHolderMismatch = true;
                        }
                    }
                    if (bPlaceHolderMismatch)
                    {
                        string stMessage = String.Format(Strings.WarnPlaceholderMismatch, modelNode.Name); 
                        // The prompt defaults to No, and answering No leaves the redirection
                        // unchanged.
                        PromptResult result = APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.No, "WarnPlaceholderMismatch", new object[] { modelNode.Name });
                        if (result == PromptResult.No)
                            return;
                    }
                    modelNode.SetRedirection(dlg.SelectedLibraries[0]);
                }
            };
            contextMenu.Items.Add(singleRedirection);
        }

        /// <summary>
        /// Contribute the "Possible Resolutions" fields to the context menu.
        /// </summary>
        static void AddCandidatesMenuItems(PlaceholderNode2 modelNode, PlaceholderNode2Actions actions, Font captionFont, ContextMenuStrip contextMenu)
        {
            // The caption item is disabled, so it only labels the group and cannot be clicked.
            if (actions.Candidates != null && actions.Candidates.Length > 0)
            {
                var titleItem = new ToolStripMenuItem();
                titleItem.Text = string.Format(Strings.PossibleResolutionsFor, modelNode.Name);
                titleItem.Font = captionFont;
                titleItem.Enabled = false;
                contextMenu.Items.Add(titleItem);

                foreach (string candidate in actions.Candidates)
                {
                    var otherRedirect = new ToolStripMenuItem();
                    otherRedirect.Text = candidate;
                    // The Click handler reads the name back from the clicked item's Tag rather
                    // than from the loop variable.
                    otherRedirect.Tag = candidate;
                    otherRedirect.Click += (s, ea) =>
                    {
                        var menuItem = s as ToolStripMenuItem;
                        string displayName = menuItem?.Tag as string;
                        if (displayName != null)
                        {
                            modelNode.SetRedirection(displayName);
                        }
                    };
                    contextMenu.Items.Add(otherRedirect);
                }
            }
        }

        /// <summary>
        /// Contribute the "OtherVersions" field to the context menu.
        /// </summary>
        static void AddOtherVersionsMenuItems(PlaceholderNode2 modelNode, PlaceholderNode2Actions actions, Font captionFont, ContextMenuStrip contextMenu)
        {
            // The versions arrive already sorted newest first from
            // PlaceholderNode2.CollectAllVersionsOfCurrentResolution and are listed in that order.
            if (actions.OtherVersions != null && actions.OtherVersions.Length > 0)
            {
                var titleItem = new ToolStripMenuItem();
                titleItem.Text = string.Format(Strings.OtherVersionsOf, actions.Title);
                titleItem.Font = captionFont;
                titleItem.Enabled = false;
                contextMenu.Items.Add(titleItem);

                foreach (var otherVersion in actions.OtherVersions)
                {
                    var otherRedirect = new ToolStripMenuItem();
                    otherRedirect.Text = otherVersion.ToString();
                    otherRedirect.Tag = otherVersion;
                    otherRedirect.Click += (s, ea) =>
                    {
                        var menuItem = s as ToolStripMenuItem;
                        var version = menuItem?.Tag as Version;
                        if (version != null)
                        {
                            string displayName = $"{actions.Title}, {version} ({actions.Company})";
                            modelNode.SetRedirection(displayName);
                        }
                    };
                    contextMenu.Items.Add(otherRedirect);
                }
                {
                    // The separator divides the versions from the candidates and browse items that
                    // follow.
                    var sep = new ToolStripSeparator();
                    contextMenu.Items.Add(sep);
                }
            }
        }

        /// <summary>
        /// Contribute the "ResetTo" field to the context menu.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object)", Justification = "Will be removed with eifon253975")]
        static void AddResetMenuItem(PlaceholderNode2 modelNode, PlaceholderNode2Actions actions, ContextMenuStrip contextMenu)
        {
            // A null Reset means GetActions found no value to return to, so neither the item nor
            // its separator is added.
            if (actions.Reset != null)
            {
                var itemReset = new ToolStripMenuItem();
                itemReset.Text = String.Format(Strings.ResetToDefault, actions.Reset);
                itemReset.Click += (s, ea) =>
                {
                    // Clears only the user's redirection; the node then falls back to its
                    // resolution without redirection.
                    modelNode.ResetRedirection();
                };
                contextMenu.Items.Add(itemReset);

                var sep = new ToolStripSeparator();
                contextMenu.Items.Add(sep);
            }
        }
    }
}
