/*
 * Bundles the input files and output directories for a package-building step on top of
 * LdpMergeData, plus the per-culture settings and extra files for the resulting package. The three
 * constructors differ in the outputs they set: the first sets TargetLpkFile and passes the temp
 * directory for both of the base's last two directory arguments, while the other two set
 * LpkTargetDirectory and pass explicit target directories. The third also passes a key file to the
 * base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DescriptionDataFunctions.i900.LdpMerge;
using DorsaVo;
using Version = System.Version;

namespace DescriptionDataFunctions.i900.PtaPackage
{
    public class PtaPackageData : LdpMergeData
    {
        internal FileInfo TargetLpkFile;

        internal DirectoryInfo LpkTargetDirectory;

        /// <summary>
        /// Public and assigned by none of the constructors, so it is null until a caller sets it.
        /// </summary>
        public LpkMergeConfigData LpkMergeConfigData;

        /// <summary>
        /// Leaves LpkTargetDirectory null, so code that reads it must handle that.
        /// </summary>
        public PtaPackageData(FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile,
            DirectoryInfo tempDirectory, FileInfo targetLpkFile) : base(baseDeviceLdpFile, taLdpFile,
            taPackageConfigFile, tempDirectory, tempDirectory)
        {
            TargetLpkFile = targetLpkFile;
        }

        /// <summary>
        /// Leaves TargetLpkFile null and forwards the three target directories unchanged to the
        /// base.
        /// </summary>
        public PtaPackageData(FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile,
            DirectoryInfo lxdTargetDirectory, DirectoryInfo ldpTargetDirectory, DirectoryInfo lpkTargetDirectory,
            DirectoryInfo tempDirectory) : base(baseDeviceLdpFile, taLdpFile, taPackageConfigFile, lxdTargetDirectory,
            ldpTargetDirectory, tempDirectory)
        {
            LpkTargetDirectory = lpkTargetDirectory;
        }

        /// <summary>
        /// Same as the previous constructor, except that signatreKeyFile is also forwarded to the
        /// base.
        /// </summary>
        public PtaPackageData(FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile,
            DirectoryInfo lxdTargetDirectory, DirectoryInfo ldpTargetDirectory, DirectoryInfo lpkTargetDirectory,
            DirectoryInfo tempDirectory, FileInfo signatreKeyFile) : base(baseDeviceLdpFile, taLdpFile,
            taPackageConfigFile, lxdTargetDirectory, ldpTargetDirectory, tempDirectory, signatreKeyFile)
        {
            LpkTargetDirectory = lpkTargetDirectory;
        }
    }

    public class LpkMergeConfigData
    {
        /// <summary>
        /// Keyed by CultureInfo, so each culture holds at most one name string.
        /// </summary>
        internal Dictionary<System.Globalization.CultureInfo, string> PackageNameList =
            new Dictionary<System.Globalization.CultureInfo, string>();

        internal Dictionary<System.Globalization.CultureInfo, string> PackageNameSuffixList =
            new Dictionary<System.Globalization.CultureInfo, string>();

        internal Dictionary<System.Globalization.CultureInfo, string> DisplayNodesList =
            new Dictionary<System.Globalization.CultureInfo, string>();

        public List<AdditionalPackageFile> AdditionalFilesForLpk = new List<AdditionalPackageFile>();
    }

    public class AdditionalPackageFile
    {
        public FileInfo FileInfo;
        public Dictionary<string, string> Properties;

        /// <summary>
        /// Properties always starts as an empty dictionary, so callers can add to it without
        /// checking for null.
        /// </summary>
        public AdditionalPackageFile(FileInfo @file)
        {
            FileInfo = @file;
            Properties = new Dictionary<string, string>();
        }
    }
}
