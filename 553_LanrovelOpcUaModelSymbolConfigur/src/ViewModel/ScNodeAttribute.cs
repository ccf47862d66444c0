/*
 * A named string value that can hold nested attributes, forming a tree; the name and value are
 * fixed at construction.
 */
using System.Collections.ObjectModel;

namespace Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel
{
    public class ScNodeAttribute
    {
        public ScNodeAttribute(string name, string value)
        {
            this.Name = name;
            this.Value = value;
            this.ChildAttributes = new ObservableCollection<ScNodeAttribute>();
        }

        public string Name { get; }

        public string Value { get; }

        /// <summary>
        /// Used to nest type details such as size under a Type attribute.
        /// </summary>
        public ObservableCollection<ScNodeAttribute> ChildAttributes { get; }
    }
}
