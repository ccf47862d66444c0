namespace Lanrovel.Implementations.HelpManager.ErrorHints.Datastore
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints;

    /// <summary>
    /// Serialization object for the model of the HelpManager error hints file
    /// </summary>
    public class ErroHintsModel
    {
        /// <summary>
        /// Gets or sets the device encoded type pattern.
        /// </summary>
        public string DeviceEncodedTypePattern { get; set; }

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        [XmlAttribute]
        public string Culture { get; set; }

        /// <summary>
        /// Gets or sets the error hints.
        /// </summary>
        [XmlElement(typeof(ErrorHint))]
        public List<ErrorHint> ErrorHints { get; set; }
    }
}
