/*
 * Extends a base model record with the models it requires, each given as a URI and version pair.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Additional
{
    public class BaseModelDataWithDependencies : BaseModelData
    {
        public class UriVersion
        {
            public string Uri { get; set; }
            public string Version { get; set; }
        }

        public UriVersion[] RequiredModels { get; set; }
    }
}
