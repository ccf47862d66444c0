/*
 * Maps each SymbolAccess value to a text naming the matching AccessRights member, such as
 * "AccessRights.AR_READ" for Read.
 */
using System;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    public static class SymbolAccessExtensions
    {
        public static string ToIecVarAccessCode(this SymbolAccess access)
        {
            // The eight listed values map one to one. Any other value, such as an integer cast to
            // SymbolAccess that matches no case, throws ArgumentException, and its message shows
            // the value through ToString.
            switch (access)
            {
                case SymbolAccess.None:
                    return "AccessRights.AR_NONE";
                case SymbolAccess.Read:
                    return "AccessRights.AR_READ";
                case SymbolAccess.Write:
                    return "AccessRights.AR_WRITE";
                case SymbolAccess.ReadWrite:
                    return "AccessRights.AR_READWRITE";
                case SymbolAccess.Execute:
                    return "AccessRights.AR_EXECUTE";
                case SymbolAccess.ReadWriteExecute:
                    return "AccessRights.AR_READWRITEEXECUTE";
                case SymbolAccess.ReadExecute:
                    return "AccessRights.AR_READEXECUTE";
                case SymbolAccess.WriteExecute:
                    return "AccessRights.AR_WRITEEXECUTE";
                default:
                    throw new ArgumentException($"{access} is not supported in IecVarAccess.");
            }
        }
    }
}
