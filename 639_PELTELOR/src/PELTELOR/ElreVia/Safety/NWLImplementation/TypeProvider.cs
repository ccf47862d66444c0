using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety.NWLImplementation.SafetyNwlView;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// This class provides a shared NWL tools environment.
    /// </summary>
    [TypeGuid("{07B36CE4-E1F7-4887-BFF7-17805352BCE7}")]
    public class TypeProvider : INWLTypeProvider
    {
        /// <summary>current project handle</summary>
        private int _nProjectHandle;
        /// <summary>current program or function block being edited by user</summary>
        private Guid _guidObject;
        private IPreCompileContext _precom;
        private IPrecompileScope5 _prescope = null;
        /// <summary>
        /// Read in GetOperandDeclarationInfo but never filled in the shown code, so every lookup
        /// goes to the precompile context.
        /// </summary>
        private LDictionary<string, IIdentifierInfo[]> _cache = new LDictionary<string, IIdentifierInfo[]>();

        /// <summary>
        /// Constructor
        /// </summary>
        public TypeProvider()
        {

        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLTypeProvider.Initialize"/>
        /// </summary>
        public void Initialize(int nProjectHandle, Guid obj)
        {
            _nProjectHandle = nProjectHandle;
            _guidObject = obj;

            ISignature sig = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).FindSignature(obj, out _precom);
            if (_precom != null && sig != null)
            {
                // The scope is only made when both a signature and a precompile context were
                // found; otherwise it stays null.
                _prescope = _precom.CreatePrecompileScope((sig as ISignature).ObjectGuid) as IPrecompileScope5;
            }
        }

        /// <summary>
        /// Gets whether the En Param is the first param of IBoxTreeBox, using En or
        /// HardwiredCoil property.
        /// </summary>
        /// <param name="ibtb">ibtb</param>
        /// <returns>true, if En Param is the first param of boxtree</returns>
        private bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            // An explicit En property wins; if it is unset, a first input named "EN" counts as the
            // En parameter. Requires an IBoxTreeBox5.
            return ((ibtb as IBoxTreeBox5).En.HasValue
                ? (ibtb as IBoxTreeBox5).En.Value
                : (ibtb.InputParams.Names.Length >= 1 && ibtb.InputParams.Names[0] == "EN"));
        }

        public IIdentifierInfo[] GetOperandDeclarationInfo(IOperand iop)
        {
            IIdentifierInfo[] iinfos = null;

            // The dictionary lookup needs a non-null OperandExpr, so a null expression skips it.
            if (iop.OperandExpr != null && _cache.TryGetValue(iop.OperandExpr, out iinfos))
                return iinfos;

            string s = string.Empty;
            // Without a precompile context or with an empty object guid nothing is looked up and
            // null is returned.
            if (iop.OperandExpr != null && _precom != null && _guidObject != Guid.Empty)
            {
                if (_precom != null)
                {
                    iinfos = _precom.GetIdentifierInfo(_guidObject, iop.OperandExpr);
                }
                else if (_prescope != null)
                {
                    iinfos = _prescope.GetIdentifierInfo(iop.OperandExpr);
                }
            }

            return iinfos;
        }

        /// <summary>
        /// Returns:
        ///  true - if declared Type is BOOL
        ///  false - if declared Type is not BOOL
        ///  null - if no type information is found
        /// </summary>
        /// <param name="iop"></param>
        /// <returns></returns>
        private bool? IsBooleanFromDeclaration(IOperand iop)
        {
            IIdentifierInfo[] idInfoArray = GetOperandDeclarationInfo(iop);
            if ((idInfoArray != null) && (idInfoArray.Length > 0) && (idInfoArray[0].Type != null))
            {
                // Only the first declaration is used; BOOL and SAFEBOOL both count as boolean,
                // compared without case.
                string s = idInfoArray[0].Type.ToString().ToUpperInvariant();
                if (s == "BOOL" || s == "SAFEBOOL")
                    return true;
                else
                    return false;
            }
            else
            {
                return null;
            }
        }

        private bool? IsBooleanFromEmbedded(IOperand iop)
        {
            // type is embedded in diagram
            if (iop.Type != null)
            {
                // A blank type counts as no information (null), so a fallback mode can try the
                // declaration instead.
                string s = iop.Type.ToString().Trim().ToUpperInvariant();
                if (!string.IsNullOrEmpty(s))
                {
                    if (s == "BOOL" || s == "SAFEBOOL")
                        return true;
                    else
                        return false;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets whether the current operand is of type bool.
        /// </summary>
        /// <param name="iop">iop</param>
        /// <returns>true if operand is of type bool, else false</returns>
        public bool IsBoolean(IOperand iop, TypeHandlingMode mode)
        {
            bool? boolean = null;
            switch (mode)
            {
                case TypeHandlingMode.UseEmbeddedTypesOnly:
                    boolean = IsBooleanFromEmbedded(iop);
                    break;
                case TypeHandlingMode.UseDeclaredTypesOnly:
                    boolean = IsBooleanFromDeclaration(iop);
                    break;
                case TypeHandlingMode.UseDeclaredTypesFirstThenEmbedded:
                    boolean = IsBooleanFromDeclaration(iop);
                    if (!boolean.HasValue)
                    {
                        boolean = IsBooleanFromEmbedded(iop);
                    }
                    break;
                case TypeHandlingMode.UseEmbeddedTypesFirstThenDeclared:
                    boolean = IsBooleanFromEmbedded(iop);
                    if (!boolean.HasValue)
                    {
                        boolean = IsBooleanFromDeclaration(iop);
                    }
                    break;
                default:
                    break;
            }
            // No type information from either source counts as not boolean.
            return (boolean.HasValue && boolean.Value);
        }

        /// <summary>
        /// Gets whether the current box tree item is not wired to any boolean operand types.
        /// </summary>
        /// <param name="ibt">ibt</param>
        /// <param name="dm">display mode</param>
        /// <param name="mode">type evaluation mode</param>
        /// <param name="bFirst">directs, whether this box tree item is a child of the current tree or not</param>
        /// <returns>true if current box tree item is not wired to any boolean operand types, else false</returns>
        public bool IsPureLadder(IBoxTree ibt, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] stLegacyBranches)
        {
            // Only SZEBOX display can be pure ladder; every other mode returns false at once.
            if (dm != NWLDisplayMode.SZEBOX)
            {
                return false;
            }

            IBoxTreeDemux ibtdm = (ibt as IBoxTreeDemux);
            if (ibtdm != null)
            {
                return true;
            }

            IBoxTreeOperand ibto = (ibt as IBoxTreeOperand);
            if (ibto != null)
            {
                if (stLegacyBranches != null)
                {
                    foreach (string ss in stLegacyBranches)
                    {
                        // An operand named as a legacy branch is never pure ladder, whatever its
                        // type.
                        if (ss == ibto.Operand.OperandExpr)
                            return false;
                    }
                }
                string s = string.Empty;
                return IsBoolean(ibto.Operand, mode);
            }

            IBoxTreeAssign ibta = (ibt as IBoxTreeAssign);
            if (ibta != null)
            {
                return false;
            }

            IBoxTreeBox ibtb = (ibt as IBoxTreeBox);
            if (ibtb != null)
            {
                string s = ibtb.BoxType.ToUpperInvariant().Trim();
                IBoxTree[] itrees = ibtb.InputItemList;
                IBoxTreeBox6 ibtb6 = ibt as IBoxTreeBox6;

                // AND or OR with falling edge
                if (s == "AND" || s == "OR")
                {
                    // A falling edge on the AND or OR box itself rules out ladder display.
                    if (((ibt.Flags as IFlags2).Modifier == FlagsModifier.EdgeFalling))
                    {
                        return false;
                    }
                }
                // Unlike the check above, this compares BoxType without trimming or upper-casing,
                // so only exact "OR" or "AND" reach the per-input edge checks.
                if (ibtb6 != null && (ibtb.BoxType == "OR" || ibtb.BoxType == "AND"))
                {
                    // Eingangsflanken ausgewertet
                    for (int i = 0; i < ibtb6.InputFlags.Length; ++i)
                    {
                        if (ibtb6.InputFlags[i].Modifier == FlagsModifier.EdgeFalling)
                        {
                            return false;
                        }
                        if (ibtb6.InputFlags[i].Ftrig || ibtb6.InputFlags[i].Rtrig)
                        {
                            return false;
                        }
                    }
                }

                // A first-level OR only checks that its direct operand inputs are boolean; its
                // other inputs are not checked further.
                if (bFirst && ibtb.BoxType == "OR")
                {
                    // OR and first box tree, so all children have to be operands with boolean type
                    for (int i = 0; i < itrees.Length; ++i)
                    {
                        if (itrees[i].IsOperand() && !(IsBoolean((itrees[i] as IBoxTreeOperand).Operand, TypeHandlingMode.UseEmbeddedTypesFirstThenDeclared)))
                        {
                            return false;
                        }
                    }
                    return true;
                }


                if (s == "AND" || s == "OR")
                {
                    // not first and negated, not allowed
                    if (!bFirst && (ibt.Flags as IFlags2).Negation2)
                    {
                        return false;
                    }

                    int i = 0;
                    // A first-level AND skips its first input, which is not checked for ladder.
                    if (bFirst && s == "AND")
                    {
                        // if first and AND, we have to skip first subtree
                        i = 1;
                    }
                    for (; i < itrees.Length; ++i)
                    {
                        // demux in input item tree -> no pure ladder
                        if (itrees[i] is IBoxTreeDemux)
                        {
                            return false;
                        }

                        // if the current child is not pure ladder, not pure ladder itself
                        if (itrees[i] == null || !IsPureLadder(itrees[i], dm, TypeHandlingMode.UseEmbeddedTypesFirstThenDeclared, false, stLegacyBranches))
                        {
                            return false;
                        }

                        // if there is an demux not on first input item, not pure ladder
                        if (i > 0 && itrees[i] is IBoxTreeDemux)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
            if (ibt is IBoxTreeParallel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLTypeProvider.Wired(PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeBox, PELTELOR.ElreVia.Safety.NWLObject.NWLDisplayMode, PELTELOR.ElreVia.Safety.NWLObject.TypeHandlingMode, bool, string[])"/>
        /// </summary>
        public bool Wired(IBoxTreeBox ibtb, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches)
        {
            // A box with En as its first parameter is never drawn as wired ladder; otherwise the
            // box is checked as a first-level tree.
            return !GetEnByPropertyOrParam(ibtb) && IsPureLadder(ibtb, dm, mode, true, legacyBranches);
        }
    }
}
