/*
 * Static helpers that classify IEC elementary type classes and map each one to a default CLR value
 * and to a property-view editor type. The methods share no state and can be called in any order.
 * Each one tests only the TypeClass value it is given.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
    class IECTypeConverter
    {
        /// <summary>
        /// True for exactly 18 type classes: the bit, integer, real and string kinds listed below.
        /// Composite classes such as Userdef, Pointer or Array return false.
        /// </summary>
        public static bool IsBaseType(TypeClass tc)
        {
            if (
                   (tc == TypeClass.Bool)
                || (tc == TypeClass.Bit)
                || (tc == TypeClass.Byte)
                || (tc == TypeClass.Word)
                || (tc == TypeClass.DWord)
                || (tc == TypeClass.LWord)
                || (tc == TypeClass.SInt)
                || (tc == TypeClass.Int)
                || (tc == TypeClass.DInt)
                || (tc == TypeClass.LInt)
                || (tc == TypeClass.USInt)
                || (tc == TypeClass.UInt)
                || (tc == TypeClass.UDInt)
                || (tc == TypeClass.ULInt)
                || (tc == TypeClass.Real)
                || (tc == TypeClass.LReal)
                || (tc == TypeClass.String)
                || (tc == TypeClass.WString)
                )
                return true;
            return false;
        }

        /// <summary>
        /// Returns a boxed zero whose CLR width and signedness follow the IEC type. For example,
        /// Word and UInt both give UInt16 0, and DInt gives Int32 0. Unlisted classes fall to the
        /// empty string, so the result is never null.
        /// </summary>
        public static object GetObjectFromIECType(TypeClass tc)
        {
            object returnValue = null;
            switch (tc)
            {
                case TypeClass.Bool:
                    returnValue = (bool)false;
                    break;
                // Bit is boxed as a byte rather than a bool, the same as Byte and USInt.
                case TypeClass.Bit:
                    returnValue = (byte)0;
                    break;
                case TypeClass.Byte:
                case TypeClass.USInt:
                    returnValue = (byte)0;
                    break;
                case TypeClass.SInt:
                    returnValue = (sbyte)0;
                    break;
                case TypeClass.Word:
                case TypeClass.UInt:
                    returnValue = (UInt16)0;
                    break;
                case TypeClass.Int:
                    returnValue = (Int16)0;
                    break;
                case TypeClass.DWord:
                case TypeClass.UDInt:
                    returnValue = (UInt32)0;
                    break;
                case TypeClass.DInt:
                    returnValue = (Int32)0;
                    break;
                case TypeClass.LWord:
                case TypeClass.ULInt:
                    returnValue = (UInt64)0;
                    break;
                case TypeClass.LInt:
                    returnValue = (Int64)0;
                    break;
                case TypeClass.String:
                case TypeClass.WString:
                    returnValue = String.Empty;
                    break;
                case TypeClass.Real:
                    returnValue = 0.0f;
                    break;
                case TypeClass.LReal:
                    returnValue = 0.0;
                    break;

                default:
                    returnValue = "";
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Each switch branch assigns a value, so the Int16Type initializer never reaches the
        /// caller. Only nine classes have their own case. Every other class, including String,
        /// SInt, DInt and the 64-bit types, first gets ConstStringType. For example, DInt yields
        /// ConstStringType here.
        /// </summary>
        public static PropertyViewType GetPropertyViewTypeFromIECType(TypeClass tc)
        {
            PropertyViewType returnValue = PropertyViewType.Int16Type;
            switch (tc)
            {
                case TypeClass.Bool:
                    returnValue = PropertyViewType.BooleanType;
                    break;
                case TypeClass.Bit:
                    returnValue = PropertyViewType.ByteType;
                    break;
                case TypeClass.Byte:
                    returnValue = PropertyViewType.ByteType;
                    break;
                case TypeClass.Word:
                    returnValue = PropertyViewType.UInt16Type;
                    break;
                case TypeClass.DWord:
                    returnValue = PropertyViewType.UInt32Type;
                    break;
                case TypeClass.Int:
                    returnValue = PropertyViewType.Int16Type;
                    break;
                case TypeClass.WString:
                    returnValue = PropertyViewType.ConstStringType;
                    break;
                case TypeClass.Real:
                    returnValue = PropertyViewType.FloatType;
                    break;
                case TypeClass.LReal:
                    returnValue = PropertyViewType.DoubleType;
                    break;
                default:
                    returnValue = PropertyViewType.ConstStringType;
                    break;
            }
            // Userdef, Pointer and Array have no case in the switch, so they reach this point as
            // ConstStringType. This check replaces that with ObjectType, and it must stay after
            // the switch or the default branch would overwrite it.
            if (tc == TypeClass.Userdef || tc == TypeClass.Pointer || tc == TypeClass.Array)
                returnValue = PropertyViewType.ObjectType;
            return returnValue;
        }

        /// <summary>
        /// In some cases (namely for the time being strings) the binding must not fail if the value does not actively support it
        /// like string has been not patched to have implemented this.
        /// </summary>
        /// <param name="tc"></param>
        /// <returns></returns>
        public static bool IsDirectAssignToValueAllowed(TypeClass tc)
        {
            // Only these four classes allow a direct value assignment. Every integer class and
            // LReal returns false.
            if ((tc == TypeClass.Bool) || (tc == TypeClass.Real) || (tc == TypeClass.String) || (tc == TypeClass.WString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Covers the twelve signed and unsigned integer classes. Bit and Bool are excluded, so Bit
        /// counts as a base type in IsBaseType but is not an integer type here. Real and LReal
        /// return false as well.
        /// </summary>
        public static bool IsIntType(TypeClass tc)
        {
            if ((tc == TypeClass.Byte)
                || (tc == TypeClass.Word)
                || (tc == TypeClass.SInt)
                || (tc == TypeClass.DWord)
                || (tc == TypeClass.Int)
                || (tc == TypeClass.USInt)
                || (tc == TypeClass.LWord)
                || (tc == TypeClass.DInt)
                || (tc == TypeClass.UDInt)
                || (tc == TypeClass.UInt)
                || (tc == TypeClass.ULInt)
                || (tc == TypeClass.LInt)
                )
                return true;
            return false;
        }
    }
}
