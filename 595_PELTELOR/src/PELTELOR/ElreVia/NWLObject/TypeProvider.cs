/*
 * Decides whether operands are Boolean and whether a box tree can be drawn as pure ladder logic,
 * using either the type embedded in the operand or its declaration looked up through the
 * precompile context. Initialize must run first so the object Guid and precompile context are
 * known; without them, declaration lookups yield nothing and count as non-Boolean. IsPureLadder
 * walks the tree recursively, and Wired adds a check for an enable input on the top box.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{476E7A2E-5867-46DF-86B3-C12A944BCDDC}")]
    public class TypeProvider : INWLTypeProvider
    {
        private int _nProjectHandle;
        private Guid _guidObject;
        private IPreCompileContext _precom;
        private IPrecompileScope5 _prescope;
        /// <summary>
        /// Looked up by operand expression before the precompile context is asked.
        /// </summary>
        private LDictionary<string, IIdentifierInfo[]> _cache = new LDictionary<string, IIdentifierInfo[]>();
        public TypeProvider()
        {
        }

        #region INWLTypeProvider Members
        /// <summary>
        /// The precompile scope is created only when both a signature and a context are found;
        /// otherwise it stays null.
        /// </summary>
        public void Initialize(int nProjectHandle, Guid obj)
        {
            _nProjectHandle = nProjectHandle;
            _guidObject = obj;
            ISignature sig = APEnvironment.LanguageModelMgr.FindSignature(obj, out _precom);
            if ((_precom != null) && (sig != null))
            {
                _prescope = _precom.CreatePrecompileScope(sig.ObjectGuid) as IPrecompileScope5;
            }
        }

        /// <summary>
        /// An explicit En value on the box wins; otherwise a first input parameter named exactly EN
        /// counts as enabled.
        /// </summary>
        private bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            if ((ibtb as IBoxTreeBox5).En.HasValue)
            {
                return (ibtb as IBoxTreeBox5).En.Value;
            }

            string[] stParams = ibtb.InputParams.Names;
            if (stParams.Length >= 1 && stParams[0] == "EN")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null expression gives an empty array, and a cache hit is returned as is. Otherwise the
        /// result comes from the precompile context, or is null when there is no context or the
        /// object Guid is empty.
        /// </summary>
        public IIdentifierInfo[] GetOperandDeclarationInfo(IOperand iop)
        {
            IIdentifierInfo[] iiis = null;
            if (iop.OperandExpr == null)
            {
                return new IIdentifierInfo[0];
            }

            if (_cache.TryGetValue(iop.OperandExpr, out iiis))
            {
                return iiis;
            } 
            else
            {
                if (_precom != null && _guidObject != Guid.Empty)
                {
                    iiis = _precom.GetIdentifierInfo(_guidObject, iop.OperandExpr);
                }
            }

            return iiis;
        }

        /// <summary>
        /// Uses only the first declaration's type, upper-cased: BOOL or SAFEBOOL give true, any
        /// other type gives false, and no info or no type gives null.
        /// </summary>
        private bool? IsBooleanFromDeclaration(IOperand iop)
        {
            IIdentifierInfo[] iiis = GetOperandDeclarationInfo(iop);
            if (iiis != null && iiis.Length != 0 && iiis[0].Type != null)
            {
                string st = iiis[0].Type.ToString().ToUpperInvariant();
                if (st == "BOOL" || st == "SAFEBOOL")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Trims and upper-cases the embedded type; a null or blank type gives null, so a caller
        /// can fall back to the declaration.
        /// </summary>
        private bool? IsBooleanFromEmbedded(IOperand iop)
        {
            if (iop.Type != null)
            {
                string stType = iop.Type.Trim().ToUpperInvariant();
                if (!String.IsNullOrEmpty(stType))
                {
                    if (stType == "BOOL" || stType == "SAFEBOOL")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The Prefer modes consult the second source only when the first returns null. An unknown
        /// result and any unlisted mode both end as false, e.g. PreferEmbedded with a blank type
        /// and no declaration gives false.
        /// </summary>
        public bool IsBoolean(IOperand iop, TypeHandlingMode mode)
        {
            bool result;
            bool? known = null;

            switch (mode)
            {
                case TypeHandlingMode.Embedded:
                    known = IsBooleanFromEmbedded(iop);
                    break;
                case TypeHandlingMode.Declaration:
                    known = IsBooleanFromDeclaration(iop);
                    break;
                case TypeHandlingMode.PreferDeclaration:
                    known = IsBooleanFromDeclaration(iop);
                    if (!known.HasValue)
                    {
                        known = IsBooleanFromEmbedded(iop);
                    }
                    break;
                case TypeHandlingMode.PreferEmbedded:
                    known = IsBooleanFromEmbedded(iop);
                    if (!known.HasValue)
                    {
                        known = IsBooleanFromDeclaration(iop);
                    }
                    break;
            }
            result = known.HasValue && known.Value;
            return result;
        }

        /// <summary>
        /// Only LD display mode can be pure ladder. Demux and parallel nodes pass, assignments
        /// fail, and an operand passes when it is Boolean and not among the legacy branch IDs.
        /// </summary>
        public bool IsPureLadder(IBoxTree ibt, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] stLegacyBranches)
        {
            IBoxTreeBox ibtb;

            if (dm != NWLDisplayMode.LD)
            {
                return false;
            }
            if (ibt is IBoxTreeDemux)
            {
                return true;
            }
            else if (ibt is IBoxTreeOperand)
            {
                IBoxTreeOperand ibto;

                ibto = ibt as IBoxTreeOperand;
                if (stLegacyBranches != null)
                {
                    foreach (string stID in stLegacyBranches)
                    {
                        if (stID == ibto.Operand.OperandExpr)
                        {
                            return false;
                        }
                    }
                }

                return IsBoolean(ibto.Operand, mode);
            }
            else if (ibt is IBoxTreeAssign)
            {
                return false;
            }
            else if ((ibtb = ibt as IBoxTreeBox) != null)
            {
                string stBoxType;
                IBoxTree[] abtInput;
                IBoxTreeBox6 ibtbl;

                stBoxType = ibtb.BoxType.ToUpperInvariant().Trim();
                abtInput = ibtb.InputItemList;
                ibtbl = ibt as IBoxTreeBox6;

                // A negated AND or OR output disqualifies the tree, as do negated or
                // edge-triggered inputs in the checks just below.
                if (stBoxType == "AND" || stBoxType == "OR")
                {
                    if ((((IBoxTree)ibtb).Flags as IFlags2).Modifier == FlagsModifier.Negation)
                    {
                        return false;
                    }
                }

                // Compares the raw BoxType, so only the exact spellings OR and AND reach the input
                // flag checks.
                if (ibtbl != null)
                {
                    if (ibtb.BoxType == "OR" || ibtb.BoxType == "AND")
                    {
                        for (int i = 0; i < ibtbl.InputFlags.Length; i++)
                        {
                            if (ibtbl.InputFlags[i].Modifier == FlagsModifier.Negation)
                            {
                                return false;
                            }
                            if (ibtbl.InputFlags[i].Ftrig || ibtbl.InputFlags[i].Rtrig)
                            {
                                return false;
                            }
                        }
                    }
                }

                // For the top OR box, only operand inputs are checked, each for Boolean type with
                // PreferEmbedded; non-operand inputs are accepted without recursion.
                if (bFirst && ibtb.BoxType == "OR")
                {
                    for (int i = 0; i < abtInput.Length; i++)
                    {
                        if (abtInput[i].IsOperand() && !IsBoolean((abtInput[i] as IBoxTreeOperand).Operand, TypeHandlingMode.PreferEmbedded))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else if (stBoxType == "AND" || stBoxType == "OR")
                {
                    int iStart = 0;
                    if (!bFirst && (((IBoxTree)ibtb).Flags as IFlags2).Negation2)
                    {
                        return false;
                    }
                    // At the top of an AND chain the first input is skipped; e.g. with three
                    // inputs, only indices 1 and 2 are checked.
                    if (bFirst && stBoxType == "AND")
                    {
                        iStart = 1;
                    }
                    for (int i = iStart; i < abtInput.Length; i++)
                    {
                        if (abtInput[i] is IBoxTreeDemux)
                        {
                            return false;
                        }
                        // Inputs are checked recursively as non-top nodes with PreferEmbedded,
                        // whatever mode the caller passed.
                        if (abtInput[i] == null || !IsPureLadder(abtInput[i], dm, TypeHandlingMode.PreferEmbedded, false, stLegacyBranches))
                        {
                            return false;
                        }
                        if (i > 0 && abtInput[i] is IBoxTreeDemux)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            // A box of any other type falls through to here and yields false unless it is also a
            // parallel node.
            if (ibt is IBoxTreeParallel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A box with an enable input is never wired; otherwise the box is checked as the top of a
        /// pure ladder tree.
        /// </summary>
        public bool Wired(IBoxTreeBox ibtb, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches)
        {
            if (GetEnByPropertyOrParam(ibtb))
            {
                return false;
            }
            return IsPureLadder(ibtb, dm, mode, true, legacyBranches);
        }
        #endregion
    }
}
