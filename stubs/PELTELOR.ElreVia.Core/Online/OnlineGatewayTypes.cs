// Stand-in for the IDE platform's online types that the gateway client plug-ins create and throw (the
// host is not rebuilt): the target description and ident of a scanned device, the driver parameter
// set, and the online manager's exceptions. Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>Type, id and version of a device, as a scan reports them.</summary>
   public class TargetIdent : GenericObject2, ITargetIdent
   {
      public TargetIdent(long lType, long lId, long lVersion)
      {
         Type = lType;
         Id = lId;
         Version = lVersion;
      }

      public long Type { get; }

      public long Id { get; }

      public long Version { get; }

      public override string ToString() => string.Format("{0:X4} {1:X8} {2:X8}", Type, Id, Version);
   }

   /// <summary>A device that a gateway scan found.</summary>
   public class TargetDescription : GenericObject2, ITargetDescription4
   {
      private byte[] _oemData;

      public TargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, ITargetIdent ident, string stNodeName, string stDeviceName, string stVendorName)
      {
         Address = address;
         ParentAddress = parentAddress;
         Ident = ident;
         Name = stNodeName;
         TypeName = stDeviceName;
         VendorName = stVendorName;
      }

      public string Name { get; }

      public string TypeName { get; }

      public string VendorName { get; }

      public ITargetIdent Ident { get; }

      public IDeviceAddress Address { get; }

      public IDeviceAddress ParentAddress { get; }

      public Hashtable Properties { get; } = new Hashtable();

      public bool LockToCache { get; set; }

      public BlockDriverType BlockDriver { get; set; }

      public string BlockDriverAddress { get; set; }

      public string SerialNumber { get; set; }

      public uint RtsMaxChannels { get; set; }

      public uint Flags { get; set; }

      public byte ByteOrder { get; set; }

      public short GwRtsNsVersion { get; set; }

      public uint GwClientGwVersion { get; set; }

      public RuntimeEncryptionSupport Encryption { get; set; }

      public BlockDriverType RuntimeBlockDriver { get; set; }

      public BlockDriverType GatewayBlockDriver { get; set; }

      public byte[] AccessOemData() => _oemData;

      public void SetOemData(byte[] data)
      {
         _oemData = data;
      }

      public override string ToString() => Name + " [" + Address + "]";
   }

   /// <summary>The parameter values of a gateway connection, by the ids of the driver's parameter descriptions.</summary>
   public class GatewayParams : IGatewayParams, ICloneable
   {
      private readonly SortedDictionary<long, object> _values = new SortedDictionary<long, object>();

      public object this[long lParamId]
      {
         get { return _values.TryGetValue(lParamId, out object value) ? value : null; }
         set { _values[lParamId] = value; }
      }

      public long[] Ids => _values.Keys.ToArray();

      public bool Equals(IGatewayParams gwparams) => gwparams != null && gwparams.Ids.SequenceEqual(Ids) && Ids.All(id => object.Equals(this[id], gwparams[id]));

      /// <summary>A copy with the same values (the host's parameters are generic objects, which clone).</summary>
      public object Clone()
      {
         var copy = new GatewayParams();
         foreach (KeyValuePair<long, object> entry in _values)
         {
            copy._values[entry.Key] = entry.Value;
         }
         return copy;
      }
   }

   public class OnlineManagerException : Exception
   {
      public OnlineManagerException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>An online manager error that carries the device's error code.</summary>
   public class OnlineManager2Exception : OnlineManagerException
   {
      public OnlineManager2Exception(string stMessage, int nErrorCode) : base(stMessage)
      {
         ErrorCode = nErrorCode;
      }

      public int ErrorCode { get; }
   }

   public class DeviceNotConnectedException : OnlineManagerException
   {
      public DeviceNotConnectedException(string stMessage) : base(stMessage)
      {
      }
   }

   public class DeviceConnectionTerminatedException : OnlineManagerException
   {
      public DeviceConnectionTerminatedException(string stMessage) : base(stMessage)
      {
      }
   }

   public class DeviceNoMoreChannelsException : OnlineManagerException
   {
      public DeviceNoMoreChannelsException(string stMessage) : base(stMessage)
      {
      }
   }

   public class InvalidDeviceAddress : OnlineManagerException
   {
      public InvalidDeviceAddress(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>An error of the gateway or of the gateway client.</summary>
   public class GWException : OnlineManagerException
   {
      public GWException(string stMessage) : base(stMessage)
      {
      }
   }

   public class GWNotConnectedException : GWException
   {
      public GWNotConnectedException(string stMessage) : base(stMessage)
      {
      }
   }

   public class GWNumRequestsException : GWException
   {
      public GWNumRequestsException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>A connection parameter that is missing, of the wrong type or unknown to the driver.</summary>
   public class GWConnectParamsException : GWException
   {
      public enum Type
      {
         InvalidType,
         UnknownParameter
      }

      public GWConnectParamsException(string stMessage, Type type) : base(stMessage)
      {
         ErrorType = type;
      }

      public Type ErrorType { get; }
   }
}
