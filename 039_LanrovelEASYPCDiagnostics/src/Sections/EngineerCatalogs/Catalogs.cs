/*
 * Groups the catalogs found for one Engineer release under its display label and installation
 * folder. The list grows only through ListCatalogAdd, and outside callers get a read-only wrapper
 * over it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.EASYPCDiagnostics.Sections.EngineerCatalogs
{
    public class Catalogs
    {
        public string EngineerRelease { get; set; }

        public ReadOnlyCollection<Catalog> ListCatalog
        {
            get { return ListCatalogDummy.AsReadOnly(); }
        }

        private List<Catalog> ListCatalogDummy { get; set; }

        public string EngineerInstallationPath { get; set; }

        public Catalogs()
        {
            ListCatalogDummy = new List<Catalog>();
        }

        internal void ListCatalogAdd(Catalog itemCatalog)
        {
            ListCatalogDummy.Add(itemCatalog);
        }
    }
}
