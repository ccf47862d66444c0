/*
 * Holds the in-memory form of the verification list, a set of file entries with checksums plus a
 * set of excluded names, and moves it to and from XML. The format is a root
 * InstallationVerification element with File children carrying Name and Checksum attributes and
 * Exclude children carrying Name. Reading validates against an XSD, by default the one beside the
 * list in the installation directory, and refills both collections. Writing needs at least one
 * file entry and overwrites the list file in the given directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Lanrovel.Safety.Model;
using System.Linq;
using System.Xml.Schema;
using System.Globalization;
using Lanrovel.Safety.InstallationVerification.Properties;

namespace Lanrovel.Safety.InstallationVerification
{
    class VerificationFile
    {
        /// <summary>
        /// Both lists are created in every constructor and never replaced, so Read refills them in
        /// place; the properties expose them directly.
        /// </summary>
        private readonly List<InstallationFile> installationFiles;
        private readonly List<string> excludedFiles;

        private const string InstallationVerificationFileName = "InstallationVerification.xml";
        private const string SchemaFileName = "InstallationVerification.xsd";

        private const string InstallationVerificationElement = "InstallationVerification";

        private const string FileElement = "File";
        private const string ExcludeElement = "Exclude";
        private const string NameAttribute = "Name";
        private const string ChecksumAttribute = "Checksum";

        public VerificationFile()
        {
            installationFiles = new List<InstallationFile>();
            excludedFiles = new List<string>();
        }

        /// <summary>
        /// Copies the given sequences into new lists, so later changes to the caller's collections
        /// do not affect this list; a null exclusion set becomes empty.
        /// </summary>
        public VerificationFile(IEnumerable<InstallationFile> installationFiles, IEnumerable<string> excludedFiles)
        {
            this.installationFiles = new List<InstallationFile>(installationFiles);
            if (excludedFiles != null)
            {
                this.excludedFiles = new List<string>(excludedFiles);
            }
            else
            {
                this.excludedFiles = new List<string>();
            }
        }

        public IEnumerable<InstallationFile> InstallationFiles
        {
            get { return installationFiles; }
        }

        public IEnumerable<string> ExcludedFiles
        {
            get { return excludedFiles; }
        }

        /// <summary>
        /// Clears both collections first, so any failed read leaves them empty. A missing list, a
        /// missing schema or XML that breaks the schema each yield a failed result.
        /// </summary>
        public OperationResult Read(FileInfo verificationFile, FileInfo schemaFile)
        {
            if (verificationFile == null)
            {
                throw new ArgumentNullException("verificationFile");
            }
            installationFiles.Clear();
            excludedFiles.Clear();

            var result = new OperationResult(true);
            if (!verificationFile.Exists)
            {
                result = new OperationResult(
                    false,
                    string.Format(CultureInfo.InvariantCulture, Resources.ValidationErrorFileNotExists, verificationFile.FullName));
            }
            if (result.Success)
            {
                if (!schemaFile.Exists)
                {
                    result = new OperationResult(false, Resources.SchemaFileNotExists);
                }
            }
            if (result.Success)
            {
                var settings = new XmlReaderSettings();
                settings.Schemas.Add(string.Empty, schemaFile.FullName);
                settings.ValidationType = ValidationType.Schema;
                // The handler replaces the result on any validation event; Load still completes,
                // and the check after it then skips extracting entries.
                settings.ValidationEventHandler += (sender, args) =>
                {
                    result = new OperationResult(false, Resources.InvalidValidationFile);
                };
                var xreader = XmlReader.Create(verificationFile.FullName, settings);
                try
                {
                    var document = new XmlDocument();
                    // An XmlException for XML that is not well formed propagates from Load;
                    // finally still closes the reader.
                    document.Load(xreader);

                    if (result.Success)
                    {
                        var root = document.DocumentElement;
                        var matches = SelectElements(root, FileElement);
                        foreach (var element in matches)
                        {
                            var name = element.GetAttribute(NameAttribute);
                            var sum = element.GetAttribute(ChecksumAttribute);
                            Checksum checksum;
                            // Entries with an empty name or a checksum that Checksum.TryParse
                            // rejects are skipped silently rather than failing the read.
                            if (!string.IsNullOrEmpty(name) && Checksum.TryParse(sum, out checksum))
                            {
                                installationFiles.Add(new InstallationFile(name, checksum));
                            }
                        }
                        matches = SelectElements(root, ExcludeElement);
                        foreach (var element in matches)
                        {
                            var name = element.GetAttribute(NameAttribute);
                            if (!string.IsNullOrEmpty(name))
                            {
                                excludedFiles.Add(name);
                            }
                        }
                    }
                }
                finally
                {
                    xreader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Looks for the list and its schema side by side in the installation directory under their
        /// fixed names.
        /// </summary>
        public OperationResult Read(DirectoryInfo installationDirectory)
        {
            if (installationDirectory == null)
            {
                throw new ArgumentNullException("installationDirectory");
            }
            var fileinfo = new FileInfo(Path.Combine(installationDirectory.FullName, InstallationVerificationFileName));
            var schemaFile = new FileInfo(Path.Combine(installationDirectory.FullName, SchemaFileName));
            return Read(fileinfo, schemaFile);
        }

        public OperationResult<FileInfo> Write(DirectoryInfo installationDirectory)
        {
            if (installationDirectory == null)
            {
                throw new ArgumentNullException("installationDirectory");
            }
            // An empty file list is refused before anything is written, so an existing list on
            // disk is left untouched.
            if (installationFiles.Count == 0)
            {
                return new OperationResult<FileInfo>(false, null, Resources.EmptyInstallationFileList);
            }
            try
            {
                var document = new XmlDocument();
                var root = document.CreateElement(InstallationVerificationElement);
                document.AppendChild(root);
                // All File elements come before all Exclude elements; each checksum is written
                // with ToString and read back with Checksum.TryParse.
                foreach (var installationFile in installationFiles)
                {
                    var element = document.CreateElement(FileElement);
                    root.AppendChild(element);
                    element.SetAttribute(NameAttribute, installationFile.FileName);
                    element.SetAttribute(ChecksumAttribute, installationFile.Checksum.ToString());
                }
                foreach (var exclude in excludedFiles)
                {
                    var element = document.CreateElement(ExcludeElement);
                    root.AppendChild(element);
                    element.SetAttribute(NameAttribute, exclude);
                }
                var fileinfo = new FileInfo(Path.Combine(installationDirectory.FullName, InstallationVerificationFileName));
                // Save overwrites any existing list; only XmlException becomes a failed result,
                // while IO errors propagate to the caller.
                document.Save(fileinfo.FullName);
                return new OperationResult<FileInfo>(true, fileinfo);
            }
            catch (XmlException ex)
            {
                return new OperationResult<FileInfo>(false, null, string.Format(CultureInfo.InvariantCulture, Resources.UnknownErrorWriteValidationFile, ex));
            }
        }

        /// <summary>
        /// The path is a bare element name evaluated relative to parent, so only direct children of
        /// the root match; a null parent yields an empty list.
        /// </summary>
        private static IEnumerable<XmlElement> SelectElements(XmlElement parent, string xPath)
        {
            var result = new List<XmlElement>();
            if (parent != null)
            {
                var matches = parent.SelectNodes(xPath);
                if (matches != null)
                {
                    result.AddRange(matches.Cast<XmlElement>());
                }
            }
            return result;
        }
    }
}
