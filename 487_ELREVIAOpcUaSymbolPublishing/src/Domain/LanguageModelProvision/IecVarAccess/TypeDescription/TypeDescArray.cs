using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// A method to describe the array bounds of a fixed size array.
    /// </summary>
    public class TypeDescArray : TypeDescAbstract, ITypeDescArray
    {
        /// <summary>
        /// Array type description argument struct. Contains the bounds of the arrays.
        /// </summary>
        public struct Args : IEquatable<Args>
        {
            /// <summary>
            /// The base type of the array.
            /// </summary>
            public readonly TypeDescAbstract Base;

            /// <summary>
            /// The length of the bounds.
            /// </summary>
            public readonly int[] Lengths;

            /// <summary>
            /// Creates a <see cref="TypeDescArray.Args"/> struct from a <see cref="_IArrayType"/> and a scope to resolve constant reference
            /// </summary>
            /// <param name="base">The base type of the array</param>
            /// <param name="at">The Array type</param>
            /// <param name="scope">A scope to resolve exported constants</param>
            public static Args FromArrayType(TypeDescAbstract @base, _IArrayType at, IScope scope)
            {
                // Each dimension's range is resolved through the scope, so bounds given by
                // exported constants become concrete lengths; the out flag is discarded.
                var lengths = at.Dimensions.Select((dim) => dim.Range(out bool _, scope)).ToArray();
                return new Args(@base, lengths);
            }


            /// <summary>
            /// The lengths array is held by reference, so changing it afterwards alters equality
            /// and the hash of this value.
            /// </summary>
            public Args(TypeDescAbstract @base, int[] lengths)
            {
                Base = @base;
                Lengths = lengths;
            }
            public override bool Equals(object obj)
            {
                return obj is Args args && Equals(args);
            }
            public bool Equals(Args other)
            {
                // Equality is by base type and by each length in order, so [2,3] and [3,2] are
                // different arrays.
                if (!EqualityComparer<TypeDescAbstract>.Default.Equals(Base, other.Base))
                    return false;

                // A default Args has a null Lengths array and would throw here and in GetHashCode.
                if (Lengths.Length != other.Lengths.Length)
                    return false;

                for (int i = 0; i < Lengths.Length; i++)
                {
                    if (Lengths[i] != other.Lengths[i])
                        return false;
                }
                return true;
            }

            public override int GetHashCode()
            {
                int hashCode = -1984927101;
                hashCode = hashCode * -1521134295 + EqualityComparer<TypeDescAbstract>.Default.GetHashCode(Base);
                // Order matters for the hash, in line with Equals.
                foreach(int len in Lengths)
                {
                    hashCode = hashCode * -1521134295 + len.GetHashCode();
                }
                return hashCode;
            }

            /// <summary>
            /// Wellknown type names to enumerate the dimensions of var len arrays:
            /// {ValType}__{Dim1}__{Dim2}\...
            /// see PLCHandler/plchandler.c
            /// </summary>
            public string GetDimensionsString()
            {
                // Lengths [2,3] give "2__3".
                return string.Join(@"__", Lengths);
            }
        }

        /// <summary>
        /// The base type of this array type description
        /// </summary>
        public IIecVarAccessTypeDesc BaseTypeDesc { get; }

        public Args Arguments { get; }

        /// <summary>
        /// Number of dimensions, e.g. 2 for a two-dimensional array.
        /// </summary>
        public int DimensionCount => Arguments.Lengths.Length;

        public IEnumerable<int> Dimensions => Arguments.Lengths;

        public TypeDescArray(TypeDescAbstract baseTypeDesc, int nativeTypeSize, int clienTypeSize, Args args)
        {
            BaseTypeDesc = baseTypeDesc;
            Arguments = args;
            NativeTypeSize = nativeTypeSize;
            ClientTypeSize = clienTypeSize;
            TypeClass = TypeClass.TYPE_ARRAY;
        }

        public override TypeDescClass TypeDescClass => TypeDescClass.ARRAY;
    }
}
