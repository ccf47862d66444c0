/*
 * Base for nodes and types, giving each one an observable attribute collection that starts empty
 * in the constructor.
 */
using System.Collections.ObjectModel;

namespace Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel
{
    public abstract class ScItemModel
    {
        protected ScItemModel()
        {
            this.Attributes = new ObservableCollection<ScNodeAttribute>();
        }

        public ObservableCollection<ScNodeAttribute> Attributes { get; }
    }
}
