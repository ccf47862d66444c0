/*
 * Carries the state of one merge of a base LXD with a TA LXD: the input files and directories, the
 * loaded documents and per-culture string tables for both sides, object index ids grouped by how
 * they were added or redefined, and text maps keyed by strings. The constructors only store paths
 * and directories; the documents, structures and lists are filled by other code. Setting BaseLxd
 * also derives BaseLxdOriginalVersion, so assign BaseLxd before reading that version.
 * TaRelatedSelectTextsFor4000 forwards to the attached LxdMergeConfigData and yields null until
 * one is set.
 */
namespace DescriptionDataFunctions.i900.LxdMerge
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml.Schema;

    using Lanrovel.Engineering.Ldp;
    using DorsaVo;

    public class LxdMergeData
    {
        internal FileInfo TaPackageConfigFile;

        internal DirectoryInfo LxdTargetDirectory;

        internal DirectoryInfo TempDirectory;

        internal FileInfo BaseLxdFile;

        /// <summary>
        /// Backing field for BaseLxd; assign through the property so that BaseLxdOriginalVersion
        /// stays in step with it.
        /// </summary>
        private LXD baseLxd;

        internal LXDFileStructure BaseLxdFileStructure;

        internal Dictionary<CultureInfo, LXD> BaseLxdStringTables = new Dictionary<CultureInfo, LXD>();

        internal Dictionary<CultureInfo, LXD> BaseLxdShortTextStringTables = new Dictionary<CultureInfo, LXD>();

        /// <summary>
        /// Set only by the BaseLxd setter; it is 0.0 when the identification chain is incomplete.
        /// </summary>
        internal Version BaseLxdOriginalVersion;

        internal FileInfo TaLxdFile;

        internal LXD TaLxd;

        internal LXDFileStructure TaLxdFileStructure;

        internal Dictionary<CultureInfo, LXD> TaLxdStringTables = new Dictionary<CultureInfo, LXD>();

        internal Dictionary<CultureInfo, LXD> TaLxdShortTextStringTables = new Dictionary<CultureInfo, LXD>();

        internal int TaNumber;

        internal int TaVersion;

        internal string TaEncodedType;

        internal List<LXDSelectText> TaRelatedLxdSelectTextsOf1018Sub2;

        internal LXDSelectText TaRelatedLxdSelectTextOf4000;

        internal LXDSelectText TaRelatedLxdSelectTextOf2013Sub1;

        /// <summary>
        /// Extra files supplied by the caller, kept apart from AdditionalFilesForLxdDefinedByConfig
        /// in the config data.
        /// </summary>
        internal List<FileInfo> AdditionalFilesForLxdDefinedByCaller = new List<FileInfo>();

        internal XmlSchema LxdSchema;

        internal FileInfo LxdSchemaFile;

        internal List<IndexId> IndexIdsOfAddedObjects = new List<IndexId>();

        internal List<IndexId> IndexIdsOfRedefinedSimpleObjects = new List<IndexId>();

        internal List<IndexId> IndexIdsOfAddedRecordSubObjects = new List<IndexId>();

        internal List<IndexId> IndexIdsOfRedefinedRecordSubObjects = new List<IndexId>();

        internal string TargetLxdFileName;

        internal string TempLxdMainDocumentFilePath;

        internal LXDFileStructure TempLxdFileStructure;

        internal Dictionary<String, String> RidsAndFallbackTextsOfAllRedefinitionElements =
            new Dictionary<string, string>();

        internal Dictionary<String, String> RidsAndFallbackTextsOfReallyChangedTexts =
            new Dictionary<string, string>();

        internal LxdMergeConfigData LxdMergeConfigData;

        /// <summary>
        /// Leaves every path, directory and config reference null; only the collections initialised
        /// at their fields exist.
        /// </summary>
        internal LxdMergeData()
        {
        }

        public LXD BaseLxd
        {
            get
            {
                return this.baseLxd;
            }
            set
            {
                this.baseLxd = value;

                // Any null link in the chain, down to TypedVersion, falls back to an empty version
                // instead of throwing.
                if (this.baseLxd == null
                    || this.baseLxd.Device == null
                    || this.baseLxd.Device.Identity == null
                    || this.baseLxd.Device.Identity.LanrovelSoftwareIdentification == null
                    || null
                    == this.baseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion)
                {
                    this.BaseLxdOriginalVersion = new Version();
                }
                else
                {
                    // Version(string) parses the text, so "2.1.0" gives Major 2, Minor 1 and Build
                    // 0; a badly formed string throws.
                    this.BaseLxdOriginalVersion = new Version(
                        this.baseLxd.Device.Identity.LanrovelSoftwareIdentification.Version);
                }
            }
        }

        public Dictionary<CultureInfo, String> TaRelatedSelectTextsFor4000
        {
            get
            {
                // Without attached config data the caller gets null, not an empty dictionary, so
                // callers must check for it.
                if (this.LxdMergeConfigData == null)
                {
                    return null;
                }
                return this.LxdMergeConfigData.SelectTextFor4000List;
            }
        }

        /// <summary>
        /// The LxdFileStructure object of the target lxd file.
        /// </summary>
        public LXDFileStructure TargetLxdFileStructure { get; set; }

        /// <summary>
        /// The LxdFileStructure object of the updated lxd file.
        /// </summary>
        public LXDFileStructure UpdatedLxdFileStructure { get; set; }

        /// <summary>
        /// Stores the inputs as given, without checking for null or existence; nothing is read from
        /// disk here.
        /// </summary>
        public LxdMergeData(FileInfo baseLxdFile, FileInfo taLxdFile, FileInfo taPackageConfigFile, DirectoryInfo lxdTargetDirectory, DirectoryInfo tempDirectory)
        {
            this.BaseLxdFile = baseLxdFile;
            this.TaLxdFile = taLxdFile;
            this.TaPackageConfigFile = taPackageConfigFile;
            this.LxdTargetDirectory = lxdTargetDirectory;
            this.TempDirectory = tempDirectory;
        }

        public LxdMergeData(FileInfo baseLxdFile, FileInfo taLxdFile, FileInfo taPackageConfigFile, DirectoryInfo lxdTargetDirectory, DirectoryInfo tempDirectory, string lxdSchemaFullPath, XmlSchema lxdSchema)
            : this(baseLxdFile, taLxdFile, taPackageConfigFile, lxdTargetDirectory, tempDirectory)
        {
            // Runs after the five-argument constructor; FileInfo throws on a null path, though the
            // file need not exist.
            this.LxdSchemaFile = new FileInfo(lxdSchemaFullPath);
            this.LxdSchema = lxdSchema;
        }

        public String TidMappingSearchDirectory;
    }
}
