/*
 * Converts IPv4 addresses between four-byte arrays and 32-bit integers with the first byte in the
 * top bits, and tests addresses and masks. CheckMatchIPConfig, CheckSubnetmaskValid and
 * CheckIPValid work on the integer form, so byte arrays go through ConvertIPBytes first.
 * TryGetUnusedIP works on the byte form and scans a range for an address that is not in a given
 * list. The class keeps no state.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal static class IPTool
    {
        /// <summary>
        /// Packs the first four bytes big-endian, e.g. {192,168,0,1} gives 0xC0A80001. Any bytes
        /// after the fourth are ignored.
        /// </summary>
        internal static uint ConvertIPBytes(this byte[] addressBytes)
        {
            uint IP = (uint)(addressBytes[0] * 0x1000000 + addressBytes[1] * 0x10000 + addressBytes[2] * 0x100 + addressBytes[3]);
            return IP;
        }

        /// <summary>
        /// Reverses ConvertIPBytes: each shift moves one octet into the low byte, and the byte cast
        /// keeps only that octet, e.g. 0xC0A80001 gives {192,168,0,1}.
        /// </summary>
        internal static byte[] ToIPBytes(uint ip)
        {
            var IP = new byte[4];
            IP[0] = (byte)(ip >> 24);
            IP[1] = (byte)(ip >> 16);
            IP[2] = (byte)(ip >> 8);
            IP[3] = (byte)(ip >> 0);
            return IP;
        }

        internal static bool TryGetUnusedIP(byte[] byFirstIPAddress, byte[] byLastIPAddress,
            List<byte[]> listAddresses, out byte[] byNewIPAddress)
        {
            byte[] addressbytes = new byte[4];
            if (byFirstIPAddress != null && byLastIPAddress != null)
            {
                // Each byte loop stops on its last value, so a last octet of 255 does not wrap the counter to 0.
                for (addressbytes[0] = byFirstIPAddress[0]; addressbytes[0] <= byLastIPAddress[0]; addressbytes[0]++)
                {
                    for (addressbytes[1] = byFirstIPAddress[1]; addressbytes[1] <= byLastIPAddress[1]; addressbytes[1]++)
                    {
                        for (addressbytes[2] = byFirstIPAddress[2]; addressbytes[2] <= byLastIPAddress[2]; addressbytes[2]++)
                        {
                            for (addressbytes[3] = byFirstIPAddress[3]; addressbytes[3] <= byLastIPAddress[3]; addressbytes[3]++)
                            {
                                bool bNotFound = true;

                                foreach (byte[] item in listAddresses)
                                {
                                    // List entries shorter than four bytes are skipped and never
                                    // count as taken.
                                    if (item.Length >= 4)
                                        if (item[0] == addressbytes[0] &&
                                            item[1] == addressbytes[1] &&
                                            item[2] == addressbytes[2] &&
                                            item[3] == addressbytes[3])
                                        {
                                            bNotFound = false;
                                            break;
                                        }
                                }

                                if (bNotFound == true)
                                {
                                    byNewIPAddress = addressbytes;
                                    return true;
                                }
                                if (addressbytes[3] == byLastIPAddress[3]) break;
                            }
                            if (addressbytes[2] == byLastIPAddress[2]) break;
                        }
                        if (addressbytes[1] == byLastIPAddress[1]) break;
                    }
                    if (addressbytes[0] == byLastIPAddress[0]) break;
                }
            }
            byNewIPAddress = addressbytes;
            return false;
        }

        internal static bool CheckValid(byte[] byData)
        {
            return byData != null &&
                   byData.Length == 4 &&
                   (byData[0] != 0 || byData[1] != 0 || byData[2] != 0 || byData[3] != 0);
        }

        /// <summary>
        /// Finds the lowest set bit, then builds a mask with every bit from there upward set. The
        /// mask passes only if that equals the input, so the ones must be contiguous from the top.
        /// 0xFFFFFF00 gives index 8 and mask 0xFFFFFF00, so it passes. 0xFF00FF00 gives the same
        /// mask, which differs from the input, so it fails. Zero is rejected first because the loop
        /// would never find a set bit.
        /// </summary>
        internal static bool CheckSubnetmaskValid(uint subnetMask)
        {
            if (subnetMask > 0)
            {
                int index;
                for (index = 0; (subnetMask >> index & 0x01) == 0; index++) ;
                uint bitmask = ((uint)1 << index) - 1;
                uint mask = ~bitmask;
                return mask == subnetMask;
            }
            return false;
        }

        /// <summary>
        /// Each side is masked with its own mask, and the master uses DefaultSlaveSubnetMask. The
        /// result is true when both network parts agree and the slave address is not 0.0.0.0.
        /// </summary>
        internal static bool CheckMatchIPConfig(MasterConfig masterConfig, SlaveIdentification ipConfig)
        {
            uint ip1 = ConvertIPBytes(masterConfig.IPAddress);
            uint subnetMask = ConvertIPBytes(masterConfig.DefaultSlaveSubnetMask);
            uint subnet1 = ip1 & subnetMask;
            uint ip2 = ConvertIPBytes(ipConfig.IPAddress);
            uint subnetMask2 = ConvertIPBytes(ipConfig.SubnetMask);
            uint subnet2 = ip2 & subnetMask2;

            // ip2 in this subnet
            return ip2 != 0 && subnet1 == subnet2;
        }

        internal static bool CheckIPValid(uint ipAddress, uint subnetMask)
        {
            uint hostID = ipAddress & subnetMask;

            uint subnetID = ipAddress & ~subnetMask;

            bool bInValid = subnetMask > 0 && (subnetID == 0 || hostID == 0 || subnetID == ~subnetMask);

            return !bInValid;
        }
    }
}
