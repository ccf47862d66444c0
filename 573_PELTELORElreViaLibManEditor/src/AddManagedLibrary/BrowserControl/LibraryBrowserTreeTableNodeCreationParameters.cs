/*
 * Bundles a library's title, version and company so that FindInLibrary can give each object result
 * node its library identity during recursion.
 */
namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
    using System;

    internal class LibraryBrowserTreeTableNodeCreationParameters
    {
        internal LibraryBrowserTreeTableNodeCreationParameters(string libraryTitle, Version libraryVersion, string libraryCompany)
        {
            LibraryTitle   = libraryTitle;
            LibraryVersion = libraryVersion;
            LibraryCompany = libraryCompany;
        }

        internal string LibraryTitle { get; private set; }

        internal Version LibraryVersion { get; private set; }

        internal string LibraryCompany { get; private set; }
    }
}
