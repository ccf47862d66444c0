namespace Lanrovel.AddIn.Device9400.DeviceFiles
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  using Lanrovel.Engineering;
  using Lanrovel.Engineering.Communication.Contracts.Model;
  using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
  using DorsaVo;
  using Lanrovel.Engineering.Parameter.Contracts.Model;
  using Lanrovel.Engineering.Parameter.Contracts.Services;
  using Lanrovel.Model.Device;

  using Microsoft.Practices.Unity;

  /// <summary>
  /// Reads the collection of IParameterValues from a binary file. 
  /// </summary>
  public class PsfFileReader
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PsfFileReader"/> class.
    /// </summary>
    public PsfFileReader()
    {
      // Fills the [Dependency] properties such as ParameterManager; ReadParameterValues
      // dereferences it for every entry, so this call must stay in the constructor.
      SystemManager.InjectServices(this);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the ParameterManager.
    /// </summary>
    [Dependency]
    public ICodeParameterManager ParameterManager { get; set; }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Reads the device application parameter values.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="device">The device.</param>
    /// <returns>the device application parameter values.</returns>
    public IEnumerable<ParameterValue> ReadDeviceApplicationParameterValues(BinaryReader reader, IDevice device)
    {
      // Any exception while reading, including a checksum mismatch, turns into a null result
      // rather than a partial list, so callers must check for null.
      List<ParameterValue> deviceApplicationParameterValues = new List<ParameterValue>();
      try
      {
        // Only the device application list is passed; the les list is null and is never touched
        // for this value type.
        this.ReadParameterValues(reader, device, deviceApplicationParameterValues, null, ParameterValueType.DeviceApplicationParameterValue);
      }
      catch (Exception)
      {
        return null;
      }

      return deviceApplicationParameterValues;
    }

    /// <summary>
    /// Reads the les parameter values.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="device">The device.</param>
    /// <returns>the les parameter values.</returns>
    public IEnumerable<IParameterValue> ReadLesParameterValues(BinaryReader reader, IDevice device)
    {
      List<IParameterValue> lesParameterValues = new List<IParameterValue>();
      try
      {
        // Only the les list is passed; the device application list is null and is never touched
        // for this value type.
        this.ReadParameterValues(reader, device, null, lesParameterValues, ParameterValueType.LesParameterValue);
      }
      catch (Exception)
      {
        return null;
      }

      return lesParameterValues;
    }

    #endregion

    #region  

    /// <summary>
    /// Reads the file.
    /// </summary>
    /// <param name="reader">The binary reader.</param>
    /// <param name="deviceApplicationParameterValues">the device application parameter values that where loaded from the psf file.</param>
    /// <param name="lesParameterValues">the les parameter values that were loaded from the psf file.</param>
    /// <param name="device">The device.</param>
    /// <param name="parameterValueType">The parameter value type.</param>
    private void ReadParameterValues(BinaryReader reader, IDevice device, ICollection<ParameterValue> deviceApplicationParameterValues, ICollection<IParameterValue> lesParameterValues, ParameterValueType parameterValueType)
    {
      // read the definitions that exist in the file.
      ushort numberOfDefinitions = reader.ReadUInt16();
      // The values in the definition header are folded into the checksum but are otherwise not
      // used.
      ushort definition = reader.ReadUInt16();
      uint listLength = reader.ReadUInt32();

      // The definition size counts from the start of this header, so 10 bytes (2 + 2 + 4 + 2) have
      // already been consumed.
      ushort totalDefinitionSize = reader.ReadUInt16();

      uint checkSumTotal = Checksum.GetCRCChecksum(BitConverter.GetBytes(numberOfDefinitions));
      checkSumTotal = Checksum.GetCRCChecksum(BitConverter.GetBytes(definition), checkSumTotal);
      checkSumTotal = Checksum.GetCRCChecksum(BitConverter.GetBytes(listLength), checkSumTotal);
      checkSumTotal = Checksum.GetCRCChecksum(BitConverter.GetBytes(totalDefinitionSize), checkSumTotal);
      // Skips the rest of the definition block but still adds it to the checksum. With a size of
      // 10 this reads zero bytes; a size below 10 gives a negative count and ReadBytes throws.
      checkSumTotal = Checksum.GetCRCChecksum(reader.ReadBytes(totalDefinitionSize - 10), checkSumTotal);

      // read entries
      uint bytesRead = 0;
      // The list length includes the 4-byte trailing checksum, so entries occupy listLength - 4
      // bytes. A length below 4 wraps the uint subtraction, and the loop then reads until the
      // stream runs out and throws.
      while (bytesRead < listLength - 4)
      {
        ushort dataSize = reader.ReadUInt16();
        ushort dataCode = reader.ReadUInt16();
        ushort dataSubCode = reader.ReadUInt16();
        byte[] dataValue = new byte[dataSize];
        // A short read means the entry is truncated; it is not allowed to carry on with
        // zero-filled data.
        if (reader.Read(dataValue, 0, dataSize) != dataSize)
        {
          throw new IOException("Could not read data of parameter value!");
        }

        // try to get the parameter:
        ICodeParameter parameter = this.ParameterManager.GetCodeParameter(device, dataCode, dataSubCode);
        // An entry with an unknown code or subcode is skipped but still counted in the checksum,
        // so foreign entries do not break the file.
        if (parameter != null)
        {
          // convert the parameter value:
          object parameterValue = this.GetParameterValue(parameter.ItemDataType, dataValue);
          // A value that fails to convert comes back as null and is dropped without stopping the
          // read.
          if (parameterValue != null)
          {
            if (parameterValueType == ParameterValueType.DeviceApplicationParameterValue)
            {
              // Safe the parameter value to the device application parameter value list:
              ParameterValue newParameterValue = new ParameterValue(dataCode, dataSubCode, parameterValue, parameterValue.GetType());
              deviceApplicationParameterValues.Add(newParameterValue);
            }
            else
            {
              // Safe the parameter value to the les parameter value list:
              IParameterValue newParameterValue = this.ParameterManager.CreateParameterValue(parameter, null, parameterValue);
              lesParameterValues.Add(newParameterValue);
            }
          }
        }

        // add data to checksum:
        checkSumTotal = Checksum.GetCRCChecksum(BitConverter.GetBytes(dataSize), checkSumTotal);
        checkSumTotal = Checksum.GetCRCChecksum(BitConverter.GetBytes(dataCode), checkSumTotal);
        checkSumTotal = Checksum.GetCRCChecksum(BitConverter.GetBytes(dataSubCode), checkSumTotal);
        checkSumTotal = Checksum.GetCRCChecksum(dataValue, checkSumTotal);
        // Each entry is a 6-byte header plus its data. For example, a 4-byte value advances the
        // count by 10.
        bytesRead += (uint)(sizeof(ushort) + sizeof(ushort) + sizeof(ushort) + dataSize);
      }

      // The stored CRC must match the running CRC over the definition block and every entry, in
      // the order they were read.
      uint checkSum = reader.ReadUInt32();
      if (checkSum != checkSumTotal)
      {
        throw new IOException("Invalid checksum!");
      }
    }

    /// <summary>
    /// Converts the parameter value from the unsigned datatype to the associated type contained in this instance.
    /// </summary>
    /// <param name="itemDataType">
    /// Returns the DataType of the object
    /// </param>
    /// <param name="deviceValueData">The original unsigned datatype</param>
    /// <returns>The converted value</returns>
    private object GetParameterValue(ItemDataType itemDataType, byte[] deviceValueData)
    {
      // Stays null when conversion fails, because exceptions are only traced here and the caller
      // treats null as "skip".
      object value = null;

      try
      {
        if (itemDataType == ItemDataType.Unsigned8)
        {
          value = deviceValueData[0];
        }
        else if (itemDataType == ItemDataType.Unsigned16)
        {
          value = BitConverter.ToUInt16(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.Unsigned32)
        {
          value = BitConverter.ToUInt32(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.Unsigned64)
        {
          value = BitConverter.ToUInt64(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.Integer8)
        {
          byte data = deviceValueData[0];
          // This builds an sbyte with the same bits as the byte. When the power reaches 128 it
          // overflows to -128 in an unchecked context, so bit 7 becomes the sign bit.
          sbyte power = 1;
          sbyte value1 = 0;

          for (int i = 0; i < 8; i++)
          {
            if ((data & power) != 0)
            {
              value1 |= power;
            }

            power *= 2;
          }

          value = value1;
        }
        else if (itemDataType == ItemDataType.Integer16)
        {
          value = BitConverter.ToInt16(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.Integer32)
        {
          value = BitConverter.ToInt32(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.Integer64)
        {
          value = BitConverter.ToInt64(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.Real32)
        {
          value = BitConverter.ToSingle(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.Real64)
        {
          value = BitConverter.ToDouble(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.Boolean)
        {
          value = BitConverter.ToBoolean(deviceValueData, 0);
        }
        else if (itemDataType == ItemDataType.VisibleString)
        {
          // Uses the machine's ANSI code page, which matches the writer, so the text only
          // round-trips between machines with the same code page.
          value = System.Text.Encoding.Default.GetString(deviceValueData);
        }
        else if (itemDataType == ItemDataType.OctetString)
        {
          // The buffer is returned as is, not copied.
          value = deviceValueData;
        }
        else
        {
          throw new Exception("No type conversion for " + itemDataType.ToString());
        }
      }
      catch (Exception ex)
      {
        SystemManager.GetTracing(this).Exception(ex);
      }

      return value;
    }

    /// <summary>
    /// Type of the parameter value, used to represent the Device Application and Les Parameter Values as one collection of ParameterValues
    /// </summary>
    public enum ParameterValueType
    {
      /// <summary>
      /// Repesents the type of the Device Application Parameter Value
      /// </summary>
      DeviceApplicationParameterValue = 0,

      /// <summary>
      /// Represents the type of the Les Parameter Value
      /// </summary>
      LesParameterValue = 1
    }

    #endregion
  }
}
