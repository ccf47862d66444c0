/*
 * Computes 32-bit CRC checksums that fingerprint a variable's type or a whole signature by
 * serializing its layout into a memory stream and hashing the bytes with CRCSum. Each BuildCRC
 * overload creates a precompile scope and a BinaryWriter, then the recursive Write walks the type
 * tree. For each type it writes the class code and, depending on the class and on compiler-version
 * checks, lengths, array bounds, base types or nested checksums. User-defined types are resolved
 * to signatures and hashed by the signature overload of BuildCRC, with results cached by name in
 * calccrc, while a shared Stack of signatures being hashed cuts off recursive types.
 */
using System.Collections;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
    static class CRCCalculation
    {
        /// <summary>
        /// Writes a RCC character array as bytes to the writer
        /// </summary>
        /// <param name="binwriter">Writer where the bytes will be written to</param>
        /// <param name="st">String that will be written</param>
        public static void Write(BinaryWriter binwriter, string st)
        {
            // ASCII encoding turns characters outside ASCII into '?' bytes; the one-element char
            // array holds '\0', so a zero byte follows each string, keeping "AB" then "C" distinct
            // from "A" then "BC".
            var encoding = System.Text.Encoding.ASCII;
            var NULL = new char[1];
            binwriter.Write(encoding.GetBytes(st));
            binwriter.Write(encoding.GetBytes(NULL));
        }

        /// <summary>
        /// Check if the signtoCheck is contained in the stackWaiting
        /// </summary>
        private static bool CheckStack(ISignature signtoCheck, Stack stackWaiting)
        {
            var matches31200 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            var matches31170 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);
            var matches31200p = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            var newChecksum = matches31170 && (!matches31200p || matches31200);

            // Enumerating a Stack runs from the most recently pushed signature down; a match
            // anywhere means that signature is still being hashed.
            foreach (ISignature sig in stackWaiting)
            {
                // Under the new checksum, signatures with Id -1 can't be told apart by Id, so two
                // of them match only if they are the same object; otherwise any two such
                // signatures would count as equal.
                if (newChecksum && sig.Id == -1 && signtoCheck.Id == -1)
                {
                    if (sig != signtoCheck)
                        continue;
                    return false;
                }

                if (sig.Id == signtoCheck.Id)
                    return false;
            }

            // True means the signature is not on the stack, so the caller may expand it.
            return true;
        }

        /// <summary>
        /// Returns a literal's value as a long whatever its kind, with 0 for a missing literal;
        /// unsigned values are cast to long.
        /// </summary>
        public static long GetAnyLong(ILiteralValue litval)
        {
            if (litval == null)
                return 0;

            return litval.KindOf == KindOfLiteral.Unsigned ? (long)litval.UnsignedLong : litval.SignedLong;
        }

        /// <summary>
        /// Writes the type into the binary writer and also some description
        /// </summary>
        public static bool Write(BinaryWriter binwriter, Stack stackWaiting, IVariable variable, IType ctype, IPreCompileContext comcon, IPrecompileScope4 scope, ref UnsupportedTypeMessage unsupportedTypeMessage, LDictionary<string, uint> calccrc)
        {
            var matches31200 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            var matches31170 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 61);
            var matches31200p = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            var newChecksum = matches31170 && (!matches31200p || matches31200);

            // cm502 and cm511 decide whether a variable flagged AllowNIL is exempt from the
            // pointer and reference messages respectively.
            var cm502 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);
            var cm511 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 19, 0);

            // Every type first contributes its class code as a 4-byte int.
            binwriter.Write((int)ctype.Class);
            switch (ctype.Class)
            {
                case TypeClass.Pointer:
                    // A pointer is reported unless the newer version allows it and the variable
                    // carries AllowNIL; ?? keeps the first message found, so later ones in the
                    // same walk are dropped.
                    if (!cm502 || !variable.GetFlag(VarFlag.AllowNIL))
                    {
                        // The top of the stack is the signature whose member is being hashed; it
                        // is null for a variable hashed through the first BuildCRC overload.
                        var hubber = stackWaiting.Count > 0 ? stackWaiting.Peek() as ISignature : null;
                        unsupportedTypeMessage = unsupportedTypeMessage ?? new UnsupportedTypeMessage(ctype.Class, hubber, variable, Severity.Warning);
                    }
                    // With the new checksum the pointed-to type is appended; without it only the
                    // class code is written, so POINTER TO INT and POINTER TO REAL add the same
                    // bytes.
                    if (newChecksum)
                        return Write(binwriter, stackWaiting, variable, ((IPointerType)ctype).Base, comcon, scope, ref unsupportedTypeMessage, calccrc);
                    break;

                case TypeClass.Reference:
                    // Same rule as for pointers, but gated by the later version and reported with
                    // Error severity.
                    if (!cm511 || !variable.GetFlag(VarFlag.AllowNIL))
                    {
                        var pup = stackWaiting.Count > 0 ? stackWaiting.Peek() as ISignature : null;
                        unsupportedTypeMessage = unsupportedTypeMessage ?? new UnsupportedTypeMessage(ctype.Class, pup, variable, Severity.Error);
                    }
                    if (newChecksum)
                        return Write(binwriter, stackWaiting, variable, ((IReferenceType)ctype).Base, comcon, scope, ref unsupportedTypeMessage, calccrc);
                    break;

                // A subrange adds only its base type; its bounds are not written, so two subranges
                // of one base type add identical bytes.
                case TypeClass.Subrange:
                    if (newChecksum)
                        return Write(binwriter, stackWaiting, variable, ((ISubrangeType2)ctype).BaseType, comcon, scope, ref unsupportedTypeMessage, calccrc);
                    break;

                case TypeClass.String:
                    if (newChecksum)
                    {
                        var stringtype = ctype as IStringType;
                        // A length is written only when declared, as 8 bytes; it must fold to a
                        // literal in this scope or the whole checksum fails. A declared length of
                        // 80 adds the class code, then 80 as a long.
                        if (stringtype.LengthExpression != null)
                        {
                            var literalExpression = ((IExpression2)stringtype.LengthExpression).Literal(scope);
                            if (literalExpression == null) 
                                return false;
                            if (literalExpression.KindOf == KindOfLiteral.Unsigned)
                                binwriter.Write(literalExpression.UnsignedLong);
                            else
                                binwriter.Write(literalExpression.SignedLong);
                        }
                    }
                    break;

                case TypeClass.WString:
                    // Mirrors the STRING case for WSTRING.
                    if (newChecksum)
                    {
                        var stringtype = ctype as IWStringType;
                        if (stringtype.LengthExpression != null)
                        {
                            var literalExpression = ((IExpression2)stringtype.LengthExpression).Literal(scope);
                            if (literalExpression == null) 
                                return false;
                            if (literalExpression.KindOf == KindOfLiteral.Unsigned)
                                binwriter.Write(literalExpression.UnsignedLong);
                            else
                                binwriter.Write(literalExpression.SignedLong);
                        }
                    }
                    break;

                case TypeClass.Array:
                    {
                        var arraytype = ctype as IArrayType;
                        // Each dimension adds its lower then upper bound as 8-byte values; a bound
                        // that doesn't fold to a literal is skipped, not failed, and the upper one
                        // is tried only when the lower resolved. ARRAY[1..10] OF INT writes 1 and
                        // 10, then the element type.
                        foreach (IArrayDimension dimension in arraytype.Dimensions)
                        {
                            var litExpr = ((IExpression2)dimension.LowerBorder).Literal(scope);
                            if (litExpr != null)
                            {
                                binwriter.Write(GetAnyLong(litExpr));
                                litExpr = ((IExpression2)dimension.UpperBorder).Literal(scope);
                                if (litExpr != null)
                                    binwriter.Write(GetAnyLong(litExpr));
                            }
                        }

                        return Write(binwriter, stackWaiting, variable, arraytype.Base as ICompiledType, comcon, scope, ref unsupportedTypeMessage, calccrc);
                    }

                case TypeClass.UserDefined:
                    {
                        var userdeftype = ctype as IUserdefType2;
                        // Checksums of user-defined types are cached under their name text, so
                        // each is built once per calccrc and later uses write the cached 4-byte
                        // value.
                        if (calccrc.ContainsKey(userdeftype.NameExpression.ToString()))
                        {
                            binwriter.Write(calccrc[userdeftype.NameExpression.ToString()]);
                        }
                        else
                        {
                            // A name that can't be resolved fails the whole checksum.
                            var userdefsign = scope.FindSignatureGlobal(userdeftype.NameExpression);
                            if (userdefsign == null) 
                                return false;

                            // Only types not already on the stack are expanded: if A has a member
                            // of type B and B one of type A, hashing A pushes A, B's build finds A
                            // on the stack and writes its name through BinaryWriter's
                            // length-prefixed string overload, then B's CRC is cached and written
                            // into A.
                            if (CheckStack(userdefsign, stackWaiting))
                            {
                                BuildCRC(userdefsign, stackWaiting, comcon, out uint crc, ref unsupportedTypeMessage, calccrc);
                                calccrc.Add(userdeftype.NameExpression.ToString(), crc);
                                binwriter.Write(crc);
                            }
                            else
                                binwriter.Write(userdefsign.Name);
                        }
                    }
                    break;

            }
            // Classes without a case above contribute only their class code.
            return true;
        }


        /// <summary>
        /// Hashes one variable's type on its own: the scope uses an empty object guid and the stack
        /// starts empty; on failure uiCRC stays 0.
        /// </summary>
        public static bool BuildCRC(IVariable variable, IType type, IPreCompileContext precomcon, out uint uiCRC, ref UnsupportedTypeMessage unsupportedTypeMessage, LDictionary<string, uint> calccrc)
        {
            var scope = precomcon.CreatePrecompileScope(System.Guid.Empty) as IPrecompileScope4;

            uiCRC = 0;
            var ms = new MemoryStream();
            var binwriter = new BinaryWriter(ms);

            if (!Write(binwriter, new Stack(), variable, type, precomcon, scope, ref unsupportedTypeMessage, calccrc)) 
                return false;

            binwriter.Flush();
            ms.Flush();

            // GetBuffer returns the stream's underlying array, and the CRC runs over that array's
            // full length.
            var buff = ms.GetBuffer();
            var crcsum = new CRCSum();
            uiCRC = crcsum.CRC32Finish(buff, buff.Length);

            return true;
        }

        /// <summary>
        /// Hashes a signature as its name (or upper-cased external name), its POU type, then each
        /// member's name and type in sign.All order, so renaming or reordering members changes the
        /// result; on failure uiCRC stays 0.
        /// </summary>
        public static bool BuildCRC(ISignature sign, Stack stackWaiting, IPreCompileContext precomcon, out uint uiCRC, ref UnsupportedTypeMessage unsupportedTypeMessage, LDictionary<string, uint> calccrc)
        {
            var scope = precomcon.CreatePrecompileScope(sign.ObjectGuid) as IPrecompileScope4;
            uiCRC = 0;
            var ms = new MemoryStream();
            var binwriter = new BinaryWriter(ms);

            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME))
            {
                var stValue = sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME).ToUpperInvariant();
                Write(binwriter, stValue);
            }
            else
                Write(binwriter, sign.Name);
            binwriter.Write((int)sign.POUType);

            // Pushing before the members and popping after them lets nested Write calls detect
            // recursion back into this signature.
            stackWaiting.Push(sign);
            bool retval = true;
            foreach (var variable in sign.All)
            {
                var stValue = variable.Name;
                // For function blocks and POU type 118 that have an external name, a member named
                // like the signature itself is written under the upper-cased external name
                // instead.
                if ((sign.POUType == Operator.FunctionBlock || (int)sign.POUType == 118) 
                    && sign.HasAttribute(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME))
                {
                    if (sign.Name == stValue)
                    {
                        stValue = sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME).ToUpperInvariant();
                    }
                }
                Write(binwriter, stValue);

                // A failure is recorded but the loop goes on, so every member is written and the
                // stack is popped before returning.
                if (variable.Type == null) 
                    retval = false;
                else if (!Write(binwriter, stackWaiting, variable, variable.Type, precomcon, scope, ref unsupportedTypeMessage, calccrc)) 
                    retval = false;
            }
            // Must balance the Push above, or later CheckStack calls would treat this signature as
            // still being built.
            stackWaiting.Pop();

            if (!retval) 
                return false;

            binwriter.Flush();
            ms.Flush();

            var buff = ms.GetBuffer();
            var crcsum = new CRCSum();
            uiCRC = crcsum.CRC32Finish(buff, buff.Length);

            return true;
        }
    }
}
