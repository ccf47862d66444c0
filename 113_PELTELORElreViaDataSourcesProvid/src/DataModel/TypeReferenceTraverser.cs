/*
 * Walks the variable data model and reports each place that holds a type as an ITypeReference that
 * can read and replace that type. TypeReferenceTraverser hands a client each variable, each
 * structure component and each array element type. TypesFinderBase is such a client: it gathers
 * the reached types into a name-sorted set, and its two subclasses decide which types to keep. The
 * dumper uses StructuredTypesFinder to list structures.
 */
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
        /// <summary>
        /// Wraps an array so its element type can be read or swapped in place.
        /// </summary>
        internal class ArrayTypeReference : ITypeReference
    {
        PlcHandlerArrayType _array;

        internal ArrayTypeReference(PlcHandlerArrayType array)
        {
            _array = array;
        }

        public IDataType ReferencedType
        {
            get { return _array.BaseType; }
        }

        public void ReplaceType(IDataType newType)
        {
            _array.BaseType = newType;
        }
    }

        /// <summary>
        /// Wraps a variable so its declared type can be read or swapped in place.
        /// </summary>
        internal class VariableTypeReference : ITypeReference
    {
        PlcHandlerVariable _var;

        internal VariableTypeReference(PlcHandlerVariable var)
        {
            _var = var;
        }

        public IDataType ReferencedType
        {
            get { return _var.Type; }
        }

        public void ReplaceType(IDataType newType)
        {
            _var.Type = newType;
        }
    }

        internal abstract class TypesFinderBase : ITypeReferenceTraversalClient
    {
        /// <summary>
        /// Keyed by type name ignoring case, so Motor and MOTOR count as one type, the first one
        /// reached is kept, and Values come out in case-insensitive ordinal name order.
        /// </summary>
        protected readonly System.Collections.Generic.SortedDictionary<string, IDataType> _types =
            new System.Collections.Generic.SortedDictionary<string, IDataType>(System.StringComparer.OrdinalIgnoreCase);

        internal void Search(System.Collections.Generic.IEnumerable<PlcHandlerVariable> vars)
        {
            var trav = new TypeReferenceTraverser(this);
            trav.Traverse(vars);
        }

        void ITypeReferenceTraversalClient.TypeReferenceDiscovered(ITypeReference typeReference)
        {
            // StructuredTypesFinder rejects a null type before the name is read, so variables
            // without a type are skipped there.
            if (HaveToAddType(typeReference.ReferencedType) && !_types.ContainsKey(typeReference.ReferencedType.Name))
            {
                _types.Add(typeReference.ReferencedType.Name, typeReference.ReferencedType);
            }
        }

        protected abstract bool HaveToAddType(IDataType type);
    }

        internal class StructuredTypesFinder : TypesFinderBase
    {
        internal System.Collections.Generic.IEnumerable<PlcHandlerStructureType> Types
        {
            get
            {
                // The cast cannot fail, because HaveToAddType lets only structure types into the
                // dictionary.
                return System.Linq.Enumerable.Select(
                    _types.Values, baseType => (PlcHandlerStructureType)baseType);
            }
        }

        protected override bool HaveToAddType(IDataType type)
        {
            return type is PlcHandlerStructureType;
        }
    }

        internal class AllTypesFinder : TypesFinderBase
    {
        internal System.Collections.Generic.IEnumerable<IDataType> Types
        {
            get { return _types.Values; }
        }

        protected override bool HaveToAddType(IDataType type)
        {
            return true;
        }
    }

        internal class TypeReferenceTraverser
    {
        private ITypeReferenceTraversalClient _client;

        internal TypeReferenceTraverser(ITypeReferenceTraversalClient client)
        {
            _client = client;
        }

        internal void Traverse(System.Collections.Generic.IEnumerable<PlcHandlerVariable> vars)
        {
            foreach (PlcHandlerVariable var in vars)
            {
                Traverse(var);
            }
        }

        internal void Traverse(PlcHandlerVariable var)
        {
            // A variable's own reference is reported before its type is descended into, so a
            // client sees parents before their components.
            _client.TypeReferenceDiscovered(new VariableTypeReference(var));
            TraverseType(var.Type);
        }

        /// <summary>
        /// Only structures and arrays are descended into; any other type, including null, ends the
        /// walk. No visited set is kept, so a shared structure is walked once per variable that
        /// uses it, and no structure may contain itself.
        /// </summary>
        private void TraverseType(IDataType type)
        {
            var structType = type as PlcHandlerStructureType;
            if (structType != null)
            {
                foreach (PlcHandlerVariable comp in structType.Components)
                {
                    Traverse(comp);
                }
                return;
            }

            var arrType = type as PlcHandlerArrayType;
            if (arrType != null)
            {
                // For nested arrays each level is reported, outer first; e.g. an array of arrays
                // of INT yields two array references before INT ends the walk.
                _client.TypeReferenceDiscovered(new ArrayTypeReference(arrType));
                TraverseType(arrType.BaseType);
                return;
            }
        }
    }
}
