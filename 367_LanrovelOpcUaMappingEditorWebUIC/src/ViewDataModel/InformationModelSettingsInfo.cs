/*
 * Model-level settings: the URI and the version, each with its validation pattern as text, plus a
 * publication date kept as an unparsed string.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class InformationModelSettingsInfo
    {
        public string ModelURI { get; set; }
        public string ModelURIValidationRegEx { get; set; }
        public string Version { get; set; }
        public string VersionValidationRegEx { get; set; }
        public string PublicationDate { get; set; }
    }
}
