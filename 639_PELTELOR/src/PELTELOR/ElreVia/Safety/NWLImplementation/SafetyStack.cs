/*
 * StackPositionManager hands out one (network, stack slot) pair per AddStackPos call, numbering
 * slots from 0 within the current network. It also keeps several lookup tables so that a box or an
 * expression can later be resolved to the same pair. A box that reads an operand gets the
 * operand's position copied under the box id through StoreInputExpression and AddExprStackPos.
 * That copy only happens if AddStackPos already ran for the operand's own id and expression, so
 * the order of calls matters. The three visitor classes walk a box tree recursively through their
 * inputs: one adds sub-declarations to a caller-owned list, one adds names to a string table, and
 * one adds constants to a value table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.Safety.CppCodeObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Targetsettings;
using PELTELOR.ElreVia.Safety.SafetyToolboxObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Every stored position is a tuple whose Item1 is the network index and whose Item2 is the
    /// stack slot inside that network.
    /// </summary>
    [TypeGuid("{D1853238-EE0B-4BC3-8A1B-0680E199D931}"), StorageVersion("3.5.7.0")]
    public class StackPositionManager : GenericObject2
    {
        /// <summary>
        /// Position per ui id; the first position recorded for an id is kept and later calls never
        /// overwrite it.
        /// </summary>
        Dictionary<long, Tuple<int, int>> _dictUiIdToStackPos = new Dictionary<long, Tuple<int, int>>();
        /// <summary>
        /// Positions copied under (lowercased operand expression, box id), taken from
        /// _dictOpExprToStackPos entries of the operand's own id.
        /// </summary>
        Dictionary<Tuple<string, long>, Tuple<int, int>> _dictBoxExprToStackPos = new Dictionary<Tuple<string, long>, Tuple<int, int>>();
        /// <summary>
        /// Position per (lowercased operator expression, id) as registered by AddStackPos; this is
        /// the source that AddExprStackPos copies from.
        /// </summary>
        Dictionary<Tuple<string, long>, Tuple<int, int>> _dictOpExprToStackPos = new Dictionary<Tuple<string, long>, Tuple<int, int>>();
        /// <summary>
        /// Network recorded for every id seen by any Store/Add method; CheckIfSameNetwork compares
        /// ids through this map only.
        /// </summary>
        Dictionary<long, int> _dictUiIdToNetworkIndex = new Dictionary<long, int>();

        int _currentNetwork = 0;
        /// <summary>
        /// Next free slot: it is reset to 0 when the network changes and incremented once per
        /// AddStackPos.
        /// </summary>
        int _currentStackPos = 0;

        public StackPositionManager()
        {
        }

        /// <summary>
        /// Resets every table and both counters, so the next pass starts again at network 0, slot
        /// 0.
        /// </summary>
        public void Clear()
        {
            _dictUiIdToStackPos.Clear();
            _dictBoxExprToStackPos.Clear();
            _dictOpExprToStackPos.Clear();
            _dictUiIdToNetworkIndex.Clear();
            _currentNetwork = 0;
            _currentStackPos = 0;
        }

        /// <summary>
        /// The clone gets its own dictionaries and the same counters, so it continues numbering
        /// from the same network and slot as the source.
        /// </summary>
        public override object Clone()
        {
            StackPositionManager spm = new StackPositionManager();
            foreach (var kvp in _dictUiIdToStackPos)
                spm._dictUiIdToStackPos.Add(kvp.Key, new Tuple<int, int>(kvp.Value.Item1, kvp.Value.Item2));
            foreach (var kvp in _dictBoxExprToStackPos)
                spm._dictBoxExprToStackPos.Add(new Tuple<string, long>(kvp.Key.Item1, kvp.Key.Item2), new Tuple<int, int>(kvp.Value.Item1, kvp.Value.Item2));
            foreach (var kvp in _dictOpExprToStackPos)
                spm._dictOpExprToStackPos.Add(new Tuple<string, long>(kvp.Key.Item1, kvp.Key.Item2), new Tuple<int, int>(kvp.Value.Item1, kvp.Value.Item2));
            foreach (var kvp in _dictUiIdToNetworkIndex)
                spm._dictUiIdToNetworkIndex.Add(kvp.Key, kvp.Value);

            spm._currentNetwork = _currentNetwork;
            spm._currentStackPos = _currentStackPos;

            return spm;
        }

        public int CurrentNetwork
        {
            get { return _currentNetwork; }
            // The slot counter restarts only on an actual change: at network 2, slot 5, setting 2
            // again keeps slot 5, while setting 3 gives slot 0.
            set
            {
                if (_currentNetwork != value)
                {
                    _currentNetwork = value;
                    _currentStackPos = 0;
                }
            }
        }

        /// <summary>
        /// Operand inputs link the box to the operand's stored position; any other input only
        /// records which network the box belongs to.
        /// </summary>
        internal void StoreInputExpression(IBoxTree input, IBoxTreeBox ibtb)
        {
            if (input is IBoxTreeOperand)
            {
                // one time for each box
                IBoxTreeOperand ibto = input as IBoxTreeOperand;
                // The box id is used as the key, so each box gets at most one copy per operand
                // expression.
                AddExprStackPos(ibtb.Id, ibto);
            }
            else
            {
                if (!_dictUiIdToNetworkIndex.ContainsKey(ibtb.Id))
                    _dictUiIdToNetworkIndex.Add(ibtb.Id, _currentNetwork);
            }
        }

        /// <summary>
        /// Each call uses exactly one slot, even for an id that is already known. For example,
        /// calls for ids A, B, A in network 1 give A slot 0 and B slot 1, and the counter ends at
        /// 3.
        /// </summary>
        internal void AddStackPos(long id, string opExpression)
        {
            if (!_dictUiIdToNetworkIndex.ContainsKey(id))
                _dictUiIdToNetworkIndex.Add(id, _currentNetwork);

            // store stack position for ui id
            if (!_dictUiIdToStackPos.ContainsKey(id))
                _dictUiIdToStackPos.Add(id, new Tuple<int, int>(_currentNetwork, _currentStackPos));

            // store stack position for operator expression and ui id
            if (!string.IsNullOrEmpty(opExpression))
            {
                // Lowercasing makes later lookups case-insensitive, so "Var1" and "var1" map to
                // the same key.
                string opExpr = opExpression.ToLowerInvariant();
                if (!string.IsNullOrEmpty(opExpr) && !_dictOpExprToStackPos.ContainsKey(new Tuple<string, long>(opExpr, id)))
                    _dictOpExprToStackPos.Add(new Tuple<string, long>(opExpr, id), new Tuple<int, int>(_currentNetwork, _currentStackPos));
            }
            _currentStackPos++;
        }

        /// <summary>
        /// Copies the position stored for (expression, operand id) under (expression, box id). If
        /// AddStackPos never registered the operand, nothing is copied, and only the box's network
        /// is recorded.
        /// </summary>
        internal void AddExprStackPos(long id, IBoxTreeOperand ibto)
        {
            if (!_dictUiIdToNetworkIndex.ContainsKey(id))
                _dictUiIdToNetworkIndex.Add(id, _currentNetwork);

            // A null OperandExpr throws a NullReferenceException here.
            string exprLowerCase = ibto.Operand.OperandExpr.ToLowerInvariant();
            Tuple<string, long> tKey1 = new Tuple<string, long>(exprLowerCase, ibto.Operand.Id);
            Tuple<string, long> tKey2 = new Tuple<string, long>(exprLowerCase, id);
            // The first copy for a box and expression wins, and later ones are ignored.
            if (_dictOpExprToStackPos.ContainsKey(tKey1) && !_dictBoxExprToStackPos.ContainsKey(tKey2))
                _dictBoxExprToStackPos.Add(tKey2, new Tuple<int, int>(_dictOpExprToStackPos[tKey1].Item1, _dictOpExprToStackPos[tKey1].Item2));
        }

        /// <summary>
        /// Lookup order: the direct id entry, then the exact (expression, id) box entry. After that
        /// it takes any box entry with the same expression whose box is in the same network as id,
        /// and returns -1 if nothing matches.
        /// </summary>
        internal int GetNetworkIndex(long id, string opExpression)
        {
            int networkIndex;

            if (_dictUiIdToStackPos.ContainsKey(id))
            {
                networkIndex = _dictUiIdToStackPos[id].Item1;
            }
            else
            {
                // Only reached when id has no direct entry; a null opExpression throws here.
                string exprLowerCase = opExpression.ToLowerInvariant();
                Tuple<string, long> tKey = new Tuple<string, long>(exprLowerCase, id);
                if (_dictBoxExprToStackPos.ContainsKey(tKey))
                {
                    networkIndex = _dictBoxExprToStackPos[tKey].Item1;
                }
                else
                {
                    // Falls back to another box in the same network that read the same expression;
                    // with several candidates, the first one in dictionary enumeration order is
                    // used.
                    foreach (var kvp in _dictBoxExprToStackPos)
                    {
                        if (kvp.Key.Item1 == exprLowerCase && CheckIfSameNetwork(id, kvp.Key.Item2) == true)
                        {
                            networkIndex = kvp.Value.Item1;
                            goto Exit;
                        }
                    }
                    networkIndex = -1;
                }
            }

        Exit:
            return networkIndex;
        }

        /// <summary>
        /// Same three-step lookup as GetNetworkIndex, but it returns the slot (Item2), with -1 when
        /// nothing is found.
        /// </summary>
        internal int GetStackPosition(long id, string opExpression)
        {
            int stackIndex;

            if (_dictUiIdToStackPos.ContainsKey(id))
            {
                stackIndex = _dictUiIdToStackPos[id].Item2;
            }
            else
            {
                string exprLowerCase = opExpression.ToLowerInvariant();
                Tuple<string, long> tKey = new Tuple<string, long>(exprLowerCase, id);
                if (_dictBoxExprToStackPos.ContainsKey(tKey))
                {
                    stackIndex = _dictBoxExprToStackPos[tKey].Item2;
                }
                else
                {
                    foreach (var kvp in _dictBoxExprToStackPos)
                    {
                        if (kvp.Key.Item1 == exprLowerCase && CheckIfSameNetwork(id, kvp.Key.Item2) == true)
                        {
                            stackIndex = kvp.Value.Item2;
                            goto Exit;
                        }
                    }
                    stackIndex = -1;
                }
            }

        Exit:
            return stackIndex;
        }

        /// <summary>
        /// Returns false when either id was never recorded, so unknown ids never match.
        /// </summary>
        private bool CheckIfSameNetwork(long id1, long id2)
        {
            if (_dictUiIdToNetworkIndex.ContainsKey(id1) && _dictUiIdToNetworkIndex.ContainsKey(id2))
            {
                if (_dictUiIdToNetworkIndex[id1] == _dictUiIdToNetworkIndex[id2])
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Collects VAR_SUB declaration entries into the caller's list for dotted operand names and for
    /// "instance.parameter" names of boxes. Duplicates are detected case-insensitively against
    /// everything already in that list.
    /// </summary>
    internal class BoxTreeCompoDeclarationBuilder : AbstractSafetyCodeBoxTreeVisitor, IBoxTreeVisitor
    {
        List<ISafetyDeclarationTableEntry> _compoEntries = null;

        /// <summary>
        /// Copied into each entry created while it is set, so entries from a commented-out network
        /// carry the flag.
        /// </summary>
        bool _bNetworkOutCommented = false;

        public BoxTreeCompoDeclarationBuilder(SafetyCodeWriter scw, ISafetyVarDeclObject declObj,
            List<ISafetyDeclarationTableEntry> compoEntries) : base(scw, declObj)
        {
            _compoEntries = compoEntries;
        }

        public bool NetworkOutCommented
        {
            get { return _bNetworkOutCommented; }
            set { _bNetworkOutCommented = value; }
        }

        /// <summary>
        /// Linear case-insensitive scan, so each check costs one pass over the whole list.
        /// </summary>
        bool DeclarationAlreadyInList(string stDeclName)
        {
            foreach (ISafetyDeclarationTableEntry dcte in _compoEntries)
            {
                if (stDeclName.ToLowerInvariant() == dcte.Name.ToLowerInvariant())
                {
                    return true;
                }
            }
            return false;
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            // Only operand expressions that contain a dot, such as "inst.x", are declared here.
            if (ibto.Operand.OperandExpr.Contains("."))
            {
                if (!DeclarationAlreadyInList(ibto.Operand.OperandExpr))
                {
                    ISafetyDeclarationTableEntry dcte =
                        new SafetyDeclarationTableEntry(new SafetyScope2(ScopeBase2.VAR_SUB).ToString(),
                        ibto.Operand.OperandExpr, string.Empty, string.Empty, string.Empty,
                        NetworkOutCommented);
                    _compoEntries.Add(dcte);
                }
            }
        }
        public void VisitBox(IBoxTreeBox ibtb)
        {
            IOperand[] outputs = ibtb.Outputs.List;

            string[] inputParamNames = ibtb.InputParams.Names;
            string[] inputParamTypes = ibtb.InputParams.Types;
            for (int i = 0; i < inputParamNames.Length; i++)
            {
                // Input parameters are always declared as instance expression, a dot and the
                // parameter name.
                string stDeclName = ibtb.Instance.OperandExpr + "." + inputParamNames[i];
                if (!DeclarationAlreadyInList(stDeclName))
                {
                    ISafetyDeclarationTableEntry dcte =
                        new SafetyDeclarationTableEntry(new SafetyScope2(ScopeBase2.VAR_SUB).ToString(),
                        stDeclName, string.Empty, string.Empty, string.Empty,
                        NetworkOutCommented);
                    _compoEntries.Add(dcte);
                }
            }

            string[] outputParamNames = ibtb.OutputParams.Names;
            string[] outputParamTypes = ibtb.OutputParams.Types;
            for (int i = 0; i < outputParamNames.Length; i++)
            {
                // Output parameters are skipped when the instance expression or the parameter name
                // is empty.
                if (ibtb.Instance.OperandExpr != string.Empty && outputParamNames[i] != string.Empty)
                {
                    string stDeclName = ibtb.Instance.OperandExpr + "." + outputParamNames[i];
                    if (!DeclarationAlreadyInList(stDeclName))
                    {
                        ISafetyDeclarationTableEntry dcte =
                            new SafetyDeclarationTableEntry(new SafetyScope2(ScopeBase2.VAR_SUB).ToString(),
                            stDeclName, string.Empty, string.Empty, string.Empty,
                            NetworkOutCommented);
                        _compoEntries.Add(dcte);
                    }
                }
            }

            // Recursing into the inputs declares operands and parameters of nested boxes as well.
            IBoxTree[] inputItem = ibtb.InputItemList;
            for (int k = 0; k < inputItem.Length; k++)
                inputItem[k].Visit(this);
        }
        /// <summary>
        /// Only the right-hand side is visited, so assignment targets add no declarations.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            ibta.RValue.Visit(this);
        }
    }

    /// <summary>
    /// Adds every name a box tree needs to the string table, including instance, box type,
    /// instance.parameter and output names.
    /// </summary>
    internal class BoxTreeStringTableBuilder : AbstractSafetyCodeBoxTreeVisitor, IBoxTreeVisitor
    {
        SafetyStringTableWriter _sstw = null;
        List<ISafetyDeclarationTableEntry> _varDeclCopy = null;

        public BoxTreeStringTableBuilder(SafetyCodeWriter scw, SafetyStringTableWriter sstw, ISafetyVarDeclObject vardecls,
            List<ISafetyDeclarationTableEntry> varDeclCopy) : base(scw, vardecls)
        {
            _sstw = sstw;
            _varDeclCopy = varDeclCopy;
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            // Declared names are added. Other operands go through DetermineConstant, and only
            // those it reports as "ILLEGAL" are added, so recognized literals stay out of the
            // string table.
            if (Lookup(ibto.Operand.OperandExpr))
            {
                _sstw.AddString(ibto.Operand.OperandExpr, true);
            }
            else
            {
                int iSize, idummy1, idummy2;
                string stSafetyType;
                SafetyValueEncoder.DetermineConstant(ibto.Operand.OperandExpr, out iSize, out stSafetyType, out idummy1, out idummy2);
                if (stSafetyType == "ILLEGAL")
                    _sstw.AddString(ibto.Operand.OperandExpr, true);
            }
        }
        public void VisitBox(IBoxTreeBox ibtb)
        {
            _sstw.AddString(ibtb.Instance.OperandExpr, true);

            IOperand[] outputs = ibtb.Outputs.List;

            // Added through the single-argument overload, unlike the other strings, which pass
            // true.
            _sstw.AddString(ibtb.BoxType);

            string[] inputParamNames = ibtb.InputParams.Names;
            for (int i = 0; i < inputParamNames.Length; i++)
            {
                string stParam = ibtb.Instance.OperandExpr + "." + inputParamNames[i];
                _sstw.AddString(stParam, true);
            }

            string[] outputParamNames = ibtb.OutputParams.Names;
            for (int i = 0; i < outputParamNames.Length; i++)
            {
                if (ibtb.Instance.OperandExpr != string.Empty && outputParamNames[i] != string.Empty)
                {
                    string stParam = ibtb.Instance.OperandExpr + "." + outputParamNames[i];
                    _sstw.AddString(stParam, true);
                }
            }
            // Null entries in the box's output list are skipped.
            for (int i = 0; i < outputs.Length; i++)
            {
                if(outputs[i] != null)
                {
                    _sstw.AddString(outputs[i].OperandExpr, true);
                }
            }

            IBoxTree[] inputItem = ibtb.InputItemList;
            for (int k = 0; k < inputItem.Length; k++)
                inputItem[k].Visit(this);            
        }
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            IOperand[] outputs = ibta.Outputs.List;
            for (int i = 0; i < outputs.Length; i++)
            {                
                // Outputs flagged as Return are left out of the string table.
                if (!outputs[i].Flags.Return)
                {
                    _sstw.AddString(outputs[i].OperandExpr, true);
                }
            }
            ibta.RValue.Visit(this);
        }
    }

    /// <summary>
    /// Walks a box tree and adds each literal constant to the value table, together with its
    /// encoded type, size and the two extra values from DetermineConstant.
    /// </summary>
    internal class BoxTreeConstantTableBuilder : AbstractSafetyCodeBoxTreeVisitor, IBoxTreeVisitor
    {
        SafetyValueTableWriter _svtw = null;

        public BoxTreeConstantTableBuilder(SafetyCodeWriter scw, SafetyValueTableWriter svtw, ISafetyVarDeclObject vardecls)
            : base(scw, vardecls)
        {
            _svtw = svtw;
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            // Empty expressions are ignored before any lookup.
            if (ibto.Operand.OperandExpr != string.Empty)
            {
                int nSize;
                string stDummy;

                // check for constants
                if (!Lookup(ibto.Operand.OperandExpr))
                {
                    int nDummy1, nDummy2;
                    SafetyValueEncoder.DetermineConstant(ibto.Operand.OperandExpr, out nSize, out stDummy, out nDummy1, out nDummy2);
                    // Only values the encoder could classify are stored; "ILLEGAL" ones are
                    // dropped.
                    if (stDummy != "ILLEGAL")
                        _svtw.AddValue(stDummy, nSize, nDummy1, nDummy2);
                }
            }
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] inputItem = ibtb.InputItemList;

            // A MUX box adds a SAFEDINT value 0 before its inputs are visited.
            if ("MUX" == ibtb.BoxType)
                _svtw.AddValue(0.ToString(), SafetyTypes.stSAFEDINT);

            for (int k = 0; k < inputItem.Length; k++)
                inputItem[k].Visit(this);
        }
        /// <summary>
        /// Assignment targets are variables, so only the right-hand side can contribute constants.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            ibta.RValue.Visit(this);
        }
    }
}
