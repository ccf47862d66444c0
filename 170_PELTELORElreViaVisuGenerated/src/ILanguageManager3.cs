using PELTELOR.ElreVia.Core.Components;
using System;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Language manager interface version 3.
    /// </summary>
    [RegisterIdentifiers(registerIdentifiers: false)]
    [ReleasedInterface]
    public interface ILanguageManager3 : ILanguageManager2, ILanguageManager
    {
        /// <summary>
        /// Sets the GUID of the application whose IECVisuDynamicTextList objects
        /// should be used from now on.
        /// </summary>
        /// <param name="appGuid">GUID of the application</param>
        void SetApplicationGuid(Guid appGuid);
    }
}
