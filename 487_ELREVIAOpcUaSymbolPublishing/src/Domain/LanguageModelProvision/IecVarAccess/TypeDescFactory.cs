/*
 * Builds and caches descriptions of IEC types for OPC UA symbol publishing by walking a compiled
 * type tree recursively from one root type. Each step reads its context from the top of a private
 * stack: the scope, the type being described and the exported-member provider. Every recursive
 * descent is therefore wrapped in a Push, a Create call and a matching Pop.
 * CreateTypeDescriptionsFromRoot seeds the stack, and CreateTypeDesc dispatches by type class into
 * creators for arrays, user-defined types, structs, POUs, methods and UA-properties types, which
 * recurse into element and member types. Creators check their dictionary first, so a shared type
 * is described once, and TypeDescriptions returns the contents of all caches together.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
 public partial class TypeDescFactory : ITypeDescFactory
 {
  //---------------[Fields]---------------
  readonly LDictionary<TypeClass, TypeDescSimple> _simpleDescriptions = new LDictionary<TypeClass, TypeDescSimple>();
  /// <summary>
  /// Keyed by signature Id alone, so one OPC UA built-in description serves every provider that
  /// exports that signature.
  /// </summary>
  readonly LDictionary<int, TypeDescOpcUaBuiltIn> _builtInDescriptions = new LDictionary<int, TypeDescOpcUaBuiltIn>();
  readonly LDictionary<int, TypeDescString> _stringDescriptions = new LDictionary<int, TypeDescString>();
  readonly LDictionary<int, TypeDescString> _wstringDescriptions = new LDictionary<int, TypeDescString>();
  readonly LDictionary<TypeDescArray.Args, TypeDescArray> _arrayDescriptions = new LDictionary<TypeDescArray.Args, TypeDescArray>();
  /// <summary>
  /// Keyed by the enclosing method signature Id plus the variable Id, because a variable-length
  /// array's layout depends on the method that declares it.
  /// </summary>
  readonly LDictionary<TypeDescVarLenArray.Args, TypeDescVarLenArray> _varLenArrayDescriptions = new LDictionary<TypeDescVarLenArray.Args, TypeDescVarLenArray>();
  /// <summary>
  /// Keyed by signature Id plus exported type Id, so the same struct exported through different
  /// providers gets separate descriptions.
  /// </summary>
  readonly LDictionary<TypeDescUserDefId, TypeDescStruct> _structDescriptions = new LDictionary<TypeDescUserDefId, TypeDescStruct>();
  readonly LDictionary<TypeDescUserDefId, TypeDescPou> _pouDescriptions = new LDictionary<TypeDescUserDefId, TypeDescPou>();
  readonly LDictionary<int, TypeDescEnum> _enumDescriptions = new LDictionary<int, TypeDescEnum>();
  /// <summary>
  /// The key's exported-type part is fixed, so there is one entry per signature regardless of
  /// provider.
  /// </summary>
  readonly LDictionary<TypeDescUserDefId, TypeDescUAProperties> _descWithUAProperties = new LDictionary<TypeDescUserDefId, TypeDescUAProperties>();  
  /// <summary>
  /// A list rather than a dictionary: every CreateMethodTypeDesc call appends a new description.
  /// </summary>
  readonly LList<TypeDescMethod> _methodDescriptions = new LList<TypeDescMethod>();

  private Guid _appGuid;
  private readonly ITypeInfo4 _typeInfo;
  private readonly IVarLenArrayTypeInfo _varLenArrayTypeInfo;
  
  /// <summary>
  /// Holds the context of the current recursion; every Create method reads TopOfStack instead of
  /// taking scope and provider as parameters.
  /// </summary>
  readonly LStack<StackElement> _stack = new LStack<StackElement>();

  //---------------[Construction]---------------
  public TypeDescFactory(Guid appGuid)
  {
   _appGuid = appGuid;
   _typeInfo = APEnvironment.LMServiceProvider.CreatorService.TypeInfo as ITypeInfo4;
   // Both fields refer to the same type-info object, viewed through two interfaces.
   _varLenArrayTypeInfo = (IVarLenArrayTypeInfo)_typeInfo;
  }

  //---------------[Operations]---------------
  public IIecVarAccessTypeDesc CreateTypeDescriptionsFromRoot(ICompiledType type, IExportedTypeMemberProvider exportedTypeMemberProv)
  {
   // Clears frames left from an earlier call. The root frame pushed below is never popped, and the
   // description caches persist across calls.
   _stack.Clear();
   var typificator = APEnvironment.LMServiceProvider.CompileService.GetTypificator(_appGuid);
   Push((IScope5)typificator.CreateGlobalScope(), type, exportedTypeMemberProv);
   return CreateTypeDesc();
  }

  /// <summary>
  /// Requires a frame on the stack, whose IecType is the type to describe.
  /// </summary>
  public TypeDescAbstract CreateTypeDesc()
  {
   var type = TopOfStack.IecType;
   TypeDescAbstract d = null;
   switch (type.Class)
   {
    case TypeClass.UserDef:
     d = CreateUserDefTypeDesc(type);
     break;
    case TypeClass.Enum:
     d = CreateEnumTypeDesc(type);
     break;
    case TypeClass.String:
     d = CreateStringTypeDesc(type, _stringDescriptions);
     break;
    case TypeClass.WString:
     d = CreateStringTypeDesc(type, _wstringDescriptions);
     break;
    case TypeClass.Array:
     d = CreateArrayTypeDesc(type);
     break;
    // Reference types produce null. Callers treat null as "not describable": arrays return null,
    // and members with a null type are skipped.
    case TypeClass.Reference:
     break;
    default:
     d = CreateSimpleTypeDesc(type);
     break;
   }
   return d;
  }

  private TypeDescArray CreateArrayTypeDesc(ICompiledType type)
  {
   _IArrayType array = (_IArrayType)type;
   //Dimensions only up to 3
   if (array.Dimensions.Length > 3)
   {
    return null;
   }
   // The element type inherits the array's scope and provider; the frame is popped before
   // TopOfStack is read again below.
   Push(TopOfStack.Scope, array._Base, TopOfStack.ExportedTypeMemberProvider);
   TypeDescAbstract baseTypeDesc = CreateTypeDesc();
   Pop();
   if (baseTypeDesc == null)
   {
    return null;
   }

   // The cache key includes the element description, so arrays of the same shape but different
   // element types are kept apart.
   TypeDescArray.Args arrayAndElementTypesId = TypeDescArray.Args.FromArrayType(baseTypeDesc, array, TopOfStack.Scope);
   TypeDescArray f;
   if (! _arrayDescriptions.TryGetValue(arrayAndElementTypesId, out f))
   {
    int totalSize = type.Size(TopOfStack.Scope);
    // Client size is element client size times the product of all lengths. For example, a 4-byte
    // element in a 2x3 array gives 4*6 = 24. Aggregate needs at least one length.
    int clientTypesize = baseTypeDesc.ClientTypeSize * arrayAndElementTypesId.Lengths.Aggregate((v1,v2) => v1*v2);
    _arrayDescriptions[arrayAndElementTypesId] = f = new TypeDescArray(baseTypeDesc, totalSize, clientTypesize, arrayAndElementTypesId);
   }
   return f;
  }

  private TypeDescVarLenArray CreateVarLenArrayTypeDesc(_IVariable var, ICompiledType type)
  {
   // The current scope's method signature identifies the method that declares this variable.
   ISignature function = TopOfStack.Scope.MethodSignature;
   TypeDescVarLenArray.Args varLenArrayId = new TypeDescVarLenArray.Args(function.Id, var.Id);

   TypeDescVarLenArray f;
   if (!_varLenArrayDescriptions.TryGetValue(varLenArrayId, out f))
   {
    int dimensions = _varLenArrayTypeInfo.GetDimensions(var);

    // Too many dimensions returns null before anything is cached, so the check repeats on every
    // request.
    if (dimensions > 3)
    {
     return null;
    }

    var pointer = (_IPointerType)type;
    Push(TopOfStack.Scope, pointer._Base, TopOfStack.ExportedTypeMemberProvider);
    TypeDescAbstract baseTypeDesc = CreateTypeDesc();
    Pop();
    if (baseTypeDesc == null)
    {
     return null;
    }

    // The dimension-info variable is a companion of the array variable inside the same method; its
    // offset is stored in the description.
    var infovar = _varLenArrayTypeInfo.GetDimensionInfoVariable(function, var);
    ICompiledType infoVarType = infovar.CompiledType.BaseType;

    ISignature infoVarTypeSignature;
    // The boolean result is not used; only the out signature feeds the provider below.
    IecLanguageModelService.Instance.IsUserDefType(infoVarType, TopOfStack.Scope, out infoVarTypeSignature);

    // All members of the info type are exported read-only.
    AllTypeMembersExportedProvider infoVarExpProv = new AllTypeMembersExportedProvider(infoVarTypeSignature, SymbolAccess.AccessRead);

    Push(TopOfStack.Scope, infoVarType, infoVarExpProv);
    TypeDescAbstract infoVarTypeDesc = CreateTypeDesc();
    Pop();

    _varLenArrayDescriptions[varLenArrayId] = f = new TypeDescVarLenArray(baseTypeDesc, infoVarTypeDesc, infovar.DataLocation.Offset, dimensions, varLenArrayId);
   }
   return f;
  }

  private TypeDescAbstract CreateUserDefTypeDesc(IType type)
  {
   IScope scope = TopOfStack.Scope;
   IUserdefType2 userdefType = (IUserdefType2)type;

   // The user-defined signature is resolved through the current frame's scope.
   ISignature sign = scope[userdefType.SignatureId];
   // Check order matters: interfaces are dropped first, then OPC UA built-ins, then UA-properties
   // types and structs; anything else is treated as a POU.
   if (IsInterface(sign))
    return null;
   if(IsBuiltInOpcUaType(sign))
   {
    return CreateOpcUaBuiltInTypeDesc(sign);
   }
   if (VariableWithUAPropertiesSupport.Instance.IsIecTypeWithUAPropertiesSupport(sign))
   {
    return CreateUAPropertiesTypeDesc(sign);
   }
   if (sign.POUType == Operator.STRUCT)
   {
    return CreateStructTypeDesc(sign);
   }
   return CreatePouTypeDesc(sign);
  }

  private static bool IsBuiltInOpcUaType(ISignature typeSign)
  {
   // Only structs or templates that come from a library are candidates.
   if ((typeSign.POUType == Operator.STRUCT || typeSign.GetFlag(SignatureFlag.SIG_FLAG_TEMPLATE))
    && !string.IsNullOrEmpty(typeSign.LibraryPath))
   {
    var libMan = (ILibraryLoader3)APEnvironment.LibraryLoader;
    string libName, version, vendor;
    // The version is ignored. Name and vendor are compared, ignoring case, against a fixed library
    // pattern.
    if (libMan.ParseDisplayName(typeSign.LibraryPath, out libName, out version, out vendor)
     && ("CmpOPCUAStack Interfaces, * (System)".Equals(libName + ", * (" + vendor + ")", StringComparison.InvariantCultureIgnoreCase)))
    {
     return true;
    }
   }
   return false;
  }

  private static bool IsInterface(ISignature sign)
  {
   // Virtual signatures are excluded together with interfaces.
   return sign.POUType == Operator.INTERFACE || sign.GetFlag(SignatureFlag.SIG_FLAG_VIRTUAL);
  }

  private TypeDescStruct CreateStructTypeDesc(ISignature sign)
  {
   IExportedTypeMemberProvider prov = TopOfStack.ExportedTypeMemberProvider;
   TypeDescUserDefId typeDescUserDefId = new TypeDescUserDefId(sign.Id, prov.ExportedTypeId);

   TypeDescStruct type2;
   if (!_structDescriptions.TryGetValue(typeDescUserDefId, out type2))
   {
    string name1 = prov.ExportedTypeName;
    int num = prov.ExportedTypeSize;
    // Stores both the IEC size from the signature and the client size from the provider, plus the
    // union flag, which later forces client offsets to -1.
    type2 = new TypeDescStruct(name1, sign.Size, num, sign.GetFlag(SignatureFlag.SIG_FLAG_S_PACK_UNION), typeDescUserDefId);
    AddTypeMembers((_ISignature)sign, type2, 0);
    _structDescriptions.Add(typeDescUserDefId, type2);
   }
   return type2;
  }

  public TypeDescPou CreatePouTypeDesc(ISignature sign)
  {
   TypeDescUserDefId typeDescUserDefId = new TypeDescUserDefId(sign.Id, TopOfStack.ExportedTypeMemberProvider.ExportedTypeId);

   TypeDescPou type2;
   if (!_pouDescriptions.TryGetValue(typeDescUserDefId, out type2))
   {
    // The POU is registered before its members are walked, so a member that refers back to the
    // same POU finds the cached entry.
    type2 = new TypeDescPou(TopOfStack.ExportedTypeMemberProvider.ExportedTypeName, sign, typeDescUserDefId);
    _pouDescriptions.Add(typeDescUserDefId, type2);
    AddTypeMembers((_ISignature)sign, type2, 0);
    AddTypeMethodMembers(sign, type2);
   }
   return type2;
  }

  int AddTypeMembers(_ISignature sign, TypeDescUserDef typeDesc, int memberIdx)
  {
   // Members are resolved in the signature's own local scope, built on the caller's scope.
   IScope5 scope = TopOfStack.Scope.CreateLocalScope(sign);
   if (sign.BaseExpression != null)
   {
    // Only the first signature found for the base expression is used.
    var baseSign = scope.FindSignature(sign.BaseExpression)[0] as _ISignature;
    if (baseSign != null)
    {
     // Pushes the derived scope so the base signature's local scope is built on top of it. Base
     // members are added first and receive the lowest indices.
     Push(scope, TopOfStack.IecType, TopOfStack.ExportedTypeMemberProvider);
     memberIdx = AddTypeMembers(baseSign, typeDesc, memberIdx);
     Pop();
    }
   }
   foreach (_IVariable variable in sign.AllVariables)
   {
    // Property variables are skipped; the provider decides export and supplies the provider used
    // for the member's type.
    if (!variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && TopOfStack.ExportedTypeMemberProvider.IsExported(variable, scope, out var provForVarType))
    {
     TypeDescAbstract memberTypeDesc = CreateTypeDescForMember(typeDesc, scope, variable, provForVarType);
     if (memberTypeDesc != null)
     {
      // The index advances only for members with a type description. For example, a base with two
      // members takes 0 and 1, and derived members start at 2.
      TypeDescMember typeDescMember = CreateMemberDesc(variable, memberIdx++, typeDesc, memberTypeDesc);

      if (typeDescMember != null)
       typeDesc.AddMember(typeDescMember);
     }
    }
   }
   return memberIdx;
  }

  TypeDescAbstract CreateTypeDescForMember(TypeDescUserDef typeDesc, IScope5 signScope, _IVariable variable, IExportedTypeMemberProvider provForVarType)
  {
   // The member type comes from the owning description, which lets each kind of owner decide how a
   // member type is resolved.
   ICompiledType type = typeDesc.GetMemberType(variable);
   Push(signScope, type, provForVarType);

   TypeDescAbstract t;
   if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY))
   {
    t = CreateVarLenArrayTypeDesc(variable, TopOfStack.IecType);
   }
   else
   {
    t = CreateTypeDesc();
   }

   Pop();
   return t;
  }

  private TypeDescAbstract CreateUAPropertiesTypeDesc(ISignature dataWithMetaTypeSign)
  {
   // The key has a fixed exported-type part; see the field.
   TypeDescUserDefId typeDescUserDefId = new TypeDescUserDefId(dataWithMetaTypeSign.Id, string.Empty);
   TypeDescUAProperties typeDesc;
   if (!_descWithUAProperties.TryGetValue(typeDescUserDefId, out typeDesc))
   {
    IScope5 scopeOfValue = TopOfStack.Scope.CreateLocalScope(dataWithMetaTypeSign);
    IExportedTypeMemberWithUAPropertiesProvider prov = TopOfStack.ExportedTypeMemberProvider as IExportedTypeMemberWithUAPropertiesProvider;
    IExportedTypeMemberProvider forValueType = prov?.ProviderForValueType(scopeOfValue);
    IVariable varOfValue = prov?.IecVariableOfValue();
    IVariable varOfProperties = prov?.IecVariableOfProperties();
    // Returns null without caching when the provider does not offer both the value and the
    // properties variable.
    if (varOfValue == null || varOfProperties == null)
    {
     return null;
    }
    Push(scopeOfValue, varOfValue.CompiledType, forValueType);
    TypeDescAbstract typeDescAbstract = CreateTypeDesc();
    Pop();
    typeDesc = new TypeDescUAProperties(dataWithMetaTypeSign.OrgName, typeDescUserDefId, typeDescAbstract, varOfValue.DataLocation.Offset, varOfProperties.DataLocation.Offset);
    // Properties members are added only if the properties variable has a user-defined type. They
    // use the properties provider and start at index 0.
    IExportedTypeMemberProvider typeMemberProviderProperties = prov.ProviderForPropertiesType(scopeOfValue);
    if (IecLanguageModelService.Instance.IsUserDefType(varOfProperties, TopOfStack.Scope, out ISignature signOfProperties))
    {
     Push(scopeOfValue, varOfProperties.CompiledType, typeMemberProviderProperties);
     AddTypeMembers(signOfProperties as _ISignature, typeDesc, 0);
     Pop();
    }
    _descWithUAProperties.Add(typeDescUserDefId, typeDesc);
   }
   return typeDesc;
  }

  private void AddTypeMethodMembers(ISignature sign, TypeDescPou typeDescPou)
  {
   // Method indices continue after the data members already added.
   int memberIdx = typeDescPou.Members.Count();
   foreach (ISignature subSign in sign.SubSignatures)
   {
    if (TopOfStack.ExportedTypeMemberProvider.IsMethodExported(subSign, out var provForMethod))
    {
     // The scope is built from the defining POU, not from the method. The frame has no IecType
     // because only the method's own members are described.
     IScope5 scopeForMethod = TopOfStack.Scope.CreateLocalScope(sign);
     Push(scopeForMethod, null, provForMethod);
     // Methods have offset 0, client offset -1 and execute access.
     TypeDescMember typeDescMethod = new TypeDescMember(subSign.OrgName, 0, -1, SymbolAccess.Exec) {
      TypeDesc = CreateMethodTypeDesc(subSign, typeDescPou),
      NodeFlag = "SymbolicVarsBase.NodeFlags.LTNF_VAR_EXEC",
      DeclarationIndex = memberIdx++ };
     typeDescPou.AddMember(typeDescMethod);
     Pop();
    }
   }
  }

  private TypeDescAbstract CreateOpcUaBuiltInTypeDesc(ISignature typeSign)
  {
   TypeDescOpcUaBuiltIn builtInType;
   if (!_builtInDescriptions.TryGetValue(typeSign.Id, out builtInType))
   {
    // Drops the fixed prefix by length. For example, "OpcUa_NodeId" becomes "NodeId".
    string name = typeSign.OrgName.Substring("OpcUa_".Length);
    int size = typeSign.Size;
    builtInType = new TypeDescOpcUaBuiltIn(name, size);
    _builtInDescriptions.Add(typeSign.Id, builtInType);
   }
   return builtInType;
  }

  private TypeDescAbstract CreateMethodTypeDesc(ISignature method, TypeDescPou definingSign)
  {
   // Without a library path the suffix is "Pou.Method", for example "Motor.Start". With a library
   // path it is prefixed by that library's namespace for the application.
   string suffix = string.IsNullOrEmpty(method.LibraryPath) ? definingSign.Name + "." + method.Name
    : IecLanguageModelService.Instance.NamespaceFor(method.LibraryPath, _appGuid) + "." + definingSign.Name + "." + method.Name;
   TypeDescUserDefId id = new TypeDescUserDefId(method.Id, TopOfStack.ExportedTypeMemberProvider.ExportedTypeId);
   TypeDescMethod typeDesc = new TypeDescMethod(method, definingSign, id, suffix);
   AddTypeMembers((_ISignature)method, typeDesc, 0);
   _methodDescriptions.Add(typeDesc);
   return typeDesc;
  }

  private TypeDescMember CreateMemberDesc(_IVariable variable, int memberIdx, TypeDescUserDef typeDesc, TypeDescAbstract memberTypeDesc)
  {
   IExportedTypeMemberProvider provider = TopOfStack.ExportedTypeMemberProvider;
   string name = provider.ExportedNameFor(variable);
   SymbolAccess symbolAccess = provider.GetSymbolAccessOf(variable);
   int memoryOffset = typeDesc.GetMemoryOffset(variable);
   int clientMemoryOffset = provider.GetClientMemoryOffset(variable);
   // Union members overlap in memory, so they get no client offset.
   if (typeDesc.IsUnion)
    clientMemoryOffset = -1;
   TypeDescMember typeDescMember = new TypeDescMember(name, memoryOffset, clientMemoryOffset, symbolAccess) {
      TypeDesc = memberTypeDesc,
      DeclarationIndex = memberIdx,
      NodeFlag = VarFlagToNodeFlag(variable.Flags),
      Initial = IecLanguageModelService.Instance.InitialValueLiteralToString(variable.Initial)
   };
   return typeDescMember;
  }

  private string VarFlagToNodeFlag(VarFlag varFlag)
  {
   // Checks run in this order and the first set flag wins: input, output, in-out, var. For
   // example, INPUT together with VAR yields the input flag.
   if ((varFlag & VarFlag.VAR_FLAG_INPUT) != 0)
    return "SymbolicVarsBase.NodeFlags.LTNF_VAR_INPUT";
   if ((varFlag & VarFlag.VAR_FLAG_OUTPUT) != 0)
    return "SymbolicVarsBase.NodeFlags.LTNF_VAR_OUTPUT";
   if ((varFlag & VarFlag.VAR_FLAG_IN_OUT) != 0)
    return "SymbolicVarsBase.NodeFlags.LTNF_VAR_IN_OUT";
   if ((varFlag & VarFlag.VAR_FLAG_VAR) != 0)
    return "SymbolicVarsBase.NodeFlags.LTNF_VAR";
   return "SymbolicVarsBase.NodeFlags.LTNF_VAR_NONE";
  }

  //---------------[Properties]---------------
  public IEnumerable<IIecVarAccessTypeDesc> TypeDescriptions
  {
   get
   {
    // Groups are concatenated in a fixed order: simple, strings, wstrings, structs, enums, arrays,
    // variable-length arrays, POUs, methods, built-ins, UA properties.
    return _simpleDescriptions.Values
        .Concat<IIecVarAccessTypeDesc>(_stringDescriptions.Values)
        .Concat(_wstringDescriptions.Values)
        .Concat(_structDescriptions.Values)
        .Concat(_enumDescriptions.Values)
        .Concat(_arrayDescriptions.Values)
        .Concat(_varLenArrayDescriptions.Values)
        .Concat(_pouDescriptions.Values)
        .Concat(_methodDescriptions)        
        .Concat(_builtInDescriptions.Values)
        .Concat(_descWithUAProperties.Values);
   }
  }

  //---------------[helper]---------------
  internal struct StackElement
  {
   /// <summary>
   /// Scope used to resolve signatures and create local scopes for the current type.
   /// </summary>
   internal IScope5 Scope;
   internal ICompiledType IecType;
   internal IExportedTypeMemberProvider ExportedTypeMemberProvider;
  }

  private StackElement TopOfStack
  {
   get { return _stack.Peek(); }
  }

  /// <summary>
  /// Each Push must be matched by Pop after the nested Create call returns, so the caller's frame
  /// is on top again.
  /// </summary>
  private void Push(IScope5 scope, ICompiledType type, IExportedTypeMemberProvider exportedTypeMemberProv)
  {
   StackElement e = new StackElement();
   e.Scope = scope;
   e.IecType = type;
   e.ExportedTypeMemberProvider = exportedTypeMemberProv;
   _stack.Push(e);
  }

  private void Pop()
  {
   _stack.Pop();
  }
 }
}
