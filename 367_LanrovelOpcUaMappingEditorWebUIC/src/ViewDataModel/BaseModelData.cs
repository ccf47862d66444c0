using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    /// <summary>
    /// Describes one base model nodeset: where it comes from and how far it is in use.
    /// </summary>
    public class BaseModelData
    {
        public enum SourceBaseModelNodeSet
        {
            InternalOnController,
            FromExternalFile,
            // The names the mapping editor back end (550) uses: a model the controller offers, a file.
            NodeSet = InternalOnController,
            NodeSetFile = FromExternalFile,
            ExternalFile = FromExternalFile
        }
        public enum UsingSource
        {
            /// <summary>
            /// Only the last state means the main nodeset depends on this model.
            /// </summary>
            NotInserted,
            InsertedButNotUsed,
            InsertedAndUsedInMainNodeSet,
            // The names the mapping editor back end (550) uses; a required model is always used.
            NotUsed = NotInserted,
            InProject = InsertedButNotUsed,
            Always = InsertedAndUsedInMainNodeSet,
            AsRequiredModel = InsertedAndUsedInMainNodeSet
        }

        public string ModelId { get; set; }
        public string FileName { get; set; }
        public string ModelUri { get; set; }
        public string Version { get; set; }
        public SourceBaseModelNodeSet SourceBaseModel { get; set; }
        public UsingSource Using { get; set; }
        public string ReferencedTo { get; set; }
    }
}
