/*
 * Extends the shared GCI properties (segment size and supported services) with a device's MAC
 * address, device info and a ReadMac flag that defaults to true. The parameterless constructor
 * sets Mac to PhysicalAddress.None.
 */
using System.Net.NetworkInformation;
using Soltano.Driver.Common;
using Soltano.Driver.Common.Gci;
using Soltano.Protocol.Gci;
using Soltano.Protocol.Ip;

namespace Soltano.Driver.EthernetNrt
{
   public class EthernetNrtProperties : GciProperties
   {
      public DeviceInfo DeviceInfo;
      public PhysicalAddress Mac { get; }
      public bool ReadMac { get; set; } = true;

      public EthernetNrtProperties()
      {
         Mac = PhysicalAddress.None;
      }

      public EthernetNrtProperties(PhysicalAddress mac, uint segmSize, SupportedServices suppSvc, DeviceInfo deviceInfo) : base(segmSize, suppSvc)
      {
         Mac = mac;
         DeviceInfo = deviceInfo;
      }

      public EthernetNrtProperties(PhysicalAddress mac, GciProperties gciProperties, DeviceInfo deviceInfo) : base(
         gciProperties)
      {
         Mac = mac;
         DeviceInfo = deviceInfo;
      }

      public bool Equals(EthernetNrtProperties nrtProps)
      {
         // Compares only Mac, SegmSize and SuppSvc, so DeviceInfo and ReadMac never affect
         // equality.
         return (Mac.Equals(nrtProps.Mac) && SegmSize == nrtProps.SegmSize && SuppSvc.Equals(nrtProps.SuppSvc));
      }

      public bool Valid
      {
         get
         {
            // False when Mac is still PhysicalAddress.None, as after the parameterless
            // constructor, or when it matches IpHelper.InvalidMacAddressFromArp.
            return !Equals(Mac, PhysicalAddress.None)
                   && !Equals(Mac, IpHelper.InvalidMacAddressFromArp);
         }
      }
   }
}
