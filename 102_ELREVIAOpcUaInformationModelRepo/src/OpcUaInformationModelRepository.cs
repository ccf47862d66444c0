using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaInformationModelRepository.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// An <see cref="IOpcUaInformationModel"/> held by the repository, with its identification, required models and optional documentation.
    /// </summary>
    [DebuggerDisplay("Ident: {Identification.DisplayName}")]
    public class OpcUaInformationModel : IOpcUaInformationModel
    {
        #region Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaInformationModel"/> class.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="requiredModels">The required models.</param>
        internal OpcUaInformationModel(IOpcUaInformationModelIdentification ident, IEnumerable<IOpcUaInformationModelIdentification> requiredModels)
        {
            // A null argument raises ArgumentException with the parameter name as its message. An
            // empty required list is allowed.
            if (ident == null)
                throw new System.ArgumentException("ident");
            if (requiredModels == null)
                throw new System.ArgumentException("requiredModels");

            Identification = ident;
            RequiredModels = requiredModels;
        }

        /// <summary>
        /// Set after construction. Null or empty means the model has no documentation.
        /// </summary>
        internal string DocumentationFilePath { get; set; }

        #endregion Properties

        #region IInformationModelRepositoryVersion Members

        public IOpcUaInformationModelIdentification Identification { get; }

        public IEnumerable<IOpcUaInformationModelIdentification> RequiredModels { get; }

        public bool HasDocumentation
        {
            get
            {
                return !string.IsNullOrEmpty(DocumentationFilePath);
            }
        }

        /// <summary>
        /// Returns null when no documentation path is set. Otherwise it opens the file for reading,
        /// and the caller owns the returned stream.
        /// </summary>
        public Stream GetDocumentation()
        {
            if (HasDocumentation)
            {
                return AuthFile.OpenRead(DocumentationFilePath);
            }
            return null;
        }

        #endregion IInformationModelRepositoryVersion Members
    }


    internal static class DisplayNameHelper
    {
        /// <summary>
        /// Produces "Name, Version", or "Name, Version (Publisher)" when a company is given. For
        /// example, name A with company B gives "A, &lt;short date&gt; (B)".
        /// </summary>
        internal static string BuildDisplayName(
            string stName,
            string stCompany,
            DateTime publicationDate)
        {
            string stVersion = VersionFromPublicationDate(publicationDate);
            if (String.IsNullOrEmpty(stCompany))
            {
                return stName + ", " + stVersion;
            }
            return String.Format("{0}, {1} ({2})", stName, stVersion, stCompany);
        }
        internal static string BuildDisplayName(IOpcUaInformationModelIdentification ident, bool bForceDisplayModelUri = false)
        {
            return BuildDisplayName(GetModelUri(ident, bForceDisplayModelUri), ident.Publisher, ident.PublicationDate);
        }
        /// <summary>
        /// A null or empty alias falls back to the model URI text.
        /// </summary>
        internal static string GetModelUri(IOpcUaInformationModelIdentification ident, bool bForceDisplayModelUri = false)
        {
            string stModelUri = ident.ModelUri.ToString();
            if (!String.IsNullOrEmpty(ident.Alias) && !bForceDisplayModelUri)
            {
                stModelUri = ident.Alias;
            }
            return stModelUri;
        }

        /// <summary>
        /// ToShortDateString follows the current culture, so the same date yields different version
        /// text on differently configured machines. Compare PublicationDate, not this string.
        /// </summary>
        internal static string VersionFromPublicationDate(DateTime publicationDate)
        {
            return publicationDate.ToShortDateString();
        }
    }

    /// <summary>
    /// Represents the table of contents file for our repository to quickly find required metadata without extensive intialization costs.
    /// </summary>
    internal class TableOfContentsFile
    {
        /// <summary>
        /// Receives the stored entry and the replacement built from the caller's identification.
        /// The replacement then overwrites the stored Id, so the action must copy into it whatever
        /// should survive.
        /// </summary>
        private delegate void GenericModelIdSerializationModifyingAction(ModelIdSerialization identAlreadyStored, ModelIdSerialization identToModify);

        /// <summary>
        /// Fixed file name inside the repository folder. Changing it hides existing table of
        /// contents files from ReadAllEntries.
        /// </summary>
        internal const string TabeOfContentsFile = "toc";
        private readonly string _stFolder;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableOfContentsFile"/> class.
        /// </summary>
        /// <param name="stFolder">The folder path that should contain the <see cref="TableOfContentsFile"/>.</param>
        internal TableOfContentsFile(string stFolder)
        {
            _stFolder = stFolder;
        }

        internal void RemoveModelMetadata(IOpcUaInformationModelIdentification identIn)
        {
            // Entries match on model URI, publisher and publication date only. Removing the last
            // entry deletes the file instead of writing an empty list; a missing file reads as
            // empty.
            IEnumerable<ModelMetadataSerialization> indexed = ReadAllEntries();
            ModelIdSerialization identToRemove = new ModelIdSerialization(identIn);
            IEnumerable<ModelMetadataSerialization> filteredList = indexed.Where(md => !md.Id.Equals(identToRemove));
            if (filteredList.Any())
            {
                var toStore = Newtonsoft.Json.JsonConvert.SerializeObject(filteredList, Newtonsoft.Json.Formatting.Indented);
                AuthFile.WriteAllText(FileName, toStore);
            }
            else
            {
                DeleteFile();
            }
        }

        /// <summary>
        /// Adds the model metadata.
        /// </summary>
        /// <param name="model">The <see cref="OpcUaInformationModel"/> to store.</param>
        /// <param name="stAbsoluteFilePath">The absolute path to the file.</param>
        internal void AddModelMetadata(OpcUaInformationModel model, string stAbsoluteFilePath)
        {
            IEnumerable<ModelMetadataSerialization> indexed = ReadAllEntries();
            ModelMetadataSerialization mmd = new ModelMetadataSerialization(model, stAbsoluteFilePath);

            // Contains uses ModelMetadataSerialization.Equals, which compares only the Id key. A
            // model already listed therefore keeps its stored paths and required models;
            // UpdateTOCFileEntry is the way to change them.
            if (indexed.Contains(mmd))
            {
                return;
            }

            List<ModelMetadataSerialization> indexed2 = indexed.ToList();
            indexed2.Add(mmd);

            try
            {
                var toStore = Newtonsoft.Json.JsonConvert.SerializeObject(indexed2, Newtonsoft.Json.Formatting.Indented);
                AuthFile.WriteAllText(FileName, toStore);
            }
            catch (Exception)
            {
                // A failed write deletes the file, so later reads start from an empty list.
                DeleteFile();
            }
        }

        /// <summary>
        /// Updates an existing file entry.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="action">The <see cref="GenericModelIdSerializationModifyingAction"/> to execute.</param>
        private void UpdateTOCFileEntry(IOpcUaInformationModelIdentification ident, GenericModelIdSerializationModifyingAction action)
        {
            List<ModelMetadataSerialization> indexed = ReadAllEntries().ToList();
            // The new Id carries only URI, publisher, date and alias. Its two path properties
            // start null and get values only from the action.
            ModelIdSerialization identToModify = new ModelIdSerialization(ident);
            int iIndex = indexed.FindIndex(md => md.Id.Equals(identToModify));
            if (iIndex >= 0)
            {
                action(indexed[iIndex].Id, identToModify);
                // The replacement has the same Equals/GetHashCode key fields, so the entry is
                // still found by the same identification, while the alias is taken over from the
                // caller. RequiredIds stay as stored.
                indexed[iIndex].Id = identToModify;
                var toStore = Newtonsoft.Json.JsonConvert.SerializeObject(indexed, Newtonsoft.Json.Formatting.Indented);
                AuthFile.WriteAllText(FileName, toStore);
            }
            else
            {
                // When no stored entry matches, nothing is written and the whole file is deleted.
                DeleteFile();
            }
        }

        /// <summary>
        /// Updates the TOC file entry.
        /// </summary>
        /// <param name="ident">The ident.</param>
        internal void UpdateTOCFileEntry(IOpcUaInformationModelIdentification ident)
        {
            UpdateTOCFileEntry(ident, (identAlreadyStored, identToModify) =>
            {
                // transfer the information that we don't have from the calling parameter
                identToModify.DocumentationFilePath = identAlreadyStored.DocumentationFilePath;
                identToModify.InstallationFilePath = identAlreadyStored.InstallationFilePath;
            });
        }

        internal void UpdateTOCFileEntryDocumentationFilePath(IOpcUaInformationModelIdentification ident, string stDocumentationFilePath)
        {
            UpdateTOCFileEntry(ident,(identAlreadyStored, identToModify) =>
            {
                // transfer the information that we don't have from the calling parameter (not the documentation, this is new information)
                identToModify.DocumentationFilePath = stDocumentationFilePath;
                identToModify.InstallationFilePath = identAlreadyStored.InstallationFilePath;
            });
        }

        /// <summary>
        /// Finds the metadata for a certain <see cref="IOpcUaInformationModelVersion"/>.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns></returns>
        internal OpcUaInformationModel FindMetadataFor(IOpcUaInformationModelIdentification ident)
        {
            IEnumerable<ModelMetadataSerialization> list = ReadAllEntries();
            ModelIdSerialization serializedId = new ModelIdSerialization(ident);
            // Yields null when no entry matches, and FindMetadataFor then returns null.
            ModelMetadataSerialization metaForId = list.FirstOrDefault(meta => meta.Id.Equals(serializedId));
            return InformationModelFromMetadata(metaForId);
        }

        /// <summary>
        /// Finds the installation folder for the <see cref="IOpcUaInformationModelVersion"/> identified by the id.
        /// </summary>
        /// <param name="ident">The id.</param>
        /// <param name="stInstallationFolder">The installation folder.</param>
        /// <returns><c>true</c> if installed, <c>false</c> otherwise.</returns>
        internal bool FindInstallationFolderFor(IOpcUaInformationModelIdentification ident, out string stInstallationFolder)
        {
            stInstallationFolder = null;
            IEnumerable<ModelMetadataSerialization> list = ReadAllEntries();
            ModelIdSerialization serializedId = new ModelIdSerialization(ident);
            ModelMetadataSerialization metaForId = list.FirstOrDefault(meta => meta.Id.Equals(serializedId));
            if (metaForId == null)
            {
                return false;
            }
            // An entry without an installation path counts as not installed.
            if (String.IsNullOrEmpty(metaForId.Id?.InstallationFilePath))
            {
                return false;
            }
            stInstallationFolder = metaForId.Id.InstallationFilePath;
            return true;
        }

        /// <summary>
        /// Returns all <see cref="IOpcUaInformationModelVersion.Identification"/> objects listed in the file. 
        /// </summary>
        /// <returns>The list of identifications</returns>
        internal IEnumerable<IOpcUaInformationModelIdentification> ReadAllIds()
        {
            // The file is read when this is called. The Select is deferred, so every enumeration
            // builds new identification objects.
            return ReadAllEntries().Select(meta => new OpcUaInformationModelIdentification(meta.Id));
        }

        /// <summary>
        /// Reads all meta data from the file.
        /// </summary>
        /// <returns>The list of <see cref="OpcUaInformationModel"/> objects.</returns>
        internal IEnumerable<OpcUaInformationModel> ReadAllMetadata()
        {
            return ReadAllEntries().Select(meta => InformationModelFromMetadata(meta));
        }

        /// <summary>
        /// Writes the <see cref="ModelMetadataSerialization"/>s to a TOC file.
        /// </summary>
        /// <param name="listIn">The list to store.</param>
        internal void WriteToFile(IEnumerable<OpcUaInformationModelWithLocationInfo> listIn)
        {
            // An empty list leaves an existing file as it is instead of clearing it.
            if (listIn.Any())
            {
                try
                {
                    var toStore = Newtonsoft.Json.JsonConvert.SerializeObject(listIn.Select(x => new ModelMetadataSerialization(x.OpcUaInformationModel, x.AbsoluteFilePath)), Newtonsoft.Json.Formatting.Indented);
                    AuthFile.WriteAllText(FileName, toStore);
                }
                catch (Exception)
                {
                    DeleteFile();
                }
            }
        }

        /// <summary>
        /// Reads all entries.
        /// </summary>
        /// <returns>List of <see cref="ModelMetadataSerialization"/>.</returns>
        private IEnumerable<ModelMetadataSerialization> ReadAllEntries()
        {
            // Every failure ends in an empty sequence: a missing file, empty text or unreadable
            // content. Unreadable content also deletes the file.
            if (ExistsFile())
            {
                try
                {
                    // safeguard everything -> the user can manipulate the file so completely arbitrary input is possible
                    var toRead = AuthFile.ReadAllText(FileName, System.Text.Encoding.UTF8);
                    if (!string.IsNullOrEmpty(toRead))
                    {
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<IEnumerable<ModelMetadataSerialization>>(toRead);
                    }
                }
                catch (Exception)
                {
                    DeleteFile();
                }
            }
            return Array.Empty<ModelMetadataSerialization>();
        }

        /// <summary>
        /// Null in, null out. The documentation path comes from the stored Id; the installation
        /// path is not carried into the returned model.
        /// </summary>
        private static OpcUaInformationModel InformationModelFromMetadata(ModelMetadataSerialization metaForId)
        {
            if (metaForId == null)
            {
                return null;
            }
            return new OpcUaInformationModel(
                new OpcUaInformationModelIdentification(metaForId.Id),
                metaForId.RequiredIds.Select(sid => new OpcUaInformationModelIdentification(sid)))
            { DocumentationFilePath = metaForId.Id.DocumentationFilePath };
        }

        internal void DeleteFile()
        {
            AuthFile.Delete(FileName);
        }

        /// <summary>
        /// Returns true if the file exists.
        /// </summary>
        /// <returns><c>true</c> if the file exists <c>false</c> otherwise.</returns>
        private bool ExistsFile()
        {
            return AuthFile.Exists(FileName);
        }

        private string FileName => Path.Combine(_stFolder, TabeOfContentsFile);
    }

    /// <summary>
    /// Serialization class for metadata.
    /// With the help of Newtonsoft.Json we should be independent of all UI related classes.
    /// Only rebuiding from the metadata will create UI-dependent information models.
    /// </summary>
    public class ModelMetadataSerialization
    {
        public ModelIdSerialization Id { get; set; }
        public ModelIdSerialization[] RequiredIds { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelMetadataSerialization"/> class.
        /// </summary>
        /// <param name="model">The <see cref="OpcUaInformationModel"/> to serialize.</param>
        /// <param name="stAbsoluteFilePath">The absolute path of the physical file.</param>
        public ModelMetadataSerialization(OpcUaInformationModel model, string stAbsoluteFilePath)
        {
            this.Id = new ModelIdSerialization(model.Identification);
            this.Id.InstallationFilePath = stAbsoluteFilePath;
            this.Id.DocumentationFilePath = model.DocumentationFilePath;
            this.RequiredIds = model.RequiredModels.Select(reqId => new ModelIdSerialization(reqId)).ToArray();
        }

        /// <summary>
        /// Newtonsoft.Json uses this public parameterless constructor when reading the file, then
        /// fills the properties through their setters.
        /// </summary>
        public ModelMetadataSerialization()
        { }

        /// <summary>
        /// Identity is the Id alone, using the key fields of ModelIdSerialization.Equals; required
        /// models and paths do not count.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ModelMetadataSerialization serialization &&
                   EqualityComparer<ModelIdSerialization>.Default.Equals(Id, serialization.Id);
        }

        public override int GetHashCode()
        {
            return 2108858624 + EqualityComparer<ModelIdSerialization>.Default.GetHashCode(Id);
        }
    }

    /// <summary>
    /// Serialization class for Ids.
    /// With the help of Newtonsoft.Json we should be independent of all UI related classes.
    /// Only rebuiding from the metadata will create UI-dependent information models.
    /// </summary>
    public class ModelIdSerialization
    {
        public string ModelUri { get; set; }

        public string Publisher { get; set; }

        public DateTime PublicationDate { get; set; }

        public string Alias { get; set; }

        public string DocumentationFilePath { get; set; }

        public string InstallationFilePath { get; set; }

        public ModelIdSerialization() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelIdSerialization"/> class.
        /// </summary>
        /// <param name="opcUaIdent">The <see cref="ModelIdSerialization"/> to serialize.</param>
        public ModelIdSerialization(IOpcUaInformationModelIdentification opcUaIdent)
        {
            // Only the four identifying fields are copied; both path properties stay null until
            // the caller sets them.
            this.ModelUri = opcUaIdent.ModelUri;
            this.Publisher = opcUaIdent.Publisher;
            this.PublicationDate = opcUaIdent.PublicationDate;
            this.Alias = opcUaIdent.Alias;
        }

        /// <summary>
        /// Alias and both paths are left out, so an entry keeps its identity while those change. A
        /// null URI or publisher equals only another null.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ModelIdSerialization serialization &&
                   ModelUri == serialization.ModelUri &&
                   Publisher == serialization.Publisher &&
                   PublicationDate == serialization.PublicationDate;
        }

        public override int GetHashCode()
        {
            // Combines exactly the three fields Equals compares; a null string hashes as 0, and
            // overflowing products wrap unless checked arithmetic is enabled.
            int hashCode = 833251067;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ModelUri);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Publisher);
            hashCode = hashCode * -1521134295 + PublicationDate.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// Pairs a model with the absolute path that WriteToFile stores as its installation path.
    /// </summary>
    internal class OpcUaInformationModelWithLocationInfo
    {
        internal OpcUaInformationModel OpcUaInformationModel { get; set; }
        internal string AbsoluteFilePath { get; set; }
    }

    /// <summary>
    /// Provides a few general purpose utilities to facilitate simple operations for file and path handling.
    /// </summary>
    internal static class Utilities
    {
        internal static readonly string ICON_INFORMATION_MODELS = nameof(Icons.OPCUAInformationModels);
        internal static readonly string ICON_INFORMATION_MODEL = "InformationModelEntry";
        internal static readonly string ICON_VERSION = nameof(Icons.Version);


        /// <summary>
        /// Determines if the given string is a valid VariableFqn: "name"
        /// </summary>
        /// <param name="st">The <see cref="string"/> to examine.</param>
        /// <returns><c>true</c> if matching, <c>false</c> otherwise</returns>
        internal static bool IsValidIdentifier(string st)
        {
            return APEnvironment.LanguageModelMgr.CreateScanner(st, true, true, true, true).Match(PELTELOR.ElreVia.Core.LanguageModel.TokenType.Ident, true, out _) > 0;
        }

        internal static void ShowConsistencyMessageBox(string stPrefixText, IEnumerable<string> messages)
        {
            if (stPrefixText == null) throw new ArgumentNullException(nameof(stPrefixText));
            if (messages == null) throw new ArgumentNullException(nameof(messages));

            System.Text.StringBuilder sbProblemMessages = new System.Text.StringBuilder();
            int nIndex = 0;
            bool bLimit = false;
            foreach (string stProblem in messages)
            {
                // The counter is tested before a message is added. Ten messages print in full; an
                // eleventh stops the loop and adds the "<...>" marker.
                if (nIndex++ == 10)
                {
                    bLimit = true;
                    break;
                }
                sbProblemMessages.Append("• ");
                sbProblemMessages.Append(stProblem);
                sbProblemMessages.Append(Environment.NewLine);
            }

            // An empty message list shows no dialog at all.
            if (sbProblemMessages.Length > 0)
            {
                System.Text.StringBuilder sbText = new System.Text.StringBuilder();
                sbText.Append(stPrefixText);
                sbText.Append(Environment.NewLine);
                sbText.Append(Environment.NewLine);
                sbText.Append(sbProblemMessages.ToString());
                if (bLimit)
                {
                    sbText.Append("<...>");
                    sbText.Append(Environment.NewLine);
                }
                sbText.Append(Environment.NewLine);
                APEnvironment.MessageService.Error(sbText.ToString(), "OpcUaInformationModelRepository_Consistency_Error");
            }
        }

        internal static string NormalizePath(string stPath, bool bCaseInsensitive, out bool bIsValid)
        {
            try
            {
                bIsValid = true;
                // A relative path, a null or any string Uri rejects throws and lands in the catch.
                // The input is then returned unchanged and not lowercased, with bIsValid false.
                Uri uri = new Uri(stPath);
                // Absolute file URIs and drive paths become local paths; other absolute URIs keep
                // the input text.
                stPath = uri.IsFile ? uri.LocalPath : stPath;

                if (bCaseInsensitive)
                {
                    stPath = stPath.ToLowerInvariant();
                }

                return stPath;
            }
            catch
            {
                bIsValid = false;
                return stPath;
            }
        }

        internal static string NormalizePath(string stPath, bool bCaseInsensitive)
        {
            return NormalizePath(stPath, bCaseInsensitive, out bool _);
        }

        internal static string LimitNumberOfLines(this System.Text.StringBuilder sbProblems)
        {
            return LimitNumberOfLines(sbProblems, 20);
        }

        internal static string LimitNumberOfLines(System.Text.StringBuilder sbProblems, int numLines)
        {
            if (sbProblems == null) throw new ArgumentNullException(nameof(sbProblems));
            // Zero is allowed and reduces any text with at least one non-empty line to just the
            // marker line.
            if (numLines < 0) throw new ArgumentException(nameof(numLines));

            // Splitting on both '\n' and '\r' and dropping empty entries means a "\r\n" ending
            // counts as one line and blank lines are not counted. For example, 25 non-empty lines
            // with the default of 20 give the first 20 plus "<...>".
            string[] lines = sbProblems.ToString().Split(new char[] { '\n', '\r' } , StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length <= numLines)
            {
                // Within the limit the original text is returned untouched, blank lines included.
                return sbProblems.ToString();
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < numLines; i++)
            {
                sb.AppendLine(lines[i]);
            }
            sb.AppendLine("<...>");
            return sb.ToString();
        }

        static byte[] s_buffer = new byte[4096];
        internal static void CopyStream(Stream source, Stream dest)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (dest == null) throw new ArgumentNullException(nameof(dest));

            int nIn;
            // Copies from the current position of source until Read returns 0. dest is neither
            // flushed nor rewound.
            while ((nIn = source.Read(s_buffer, 0, s_buffer.Length)) > 0)
            {
                dest.Write(s_buffer, 0, nIn);
            }
        }
    }
}
