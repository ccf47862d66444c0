/*
 * Describes an array data type as a named structure whose members are generated from its
 * dimensions. The constructor copies each dimension's bounds and multiplies their extents into a
 * member count. The Members getter builds the element variables on first demand, walking every
 * index combination through the dimensions' CurrentPos fields. ArrayDimension holds the serialized
 * bounds plus that unserialized cursor.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DataSourcesObject
{

	[TypeGuid("{02C4D9B5-C3AC-4C34-A256-87F42FB21FC5}")]
	[StorageVersion("3.5.10.0")]
    internal class ArrayType : Structure, IArrayType
    {
        /// <summary>
        /// Resolved element type. It carries no serialization attribute of its own; TypeToSerialize
        /// exposes it to the serializer instead.
        /// </summary>
        private IDataType   _baseDataType;
        [DefaultSerialization("BaseDataTypeAsString")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        [StorageDefaultValue(null)]
        private string      _baseDataTypeAsString = null;
        /// <summary>
        /// Product of all dimension extents. Members compares the current variable count against it
        /// to decide whether to generate elements.
        /// </summary>
        [DefaultSerialization("MemberCount")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        [StorageDefaultValue(0)]
        private int         _iMemberCount = 0;
		[DefaultSerialization("ArrayDimension")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.ShallowCopy)]
		private List<ArrayDimension> _arrayDimension = new List<ArrayDimension>();

		public ArrayType()
		{

		}

        internal ArrayType(string name, int iSize, IDataType baseDataType, IArrayDimension[] dimensions)
            : base(name, iSize)
		{
            _baseDataType           = baseDataType;
            _baseDataTypeAsString   = baseDataType.Name;

            foreach (IArrayDimension arrayDimension in dimensions)
            {
                _arrayDimension.Add(new ArrayDimension(arrayDimension.LowerBound, arrayDimension.UpperBound));
            }

            _iMemberCount = 0;
            // Multiplies the extents together. For example, bounds 1..3 and 0..1 give 3, then 2 *
            // 3 = 6 members.
            foreach (ArrayDimension dimension in _arrayDimension)
            {
                if (_iMemberCount == 0)
                {
                    _iMemberCount = dimension.UpperBound - dimension.LowerBound + 1;
                }
                else
                {
                    _iMemberCount = (dimension.UpperBound - dimension.LowerBound + 1) * _iMemberCount;
                }
            }
        }
        
        private void CreateMembers(int iMax)
        {
            // With no dimensions, or a first dimension whose upper bound is below its lower bound,
            // the walk never runs and no members are added.
            bool bLast   = (_arrayDimension.Count == 0) || (_arrayDimension[0].Elements <= 0);

            // Resets every cursor to its lower bound so each call starts from the first index
            // combination.
            foreach (ArrayDimension dimension in _arrayDimension)
            {
                dimension.CurrentPos = dimension.LowerBound;
            }

            List<string> names = new List<string>();

            while (!bLast)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("[");

                for (int i = 0; i < _arrayDimension.Count; i++)
                {
                    sb.AppendFormat("{0}", _arrayDimension[i].CurrentPos);
                    if (i < _arrayDimension.Count - 1)
                    {
                        sb.Append(", ");
                    }
                }

                sb.Append("]");

                names.Add(sb.ToString());

                // A positive iMax stops the walk once the list holds more than iMax names. Zero or
                // a negative value means no limit.
                if (iMax > 0 && names.Count > iMax)
                {
                    break;
                }

                bLast = true;

                // Advances like an odometer. The rightmost dimension that can still step is
                // incremented, and every dimension to its right wraps to its lower bound. For 1..2
                // by 0..1 the order is [1, 0], [1, 1], [2, 0], [2, 1]. When no dimension can step,
                // bLast stays true and the walk ends.
                for (int i = _arrayDimension.Count - 1; i >= 0; i--)
                {
                    if (_arrayDimension[i].CurrentPos < _arrayDimension[i].UpperBound)
                    {
                        _arrayDimension[i].CurrentPos++;

                        for (int k = _arrayDimension.Count - 1; k > i; k--)
                        {
                            _arrayDimension[k].CurrentPos = _arrayDimension[k].LowerBound;
                        }

                        bLast = false;
                        break;
                    }
                }
            }

            // Each generated name becomes a variable of the base element type. Variables are added
            // only after the whole walk finishes.
            foreach (string strName in names)
            {
                this.Add(new Variable(strName, _baseDataType, false));
            }
        }

        internal string BaseDataTypeAsString
        {
            get { return _baseDataTypeAsString; }
        }

        [DefaultSerialization("BaseDataType")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        public IDataType TypeToSerialize
        {
            // Returns null whenever a base type name is recorded. The full type object is
            // therefore handed to the serializer only when no name is available.
            get { if (!string.IsNullOrEmpty(_baseDataTypeAsString)) return null; return _baseDataType; }
            set 
            {
                _baseDataType = value;
            }
        }
		
		public IDataType Base
		{
			get{ return _baseDataType; }
            internal set { _baseDataType = value; }
		}

		public IArrayDimension[] Dimensions
		{
			get
			{
				// ToArray gives a new array on each call, but its entries are the same
				// ArrayDimension objects held in this type.
				IArrayDimension[] array = _arrayDimension.ToArray();

				return array;
			}
		}

        public override IEnumerable<IVariable> Members
        {
            get
            {
                // Elements are built lazily, the first time fewer variables exist than the
                // computed count. An array type with a zero count never triggers generation.
                if (_variables.Count < _iMemberCount && _iMemberCount > 0)
                {
                    CreateMembers(-1);
                }

                return _variables;
            }
        }

        public override int MemberCount { get { return _iMemberCount; } }
    }

    [TypeGuid("{9B09CD0E-4BEC-4753-95DB-90BE19BC998A}")]
    [StorageVersion("3.5.10.0")]
    internal class ArrayDimension : GenericObject2, IArrayDimension
    {
        [DefaultSerialization("LowerBound")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private int         _iLowerBound = 0;
        [DefaultSerialization("UpperBound")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private int         _iUpperBound = 0;
        /// <summary>
        /// Scratch cursor used by CreateMembers during its index walk. It carries no serialization
        /// attribute.
        /// </summary>
        private int         _iCurrentPos = 0;

        public ArrayDimension()
        {
        }

        internal ArrayDimension(int iLowerBound, int iUpperBound)
        {
            _iLowerBound = iLowerBound;
            _iUpperBound = iUpperBound;

            _iCurrentPos = _iLowerBound;
        }
        
        public int UpperBound
        {
            get { return _iUpperBound; }
        }

        public int LowerBound
        {
            get { return _iLowerBound; }
        }

        public int CurrentPos
        {
            get { return _iCurrentPos; }
            set { _iCurrentPos = value; }
        }

        public int Elements
        {
            // Inclusive extent, so bounds 0..9 give 10. An upper bound below the lower bound gives
            // zero or less.
            get { return (_iUpperBound + 1 - _iLowerBound);}
        }
    }
}
