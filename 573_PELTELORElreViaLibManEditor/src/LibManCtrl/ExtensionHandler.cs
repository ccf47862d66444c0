/*
 * Loads the library manager editor extensions for a host control and gives each extension page its
 * own tab. CreateExtensions must run first; until then, Reload, Save and Select do nothing. If any
 * page exists, the host's current controls move into a first "Libraries" tab whose Tag is null,
 * and each page gets a tab whose Tag is that page. The host then holds only the TabControl at
 * index 0, which the selection properties look up to map between tabs and pages. Each tab change
 * is reported to the host's view listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    internal class ExtensionHandler
    {
        readonly LibManControl _host;
        internal ExtensionHandler(LibManControl host)
        {
            _host = host;
        }
        internal void Reload()
        {
            if (_extensions != null)
            {
                foreach (var ext in _extensions)
                {
                    ext.Reload();
                }
            }
        }
        /// <summary>
        /// Stays null until CreateExtensions runs.
        /// </summary>
        IEnumerable<ILibManEditorExtension> _extensions;
        internal void CreateExtensions()
        {
            _extensions = APEnvironment.CreateLibManEditorExtensions();
            LList<ILibManEditorExtensionPage> extensionPages = new LList<ILibManEditorExtensionPage>();
            foreach (var extension in _extensions)
            {
                extension.Initialize(_host);
                var eps = extension.Pages;
                // An extension with null Pages is still initialized and saved, but it adds no tab.
                if (eps != null)
                {
                    extensionPages.AddRange(eps);
                }
            }
            // With no pages, the host layout stays as it is, and SelectedExtensionPage always
            // returns null.
            if (extensionPages.Count > 0)
            {
                TabControl tc = new TabControl();
                TabPage lmTp = new TabPage(Strings.Libraries) { Tag = null };
                tc.TabPages.Add(lmTp);
                // RemoveAt(i--) keeps i at 0, so the loop moves every control. With 3 controls, i
                // goes 0, back to -1, then 0 again, while Count drops 3, 2, 1, 0.
                for (int i = 0; i < _host.Controls.Count; ++i)
                {
                    var c = _host.Controls[i];
                    _host.Controls.RemoveAt(i--);
                    lmTp.Controls.Add(c);
                }
                tc.Dock = DockStyle.Fill;
                // The TabControl is added only after the old controls are moved out, so it is not
                // moved into its own tab.
                _host.Controls.Add(tc);
                tc.SelectedIndexChanged += OnTabControl_SelectedIndexChanged;
                foreach (var ep in extensionPages)
                {
                    // The Tag links this tab to its page, and the selection properties rely on
                    // that link.
                    TabPage epTp = new TabPage(ep.Caption) { Tag = ep };
                    var epCloned = ep.Control;
                    epCloned.Dock = DockStyle.Fill;
                    epTp.Controls.Add(epCloned);
                    tc.TabPages.Add(epTp);
                }
            }
        }
        public void Save(bool bCommit)
        {
            if (_extensions != null)
            {
                foreach (var extension in _extensions)
                {
                    extension.Save(bCommit);
                }
            }
        }
        internal bool GetSelection(out long nPosition, out int nLength)
        {
            // These defaults are what the caller gets when the method returns false.
            nPosition = -1;
            nLength = 0;
            // The Libraries tab, with its null Tag, and pages that are not
            // ILibManEditorExtensionPage2 report no selection.
            if (SelectedExtensionPage is ILibManEditorExtensionPage2 elep2)
            {
                elep2.GetSelection(out nPosition, out nLength);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The first page that claims the range wins, searched in extension order and then page
        /// order.
        /// </summary>
        internal bool Select(int nLength, long nLibraryId)
        {
            if (_extensions != null)
            {
                foreach (var ext in _extensions)
                {
                    var pages = ext.Pages;
                    if (pages == null)
                    {
                        continue;
                    }
                    foreach (var elep2 in pages.OfType<ILibManEditorExtensionPage2>())
                    {
                        if (elep2.ContainsRange(nLibraryId, nLength))
                        {
                            // The tab is switched before the page is asked to select the range.
                            SelectedExtensionPageIdentifier = elep2.Identifier;
                            elep2.Select(nLibraryId, nLength);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal string SelectedExtensionPageIdentifier
        {
            get
            {
                return SelectedExtensionPage?.Identifier;
            }
            set
            {
                if (_host.Controls.Count > 0 &&
                    _host.Controls[0] is TabControl tc)
                {
                    foreach (TabPage tcp in tc.TabPages)
                    {
                        // Because && binds tighter than ||, this matches a page with an equal
                        // Identifier, or the Libraries tab when value is null. If nothing matches,
                        // the selected tab stays the same.
                        if (tcp.Tag is ILibManEditorExtensionPage elep &&
                            elep.Identifier == value ||
                            tcp.Tag == null && value == null)
                        {
                            tc.SelectedTab = tcp;
                            return;
                        }
                    }
                }
            }
        }
        ILibManEditorExtensionPage SelectedExtensionPage
        {
            get
            {
                if (_host.Controls.Count > 0 &&
                    _host.Controls[0] is TabControl tc &&
                    tc.SelectedTab != null &&
                    tc.SelectedTab?.Tag is ILibManEditorExtensionPage elep)
                {
                    return elep;
                }
                return null;
            }
        }
        void OnTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When the Libraries tab is selected, this passes null.
            _host.LibManViewListener.ExtensionPageChanged(SelectedExtensionPage);
        }
    }
}
