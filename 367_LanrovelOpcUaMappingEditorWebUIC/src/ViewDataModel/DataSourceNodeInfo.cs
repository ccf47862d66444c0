/*
 * A data-source tree node: the shared node fields plus a free-text Type.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class DataSourceNodeInfo : NodeInfo
    {
        public string Type { get; set; }
    }
}
