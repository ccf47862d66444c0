/*
 * Describes an OPC DA item before it is added to a server: its item ID, requested data type,
 * active flag and client handle. GetOpcStructure turns these into the OPCITEMDEF the server
 * expects. The item ID is either given directly or built by GetItemId from an access path, a
 * numeric code and a subcode, with GetOpcDataType folding the requested type into a variant number
 * inside the ID. OpcItem later copies the same handle, ID and type once the server has accepted
 * the item.
 */
using System.Runtime.InteropServices;
using Lanrovel.Engineering.Communication.Contracts.Model;
using OpcRcw.Da;

namespace Lanrovel.Adapters.Communication.Opc
{
  public class OpcItemDefinition : IItemDefinition
  {
    private readonly OpcConnection opcConnection;

    private readonly string itemId;

    private readonly ItemDataType dataType;

    private readonly int clientHandle;

    public OpcItemDefinition(OpcConnection opcConnection, string itemId, ItemDataType dataType, bool isActive)
    {
      this.opcConnection = opcConnection;
      this.itemId = itemId;
      this.dataType = dataType;
      this.IsActive = isActive;
      // Each definition draws its client handle from the connection's channel, so the channel
      // hands out the handle rather than the caller.
      this.clientHandle = opcConnection.OpcChannel.GetClientHandle();
    }

    public OpcItemDefinition(OpcConnection opcConnection, string accessPath, int code, int subCode, ItemDataType dataType, bool isActive)
    {
      this.opcConnection = opcConnection;

      // Compute Item-Id via path and address
      this.itemId = GetItemId(accessPath, code, subCode, dataType);

      this.dataType = dataType;
      this.IsActive = isActive;
      this.clientHandle = opcConnection.OpcChannel.GetClientHandle();
    }

    /// <summary>
    /// This overload takes the client handle from the caller and leaves OpcConnection null.
    /// </summary>
    public OpcItemDefinition(int clientHandle, string itemId, ItemDataType dataType, bool isActive)
    {
      this.clientHandle = clientHandle;
      this.itemId = itemId;
      this.dataType = dataType;
      this.IsActive = isActive;
    }

    #region IItemDefinition Members

    public string Id
    {
      get
      {
        return this.ItemId;
      }
    }

    public bool IsActive { get; set; }

    #endregion

    /// <summary>
    /// Returns a item-id via the acces path of the connection and the parameter code and subcode.
    /// </summary>
    public static string GetItemId(string accessPath, int code, int subCode, ItemDataType dataType)
    {
      // Example: accessPath "P", code 1, subCode 3, type UInt16 gives index 0x5fff - 1 = 24574 and
      // the ID "Ppari24574s3d2", because UInt16 is requested as VT_I2 (2). A subCode of 0 drops
      // the "s" segment.
      int index = 0x5fff - code;
      int subIndex = subCode;

      if (subIndex == 0)
      {
        return string.Format("{0}pari{1}d{2}", accessPath, index, GetOpcDataType(dataType));
      }

      return string.Format("{0}pari{1}s{2}d{3}", accessPath, index, subIndex, GetOpcDataType(dataType));

    }

    #region GetMethods

    public OpcConnection OpcConnection
    {
      get
      {
        return this.opcConnection;
      }
    }

    public string ItemId
    {
      get
      {
        return this.itemId;
      }
    }

    public ItemDataType DataType
    {
      get
      {
        return this.dataType;
      }
    }

    public int ClientHandle
    {
      get
      {
        return this.clientHandle;
      }
    }

    public OPCITEMDEF GetOpcStructure()
    {
      OPCITEMDEF def;
      def = new OPCITEMDEF();

      if (this.IsActive)
      {
        def.bActive = -1;
      }
      else
      {
        def.bActive = 0;
      }

      def.hClient = this.clientHandle;
      // The item is addressed by its ID alone, and no access path or blob is passed to the server.
      def.szAccessPath = "";
      def.dwBlobSize = 0;
      def.pBlob = System.IntPtr.Zero;
      def.szItemID = this.itemId;
      return def;
    }

    /// <summary>
    /// Types the ID cannot express directly are swapped for a same-width counterpart: SByte becomes
    /// VT_UI1, UInt16 becomes VT_I2, UInt32 becomes VT_I4, and both 64-bit types become a byte
    /// array (VT_ARRAY | VT_UI1). OpcReadItemResult.ResultObject converts values of these types
    /// back. Every other ItemDataType is passed as its own numeric value.
    /// </summary>
    private static short GetOpcDataType(ItemDataType dataType)
    {
      short result = (short)dataType;
      if (dataType == ItemDataType.SByte)
      {
        result = (short)VarEnum.VT_UI1;
      }
      else if (dataType == ItemDataType.UInt16)
      {
        result = (short)VarEnum.VT_I2;
      }
      else if (dataType == ItemDataType.UInt32)
      {
        result = (short)VarEnum.VT_I4;
      }
      else if (dataType == ItemDataType.UInt64)
      {
        result = (short)(VarEnum.VT_ARRAY | VarEnum.VT_UI1);
      }
      else if (dataType == ItemDataType.Int64)
      {
        result = (short)(VarEnum.VT_ARRAY | VarEnum.VT_UI1);
      }
      return result;
    }

    #endregion

    #region Object Overwrites

    public override string ToString()
    {
      if (this.itemId == null)
      {
        return "null";
      }

      return this.itemId;
    }

    #endregion
  }
}
