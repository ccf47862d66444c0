using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage
{
    /// <summary>
    /// One stored OPC UA information model: its file, model uri, version, required models and zipped XML.
    /// </summary>
    public interface IUaModelStorageObject : IArchivable
    {
        string FileName { get; set; }

        string ModelUri { get; set; }

        string Version { get; set; }

        string[] RequiredModelUris { get; set; }

        byte[] ZipXmlInformationModel { get; set; }
    }

    /// <summary>
    /// A base model that the user model needs, with its place in the device description.
    /// </summary>
    public interface IUsedBaseModelStorageObject : IArchivable
    {
        IUaModelStorageObject UaModel { get; set; }

        bool IsInDevDesc { get; set; }

        string NameInDevDesc { get; set; }

        bool CanBeUsed { get; set; }
    }

    /// <summary>
    /// A model that the user edits in the mapping editor.
    /// </summary>
    public interface IUserModelStorageObject : IArchivable
    {
        IUaModelStorageObject UaModel { get; set; }
    }
}
