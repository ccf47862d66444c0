using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage
{
    /// <summary>
    /// The mapping editor's object in the project: the user's information model, the base models it
    /// uses and the zipped mapping, as the back end stores and reads them.
    /// </summary>
    public interface IMappingEditorObject : IObject
    {
        IList<IUserModelStorageObject> UserModels { get; set; }

        IList<IUsedBaseModelStorageObject> UsedBaseModels { get; set; }

        byte[] ZipXmlMappingModel { get; set; }
    }
}
