using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IDataTypeFactory
    {
        /// <summary>
        /// Returns a datatype object according to the type that is passed.
        /// </summary>
        IDataType GetDataType(IType type);
        /// <summary>
        /// Three lookups into the same set of types: by language-model type, by type class, or by
        /// type name.
        /// </summary>
        IDataType GetDataType(TypeClass typeClass);
        IDataType GetDataType(string stType);
    }
}
