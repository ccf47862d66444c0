/*
 * A System.Reflection.Metadata type provider that renders every type in a signature, type
 * specification or custom attribute blob as text. The library's decoders call these methods from
 * the inside out, so each element type arrives already rendered and each method adds only its own
 * decoration: [] for arrays, & for by-ref, * for pointers. References get an [.assembly name] or
 * [.module name] prefix. Nested names use / for references and + for definitions.
 * DisassemblingGenericContext supplies the names that generic parameters decode to.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Metadata;
using System.Text;

namespace ELREVIA.APPlugInAnalyzer.Internal;

[ExcludeFromCodeCoverage]
internal class Disassembler :
    ISignatureTypeProvider<string, DisassemblingGenericContext>,
    IConstructedTypeProvider<string>,
    ISZArrayTypeProvider<string>,
    ISimpleTypeProvider<string>,
    ICustomAttributeTypeProvider<string>
{
    /// <summary>
    /// Most primitives use nameof short names such as Int32. Object, String, SByte, typedref and
    /// native uint use other spellings. GetGenericInstantiation adds the System. prefix back to
    /// many of the short names.
    /// </summary>
    private const string TYPENAME_BYTE = nameof(Byte);
    private const string TYPENAME_BOOLEAN = nameof(Boolean);
    private const string TYPENAME_CHAR = nameof(Char);
    private const string TYPENAME_DOUBLE = nameof(Double);
    private const string TYPENAME_INT16 = nameof(Int16);
    private const string TYPENAME_INT32 = nameof(Int32);
    private const string TYPENAME_INT64 = nameof(Int64);
    private const string TYPENAME_INTPTR = nameof(IntPtr);
    private const string TYPENAME_OBJECT = "System.Object";
    private const string TYPENAME_SBYTE = "int8";
    private const string TYPENAME_SINGLE = nameof(Single);
    private const string TYPENAME_STRING = "System.String";
    private const string TYPENAME_TYPEDREF = "typedref";
    private const string TYPENAME_UINT16 = nameof(UInt16);
    private const string TYPENAME_UINT32 = nameof(UInt32);
    private const string TYPENAME_UINT64 = nameof(UInt64);
    private const string TYPENAME_UINTPTR = "native uint";
    private const string TYPENAME_VOID = "Void";

    /// <summary>
    /// Writes each dimension as lower...upper. For rank 2 with lower bounds [0,0] and sizes [3,4],
    /// an Int32 element gives Int32[0...2,0...3].
    /// </summary>
    public string GetArrayType(string elementType, ArrayShape shape)
    {
        var builder = new StringBuilder();
        builder.Append(elementType);
        builder.Append('[');

        for (var i = 0; i < shape.Rank; i++)
        {
            var lowerBound = 0;
            // Bounds and sizes may cover fewer dimensions than the rank, and a missing value
            // leaves that side blank. Rank 2 with neither gives T[...,...].
            if (i < shape.LowerBounds.Length)
            {
                lowerBound = shape.LowerBounds[i];
                builder.Append(lowerBound);
            }

            builder.Append("...");
            if (i < shape.Sizes.Length)
            {
                // The upper bound is the lower bound plus the size minus one, so lower 1 and size
                // 5 give 1...5.
                builder.Append(lowerBound + shape.Sizes[i] - 1);
            }

            if (i < shape.Rank - 1)
            {
                builder.Append(',');
            }
        }

        builder.Append(']');
        return builder.ToString();
    }

    public string GetByReferenceType(string elementType)
    {
        return elementType + "&";
    }

    public string GetFunctionPointerType(MethodSignature<string> signature)
    {
        ImmutableArray<string> args = signature.ParameterTypes;
        var requiredArgs = signature.RequiredParameterCount;

        var builder = new StringBuilder();
        builder.Append("method ");
        builder.Append(signature.ReturnType);
        builder.Append(" *(");

        int i;
        // Required parameters come first. The ..., marker then separates the vararg tail. With
        // return R, parameters A, B, C and one required, the result is method R *(A, ..., B, C).
        for (i = 0; i < requiredArgs; i++)
        {
            builder.Append(args[i]);
            if (i < args.Length - 1)
            {
                builder.Append(", ");
            }
        }

        if (i < args.Length)
        {
            builder.Append("..., ");

            for (; i < args.Length; i++)
            {
                builder.Append(args[i]);
                if (i < args.Length - 1)
                {
                    builder.Append(", ");
                }
            }
        }

        builder.Append(')');
        return builder.ToString();
    }

    public string GetGenericInstantiation(string genericType, ImmutableArray<string> typeArguments)
    {
        var types = new List<string>(typeArguments.Length);

        foreach (string typeArgument in typeArguments)
        {
            // Short primitive names get a System. prefix so that type arguments read as reflection
            // names. IntPtr, Void and the other spellings pass through unchanged.
            switch (typeArgument)
            {
                case TYPENAME_BOOLEAN:
                case TYPENAME_UINT16:
                case TYPENAME_UINT32:
                case TYPENAME_UINT64:
                case TYPENAME_INT16:
                case TYPENAME_INT32:
                case TYPENAME_INT64:
                case TYPENAME_DOUBLE:
                case TYPENAME_BYTE:
                case TYPENAME_CHAR:
                case TYPENAME_SINGLE:
                    types.Add("System." + typeArgument);
                    break;
                default:
                    types.Add(typeArgument);
                    break;
            }
        }

        // Arguments go in square brackets, joined by commas, so List`1 with Int32 gives
        // List`1[System.Int32].
        return genericType + "[" + string.Join(",", types) + "]";
    }

    public string GetGenericMethodParameter(DisassemblingGenericContext genericContext, int index)
    {
        // index is the parameter's position in the signature. An index beyond the context's names
        // throws.
        return genericContext.MethodParameters[index];
    }

    public string GetGenericTypeParameter(DisassemblingGenericContext genericContext, int index)
    {
        return genericContext.TypeParameters[index];
    }

    public string GetModifiedType(string modifier, string unmodifiedType, bool isRequired)
    {
        // The modifier follows the type, e.g. Int32 with a required modifier M gives Int32
        // modreq(M).
        return unmodifiedType + (isRequired ? " modreq(" : " modopt(") + modifier + ")";
    }

    public string GetPinnedType(string elementType)
    {
        return elementType + " pinned";
    }

    public string GetPointerType(string elementType)
    {
        return elementType + "*";
    }

    public string GetPrimitiveType(PrimitiveTypeCode typeCode)
    {
        // An unlisted code asserts in debug builds and throws ArgumentOutOfRangeException in every
        // build.
        switch (typeCode)
        {
            case PrimitiveTypeCode.Boolean:
                return TYPENAME_BOOLEAN;
            case PrimitiveTypeCode.Byte:
                return TYPENAME_BYTE;
            case PrimitiveTypeCode.Char:
                return TYPENAME_CHAR;
            case PrimitiveTypeCode.Double:
                return TYPENAME_DOUBLE;
            case PrimitiveTypeCode.Int16:
                return TYPENAME_INT16;
            case PrimitiveTypeCode.Int32:
                return TYPENAME_INT32;
            case PrimitiveTypeCode.Int64:
                return TYPENAME_INT64;
            case PrimitiveTypeCode.IntPtr:
                return TYPENAME_INTPTR;
            case PrimitiveTypeCode.Object:
                return TYPENAME_OBJECT;
            case PrimitiveTypeCode.SByte:
                return TYPENAME_SBYTE;
            case PrimitiveTypeCode.Single:
                return TYPENAME_SINGLE;
            case PrimitiveTypeCode.String:
                return TYPENAME_STRING;
            case PrimitiveTypeCode.TypedReference:
                return TYPENAME_TYPEDREF;
            case PrimitiveTypeCode.UInt16:
                return TYPENAME_UINT16;
            case PrimitiveTypeCode.UInt32:
                return TYPENAME_UINT32;
            case PrimitiveTypeCode.UInt64:
                return TYPENAME_UINT64;
            case PrimitiveTypeCode.UIntPtr:
                return TYPENAME_UINTPTR;
            case PrimitiveTypeCode.Void:
                return TYPENAME_VOID;
            default:
                Debug.Assert(false);
                throw new ArgumentOutOfRangeException(nameof(typeCode));
        }
    }

    public string GetSystemType()
    {
        // Used for System.Type arguments in attribute blobs. IsSystemType compares against this
        // exact text.
        return "[System.Runtime]System.Type";
    }

    public string GetSZArrayType(string elementType)
    {
        return elementType + "[]";
    }

    public string GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind)
    {
        TypeDefinition type = reader.GetTypeDefinition(handle);

        // A nil namespace gives the bare name, without a leading dot.
        string name = type.Namespace.IsNil
            ? reader.GetString(type.Name)
            : reader.GetString(type.Namespace) + "." + reader.GetString(type.Name);

        // A nested definition recurses into its declaring type and joins with +, so Inner inside
        // N.Outer gives N.Outer+Inner.
        if (type.IsNested)
        {
            TypeDefinitionHandle declaringTypeHandle = type.GetDeclaringType();
            return GetTypeFromDefinition(reader, declaringTypeHandle, 0) + "+" + name;
        }

        return name;
    }

    public string GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind)
    {
        TypeReference type = reader.GetTypeReference(handle);
        Handle scopeHandle = type.ResolutionScope;

        string name = type.Namespace.IsNil
            ? reader.GetString(type.Name)
            : reader.GetString(type.Namespace) + "." + reader.GetString(type.Name);

        // The resolution scope decides the prefix. An assembly reference gives [.assembly A]N.T,
        // and a module reference gives a [.module ...] prefix.
        switch (scopeHandle.Kind)
        {
            case HandleKind.ModuleReference:
                ModuleReference moduleReference = reader.GetModuleReference((ModuleReferenceHandle)scopeHandle);
                return "[.module  " + reader.GetString(moduleReference.Name) + "]" + name;
            case HandleKind.AssemblyReference:
                var assemblyReferenceHandle = (AssemblyReferenceHandle)scopeHandle;
                AssemblyReference assemblyReference = reader.GetAssemblyReference(assemblyReferenceHandle);
                return "[.assembly " + reader.GetString(assemblyReference.Name) + "]" + name;
            case HandleKind.TypeReference:
                // A reference nested in another reference recurses into the outer one and joins
                // with /, as in [.assembly A]N.Outer/Inner.
                return GetTypeFromReference(reader, (TypeReferenceHandle)scopeHandle, 0) + "/" + name;
            default:
                // A module definition or nil scope means the current module, so no prefix is
                // added.
                Debug.Assert(scopeHandle == Handle.ModuleDefinition || scopeHandle.IsNil);
                return name;
        }
    }

    public string GetTypeFromSerializedName(string name)
    {
        return name;
    }

    public string GetTypeFromSpecification(MetadataReader reader, DisassemblingGenericContext genericContext,
        TypeSpecificationHandle handle, byte rawTypeKind)
    {
        // Generic instantiations, arrays and similar specifications are decoded by re-entering
        // this provider with the same generic context.
        return reader.GetTypeSpecification(handle).DecodeSignature(this, genericContext);
    }

    public PrimitiveTypeCode GetUnderlyingEnumType(string type)
    {
        // The attribute decoder calls this for enum-typed arguments, to learn how many bytes to
        // read. Nested reference names use /, which is turned into + so reflection can look the
        // name up.
        Type t = Type.GetType(type.Replace('/', '+'));

        // A name containing the fixed layer enum name is answered with Int32, whatever the
        // reflection lookup found.
        if (type.Contains("PELTELOR.ElreVia.Core.Components.APLayer"))
            return PrimitiveTypeCode.Int32;
        // Otherwise the resolved type is compared with each known enum type in turn. Anything
        // else, including an unresolved name, throws ArgumentOutOfRangeException.
        if (t == typeof(SByteEnumm))
            return PrimitiveTypeCode.SByte;
        if (t == typeof(Int16Enumm))
            return PrimitiveTypeCode.Int16;
        if (t == typeof(Int32Enumm))
            return PrimitiveTypeCode.Int32;
        if (t == typeof(Int64Enumm))
            return PrimitiveTypeCode.Int64;
        if (t == typeof(ByteEnumm))
            return PrimitiveTypeCode.Byte;
        if (t == typeof(UInt16Enumm))
            return PrimitiveTypeCode.UInt16;
        if (t == typeof(UInt32Enumm))
            return PrimitiveTypeCode.UInt32;
        if (t == typeof(UInt64Enumm))
            return PrimitiveTypeCode.UInt64;

        throw new ArgumentOutOfRangeException(type);
    }

    public bool IsSystemType(string type)
    {
        // Matches either the exact text from GetSystemType or any name that reflection resolves to
        // System.Type.
        return type == GetSystemType() || Type.GetType(type) == typeof(Type);
    }
}

internal class DisassemblingGenericContext
{
    /// <summary>
    /// Holds the rendered names of a type's and a method's generic parameters, looked up by
    /// position when a signature refers to !n or !!n.
    /// </summary>
    public DisassemblingGenericContext(ImmutableArray<string> typeParameters, ImmutableArray<string> methodParameters)
    {
        MethodParameters = methodParameters;
        TypeParameters = typeParameters;
    }

    public ImmutableArray<string> MethodParameters { get; }

    public ImmutableArray<string> TypeParameters { get; }
}
