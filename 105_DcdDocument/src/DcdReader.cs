using System;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Reflection;

namespace DcdDocument
{
    /// <summary>
    /// Represents a reader for drive commissioning data files.
    /// </summary>
    public class DcdReader
    {
        /// <summary>
        /// XML Schema Definition for validation of a drive commission data file.
        /// </summary>
        static private XmlSchema dcdSchema_1_0;

        /// <summary>
        /// Reads a DCD file.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <param name="options">Options used for reading the file.
        /// <para>
        /// If this parameter is null, the default options will be used.
        /// </para>
        /// </param>
        /// <exception cref="FileNotFoundException">File not found.
        /// <para>
        /// The specified file does not exist.
        /// </para>
        /// </exception>
        /// <exception cref="ArgumentNullException">Argument null.
        /// <para>
        /// The specified <paramref name="path"/> is <c>null</c> or empty.
        /// </para>
        /// <para>
        /// Or the specified <paramref name="options"/> is null.
        /// </para>
        /// </exception>
        /// <exception cref="ValidationException">Drive commissioning data file is invalid.
        /// <para>
        /// The file does not conform to the XML schema definition.
        /// </para>
        /// </exception>
        public Dcd Read(string path, ReaderOptions options)
        {
            // The argument checks run in this order, so a missing file is reported even when
            // options is also null.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File not found!", path);
            }
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            // Comments and whitespace are skipped so that the element loops only see elements,
            // text, CDATA and end tags.
            var readerSettings = new XmlReaderSettings
            {
                ValidationType = ValidationType.None,
                IgnoreComments = true,
                IgnoreWhitespace = true
            };

            // Validation is left off when only the document element is read or when the schema
            // could not be loaded; a missing schema never raises an error here.
            if (!options.DocumentElementOnly
                && options.ValidateAgainstXmlSchema
                && DcdSchema_1_0 != null)
            {
                var schemaSet = new XmlSchemaSet();
                schemaSet.Add(DcdSchema_1_0);

                readerSettings.ValidationType = ValidationType.Schema;
                readerSettings.Schemas = schemaSet;
                // The handler throws, so the first schema error stops the read with a
                // ValidationException instead of a partly filled tree.
                readerSettings.ValidationEventHandler += Settings_ValidationEventHandler;
            }

            XmlReader xmlReader = null;
            Dcd dcd;
            try
            {
                xmlReader = XmlReader.Create(path, readerSettings);
                dcd = Read(path, options, xmlReader);
            }
            finally
            {
                // The reader is closed even when validation or parsing throws, so the file is not
                // left locked.
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
            return dcd;
        }

        /// <summary>
        /// Reads only the file format of a DCD file.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <returns>The version of the drive commissioning data format defined in the file.</returns>
        public Version ReadFormat(string path)
        {
            // Only the root attributes are read, so validation is skipped even for a file that
            // would fail the schema.
            var dcd = Read(path, new ReaderOptions{DocumentElementOnly = true});
            if (!string.IsNullOrEmpty(dcd?.Format))
            {
                // The Version constructor throws on text it cannot parse, such as "1" or "abc";
                // "1.0" gives major 1, minor 0.
                return new Version(dcd.Format);
            }
            // A missing or empty Format attribute gives null, not an exception.
            return null;
        }

        private static Dcd Read(string path,
                                ReaderOptions options,
                                XmlReader xmlReader)
        {
            // Covers both a null reader and one without a name table, since the namespace manager
            // below needs the table.
            if (xmlReader?.NameTable == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            var namespaceManager = new XmlNamespaceManager(xmlReader.NameTable);
            namespaceManager.AddNamespace("xsi","http://www.w3.org/2001/XMLSchema-instance");

            bool elementFound = false;
            // Skips the declaration and any leading nodes up to the first element, which must be
            // the root.
            while (!elementFound && xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    elementFound = true;
                }
            }
            // A file whose root has another name yields null rather than an exception, so callers
            // must check the result.
            if (!elementFound || !xmlReader.Name.Equals(Dcd.ConstDriveCommissioningData))
            {
                return null;
            }

            var dcd = new Dcd(new FileInfo(path),
                              options?.PreviewOnly ?? false);
            if (options != null && options.DocumentElementOnly)
            {
                dcd.ReadDocumentElementOnly(xmlReader);
            }
            else
            {
                dcd.Read(xmlReader);
            }
            return dcd;
        }

        private static void Settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Throwing from the handler aborts the current XmlReader.Read call and propagates out
            // through the public Read.
            throw new ValidationException(string.Format(Resources.DriveCommissioningDataFileInvalid, e.Message));
        }

        /// <summary>
        /// XML Schema Definition for validation of a drive commission data file.
        /// </summary>
        static internal XmlSchema DcdSchema_1_0
        {
            get
            {
                // The schema is loaded once and cached in a static field with no locking, so
                // parallel first calls may each load it.
                if (dcdSchema_1_0 != null)
                {
                    return dcdSchema_1_0;
                }

                try
                {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    foreach (var resource in executingAssembly.GetManifestResourceNames())
                    {
                        // Matched by suffix, so the resource namespace prefix does not matter;
                        // only the first match is used.
                        if (!resource.EndsWith("DriveCommissioningData_1_0.xsd"))
                        {
                            continue;
                        }
                        using (var stream = executingAssembly.GetManifestResourceStream(resource))
                        {
                            if (stream != null)
                            {
                                dcdSchema_1_0 = XmlSchema.Read(stream, null);
                            }
                            // The loop ends after the first matching resource even when its stream
                            // was null.
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Load errors are only printed; callers then see null, which turns validation
                    // off.
                    Console.WriteLine(e);
                    dcdSchema_1_0 = null;
                }
                    
                return dcdSchema_1_0;
            }
        }
    }
}
