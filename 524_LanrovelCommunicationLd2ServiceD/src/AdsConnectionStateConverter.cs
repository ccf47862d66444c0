/*
 * Maps TwinCAT router and client connection states onto the driver's three-way ConnectionState by
 * comparing the enum member names as strings.
 */
using TwinCAT.Ads;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;

internal class AdsConnectionStateConverter
{
    internal static ConnectionState RouterConnectionStateConversation(AmsRouterState amsRouterState)
    {
        // Matching on ToString() ties the mapping to member names, and any name not listed here
        // falls through to Unknown.
        switch (amsRouterState.ToString())
        {
            case "None":
                return ConnectionState.Unknown;
            case "Stopped":
            // Both spellings of each router state name are accepted, so "Stop" and "Stopped" both
            // map to Disconnected.
            case "Stop":
            case "Removed":
                return ConnectionState.Disconnected;
            case "Started":
            case "Start":
                return ConnectionState.Connected;
            default:
                return ConnectionState.Unknown;
        }
    }

    /// <summary>
    /// Uses the same name-matching scheme as the router conversion, applied to the client's own
    /// connection state.
    /// </summary>
    internal static ConnectionState ClientConnectionStateConversation(TwinCAT.ConnectionState connectionState)
    {
        switch (connectionState.ToString())
        {
            case "None":
                return ConnectionState.Unknown;
            case "Disconnected":
            // A lost connection reports Disconnected, the same as an orderly disconnect.
            case "Lost":
                return ConnectionState.Disconnected;
            case "Connected":
                return ConnectionState.Connected;
            default:
                return ConnectionState.Unknown;
        }
    }
}
