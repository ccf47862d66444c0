/*
 * Holds the file and directory inputs for an LDP merge and extends LxdMergeData, whose inherited
 * members TaPackageConfigFile, LxdTargetDirectory and TempDirectory are set here. Three
 * constructor overloads fill growing subsets of these inputs. None of the overloads sets
 * TargetLdpFilePath, the signature key id or parameters, LdpMergeConfigData or SlaveData, so those
 * fields keep their default values until they are assigned after construction.
 */
using DescriptionDataFunctions.i900.Contracts;
using DescriptionDataFunctions.i900.LxdMerge;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace DescriptionDataFunctions.i900.LdpMerge
{
    public class LdpMergeData : LxdMergeData
    {
        internal FileInfo BaseDeviceLdpFile;

        internal FileInfo TaLdpFile;

        internal FileInfo SignatureKeyFile;

        internal DirectoryInfo LdpTargetDirectory;

        internal string TargetLdpFilePath;

        internal string SignaturePrivateKeyId;
        /// <summary>
        /// RSAParameters is a struct, so before it is assigned this field is not null; its key
        /// component arrays are null instead.
        /// </summary>
        internal RSAParameters SignaturePrivateKey;

        internal LdpMergeConfigData LdpMergeConfigData;

        /// <summary>
        /// This stays null until it is assigned, because no constructor creates the list.
        /// </summary>
        internal IList<SlaveLdpData> SlaveData;

        public LdpMergeData(FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, DirectoryInfo ldpTargetDirectory, DirectoryInfo tempDirectory)
        {
            BaseDeviceLdpFile = baseDeviceLdpFile;
            TaLdpFile = taLdpFile;
            TaPackageConfigFile = taPackageConfigFile;
            LdpTargetDirectory = ldpTargetDirectory;
            TempDirectory = tempDirectory;
        }

        /// <summary>
        /// This overload also sets the inherited LxdTargetDirectory, which the first overload
        /// leaves unset.
        /// </summary>
        public LdpMergeData(FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, DirectoryInfo lxdTargetDirectory, DirectoryInfo ldpTargetDirectory, DirectoryInfo tempDirectory)
        {
            BaseDeviceLdpFile = baseDeviceLdpFile;
            TaLdpFile = taLdpFile;
            TaPackageConfigFile = taPackageConfigFile;
            LxdTargetDirectory = lxdTargetDirectory;
            LdpTargetDirectory = ldpTargetDirectory;
            TempDirectory = tempDirectory;
        }

        /// <summary>
        /// This overload matches the previous one and adds SignatureKeyFile; the key id and
        /// RSAParameters are not read from that file here.
        /// </summary>
        public LdpMergeData(FileInfo baseDeviceLdpFile, FileInfo taLdpFile, FileInfo taPackageConfigFile, DirectoryInfo lxdTargetDirectory, DirectoryInfo ldpTargetDirectory, DirectoryInfo tempDirectory, FileInfo signatureKeyFile)
        {
            BaseDeviceLdpFile = baseDeviceLdpFile;
            TaLdpFile = taLdpFile;
            TaPackageConfigFile = taPackageConfigFile;
            LxdTargetDirectory = lxdTargetDirectory;
            LdpTargetDirectory = ldpTargetDirectory;
            TempDirectory = tempDirectory;
            SignatureKeyFile = signatureKeyFile;
        }
    }
}
