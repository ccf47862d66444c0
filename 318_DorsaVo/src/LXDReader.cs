using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace DorsaVo
{
    /// <summary>
    /// Reads LXD documents and their translation tables. Every Read/ReadPreview overload returns
    /// null, not an exception, when the first element is not the DorsaVo root.
    /// </summary>
    public class LXDReader
    {
            /// <summary>
            /// XML-Dokument inkl. aller Übersetzungen lesen (über XmlReader)
            /// </summary>
            /// <param name="xmlReader">zu lesender XmlReader</param>
            /// <returns>LanrovelXmlDokument oder null (wenn bei XML-Dokument falsches Root-Element)</returns>
            public LXD Read(XmlReader xmlReader)
            {
                // bis zum ersten Element (dem Root-Element) vorlesen
                LXD result = null;
                // Skips the XML declaration, comments, processing instructions and whitespace
                // until the first element. An empty or element-free input leaves foundRoot false
                // and yields null.
                bool foundRoot = false;
                while (!foundRoot && xmlReader.Read())
                {
                    // Only the first element is tested. Any other root name ends the search
                    // instead of looking deeper.
                    if (xmlReader.NodeType == XmlNodeType.Element)
                        foundRoot = true;
                }

                // wenn es das LXD-RootElement ist, es weiterverarbeiten
                if (foundRoot && xmlReader.Name.Equals("DorsaVo"))
                {
                    result = new LXD();
                    // The reader is handed over while it is still on the root element, so LXD.Read
                    // starts from there.
                    result.Read(xmlReader);
                }

                return result;
            }

            /// <summary>
            /// XML-Dokument inkl. aller Übersetzungen lesen (über Pfad)
            /// </summary>
            /// <param name="path">XML-Dokument-Pfad</param>
            /// <returns>LanrovelXmlDokument oder null (wenn bei XML-Dokument falsches Root-Element)</returns>
            public LXD Read(string path)
            {
                XmlReader xmlReader = null;
                LXD result;

                // The finally block closes the reader even if reading throws, so the file is never
                // left open.
                try
                {
                    // XmlReader öffnen, lesen, schließen
                    xmlReader = XmlReader.Create(path);
                    result = this.Read(xmlReader);
                }
                finally
                {
                    if (null != xmlReader)
                        xmlReader.Close();
                }

                // Dateinamen übernehmen
                if (null != result)
                {
                    // Only the bare file name is stored, without its directory.
                    result.FileName = Path.GetFileName(path);
                }

                return result;
            }

            /// <summary>
            /// XML-Dokument inkl. aller String-tables lesen (allerdings nur für alle akzeptierten Sprachen)
            /// </summary>
            /// <param name="path">LXD-Dokument-Pfad</param>
            /// <param name="cultures">für welche Kulturen Sprachtabellen gesucht werden sollen</param>
            /// <returns>LanrovelXmlDokument oder null (wenn bei XML-Dokument falsches Root-Element)</returns>
            public LXD Read(string path, ICollection<CultureInfo> cultures)
            {
                // Original einlesen
                LXD result = this.Read(path);

                // check: sollte das Original nicht einlesbar sein, da abbrechen
                if (null == result)
                    return null;

                // StringTables einlesen
                List<LXD> stringTables = this.ReadStringTableDocuments(new FileInfo(path), cultures, false);

                // StringTables den Informationen des Originals hinzufügen
                for (int i = 0; i < stringTables.Count; ++i)
                    result.UpdateDictionaries(stringTables[i]);

                // Tables are merged one after another in the order ReadStringTableDocuments
                // returned them.
                return result;
            }

            /// <summary>
            /// Nur ein Preview lesen (also ohne Details) über XmlReader
            /// </summary>
            /// <param name="xmlReader">zu lesender XmlReader</param>
            /// <returns>LanrovelXmlDokument oder null (wenn bei XML-Dokument falsches Root-Element)</returns>
            public LXD ReadPreview(XmlReader xmlReader)
            {
                // bis zum ersten Element (dem Root-Element) vorlesen
                LXD result = null;
                bool foundRoot = false;
                while (!foundRoot && xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                        foundRoot = true;
                }

                // wenn es das LXD-RootElement ist, es weiterverarbeiten
                if (foundRoot && xmlReader.Name.Equals("DorsaVo"))
                {
                    result = new LXD();
                    result.ReadPreview(xmlReader);
                }

                return result;
            }

            /// <summary>
            /// Nur ein Preview lesen
            /// </summary>
            /// <param name="path">XML-Dokument-Pfad</param>
            /// <returns>LanrovelXmlDokument oder null (wenn bei XML-Dokument falsches Root-Element)</returns>
            public LXD ReadPreview(string path)
            {
                XmlReader xmlReader = null;
                LXD result;

                try
                {
                    // XmlReader öffnen, lesen, schließen
                    xmlReader = XmlReader.Create(path);
                    result = this.ReadPreview(xmlReader);
                }
                finally
                {
                    if (null != xmlReader)
                        xmlReader.Close();
                }

                // Dateinamen übernehmen
                if (null != result)
                {
                    result.FileName = Path.GetFileName(path);
                }

                return result;
            }

            /// <summary>
            /// Nur ein Preview lesen
            /// </summary>
            /// <param name="path">LXD-Dokument-Pfad</param>
            /// <param name="cultures">für welche Kulturen Sprachtabellen gesucht werden sollen</param>
            /// <returns>LanrovelXmlDokument oder null (wenn bei XML-Dokument falsches Root-Element)</returns>
            public LXD ReadPreview(string path, ICollection<CultureInfo> cultures)
            {
                // nur den Preview einlesen
                LXD result = this.ReadPreview(path);

                // If the main file has the wrong root, null is returned before any translation
                // files are searched or opened.
                if (null == result)
                    return null;

                // Stringtables einlesen
                List<LXD> stringTables = this.ReadStringTableDocuments(new FileInfo(path), cultures, true);

                // Stringtables den Informationen des Originals hinzufügen
                for (int i = 0; i < stringTables.Count; ++i)
                    result.UpdateDictionaries(stringTables[i]);

                return result;
            }

            /// <summary>
            /// Einlesen aller Übersetzungs-Sprachtabellen im angegebenen Ordner (und in den Kultur-Unterverzeichnissen)
            /// </summary>
            /// <param name="mainDocument">das Originaldokument, zu dem die Sprachtabellen gesucht werden sollen</param>
            /// <param name="searchedCultures">für welche Kulturen Sprachtabellen gesucht werden sollen</param>
            /// <param name="previewOnly">nur den Preview einlesen und nicht die Tables, etc.?</param>
            /// <returns>alle Sprachtabellen Dokumente, die mit dem Original zusammenpassen mit allen Anforderungen</returns>
            private List<LXD> ReadStringTableDocuments(FileInfo mainDocument, ICollection<CultureInfo> searchedCultures, bool previewOnly)
            {
                // Read(path, cultures) and ReadPreview(path, cultures) pass through here. An empty
                // culture collection therefore throws instead of returning the main document
                // alone.
                if (null == mainDocument || false == mainDocument.Exists || null == mainDocument.Directory || false == mainDocument.Directory.Exists || 0 == searchedCultures.Count)
                    throw new ArgumentException("Missing or invalid parameters");

                List<LXD> result = new List<LXD>();

                // alle Kulturen durchkämmen
                foreach (CultureInfo culture in searchedCultures)
                {
                    // Unterverzeichnisse mit dem Namen der angegebenen Kultur
                    DirectoryInfo[] cultureDirectories = mainDocument.Directory.GetDirectories(culture.ToString(), SearchOption.TopDirectoryOnly);

                    // nur wenn es genau ein solches Verzeichnis gibt, dessen LXD-Dokumente zum Original hinzufügen
                    if (1 == cultureDirectories.Length)
                        result.AddRange(this.ReadStringTableDocuments(mainDocument.Name, searchedCultures, cultureDirectories[0], previewOnly));
                }

                // die Sprachtabellendokumente, die direkt (nicht in einem kulturspezifischen Verzeichnis) existieren hinzufügen
                result.AddRange(this.ReadStringTableDocuments(mainDocument.Name, searchedCultures, mainDocument.Directory, previewOnly));

                return result;
            }

            /// <summary>
            /// Einlesen der Übersetzungs-Sprachtabellen im angegebenen Suchverzeichnis
            /// </summary>
            /// <param name="mainDocumentFileName">der Dateiname des Originaldokuments, zu welchem die Übersetzung gefunden werden soll</param>
            /// <param name="searchedCultures">welche Kulturen durchsucht werden sollen</param>
            /// <param name="searchDirectory">das Suchverzeichnis</param>
            /// <param name="previewOnly">nur den Preview einlesen und nicht die Tables, etc.?</param>
            /// <returns>alle Übersetzungsdokumente für die angegebenen Kulturen im angegebenen Verzeichnis</returns>
            private List<LXD> ReadStringTableDocuments(string mainDocumentFileName, ICollection<CultureInfo> searchedCultures, DirectoryInfo searchDirectory, bool previewOnly)
            {
                // This is the same guard as the outer overload. The search directory must exist,
                // because GetFiles would fail otherwise.
                if (null == mainDocumentFileName || 0 == searchedCultures.Count || null == searchDirectory || false == searchDirectory.Exists)
                    throw new ArgumentException("Missing or invalid parameters");

                List<LXD> result = new List<LXD>();

                // alle Kulturen durchkämmen
                foreach (CultureInfo culture in searchedCultures)
                {
                    // alle LXD-Dokumente im Verzeichnis finden, die für das angegebene Original-Dokument sind und die die Kultur
                    // im Dateinamen und im Dokument tatsächlich angegeben haben
                    FileInfo[] stringTables = searchDirectory.GetFiles(Path.GetFileNameWithoutExtension(mainDocumentFileName) + ".*." + LXD.StandardFileExtension, SearchOption.TopDirectoryOnly);

                    // Each file is checked once for every requested culture, but only the culture
                    // named in its file name can match.
                    for (int i = 0; i < stringTables.Length; ++i)
                    {
                        // The split works on the full name including the extension. For
                        // "Doc.de-DE.<extension>" the parts are Doc, de-DE and the extension, so
                        // the culture is the second-to-last part.
                        string[] parts = stringTables[i].Name.Split('.');

                        // die Kultur muss als vorletzter Teil des Dateinamens stehen
                        if (parts.Length >= 2 && parts[parts.Length - 2].Equals(culture.ToString()))
                        {
                            // wenn nur ein Preview reicht ..
                            LXD stringTable;
                            // Preview mode carries over to the tables, so a preview never loads
                            // full translation tables.
                            if (previewOnly)
                            {
                                stringTable = this.ReadPreview(stringTables[i].FullName);
                            }
                            // oder ein volles Dokument benötigt wird
                            else
                            {
                                stringTable = this.Read(stringTables[i].FullName);
                            }

                            // wenn es sich um das richtige Sprachtabellen-Dokument handelt ..
                            if (null != stringTable && stringTable.IsStringTable && stringTable.Culture.Equals(culture))
                                result.Add(stringTable);
                        }
                    }
                }

                return result;
            }
    }
}
