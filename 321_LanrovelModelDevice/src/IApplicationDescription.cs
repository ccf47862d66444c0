/*
 * Application description: IDescription plus a string property bag and a preview flag.
 */
using System.Collections.Generic;

namespace Lanrovel.Model.Device
{
    public interface IApplicationDescription : IDescription
    {
        IDictionary<string, string> PropertyBag { get; }

        bool SuppressResolvePreview { get; }
    }
}
