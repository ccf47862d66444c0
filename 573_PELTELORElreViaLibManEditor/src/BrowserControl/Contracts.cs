using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by LibraryBrowserController.</summary>
    public interface ILibraryBrowserViewListener
    {
        void CompanyChanged(string stCompany, int iSelectedIndex);
        void ExpertModeChanged(bool bExpertMode);
        void GroupByCategoryChanged(bool bGroupByCategory);
        void Initialize(bool bInsertMode, bool bEnableSimpleMode, Guid persistencyKey, LibraryBrowserFilterCallback filterCallback, LibraryBrowserBlacklistCallback blacklistCallback);
        void PresentationLayerDestroyed();
        void RepositoryFilterChanged(IManagedLibraryRepository repositoryFilter);
    }
}

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    /// <summary>
    /// Tells whether the library browser shows a library (the add-library dialogs' filters).
    /// </summary>
    public delegate bool LibraryBrowserFilterCallback(IManagedLibrary library, IManagedLibraryManager libraryManager, bool bExpertMode);

    /// <summary>
    /// Tells whether a library, by its display name, is kept out of the library browser.
    /// </summary>
    public delegate bool LibraryBrowserBlacklistCallback(string stDisplayName);
}
