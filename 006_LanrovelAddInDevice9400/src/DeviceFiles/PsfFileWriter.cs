namespace Lanrovel.AddIn.Device9400.DeviceFiles
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Text;

  using Lanrovel.Engineering;
  using Lanrovel.Engineering.Communication.Contracts.Model;
  using Lanrovel.Engineering.Device.Contracts.Services;
  using DorsaVo;
  using Lanrovel.Engineering.Parameter.Contracts.Model;
  using Lanrovel.Model.Device;

  using Microsoft.Practices.Unity;

  /// <summary>
  /// Encapsulates reading/writing from a binary file. 
  /// </summary>
  internal class PsfFileWriter
  {
    #region Fields

    /// <summary>
    /// Tracing instance.
    /// </summary>
    private readonly ITracing tracing;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PsfFileWriter"/> class.
    /// </summary>
    public PsfFileWriter()
    {
      // Tracing is set up first so that later failures can always be logged.
      this.tracing = SystemManager.GetTracing(this);

      SystemManager.InjectServices(this);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the LXD DescriptionManager.
    /// </summary>
    [Dependency]
    public ILxdDescriptionManager LxdDescriptionManager { get; set; }

    /// <summary>
    /// Gets or sets the DeviceModuleManager.
    /// </summary>
    [Dependency]
    public IDeviceModuleManager DeviceModuleManager { get; set; }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Writes the Parameterset file.
    /// </summary>
    /// <param name="writer">The _writer.</param>
    /// <param name="device">The device.</param>
    /// <param name="parameterValues">The parameter values.</param>
    /// <returns>True if the writing was successful.</returns>
    public bool WriteParametersetFile(BinaryWriter writer, IDevice device, IEnumerable<IParameterValue> parameterValues)
    {
      // Missing arguments give false without writing anything to the stream.
      if (writer == null || device == null || parameterValues == null)
      {
        return false;
      }

      bool blnSuccess = true;

      try
      {
        // The control card type key and version below come from this description, so a missing
        // description ends the whole write through the catch.
        var lxdDevice = this.LxdDescriptionManager.GetLxd(device);

        // Create two default byte arrays with 000000 values
        byte[] emptyTypekeyArray = new byte[18];
        byte[] emptyVersionArray = new byte[14];

        // Identification
        writer.Write((ushort)1);
        writer.Write((ushort)4);

        // Total Length
        long positionLengthControlcard = writer.BaseStream.Position;
        // Back-filled at the end with the size from the first parameter data to the end of the
        // stream, plus 4 for the trailing checksum.
        writer.Write((uint)0);

        // Size of DeviceInfo-Field
        long positionDefinitionSizeControlcard = writer.BaseStream.Position;
        writer.Write((ushort)0);

        // TypekeyControlCard
        long positionTypekeyControlcard = writer.BaseStream.Position;
        // The slots from here on hold ushort offsets to each module's info record. Because they
        // are ushort, the header has to stay within the first 64 KB.
        writer.Write((ushort)0);

        // TypekeyExtensionmodule1
        long positionTypekeyExtensionmodule1 = writer.BaseStream.Position;
        writer.Write((ushort)0);

        // TypekeyExtensionmodule2
        long positionTypekeyExtensionmodule2 = writer.BaseStream.Position;
        writer.Write((ushort)0);

        // TypekeyActiveSafety
        long positionTypekeySafetyModule = writer.BaseStream.Position;
        writer.Write((ushort)0);

        // NameTypekeyControlCard
        long positionTypekeyNameControlcard = writer.BaseStream.Position;
        writer.Write((ushort)0);

        // NameTypekeyExtensionmodule1
        long positionTypekeyNameExtensionmodule1 = writer.BaseStream.Position;
        writer.Write((ushort)0);

        // NameTypekeyExtensionmodule2
        long positionTypekeyNameExtensionmodule2 = writer.BaseStream.Position;
        writer.Write((ushort)0);

        // NameTypekeyActiveSafety
        long positionTypekeyNameSafetyModule = writer.BaseStream.Position;
        writer.Write((ushort)0);

        // Altes Feld - reserviert
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write((ushort)0);

        // Controlcard:
        byte[] typekeyArray = this.GetTypeKeyByteArray(lxdDevice.Identity);
        byte[] versionArray = this.GetSoftwareVersionByteArray(lxdDevice.Identity.LanrovelSoftwareIdentification);

        // Write type- and version information in file
        WriteAtPosition(writer, positionTypekeyControlcard, (ushort)writer.BaseStream.Position);
        writer.Write(typekeyArray);
        writer.Write(versionArray);

        // Reserve checksum and length for parameterblock
        long positionChecksumControlcardInfo = writer.BaseStream.Position;
        writer.Write((uint)0);
        long positionDefintionSizeControlcardInfo = writer.BaseStream.Position;
        // The "DefinitionSize" field later receives the parameter block size, and the "Length"
        // field receives its start offset, not a length.
        writer.Write((uint)0);
        long positionLengthControlcardInfo = writer.BaseStream.Position;
        writer.Write((uint)0);

        // Extensionmodule 1
        var slotExtensionModule1 = this.DeviceModuleManager.GetSlot(device, "Slot_ExtensionModule_1");
        var module1 = this.DeviceModuleManager.GetDeviceModule(slotExtensionModule1);

        // With no module in the slot, zero-filled type key and version fields still keep the
        // record the same size.
        if (module1 == null)
        {
          typekeyArray = new byte[18];
          versionArray = new byte[14];
        }
        else
        {
          LXDDeviceModuleBase module1Lxd = this.LxdDescriptionManager.GetLxd(module1);
          typekeyArray = this.GetProductTypeByteArray(module1Lxd.Identity.LanrovelSoftwareIdentification);
          versionArray = this.GetSoftwareVersionByteArray(module1Lxd.Identity.LanrovelSoftwareIdentification);
        }

        // Write type- and version information in file
        WriteAtPosition(writer, positionTypekeyExtensionmodule1, (ushort)writer.BaseStream.Position);
        writer.Write(typekeyArray);
        writer.Write(versionArray);

        // Reserve checksum and length for parameterblock
        long positionChecksumExtensionModule1Info = writer.BaseStream.Position;
        writer.Write((uint)0);
        long positionDefintionSizeExtensionModule1Info = writer.BaseStream.Position;
        writer.Write((uint)0);
        long positionLengthExtensionModule1Info = writer.BaseStream.Position;
        writer.Write((uint)0);

        // Extensionmodule 2
        var slotExtensionModule2 = this.DeviceModuleManager.GetSlot(device, "Slot_ExtensionModule_2");
        var module2 = this.DeviceModuleManager.GetDeviceModule(slotExtensionModule2);
        if (module2 == null)
        {
          typekeyArray = new byte[18];
          versionArray = new byte[14];
        }
        else
        {
          LXDDeviceModuleBase module2Lxd = this.LxdDescriptionManager.GetLxd(module2);
          typekeyArray = this.GetProductTypeByteArray(module2Lxd.Identity.LanrovelSoftwareIdentification);
          versionArray = this.GetSoftwareVersionByteArray(module2Lxd.Identity.LanrovelSoftwareIdentification);
        }

        // Write type- and version information in file
        WriteAtPosition(writer, positionTypekeyExtensionmodule2, (ushort)writer.BaseStream.Position);
        writer.Write(typekeyArray);
        writer.Write(versionArray);

        // Reserve checksum and length for parameterblock
        long positionChecksumExtensionModule2Info = writer.BaseStream.Position;
        writer.Write((uint)0);
        long positionDefintionSizeExtensionModule2Info = writer.BaseStream.Position;
        writer.Write((uint)0);
        long positionLengthExtensionModule2Info = writer.BaseStream.Position;
        writer.Write((uint)0);

        // Safty Extension Module
        var slotSafetyModule3 = this.DeviceModuleManager.GetSlot(device, "Slot_SafetyModule");
        var safetyModule = this.DeviceModuleManager.GetDeviceModule(slotSafetyModule3);
        if (safetyModule == null)
        {
          typekeyArray = new byte[18];
          versionArray = new byte[14];
        }
        else
        {
          LXDDeviceModuleBase safetyModuleLxd = this.LxdDescriptionManager.GetLxd(safetyModule);
          typekeyArray = this.GetProductTypeByteArray(safetyModuleLxd.Identity.LanrovelSoftwareIdentification);
          versionArray = this.GetSoftwareVersionByteArray(safetyModuleLxd.Identity.LanrovelSoftwareIdentification);
        }

        // Write type- and version information in file
        // Safetyboard is not needed, but must be written and read
        // for backward compatibility

        // Safetyboard TK und Version -> nicht verwendet
        WriteAtPosition(writer, positionTypekeySafetyModule, (ushort)writer.BaseStream.Position);
        // Zero-filled arrays are written on purpose, so the safety module identity fetched above
        // is not stored.
        writer.Write(emptyTypekeyArray);
        writer.Write(emptyVersionArray);

        // Reserve checksum and length for parameterblock
        long positionChecksumSafetyModuleInfo = writer.BaseStream.Position;
        writer.Write((uint)0);
        long positionDefintionSizeSafetyModuleInfo = writer.BaseStream.Position;
        writer.Write((uint)0);
        long positionLengthSafetyModuleInfo = writer.BaseStream.Position;
        writer.Write((uint)0);

        // Name of the control card
        WriteAtPosition(writer, positionTypekeyNameControlcard, (ushort)writer.BaseStream.Position);
        writer.Write(emptyTypekeyArray);
        writer.Write(emptyVersionArray);
        writer.Write((uint)0);

        // Name of extension module 1
        WriteAtPosition(writer, positionTypekeyNameExtensionmodule1, (ushort)writer.BaseStream.Position);
        writer.Write(emptyTypekeyArray);

        // Name of extension module 2
        WriteAtPosition(writer, positionTypekeyNameExtensionmodule2, (ushort)writer.BaseStream.Position);
        writer.Write(emptyTypekeyArray);

        // Name of the safety module
        WriteAtPosition(writer, positionTypekeyNameSafetyModule, (ushort)writer.BaseStream.Position);
        // The name record for the safety module uses the 14-byte version array plus 4 bytes, which
        // is 18 bytes in total, the same as the other name records.
        writer.Write(emptyVersionArray);
        writer.Write((uint)0);

        // Reserved bytes
        writer.Write(new byte[128]);

        // write the actual length of this definition block
        WriteAtPosition(writer, positionDefinitionSizeControlcard, (ushort)writer.BaseStream.Position);

        // Does the device has an extension module - this decides whether parameters should be written in the file for the extension module.
        bool hasExtensionModule1 = false;
        if (module1 != null)
        {
          // Only a module whose description is an LXDDeviceModule gets its own block. Otherwise
          // its 13000-13999 codes stay in the control card block.
          hasExtensionModule1 = this.LxdDescriptionManager.GetLxd(module1) is LXDDeviceModule;
        }

        // Does the device has an extension module - this decides whether parameters should be written in the file for the extension module.
        bool hasExtensionModule2 = false;
        if (module2 != null)
        {
          hasExtensionModule2 = this.LxdDescriptionManager.GetLxd(module2) is LXDDeviceModule;
        }

        // Does the device has active elements - this decides whether parameters should be written in the file for the safety module.
        bool hasSafetyModule = this.HasActiveElements(safetyModule);

        // Create sorted list of all parameters.
        SortedList<CodeId, IParameterValue> parameters = new SortedList<CodeId, IParameterValue>();
        foreach (IParameterValue parameterValue in parameterValues)
        {
          // SortedList.Add throws on a duplicate id, which makes the whole write fail. The sorting
          // keeps the entries in ascending order inside each block.
          parameters.Add((CodeId)parameterValue.Parameter.Id, parameterValue);
        }

        // Write parameter for the ControlCard into the file.
        long positionPricessData = writer.BaseStream.Position;

        // "Filing" of the two missing length specifications
        WriteAtPosition(writer, positionLengthControlcardInfo, System.Convert.ToUInt32(positionPricessData));

        // Each block CRC starts from uint.MaxValue, unlike the reader's first call to
        // GetCRCChecksum, which has no seed argument.
        uint checkSum0 = uint.MaxValue;

        // Write Controlcard parameters        
        foreach (var kvp in parameters)
        {
          CodeId id = kvp.Key;

          IParameterValue parameterValue = kvp.Value;

          // Code ranges that belong to a module with its own block are left out here, so each
          // parameter is written exactly once.
          if (hasExtensionModule1 && id.Code >= 13000 && id.Code < 14000)
          {
            continue;
          }

          if (hasExtensionModule2 && id.Code >= 14000 && id.Code < 15000)
          {
            continue;
          }

          if (hasSafetyModule && id.Code >= 15000 && id.Code < 15200)
          {
            continue;
          }

          checkSum0 = this.WriteParameter(writer, parameterValue, checkSum0);
        }

        // Controlcard Parameters finished
        // file the missing values
        WriteAtPosition(writer, positionChecksumControlcardInfo, checkSum0);
        // Block size in bytes, measured from where the block started to the current end of the
        // stream.
        WriteAtPosition(writer, positionDefintionSizeControlcardInfo, System.Convert.ToUInt32(writer.BaseStream.Position - positionPricessData));

        // Write parameter for the extension module 1 into the file.
        if (hasExtensionModule1)
        {
          long positionPricessData1 = writer.BaseStream.Position;

          // "Filing the  two missing length specifications
          WriteAtPosition(writer, positionLengthExtensionModule1Info, System.Convert.ToUInt32(positionPricessData1));

          uint checkSum1 = uint.MaxValue;

          foreach (var kvp in parameters)
          {
            CodeId id = kvp.Key;

            IParameterValue parameterValue = kvp.Value;

            if (id.Code >= 13000 && id.Code < 14000)
            {
              checkSum1 = this.WriteParameter(writer, parameterValue, checkSum1);
            }
          }

          // Extension Module 1 Parameters finished
          // file the missing values
          WriteAtPosition(writer, positionChecksumExtensionModule1Info, checkSum1);
          WriteAtPosition(writer, positionDefintionSizeExtensionModule1Info, System.Convert.ToUInt32(writer.BaseStream.Position - positionPricessData1));
        }

        // Write parameter for the extension module 2 into the file.
        if (hasExtensionModule2)
        {
          long positionPricessData2 = writer.BaseStream.Position;

          // "Filing the  two missing length specifications
          WriteAtPosition(writer, positionLengthExtensionModule2Info, System.Convert.ToUInt32(positionPricessData2));

          uint checkSum2 = uint.MaxValue;

          foreach (var kvp in parameters)
          {
            CodeId id = kvp.Key;

            IParameterValue parameterValue = kvp.Value;

            if (id.Code >= 14000 && id.Code < 15000)
            {
              checkSum2 = this.WriteParameter(writer, parameterValue, checkSum2);
            }
          }

          // Extension Module 2 Parameters finished
          // file the missing values
          WriteAtPosition(writer, positionChecksumExtensionModule2Info, checkSum2);
          WriteAtPosition(writer, positionDefintionSizeExtensionModule2Info, System.Convert.ToUInt32(writer.BaseStream.Position - positionPricessData2));
        }

        // Write parameter for the safety module into the file.
        if (hasSafetyModule)
        {
          long positionPricessData3 = writer.BaseStream.Position;

          // "Filing the  two missing length specifications
          WriteAtPosition(writer, positionLengthSafetyModuleInfo, System.Convert.ToUInt32(positionPricessData3));

          uint checkSum3 = uint.MaxValue;

          foreach (var kvp in parameters)
          {
            CodeId id = kvp.Key;

            IParameterValue parameterValue = kvp.Value;

            if (id.Code >= 15000 && id.Code < 15200)
            {
              checkSum3 = this.WriteParameter(writer, parameterValue, checkSum3);
            }
          }

          // Safety Parameters finished
          // file the missing values
          WriteAtPosition(writer, positionChecksumSafetyModuleInfo, checkSum3);
          WriteAtPosition(writer, positionDefintionSizeSafetyModuleInfo, System.Convert.ToUInt32(writer.BaseStream.Position - positionPricessData3));
        }

        // Complete the total length
        WriteAtPosition(writer, positionLengthControlcard, (uint)(writer.BaseStream.Length - positionPricessData + 4));

        // The checksum is computed by reading back every byte written from offset 0, so this
        // method needs a readable and seekable stream. The reader is not disposed because
        // disposing it would close the stream.
        var reader = new BinaryReader(writer.BaseStream);
        reader.BaseStream.Seek(0, SeekOrigin.Begin);
        uint checkSumTotal = uint.MaxValue;

        byte[] bytes = new byte[1];
        int bytesRead = 1;
        while (bytesRead > 0)
        {
          bytesRead = reader.Read(bytes, 0, 1);
          if (bytesRead == 1)
          {
            // The CRC is taken one byte at a time, chaining each result into the next call.
            checkSumTotal = Checksum.GetCRCChecksum(bytes, checkSumTotal);
          }
        }

        // write the checksum.
        WriteAtPosition(writer, writer.BaseStream.Length, checkSumTotal);
      }
      catch (Exception exception)
      {
        this.tracing.Exception(exception);
        blnSuccess = false;
      }

      return blnSuccess;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Get a byte array of size 18 with the type key for the device from a LxdIdentity.
    /// </summary>
    /// <param name="lxdIdentity">the lexDevice</param>
    /// <returns>a byte array with the typekey</returns>
    private byte[] GetTypeKeyByteArray(LXDIdentity lxdIdentity)
    {
      var result = new byte[18];

      if (lxdIdentity == null)
      {
        return result;
      }

      var typekeyString = lxdIdentity.GetPropertyValue("TypeKeyControlCard");
      if (string.IsNullOrEmpty(typekeyString))
      {
        return result;
      }

      // At most 17 ASCII characters are copied, so the 18-byte field always ends in at least one
      // zero byte. Longer keys are cut off.
      Encoding.ASCII.GetBytes(typekeyString, 0, Math.Min(typekeyString.Length, 17), result, 0);

      return result;
    }

    /// <summary>
    /// Get a byte array of size 18 with the type for the device from a <see cref="LXDLanrovelSoftwareIdentification"/>.
    /// </summary>
    /// <param name="lxdLanrovelSoftwareIdentification">the LXDLanrovelSoftwareIdentification</param>
    /// <returns>a byte array with the type</returns>
    private byte[] GetProductTypeByteArray(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
    {
      var result = new byte[18];

      if (lxdLanrovelSoftwareIdentification == null)
      {
        return result;
      }

      var productType = lxdLanrovelSoftwareIdentification.EncodedType;

      // Same 17-character limit as the type key. EncodedType is not null-checked here.
      Encoding.ASCII.GetBytes(productType, 0, Math.Min(productType.Length, 17), result, 0);

      return result;
    }

    /// <summary>
    /// Get a byte array of size 14 with the software version from a <see cref="LXDLanrovelSoftwareIdentification"/>.
    /// </summary>
    /// <param name="lxdLanrovelSoftwareIdentification">the LXDLanrovelSoftwareIdentification</param>
    /// <returns>a byte array with the sofware version</returns>
    private byte[] GetSoftwareVersionByteArray(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
    {
      var result = new byte[14];

      if (lxdLanrovelSoftwareIdentification == null)
      {
        return result;
      }

      var version = lxdLanrovelSoftwareIdentification.TypedVersion;

      // Produces two-digit fields. For example, version 1.5 becomes "01.05", which is 5 of the 14
      // bytes; the rest stay zero.
      var versionString = string.Format("{0:D2}.{1:D2}", version.Major, version.Minor);

      Encoding.ASCII.GetBytes(versionString, 0, Math.Min(versionString.Length, 11), result, 0);

      return result;
    }

    /// <summary>
    /// Writes a data to a specified position in the stream.
    /// </summary>
    /// <param name="writer">The _writer.</param>
    /// <param name="position">the position in the stream</param>
    /// <param name="data">The data.</param>
    private static void WriteAtPosition(BinaryWriter writer, long position, ushort data)
    {
      writer.BaseStream.Seek(position, SeekOrigin.Begin);
      writer.Write(data);
      // Seeks back to the end of the stream so that the next sequential write appends. Every
      // caller relies on this.
      writer.BaseStream.Seek(0, SeekOrigin.End);
    }

    /// <summary>
    /// Writes a data to a specified position in the stream.
    /// </summary>
    /// <param name="writer">The _writer.</param>
    /// <param name="position">the position in the stream</param>
    /// <param name="data">The data.</param>
    private static void WriteAtPosition(BinaryWriter writer, long position, uint data)
    {
      writer.BaseStream.Seek(position, SeekOrigin.Begin);
      writer.Write(data);
      writer.BaseStream.Seek(0, SeekOrigin.End);
    }

    /// <summary>
    /// Tests whether the safety module has active elements.
    /// </summary>
    /// <param name="safetyModule">the safety module to be tested.</param>
    /// <returns>true if the safety module has active elements</returns>
    private bool HasActiveElements(IDeviceModule safetyModule)
    {
      if (safetyModule == null)
      {
        return false;
      }

      LXDDeviceModuleBase lxd = this.LxdDescriptionManager.GetLxd(safetyModule);

      if (lxd == null)
      {
        return false;
      }

      // Safety Module has active Elements
      return lxd.Identity.LanrovelSoftwareIdentification.EncodedType == "E94AYAD";
    }

    /// <summary>
    /// Writes the parameter with the given id to the provided stream.
    /// </summary>
    /// <param name="writer">the stream to which the parameter shall be written.</param>
    /// <param name="parameterValue">The parameter value to be written.</param>
    /// <param name="checksum">The current checksum to which the CRC of the new data should be added.</param>
    /// <returns>The new checksum with the new data added.</returns>
    private uint WriteParameter(BinaryWriter writer, IParameterValue parameterValue, uint checksum)
    {
      try
      {
        CodeId parameterId = (CodeId)parameterValue.Parameter.Id;
        var data = this.GetDataBytes(parameterValue);
        // Convert.ToUInt16 throws if the data is longer than 65535 bytes. That exception is caught
        // below, which skips the parameter.
        ushort dataSize = Convert.ToUInt16(data.Length);
        ushort code = Convert.ToUInt16(parameterId.Code);
        ushort subCode = Convert.ToUInt16(parameterId.SubCode);

        checksum = WriteWithChecksum(writer, BitConverter.GetBytes(dataSize), checksum);
        checksum = WriteWithChecksum(writer, BitConverter.GetBytes(code), checksum);
        checksum = WriteWithChecksum(writer, BitConverter.GetBytes(subCode), checksum);
        checksum = WriteWithChecksum(writer, data, checksum);
      }
      catch (Exception exception)
      {
        this.tracing.Exception(exception);
      }

      return checksum;
    }

    /// <summary>
    /// Writes the specified data to a stream and also updates the checksum.
    /// </summary>
    /// <param name="writer">the stream writer</param>
    /// <param name="data">the data to be written.</param>
    /// <param name="checksum">the current checksum - the new checksum is return at the end of the method.</param>
    /// <returns>the new checksum with the data added to the checksum.</returns>
    private static uint WriteWithChecksum(BinaryWriter writer, byte[] data, uint checksum)
    {
      writer.Write(data);
      return Checksum.GetCRCChecksum(data, checksum);
    }

    /// <summary>
    /// Gets the Data bytes.
    /// </summary>
    /// <param name="parameterValue">The parameter value.</param>
    /// <returns>The data bytes.</returns>
    private byte[] GetDataBytes(IParameterValue parameterValue)
    {
      var parameter = parameterValue.Parameter;

      if (parameter.ItemDataType == ItemDataType.Unsigned8)
      {
        // These casts unbox, so DeviceValue must already be exactly the matching CLR type; a
        // different numeric type throws InvalidCastException.
        return new[] { (byte)parameterValue.DeviceValue };
      }

      if (parameter.ItemDataType == ItemDataType.Unsigned16)
      {
        return BitConverter.GetBytes((ushort)parameterValue.DeviceValue);
      }

      if (parameter.ItemDataType == ItemDataType.Unsigned32)
      {
        return BitConverter.GetBytes((uint)parameterValue.DeviceValue);
      }

      if (parameter.ItemDataType == ItemDataType.Unsigned64)
      {
        return BitConverter.GetBytes((ulong)parameterValue.DeviceValue);
      }

      if (parameter.ItemDataType == ItemDataType.Integer8)
      {
        // BitConverter.GetBytes(sbyte) widens the value to a 2-byte short, so only the low byte is
        // kept to match the 1-byte reader format.
        var data = BitConverter.GetBytes((sbyte)parameterValue.DeviceValue);
        return new[] { data[0] };
      }

      if (parameter.ItemDataType == ItemDataType.Integer16)
      {
        return BitConverter.GetBytes((short)parameterValue.DeviceValue);
      }

      if (parameter.ItemDataType == ItemDataType.Integer32)
      {
        return BitConverter.GetBytes((int)parameterValue.DeviceValue);
      }

      if (parameter.ItemDataType == ItemDataType.Integer64)
      {
        return BitConverter.GetBytes((long)parameterValue.DeviceValue);
      }

      if (parameter.ItemDataType == ItemDataType.VisibleString)
      {
        return Encoding.Default.GetBytes((string)parameterValue.DeviceValue);
      }

      if (parameter.ItemDataType == ItemDataType.OctetString)
      {
        return parameterValue.DeviceValue as byte[];
      }

      // There are no Real32, Real64 or Boolean branches, so parameters of those types end up here
      // and are skipped by WriteParameter.
      throw new IOException("No type conversion for " + parameter.ItemDataType.ToString());
    }

    #endregion
  }
}
