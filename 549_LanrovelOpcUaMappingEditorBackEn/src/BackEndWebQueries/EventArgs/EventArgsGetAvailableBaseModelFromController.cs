/*
 * Lets handlers hand back the available base models, each with its file name and required models.
 */
using System;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Additional;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsGetAvailableBaseModelFromController : System.EventArgs
    {
        public BaseModelDataControllerWithDependencies[] AvailableBaseModels;
    }
}
