using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
   /// <summary>
   /// settings for a direct PLC connection (usually with a plc handler build with u cadaptersupport)
   ///  similar to SettingsArti, but allows to identify an IPv6-Adress without port
   /// </summary>
   [TypeGuid("{7FBEC826-E2BD-4F35-B283-F678BC29FFFC}")]
   [StorageVersion("3.5.10.0")]
   public class SettingsArti3 : GenericObject2, ISettingsArti3
   {
      /// <summary>
      /// for IPv4
      /// e.g. "127.0.0.1"/"192.168.18.1:1217"
      /// 
      /// for IPv6
      /// e.g. "[2001:db8::1]" / "[2001:db8::1]:1217"
      ///   
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
       DefaultSerializationAttribute("Address"), 
       StorageVersion("3.5.10.0")]
      private string _address = string.Empty;

      private Arti3AddressType _type;

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("Type"), 
      StorageVersion("3.5.10.0")]
      private int TypeForSerialization
      {
         get { return (int)_type; }
         set { _type = (Arti3AddressType)value; }
      }

      /// <summary>
      /// Downgrades the type before the base class writes the fields, so an older archive gets a
      /// value it understands.
      /// </summary>
      public override void BeforeSerialize(IArchiveVersionInfo info)
      {  
         TestTypeCompatibility(info);
         base.BeforeSerialize(info);
      }

      private void TestTypeCompatibility(IArchiveVersionInfo info)
      {
         if (Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 14, 0)))
         {
            // older versions know no types beyond IPv6
            if (_type > Arti3AddressType.IPv6)
               _type = Arti3AddressType.IPv6;
         }
      }


      public string Address
      {
         get { return _address; }
         set { _address = value; }
      }

      public Arti3AddressType AddressType
      {
         get { return _type; }
         set { _type = value; }
      }

      internal bool IsAutoAddressType()
      {
         return _type == Arti3AddressType.AutoEmpty ||
                _type == Arti3AddressType.AutoIPv4 ||
                _type == Arti3AddressType.AutoLink;
      }


      internal void AddressAndPort(out string address, out string port)
      {
         string[] strs = _address.Split(':');
         if (strs.Length > 1)
         {
            address = strs[0];
            port = strs[1];
         }
         else
         {
            address = _address;
            port = string.Empty;
         }
      }

      /// <summary>
      /// The checks run in order and the first match wins: empty, then a colon in an unbracketed address,
      /// then brackets, then a leading digit.
      /// </summary>
      internal Arti3AddressType GuessAddressType()
      {
         string address = _address.Trim();
         if (address == string.Empty)
            return Arti3AddressType.AutoEmpty;

         // A colon counts as host:port and is taken as IPv4, unless the address starts with a bracket:
         // a bracketed IPv6 address, with or without port, goes on to the bracket check.
         if (address.Contains(':') && !address.StartsWith("["))
            return Arti3AddressType.AutoIPv4;

         if (address.StartsWith("[") && (address.EndsWith("]") || address.Contains("]:")))
            return Arti3AddressType.AutoLink;

         if (Char.IsDigit(_address.Trim()[0]))
         {
            System.Net.IPAddress ip;
            if (address.Count(c => c == '.') == 3 && System.Net.IPAddress.TryParse(address, out ip))
               return Arti3AddressType.AutoIPv4;

            return Arti3AddressType.AutoLink;
         }

         // found characters before first dot -> assume a node name
         return Arti3AddressType.AutoEmpty;
      }

   }
}
