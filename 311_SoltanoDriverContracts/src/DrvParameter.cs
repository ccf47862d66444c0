/*
 * Identifies one device parameter by connection, connection handle, index, subindex and data type,
 * and builds two text keys from them at construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Soltano.Driver.Contracts
{
  public class DrvParameter 
  {
    
    public string     Id { get;}
    public string     ParamId { get; }
    public uint       HandleConnection  { get; }
    public string     Connection  { get; }
    public UInt16     Index { get; }
    public byte       SubIndex { get; }
    public UInt16     DataType { get; }

    public DrvParameter(
      string connection
      , uint connectionHandle
      , UInt16 index
      , byte subIndex
      , UInt16 dataType) 
    {
      // Id puts the connection in front of ParamId: connection "c1", index 8192, subindex 3 and
      // data type 19 give "c1/pari8192s3d19". The handle is not part of either key.
      this.Id = string.Format (CultureInfo.InvariantCulture
        , "{0}/pari{1}s{2}d{3}"
        , connection
        , index
        , subIndex
        , dataType);
      this.ParamId = string.Format ( CultureInfo.InvariantCulture
        , "pari{0}s{1}d{2}"
        , index, subIndex, dataType);
      this.Connection = connection;
      this.HandleConnection = connectionHandle;
      this.Index = index;
      this.SubIndex = subIndex;
      this.DataType = dataType;
    }
  }
}
