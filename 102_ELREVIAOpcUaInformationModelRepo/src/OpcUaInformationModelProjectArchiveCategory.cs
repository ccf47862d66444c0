/*
 * Plugs OPC UA information models into project archives, with one archive item for each model.
 * When saving, the project's symbol publishing objects provide model identifications, and each
 * model and all the models it requires become items. Each item is stored as a zip of the XML files
 * in that model's repository folder. When extracting, the zip is unpacked into temporary
 * locations, a target repository is chosen, and the model is installed unless the files are
 * identical or the user declines. Item ids are created by CreateArchiveItemId, which masks ':' and
 * '/'. Every entry point unmasks the id before TryParseArchiveItemId reads it back into an
 * identification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression.Checksums;
using System.IO.Compression;
using System.Globalization;

namespace ELREVIA.OpcUaInformationModelRepository
{
    [TypeGuid("{93087F63-FE40-422D-BD88-D8E2B62B1769}")]
    public class OpcUaInformationModelProjectArchiveCategory : IProjectArchiveCategory4
    {
        #region 'IProjectArchiveCategory4' implementation

        public string Name
        {
            get
            {
                return ELREVIA.OpcUaInformationModelRepository.Resources.Strings.ProjectArchiveCategoryName;
            }
        }

        public string Description
        {
            get
            {
                return ELREVIA.OpcUaInformationModelRepository.Resources.Strings.ProjectArchiveCategoryDescription;
            }
        }

        /// <summary>
        /// All items in this category start out selected. The per-item rules in
        /// IsArchiveItemSelectedByDefault refine this.
        /// </summary>
        public bool SelectByDefault
        {
            get { return true; }
        }

        /// <summary>
        /// Scans every object in the project. Only objects whose type implements
        /// IOpcUaSymbolPublishingObject add their model, together with its required models.
        /// </summary>
        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            List<string> archiveItemIds = new List<string>();
            Dictionary<string, IOpcUaInformationModelIdentification> informationModels = new Dictionary<string, IOpcUaInformationModelIdentification>();
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (typeof(ELREVIA.OpcUaSymbolPublishing.IOpcUaSymbolPublishingObject).IsAssignableFrom(stub.ObjectType))
                {
                    var pubListObject = (OpcUaSymbolPublishing.IOpcUaSymbolPublishingObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
                    CollectInformationModels(pubListObject.InformationModelId, informationModels);
                }
            }
            // The dictionary keys are already unique, so each model appears once even if several
            // objects use it.
            archiveItemIds.AddRange(informationModels.Keys);
            archiveItemIds.Sort();

            return archiveItemIds;
        }

        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            // Ids arrive in masked form, so they are unmasked before parsing, here and in every
            // other entry point.
            stArchiveItemId = UnmaskDisplayName(stArchiveItemId);

            IOpcUaInformationModelIdentification ident;
            if (TryParseArchiveItemId(stArchiveItemId, out ident))
            {
                // The repository's display name is preferred. If the model is not installed, a
                // name built from the identification is used instead.
                return APEnvironment.Repository.FindInformationModel(ident)?.Identification?.DisplayName ?? DisplayNameHelper.BuildDisplayName(ident, false);
            }
            // An id that cannot be parsed is shown as its unmasked text.
            return stArchiveItemId;
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds) { }

        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            stArchiveItemId = UnmaskDisplayName(stArchiveItemId);

            IOpcUaInformationModelIdentification ident;
            if (TryParseArchiveItemId(stArchiveItemId, out ident))
            {
                IRepositorySource repo;
                // Nothing is written to the stream if the model or its repository cannot be found.
                var informationModel = APEnvironment.Repository.FindInformationModel(ident, out repo);
                if (informationModel?.Identification != null && repo != null)
                {
                    // Takes every top-level XML file in the model's folder, not only the nodeset.
                    // Entries use bare file names, so the zip is flat.
                    string[] files = Directory.GetFiles(Path.GetDirectoryName(repo.GetFilePath(informationModel.Identification)), "*.xml");
                    string[] entries = new string[files.Length];
                    for (int i = 0; i < files.Length; ++i)
                    {
                        entries[i] = Path.GetFileName(files[i]);
                    }

                    // The zip is built in a temporary file and then copied into the archive
                    // stream. The finally block deletes it even if packing or copying fails.
                    string stTempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    try
                    {
                        AuthFile.PackIntoZip(stTempFile, files, entries);
                        using (AuthFileStream input = AuthFile.OpenRead(stTempFile))
                        {
                            Utilities.CopyStream(input, stream);
                        }
                    }
                    finally
                    {
                        AuthFile.Delete(stTempFile);
                    }

                }
            }
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            // A null id or stream returns false, which reports a failure for this item.
            if ((stArchiveItemId == null) || (stream == null))
            {
                return false;
            }

            stArchiveItemId = UnmaskDisplayName(stArchiveItemId);

            string stTempFile = null, stExtractedFolder = null;
            try
            {
                // The stream is written to a temporary file because ZipFile.ExtractToDirectory
                // needs a path.
                stTempFile = ExtractStreamToTempFile(stream);
                stExtractedFolder = ExtractZipToTempFolder(stTempFile);

                IOpcUaInformationModelIdentification ident;
                if (TryParseArchiveItemId(stArchiveItemId, out ident))
                {
                    IRepositorySource destRepos;
                    // destRepos is set in every case. The returned flag is true only when exactly
                    // this identification is already installed.
                    bool bInfoModelExists = DetermineTargetRepository(ident, out destRepos);
                    var ePromptRes = DetermineFileOverwriteBehaviour(bInfoModelExists, stExtractedFolder, stArchiveItemId, notifyHandler, destRepos, ident);
                    // Only Yes (overwrite) installs. Cancel returns false and aborts, and No or any
                    // other result returns true without installing.
                    switch (ePromptRes)
                    {
                        case PromptOverwriteResult.Yes: break;
                        case PromptOverwriteResult.Cancel: return false;
                        default: return true;
                    }

                    // Installs from the file named nodeset.xml at the top of the extracted folder.
                    // An id that cannot be parsed skips installing, and the method returns true.
                    APEnvironment.Repository.InstallOpcUaInformationModel(destRepos, Path.Combine(stExtractedFolder, "nodeset.xml"));
                }
            }
            finally
            {
                if (stTempFile != null)
                {
                    AuthFile.Delete(stTempFile);
                }
                if (stExtractedFolder != null)
                {
                    Directory.Delete(stExtractedFolder, true);
                }
            }
            return true;
        }

        #endregion

        #region 'IProjectArchiveCategory3' implementation

        public bool ExtractArchiveItem(
            string stProjectFilePath,
            string stDeviceRepositoryPath,
            string stLibraryRepositoryPath,
            string stArchiveItemId,
            Stream stream,
            IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            // The device and library repository paths are ignored, and the call is handled like
            // the shorter overload.
            return ExtractArchiveItem(stProjectFilePath, stArchiveItemId, stream, notifyHandler);
        }

        public void FinishArchiveItems(
            string stProjectFilePath,
            string stDeviceRepositoryPath,
            string stLibraryRepositoryPath,
            string[] stArchiveItemIds)
        { }

        #endregion

        #region 'IProjectArchiveCategory2' implementation

        public bool IsArchiveItemSelectedByDefault(string archiveItemId, bool saveArchive)
        {
            // During extraction every item is preselected. During saving, an item is preselected
            // only if its model is installed.
            return !saveArchive || IsInformationModelAvailableInRepository(archiveItemId);
        }

        public bool HandleArchiveItemSelectionChanging(string archiveItemId, bool selecting, bool saveArchive)
        {
            // Returns false, refusing the change, only when an item is being selected for saving
            // and its model is not installed. Deselecting is always allowed.
            return !(saveArchive && selecting) || IsInformationModelAvailableInRepository(archiveItemId);
        }

        public void HandleArchiveItemSelectionChanged(string archiveItemId, bool selected, bool saveArchive)
        { }

        public string GetRequiredUserAttention(string archiveItemId, bool selected, bool saveArchive)
        {
            // A warning is returned only when saving an item whose model is missing, whatever its
            // selection state. Otherwise the result is null.
            if (saveArchive)
            {
                if (!IsInformationModelAvailableInRepository(archiveItemId))
                {
                    return Resources.Strings.Error_RequiredModelIsMissing;
                }
            }
            return null;
        }

        #endregion

        #region private helper methods

        /// <summary>
        /// An id that cannot be parsed counts as not available.
        /// </summary>
        private bool IsInformationModelAvailableInRepository(string stArchiveItemId)
        {
            stArchiveItemId = UnmaskDisplayName(stArchiveItemId);
            IOpcUaInformationModelIdentification ident;
            IOpcUaInformationModel informationModel = null;
            if (TryParseArchiveItemId(stArchiveItemId, out ident))
            {
                IRepositorySource repo;
                informationModel = APEnvironment.Repository.FindInformationModel(ident, out repo);
            }
            return (informationModel != null);
        }


        /// <summary>
        /// Creates a new archive item id for an Opc Ua information model.
        /// </summary>
        /// <param name="ident">The OPC UA information model identification.</param>
        private string CreateArchiveItemId(IOpcUaInformationModelIdentification ident)
        {
            // For example, an identification with model URI text "urn:a:b", date 31 January 2020
            // and publisher "a" becomes "urn&colon;a&colon;b, 01&slash;31&slash;2020 (a)". The
            // invariant short date pattern keeps only the date, so any time of day is lost in the
            // round trip.
            string modeluri = DisplayNameHelper.GetModelUri(ident, true);
            string strPubDate = ident.PublicationDate.ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture);
            return string.Format("{0}, {1} ({2})", modeluri, strPubDate, ident.Publisher)
                .Replace(":", "&colon;")
                .Replace("/", "&slash;");
        }

        /// <summary>
        /// Reads from nPos up to the delimiter, consumes it, and returns the text before it. If the
        /// delimiter is missing, reading stops at the end and nPos equals the length, so later
        /// parts come back empty.
        /// </summary>
        private static string ParseArchiveItemIdPart(string stDisplayName, ref int nPos, char cDelimiter)
        {
            StringBuilder builder = new StringBuilder();
            while (nPos < stDisplayName.Length)
            {
                if (cDelimiter == stDisplayName[nPos++])
                {
                    break;
                }
                builder.Append(stDisplayName[nPos - 1]);
            }
            return builder.ToString();
        }

        private static bool TryParseArchiveItemId(
            string stDisplayName,
            out IOpcUaInformationModelIdentification ident)
        {
            ident = null;

            int nPos = 0;
            // For "urn:a:b, 01/31/2020 (a)" this gives "urn:a:b", then " 01/31/2020 " up to '(',
            // and then "a" up to ')'.
            string stModelUri = ParseArchiveItemIdPart(stDisplayName, ref nPos, ',');
            //!id of the form "modelUri", "publicationDate" in norm culture, "publisher"'
            // check whether we have a publication date
            string stPubDate = ParseArchiveItemIdPart(stDisplayName, ref nPos, '(');
            string stPublisher = ParseArchiveItemIdPart(stDisplayName, ref nPos, ')');

            try
            {
                // DateTime.Parse allows the surrounding spaces left in the date part. The date is
                // read with the invariant culture, the same culture CreateArchiveItemId writes it
                // with.
                var publicationDate = DateTime.Parse(stPubDate, CultureInfo.InvariantCulture);
                ident = new OpcUaInformationModelIdentification(stModelUri, stPublisher, publicationDate);
                return true;
            }
            catch
            {
                // Any parse failure, including an empty date part, makes the result false with
                // ident left null.
                return false;
            }
        }

        /// <summary>
        /// This reverses the masking done in CreateArchiveItemId. It has to run before
        /// TryParseArchiveItemId because the parser needs the real characters.
        /// </summary>
        private string UnmaskDisplayName(string stDisplayName)
        {
            return stDisplayName
                .Replace("&colon;", ":")
                .Replace("&slash;", "/");
        }

        /// <summary>
        /// Collect the OPC UA information model from identification 'ident' and store it in the htInformationModel.
        /// </summary>
        private void CollectInformationModels(
            IOpcUaInformationModelIdentification ident,
            Dictionary<string, IOpcUaInformationModelIdentification> htInformationModels)
        {
            // An id that is already present is not added again. The recursion into required models
            // still runs for it.
            string stArchiveItemId = CreateArchiveItemId(ident);
            if (!htInformationModels.TryGetValue(stArchiveItemId, out var dummy))
            {
                htInformationModels.Add(stArchiveItemId, ident);
            }
            // Only models found in the repository add their required models. A model that is not
            // installed is still listed, but without its required models.
            var informationModel = APEnvironment.Repository.FindInformationModel(ident);
            if (informationModel != null)
            {
                // also the required models needs to be stored to avoid missing models on the target system
                foreach (var requiredModel in informationModel.RequiredModels)
                {
                    CollectInformationModels(requiredModel, htInformationModels);
                }
            }
        }

        /// <summary>
        /// All checksum calls share this static 4096-byte buffer.
        /// </summary>
        private static readonly byte[] s_buffer = new byte[4096];

        /// <summary>
        /// Returns the CRC-32 of the whole file, reading it in buffer-sized chunks.
        /// </summary>
        private static long GetFileChecksum(string stPath)
        {
            Crc32 crc32 = new Crc32();
            using (Stream stream = AuthFile.OpenRead(stPath))
            {
                int nRead;
                while ((nRead = stream.Read(s_buffer, 0, s_buffer.Length)) > 0)
                {
                    crc32.Update(s_buffer, 0, nRead);
                }
            }
            return crc32.Value;
        }

        /// <summary>
        /// Extract stream to temp file, will be deleted when processing is finished.
        /// </summary>
        private string ExtractStreamToTempFile(Stream stream)
        {
            // Path.GetTempFileName already creates an empty file. FileMode.Create overwrites it
            // with the stream content.
            string stTempFile = Path.GetTempFileName();
            using (AuthFileStream outputStream = AuthFile.Open(stTempFile, FileMode.Create))
            {
                Utilities.CopyStream(stream, outputStream);
            }
            return stTempFile;
        }

        /// <summary>
        /// Extract zip archive to temp folder, will be deleted when processing is finished.
        /// </summary>
        private string ExtractZipToTempFolder(string stPath)
        {
            // A fresh Guid-named folder keeps concurrent or repeated extractions apart.
            // ExtractArchiveItem deletes it recursively.
            string stExtractedFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(stExtractedFolder);
            ZipFile.ExtractToDirectory(stPath, stExtractedFolder);
            return stExtractedFolder;
        }

        /// <summary>
        /// Checks if two folders have equal content.
        /// Only considers '.xml' files.
        /// Returns false, if one or both folders do not exist.
        /// </summary>
        private bool FolderContentsEqual(string stFolder1, string stFolder2)
        {
            // Only stFolder1 is tested for null. Directory.Exists returns false for a null
            // stFolder2.
            if (stFolder1 != null && Directory.Exists(stFolder1) && Directory.Exists(stFolder2))
            {
                // Only files whose path ends in ".xml" are compared, with a case-sensitive check,
                // so ".XML" files and other files are ignored.
                string[] xmlfiles1 = (from f in Directory.GetFiles(stFolder1)
                                      where f.EndsWith(".xml")
                                      select f).ToArray();
                string[] xmlfiles2 = (from f in Directory.GetFiles(stFolder2)
                                      where f.EndsWith(".xml")
                                      select f).ToArray();

                if (xmlfiles1.Length != xmlfiles2.Length)
                {
                    return false;
                }

                // Sorting both lists pairs files up by position. A name mismatch at any position,
                // compared without case, means the folders differ.
                Array.Sort(xmlfiles1);
                Array.Sort(xmlfiles2);

                for (int i = 0; i < xmlfiles1.Length; ++i)
                {
                    string fn1 = Path.GetFileName(xmlfiles1[i]);
                    string fn2 = Path.GetFileName(xmlfiles2[i]);
                    if (!fn1.Equals(fn2, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }

                    // Contents are compared by CRC-32, not byte by byte.
                    if (GetFileChecksum(xmlfiles1[i]) != GetFileChecksum(xmlfiles2[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        private bool DetermineTargetRepository(IOpcUaInformationModelIdentification ident, out IRepositorySource destRepos)
        {
            // if the exact information model exists, use this repository as target destination folder to extract file to
            // if there is another version of this information model, also nothing goes wrong, just extract into another directory
            // if no repository exists at all extract to the first repository - id one at least one exists
            var informationModel = APEnvironment.Repository.FindInformationModel(ident, out destRepos);
            // No installed match falls back to the first configured repository and reports that
            // the model does not exist.
            if (informationModel == null)
            {
                destRepos = APEnvironment.Repository.Sources[0];
                return false;
            }
            else
            {
                // A model found under a different identification returns false, so the caller
                // installs without prompting. destRepos stays the repository where that model was
                // found.
                return informationModel.Identification.Equals(ident);
            }
        }

        private PromptOverwriteResult DetermineFileOverwriteBehaviour(
            bool bInformationModelAlreadyExists,
            string stExtractedFolder,
            string stArchiveItemId,
            IExtractProjectArchiveNotifyHandler notifyHandler,
            IRepositorySource destRepos,
            IOpcUaInformationModelIdentification ident)
        {
            // No means skip installing. It is also the result when the model exists, the files
            // differ, and there is no notify handler.
            PromptOverwriteResult eRes = PromptOverwriteResult.No; // default

            // If the model already exists and its folder holds the same XML files, No is returned
            // without prompting. If the files differ, the user is asked through the notify
            // handler.
            if (bInformationModelAlreadyExists)
            {
                // check if existing files are exactly same files - skip extraction than
                // otherwise prompt for user action
                if (FolderContentsEqual(stExtractedFolder, Path.GetDirectoryName(destRepos.GetFilePath(ident))))
                {
                    eRes = PromptOverwriteResult.No;
                }
                else if (notifyHandler != null)
                {
                    eRes = notifyHandler.PromptOverwrite(stArchiveItemId, null);
                }
            }
            else
            {
                // A model that is not installed is always installed, without prompting.
                eRes = PromptOverwriteResult.Yes;
            }
            return eRes;
        }

        #endregion
    }
}
