/*
 * User-defined type that keeps its deserialized XML so its elements can be expanded into child
 * nodes.
 */
using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;

namespace Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel
{
    public class ScUserDefTypeModel : ScTypeModel
    {
        /// <summary>
        /// Read again every time a node of this type is expanded.
        /// </summary>
        public TypeUserDef Xml { get; set; }

        public override string ToString()
        {
            return (string.IsNullOrEmpty(Name) ? "???" : Name) + " [UserDef Type]";
        }
    }
}
