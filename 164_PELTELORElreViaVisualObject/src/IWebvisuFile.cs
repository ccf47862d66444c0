using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// This service provides a private list for commonly used features and information about Webvisu(Server) files (.csv text files, HTML .htm/.html files). 
    /// It is available for each thread in each project.
    /// </summary>
    [ReleasedInterface()]
    public interface IWebvisuFile
    {
        /// <summary>
        /// Returns the name of the Wvs file object.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Returns a XHtml string or XHtml creation arguments. 
        /// The return type depends on whether htm cloning is used.
        /// If a htm is cloned one cannot return a string, hence in this case the function returns an object providing the creation arguments,
        /// otherwise a string!
        /// </summary>
        Object GetContent();
    }
}
