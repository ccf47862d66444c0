/*
 * Describes one model: its URI, version, publication date and namespace table. It also works out
 * which namespace index belongs to the model itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaModelModel : UaItemModel
    {
        public UaModelModel()
        {
            Namespaces = new ObservableCollection<UaNamespaceModel>();
        }

        public int MainModeNamespaceIndex
        {
            get
            {
                // With two or fewer namespaces, index 1 is returned without reading Uri. For
                // example, a table of two entries gives 1 even when Uri is null.
                if (Namespaces.Count <= 2)
                {
                    return 1;
                }

                if (Uri == null)
                {
                    throw new ApplicationException("Invalid model configuration.");
                }

                // Otherwise, the namespace whose Uri equals the model Uri gives the index. A null
                // Uri or no match throws ApplicationException.
                var namespaceModel = Namespaces.FirstOrDefault(ns => ns.Uri == Uri);

                if (namespaceModel != null)
                {
                    return namespaceModel.Index;
                }

                throw new ApplicationException("Invalid model configuration.");
            }
        }

        public ObservableCollection<UaNamespaceModel> Namespaces { get; }
        public DateTime? PublicationDate { get; set; }
        public string Uri { get; set; }
        public Version Version { get; set; }
    }
}
