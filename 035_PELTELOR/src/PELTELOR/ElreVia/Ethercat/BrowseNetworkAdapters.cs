using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Ethercat
{
  /// <summary>
  /// Static class which allows to read the list of available
  /// network adapters from a runtime system.
  /// </summary>
  internal static class BrowseNetworkAdapters
  {
    #region Target Commands
    internal enum CommandGroup : ushort
    {
      EtherCAT = 0x07
    }

    internal enum EtcCommands : ushort
    {
      SRV_ETC_GETSOCKADAPTERINFO = 0x76, // Get information about the adapters of the runtime system
      GetMasterDeviceAddr = 0x77, 
    }
    #endregion

    #region Ethercat Service Tags
    internal const uint TAG_ETC_MASTERLIST = 0x81;
    internal const uint TAG_ETC_MASTERNAME = 0x02;
    internal const uint TAG_ETC_MASTERDESC = 0x03;
    internal const uint TAG_ETC_MASTERMAC = 0x04;
    #endregion

    #region Ethercat Reply tags (from netserve or legacy target)

    /* ----------------NetServe - Tags------------------------*/
    internal const int TAG_ERROR = 0xFF7F;
    
    internal const int TAG_EXTERROR_INFO = 0xFF7E;

    internal const int TAG_USER_NOTIFY = 0xFF7D;

    /* ----------------EtherCAT - Tags------------------------*/
    internal const int TAG_SERVICE_RESULT = 0x0001;

    internal const int TAG_ETC_SOCKADAPTER = 0x0011;

    internal const int TAG_ETC_SOCKADAPTER_NEXT_INDEX = 0x0012; 
    #endregion
    
    #region Executing Services

    /// <summary>
    /// Return complete information of all available adapters as an array.
    /// </summary>
    /// <param name="dev">Target device instance</param>
    /// <returns>NetworkAdapter array</returns>
    internal static NetworkAdapter[] GetAdapters(IOnlineDevice dev)
    {
      // Connects for this one call and always disconnects in finally, even when a service throws.
      dev.Connect();
      try
      {
        if (dev.IsConnected)
        {
          ArrayList alSysSocket = new ArrayList();
          GetSysSocketAdapters(dev, alSysSocket);
          ArrayList alSysEthernet = new ArrayList();
          GetSysEthernetAdapters(dev, alSysEthernet);
          // Socket adapters only supply names; the returned list is the Ethernet master list, with
          // names replaced where MAC addresses match.
          UseUnicodeNames(alSysSocket, alSysEthernet);

          NetworkAdapter[] returnList = new NetworkAdapter[alSysEthernet.Count];
          alSysEthernet.CopyTo(returnList);
          return returnList;
        }
        else
          throw new DeviceNotConnectedException("Not logged in to device");
      }
      finally
      {
        dev.Disconnect();
      }
    }

    private static void GetSysSocketAdapters(IOnlineDevice dev, ArrayList alSysSocket)
    {
      // Paging cursor: each request asks for adapters starting at this stream position, and the
      // reply carries the next one.
      uint next_index = 0;
      bool done = false;
      // Loops until a reply sets done; a reply with no error or result tag repeats the request
      // with an updated index. A reply that gives no new index ends the loop, as asking again
      // would read the same adapters.
      while (!done)
      {
        uint requested_index = next_index;
        ITaggedServiceWriter request = dev.CreateService((ushort)CommandGroup.EtherCAT, (ushort)EtcCommands.SRV_ETC_GETSOCKADAPTERINFO);
        request.AddDataTag(TAG_ETC_SOCKADAPTER_NEXT_INDEX, ContentAlignment.Align40).Write(next_index);
        IServiceReader reader = dev.ExecuteService(request);
        foreach (IServiceTagReader tag in reader)
        {
          if (tag.IsDataTag)
          {
            ReadDataTag(alSysSocket, ref next_index, ref done, reader, tag);
          }
        }
        if (next_index == requested_index)
          done = true;
      }
    }

    /// <summary>
    /// Dedicated function to read from adapter data tag.
    /// </summary>
    static void ReadDataTag(ArrayList alSysSocket, ref uint nextIndex, ref bool done, IServiceReader serviceReader, IServiceTagReader reader)
    {
      switch (reader.TagId)
      {
        // A netserve error ends paging; its code is read to consume the tag but is not reported.
        case TAG_ERROR: // netserve driver error
          reader.ReadUShort();
          done = true; // last list is sent
          break;
        case TAG_SERVICE_RESULT: // ethercat driver error
          ushort uStatus = reader.ReadUShort();
          switch (uStatus)
          {
            case 0: // last list is sent
              done = true;
              break;
            // Status 27 keeps the loop running so the target's reply continues to be read page by
            // page.
            case 27: // paging not supported
                     //	continue reading - target has send the number of addapters
              done = false;
              break;
            // Any other status stops paging without an exception, returning the adapters gathered
            // so far.
            default:
              done = true;
              break;
          }
          break;
        case TAG_ETC_SOCKADAPTER: // the adapter information itself
          {
            NetworkAdapter newAdapter = new NetworkAdapter();
            // The reads below must keep exactly this layout: four uints, two 512-byte names, a
            // 6-byte MAC, a ushort, a uint and three 4-byte fields; skipping one misaligns every
            // later field.
            reader.ReadUInt(); // stream possition of sockaddr_in
            reader.ReadUInt(); // sockaddr.sin_family + sockaddr.sin_port - not used
            reader.ReadUInt(); // sockaddr.sin_addr - not used
            reader.ReadUInt(); // flags currently not supported

            // adapter name
            byte[] txtBytes = reader.ReadBytes(512);
            newAdapter.stName = GetWString(txtBytes, serviceReader.ByteOrder);

            //description
            byte[] descBytes = reader.ReadBytes(512);
            newAdapter.stDescription = GetWString(descBytes, serviceReader.ByteOrder);

            // read mac address
            byte[] macBytes = reader.ReadBytes(6);
            MacAddress newMAC = new MacAddress();
            newMAC.SetMacAddress(macBytes);
            newAdapter.stMacAddress = newMAC.GetMacAddress();
            ushort link = reader.ReadUShort(); // link status
            reader.ReadUInt(); // current target - not used for now
            reader.ReadBytes(4); // multiple adapters for the same mac (not for now) 
            reader.ReadBytes(4); // update counter          
            reader.ReadBytes(4); // description type content (not for now)

            // Only adapters reporting link status 1 are kept for name matching.
            if (1 == link) // check for link
              alSysSocket.Add(newAdapter);
          }
          break;
        case TAG_ETC_SOCKADAPTER_NEXT_INDEX: // n (stream positon) to start next time
          nextIndex = reader.ReadUInt();
          break;
        default:
          // Any unexpected reply tag aborts the whole browse through an exception.
          throw new ArgumentException(string.Format("Unkown Reply Tag: {0:X}", reader.TagId));
      }
    }

    private static void GetSysEthernetAdapters(IOnlineDevice dev, ArrayList alSysEthernet)
    {
      ITaggedServiceWriter request = dev.CreateService((ushort)CommandGroup.EtherCAT, (ushort)EtcCommands.GetMasterDeviceAddr);
      IServiceReader reader = dev.ExecuteService(request);
      Debug.Assert(reader != null);
      foreach (IServiceTagReader tag in reader)
      {
        // Each non-data tag opens one master entry whose data subtags carry MAC, name and
        // description; unknown subtags are ignored.
        if (!tag.IsDataTag) // start tag
        {
          MacAddress mac = new MacAddress();
          NetworkAdapter newAdapter = new NetworkAdapter();
          foreach (IServiceTagReader subTag in tag)
          {
            if (subTag.IsDataTag)
            {
              if (subTag.TagId == TAG_ETC_MASTERMAC)
              {
                byte[] macBytes = subTag.ReadBytes(6);
                mac.SetMacAddress(macBytes);
                newAdapter.stMacAddress = mac.GetMacAddress();
              }
              else if (subTag.TagId == TAG_ETC_MASTERNAME)
              {
                // Names here are ASCII, which is why they are replaced with the Unicode socket
                // names later.
                newAdapter.stName = subTag.ReadString(Encoding.ASCII);
              }
              else if (subTag.TagId == TAG_ETC_MASTERDESC)
              {
                newAdapter.stDescription = subTag.ReadString(Encoding.ASCII);
              }
            }
          }
          alSysEthernet.Add(newAdapter);
        }
      }
    }
    #endregion

    #region tool functions

    /// <summary>
    /// Override Interface name (ASCII) by unicode version
    /// if mac address match.
    /// </summary>
    private static void UseUnicodeNames(ArrayList alSysSocket, ArrayList alSysEthernet)
    {
      // Overwrites the name for every socket adapter whose MAC matches ignoring case; with
      // duplicate MACs the last match wins, and unmatched adapters keep the ASCII name.
      foreach (NetworkAdapter adapterEth in alSysEthernet) // select name of network adapter (unicode version is needed)
      {
        foreach (NetworkAdapter adapterSock in alSysSocket) // in adapter list
        {
          if (string.Compare(adapterSock.stMacAddress, adapterEth.stMacAddress, StringComparison.InvariantCultureIgnoreCase) == 0)
          {
            adapterEth.stName = adapterSock.stName; // get interface name from ehernet mac adapter
          }
        }
      }
    }

    /// <summary>
    /// Read a unicode string from bytes.
    /// </summary>
    /// <param name="txtBytes">bytes to convert to unicode</param>
    /// <param name="targetByteOrder">target byte order</param>
    /// <returns>Unicode String</returns>
    private static string GetWString(byte[] txtBytes, TargetByteOrder targetByteOrder)
    {
      // Looks for a two-byte zero at an even offset as the UTF-16 terminator; e.g. bytes 41 00 42
      // 00 00 00 in little endian give "AB".
      if ((txtBytes != null) && (txtBytes.Length >= 2))
      { // search 0 value at word boundary
        for (int i = 0; i < (txtBytes.Length / 2); i++)
        {
          if (txtBytes[i << 1] == 0 && txtBytes[(i << 1) + 1] == 0)
          {
            switch (targetByteOrder)
            {
              case TargetByteOrder.LittleEndian:
                return Encoding.Unicode.GetString(txtBytes, 0, i << 1);
              case TargetByteOrder.BigEndian:
                return Encoding.BigEndianUnicode.GetString(txtBytes, 0, i << 1);
            }
            // A buffer without a terminator, shorter than two bytes, or with an unknown byte order
            // gives an empty string.
            break; // invalid code page
          }
        }
      }
      return string.Empty;
    }
    #endregion
  }
}
