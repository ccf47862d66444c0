using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DocExport
{
    /// <summary>
    /// Interface to contribute content to the documentation
    /// </summary>
    [ReleasedInterface]
    public interface IDocumentationContribution
    {
        /// <summary>
        /// Gets or sets the topic the content should be added to (e.g. projectdescription)
        /// </summary>
        /// <value>The topic.</value>
        string Topic { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        string Content { get; set; }

        /// <summary>
        /// Gets the relations (objects) the content relates to. These relations are shown in the returns
        /// </summary>
        /// <value>The project relationships.</value>
        IDictionary<Guid, string> ProjectRelationships { get; }
    }
}
