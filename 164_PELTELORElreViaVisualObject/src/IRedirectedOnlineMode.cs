using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Used if the user wants to read one variable from a device (e.g.: read 1 variable for the tooltip) when the current application is not running.
    /// On the same device a different application might be running. On this device we want to read the variable.
    /// </summary>
    [Obsolete("This interface was used before the new implementation of the integrated visualization. It should not be used anymore."), ReleasedInterface("VisualObject")]
    public interface IRedirectedOnlineMode
    {
        /// <summary>The device together with the guid of the passed application and the IP-Address of the device in the network uniquely indetify a device with it's current application.</summary>
        bool IsRedirected{get;}

        /// <summary> Get 臂er Online.RedirectedApplicationGuid</summary>
        Guid RedirectedApplicationGuid {get;}
    }

}
