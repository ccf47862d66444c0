/*
 * The top-level container of a loaded nodeset. It holds the model description and separate
 * observable collections of object nodes and type nodes, all created empty and never replaced.
 */
using System.Collections.ObjectModel;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaNodesetModel : UaItemModel
    {
        public UaNodesetModel()
        {
            Objects = new ObservableCollection<UaNodeModel>();
            Types = new ObservableCollection<UaNodeModel>();
            Model = new UaModelModel();
        }

        public UaModelModel Model { get; }
        public ObservableCollection<UaNodeModel> Objects { get; }
        public ObservableCollection<UaNodeModel> Types { get; }
    }
}
