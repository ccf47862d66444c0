/*
 * A callback that a traverser invokes once for each type reference it finds.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
        internal interface ITypeReferenceTraversalClient
    {
        void TypeReferenceDiscovered(ITypeReference typeRef);
    }
}
