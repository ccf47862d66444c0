/*
 * A handle on one place in the data model that holds a type, letting it be read or replaced.
 */
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
        internal interface ITypeReference
    {
        IDataType ReferencedType { get; }

        void ReplaceType(IDataType newType);
    }
}
