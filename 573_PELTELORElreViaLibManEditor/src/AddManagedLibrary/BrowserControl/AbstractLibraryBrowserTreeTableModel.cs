/*
 * Base for the tree models of the library browser. It sets up two columns: column 0 uses the
 * highlighting primary renderer, column 1 shows plain text. It keeps the filter and blacklist
 * callbacks and the begin/end update hooks. It also builds the filtered library set: one entry per
 * title and company, resolved through the library manager and checked by both callbacks.
 * Subclasses build their nodes from that set and supply timer and cancel handling.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    internal abstract class AbstractLibraryBrowserTreeTableModel : AbstractTreeTableModel
    {
        internal abstract void HandleTimerTick();
        internal abstract void Cancel();

        protected FilterCallback FilterCallback { get; private set; }
        protected BlacklistCallback BlacklistCallback { get; private set; }

        private readonly Action _beginUpdateAction;
        private readonly Action _endUpdateAction;

        /// <summary>
        /// The column order is fixed: SetHighlightText and the nodes' GetValue both treat index 0
        /// as the primary column and index 1 as the secondary one.
        /// </summary>
        protected AbstractLibraryBrowserTreeTableModel(string primaryColumnHeaderText, string secondaryColumnHeaderText, FilterCallback filterCallback, BlacklistCallback blacklistCallback, Action beginUpdateAction, Action endUpdateAction)
        {
            UnderlyingModel.AddColumn(primaryColumnHeaderText, HorizontalAlignment.Left, LibraryBrowserPrimaryNodeDataRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(secondaryColumnHeaderText, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            FilterCallback = filterCallback;
            BlacklistCallback = blacklistCallback;
            _beginUpdateAction = beginUpdateAction;
            _endUpdateAction = endUpdateAction;
        }

        protected void BeginUpdate()
        {
            // Both update actions may be null; the calls then do nothing.
            _beginUpdateAction?.Invoke();
        }

        protected void EndUpdate()
        {
            _endUpdateAction?.Invoke();
        }

        internal void SetHighlightText(string text)
        {
            // The highlight text is set only if column 0 still uses the primary renderer;
            // otherwise the call does nothing.
            LibraryBrowserPrimaryNodeDataRenderer renderer = UnderlyingModel.GetColumnRenderer(0) as LibraryBrowserPrimaryNodeDataRenderer;
            if (renderer != null)
            {
                renderer.HighlightText = text;
            }
        }

        protected IEnumerable<IManagedLibrary> GetFilteredLibrarySet()
        {
            // The dictionary is keyed by the wildcard query, so several versions of one library
            // become a single entry.
            LDictionary<string, IManagedLibrary> libraries = new LDictionary<string, IManagedLibrary>();
            foreach (IManagedLibrary library in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
            {
                GetFilteredLibrarySet(library, libraries);
            }
            return libraries.Values;
        }

        private void GetFilteredLibrarySet(IManagedLibrary library, LDictionary<string, IManagedLibrary> libraries)
        {
            if (FilterCallback != null
                && !FilterCallback(library))
            {
                return;
            }

            string title;
            ILibraryVersion version;
            string company;
            // Libraries whose display name cannot be parsed are skipped.
            if (!Common.ParseDisplayName(library.DisplayName, out title, out version, out company))
            {
                return;
            }

            // For example, title "Foo" and company "Acme" give "Foo, * (Acme)". The blacklist is
            // asked about this query before the lookup.
            string query = title + ", " + "*" + " (" + company + ")";
            if (BlacklistCallback != null
                && !BlacklistCallback(query))
            {
                return;
            }
            // Once a title and company has been stored, later versions of the same library are
            // skipped.
            if (libraries.ContainsKey(query))
            {
                return;
            }

            IManagedLibraryRepository repository;
            // The kept entry is whatever the manager resolves the wildcard query to, which need
            // not be the library being iterated.
            IManagedLibrary findResult = APEnvironment.ManagedLibraryMgr.FindLibrary(query, out repository);
            if (findResult != null)
            {
                // If the resolved library is rejected, nothing is stored, so the query is tried
                // again for every later version of the same title and company.
                if (BlacklistCallback != null
                    && !BlacklistCallback(findResult.DisplayName))
                {
                    return;
                }
                libraries[query] = findResult;
            }
        }
    }
}
