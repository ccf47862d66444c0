/*
 * Maps compiled types to one shared instance per equivalent type: the first instance seen for a
 * key becomes the canonical one, and later equal types resolve to it. Each input instance is
 * memoized in AlreadyUnified. UnifyInternal picks the key by type class: a size for strings, a
 * signature id for user-defined types and enums, a text key for elementary types, subranges and
 * arrays, and the unified base type for pointers and references. Some behaviour depends on
 * compiler-version flags. CompiledTypeUnifier provides size and array keys through an IScope.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal abstract class TypeUnifier<TType> where TType : class, IType
    {
        /// <summary>
        /// Sizes below 1024 are looked up by array index and larger sizes go to the dictionary. For
        /// example, a string of size 80 uses ShortStrings[80], while size 2000 uses LongStrings.
        /// </summary>
        internal readonly TType[] ShortStrings = new TType[1024];
        internal readonly LDictionary<int, TType> LongStrings = new LDictionary<int, TType>();
        internal readonly TType[] ShortWStrings = new TType[1024];
        internal readonly LDictionary<int, TType> LongWStrings = new LDictionary<int, TType>();

        /// <summary>
        /// Shared by user-defined types and enums, so a user-defined type and an enum with the same
        /// SignatureId resolve to the same entry.
        /// </summary>
        internal readonly LDictionary<int, TType> BySignatureId = new LDictionary<int, TType>();

        /// <summary>
        /// Case-insensitive keys shared by subranges, arrays, elementary types and BIT. Two types
        /// whose keys differ only in letter case unify to one instance.
        /// </summary>
        internal readonly LDictionary<string, TType> ByIdentifier = new LDictionary<string, TType>(StringComparer.OrdinalIgnoreCase);

        internal readonly LDictionary<TType, TType> PointerByBaseType = new LDictionary<TType, TType>();
        internal readonly LDictionary<TType, TType> ReferenceByBaseType = new LDictionary<TType, TType>();

        /// <summary>
        /// Both flags are read once per unifier from the active compiler version. They choose
        /// between pointer keying modes and turn reference unification on or off.
        /// </summary>
        private readonly bool _fixUnifiedPointers = CompilerVersions.GE_V35_6_40;
        private readonly bool _unifyReferenceTypes = CompilerVersions.GE_V35_11_0;

        internal readonly LDictionary<TType, TType> AlreadyUnified = new LDictionary<TType, TType>();

        /// <summary>
        /// Memoizes per input instance, so repeated calls with the same object return the same
        /// result without growing the lookup tables again. Recursion for pointer and reference
        /// bases goes through this method too, so base types are memoized as well.
        /// </summary>
        internal TType Unify(TType compiledType, ISignature contextSignature)
        {
            TType result;
            if (AlreadyUnified.TryGetValue(compiledType, out result))
            {
                return result;
            }
            result = UnifyInternal(compiledType, contextSignature);
            AlreadyUnified.Add(compiledType, result);
            return result;
        }

        private TType UnifyInternal(TType compiledType, ISignature contextSignature)
        {
            TType existingType;
            switch (compiledType.Class)
            {
                case (TypeClass.String):
                {
                    int size = GetSize(compiledType, contextSignature);
                    if (size < ShortStrings.Length)
                    {
                        existingType = ShortStrings[size];
                        if (existingType != null)
                        {
                            return existingType;
                        }
                        ShortStrings[size] = compiledType;
                        return compiledType;
                    }
                    if (LongStrings.TryGetValue(size, out existingType))
                    {
                        return existingType;
                    }
                    LongStrings.Add(size, compiledType);
                    return compiledType;
                }
                case (TypeClass.WString):
                {
                    int size = GetSize(compiledType, contextSignature);
                    if (size < ShortWStrings.Length)
                    {
                        existingType = ShortWStrings[size];
                        if (existingType != null)
                        {
                            return existingType;
                        }
                        ShortWStrings[size] = compiledType;
                        return compiledType;
                    }
                    if (LongWStrings.TryGetValue(size, out existingType))
                    {
                        return existingType;
                    }
                    LongWStrings.Add(size, compiledType);
                    return compiledType;
                }
                case (TypeClass.Userdef):
                {
                    IUserdefType userdefType = (IUserdefType) compiledType;
                    if (BySignatureId.TryGetValue(userdefType.SignatureId, out existingType))
                    {
                        return existingType;
                    }
                    BySignatureId.Add(userdefType.SignatureId, compiledType);
                    return compiledType;
                }
                case (TypeClass.Enum):
                {
                    IEnumType2 enumType2 = (IEnumType2) compiledType;
                    if (BySignatureId.TryGetValue(enumType2.SignatureId, out existingType))
                    {
                        return existingType;
                    }
                    BySignatureId.Add(enumType2.SignatureId, compiledType);
                    return compiledType;
                }
                case (TypeClass.Subrange):
                {
                    string key = compiledType.ToString();
                    if (ByIdentifier.TryGetValue(key, out existingType))
                    {
                        return existingType;
                    }
                    ByIdentifier.Add(key, compiledType);
                    return compiledType;
                }
                case (TypeClass.Array):
                {
                    string arrayType = GetArrayType(compiledType, contextSignature);
                    if (ByIdentifier.TryGetValue(arrayType, out existingType))
                    {
                        return existingType;
                    }
                    ByIdentifier.Add(arrayType, compiledType);
                    return compiledType;
                }
                case (TypeClass.Pointer):
                {
                    // The base type is unified first, even when its result is not used as the key,
                    // so the base ends up in the tables as well.
                    TType baseType = (TType)((IPointerType) compiledType).Base;
                    TType unified = Unify(baseType, contextSignature);
                    // With the flag set, pointers are keyed by the unified base. Two pointers
                    // whose bases are distinct instances of the same type then share one pointer.
                    // Without the flag, the raw base instance is the key, so such pointers stay
                    // separate.
                    if (_fixUnifiedPointers)
                    {
                        if (PointerByBaseType.TryGetValue(unified, out existingType))
                        {
                            return existingType;
                        }
                        PointerByBaseType.Add(unified, compiledType);
                    }
                    else
                    {
                        if (PointerByBaseType.TryGetValue(baseType, out existingType))
                        {
                            return existingType;
                        }
                        PointerByBaseType.Add(baseType, compiledType);
                    }
                    return compiledType;
                }
                case (TypeClass.Reference):
                {
                    // Without the flag, every reference type is returned unchanged and never
                    // shared.
                    if (_unifyReferenceTypes)
                    {
                        TType baseType = (TType)((IReferenceType)compiledType).Base;
                        TType unified = Unify(baseType, contextSignature);
                        if (ReferenceByBaseType.TryGetValue(unified, out existingType))
                        {
                            return existingType;
                        }
                        ReferenceByBaseType.Add(unified, compiledType);
                    }
                    return compiledType;
                }
                case TypeClass.Bool:
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.LInt:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.ULInt:
                case TypeClass.Real:
                case TypeClass.LReal:
                case TypeClass.Time:
                case TypeClass.Date:
                case TypeClass.DateAndTime:
                case TypeClass.TimeOfDay:
                case TypeClass.LTime:
                case TypeClass.Bitconst:
                case TypeClass.XInt:
                case TypeClass.UXInt:
                case TypeClass.XWord:
                case TypeClass.LDate:
                case TypeClass.LDateAndTime:
                case TypeClass.LTimeOfDay:
                {
                    // For elementary types, the ToString text is the key. For example, two
                    // separate INT instances give the same key and resolve to the first one seen.
                    string key = compiledType.ToString();
                    if (ByIdentifier.TryGetValue(key, out existingType))
                    {
                        return existingType;
                    }
                    ByIdentifier.Add(key, compiledType);
                    return compiledType;
                }
                case (TypeClass.Bit):
                {
                    // BIT is unified only on newer compiler versions, under a fixed key. On older
                    // versions each BIT instance stays distinct.
                    if (CompilerVersions.GE_V35_11_0)
                    {
                        // note: ToString() != "BIT", but GetTypeLocalId() == "BIT"
                        const string key = "BIT";
                        if (ByIdentifier.TryGetValue(key, out existingType))
                        {
                            return existingType;
                        }
                        ByIdentifier.Add(key, compiledType);
                    }
                    return compiledType;
                }
                // Any other type class is returned as is, without an entry in any table.
                default:
                    return compiledType;
            }
        }

        /// <summary>
        /// Size used as the key for string and wide-string unification.
        /// </summary>
        internal abstract int GetSize(TType type, ISignature contextSignature);
        /// <summary>
        /// Text key that identifies array types which should be shared.
        /// </summary>
        internal abstract string GetArrayType(TType type, ISignature contextSignature);
    }

    /// <summary>
    /// Uses the scope given at construction both to measure string sizes and to build array keys. A
    /// unifier instance therefore only holds results for that one scope.
    /// </summary>
    internal sealed class CompiledTypeUnifier : TypeUnifier<ICompiledType>
    {
        private readonly IScope _scope;

        public CompiledTypeUnifier(IScope scope)
        {
            _scope = scope;
        }

        internal override int GetSize(ICompiledType type, ISignature contextSignature)
        {
            return type.Size(_scope);
        }

        internal override string GetArrayType(ICompiledType type, ISignature contextSignature)
        {
            return SymbolConfigObject.GetArrayType(type, _scope);
        }
    }
}
