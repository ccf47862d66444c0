// The codes the safety checker reads from a safety object's code, in the values the safety code writer (639)
// gives them: type classes are the code format's base types, scopes and modifiers the bit fields of a
// declaration entry, object types the type byte of the object properties, section tags the top byte of a
// section's first dword.
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
   internal enum TypeClass
   {
      BOOL = 0x00,
      SAFEBOOL = 0x01,
      BYTE = 0x60,
      SAFEBYTE = 0x61,
      WORD = 0x80,
      SAFEWORD = 0x81,
      INT = 0x90,
      SAFEINT = 0x91,
      DWORD = 0xA0,
      SAFEDWORD = 0xA1,
      TIME = 0xA4,
      SAFETIME = 0xA5,
      DINT = 0xB2,
      SAFEDINT = 0xB3,
      // The type of a user-defined (function block) instance and of a name no declaration resolves.
      UserdefType = 0xFD,
      UnresolvedVarRef = 0xFE,
   }

   internal enum ScopeBase : uint
   {
      VAR_STATIC = 0x01200000,
      VAR_GLOBAL = 0x09A00000,
      VAR_GLOBAL_OUTSIGN = 0x0DA00000,
      VAR_EXTERNAL = 0x02200000,
      VAR = 0x03200000,
      VAR_INPUT = 0x03400000,
      VAR_OUTPUT = 0x03600000,
      VAR_IN_OUT = 0x03800000,
      VAR_SUB = 0x04200000,
   }

   /// <summary>The three modifier bits (18 to 20) of a scope, numbered on from the code format's IOOUT.</summary>
   internal enum ScopeModifier : uint
   {
      NORMAL = 0x00040000,
      CONSTANT = 0x00080000,
      IOIN = 0x000C0000,
      IOOUT = 0x00100000,
      IOAPI = 0x00140000,
      SYSONLY = 0x00180000,
   }

   internal enum SafetyObjectType
   {
      Task = 0x01,
      GVL = 0x02,
      Program = 0x03,
      FunctionBlock = 0x04,
      Action = 0x05,
      Method = 0x06,
      App = 0x10,
      Mapping = 0x12,
      Config = 0x13,
      // No type read yet.
      MASK = 0xFF,
   }

   internal enum CodeSectionTags : uint
   {
      ObjectHeader = 0x01000000,
      MetaStringTable = 0x03000000,
      ContentStringTable = 0x10000000,
      ValueTable = 0x12000000,
      TaskParams = 0x14000000,
      DeclarationTable = 0x15000000,
      ModPreCode = 0x23000000,
      ModTaskCode = 0x24000000,
      ModPostCode = 0x25000000,
      InstCallCode = 0x26000000,
      AppParams = 0x30000000,
      // Matches no section: reads only what follows as excess.
      MASK = 0xFF000000,
   }
}
