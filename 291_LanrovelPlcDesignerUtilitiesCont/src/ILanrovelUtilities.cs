using System.Collections.Generic;
using System.IO;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// helper interface for lanrovel utility object
  /// </summary>
  public interface ILanrovelUtilities
  {
    /// <summary>
    /// provides all known lanrovel device/connector type numbers (no io module type)
    /// </summary>
    ILanrovelUtilitiesDeviceTypeNumbers DeviceTypeNumbers { get; }

    /// <summary>
    /// provides interface with functions for accessing/working with task settings
    /// </summary>
    ILanrovelUtilitiesTask Tasks { get; }

    /// <summary>
    /// provides interface with functions for accessing/working with devicve view objects
    /// </summary>
    ILanrovelUtilitiesDeviceObjects DeviceObjects { get; }

    /// <summary>
    /// provides interface with functions for accessing a metaobject property
    /// </summary>
    ILanrovelUtilitiesProperties Properties { get; }

    /// <summary>
    /// provides interface with functions for accessing an application object
    /// </summary>
    ILanrovelUtilitiesApplication Application { get; }

    /// <summary>
    /// provides interface with functions for accessing objects
    /// </summary>
    ILanrovelUtilitiesObjects Objects { get; }

    /// <summary>
    /// provides interface with functions for accessing online objects
    /// </summary>
    ILanrovelUtilitiesOnline Online { get; }

    /// <summary>
    /// provides interface with functions for accessing/working with message window
    /// </summary>
    ILanrovelUtilitiesMessages Messages { get; }

    /// <summary>
    /// provides interface with functions for accessing/working with vvense file
    /// read access
    /// </summary>
    ILanrovelUtilitiesDevDesc DevDesc { get; }

    /// <summary>
    /// provides interface with functions for accessing/working with vvense file
    /// read and write access
    /// </summary>
    ILanrovelUtilitiesDevDesc2 DevDesc2 { get; }

    /// <summary>
    /// provides interface with functions for accessing/working with files in(dependd of call node) plc project folder/and
    /// temporary folder
    /// </summary>
    ILanrovelUtilitiesFiles Files { get; }

    /// <summary>
    /// provides interface with functions for accessing/working with fieldbus settings
    /// </summary>
    ILanrovelUtilitiesFieldBus FieldBus { get; }

    /// <summary>
    /// provides interface with functions for accessing/working with global variablel list
    /// </summary>
    ILanrovelUtilitiesGvl Gvl { get; }

    /// <summary>
    /// provides interface to run lenzes plc commands
    /// </summary>
    ILanrovelUtilitiesCommands Commands { get; }

    /// <summary>
    /// get all file names of specified directory and sub directories (which is part of the project (unter der project directory))
    /// in a file list
    /// </summary>
    /// <param name="fileList">list where the file names are inserted</param>
    /// <param name="parentDirectory">directory for search</param>
    /// <param name="hasCheckSum">checksum file in folder</param>
    void GetAllFiles(List<FileInfo> fileList, DirectoryInfo parentDirectory, ref bool hasCheckSum);

    /// <summary>
    /// create proposal for new object name
    /// </summary>
    /// <param name="nProjectHandle">project object handle</param>
    /// <param name="stBaseName">base name of new object name</param>
    /// <param name="hostStub">object stub of host, if existing, or null</param>
    /// <returns>name of new object (maybe unique object)</returns>
    string CreateUniqueObjectName(int nProjectHandle, string stBaseName, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub hostStub);

    /// <summary>
    /// check if the object name is unique in same host context
    /// </summary>
    /// <param name="nProjectHandle">project object handle</param>
    /// <param name="stIdentifier">current object name</param>
    /// <param name="hostStub">object stub of host, if existing, or null</param>
    /// <returns>true -> new object name is unique, false -> not unique</returns>
    bool CheckUniqueObjectName(int nProjectHandle, string stIdentifier, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub hostStub);

    /// <summary>
    /// converts a hexadecimal (Iec syntax: 16#FFFF1) or a integer string value to type
    /// System.Int32
    /// </summary>
    /// <param name="strValue">hexadecimal (Iec syntax) or integer as string - value to convert</param>
    /// <returns>
    /// converted value as int (32bit)
    /// </returns>
    int GetIntValueIncludedHexIecSyntax(string strValue);

    /// <summary>
    /// Calculate FENVAVEL checksum of an array
    /// </summary>
    /// <param name="byteArray">array with data</param>
    /// <returns>checksum value of passed array</returns>
    uint Checksum32Bit(byte[] byteArray);

    /// <summary>
    /// Calculate FENVAVEL checksum of array list
    /// </summary>
    /// <param name="byteArrays">list of arrays</param>
    /// <returns>checksum value of passed arrays</returns>
    uint Checksum32Bit(List<byte[]> byteArrays);

    /// <summary>
    /// Calculate FENVAVEL checksum of one file
    /// </summary>
    /// <param name="fi">file information object to pass file name and path</param>
    /// <returns>checksum value of passed file</returns>
    uint Checksum32Bit(FileInfo fi);

    /// <summary>
    /// Calculate FENVAVEL checksum of file list
    /// </summary>
    /// <param name="fileList">passed file list</param>
    /// <returns>checksum value of passed files</returns>
    uint Checksum32Bit(List<FileInfo> fileList);
  }
}
