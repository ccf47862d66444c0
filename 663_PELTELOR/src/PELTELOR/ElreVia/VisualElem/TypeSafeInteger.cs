/*
 * Wraps one boxed integer, taken from a Visual Element node, a Visual Element member or a plain
 * object, and does addition, subtraction, multiplication and division against a second boxed
 * operand by testing the exact runtime types of both. Each operator unboxes both sides with
 * matching casts and computes mostly with C#'s promotion rules, converting first where C# has no
 * matching operator or where the code picks an intermediate width. It then narrows the result so
 * the returned object is always boxed as the same type as the stored value. Single and Double
 * right operands are rounded half away from zero before narrowing. Assign converts an incoming
 * value to the type the node or member already holds and writes it both there and into the cached
 * m_Value, which the operators and the AsInt, AsUInt and AsByte readers use.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualElem
{
	//  +------------------------------------------------------------------------+
	//  |                                                                        |
	//  |                      class TypeSafeInteger                             |
	//  |                                                                        |
	//  +------------------------------------------------------------------------+

    /// <summary>
    /// Datatype allowing for valid mathematical operations with any possible integer datatype for arithmetic operations
    /// </summary>
    internal class TypeSafeInteger
    {
        /// <summary>
        /// Private member variables
        /// </summary>
        private IBasicTypeNode  m_Node      = null;     // Node instance of Visual Element Layer containing 'this'
        /// <summary>
        /// The two DOM constructors each set one of m_Node and m_Member and leave the other null.
        /// The object constructor sets neither, and Assign treats an instance with no link as one
        /// that cannot be assigned.
        /// </summary>
        private IVisualElemMember m_Member  = null;     // Member instance of Visual Element Layer containing 'this'
        /// <summary>
        /// A snapshot read at construction and refreshed only by Assign. The operators and the As*
        /// readers read this field and not the DOM, so a change made to the node or member value
        /// elsewhere is not seen until the next Assign.
        /// </summary>
        private object          m_Value     = null;     // .NET datatype of 'this'

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="btn">Some IBasicTypeNode containing Visual Element Layer</param>
        public TypeSafeInteger(IBasicTypeNode btn)
        {
            // Debug.Assert is compiled out of release builds, so there a null btn fails with a
            // NullReferenceException at the Value read below instead of at the assert.
            Debug.Assert(btn != null);
            m_Node      = btn;                          // remember DOM of Visual Element Layer containing 'this'
            // No IsNumeric check here: m_Value can be null when the node has no content yet, or
            // any type the node holds, including Single or Double. The operators throw
            // InvalidCastException for a Single or Double left value, while the As* readers accept
            // it.
            m_Value     = m_Node.Value;                 // access valid value in Visual Element DOM
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="vem">Some IVisualElemMember containing Visual Element Layer</param>
        public TypeSafeInteger(IVisualElemMember vem)
        {
            // As with the node constructor, the assert only guards debug builds; a null vem in
            // release fails at the Value read below.
            Debug.Assert(vem != null);
            m_Member    = vem;                          // remember DOM of Visual Element Layer containing 'this'
            // Unlike the node path, Assign has no step that creates member content, and it asserts
            // that m_Member.Value is already non-null, so a member wrapped here must carry a value
            // before it is assigned.
            m_Value     = m_Member.Value;               // access valid value in Visual Element DOM
        }

        /// <summary>
        /// Verifies if you passed an object variable of any valid integer type. This is used to define the m_Value variable correctly.
        /// </summary>
        /// <param name="objValue">Object variable which has to be any valid integer type for our TypeSafeInteger</param>
        /// <returns></returns>
        public static bool IsNumeric(object objValue)
        {
            // Null gives false rather than an exception, so the object constructor turns a null
            // argument into its own InvalidOperationException.
            if(objValue == null)
                return false;
            // The checks compare exact runtime types instead of using "is" or a conversion. A
            // boxed enum reports its enum type, so an enum is rejected even if its underlying type
            // is an integer. Char, Boolean and Decimal are rejected as well.
            if(objValue.GetType() == typeof(System.Byte))
                return true;
            if(objValue.GetType() == typeof(System.SByte))
                return true;
            if(objValue.GetType() == typeof(System.UInt16))
                return true;
            if(objValue.GetType() == typeof(System.Int16))
                return true;
            if(objValue.GetType() == typeof(System.UInt32))
                return true;
            if(objValue.GetType() == typeof(System.Int32))
                return true;
            if(objValue.GetType() == typeof(System.UInt64))
                return true;
            if(objValue.GetType() == typeof(System.Int64))
                return true;
            // Single and Double fall through to false, so the object constructor rejects them,
            // even though the operators accept them as right operands and AsInt, AsUInt and AsByte
            // can read them.
            return false;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="objValue">Object variable to previously instantiated contents as any integer variable</param>
        public TypeSafeInteger(object objValue)
        {
            // The check runs before any field is set, so a rejected argument leaves no half-built
            // instance behind.
            if(IsNumeric(objValue) == false)    // if we did not pass a valid integer representation as a variable to the constructor
                throw new System.InvalidOperationException("TypeSafeIntegers may only be instantiated with integer types");
            // No node or member is linked, so Assign on this instance throws. Such an instance
            // serves only as a left operand for the operators and as a source for the As* readers.
            m_Value     = objValue;     // just make proper internal storage available for the private m_Value pointer variable
        }


        /// <summary>
        /// Class operators section implementing all arithmetic operators working in the context of the TypeSafeInteger class variables.
        /// These Operator overloaded functions assure a correct arithmetic result like the compiler would do by adding different types.
        /// </summary>

        /// <summary>
        /// Operator overloaded addition function
        /// </summary>
        /// <param name="operand1">TypeSafeInteger instance</param>
        /// <param name="operand2">Object which has to be any valid integerstandard datatype</param>
        /// <returns></returns>
        public static object operator + (TypeSafeInteger operand1, object operand2)
        {
            // The assert is removed in release builds. There a null operand2 fails with
            // NullReferenceException at its first GetType call, and a null operand1 fails at the
            // m_Value read. Only the TypeSafeInteger-on-the-left signature is declared, so the
            // wrapper must be the left operand.
            Debug.Assert(operand1 != null && operand1.m_Value != null && operand2 != null);
            // Every branch unboxes op1 with a cast to its exact runtime type. Unboxing to any
            // other type throws InvalidCastException, so a boxed Byte cannot be read as UInt16
            // directly. That is why each cast sits behind a GetType test.
            object op1 = operand1.m_Value;
            // The outer chain selects the stored type and the inner chain selects the right
            // operand's type. Every return in a branch narrows to the stored type, so a Byte
            // instance always yields a boxed Byte and an Int64 instance always yields a boxed
            // Int64.
            if(op1.GetType() == typeof(System.Byte))        // Byte instance as special case required to define the return type
            {
                // byte + byte promotes to int, and the cast back keeps the low 8 bits in the
                // default unchecked context: 200 + 100 = 300, returned as 44.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Byte)((Byte)op1 + (Byte)operand2);
                // The int sum is narrowed to SByte and then to Byte. Both steps keep the same low
                // 8 bits, so 200 + SByte -1 = 199 becomes SByte -57 and then Byte 199 again.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Byte)((SByte)((Byte)op1 + (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Byte)((UInt16)((Byte)op1 + (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Byte)((Int16)((Byte)op1 + (Int16)operand2));
                // byte + uint promotes to uint in C#, so the sum wraps at 32 bits before the cast
                // keeps the low 8: 250 + 10u = 260u, returned as 4.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Byte)((Byte)op1 + (UInt32)operand2);
                // byte + int promotes to int, so a negative right operand subtracts: 10 + (-3) =
                // 7.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Byte)((Byte)op1 + (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Byte)((Byte)op1 + (UInt64)operand2);
                // The byte is widened to long; passing through UInt64 does not change it because a
                // byte is never negative. Byte 5 + Int64 -3 = 2.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Byte)((Int64)(UInt64)((Byte)op1) + (Int64)operand2);
                // f1 is a float. Adding the double literal 0.5 gives a double, and the cast
                // truncates toward zero, so the net effect rounds half away from zero: 2 + 0.5f =
                // 2.5 gives 3.0 and then 3, while 2 + 0.4f = 2.4 gives 2.9 and then 2.
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((Byte)op1 + (Single)operand2);
                    return      (Byte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                // Same rounding as the Single case but at double precision. A result of exactly 0
                // takes the minus side: -0.5 truncates toward zero, so zero stays 0.
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Byte)op1 + (Double)operand2);
                    return      (Byte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.SByte))       // SByte instance as special case required to define the return type
            {
                // The int sum is narrowed to Byte and then reinterpreted as SByte: -4 + Byte 2 =
                // -2 gives Byte 254 and then SByte -2.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (SByte)((Byte)((SByte)op1 + (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (SByte)((SByte)op1 + (SByte)operand2);
                // sbyte + ushort promotes to int; passing through UInt16 before SByte keeps the
                // same low 8 bits: -1 + 3 = 2.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (SByte)((UInt16)((SByte)op1 + (UInt16)operand2));
                // sbyte + short promotes to int, which is narrowed straight to SByte: 100 + Int16
                // 100 = 200 wraps to -56.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (SByte)((SByte)op1 + (Int16)operand2);
                // In C#, sbyte + uint promotes to long. Converting operand2 to Int32 first keeps
                // the sum an int. UInt32 values above Int32.MaxValue turn negative in that
                // conversion, so 4294967295u acts as -1.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (SByte)((SByte)op1 + (Int32)((UInt32)operand2));
                if(operand2.GetType() == typeof(System.Int32))
                    return        (SByte)((SByte)op1 + (Int32)operand2);
                // C# has no + operator between a signed integer and ulong; such an expression does
                // not compile. operand2 is therefore converted to Int64 first, which turns values
                // above Int64.MaxValue negative.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (SByte)((SByte)op1 + (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (SByte)((SByte)op1 + (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((SByte)op1 + (Single)operand2);
                    // SByte -3 + 0.5f = -2.5 takes the minus side, giving -3.0 and then -3, so
                    // halves round away from zero for negative results too.
                    return      (SByte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((SByte)op1 + (Double)operand2);
                    return      (SByte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt16))      // UInt16 instance as special case required to define the return type
            {
                // The ushort + byte sum is narrowed to 8 bits before widening back to UInt16, so
                // only sums up to 255 return unchanged: 100 + 20 = 120.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt16)((Byte)((UInt16)op1 + (Byte)operand2));
                // Passing through SByte and then UInt16 sign-extends the low 8 bits of the sum, so
                // only sums from 0 to 127 return unchanged.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt16)((SByte)((UInt16)op1 + (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt16)((UInt16)op1 + (UInt16)operand2);
                // The sum passes through Int16 and then UInt16. Both are 16 bits wide, so the low
                // 16 bits survive: 40000 + Int16 -1 = 39999 gives Int16 -25537 and then UInt16
                // 39999.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt16)((Int16)((UInt16)op1 + (Int16)operand2));
                // ushort + uint promotes to uint and the cast keeps the low 16 bits: 65535 + 1u =
                // 65536, returned as 0.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt16)((UInt16)op1 + (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt16)((UInt16)op1 + (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt16)((UInt16)op1 + (UInt64)operand2);
                // The UInt16 is widened to Int64 without change, because it is never negative, so
                // a negative Int64 operand subtracts: 10 + (-4L) = 6.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt16)((Int64)(UInt64)((UInt16)op1) + (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((UInt16)op1 + (Single)operand2);
                    return      (UInt16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt16)op1 + (Double)operand2);
                    return      (UInt16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int16))       // Int16 instance as special case required to define the return type
            {
                // The sum is narrowed to Byte before widening to Int16, so only sums from 0 to 255
                // return unchanged: 10 + 5 = 15.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int16)((Byte)((Int16)op1 + (Byte)operand2));
                // The sum is narrowed to SByte and sign-extended to Int16: 10 + SByte -20 = -10
                // stays -10, and sums from -128 to 127 return unchanged.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int16)((SByte)((Int16)op1 + (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int16)((UInt16)((Int16)op1 + (UInt16)operand2));
                // short + short promotes to int and the cast wraps at 16 bits: 30000 + 10000 =
                // 40000, returned as -25536.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int16)((Int16)op1 + (Int16)operand2);
                // operand2 is converted to Int32 so that short + uint, which would promote to
                // long, stays an int sum.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int16)((Int16)op1 + (Int32)((UInt32)operand2));
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int16)((Int16)op1 + (Int32)operand2);
                // The UInt64 operand is converted to Int64 because short + ulong has no C#
                // operator.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int16)((Int16)op1 + (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int16)((Int16)op1 + (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((Int16)op1 + (Single)operand2);
                    return      (Int16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int16)op1 + (Double)operand2);
                    return      (Int16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt32))      // UInt32 instance as special case required to define the return type
            {
                // uint + byte promotes to uint, and the sum is narrowed to Byte before widening,
                // so only sums up to 255 return unchanged.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt32)((Byte)((UInt32)op1 + (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt32)((SByte)((UInt32)op1 + (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt32)((UInt16)((UInt32)op1 + (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt32)((Int16)((UInt32)op1 + (Int16)operand2));
                // uint + uint already yields uint, so no cast is needed. The sum wraps at 32 bits:
                // 4294967295 + 1 = 0.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt32)op1 + (UInt32)operand2;
                // The Int32 operand is reinterpreted as UInt32. Wrapped unsigned addition gives
                // the same bits as signed addition: 10 + (-3) becomes 10 + 4294967293 =
                // 4294967303, which wraps to 7.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt32)op1 + (UInt32)((Int32)operand2);
                // uint + ulong promotes to ulong, and the cast keeps the low 32 bits.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt32)((UInt32)op1 + (UInt64)operand2);
                // The stored value is widened to Int64 so that a negative Int64 operand subtracts:
                // 10 + (-3L) = 7.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt32)((Int64)(UInt32)op1 + (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((UInt32)op1 + (Single)operand2);
                    return      (UInt32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt32)op1 + (Double)operand2);
                    return      (UInt32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int32))       // Int32 instance as special case required to define the return type
            {
                // int + byte promotes to int, and the sum is cut to Byte before widening, so sums
                // from 0 to 255 return unchanged.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int32)((Byte)((Int32)op1 + (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int32)((SByte)((Int32)op1 + (SByte)operand2));
                // The sum passes through UInt16 and is widened without sign, so the result lies
                // from 0 to 65535.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int32)((UInt16)((Int32)op1 + (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int32)((Int16)((Int32)op1 + (Int16)operand2));
                // The UInt32 operand is reinterpreted as Int32, so 4000000000u acts as -294967296
                // and the addition stays in int.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int32)op1 + (Int32)((UInt32)operand2);
                // int + int wraps in the default unchecked context: Int32.MaxValue + 1 gives
                // Int32.MinValue.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int32)op1 + (Int32)operand2;
                // The UInt64 operand is converted to Int64 because int + ulong has no C# operator.
                // The long sum is then cut to 32 bits.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int32)((Int32)op1 + (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int32)((Int32)op1 + (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((Int32)op1 + (Single)operand2);
                    return      (Int32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int32)op1 + (Double)operand2);
                    return      (Int32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt64))      // UInt64 instance as special case required to define the return type
            {
                // ulong + byte promotes to ulong, and the sum is cut to Byte before widening back,
                // so the result lies from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt64)((Byte)((UInt64)op1 + (Byte)operand2));
                // The stored value itself is narrowed to SByte before adding, so only its low 8
                // bits take part: UInt64 5 + SByte -2 = 3.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt64)((SByte)((SByte)(UInt64)op1 + (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt64)((UInt16)((UInt64)op1 + (UInt16)operand2));
                // The stored value is narrowed to Int16 before adding, and the Int16 result is
                // sign-extended into UInt64.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt64)((Int16)((Int16)(UInt64)op1 + (Int16)operand2));
                // The stored value is narrowed to UInt32, and uint + uint wraps at 32 bits before
                // widening back to UInt64.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt64)((UInt32)(UInt64)op1 + (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt64)((Int32)(UInt64)op1 + (Int32)operand2);
                // ulong + ulong yields ulong directly and wraps at 64 bits.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt64)op1 + (UInt64)operand2;
                // The Int64 operand is reinterpreted as UInt64. Wrapped addition then gives the
                // signed result's bits: 10 + (-3) wraps to 7.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt64)op1 + (UInt64)((Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // ulong + float promotes to float, whose 24-bit mantissa cannot hold most
                    // large UInt64 values exactly, so the stored value can lose precision before
                    // rounding.
                    float f1 = (float)((UInt64)op1 + (Single)operand2);
                    return      (UInt64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt64)op1 + (Double)operand2);
                    return      (UInt64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int64))       // Int64 instance as special case required to define the return type
            {
                // long + byte promotes to long, and the sum is cut to Byte before widening, so the
                // result lies from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int64)((Byte)((Int64)op1 + (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int64)((SByte)((Int64)op1 + (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int64)((UInt16)((Int64)op1 + (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int64)((Int16)((Int64)op1 + (Int16)operand2));
                // long + uint promotes to long. The sum is then cut to 32 unsigned bits and
                // widened without sign: Int64 5 + UInt32 7 = 12, and every result lies from 0 to
                // 4294967295.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int64)((UInt32)((Int64)op1 + (UInt32)operand2));
                // The long sum is cut to Int32 and sign-extended back, so results lie within the
                // Int32 range.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int64)((Int32)((Int64)op1 + (Int32)operand2));
                // The UInt64 operand is reinterpreted as Int64 because long + ulong has no C#
                // operator.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int64)op1 + (Int64)((UInt64)operand2);
                // long + long wraps at 64 bits in the default unchecked context.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int64)op1 + (Int64)operand2;
                if(operand2.GetType() == typeof(System.Single))
                {
                    // Int64 + float promotes to float. A stored 16777217 becomes 16777216 as a
                    // float, so adding 0f returns 16777216.
                    float f1 = (float)((Int64)op1 + (Single)operand2);
                    return      (Int64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int64)op1 + (Double)operand2);
                    return      (Int64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
                throw new System.InvalidCastException("TypeSafeInteger: Could not cast destination object to some IntegerArithmetic type");
            
            // Reached when the stored value matched one of the eight integer types but operand2
            // matched none of the ten accepted types, for example Decimal, Char, a boxed enum or
            // another TypeSafeInteger. The else just above throws instead when the stored value
            // itself is not one of the eight integer types, such as a Single held by a node.
            throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some Arithmetic type");
        }   
     

        /// <summary>
        /// Operator overloaded substraction function
        /// </summary>
        /// <param name="operand1">TypeSafeInteger instance</param>
        /// <param name="operand2">Some valid standard datatype integer variable</param>
        /// <returns></returns>
        public static object operator - (TypeSafeInteger operand1, object operand2)
        {
            // Same preconditions and dispatch as addition, with the same intermediate casts. Each
            // return is again boxed as the stored value's type.
            Debug.Assert(operand1 != null && operand1.m_Value != null && operand2 != null);
            object op1 = operand1.m_Value;
            // byte - byte promotes to int, so a negative difference exists before narrowing: 3 - 5
            // = -2, returned as 254.
            if(op1.GetType() == typeof(System.Byte))        // Byte instance as special case required to define the return type
            {
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Byte)((Byte)op1 - (Byte)operand2);
                // The int difference keeps its low 8 bits through SByte and Byte: 10 - SByte -5 =
                // 15.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Byte)((SByte)((Byte)op1 - (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Byte)((UInt16)((Byte)op1 - (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Byte)((Int16)((Byte)op1 - (Int16)operand2));
                // byte - uint promotes to uint and wraps: 3 - 5u = 4294967294u, whose low byte
                // gives 254.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Byte)((Byte)op1 - (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Byte)((Byte)op1 - (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Byte)((Byte)op1 - (UInt64)operand2);
                // The byte is widened to long so an Int64 subtrahend uses signed arithmetic: 3 -
                // 5L = -2, returned as 254.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Byte)((Int64)(UInt64)((Byte)op1) - (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // Byte 10 - 2.6f = 7.4; adding 0.5 gives 7.9, which truncates to 7.
                    float f1 = (float)((Byte)op1 - (Single)operand2);
                    return      (Byte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Byte)op1 - (Double)operand2);
                    return      (Byte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.SByte))       // SByte instance as special case required to define the return type
            {
                // The int difference is cut to Byte and reinterpreted as SByte: -4 - 2 = -6 gives
                // Byte 250 and then SByte -6.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (SByte)((Byte)((SByte)op1 - (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (SByte)((SByte)op1 - (SByte)operand2);
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (SByte)((UInt16)((SByte)op1 - (UInt16)operand2));
                // sbyte - short promotes to int, which is narrowed straight to SByte: -100 - 100 =
                // -200 wraps to 56.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (SByte)((SByte)op1 - (Int16)operand2);
                // The UInt32 operand is converted to Int32 to keep the difference an int instead
                // of a long.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (SByte)((SByte)op1 - (Int32)((UInt32)operand2));
                if(operand2.GetType() == typeof(System.Int32))
                    return        (SByte)((SByte)op1 - (Int32)operand2);
                // The UInt64 operand is converted to Int64 because sbyte - ulong has no C#
                // operator.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (SByte)((SByte)op1 - (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (SByte)((SByte)op1 - (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // SByte -3 - 0.5f = -3.5 takes the minus side, giving -4.0 and then -4.
                    float f1 = (float)((SByte)op1 - (Single)operand2);
                    return      (SByte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((SByte)op1 - (Double)operand2);
                    return      (SByte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt16))      // UInt16 instance as special case required to define the return type
            {
                // The difference is cut to Byte before widening to UInt16, so only results from 0
                // to 255 return unchanged: 300 - 100 = 200.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt16)((Byte)((UInt16)op1 - (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt16)((SByte)((UInt16)op1 - (SByte)operand2));
                // ushort - ushort promotes to int, so 5 - 7 = -2 before the cast wraps it to 65535
                // - 1 = 65534.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt16)((UInt16)op1 - (UInt16)operand2);
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt16)((Int16)((UInt16)op1 - (Int16)operand2));
                // ushort - uint promotes to uint, wrapping before the cast keeps the low 16 bits:
                // 5 - 7u gives 65534.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt16)((UInt16)op1 - (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt16)((UInt16)op1 - (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt16)((UInt16)op1 - (UInt64)operand2);
                // The UInt16 is widened to Int64 unchanged, so a larger Int64 subtrahend gives a
                // negative long before the 16-bit cut.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt16)((Int64)(UInt64)((UInt16)op1) - (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((UInt16)op1 - (Single)operand2);
                    return      (UInt16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt16)op1 - (Double)operand2);
                    return      (UInt16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int16))       // Int16 instance as special case required to define the return type
            {
                // The difference is cut to Byte before widening to Int16, so only results from 0
                // to 255 return unchanged.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int16)((Byte)((Int16)op1 - (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int16)((SByte)((Int16)op1 - (SByte)operand2));
                // The int difference passes through UInt16 and back to Int16 with its low 16 bits
                // intact: -1 - UInt16 1 = -2 gives 65534 and then -2.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int16)((UInt16)((Int16)op1 - (UInt16)operand2));
                // short - short promotes to int, and the cast wraps at 16 bits: -30000 - 10000 =
                // -40000, returned as 25536.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int16)((Int16)op1 - (Int16)operand2);
                // The UInt32 operand is converted to Int32 so the difference stays an int.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int16)((Int16)op1 - (Int32)((UInt32)operand2));
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int16)((Int16)op1 - (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int16)((Int16)op1 - (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int16)((Int16)op1 - (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((Int16)op1 - (Single)operand2);
                    return      (Int16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int16)op1 - (Double)operand2);
                    return      (Int16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt32))      // UInt32 instance as special case required to define the return type
            {
                // uint - byte promotes to uint, and the difference is cut to Byte before widening,
                // so results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt32)((Byte)((UInt32)op1 - (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt32)((SByte)((UInt32)op1 - (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt32)((UInt16)((UInt32)op1 - (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt32)((Int16)((UInt32)op1 - (Int16)operand2));
                // uint - uint wraps at 32 bits: 3 - 5 = 4294967294.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt32)op1 - (UInt32)operand2;
                // The Int32 operand is reinterpreted as UInt32, and the wrapped result matches
                // signed subtraction: 10 - (-3) becomes 10 - 4294967293, which wraps to 13.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt32)op1 - (UInt32)((Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt32)((UInt32)op1 - (UInt64)operand2);
                // The stored value is widened to Int64 so the subtraction is signed: 3 - 5L = -2,
                // then cut to UInt32 as 4294967294.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt32)((Int64)(UInt32)op1 - (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((UInt32)op1 - (Single)operand2);
                    return      (UInt32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt32)op1 - (Double)operand2);
                    return      (UInt32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int32))       // Int32 instance as special case required to define the return type
            {
                // int - byte promotes to int, and the difference is cut to Byte before widening,
                // so results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int32)((Byte)((Int32)op1 - (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int32)((SByte)((Int32)op1 - (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int32)((UInt16)((Int32)op1 - (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int32)((Int16)((Int32)op1 - (Int16)operand2));
                // The UInt32 operand is reinterpreted as Int32: 10 - 3u = 7.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int32)op1 - (Int32)((UInt32)operand2);
                // int - int wraps in the default unchecked context: Int32.MinValue - 1 gives
                // Int32.MaxValue.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int32)op1 - (Int32)operand2;
                // The UInt64 operand is converted to Int64 because int - ulong has no C# operator,
                // and the long difference is cut to 32 bits.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int32)((Int32)op1 - (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int32)((Int32)op1 - (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((Int32)op1 - (Single)operand2);
                    return      (Int32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int32)op1 - (Double)operand2);
                    return      (Int32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt64))      // UInt64 instance as special case required to define the return type
            {
                // ulong - byte promotes to ulong, and the difference is cut to Byte before
                // widening back, so results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt64)((Byte)((UInt64)op1 - (Byte)operand2));
                // The stored value is narrowed to SByte before subtracting, so only its low 8 bits
                // take part.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt64)((SByte)((SByte)(UInt64)op1 - (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt64)((UInt16)((UInt64)op1 - (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt64)((Int16)((Int16)(UInt64)op1 - (Int16)operand2));
                // The stored value is narrowed to UInt32, and uint - uint wraps at 32 bits before
                // widening back to UInt64.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt64)((UInt32)(UInt64)op1 - (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt64)((Int32)(UInt64)op1 - (Int32)operand2);
                // ulong - ulong wraps at 64 bits: 0 - 1 gives 18446744073709551615.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt64)op1 - (UInt64)operand2;
                // The Int64 operand is reinterpreted as UInt64, and the wrapped result matches
                // signed subtraction: 10 - (-3) gives 13.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt64)op1 - (UInt64)((Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((UInt64)op1 - (Single)operand2);
                    return      (UInt64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt64)op1 - (Double)operand2);
                    return      (UInt64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int64))       // Int64 instance as special case required to define the return type
            {
                // long - byte promotes to long, and the difference is cut to Byte before widening,
                // so results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int64)((Byte)((Int64)op1 - (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int64)((SByte)((Int64)op1 - (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int64)((UInt16)((Int64)op1 - (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int64)((Int16)((Int64)op1 - (Int16)operand2));
                // long - uint promotes to long. The difference is cut to 32 unsigned bits and
                // widened without sign: 10 - 3u = 7.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int64)((UInt32)((Int64)op1 - (UInt32)operand2));
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int64)((Int32)((Int64)op1 - (Int32)operand2));
                // The UInt64 operand is reinterpreted as Int64 because long - ulong has no C#
                // operator.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int64)op1 - (Int64)((UInt64)operand2);
                // long - long wraps at 64 bits: Int64.MinValue - 1 gives Int64.MaxValue.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int64)op1 - (Int64)operand2;
                if(operand2.GetType() == typeof(System.Single))
                {
                    // long - float promotes to float, so stored values above 16777216 can lose low
                    // digits before the rounding step.
                    float f1 = (float)((Int64)op1 - (Single)operand2);
                    return      (Int64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int64)op1 - (Double)operand2);
                    return      (Int64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
                throw new System.InvalidCastException("TypeSafeInteger: Could not cast destination object to some IntegerArithmetic type");
            
            // Thrown when operand2 matched none of the ten accepted types for an integer stored
            // value. The else just above covers a stored value of any other type.
            throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some Arithmetic type");
        }   
     



        /// <summary>
        /// Operator overloaded multiplication function
        /// </summary>
        /// <param name="operand1">TypeSafeInteger Instance</param>
        /// <param name="operand2">Some valid standard datatype integer variable</param>
        /// <returns></returns>
        public static object operator * (TypeSafeInteger operand1, object operand2)
        {
            // Same preconditions and dispatch as addition. Products reach the narrowing limits
            // much sooner than sums, so the low-bit cuts matter more here.
            Debug.Assert(operand1 != null && operand1.m_Value != null && operand2 != null);
            object op1 = operand1.m_Value;
            if(op1.GetType() == typeof(System.Byte))        // Byte instance as special case required to define the return type
            {
                // byte * byte promotes to int: 16 * 16 = 256, returned as 0.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Byte)((Byte)op1 * (Byte)operand2);
                // The int product keeps its low 8 bits through SByte and Byte: 10 * SByte -1 = -10
                // gives SByte -10 and then Byte 246.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Byte)((SByte)((Byte)op1 * (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Byte)((UInt16)((Byte)op1 * (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Byte)((Int16)((Byte)op1 * (Int16)operand2));
                // byte * uint promotes to uint: 20 * 20u = 400, whose low byte gives 144.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Byte)((Byte)op1 * (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Byte)((Byte)op1 * (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Byte)((Byte)op1 * (UInt64)operand2);
                // The byte is widened to long so a negative Int64 factor gives a signed product
                // before the 8-bit cut.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Byte)((Int64)(UInt64)((Byte)op1) * (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // Byte 3 * 1.5f = 4.5; adding 0.5 gives 5.0, which truncates to 5.
                    float f1 = (float)((Byte)op1 * (Single)operand2);
                    return      (Byte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Byte)op1 * (Double)operand2);
                    return      (Byte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.SByte))       // SByte instance as special case required to define the return type
            {
                // The int product is cut to Byte and reinterpreted as SByte, which keeps the same
                // low 8 bits.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (SByte)((Byte)((SByte)op1 * (Byte)operand2));
                // sbyte * sbyte promotes to int: -128 * -1 = 128, which wraps back to SByte -128.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (SByte)((SByte)op1 * (SByte)operand2);
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (SByte)((UInt16)((SByte)op1 * (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (SByte)((SByte)op1 * (Int16)operand2);
                // The UInt32 factor is converted to Int32 so the product stays an int instead of a
                // long.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (SByte)((SByte)op1 * (Int32)((UInt32)operand2));
                if(operand2.GetType() == typeof(System.Int32))
                    return        (SByte)((SByte)op1 * (Int32)operand2);
                // The UInt64 factor is converted to Int64 because sbyte * ulong has no C#
                // operator.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (SByte)((SByte)op1 * (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (SByte)((SByte)op1 * (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // SByte -3 * 0.5f = -1.5 takes the minus side, giving -2.0 and then -2.
                    float f1 = (float)((SByte)op1 * (Single)operand2);
                    return      (SByte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((SByte)op1 * (Double)operand2);
                    return      (SByte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt16))      // UInt16 instance as special case required to define the return type
            {
                // The product is cut to Byte before widening to UInt16, so only products up to 255
                // return unchanged: 20 * 10 = 200.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt16)((Byte)((UInt16)op1 * (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt16)((SByte)((UInt16)op1 * (SByte)operand2));
                // ushort * ushort promotes to int: 256 * 256 = 65536, returned as 0.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt16)((UInt16)op1 * (UInt16)operand2);
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt16)((Int16)((UInt16)op1 * (Int16)operand2));
                // ushort * uint promotes to uint, which wraps at 32 bits before the 16-bit cut.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt16)((UInt16)op1 * (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt16)((UInt16)op1 * (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt16)((UInt16)op1 * (UInt64)operand2);
                // The UInt16 is widened to Int64 unchanged, so the product is computed signed in
                // 64 bits before the 16-bit cut.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt16)((Int64)(UInt64)((UInt16)op1) * (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((UInt16)op1 * (Single)operand2);
                    return      (UInt16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt16)op1 * (Double)operand2);
                    return      (UInt16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int16))       // Int16 instance as special case required to define the return type
            {
                // The product is cut to Byte before widening to Int16, so results lie from 0 to
                // 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int16)((Byte)((Int16)op1 * (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int16)((SByte)((Int16)op1 * (SByte)operand2));
                // The int product passes through UInt16 and back to Int16, keeping its low 16
                // bits.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int16)((UInt16)((Int16)op1 * (UInt16)operand2));
                // short * short promotes to int: 200 * 200 = 40000, which wraps to -25536.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int16)((Int16)op1 * (Int16)operand2);
                // The UInt32 factor is converted to Int32 so the product stays an int.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int16)((Int16)op1 * (Int32)((UInt32)operand2));
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int16)((Int16)op1 * (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int16)((Int16)op1 * (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int16)((Int16)op1 * (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((Int16)op1 * (Single)operand2);
                    return      (Int16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int16)op1 * (Double)operand2);
                    return      (Int16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt32))      // UInt32 instance as special case required to define the return type
            {
                // uint * byte promotes to uint, and the product is cut to Byte before widening, so
                // results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt32)((Byte)((UInt32)op1 * (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt32)((SByte)((UInt32)op1 * (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt32)((UInt16)((UInt32)op1 * (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt32)((Int16)((UInt32)op1 * (Int16)operand2));
                // uint * uint wraps at 32 bits: 65536 * 65536 = 0.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt32)op1 * (UInt32)operand2;
                // The Int32 factor is reinterpreted as UInt32, and the wrapped product has the
                // signed result's bits: 5 * (-1) becomes 5 * 4294967295, which wraps to
                // 4294967291, the UInt32 form of -5.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt32)op1 * (UInt32)((Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt32)((UInt32)op1 * (UInt64)operand2);
                // The stored value is widened to Int64 so the product is computed signed in 64
                // bits before the 32-bit cut.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt32)((Int64)(UInt32)op1 * (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // uint * float promotes to float, so a stored 16777217 times 1f gives
                    // 16777216.
                    float f1 = (float)((UInt32)op1 * (Single)operand2);
                    return      (UInt32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt32)op1 * (Double)operand2);
                    return      (UInt32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int32))       // Int32 instance as special case required to define the return type
            {
                // int * byte promotes to int, and the product is cut to Byte before widening, so
                // results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int32)((Byte)((Int32)op1 * (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int32)((SByte)((Int32)op1 * (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int32)((UInt16)((Int32)op1 * (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int32)((Int16)((Int32)op1 * (Int16)operand2));
                // The UInt32 factor is reinterpreted as Int32 to keep the product an int.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int32)op1 * (Int32)((UInt32)operand2);
                // int * int wraps at 32 bits: 65536 * 65536 = 0.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int32)op1 * (Int32)operand2;
                // The UInt64 factor is converted to Int64 because int * ulong has no C# operator,
                // and the long product is cut to 32 bits.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int32)((Int32)op1 * (Int64)((UInt64)operand2));
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int32)((Int32)op1 * (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((Int32)op1 * (Single)operand2);
                    return      (Int32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int32)op1 * (Double)operand2);
                    return      (Int32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt64))      // UInt64 instance as special case required to define the return type
            {
                // ulong * byte promotes to ulong, and the product is cut to Byte before widening
                // back, so results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt64)((Byte)((UInt64)op1 * (Byte)operand2));
                // The stored value is narrowed to SByte before multiplying, so only its low 8 bits
                // take part.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt64)((SByte)((SByte)(UInt64)op1 * (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt64)((UInt16)((UInt64)op1 * (UInt16)operand2));
                // The stored value is narrowed to Int16 before multiplying, and the Int16 result
                // is sign-extended into UInt64.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt64)((Int16)((Int16)(UInt64)op1 * (Int16)operand2));
                // Only the low 32 bits of the stored value take part, and the uint product wraps
                // before widening back.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt64)((UInt32)(UInt64)op1 * (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt64)((Int32)(UInt64)op1 * (Int32)operand2);
                // ulong * ulong wraps at 64 bits.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt64)op1 * (UInt64)operand2;
                // The Int64 factor is reinterpreted as UInt64, and the wrapped product has the
                // signed result's bits.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt64)op1 * (UInt64)((Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    float f1 = (float)((UInt64)op1 * (Single)operand2);
                    return      (UInt64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt64)op1 * (Double)operand2);
                    return      (UInt64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int64))       // Int64 instance as special case required to define the return type
            {
                // long * byte promotes to long, and the product is cut to Byte before widening, so
                // results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int64)((Byte)((Int64)op1 * (Byte)operand2));
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int64)((SByte)((Int64)op1 * (SByte)operand2));
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int64)((UInt16)((Int64)op1 * (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int64)((Int16)((Int64)op1 * (Int16)operand2));
                // long * uint promotes to long, and the product is cut to 32 unsigned bits and
                // widened without sign.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int64)((UInt32)((Int64)op1 * (UInt32)operand2));
                // long * int promotes to long, and the product is cut to Int32 and sign-extended
                // back.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int64)((Int32)((Int64)op1 * (Int32)operand2));
                // The UInt64 factor is reinterpreted as Int64 because long * ulong has no C#
                // operator.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int64)op1 * (Int64)((UInt64)operand2);
                // long * long wraps at 64 bits in the default unchecked context.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int64)op1 * (Int64)operand2;
                if(operand2.GetType() == typeof(System.Single))
                {
                    // long * float promotes to float, which holds integers exactly only up to
                    // 16777216.
                    float f1 = (float)((Int64)op1 * (Single)operand2);
                    return      (Int64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int64)op1 * (Double)operand2);
                    return      (Int64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
                throw new System.InvalidCastException("TypeSafeInteger: Could not cast destination object to some IntegerArithmetic type");
            
            // Thrown when operand2 matched none of the ten accepted types for an integer stored
            // value.
            throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some Arithmetic type");
        }   
     

        /// <summary>
        /// Operator overloaded division function
        /// </summary>
        /// <param name="operand1">TypeSafeInteger Instance</param>
        /// <param name="operand2">Some valid standard datatype integer variable</param>
        /// <returns></returns>
        public static object operator / (TypeSafeInteger operand1, object operand2)
        {
            // In the integer branches a zero divisor throws DivideByZeroException. The Single and
            // Double branches do not throw at the division; they produce infinity or NaN, which
            // then goes into an integer cast out of range. Integer division truncates toward zero:
            // -7 / 2 = -3.
            Debug.Assert(operand1 != null && operand1.m_Value != null && operand2 != null);
            object op1 = operand1.m_Value;
            if(op1.GetType() == typeof(System.Byte))        // Byte instance as special case required to define the return type
            {
                // byte / byte promotes to int: 200 / 3 = 66.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Byte)((Byte)op1 / (Byte)operand2);
                // Byte 200 / SByte -2 gives int -100, cut to SByte and returned as Byte 156.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Byte)((SByte)((Byte)op1 / (SByte)operand2));
                // The int quotient passes through UInt16 and then Byte, keeping its low 8 bits.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Byte)((UInt16)((Byte)op1 / (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Byte)((Int16)((Byte)op1 / (Int16)operand2));
                // byte / uint promotes to uint: 200 / 7u = 28.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Byte)((Byte)op1 / (UInt32)operand2);
                // byte / int promotes to int, so a negative divisor gives a negative quotient
                // before the 8-bit cut.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Byte)((Byte)op1 / (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Byte)((Byte)op1 / (UInt64)operand2);
                // The byte is widened to long unchanged, because it is never negative, for a
                // signed 64-bit division.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Byte)((Int64)(UInt64)((Byte)op1) / (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // Byte 7 / 2f = 3.5, which rounds to 4, where integer division would give 3.
                    float f1 = (float)((Byte)op1 / (Single)operand2);
                    return      (Byte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Byte)op1 / (Double)operand2);
                    return      (Byte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.SByte))       // SByte instance as special case required to define the return type
            {
                // SByte -4 / Byte 2 gives int -2, cut to Byte 254 and returned as SByte -2.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (SByte)((Byte)((SByte)op1 / (Byte)operand2));
                // sbyte / sbyte promotes to int: -128 / -1 = 128, which wraps back to SByte -128.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (SByte)((SByte)op1 / (SByte)operand2);
                // The stored value is reinterpreted as UInt16 before dividing: -4 becomes 65532,
                // and 65532 / 2 = 32766, whose low byte 0xFE reads as SByte -2.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (SByte)((UInt16)((UInt16)(SByte)op1 / (UInt16)operand2));
                // sbyte / short promotes to int, which is narrowed straight to SByte.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (SByte)((SByte)op1 / (Int16)operand2);
                // The stored value is sign-extended and reinterpreted as UInt32: -4 becomes
                // 4294967292, and 4294967292 / 2 = 2147483646, whose low byte reads as -2.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (SByte)((UInt32)(SByte)op1 / (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (SByte)((SByte)op1 / (Int32)operand2);
                // The stored value goes through Int64 to UInt64 because sbyte / ulong has no C#
                // operator, and the division is then unsigned.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (SByte)((UInt64)(Int64)(SByte)op1 / (UInt64)operand2);
                // sbyte / long promotes to long, so the division is signed.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (SByte)((SByte)op1 / (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // SByte -7 / 2f = -3.5, which rounds to -4, where integer division would give
                    // -3.
                    float f1 = (float)((SByte)op1 / (Single)operand2);
                    return      (SByte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((SByte)op1 / (Double)operand2);
                    return      (SByte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt16))      // UInt16 instance as special case required to define the return type
            {
                // The quotient is cut to operand2's width. UInt16 300 / Byte 2 gives 150, which
                // fits in a Byte.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt16)((Byte)((UInt16)op1 / (Byte)operand2));
                // The stored value is narrowed to SByte before dividing: UInt16 100 / SByte -5 =
                // -20, which is sign-extended to UInt16 65516.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt16)((SByte)((SByte)(UInt16)op1 / (SByte)operand2));
                // ushort / ushort promotes to int and the quotient never exceeds 65535, so the
                // cast keeps it: 65535 / 2 = 32767.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt16)((UInt16)op1 / (UInt16)operand2);
                // The stored value is narrowed to Int16 before dividing, so values above 32767 act
                // as negative dividends.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt16)((Int16)((Int16)(UInt16)op1 / (Int16)operand2));
                // ushort / uint promotes to uint; the quotient is never larger than the dividend,
                // so it fits 16 bits.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt16)((UInt16)op1 / (UInt32)operand2);
                // ushort / int promotes to int, so a negative divisor gives a negative quotient
                // before the 16-bit cut.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt16)((UInt16)op1 / (Int32)operand2);
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt16)((UInt16)op1 / (UInt64)operand2);
                // The UInt16 is widened to Int64 unchanged for a signed 64-bit division.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt16)((Int64)(UInt64)((UInt16)op1) / (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // UInt16 5 / 2f = 2.5, which rounds to 3.
                    float f1 = (float)((UInt16)op1 / (Single)operand2);
                    return      (UInt16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt16)op1 / (Double)operand2);
                    return      (UInt16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int16))       // Int16 instance as special case required to define the return type
            {
                // The quotient is cut to Byte before widening to Int16, so results lie from 0 to
                // 255: 500 / 2 = 250.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int16)((Byte)((Int16)op1 / (Byte)operand2));
                // The stored value is narrowed to SByte before dividing, so only its low 8 bits
                // take part: Int16 100 / SByte 4 = 25.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int16)((SByte)((SByte)(Int16)op1 / (SByte)operand2));
                // The stored value is reinterpreted as UInt16, so the division is unsigned.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int16)((UInt16)((UInt16)(Int16)op1 / (UInt16)operand2));
                // short / short promotes to int: -32768 / -1 = 32768, which wraps to Int16 -32768.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int16)((Int16)op1 / (Int16)operand2);
                // The stored value is sign-extended and reinterpreted as UInt32, so the division
                // is unsigned.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int16)((UInt32)(Int16)op1 / (UInt32)operand2);
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int16)((Int16)op1 / (Int32)operand2);
                // The stored value goes through Int64 to UInt64 because short / ulong has no C#
                // operator.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int16)((UInt64)(Int64)(Int16)op1 / (UInt64)operand2);
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int16)((Int16)op1 / (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // Int16 -5 / 2f = -2.5, which takes the minus side and rounds to -3.
                    float f1 = (float)((Int16)op1 / (Single)operand2);
                    return      (Int16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int16)op1 / (Double)operand2);
                    return      (Int16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt32))      // UInt32 instance as special case required to define the return type
            {
                // uint / byte promotes to uint, and the quotient is cut to Byte before widening,
                // so results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt32)((Byte)((UInt32)op1 / (Byte)operand2));
                // The stored value is narrowed to SByte before dividing, so only its low 8 bits
                // take part.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt32)((SByte)((SByte)(UInt32)op1 / (SByte)operand2));
                // Only the low 16 bits of the stored value take part: UInt32 70000 becomes 4464
                // before dividing.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt32)((UInt16)((UInt16)(UInt32)op1 / (UInt16)operand2));
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt32)((Int16)((Int16)(UInt32)op1 / (Int16)operand2));
                // uint / uint yields uint directly.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt32)op1 / (UInt32)operand2;
                // The stored value is reinterpreted as Int32 for a signed division: UInt32 10 /
                // Int32 -2 = -5, returned as 4294967291.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt32)((Int32)(UInt32)op1 / (Int32)operand2);
                // uint / ulong promotes to ulong; the quotient never exceeds the dividend, so it
                // fits 32 bits.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt32)((UInt32)op1 / (UInt64)operand2);
                // The stored value is widened to Int64 for a signed 64-bit division.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt32)((Int64)(UInt32)op1 / (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // uint / float promotes to float, which holds integers exactly only up to
                    // 16777216.
                    float f1 = (float)((UInt32)op1 / (Single)operand2);
                    return      (UInt32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt32)op1 / (Double)operand2);
                    return      (UInt32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int32))       // Int32 instance as special case required to define the return type
            {
                // int / byte promotes to int, and the quotient is cut to Byte before widening, so
                // results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int32)((Byte)((Int32)op1 / (Byte)operand2));
                // The stored value is narrowed to SByte before dividing, so only its low 8 bits
                // take part.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int32)((SByte)((SByte)(Int32)op1 / (SByte)operand2));
                // The stored value is narrowed to UInt16 before dividing, and the division is
                // unsigned.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int32)((UInt16)((UInt16)(Int32)op1 / (UInt16)operand2));
                // The stored value is narrowed to Int16 before dividing, keeping its low 16 bits
                // as a signed value.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int32)((Int16)((Int16)(Int32)op1 / (Int16)operand2));
                // The stored value is reinterpreted as UInt32, so the division is unsigned: 10 /
                // 2u = 5.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int32)((UInt32)(Int32)op1 / (UInt32)operand2);
                // Per the C# specification, Int32.MinValue / -1 overflows; in an unchecked context
                // it may throw an ArithmeticException or go unreported, depending on the
                // implementation.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int32)op1 / (Int32)operand2;
                // The stored value goes through Int64 to UInt64 because int / ulong has no C#
                // operator, and the division is then unsigned.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int32)((UInt64)(Int64)(Int32)op1 / (UInt64)operand2);
                // int / long promotes to long, a signed division that is then cut to 32 bits.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int32)((Int32)op1 / (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // int / float promotes to float, so stored values above 16777216 can lose low
                    // digits.
                    float f1 = (float)((Int32)op1 / (Single)operand2);
                    return      (Int32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int32)op1 / (Double)operand2);
                    return      (Int32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.UInt64))      // UInt64 instance as special case required to define the return type
            {
                // ulong / byte promotes to ulong, and the quotient is cut to Byte before widening,
                // so results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (UInt64)((Byte)((UInt64)op1 / (Byte)operand2));
                // The stored value is narrowed to SByte before dividing, so only its low 8 bits
                // take part.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (UInt64)((SByte)((SByte)(UInt64)op1 / (SByte)operand2));
                // Only the low 16 bits of the stored value take part in the unsigned division.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (UInt64)((UInt16)((UInt16)(UInt64)op1 / (UInt16)operand2));
                // The stored value is narrowed to Int16, and the Int16 quotient is sign-extended
                // into UInt64.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (UInt64)((Int16)((Int16)(UInt64)op1 / (Int16)operand2));
                // Only the low 32 bits of the stored value take part in the unsigned division.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (UInt64)((UInt32)(UInt64)op1 / (UInt32)operand2);
                // The stored value is narrowed to Int32 for a signed division, and the int
                // quotient is sign-extended into UInt64.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (UInt64)((Int32)(UInt64)op1 / (Int32)operand2);
                // ulong / ulong yields ulong directly.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (UInt64)op1 / (UInt64)operand2;
                // The stored value is reinterpreted as Int64 for a signed division, so values
                // above Int64.MaxValue act as negative dividends.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (UInt64)((Int64)(UInt64)op1 / (Int64)operand2);
                if(operand2.GetType() == typeof(System.Single))
                {
                    // ulong / float promotes to float, which holds integers exactly only up to
                    // 16777216.
                    float f1 = (float)((UInt64)op1 / (Single)operand2);
                    return      (UInt64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((UInt64)op1 / (Double)operand2);
                    return      (UInt64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(op1.GetType() == typeof(System.Int64))       // Int64 instance as special case required to define the return type
            {
                // long / byte promotes to long, and the quotient is cut to Byte before widening,
                // so results lie from 0 to 255.
                if(operand2.GetType() == typeof(System.Byte))
                    return        (Int64)((Byte)((Int64)op1 / (Byte)operand2));
                // The stored value is narrowed to SByte before dividing, so only its low 8 bits
                // take part.
                if(operand2.GetType() == typeof(System.SByte))
                    return        (Int64)((SByte)((SByte)(Int64)op1 / (SByte)operand2));
                // The stored value is narrowed to UInt16 before dividing, and the division is
                // unsigned.
                if(operand2.GetType() == typeof(System.UInt16))
                    return        (Int64)((UInt16)((UInt16)(Int64)op1 / (UInt16)operand2));
                // The stored value is narrowed to Int16 before dividing.
                if(operand2.GetType() == typeof(System.Int16))
                    return        (Int64)((Int16)((Int16)(Int64)op1 / (Int16)operand2));
                // The stored value is cut to UInt32 before an unsigned 32-bit division, and the
                // result is widened without sign.
                if(operand2.GetType() == typeof(System.UInt32))
                    return        (Int64)((UInt32)(Int64)op1 / (UInt32)operand2);
                // The stored value is narrowed to Int32 before a signed 32-bit division, and the
                // result is sign-extended back.
                if(operand2.GetType() == typeof(System.Int32))
                    return        (Int64)((Int32)(Int64)op1 / (Int32)operand2);
                // The stored value is reinterpreted as UInt64 because long / ulong has no C#
                // operator: 10 / 2 = 5.
                if(operand2.GetType() == typeof(System.UInt64))
                    return        (Int64)((UInt64)(Int64)op1 / (UInt64)operand2);
                // Int64.MinValue / -1 overflows, and in an unchecked context the C# specification
                // lets this throw an ArithmeticException or go unreported.
                if(operand2.GetType() == typeof(System.Int64))
                    return        (Int64)op1 / (Int64)operand2;
                if(operand2.GetType() == typeof(System.Single))
                {
                    // long / float promotes to float, which holds integers exactly only up to
                    // 16777216.
                    float f1 = (float)((Int64)op1 / (Single)operand2);
                    return      (Int64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                if(operand2.GetType() == typeof(System.Double))
                {
                    double f2 = (double)((Int64)op1 / (Double)operand2);
                    return      (Int64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
                throw new System.InvalidCastException("TypeSafeInteger: Could not cast destination object to some IntegerArithmetic type");
            
            // Thrown when operand2 matched none of the ten accepted types for an integer stored
            // value.
            throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some Arithmetic type");
        }
        


        /// <summary>
        /// Performs a type adjusted assignment of 'this' (TypeSafeInteger) to some valid Assign statement which may be of 
        /// Byte, SByte, UInt16, Int16, UInt32, Int32, UInt64, Int64, Float or Double (type)
        /// </summary>
        /// <param name="value"></param>
        public void Assign(object value)
        {
            // The guard throws only when neither link is set and m_Value is set, which is the
            // state left by the object constructor. A DOM-linked instance passes it even if its
            // value is still null.
            if(m_Node == null && m_Member == null && m_Value != null)       // if we do not have any BaseNode link to DOM
            {
                throw new System.InvalidOperationException("TypeSafeInteger.Assign Assignments are only allowed if we have a valid IBasicTypeNode or IVisualElemMember");
            }
            // In release builds the assert is compiled out, and a null value fails with
            // NullReferenceException at its first GetType call.
            Debug.Assert(value != null);
            object objDst = null;
            // objDst is the value already held in the DOM. Its runtime type decides the
            // conversion, so Assign never changes the stored type.
            if(m_Node != null)              // if we have a Visual Element DOM we assign to this one...
            {
                if(m_Node.Value == null)    // if we don't have any valid contents in the Visual DOM, we will create them. This might happen in case Value is not defined explicitly but we want to do some operations with its implicitly defined content type, e.g, light_state_type b_BOLD = 1;
                {
                    // CreateValueContent is expected to fill m_Node.Value, which is read again
                    // below. If it stays null, the objDst.GetType call fails with
                    // NullReferenceException.
                    m_Node.CreateValueContent();
                }
            objDst = m_Node.Value;          // access valid value in Visual Element DOM in any case now
            }
            // The member path has no create step, so the member must already hold a value.
            if(m_Member != null)            // if we have a Visual Element DOM we assign to this one...
            {
                Debug.Assert(m_Member.Value != null);
                objDst = m_Member.Value;    // access valid value in Visual Element DOM
            }
            // A null AssignResult doubles as the no-match flag; every matched branch stores a
            // boxed, non-null value.
            object AssignResult = null;                  // may assign successfully to someone else's object
            
            // For a Byte destination, integer sources keep their low 8 bits in the default
            // unchecked context: Int32 300 becomes 44, and SByte -1 becomes 255.
            if(objDst.GetType() == typeof(System.Byte))
            {
                if(value.GetType() == typeof(System.Byte))
                    AssignResult = (Byte)value;
                else
                if(value.GetType() == typeof(System.SByte))
                    AssignResult = (Byte)((SByte)value);
                else
                if(value.GetType() == typeof(System.UInt16))
                    AssignResult = (Byte)((UInt16)value);
                else
                if(value.GetType() == typeof(System.Int16))
                    AssignResult = (Byte)((Int16)value);
                else
                if(value.GetType() == typeof(System.UInt32))
                    AssignResult = (Byte)((UInt32)value);
                else
                if(value.GetType() == typeof(System.Int32))
                    AssignResult = (Byte)((Int32)value);
                else
                if(value.GetType() == typeof(System.UInt64))
                    AssignResult = (Byte)((UInt64)value);
                else
                if(value.GetType() == typeof(System.Int64))
                    AssignResult = (Byte)((Int64)value);
                else
                if(value.GetType() == typeof(System.Single))
                {
                    // 3.6f gives 4.1 after adding 0.5, which truncates to 4; 2.5f gives 3.
                    float f1 = (Single)value;
                    AssignResult = (Byte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                else
                if(value.GetType() == typeof(System.Double))
                {
                    double f2 = (Double)value;
                    AssignResult = (Byte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(objDst.GetType() == typeof(System.SByte))
            {
                // For an SByte destination, the low 8 bits are read as signed: Byte 200 becomes
                // -56.
                if(value.GetType() == typeof(System.Byte))
                    AssignResult = (SByte)((Byte)value);
                else
                if(value.GetType() == typeof(System.SByte))
                    AssignResult = (SByte)value;
                else
                if(value.GetType() == typeof(System.UInt16))
                    AssignResult = (SByte)((UInt16)value);
                else
                if(value.GetType() == typeof(System.Int16))
                    AssignResult = (SByte)((Int16)value);
                else
                if(value.GetType() == typeof(System.UInt32))
                    AssignResult = (SByte)((UInt32)value);
                else
                if(value.GetType() == typeof(System.Int32))
                    AssignResult = (SByte)((Int32)value);
                else
                if(value.GetType() == typeof(System.UInt64))
                    AssignResult = (SByte)((UInt64)value);
                else
                if(value.GetType() == typeof(System.Int64))
                    AssignResult = (SByte)((Int64)value);
                else
                if(value.GetType() == typeof(System.Single))
                {
                    float f1 = (Single)value;
                    AssignResult = (SByte)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                else
                if(value.GetType() == typeof(System.Double))
                {
                    double f2 = (Double)value;
                    AssignResult = (SByte)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(objDst.GetType() == typeof(System.UInt16))
            {
                // For a UInt16 destination, Int16 -1 becomes 65535, and Int32 70000 keeps its low
                // 16 bits as 4464.
                if(value.GetType() == typeof(System.Byte))
                    AssignResult = (UInt16)((Byte)value);
                else
                if(value.GetType() == typeof(System.SByte))
                    AssignResult = (UInt16)((SByte)value);
                else
                if(value.GetType() == typeof(System.UInt16))
                    AssignResult = (UInt16)value;
                else
                if(value.GetType() == typeof(System.Int16))
                    AssignResult = (UInt16)((Int16)value);
                else
                if(value.GetType() == typeof(System.UInt32))
                    AssignResult = (UInt16)((UInt32)value);
                else
                if(value.GetType() == typeof(System.Int32))
                    AssignResult = (UInt16)((Int32)value);
                else
                if(value.GetType() == typeof(System.UInt64))
                    AssignResult = (UInt16)((UInt64)value);
                else
                if(value.GetType() == typeof(System.Int64))
                    AssignResult = (UInt16)((Int64)value);
                else
                if(value.GetType() == typeof(System.Single))
                {
                    // Float sources round half away from zero before the cast: 1.5f becomes 2.
                    float f1 = (Single)value;
                    AssignResult = (UInt16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                else
                if(value.GetType() == typeof(System.Double))
                {
                    double f2 = (Double)value;
                    AssignResult = (UInt16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(objDst.GetType() == typeof(System.Int16))
            {
                // For an Int16 destination, UInt16 40000 becomes -25536, and Int32 70000 becomes
                // 4464.
                if(value.GetType() == typeof(System.Byte))
                    AssignResult = (Int16)((Byte)value);
                else
                if(value.GetType() == typeof(System.SByte))
                    AssignResult = (Int16)((SByte)value);
                else
                if(value.GetType() == typeof(System.UInt16))
                    AssignResult = (Int16)((UInt16)value);
                else
                if(value.GetType() == typeof(System.Int16))
                    AssignResult = (Int16)value;
                else
                if(value.GetType() == typeof(System.UInt32))
                    AssignResult = (Int16)((UInt32)value);
                else
                if(value.GetType() == typeof(System.Int32))
                    AssignResult = (Int16)((Int32)value);
                else
                if(value.GetType() == typeof(System.UInt64))
                    AssignResult = (Int16)((UInt64)value);
                else
                if(value.GetType() == typeof(System.Int64))
                    AssignResult = (Int16)((Int64)value);
                else
                if(value.GetType() == typeof(System.Single))
                {
                    float f1 = (Single)value;
                    AssignResult = (Int16)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                else
                if(value.GetType() == typeof(System.Double))
                {
                    double f2 = (Double)value;
                    AssignResult = (Int16)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(objDst.GetType() == typeof(System.UInt32))
            {
                // For a UInt32 destination, signed sources are sign-extended and reinterpreted:
                // Int32 -1 and SByte -1 both become 4294967295.
                if(value.GetType() == typeof(System.Byte))
                    AssignResult = (UInt32)((Byte)value);
                else
                if(value.GetType() == typeof(System.SByte))
                    AssignResult = (UInt32)((SByte)value);
                else
                if(value.GetType() == typeof(System.UInt16))
                    AssignResult = (UInt32)((UInt16)value);
                else
                if(value.GetType() == typeof(System.Int16))
                    AssignResult = (UInt32)((Int16)value);
                else
                if(value.GetType() == typeof(System.UInt32))
                    AssignResult = (UInt32)value;
                else
                if(value.GetType() == typeof(System.Int32))
                    AssignResult = (UInt32)((Int32)value);
                else
                if(value.GetType() == typeof(System.UInt64))
                    AssignResult = (UInt32)((UInt64)value);
                else
                if(value.GetType() == typeof(System.Int64))
                    AssignResult = (UInt32)((Int64)value);
                else
                if(value.GetType() == typeof(System.Single))
                {
                    float f1 = (Single)value;
                    AssignResult = (UInt32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                else
                if(value.GetType() == typeof(System.Double))
                {
                    double f2 = (Double)value;
                    AssignResult = (UInt32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(objDst.GetType() == typeof(System.Int32))
            {
                // For an Int32 destination, UInt32 4000000000 becomes -294967296, and Int64 or
                // UInt64 sources keep their low 32 bits.
                if(value.GetType() == typeof(System.Byte))
                    AssignResult = (Int32)((Byte)value);
                else
                if(value.GetType() == typeof(System.SByte))
                    AssignResult = (Int32)((SByte)value);
                else
                if(value.GetType() == typeof(System.UInt16))
                    AssignResult = (Int32)((UInt16)value);
                else
                if(value.GetType() == typeof(System.Int16))
                    AssignResult = (Int32)((Int16)value);
                else
                if(value.GetType() == typeof(System.UInt32))
                    AssignResult = (Int32)((UInt32)value);
                else
                if(value.GetType() == typeof(System.Int32))
                    AssignResult = (Int32)value;
                else
                if(value.GetType() == typeof(System.UInt64))
                    AssignResult = (Int32)((UInt64)value);
                else
                if(value.GetType() == typeof(System.Int64))
                    AssignResult = (Int32)((Int64)value);
                else
                if(value.GetType() == typeof(System.Single))
                {
                    float f1 = (Single)value;
                    AssignResult = (Int32)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                else
                if(value.GetType() == typeof(System.Double))
                {
                    double f2 = (Double)value;
                    AssignResult = (Int32)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(objDst.GetType() == typeof(System.UInt64))
            {
                // For a UInt64 destination, negative signed sources are sign-extended: Int16 -2
                // becomes 18446744073709551614.
                if(value.GetType() == typeof(System.Byte))
                    AssignResult = (UInt64)((Byte)value);
                else
                if(value.GetType() == typeof(System.SByte))
                    AssignResult = (UInt64)((SByte)value);
                else
                if(value.GetType() == typeof(System.UInt16))
                    AssignResult = (UInt64)((UInt16)value);
                else
                if(value.GetType() == typeof(System.Int16))
                    AssignResult = (UInt64)((Int16)value);
                else
                if(value.GetType() == typeof(System.UInt32))
                    AssignResult = (UInt64)((UInt32)value);
                else
                if(value.GetType() == typeof(System.Int32))
                    AssignResult = (UInt64)((Int32)value);
                else
                if(value.GetType() == typeof(System.UInt64))
                    AssignResult = (UInt64)value;
                else
                if(value.GetType() == typeof(System.Int64))
                    AssignResult = (UInt64)((Int64)value);
                else
                if(value.GetType() == typeof(System.Single))
                {
                    float f1 = (Single)value;
                    AssignResult = (UInt64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                else
                if(value.GetType() == typeof(System.Double))
                {
                    double f2 = (Double)value;
                    AssignResult = (UInt64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            else
            if(objDst.GetType() == typeof(System.Int64))
            {
                // For an Int64 destination, UInt64 values above Int64.MaxValue are reinterpreted
                // as negative numbers.
                if(value.GetType() == typeof(System.Byte))
                    AssignResult = (Int64)((Byte)value);
                else
                if(value.GetType() == typeof(System.SByte))
                    AssignResult = (Int64)((SByte)value);
                else
                if(value.GetType() == typeof(System.UInt16))
                    AssignResult = (Int64)((UInt16)value);
                else
                if(value.GetType() == typeof(System.Int16))
                    AssignResult = (Int64)((Int16)value);
                else
                if(value.GetType() == typeof(System.UInt32))
                    AssignResult = (Int64)((UInt32)value);
                else
                if(value.GetType() == typeof(System.Int32))
                    AssignResult = (Int64)((Int32)value);
                else
                if(value.GetType() == typeof(System.UInt64))
                    AssignResult = (Int64)((UInt64)value);
                else
                if(value.GetType() == typeof(System.Int64))
                    AssignResult = (Int64)value;
                else
                if(value.GetType() == typeof(System.Single))
                {
                    // Single and Double sources round half away from zero, so 2.5 becomes 3 and
                    // -2.5 becomes -3.
                    float f1 = (Single)value;
                    AssignResult = (Int64)(f1 > (float)0 ? f1 + 0.5 : f1 - 0.5);
                }
                else
                if(value.GetType() == typeof(System.Double))
                {
                    double f2 = (Double)value;
                    AssignResult = (Int64)(f2 > (double)0 ? f2 + 0.5 : f2 - 0.5);
                }
            }
            // AssignResult stays null when the destination holds a type other than the eight
            // integer types, such as Single, or when value is not one of the ten accepted types.
            // The DOM is left untouched in that case.
            if(AssignResult == null)
                throw new System.InvalidCastException("TypeSafeInteger: Could not cast source object to some valid source type");
            // The chained assignment updates the DOM and the cache together, so later operator
            // calls and As* reads see the new value. The node is preferred when it is set.
            if(m_Node != null)          // we just set our internal object pointer's value to Visual Element DOM again
            {
                m_Value = m_Node.Value = AssignResult;
            }
            else
            {
                // Reached only when m_Node is null. m_Member must then be set, because a null
                // objDst would already have failed at its GetType call.
                m_Value = m_Member.Value = AssignResult;
            }
        }

        /// <summary>
        /// Property method returning the current valid value of 'this' (TypeSafeInteger) as 
        /// some valid int representation, depending on the current standard datatype
        /// </summary>
        public Int32 AsInt    
        {
            get
            {
                // m_Value is null for a node that had no content when wrapped and has not yet been
                // assigned.
                Debug.Assert(m_Value != null);
                object op1 = m_Value;
                // Integer sources are converted by plain casts, which wrap in the default
                // unchecked context: UInt32 4294967295 reads as -1, and UInt64 or Int64 keep their
                // low 32 bits.
                if(op1.GetType() == typeof(System.Byte))        // Byte instance as special case required to define the return type
                    return (Int32)((Byte)op1);
                if(op1.GetType() == typeof(System.SByte))       // SByte instance as special case required to define the return type
                    return (Int32)((SByte)op1);
                if(op1.GetType() == typeof(System.UInt16))      // UInt16 instance as special case required to define the return type
                    return (Int32)((UInt16)op1);
                if(op1.GetType() == typeof(System.Int16))       // Int16 instance as special case required to define the return type
                    return (Int32)((Int16)op1);
                if(op1.GetType() == typeof(System.UInt32))      // UInt32 instance as special case required to define the return type
                    return (Int32)((UInt32)op1);
                if(op1.GetType() == typeof(System.Int32))       // Int32 instance as special case required to define the return type
                    return (Int32)((Int32)op1);
                if(op1.GetType() == typeof(System.UInt64))      // UInt64 instance as special case required to define the return type
                    return (Int32)((UInt64)op1);
                if(op1.GetType() == typeof(System.Int64))       // Int64 instance as special case required to define the return type
                    return (Int32)((Int64)op1);
                // Single and Double values can reach m_Value only through the DOM constructors.
                // They are truncated toward zero here rather than rounded as in the operators:
                // 2.7f gives 2, and -2.7f gives -2.
                if(op1.GetType() == typeof(System.Single))      // Float instance as special case required to define the return type
                    return (Int32)((float)op1);
                if(op1.GetType() == typeof(System.Double))      // Double instance as special case required to define the return type
                    return (Int32)((double)op1);
                // Reached for stored types outside the ten handled ones, such as Decimal or Char
                // held by a node.
                throw new System.InvalidCastException("TypeSafeInteger.AsInt: Invalid object type");
            }
        }

        /// <summary>
        /// Property method returning the current valid value of 'this' (TypeSafeInteger) as 
        /// some valid uint representation, depending on the current standard datatype
        /// </summary>
        public UInt32 AsUInt    
        {
            get
            {
                Debug.Assert(m_Value != null);
                object op1 = m_Value;
                if(op1.GetType() == typeof(System.Byte))        // Byte instance as special case required to define the return type
                    return (UInt32)((Byte)op1);
                // A negative SByte is sign-extended: -1 reads as 4294967295.
                if(op1.GetType() == typeof(System.SByte))       // SByte instance as special case required to define the return type
                    return (UInt32)((SByte)op1);
                if(op1.GetType() == typeof(System.UInt16))      // UInt16 instance as special case required to define the return type
                    return (UInt32)((UInt16)op1);
                // A negative Int16 is sign-extended: -2 reads as 4294967294.
                if(op1.GetType() == typeof(System.Int16))       // Int16 instance as special case required to define the return type
                    return (UInt32)((Int16)op1);
                if(op1.GetType() == typeof(System.UInt32))      // UInt32 instance as special case required to define the return type
                    return (UInt32)((UInt32)op1);
                if(op1.GetType() == typeof(System.Int32))       // Int32 instance as special case required to define the return type
                    return (UInt32)((Int32)op1);
                // UInt64 and Int64 keep only their low 32 bits: 4294967296 reads as 0.
                if(op1.GetType() == typeof(System.UInt64))      // UInt64 instance as special case required to define the return type
                    return (UInt32)((UInt64)op1);
                if(op1.GetType() == typeof(System.Int64))       // Int64 instance as special case required to define the return type
                    return (UInt32)((Int64)op1);
                // Float values are truncated toward zero: 3.9f gives 3. A negative float or double
                // is outside the UInt32 range, and C# leaves the unchecked result of such a cast
                // unspecified.
                if(op1.GetType() == typeof(System.Single))      // Float instance as special case required to define the return type
                    return (UInt32)((float)op1);
                if(op1.GetType() == typeof(System.Double))      // Double instance as special case required to define the return type
                    return (UInt32)((double)op1);
                throw new System.InvalidCastException("TypeSafeInteger.AsInt: Invalid object type");
            }
        }

        /// <summary>
        /// Property method returning the current valid value of 'this' (TypeSafeInteger) as 
        /// some valid byte representation, depending on the current standard datatype
        /// </summary>
        public Byte AsByte    
        {
            get
            {
                Debug.Assert(m_Value != null);
                object op1 = m_Value;
                // A stored Byte is unboxed directly with no conversion.
                if(op1.GetType() == typeof(System.Byte))        // Byte instance as special case required to define the return type
                    return (Byte)(op1);
                if(op1.GetType() == typeof(System.SByte))       // SByte instance as special case required to define the return type
                    return (Byte)((SByte)op1);
                if(op1.GetType() == typeof(System.UInt16))      // UInt16 instance as special case required to define the return type
                    return (Byte)((UInt16)op1);
                if(op1.GetType() == typeof(System.Int16))       // Int16 instance as special case required to define the return type
                    return (Byte)((Int16)op1);
                if(op1.GetType() == typeof(System.UInt32))      // UInt32 instance as special case required to define the return type
                    return (Byte)((UInt32)op1);
                // Wider integers keep their low 8 bits: Int32 300 reads as 44, and Int32 -1 reads
                // as 255.
                if(op1.GetType() == typeof(System.Int32))       // Int32 instance as special case required to define the return type
                    return (Byte)((Int32)op1);
                if(op1.GetType() == typeof(System.UInt64))      // UInt64 instance as special case required to define the return type
                    return (Byte)((UInt64)op1);
                if(op1.GetType() == typeof(System.Int64))       // Int64 instance as special case required to define the return type
                    return (Byte)((Int64)op1);
                // Float values are truncated toward zero: 255.9f gives 255.
                if(op1.GetType() == typeof(System.Single))      // Float instance as special case required to define the return type
                    return (Byte)((float)op1);
                if(op1.GetType() == typeof(System.Double))      // Double instance as special case required to define the return type
                    return (Byte)((double)op1);
                // Reached for stored types outside the ten handled ones.
                throw new System.InvalidCastException("TypeSafeInteger.AsByte: Invalid object type");
            }
        }

    }
}
