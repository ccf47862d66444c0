/*
 * Parses a slash-separated address into IP, AMS Net ID and port, and treats two addresses as equal
 * when those three parts match, ignoring user name and password.
 */
using System;
using Lanrovel.Communication.Ld2.Service.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;

public class AdsConnectionAddress: IConnectionAddress, IEquatable<IConnectionAddress>
{
    public AdsConnectionAddress(string address)
    {
        string[] strArray = address?.Split('/');
        // A null address or one with fewer than four segments returns at once, leaving every
        // property at its default: null strings and port 0.
        if (!(strArray != null ? strArray.Length > 3 : false))
            return;
        IpAddress = strArray[1];
        AmsNetId = strArray[2];
        // A fourth segment that is not a number leaves Port at 0 without throwing.
        if (int.TryParse(strArray[3], out var result))
        {
            Port = result;
        }

        ConnectionString = string.Join("/", strArray, 0, strArray.Length - 1) + "/";
    }

    public string UserName { get; set; }
    public string Password { get; set; }
    public string ConnectionString { get; }
    public string IpAddress { get; }
    public int Port { get; }
    public string AmsNetId { get; }

    public bool Equals(IConnectionAddress other)
    {
        if (other is not AdsConnectionAddress adsConnectionAddress)
            return false;
        return IpAddress.Equals(adsConnectionAddress.IpAddress) &&
               AmsNetId.Equals(adsConnectionAddress.AmsNetId) &&
               Port.Equals(adsConnectionAddress.Port);
    }
}
