/*
 * Describes a variable length array by its element type, the type and stack offset of the variable
 * that carries the dimension info, and its number of dimensions. Both sizes are set to -1 through
 * the TypeDescSimple constructor, together with TypeClass.TYPE_VLA.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
    /// <summary>
    /// Description of a variable length array
    /// </summary>
    public class TypeDescVarLenArray : TypeDescSimple, ITypeDescVarLenArray
    {
        public TypeDescVarLenArray(TypeDescAbstract baseTypeDesc, TypeDescAbstract dimInfoTypeDesc,
            int dimInfoVarStackOffset, int dimensions, Args aryArgs) : base(TypeClass.TYPE_VLA, -1)
        {
            BaseTypeDesc = baseTypeDesc;
            DimensionInfoTypeDesc = dimInfoTypeDesc;
            DimensionInfoVarStackOffset = dimInfoVarStackOffset;
            DimensionCount = dimensions;
        }

        public IIecVarAccessTypeDesc BaseTypeDesc { get; }

        public IIecVarAccessTypeDesc DimensionInfoTypeDesc { get; }

        public int DimensionInfoVarStackOffset { get; }
        /// <summary>
        /// Comes directly from the constructor argument and is not counted from any other data.
        /// </summary>
        public int DimensionCount { get; }

        /// <inheritdoc />
        public override TypeDescClass TypeDescClass => TypeDescClass.VLA;

        /// <summary>
        /// Pair of method id and variable id with value equality: two Args with the same ids are
        /// equal and hash alike, so they can act as dictionary or set keys.
        /// </summary>
        public struct Args : IEquatable<Args>
        {
            public readonly int MethodId;
            public readonly int VarId;

            public Args(int methodId, int varId)
            {
                MethodId = methodId;
                VarId = varId;
            }

            public override bool Equals(object obj)
            {
                return obj is Args args && Equals(args);
            }

            public bool Equals(Args other)
            {
                // Both ids must match; for example, (3, 7) equals (3, 7) but not (7, 3).
                return MethodId == other.MethodId && VarId == other.VarId;
            }

            public override int GetHashCode()
            {
                int hashCode = -1984927101;
                hashCode = hashCode * -1521134295 + MethodId.GetHashCode();
                hashCode = hashCode * -1521134295 + VarId.GetHashCode();
                return hashCode;
            }
        }
    }
}
