// Stand-in for the PLCopenXML plug-in's conflict answer (namespace PELTELOR.ElreVia.PLCopenXML), which the script
// engine contracts (part 409) name and no part declares; 370, the PLCopenXML plug-in that uses it, is out.
// Members and order as 370's callers use them (its drop-down index is the value: Replace, Copy, Skip).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PLCopenXML
{
   public enum ConflictResolve
   {
      [ReleasedEnumMember]
      Replace,
      [ReleasedEnumMember]
      Copy,
      [ReleasedEnumMember]
      Skip,
      [ReleasedEnumMember]
      CreateNewName
   }
}
