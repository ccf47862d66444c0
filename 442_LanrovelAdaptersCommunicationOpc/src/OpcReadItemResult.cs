/*
 * Carries the outcome of reading one OpcItem: the value, the OPC quality and an error object.
 * Setting ResultObject converts values that the server delivered with the other signedness or as a
 * byte array back to the type the item asked for, matching the substitutions in
 * OpcItemDefinition's type mapping. SetQuality records the quality and, for qualities its bit
 * check rejects, fills ErrorObject, which in turn makes HasError true.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ErrorTexts.Contracts.Services;

namespace Lanrovel.Adapters.Communication.Opc
{
  public class OpcReadItemResult : IResult<IItem, object>
  {
    private object resultObject;

    public OpcReadItemResult(OpcItem item)
    {
      this.OpcItem = item;
    }

    public OpcItem OpcItem { get; private set; }

    #region IResult Members

    public IItem ContextObject
    {
      get
      {
        return this.OpcItem;
      }
    }

    public object ResultObject
    {
      get
      {
        return this.resultObject;
      }

      set
      {
        OpcItem opcItem = (OpcItem)this.ContextObject;

        // Special Opc-Treatment: Some server could not deliver an explicit bytetype (signed / unsigned), so we have to convert it.
        if (value is short && opcItem.DataType == ItemDataType.UInt16)
        {
          // The bits are reinterpreted, with no range check, in an unchecked context. A short -1
          // becomes 65535, and in the next branch an int -1 becomes 4294967295.
          value = (ushort)(short)value;
        }
        else if (value is int && opcItem.DataType == ItemDataType.UInt32)
        {
          value = (uint)(int)value;
        }
        else if (value is byte[] && opcItem.DataType == ItemDataType.UInt64)
        {
          // Reads the first eight bytes in the machine's byte order. An array shorter than eight
          // bytes throws ArgumentException, and any extra bytes are ignored.
          value = BitConverter.ToUInt64((byte[])value, 0);
        }
        else if (value is byte[] && opcItem.DataType == ItemDataType.Int64)
        {
          value = BitConverter.ToInt64((byte[])value, 0);
        }
        else if (value is byte && opcItem.DataType == ItemDataType.SByte)
        {
          // A byte 255 becomes sbyte -1. A value of any other type, or for any other item type, is
          // stored as given.
          value = (sbyte)(byte)value;
        }

        this.resultObject = value;
      }
    }

    #endregion

    #region IErrorContainer Members

    /// <summary>
    /// Determines whether this result has error.
    /// </summary>
    public bool HasError
    {
      get
      {
        return this.ErrorObject != null;
      }
    }

    /// <summary>
    /// gets the error code.
    /// </summary>
    public object ErrorObject { get; internal set; }

    /// <summary>
    /// gets the quality.
    /// </summary>
    public short Quality { get; private set; }

    #endregion

    /// <summary>
    /// Sets the quality.
    /// </summary>
    /// <returns>Returns a value indicating whether the value is valid or not.</returns>
    public bool SetQuality(short quality)
    {
      this.Quality = quality;

      // Returns true only when this call records an error. Trace: quality 0x00 has bit 0x20 clear
      // and not both 0xC0 bits set, so an error is recorded and true is returned. Quality 0xC0, or
      // any value with bit 0x20 set, returns false and records no error. If ErrorObject is already
      // set, nothing changes and false is returned.
      if ((quality & 0x20) == 0)
      {
        if (((quality & 0xC0) != 0xC0) && this.ErrorObject == null)
        {
          // Get error message from Lanrovel Errortext Manager
          IErrorTextManager errorTextManager = CommunicationAdapterOpc.ErrorTextManager;

          if (errorTextManager != null)
          {
            this.ErrorObject = errorTextManager.GetErrorObject(
              errorTextManager.ErrorClassOpc, Convert.ToUInt32(1));
          }
          else
          {
            // Without an error text manager, the raw quality itself becomes the error object.
            this.ErrorObject = quality;
          }

          return true;
        }
      }

      return false;
    }

    #region Object Overwrites

    public override string ToString()
    {
      // Each missing part is shown as the text "null", so ToString also works on partly filled
      // results.
      string opcItemString = "null";
      if (this.OpcItem != null && this.OpcItem.Id != null)
      {
        opcItemString = this.OpcItem.Id;
      }

      string resultObjectString = "null";
      if (this.resultObject != null)
      {
        resultObjectString = this.resultObject.ToString();
      }

      string errorString = "null";
      if (this.ErrorObject != null)
      {
        errorString = this.ErrorObject.ToString();
      }

      return string.Format(
        CultureInfo.InvariantCulture,
        "OpcReadItemResult (item = {0}, value = {1}, error = {2})",
        opcItemString,
        resultObjectString,
        errorString);
    }

    #endregion
  }
}
