using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// How an operand relates to the logic around it.
    /// </summary>
    public enum Membership
    {
        /// <summary>This operand is part of a logic or.</summary>
        PartOfOr,
        /// <summary>This operand is part of a branch.</summary>
        PartOfBranch,
        /// <summary>This operand begins a new network.</summary>
        PartOfNewNetwork,
        /// <summary>This operand is/belongs to a direct assignment.</summary>
        PartOfDirectAssignment,
        /// <summary>This operand commonly participates in an And and an Or.</summary>
        PartOfCommonOr,

    };        
}
