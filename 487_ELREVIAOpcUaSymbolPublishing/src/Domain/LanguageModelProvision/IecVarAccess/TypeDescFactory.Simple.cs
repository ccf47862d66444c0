// Written from their callers (the rest of the partial class is in no part): the descriptions of
// enumerations, strings and simple types, one per signature, string length or type class.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
 public partial class TypeDescFactory
 {
  /// <summary>
  /// An enumeration is described by its signature, its values added as members.
  /// </summary>
  private TypeDescEnum CreateEnumTypeDesc(ICompiledType type)
  {
   ISignature sign = TopOfStack.Scope[((IUserdefType)type).SignatureId];
   TypeDescEnum desc;
   if (!_enumDescriptions.TryGetValue(sign.Id, out desc))
   {
    desc = new TypeDescEnum(sign, new TypeDescUserDefId(sign.Id, TopOfStack.ExportedTypeMemberProvider.ExportedTypeId));
    _enumDescriptions.Add(sign.Id, desc);
    AddTypeMembers((_ISignature)sign, desc, 0);
   }
   return desc;
  }

  /// <summary>
  /// Strings of one length share a description; STRING and WSTRING have a cache each.
  /// </summary>
  private TypeDescString CreateStringTypeDesc(ICompiledType type, LDictionary<int, TypeDescString> descriptions)
  {
   int size = type.Size(TopOfStack.Scope);
   TypeDescString desc;
   if (!descriptions.TryGetValue(size, out desc))
   {
    descriptions[size] = desc = new TypeDescString(type.Class, size, type.ToString());
   }
   return desc;
  }

  private TypeDescSimple CreateSimpleTypeDesc(ICompiledType type)
  {
   TypeDescSimple desc;
   if (!_simpleDescriptions.TryGetValue(type.Class, out desc))
   {
    _simpleDescriptions[type.Class] = desc = new TypeDescSimple(type.Class, type.Size(TopOfStack.Scope));
   }
   return desc;
  }
 }
}
