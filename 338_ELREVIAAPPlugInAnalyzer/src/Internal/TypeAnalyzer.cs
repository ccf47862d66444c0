/*
 * Reads .NET type definitions through a MetadataReader and turns the exported ones into _TypeInfo
 * records (interface, enum, delegate, struct or class) whose members are rendered as signature
 * strings. ProcessType is the entry point: it collects the type's attributes, drops types that are
 * not exported, builds the record through CreateTypeInfo and then recurses into nested types,
 * passing the new record as their parent. Whether a type is an enum, delegate or struct is decided
 * by walking its base-type chain in GetBaseTypesOfType and matching each name against three static
 * name sets. Member, base-type and interface signatures are decoded with the shared Disassembler,
 * using a DisassemblingGenericContext that holds the type-level and method-level generic parameter
 * names.
 */
using System.Collections.Immutable;
using System.Reflection;
using System.Reflection.Metadata;
using System.Text;

namespace ELREVIA.APPlugInAnalyzer.Internal;

/// <summary>
/// Keeps only the three collaborators passed to the constructor and no per-type state; results flow
/// back through return values, ref/out parameters and the records it creates.
/// </summary>
internal class TypeAnalyzer
{
    #region fields
    /// <summary>
    /// Source of every handle this class resolves (types, members, strings, constants, blobs).
    /// </summary>
    private readonly MetadataReader _metaReader;
    /// <summary>
    /// Used to enumerate custom attributes through a callback and to read an attribute's first
    /// fixed argument as a string.
    /// </summary>
    private readonly AttributeAnalyzer _attributeAnalyzer;
    /// <summary>
    /// Passed as the signature type provider to every DecodeSignature call, so all type names in
    /// rendered signatures come from it.
    /// </summary>
    private readonly Disassembler _disassembler;
    #endregion

    #region constructors
    /// <summary>
    /// Stores the collaborators as given, without null checks.
    /// </summary>
    public TypeAnalyzer(MetadataReader metaReader, AttributeAnalyzer attributeAnalyzer, Disassembler disassembler)
    {
        _metaReader = metaReader;
        _attributeAnalyzer = attributeAnalyzer;
        _disassembler = disassembler;
    }
    #endregion

    #region public methods
    /// <summary>
    /// Iterator: nothing is read until the caller enumerates. It yields the type's own record first
    /// and then the records of its nested types, depth-first, each built with the enclosing record
    /// as parentTypeInfo so names take the form Outer+Inner. If the type is filtered out or yields
    /// no record, its nested types are never visited.
    /// </summary>
    public IEnumerable<_TypeInfo> ProcessType(TypeDefinitionHandle typeDefHandle, _AssemblyInfo assemblyInfo, _TypeInfo parentTypeInfo)
    {
        // type definition is taken from referenced assembly but info must be related to current assembly
        TypeDefinition typeDef = _metaReader.GetTypeDefinition(typeDefHandle);

        // Visibility is tested bit by bit: NotPublic (0) sets neither flag, Public (1) only
        // isPublic, NestedPublic (2) only isNestedPublic, and NestedPrivate (3) sets both, so
        // "isPublic == isNestedPublic" below is true for top-level non-public and nested private
        // types.
        bool isPublic = typeDef.Attributes.HasFlag(TypeAttributes.Public);
        bool isNestedPublic = typeDef.Attributes.HasFlag(TypeAttributes.NestedPublic);
        // ClassSemanticsMask has the same single bit as TypeAttributes.Interface, so this is true
        // exactly when the Interface bit is set.
        bool isInterface = (typeDef.Attributes & TypeAttributes.ClassSemanticsMask) == TypeAttributes.ClassSemanticsMask;
        bool isClass = (typeDef.Attributes & TypeAttributes.AnsiClass) == 0;
        bool isAbstract = typeDef.Attributes.HasFlag(TypeAttributes.Abstract);

        // Defaults kept when the matching attribute is absent; an empty Guid means the type has no
        // TypeGuid attribute.
        bool isReleased = false;
        Guid typeGuid = Guid.Empty;
        string? systemInterface = null;
        string? typeForwardedFrom = null;

        // get released attributes and type guid from type definition
        _attributeAnalyzer.ProcessAttributes(typeDef.GetCustomAttributes(), (fullName, attrib) =>
        {
            // The callback writes into these locals by ref. This pass must run before the
            // visibility filter below, which reads typeGuid.
            ProcessTypeAttributes(fullName, attrib, ref isReleased, ref typeGuid, ref systemInterface, ref typeForwardedFrom);
        });

        // For an assembly where IsInterface() is false, a non-exported type survives only if it is
        // abstract or has a TypeGuid. When IsInterface() is true, only non-exported interfaces are
        // dropped, so non-exported classes, enums and the like are kept.
        if (!assemblyInfo.IsInterface())
        {
            // exclude private (incl. nested) "helper" classes without GUID - those are used to derive delegates from
            // but nested private classes with GUIDs are used 
            if ((isPublic == isNestedPublic) && !isAbstract && typeGuid == Guid.Empty)
                yield break;
        }
        else
        {
            // skip everything not relevant for header creation
            if (isPublic == isNestedPublic && isInterface)
                yield break;
        }

        // process type itself
        _TypeInfo? typeInfo = CreateTypeInfo(assemblyInfo, parentTypeInfo, typeDef, isInterface, isClass);

        // it should be the state we want to export
        if (typeInfo != null)
        {
            // The attribute results go onto every kind of record; SystemInterface is set only when
            // the record is a _ClassInfo.
            typeInfo.Released = isReleased;
            typeInfo.TypeGuid = typeGuid;
            typeInfo.APTypeForwardedFrom = typeForwardedFrom;
            // store SystemInterfaceName only for classes
            if (typeInfo is _ClassInfo classInfo)
                classInfo.SystemInterface = systemInterface;

            yield return typeInfo;

            // process nested complex types
            var nestedTypeInfos = typeDef.GetNestedTypes().Where(hNestedType => !hNestedType.IsNil).SelectMany(hNestedType => ProcessType(hNestedType, assemblyInfo, typeInfo));
            foreach (var nestedTypeInfo in nestedTypeInfos)
            {
                yield return nestedTypeInfo;
            }
        }
    }
    #endregion

    #region private methods
    /// <summary>
    /// Top-level names come from GetFullName, while nested names are built from the parent record,
    /// e.g. parent "N.Outer" and nested "Inner" give "N.Outer+Inner". The interface test is checked
    /// before the class path, so an interface never reaches ProcessClass.
    /// </summary>
    private _TypeInfo? CreateTypeInfo(_AssemblyInfo assemblyInfo, _TypeInfo? parentTypeInfo, TypeDefinition typeDef, bool isInterface, bool isClass)
    {
        string typeFullName;

        // calculate full type name from contained type, if parent exists
        if (parentTypeInfo != null)
            typeFullName = parentTypeInfo.FullName + "+" + _metaReader.GetString(typeDef.Name);
        else
            typeFullName = _metaReader.GetFullName(typeDef);

        // "<Module>" is the metadata pseudo-type that holds module-level members, so it gets no
        // record.
        if (typeFullName == "<Module>")
            return null;

        if (isInterface)
            return ProcessInterface(typeDef, typeFullName, assemblyInfo);
        else if (isClass)
            return ProcessClass(typeDef, typeFullName, assemblyInfo);

        return null;
    }

    /// <summary>
    /// Matches one attribute by full name and ignores all others; if a matching attribute occurs
    /// twice, the later one overwrites the earlier value. Guid.Parse throws FormatException when
    /// the TypeGuid argument is not a GUID string.
    /// </summary>
    private void ProcessTypeAttributes(string fullName, CustomAttribute attrib, ref bool isReleased, ref Guid typeGuid, ref string? systemInterface, ref string? typeForwardedFrom)
    {
        switch (fullName)
        {
            case AttributeNames.TypeGuid:
                typeGuid = Guid.Parse(_attributeAnalyzer.GetFirstFixedValueAsString(attrib));
                break;

            case AttributeNames.ReleasedClass:
            case AttributeNames.ReleasedInterface:
            case AttributeNames.ReleasedDelegate:
                isReleased = true;
                break;

            case AttributeNames.SystemInterface:
                systemInterface = _attributeAnalyzer.GetFirstFixedValueAsString(attrib);
                break;

            case AttributeNames.APTypeForwardedFrom:
                typeForwardedFrom = _attributeAnalyzer.GetFirstFixedValueAsString(attrib);
                break;
        }
    }

    /// <summary>
    /// Interface members are methods, properties and events, without fields. The generic parameter
    /// names (e.g. "T", in declaration order) let the decoder print references to the interface's
    /// own type parameters by name. Building a HashSet merges entries whose rendered strings are
    /// identical.
    /// </summary>
    private _InterfaceInfo ProcessInterface(TypeDefinition typeDef, string typeFullName, _AssemblyInfo info)
    {
        ImmutableArray<string> genericTypeParameters = typeDef.GetGenericParameters().Select(h => _metaReader.GetString(_metaReader.GetGenericParameter(h).Name)).ToImmutableArray();

        List<string> members = [];
        // process members as members
        members.AddRange(ProcessMethodsAsMembers(typeDef, genericTypeParameters));
        members.AddRange(ProcessPropertiesAsMembers(typeDef, genericTypeParameters));
        members.AddRange(ProcessEventsAsMembers(typeDef, genericTypeParameters));
        return new _InterfaceInfo
        {
            FullName = typeFullName,
            AssemblyInfo = info,
            InterfaceRefNames = GetInterfacesOfType(typeDef, genericTypeParameters),
            BaseTypeRefNames = GetBaseTypesOfType(typeDef.BaseType, genericTypeParameters, out _, out _, out _),
            Members = new HashSet<string>(members)
        };
    }

    /// <summary>
    /// The kind follows the base-type flags in priority order: enum, then delegate, then struct,
    /// otherwise class. Enums get name/value pairs, delegates the Invoke signature, structs their
    /// methods, fields and properties, and classes additionally events and public nested type
    /// names. Base-type and interface names are attached afterwards for all four kinds.
    /// </summary>
    private _TypeInfo ProcessClass(TypeDefinition typeDef, string typeFullName, _AssemblyInfo info)
    {
        ImmutableArray<string> genericTypeParameters = typeDef.GetGenericParameters().Select(h => _metaReader.GetString(_metaReader.GetGenericParameter(h).Name)).ToImmutableArray();

        bool isEnum, isDelegate, isStruct;
        List<string> typeRefNames = GetBaseTypesOfType(typeDef.BaseType, genericTypeParameters, out isEnum, out isDelegate, out isStruct);
        _TypeInfo result;
        if (isEnum)
        {
            result = new _EnumInfo
            {
                FullName = typeFullName,
                AssemblyInfo = info,
                Values = ProcessEnumValues(typeDef)
            };
        }
        else if (isDelegate)
        {
            result = new _DelegateInfo
            {
                FullName = typeFullName,
                AssemblyInfo = info,
                Method = ProcessDelegate(typeDef, genericTypeParameters)
            };
        }
        else if (isStruct)
        {
            List<string> members = [];
            // process members as members
            members.AddRange(ProcessMethodsAsMembers(typeDef, genericTypeParameters));
            members.AddRange(ProcessFieldsAsMembers(typeDef, genericTypeParameters));
            members.AddRange(ProcessPropertiesAsMembers(typeDef, genericTypeParameters));

            result = new _StructInfo
            {
                FullName = typeFullName,
                AssemblyInfo = info,
                Members = new HashSet<string>(members)
            };
        }
        else
        {
            List<string> members = [];
            // process members as members
            members.AddRange(ProcessMethodsAsMembers(typeDef, genericTypeParameters));
            members.AddRange(ProcessPropertiesAsMembers(typeDef, genericTypeParameters));
            members.AddRange(ProcessFieldsAsMembers(typeDef, genericTypeParameters));
            members.AddRange(ProcessEventsAsMembers(typeDef, genericTypeParameters));
            members.AddRange(ProcessNestedTypesAsMembers(typeDef, typeFullName));

            var classInfo = new _ClassInfo
            {
                FullName = typeFullName,
                AssemblyInfo = info,
                Members = new HashSet<string>(members)
            };

            // get additional attributes
            _attributeAnalyzer.ProcessAttributes(typeDef.GetCustomAttributes(), (fullName, attrib) =>
            {
                // This second attribute pass only picks up TypeGuid and SystemInterface and stores
                // them on the class record.
                if (fullName == AttributeNames.TypeGuid)
                    classInfo.TypeGuid = Guid.Parse(_attributeAnalyzer.GetFirstFixedValueAsString(attrib));
                else if (fullName == AttributeNames.SystemInterface)
                    classInfo.SystemInterface = _attributeAnalyzer.GetFirstFixedValueAsString(attrib);
            });

            result = classInfo;
        }

        // process type references
        result.BaseTypeRefNames = typeRefNames;

        // process interface implementations as interface references
        result.InterfaceRefNames = GetInterfacesOfType(typeDef, genericTypeParameters);

        return result;
    }

    /// <summary>
    /// Access is compared against the full value MethodAttributes.Public (6), so Private (1),
    /// Assembly (3), Family (4) and FamORAssem (5) all fail the mask test. GetMethods also returns
    /// constructors and property/event accessors, so public ones appear here under their metadata
    /// names, such as .ctor or get_X, alongside the property and event entries.
    /// </summary>
    private IEnumerable<string> ProcessMethodsAsMembers(TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters)
    {
        var hMethods = typeDef.GetMethods();
        foreach (var methDefHandle in hMethods)
        {
            var methDef = _metaReader.GetMethodDefinition(methDefHandle);
            // only public methods
            if ((methDef.Attributes & MethodAttributes.Public) != MethodAttributes.Public)
                continue;

            var sign = ProcessMethodAsMember(methDef, genericTypeParameters);
            yield return sign;
        }
    }

    /// <summary>
    /// Renders "ReturnType Name[GenericParams](ParamTypes)", e.g. a method Foo with method-level
    /// parameters T and U, parameter types A and B and return type R becomes "R Foo[T, U](A, B)".
    /// NameHelper.DumpParameters then appends its output to the same builder. The context carries
    /// both type-level and method-level parameter names so that both kinds of generic reference
    /// decode by name.
    /// </summary>
    private string ProcessMethodAsMember(MethodDefinition methDef, ImmutableArray<string> genericTypeParameters)
    {
        // extract method-level generic type parameters
        var genericMethodTypeParameters = methDef.GetGenericParameters().Select(h => _metaReader.GetString(_metaReader.GetGenericParameter(h).Name)).ToImmutableArray();
        DisassemblingGenericContext genericMethodContext = new(genericTypeParameters, genericMethodTypeParameters);
        var methodSign = methDef.DecodeSignature(_disassembler, genericMethodContext);

        string methName = _metaReader.GetString(methDef.Name);

        // render method signature as string
        StringBuilder sb = new(methodSign.ReturnType + " " + methName);

        // add generic parameters if needed
        if (genericMethodTypeParameters.Length > 0)
            sb.Append($"[{string.Join(", ", genericMethodTypeParameters)}]");
        // append parameters list
        sb.Append($"({string.Join(", ", methodSign.ParameterTypes)})");
        NameHelper.DumpParameters(methDef, sb, _metaReader);

        return sb.ToString();
    }

    /// <summary>
    /// Uses the same exact-Public test as methods, with FieldAttributes.Public (6). Each field is
    /// rendered as "FieldType name", decoded with only the type-level generic parameters.
    /// </summary>
    private IEnumerable<string> ProcessFieldsAsMembers(TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters)
    {
        var hFields = typeDef.GetFields();
        foreach (var fieldDefHandle in hFields)
        {
            var fieldDef = _metaReader.GetFieldDefinition(fieldDefHandle);
            var fieldName = _metaReader.GetString(fieldDef.Name);

            // only public fields
            if ((fieldDef.Attributes & FieldAttributes.Public) != FieldAttributes.Public)
                continue;

            // no method-level generic type parameters for properties
            DisassemblingGenericContext genericMethodContext = new(genericTypeParameters, ImmutableArray<string>.Empty);
            // decode field signature
            string fieldSign = fieldDef.DecodeSignature(_disassembler, genericMethodContext);

            // render member signature as string
            yield return fieldSign + " " + fieldName;
        }
    }

    /// <summary>
    /// The getter is preferred over the setter, and the chosen accessor's access decides inclusion:
    /// a property whose getter is not public is skipped even if its setter is public. A property
    /// with neither accessor produces nothing.
    /// </summary>
    private IEnumerable<string> ProcessPropertiesAsMembers(TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters)
    {
        var hProps = typeDef.GetProperties();
        foreach (var propDefHandle in hProps)
        {
            var propDef = _metaReader.GetPropertyDefinition(propDefHandle);

            // get corresponding getter / setter
            string propName = _metaReader.GetString(propDef.Name);
            PropertyAccessors accessors = propDef.GetAccessors();
            MethodDefinitionHandle? handle = null;
            bool isGetter = false;
            if (!accessors.Getter.IsNil)
            {
                handle = accessors.Getter;
                isGetter = true;
            }
            else if (!accessors.Setter.IsNil)
                handle = accessors.Setter;

            if (handle != null)
            {
                var meth = _metaReader.GetMethodDefinition(handle.Value);

                // only public methods
                if ((meth.Attributes & MethodAttributes.Public) != MethodAttributes.Public)
                    continue;

                var sign = ProcessPropertyAsMember(meth, genericTypeParameters, propName, isGetter);
                if (sign != null)
                    yield return sign;
            }
        }
    }

    /// <summary>
    /// For a getter, the property type is the return type; for a setter, it is the first parameter
    /// type. Only getters get the generic list, the bracketed parameter types and the
    /// DumpParameters output. For example, a getter of property Item returning R with one int
    /// parameter renders as "R Item [int]" followed by DumpParameters output, while a setter-only
    /// property renders as just "A Name".
    /// </summary>
    private string ProcessPropertyAsMember(MethodDefinition meth, ImmutableArray<string> genericTypeParameters, string propName, bool isGetter)
    {
        var genericMethodTypeParameters = meth.GetGenericParameters().Select(h => _metaReader.GetString(_metaReader.GetGenericParameter(h).Name)).ToImmutableArray();
        DisassemblingGenericContext genericMethodContext = new(genericTypeParameters, genericMethodTypeParameters);

        var methodSignature = meth.DecodeSignature(_disassembler, genericMethodContext);

        // get the return type of of the accessor
        // getter = return type, setter = first parameter type
        var propertyType = isGetter ? methodSignature.ReturnType : methodSignature.ParameterTypes.First();

        // render method signature as string
        StringBuilder sb = new(propertyType + " " + propName);

        // if a property has a single parameter it usually either is an indexer (Item) or a parametrized property (CANdb example DataBus[string]) 
        // print property with parameter, so .h gets compiled without errors. 

        if (isGetter)
        {
            // add generic parameters if needed
            if (genericMethodTypeParameters.Length > 0)
                sb.Append($"[{string.Join(", ", genericMethodTypeParameters)}]");

            // append parameters list 
            // in get accessor we have parameter types but no name, as name comes from code
            if (methodSignature.ParameterTypes.Any())
                sb.Append($" [{string.Join(", ", methodSignature.ParameterTypes)}]");

            NameHelper.DumpParameters(meth, sb, _metaReader);
        }

        return sb.ToString();
    }

    /// <summary>
    /// The event's type handle is passed to GetBaseTypesOfType. For a non-nil handle, that list
    /// starts with the handle's own type, so FirstOrDefault gives the event's delegate type name;
    /// it is null only for a nil handle. The name is converted to old style before the event name
    /// is appended.
    /// </summary>
    private IEnumerable<string> ProcessEventsAsMembers(TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters)
    {
        var hEvents = typeDef.GetEvents();
        foreach (var eventHandle in hEvents)
        {
            var eventDef = _metaReader.GetEventDefinition(eventHandle);

            var eventName = _metaReader.GetString(eventDef.Name);
            var typeName = GetBaseTypesOfType(eventDef.Type, genericTypeParameters, out _, out _, out _).FirstOrDefault();
            yield return NameHelper.ConvertTypeToOldStyle(typeName) + " " + eventName;
        }
    }

    /// <summary>
    /// NestedPrivate (3) contains the NestedPublic bit (2), so the first HasFlag alone would accept
    /// private nested types; the second check removes them. Names are built as fullName + "+" +
    /// name, the same form CreateTypeInfo uses for nested records.
    /// </summary>
    IEnumerable<string> ProcessNestedTypesAsMembers(TypeDefinition typeDef, string fullName)
    {
        foreach (var hNestedType in typeDef.GetNestedTypes())
        {
            var nestedTypeDef = _metaReader.GetTypeDefinition(hNestedType);

            // do not process non-public nested types as members
            if (!nestedTypeDef.Attributes.HasFlag(TypeAttributes.NestedPublic) || nestedTypeDef.Attributes.HasFlag(TypeAttributes.NestedPrivate))
                continue;

            var nestedFullName = fullName + "+" + _metaReader.GetString(nestedTypeDef.Name);
            yield return nestedFullName;
        }
    }

    /// <summary>
    /// Maps each field carrying the ReleasedEnumMember attribute to its constant printed as a
    /// decimal string. Fields without that attribute are left out entirely, and a marked field with
    /// no constant maps to null.
    /// </summary>
    private IDictionary<string, string?> ProcessEnumValues(TypeDefinition typeDef)
    {
        // read enum values
        var dictionary = new Dictionary<string, string?>();
        var hFields = typeDef.GetFields();
        foreach (var fieldDefHandle in hFields)
        {
            // generate enum value
            var fieldDef = _metaReader.GetFieldDefinition(fieldDefHandle);
            var fieldName = _metaReader.GetString(fieldDef.Name);

            // process only public released enum values
            bool isReleaseEnumValue = false;
            _attributeAnalyzer.ProcessAttributes(fieldDef.GetCustomAttributes(), (fullName, attrib) =>
            {
                if (fullName == AttributeNames.ReleasedEnumMember)
                    isReleaseEnumValue = true;
            });

            if (!isReleaseEnumValue)
                continue;

            string? enumValue = null;
            var valueHandle = fieldDef.GetDefaultValue();
            if (!valueHandle.IsNil)
            {
                // an enum value has a constant value
                var valueConst = _metaReader.GetConstant(valueHandle);
                // The blob holds the constant's raw bytes and is read with the width its TypeCode
                // names, e.g. Int16 reads two bytes, Byte one. Any other type code throws
                // InvalidOperationException.
                var bwValueConst = _metaReader.GetBlobReader(valueConst.Value);
                switch (valueConst.TypeCode)
                {
                    case ConstantTypeCode.Int32:
                        enumValue = bwValueConst.ReadInt32().ToString();
                        break;
                    case ConstantTypeCode.Int64:
                        enumValue = bwValueConst.ReadInt64().ToString();
                        break;
                    case ConstantTypeCode.Int16:
                        enumValue = bwValueConst.ReadInt16().ToString();
                        break;
                    case ConstantTypeCode.UInt32:
                        enumValue = bwValueConst.ReadUInt32().ToString();
                        break;
                    case ConstantTypeCode.UInt64:
                        enumValue = bwValueConst.ReadUInt64().ToString();
                        break;
                    case ConstantTypeCode.UInt16:
                        enumValue = bwValueConst.ReadUInt16().ToString();
                        break;
                    case ConstantTypeCode.SByte:
                        enumValue = bwValueConst.ReadSByte().ToString();
                        break;
                    case ConstantTypeCode.Byte:
                        enumValue = bwValueConst.ReadByte().ToString();
                        break;
                    default:
                        throw new InvalidOperationException($"<Unhandled type code: {valueConst.TypeCode}>");
                }
            }
            // Assigning through the indexer means a repeated field name overwrites the earlier
            // entry instead of throwing.
            dictionary[fieldName] = enumValue;
        }

        return dictionary;
    }

    /// <summary>
    /// Returns the signature of the first public method named exactly "Invoke" (BeginInvoke or
    /// EndInvoke do not match), or null if there is none.
    /// </summary>
    private string? ProcessDelegate(TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters)
    {
        var hMethods = typeDef.GetMethods();
        foreach (var methDefHandle in hMethods)
        {
            var methDef = _metaReader.GetMethodDefinition(methDefHandle);
            // only public methods
            if ((methDef.Attributes & MethodAttributes.Public) != MethodAttributes.Public)
                continue;

            // ensure invoke method has special named
            var methName = _metaReader.GetString(methDef.Name);
            if (methName == "Invoke")
                return ProcessDelegateInvoke(genericTypeParameters, methDef, methName);
        }
        return null;
    }

    /// <summary>
    /// Uses the same layout as ProcessMethodAsMember, e.g. "R Invoke(A, B)" followed by the
    /// DumpParameters output.
    /// </summary>
    private string ProcessDelegateInvoke(ImmutableArray<string> genericTypeParameters, MethodDefinition methDef, string methName)
    {
        var genericMethodTypeParameters = methDef.GetGenericParameters().Select(h => _metaReader.GetString(_metaReader.GetGenericParameter(h).Name)).ToImmutableArray();
        DisassemblingGenericContext genericMethodContext = new(genericTypeParameters, genericMethodTypeParameters);
        var methodSign = methDef.DecodeSignature(_disassembler, genericMethodContext);

        // render method signature as string
        StringBuilder sb = new(methodSign.ReturnType + " " + methName);

        // add generic parameters if needed
        if (genericMethodTypeParameters.Length > 0)
            sb.Append($"[{string.Join(", ", genericMethodTypeParameters)}]");

        // append parameters list
        sb.Append($"({string.Join(", ", methodSign.ParameterTypes)})");
        NameHelper.DumpParameters(methDef, sb, _metaReader);

        return sb.ToString();
    }

    /// <summary>
    /// Walks the base chain starting at the given handle, so a type's own name is not included. For
    /// C : B : A, with A and B defined in this module and A deriving from a referenced type X, the
    /// list is [B, A, X]. A flag is set when any name in the list matches its set, and a nil start
    /// gives an empty list with all flags false.
    /// </summary>
    private List<string> GetBaseTypesOfType(EntityHandle handle, ImmutableArray<string> genericTypeParameters, out bool isEnum, out bool isDelegate, out bool isStruct)
    {
        isEnum = false;
        isDelegate = false;
        isStruct = false;

        var baseTypes = new List<string>();
        // The loop also ends when a TypeDefinition's BaseType is nil, e.g. for an interface or a
        // root type.
        while (!handle.IsNil)
        {
            switch (handle.Kind)
            {
                // A referenced type ends the walk, because its own base lives in another assembly
                // that this reader does not cover.
                case HandleKind.TypeReference:
                    HandleBaseTypeReference(handle, ref isEnum, ref isDelegate, ref isStruct, baseTypes);
                    return baseTypes;

                case HandleKind.TypeDefinition:
                    var typeDef = HandleBaseTypeDefinition(handle, ref isEnum, ref isDelegate, ref isStruct, baseTypes);
                    handle = typeDef.BaseType; // handle parent (i.e. base) type
                    break;

                // A generic instantiation is decoded to one name and ends the walk, without
                // touching any of the kind flags.
                case HandleKind.TypeSpecification:
                    HandleBaseTypeSpecification(handle, genericTypeParameters, baseTypes);
                    return baseTypes;

                default:
                    // Any other handle kind throws InvalidOperationException.
                    throw new InvalidOperationException("Unhandled base type");
            }
        }
        return baseTypes;
    }

    private void HandleBaseTypeSpecification(EntityHandle handle, ImmutableArray<string> genericTypeParameters, List<string> baseTypes)
    {
        // concrete instantiation of a generic type
        var specDef = _metaReader.GetTypeSpecification((TypeSpecificationHandle)handle);
        // Only type-level generic parameters are supplied, since a base type cannot refer to
        // method-level ones.
        DisassemblingGenericContext genericMethodContext = new(genericTypeParameters, ImmutableArray<string>.Empty);
        string baseTypeName = specDef.DecodeSignature(_disassembler, genericMethodContext);
        baseTypes.Add(baseTypeName);
    }

    private TypeDefinition HandleBaseTypeDefinition(EntityHandle handle, ref bool isEnum, ref bool isDelegate, ref bool isStruct, List<string> baseTypes)
    {
        var typeDef = _metaReader.GetTypeDefinition((TypeDefinitionHandle)handle);
        var fullName = _metaReader.GetFullName(typeDef);
        // Each flag only moves from false to true, so a match found earlier in the chain is never
        // cleared by a later name.
        if (!isEnum && s_enumTypes.Contains(fullName))
            isEnum = true;
        if (!isDelegate && s_delegateTypes.Contains(fullName))
            isDelegate = true;
        if (!isStruct && s_structTypes.Contains(fullName))
            isStruct = true;
        baseTypes.Add(fullName);
        return typeDef;
    }

    private void HandleBaseTypeReference(EntityHandle handle, ref bool isEnum, ref bool isDelegate, ref bool isStruct, List<string> baseTypes)
    {
        var typeRef = _metaReader.GetTypeReference((TypeReferenceHandle)handle);
        var fullName = _metaReader.GetFullName(typeRef, true);
        if (!isEnum && s_enumTypes.Contains(fullName))
            isEnum = true;
        if (!isDelegate && s_delegateTypes.Contains(fullName))
            isDelegate = true;
        if (!isStruct && s_structTypes.Contains(fullName))
            isStruct = true;
        baseTypes.Add(fullName);
    }

    /// <summary>
    /// Keeps the order of the InterfaceImplementation rows and does not remove duplicates.
    /// References and definitions are added by full name; generic instantiations are decoded and
    /// converted. Handles of any other kind are skipped silently.
    /// </summary>
    private List<string> GetInterfacesOfType(TypeDefinition typeDef, ImmutableArray<string> genericTypeParameters)
    {
        List<string> implementedInterfaces = [];
        // check for implemented interfaces
        var hImplementations = typeDef.GetInterfaceImplementations();
        foreach (var interfaceImplementationHandle in hImplementations)
        {
            // interface has a handle, that can point to a type reference/specification or definition
            var interfaceImplementation = _metaReader.GetInterfaceImplementation(interfaceImplementationHandle);
            var interfaceHandle = interfaceImplementation.Interface;
            switch (interfaceHandle.Kind)
            {
                case HandleKind.TypeReference:
                    // if TypeReference the assembly was referenced
                    var interfaceRef = _metaReader.GetTypeReference((TypeReferenceHandle)interfaceHandle);
                    var interfaceName = _metaReader.GetFullName(interfaceRef, true);
                    implementedInterfaces.Add(interfaceName);
                    break;

                case HandleKind.TypeDefinition:
                    // if TypeDefinition it's our own type (not referenced) 
                    var interfaceDef = _metaReader.GetTypeDefinition((TypeDefinitionHandle)interfaceHandle);
                    var interfaceName2 = _metaReader.GetFullName(interfaceDef);
                    implementedInterfaces.Add(interfaceName2);
                    break;

                case HandleKind.TypeSpecification:
                    // for generic interfaces the type is TypeSpecification
                    var interfaceSpec = _metaReader.GetTypeSpecification((TypeSpecificationHandle)interfaceHandle);

                    // TypeSpecification will be stored in new member-/parameter-format, so interface C++ code will
                    // add 'cli::cli_ptr' to the specification type name - which is desired only for member refs
                    // so convert interface ref signature to old-format (std-style generic name)
                    DisassemblingGenericContext genericMethodContext = new(genericTypeParameters, ImmutableArray<string>.Empty);
                    string interfaceSignature = interfaceSpec.DecodeSignature(_disassembler, genericMethodContext);

                    implementedInterfaces.Add(NameHelper.ConvertMemberToOldStyle(interfaceSignature));
                    break;
            }
        }

        return implementedInterfaces;
    }

    /// <summary>
    /// Each base-type name appears in bare form and with an mscorlib or System.Runtime scope
    /// prefix, so a match works whichever form GetFullName returns. The default string comparer
    /// makes this an exact, case-sensitive comparison.
    /// </summary>
    static readonly HashSet<string> s_delegateTypes =
    [
        "System.Delegate",
        "System.MulticastDelegate",
        "[.assembly mscorlib] System.Delegate",
        "[.assembly mscorlib] System.MulticastDelegate",
        "[.assembly System.Runtime] System.Delegate",
        "[.assembly System.Runtime] System.MulticastDelegate",
    ];

    /// <summary>
    /// Membership marks a type as an enum; in ProcessClass this check wins over the delegate and
    /// struct checks.
    /// </summary>
    static readonly HashSet<string> s_enumTypes =
    [
        "System.Enum",
        "[.assembly mscorlib] System.Enum",
        "[.assembly System.Runtime] System.Enum",
    ];

    /// <summary>
    /// Membership marks a type as a struct. It is checked only after the enum and delegate flags.
    /// </summary>
    static readonly HashSet<string> s_structTypes =
    [
        "System.ValueType",
        "[.assembly mscorlib] System.ValueType",
        "[.assembly System.Runtime] System.ValueType",
    ];

    #endregion
}
