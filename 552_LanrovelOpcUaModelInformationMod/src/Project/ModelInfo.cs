/*
 * Holds one model's identity (URI, version, optional publication date), the models it requires,
 * and a settable resolved flag.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Project
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public class ModelInfo
    {
        public ModelInfo()
        {

        }

        public ModelInfo(string modelUri, Version version)
        {
            this.ModelUri = modelUri;
            this.Version = version;
        }

        /// <summary>
        /// Chains to the two-argument constructor, so URI and version are set before the date.
        /// </summary>
        public ModelInfo(string modelUri, Version version, DateTime publicationDate)
            : this(modelUri, version)
        {
            this.PublicationDate = publicationDate;
        }

        public string ModelUri { get; set; }

        /// <summary>
        /// Stays null unless the three-argument constructor or the setter supplies a date.
        /// </summary>
        public DateTime? PublicationDate { get; set; }

        public IEnumerable<ModelInfo> RequiredModels { get; set; }

        public Version Version { get; set; }

        /// <summary>
        /// Starts false; no constructor sets it.
        /// </summary>
        public bool Resolved { get; set; }
    }
}
