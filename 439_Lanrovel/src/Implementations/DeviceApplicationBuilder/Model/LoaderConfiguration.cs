using System.Xml;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.Implementations.DeviceApplicationBuilder.Model
{
    /// <summary>
    /// A loader configuration: the XML document of the project export list.
    /// </summary>
    internal class LoaderConfiguration : ILoaderConfiguration
    {
        public LoaderConfiguration(XmlDocument document)
        {
            Document = document;
        }

        /// <summary>
        /// The XML document of the configuration.
        /// </summary>
        public XmlDocument Document { get; }
    }
}
