using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// This service provides a private list for commonly used features and information about Webvisu(Server) files (.csv text files, HTML .htm/.html files). 
    /// It is available for each thread in each project.
    /// depends on <see cref="IWebvisuFileApplicationInformation"/>
    /// </summary>
    [ReleasedInterface()]
    public interface IWebvisuFileProvider
    {
        /// <summary>
        /// Assures that the storage has all necessary information for the given application available
        /// </summary>
        void AssureInformationAvailable(Guid application);

        /// <summary>
        /// Gets the file information stored for the given application; AssureInformationAvailable
        /// fills that storage.
        /// </summary>
        IWebvisuFileApplicationInformation GetInformation(Guid application);
    }
}
