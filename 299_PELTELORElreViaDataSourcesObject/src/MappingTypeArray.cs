using System;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>
    /// Class to encapsulate data provided on an arraytype
    /// </summary>
    internal class MappingTypeArray
    {
        /// <summary>
        /// Holds the array description as passed in; the arrays are stored by reference, so later
        /// changes by the caller show through the properties.
        /// </summary>
        private IMappingTypeBase _baseType;
        private IArrayDimension[] _dimensions;
        private int[] _offsets;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="baseType"></param>
        /// <param name="dimensions"></param>
        /// <param name="offsets"></param>
        internal MappingTypeArray(IMappingTypeBase baseType, IArrayDimension[] dimensions, int[] offsets)
        {
            _baseType = baseType;
            _dimensions = dimensions;
            // One offset per dimension is expected, matched by position with Dimensions.
            _offsets = offsets;
        }

        /// <summary>
        /// Base type of array
        /// </summary>
        public IMappingTypeBase BaseType
        {
            get { return _baseType; }
        }

        /// <summary>
        /// Array dimensions as defined in IL
        /// </summary>
        /// <remarks>[0..9], [-27..66]</remarks>
        public IArrayDimension[] Dimensions
        {
            get { return _dimensions; }
        }

        /// <summary>
        /// Offset of starting point as defined in \"Parameters\"
        /// </summary>
        public int[] Offsets
        {
            get { return _offsets; }
        }
    }
}
