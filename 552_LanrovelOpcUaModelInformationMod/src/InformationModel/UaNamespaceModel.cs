/*
 * Pairs a namespace index with its URI. UaModelModel searches these entries by Uri.
 */
namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaNamespaceModel : UaItemModel
    {
        public int Index { get; set; }

        public string Uri { get; set; }
    }
}
