/*
 * Finds the host's IPv4 addresses on Ethernet and Wi-Fi adapters that are up, and decides whether
 * a target IP lies in one of their subnets. CheckTargetAddressAndExtendLocalAddress and
 * CheckTargetNetAndExtendLocalAddress drive this: they call IsAdressableByRecentIpSetup, which
 * enumerates the interfaces again through FindIpAddresses on every call, and then either ping the
 * target or fall back to ExtendLocalIpSetup. ExtendLocalIpSetup serializes native
 * connection-manager calls on one shared static lock. Settings (UsePing, PingTimeout,
 * UseIpConnMgr) are read from a string dictionary, with the constants below as defaults. The class
 * also parses connection strings into IP, port and ID, and resolves MAC addresses through a native
 * call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using Soltano.Logger;
using Soltano.Logger.Contracts;

namespace Soltano.Protocol.Ip
{
// ReSharper disable once InconsistentNaming
public static class IpHelper
{
  #region Constants, local types and vars
  /// <summary>
  /// Fallback values when the config has no entry: UsePing 1 enables pinging, and PingTimeout is
  /// the millisecond timeout passed to Ping.Send.
  /// </summary>
  private const int UsePingDefault = 1;
  private const int PingTimeoutDefault = 4000;
  private const int UseIpConnMgrDefault = 1;
  /// <summary>
  /// Native result that ExtendLocalIpSetup treats as success of the connection manager; any other
  /// value leads to false.
  /// </summary>
  private const uint IpConnMgrIpAddrAvailable = 0xa527;
  private static readonly object IpConnMgrLock = new object();
  /// <summary>
  /// Byte counter incremented outside the lock on each ExtendLocalIpSetup call and used only to tag
  /// sync log entries; it wraps from 255 to 0.
  /// </summary>
  private static byte _ipConnMgrLockCnt = 0;

  #endregion Constants, local types, vars, properties
  // -------------------------------------------------------------------------
  #region public methods

  public static List<UnicastIPAddressInformation> FindIpAddresses(out uint res,
                                      ISoltanoLog log, LogCat logMask)
  {
    // Returns the IPv4 unicast entries of up Ethernet and Wi-Fi adapters; res is 0 on success and
    // 0xDDE11701 when there are no adapters or none qualify, and in that case the returned list is
    // empty, not null.
    if (null != log) log.Neop("enter", logMask);
    var localIps = new List<UnicastIPAddressInformation>();

    // This first enumeration only tests whether any adapter exists at all; the loop below
    // enumerates again.
    var anyInterfacesUp = NetworkInterface.GetAllNetworkInterfaces().Length != 0;   
    if (!anyInterfacesUp) 
    {
      res = 0xDDE11701;
      if (null != log) log.Abort("no Interface", res, logMask);
      return localIps;
    }

    foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
    {
      if (nic.OperationalStatus != OperationalStatus.Up) continue;   // handle only operational interfaces
      if ((nic.NetworkInterfaceType != NetworkInterfaceType.Ethernet)  &&  // ignore other types
          (nic.NetworkInterfaceType != NetworkInterfaceType.Wireless80211))  continue;

      var nicAddr = new LStr(nic.Description);

      foreach (var uniCastAddr in nic.GetIPProperties().UnicastAddresses)
      {
        // Skipping IPv6 gives every list entry a 4-byte address and an IPv4Mask, which the subnet
        // test relies on.
        if (uniCastAddr.Address.AddressFamily != AddressFamily.InterNetwork) continue;
          // else only IPV4
        localIps.Add(uniCastAddr);
        nicAddr.aDT(uniCastAddr.Address.ToString(), "; A-").aDT(uniCastAddr.IPv4Mask.ToString(), ", S-");
      }

      foreach (var gatewayAddr in nic.GetIPProperties().GatewayAddresses)
      {
        nicAddr.aDT(gatewayAddr.Address.ToString(), "; G-");
      }

      if (null != log)  log.Std(nicAddr.ToString(), logMask);
    }
      
    if (localIps.Count == 0)
    {
      res = 0xDDE11701;
      if (null != log) log.Abort("no Interface", res, logMask);
      return localIps;
    }

    res = 0;     // Ip Addresses found
    if (null != log)  log.Neop("leave", localIps.Count, logMask);
    return localIps;
  }


  public static bool IsAdressableByRecentIpSetup(IPAddress targetIp, ref IPAddress localIp, 
                                    ISoltanoLog log, LogCat logMask)
  {
    // Converting to big-endian uints lets a bitwise AND with the mask isolate the network part.
    var targetAddr = IpAddrToUint(targetIp);

    var localHostIps = FindIpAddresses(out var res, log, logMask);
    if (res != 0) return false;

    foreach (var localIpItem in localHostIps)
    {
      var localIpAddr = IpAddrToUint(localIpItem.Address);
      var targetAddrMask = IpAddrToUint(localIpItem.IPv4Mask);

      if ((targetAddr & targetAddrMask) != (localIpAddr & targetAddrMask)) continue;

      // The first matching entry wins; localIp is left untouched when none matches or the
      // enumeration fails.
      localIp = localIpItem.Address;
      return true;
    }
    return false;
  }


  public static bool UseIpConnMgr(Dictionary<string, string> configData,
                                  ISoltanoLog log, LogCat logMask)
  {
    // Only a configured value of exactly 1 enables the manager; 0 or any other number disables it.
    return (1 == (int)DriverHelper.GetConfigValue(configData, "UseIpConnMgr", 
                                                  UseIpConnMgrDefault, typeof(Int32), 
                                                  log, logMask));
  }


  public static bool CheckByPing(string ip, Dictionary<string, string> configData,
                                 ISoltanoLog log, LogCat logMask, bool checkPingRelease = true)
  {
    if (null != log.RNeop) log.RNeop.Neop("enter", ip, logMask);

    // With checkPingRelease false, the UsePing setting is ignored and a ping is sent.
    if (checkPingRelease 
        &&  (0 == (int)DriverHelper.GetConfigValue(configData, "UsePing", 
                                                    UsePingDefault, typeof(Int32),
                                                    log, logMask)))
    {
      if (null != log.ROn) log.ROn.Abort("ping disabled", ip, true, logMask);
      // When pinging is disabled the target counts as reachable, so callers go on as if the ping
      // had succeeded.
      return true;
    }

    var ping = new Ping();
    PingReply pingReply;
    try
    {
      // The timeout is read from config on each call, defaulting to 4000 ms; any exception from
      // Send ends up in the catch and yields false.
      pingReply = ping.Send(ip,
                    (int)DriverHelper.GetConfigValue(configData, "PingTimeout", PingTimeoutDefault, 
                                                     typeof(Int32), log, logMask));
    }
    catch (Exception ex)
    {
      if (null != log.ROn) log.ROn.Catch("ABORT: ping", ip, ex.ToString(), false, logMask);
      return false;
    }

    if ((pingReply == null) || (pingReply.Status != IPStatus.Success))
    {
      if (null != log.ROn) log.ROn.Abort("ping failed", ip, false, logMask);
      return false;
    }

    if (null != log.RNeop) log.RNeop.Neop("leave", ip, pingReply.RoundtripTime, true, logMask);
    return true;
  }


  public static bool ExtendLocalIpSetup(IPAddress targetIp, ref IPAddress localIp,
                                        ISoltanoLog log, LogCat logMask)
  {
    if (null != log.RNeop) log.RNeop.Neop("enter", targetIp, logMask);

    try
    {
      // The counter is taken before waiting for the lock, so the retry, enter and leave sync
      // entries of one call share the same number.
      var ipMgrLockCnt = ++_ipConnMgrLockCnt;
      if (null != log.RSync) log.RSync.Sync(SyncSteps.ManagedNeopRetry, "IpConnMgrLock", IpConnMgrLock.GetHashCode(), ipMgrLockCnt);

      uint connMgrResult;
      lock (IpConnMgrLock)
      {
        if (null != log.RSync) log.RSync.Sync(SyncSteps.ManagedNeopEnter, "IpConnMgrLock", IpConnMgrLock.GetHashCode(), ipMgrLockCnt);

        // test again, maybe ConnMgr has been executed in race condition while current thread waited for availability
        if (IsAdressableByRecentIpSetup(targetIp, ref localIp, log, logMask))
        {
          if (null != log.RStd) log.RStd.Std("leave, target addressible", targetIp, localIp, logMask);
          return true;
        }

        connMgrResult = NativeMethods.IpSetup_RegisterIpPerDwordWithoutPing(
                                            BitConverter.ToUInt32(targetIp.GetAddressBytes(), 0), 0); 
      }
      if (null != log.RSync) log.RSync.Sync(SyncSteps.ManagedNeopLeave, "IpConnMgrLock", IpConnMgrLock.GetHashCode(), ipMgrLockCnt);

      // Any other result skips this block, and the method returns false at the end.
      if (connMgrResult == IpConnMgrIpAddrAvailable)
      {
        // Only the status is used here; the list is discarded, and the following lookup enumerates
        // again.
        FindIpAddresses(out connMgrResult, log, logMask);   // store IP setup
        if (connMgrResult != 0) 
        {
          if (null != log.ROn) log.ROn.Abort("no Interface", 0xDDE11701, logMask); 
          return false;             // no Ips, no IpSetup
        }
        // Its return value is not checked, so true is returned even when no interface matches yet;
        // localIp then keeps its prior value.
        IsAdressableByRecentIpSetup(targetIp, ref localIp, log, logMask);
        if (null != log.RStd) log.RStd.Std("leave, Ip setup extended",  targetIp, localIp, logMask); 
        return true;
      }
    }
    catch (DllNotFoundException)
    {
      // A missing native library is logged as an error, and the method returns false like any
      // other exception.
      if (null != log.ROn) log.ROn.Error("IpConnectionManager not available", logMask);
    }
    catch (Exception ex)
    {
      if (null != log.ROn) log.ROn.Catch("ABORT", ex.ToString(), logMask);
    }

    return false;
  }


  public static PhysicalAddress ReadMacAddr(IPAddress ipAddress, ISoltanoLog log, LogCat logMask)
  {
    // send an ARP request to resolve the MAC address
    var macAddr = new Byte[6];
    // The length is passed by ref to the native call along with the 6-byte buffer.
    var macLen = macAddr.Length;
    int result;
    try
    {
      // BitConverter.ToInt32 reads the address bytes in host order, so on little-endian hosts the
      // int keeps network order in memory.
      result = NativeMethods.SendARP(BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0), 0, 
                                     macAddr, ref macLen);
    }
    catch (Exception ex)
    {
      // A throwing call and a nonzero result both yield InvalidMacAddressFromArp, so callers
      // compare against that one value instead of catching.
      if (null != log.ROn) log.ROn.Catch("ABORT", ipAddress.ToString(), ex.HResult, ex.ToString(), InvalidMacAddressFromArp, logMask);
      return InvalidMacAddressFromArp;
    }
    
    // Zero (SUCCESS) means MAC found
    if (result != 0)
    {
      if (null != log.ROn) log.ROn.Abort("ARP failed", ipAddress.ToString(), result,
                                         InvalidMacAddressFromArp, false, logMask);
      return InvalidMacAddressFromArp;
    }

    var macPhys = new PhysicalAddress(macAddr);

    if (null != log.RNeop) log.RNeop.Neop("leave", ipAddress.ToString(), macPhys, true, logMask);
    return macPhys;
  }


  /// <summary>
  /// The all-ones MAC serves as the failure marker; this get-only property returns the same
  /// instance on every read.
  /// </summary>
  public static PhysicalAddress InvalidMacAddressFromArp { get; }
                                               = new PhysicalAddress(new Byte[] {255, 255, 255, 255, 255, 255});


  public static DriverResult CheckTargetAddressAndExtendLocalAddress(IPAddress ipAddress, 
                                                                     bool extendSetup, 
                                                                     Dictionary<string, string> configData,
                                                                     ISoltanoLog log, LogCat logMask)
  {
    // Stays IPAddress.Any unless a lookup sets it; it is used only as the ref target here and is
    // not returned.
    var localIp = IPAddress.Any;

    // 1. check, if there is a matching interface

    if (IsAdressableByRecentIpSetup(ipAddress, ref localIp, log, logMask))
    {
      // The ping is only made when the target already lies in a local subnet; the extended-setup
      // path returns success without pinging.
      if (false == CheckByPing(ipAddress.ToString(), configData, log, logMask))
      {
        if (null != log.ROn) log.ROn.Abort("not accessible", ipAddress.ToString(), 0xDDE11722, logMask);
        return new DriverResult(0xDDE11722);
      }
    }
    // try to extend IP setup, e.g. in order to access DHCP devices in direct connect mode
    else
    if (extendSetup && UseIpConnMgr(configData, log, logMask))
    {
      // Reached only when no local subnet matches, extendSetup is set and config enables the
      // connection manager; otherwise the 0xDDE11721 branch applies.
      if (! ExtendLocalIpSetup(ipAddress, ref localIp, log, logMask))
      {
        if (null != log.ROn) log.ROn.Abort("not accessible", ipAddress.ToString(), 0xDDE11781, logMask);
        return new DriverResult(0xDDE11781);
      }
    }
    else
    {
      if (null != log.ROn) log.ROn.Abort("not accessible", ipAddress.ToString(), 0xDDE11721, logMask);
      return new DriverResult(0xDDE11721);
    }

    // IP Setup fine => Connect available
    return new DriverResult();
  }



  public static DriverResult CheckTargetNetAndExtendLocalAddress(IPAddress ipNetAddr, bool extendSetup, 
                                                                 Dictionary<string, string> configData,
                                                                 ISoltanoLog log, LogCat logMask)
  {
    // Runs the same checks as CheckTargetAddressAndExtendLocalAddress but without a ping, so a
    // network address can pass without any live host.
    var localIp = IPAddress.Any;

    // 1. check, if there is a matching interface

    if (false == IsAdressableByRecentIpSetup(ipNetAddr, ref localIp, log, logMask))
    {
      // try to extend IP setup, e.g. in order to access DHCP devices in direct connect mode
      if (extendSetup && UseIpConnMgr(configData, log, logMask))
      {
        if (!ExtendLocalIpSetup(ipNetAddr, ref localIp, log, logMask))
        {
          if (null != log.ROn) log.ROn.Abort("not accessible", ipNetAddr.ToString(), 0xDDE11781, logMask);
          return new DriverResult(0xDDE11781);
        }
      }
      else
      {
        if (null != log.ROn) log.ROn.Abort("not accessible", ipNetAddr.ToString(), 0xDDE11721, logMask);
        return new DriverResult(0xDDE11721);
      }
    }

    // IP Setup fine => Connect available
    return new DriverResult();
  }


  public static DriverResult GetIpAndPortAndSetId(string connection, out IPAddress ipAddress, 
                                                  ref int port, out string id,
                                                  ISoltanoLog log, LogCat logMask)
  {
    // ipAddress is defined on every error return; port keeps the caller's value unless the string
    // carries a port part.
    ipAddress = IPAddress.None;

    // 1. remove any non-digit-prefixed delimiter
    while (connection.Length > 0 && false == Char.IsDigit(connection, 0)) connection = connection.Remove(0, 1);
    if (connection.EndsWith("/")) connection = connection.Remove(connection.Length-1);
    var tmp = connection.Replace('_', '.').Replace('/', ':');

    // 2. check port number if ":" is included
    var pos = tmp.IndexOf(":", StringComparison.Ordinal);
    if (pos != -1)
    {
      var portString = tmp.Substring(pos + 1);
      try
      {
        port = Convert.ToInt32(portString, CultureInfo.InvariantCulture);
      }
      catch (Exception ex)
      {
        // On a bad port, id holds the whole normalized text, port part included.
        id = tmp;
        if (null != log.ROn) log.ROn.Catch("ABORT: invalid Port", connection, portString, ex.ToString(), 0xDDE11712, logMask, LogCat.Io);
        return new DriverResult(0xDDE11712);
      }

      tmp = tmp.Remove(pos);
    }

    // Provisional ID; if the IP then fails to parse, this value is what the caller gets.
    id = tmp + ":" + port;

    // 3. check IP address
    try
    {
      // Input that is empty after stripping also fails here, giving 0xDDE11711.
      ipAddress = IPAddress.Parse(tmp);
    }
    catch (Exception ex)
    {
      if (null != log.ROn) log.ROn.Catch("ABORT: invalid IP", connection, tmp, ex.ToString(), 0xDDE11711, logMask, LogCat.Io);
      return new DriverResult(0xDDE11711);
    }

    var ipFields = ipAddress.GetAddressBytes();
                                      // Connection name (ID) is derived from IP, not from init string
    id = ipFields[0].ToString("D")+"."+ipFields[1].ToString("D")+"." +
         ipFields[2].ToString("D")+"."+ipFields[3].ToString("D")+":"+port.ToString();

    return new DriverResult();
  }

  #endregion public methods
  // -------------------------------------------------------------------------
  #region private

  private static uint IpAddrToUint(IPAddress addr)
  {
    var b = addr.GetAddressBytes();
    return (((uint)b[0]) << 24) + (((uint)b[1]) << 16) + (((uint)b[2]) << 8) + ((uint)b[3]);
  }


  public static byte[] IpStringToByteArray(string ipString)
  {
    // IPAddress.Parse throws FormatException on invalid text, and nothing catches it here, so
    // callers get the exception.
    return IPAddress.Parse(ipString).GetAddressBytes();
  }

  #endregion private
  // -------------------------------------------------------------------------
} // IpHelper
}
