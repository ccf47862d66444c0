using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// Provides a class to call some helping functions.
    /// </summary>
    [TypeGuid("{FEEAA482-A1DD-46FE-A13B-C6959E2E01D5}"), SystemInterface("Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilities")]
    internal class Plugin : ILanrovelUtilities, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Static, so every Plugin instance shares the same helper objects and their state.
        /// </summary>
        private static readonly LanrovelUtilitiesTasks LanrovelUtilitiesTasks = new LanrovelUtilitiesTasks();
        private static readonly LanrovelUtilitiesDeviceObjects LanrovelUtilitiesDeviceObjects = new LanrovelUtilitiesDeviceObjects();
        private static readonly LanrovelUtilitiesProperties LanrovelUtilitiesProperties = new LanrovelUtilitiesProperties();
        private static readonly LanrovelUtilitiesOnline LanrovelUtilitiesOnline = new LanrovelUtilitiesOnline();
        private static readonly LanrovelUtilitiesMessages LanrovelUtilitiesMessages = new LanrovelUtilitiesMessages();
        private static readonly LanrovelUtilitiesDeviceTypeNumbers LanrovelUtilitiesDeviceTypeNumbers = new LanrovelUtilitiesDeviceTypeNumbers();
        private static readonly LanrovelUtilitiesDevDesc LanrovelUtilitiesDevDesc = new LanrovelUtilitiesDevDesc();
        private static readonly LanrovelUtilitiesObjects LanrovelUtilitiesObjects = new LanrovelUtilitiesObjects();
        private static readonly LanrovelUtilitiesApplication LanrovelUtilitiesApplication = new LanrovelUtilitiesApplication();
        private static readonly LanrovelUtilitiesFiles LanrovelUtilitiesFiles = new LanrovelUtilitiesFiles();
        private static readonly LanrovelUtilitiesFieldBus LanrovelUtilitiesFieldBus = new LanrovelUtilitiesFieldBus();
        private static readonly LanrovelUtilitiesGvl LanrovelUtilitiesGvl = new LanrovelUtilitiesGvl();
        private static readonly LanrovelUtilitiesCommands LanrovelUtilitiesCommands = new LanrovelUtilitiesCommands();

        #region variables
        /// <summary>
        /// Static, so initialization is tracked across all instances; the flag is set but nothing
        /// here reads it beyond Init.
        /// </summary>
        private static bool _isInitialized = false;
        #endregion

        private void Init()
        {
            if (_isInitialized)
                return;

            _isInitialized = true;
        }

        #region Implementation of ILanrovelUtilities
        /// <summary>
        /// All helping method in class LanrovelUtilitiesTasks
        /// </summary>
        public ILanrovelUtilitiesTask Tasks => LanrovelUtilitiesTasks;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesDeviceObjects
        /// </summary>
        public ILanrovelUtilitiesDeviceObjects DeviceObjects => LanrovelUtilitiesDeviceObjects;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesProperties
        /// </summary>
        public ILanrovelUtilitiesProperties Properties => LanrovelUtilitiesProperties;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesApplication
        /// </summary>
        public ILanrovelUtilitiesApplication Application => LanrovelUtilitiesApplication;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesDevDesc
        /// </summary>
        public ILanrovelUtilitiesDevDesc DevDesc => LanrovelUtilitiesDevDesc;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesDevDesc
        /// </summary>
        public ILanrovelUtilitiesDevDesc2 DevDesc2 => LanrovelUtilitiesDevDesc;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesObjects
        /// </summary>
        public ILanrovelUtilitiesObjects Objects => LanrovelUtilitiesObjects;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesOnline
        /// </summary>
        public ILanrovelUtilitiesOnline Online => LanrovelUtilitiesOnline;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesMessages
        /// </summary>
        public ILanrovelUtilitiesMessages Messages => LanrovelUtilitiesMessages;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesDeviceTypeNumbers
        /// </summary>
        public ILanrovelUtilitiesDeviceTypeNumbers DeviceTypeNumbers => LanrovelUtilitiesDeviceTypeNumbers;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesFiles
        /// </summary>
        public ILanrovelUtilitiesFiles Files => LanrovelUtilitiesFiles;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesFieldBus
        /// </summary>
        public ILanrovelUtilitiesFieldBus FieldBus => LanrovelUtilitiesFieldBus;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesGvl
        /// </summary>
        public ILanrovelUtilitiesGvl Gvl => LanrovelUtilitiesGvl;

        /// <summary>
        /// All helping method in class LanrovelUtilitiesCommands
        /// </summary>
        public ILanrovelUtilitiesCommands Commands => LanrovelUtilitiesCommands;

        /// <summary>
        /// Gets all files of a directory incl. subdirectories.
        /// </summary>
        /// <param name="fileList">Adds all files of the given directory recursively.</param>
        /// <param name="parentDirectory">Directory containing files.</param>
        /// <param name="hasCheckSum">Categorizes whether the given files are subject of checksum calculation. Requires *.a37 files in all directories.</param>
        public void GetAllFiles(List<FileInfo> fileList, DirectoryInfo parentDirectory, ref bool hasCheckSum)
        {
            // Fills the caller's list in place; hasCheckSum is passed by reference so the helper
            // can change the caller's flag.
            LanrovelUtilitiesFiles.GetAllFiles(fileList, parentDirectory, ref hasCheckSum);
        }

        /// <summary>
        /// Method to extend default identifier (variable) by instance path.
        /// </summary>
        /// <param name="nProjectHandle">Project handle.</param>
        /// <param name="stBaseName">Identifier of variable.</param>
        /// <param name="hostStub">Host which contains variable</param>
        /// <returns>Unified identifier.</returns>
        public string CreateUniqueObjectName(int nProjectHandle, string stBaseName, IMetaObjectStub hostStub)
        {
            return UniqueIdentifier.CreateUniqueIdentifier(nProjectHandle, stBaseName, hostStub);
        }


        /// <summary>
        /// Checks whether a specific identifier is unique inside a project / controller instance context.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="stIdentifier">Identifier of variable.</param>
        /// <param name="hostStub">Host, whose internal scope will be checked.</param>
        /// <returns>Whether the identifier is unique.</returns>
        public bool CheckUniqueObjectName(int nProjectHandle, string stIdentifier, IMetaObjectStub hostStub)
        {
            return UniqueIdentifier.CheckUniqueIdentifier(nProjectHandle, stIdentifier, hostStub);
        }

        /// <summary>
        /// Returns an int value of a given std string. The std string could be written as an
        /// normal string (int) or in IEC 61131-3 hex syntax (16#).
        /// </summary>
        /// <param name="strValue">value add as string.</param>
        /// <returns>Returns int value.</returns>
        public int GetIntValueIncludedHexIecSyntax(string strValue)
        {
            // The prefix test ignores case, so "16#FF" and "16#ff" both give 255; other text goes
            // through int.Parse and throws FormatException when it is not a plain integer.
            if (strValue.ToLower().StartsWith("16#"))
                return int.Parse(strValue.Substring(3), NumberStyles.HexNumber);

            return int.Parse(strValue);
        }

        /// <summary>
        /// Calculates the CRC32 checksum sum for a given byte array.
        /// </summary>
        /// <param name="byteArray"> byteArray input array.</param>
        /// <returns>Returns CRC32 checksum.</returns>
        public uint Checksum32Bit(byte[] byteArray)
        {
            return ChecksumCalculation.Checksum32Bit(byteArray);
        }

        /// <summary>
        /// Calculates the CRC32 checksum sum for a group of byte arrays.
        /// </summary>
        /// <param name="byteArrays"> Array of byte arrays.</param>
        /// <returns>Returns CRC32 checksum.</returns>
        public uint Checksum32Bit(List<byte[]> byteArrays)
        {
            return ChecksumCalculation.Checksum32Bit(byteArrays);
        }

        /// <summary>
        /// Calculates the CRC32 checksum sum for a given file.
        /// </summary>
        /// <param name="fi"> fileInfo input.</param>
        /// <returns>Returns CRC32 checksum.</returns>
        public uint Checksum32Bit(FileInfo fi)
        {
            return ChecksumCalculation.Checksum32Bit(fi);
        }

        /// <summary>
        /// Calculates the CRC32 checksum sum for a given list of files.
        /// </summary>
        /// <param name="fileList">FileInfo list input.</param>
        /// <returns>Returns CRC32 checksum.</returns>
        public uint Checksum32Bit(List<FileInfo> fileList)
        {
            return ChecksumCalculation.Checksum32Bit(fileList);
        }

        #endregion

        #region method ISystemInstanceRequiresInitialization
        /// <summary>
        /// invoked if all components are available
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Initialization runs only inside a host process whose name contains one of these
            // strings; in other processes, such as tools loading the plug-in, it is skipped.
            string processName = Process.GetCurrentProcess().ProcessName;
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 || processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Init();
            }
        }
        #endregion
    }
}
