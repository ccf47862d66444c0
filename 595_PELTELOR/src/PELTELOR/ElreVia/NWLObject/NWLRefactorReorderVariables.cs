/*
 * Reorders box parameters, IL call lines and ST snippets to follow the new variable order carried
 * by reorder operations in the cross-reference dictionary. For a box, each operation's NewOrder is
 * matched by original name against the existing parameter lists, and the lists, input items and
 * outputs are then rewritten in place. For IL, the call lines after the head statement are
 * collected, removed and reinserted in the new order, with their separators reset. Snippets are
 * passed on to ProcessSnippet with the owning object guid. _alreadyConsumedCrossRefs records which
 * IL heads have been handled, so a head is reordered only once.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Tuple = System.Tuple<int, int>;

namespace PELTELOR.ElreVia.NWLObject
{
    class NWLRefactorReorderVariables : AbstractNWLRefactorer
    {
        private Guid _owningObjectGuid = Guid.Empty;
        readonly VarFlag VARFLAG_INPUTS = VarFlag.Input | VarFlag.Inout;
        readonly VarFlag VARFLAG_OUTPUTS = VarFlag.Output;
        /// <summary>
        /// Operand ids of IL head statements that have already been reordered;
        /// Process(IILStatement) returns early for a head listed here, so the call lines are not
        /// rebuilt again for later statements of the same call.
        /// </summary>
        LList<long> _alreadyConsumedCrossRefs = new LList<long>();

        internal NWLRefactorReorderVariables(IDictionary<long, ICrossRefCollection> dict, Guid owningObjectGuid) :
            base(dict, null)
        {
            _owningObjectGuid = owningObjectGuid;
        }


        protected override void Process(IBoxTreeBox ibtb)
        {
            // When EN (or ENO) is present as a property or parameter, the reordered range starts
            // one slot later and the first entry is left where it is; otherwise it starts at 0.
            int delta_in = Common.GetEnByPropertyOrParam(ibtb) ? 1 : 0;
            int delta_out = Common.GetEnoByPropertyOrParam(ibtb) ? 1 : 0;

            ICrossRefCollection crossRefs = this.GetCrossReferencesByBox(ibtb);
            if (crossRefs != null)
            {
                foreach (ICrossReferenceNode crossRefNode in crossRefs)
                {
                    // Each operation is applied on its own: every IVariable in NewOrder is routed
                    // by its flags, inputs and inouts to the input list, outputs to the output
                    // list, and any other variable is ignored.
                    IRefactoringReorderVariablesOperation rro = crossRefs[crossRefNode] as IRefactoringReorderVariablesOperation;
                    IParamList listIn = ibtb.InputParams;
                    IParamList listOut = ibtb.OutputParams;
                    LList<Tuple> inIndices = new LList<Tuple>();
                    LList<Tuple> outIndices = new LList<Tuple>();
                    int nInIndex = delta_in;
                    int nOutIndex = delta_out;

                    IParamList newParamsIn = new ParamList();
                    IParamList newParamsOut = new ParamList();

                    // calculate new indices
                    for (int i = 0; i < rro.NewOrder.Count; i++)
                    {
                        IVariable currentVariable = rro.NewOrder[i];
                        if (currentVariable.HasFlag(VARFLAG_INPUTS))
                        {
                            // The target index advances for every input variable, whether or not
                            // CalculateIndices finds it in the list.
                            CalculateIndices(currentVariable.OrgName, listIn, newParamsIn, inIndices, nInIndex++);
                        }
                        else if (currentVariable.HasFlag(VARFLAG_OUTPUTS))
                        {
                            CalculateIndices(currentVariable.OrgName, listOut, newParamsOut, outIndices, nOutIndex++);
                        }
                    }

                    //    reorder param list
                    for (int i = 0; i < newParamsIn.Names.Count(); i++)
                    {
                        // Each slot i + delta is overwritten by a remove followed by an insert.
                        // Example: with EN present and new inputs [B, A], slot 1 becomes B and
                        // slot 2 becomes A; slots past the new count keep their old entries.
                        listIn.RemoveParam(i + delta_in);
                        listIn.InsertParam(i + delta_in, newParamsIn.Names[i], newParamsIn.Types[i]);
                    }

                    for (int i = 0; i < newParamsOut.Names.Count(); i++)
                    {
                        listOut.RemoveParam(i + delta_out);
                        listOut.InsertParam(i + delta_out, newParamsOut.Names[i], newParamsOut.Types[i]);
                    }

                    //    reorder input list
                    LList<IBoxTree> newInputs = new LList<IBoxTree>(inIndices.Count);
                    // Tuples hold (original index, target index). Items are first gathered by
                    // original index, in tuple order, and only then are the slots rewritten, so a
                    // removal cannot shift an item that is still to be read.
                    inIndices.ForEach(p => { newInputs.Add(ibtb.InputItemList[p.Item1]); });
                    for (int i = 0; i < newInputs.Count; i++)
                    {
                        ibtb.RemoveInputItem(i + delta_in);
                        ibtb.InsertInputItem(i + delta_in, newInputs[i]);
                    }

                    //    reorder output list
                    LList<IOperand> newOutputs = new LList<IOperand>(outIndices.Count);
                    outIndices.ForEach(p => { newOutputs.Add(ibtb.Outputs.List[p.Item1]); });
                    for (int i = 0; i < newOutputs.Count; i++)
                    {
                        ibtb.Outputs.RemoveOutputItem(i + delta_out);
                        ibtb.Outputs.InsertOutputItem(i + delta_out, newOutputs[i]);
                    }

                    _bModified = true;
                }
            }
        }

        /// <summary>
        /// Looks up the name in the original names with Array.IndexOf, which compares with default
        /// string equality. On a hit it records the found index with nIndex and appends the name
        /// with its original type; a name that is not found adds nothing to either list.
        /// </summary>
        private void CalculateIndices(string stCurrentVariable, IParamList paramListOriginal, IParamList newParamsList, LList<Tuple> indexList, int nIndex)
        {
            int nIndexOfOrgName = Array.IndexOf(paramListOriginal.Names, stCurrentVariable);
            if (nIndexOfOrgName >= 0)
            {
                string type = paramListOriginal.Types[nIndexOfOrgName];
                indexList.Add(new Tuple(nIndexOfOrgName, nIndex));
                newParamsList.AppendParam(stCurrentVariable, type);
            }
        }

        protected override void Process(ISTSnippet snippet)
        {
            ProcessSnippet(snippet, _owningObjectGuid);
        }

        protected override void Process(IILStatement iILStatement) // move a variable inside an il operand part up or down
        {
            // This head's call has already been reordered, so nothing is done.
            if (_ilHeadStatement != null && _alreadyConsumedCrossRefs.Contains(_ilHeadStatement.Operand.Id))
            {
                return;
            }

            ICrossRefCollection crossRefs = null;
            // if it's an il call and the il head element has a variable reorder going on
            if (_ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(_ilHeadStatement.Operand.Id, out crossRefs))
            {
                HandleIlStatement(crossRefs);
                _alreadyConsumedCrossRefs.Add(_ilHeadStatement.Operand.Id);
            }
        }

        private void HandleIlStatement(ICrossRefCollection crossRefs)
        {
            INetworkWithIL iln = _currentNetwork as INetworkWithIL;
            // These prefixes tell input assignments (":=") apart from output assignments ("=>") on
            // the call lines.
            string stInputPrefix = ":=";
            string stOutputPrefix = "=>";
            if (iln != null && iln.ILActive && _ilHeadStatement != null && crossRefs != null)
            {
                // Find the element to change
                foreach (ICrossReferenceNode crossRefNode in crossRefs)
                {
                    IRefactoringReorderVariablesOperation rro = crossRefs[crossRefNode] as IRefactoringReorderVariablesOperation;

                    IList<IILStatement> ilCallStatements = GetILCallStatements(iln);

                    LList<Tuple> indexList = new LList<Tuple>();
                    // index is the position among connected lines. When a variable has no matching
                    // line, the decrement cancels the following increment, so positions stay
                    // consecutive. Example: for order [A, B, C] with B not connected, A gets 0 and
                    // C gets 1.
                    int index = 0;
                    for (int i = 0; i < rro.NewOrder.Count; i++)
                    {
                        IVariable currentVariable = rro.NewOrder[i];
                        if (currentVariable.HasFlag(VARFLAG_INPUTS))
                        {
                            // Takes the first call line with the input prefix whose operator
                            // matches the variable name, ignoring case; IndexOf turns it into a
                            // position within ilCallStatements.
                            IILStatement stmntInput = ilCallStatements.FirstOrDefault(p => p.PreFix == stInputPrefix && p.Operator.Equals(currentVariable.OrgName, StringComparison.InvariantCultureIgnoreCase));
                            int nIndexInput = stmntInput != null ? ilCallStatements.IndexOf(stmntInput) : -1;
                            if (nIndexInput >= 0)
                            {
                                indexList.Add(new Tuple(nIndexInput, index));
                            }
                            else
                            {
                                index--;        // parameter not connected - continue reindexing
                            }
                        }
                        else if (currentVariable.HasFlag(VARFLAG_OUTPUTS))
                        {
                            IILStatement stmntOutput = ilCallStatements.FirstOrDefault(p => p.PreFix == stOutputPrefix && p.Operator.Equals(currentVariable.OrgName, StringComparison.InvariantCultureIgnoreCase));
                            int nIndexOutput = stmntOutput != null ? ilCallStatements.IndexOf(stmntOutput) : -1;
                            if (nIndexOutput >= 0)
                            {
                                indexList.Add(new Tuple(nIndexOutput, index));
                            }
                            else
                            {
                                index--;        // parameter not connected - continue reindexing
                            }
                        }

                        index++;
                    }

                    // remove the lines
                    for (int i = indexList.Count + _nIlHeadStatementIndex; i > _nIlHeadStatementIndex; i--)
                    {
                        iln.RemoveILLine(i);
                    }

                    // and insert it in the right order
                    for (int i = 0; i < indexList.Count; i++)
                    {
                        Tuple tuple = indexList[i];
                        var il = ilCallStatements[tuple.Item1];
                        // Every reinserted line except the last gets "," and the last gets ")",
                        // which closes the call.
                        if (i < indexList.Count - 1)
                        {
                            il.PostFix = ",";
                        }
                        else if (i == indexList.Count - 1)
                        {
                            il.PostFix = ")";
                        }
                        // Lines are inserted in indexList order at head + 1 + target index.
                        // Because target indices run consecutively from 0 in that order, each
                        // insert lands right after the previous one.
                        iln.InsertILLine(_nIlHeadStatementIndex + 1 + tuple.Item2, il);
                    }

                    _bModified = true;
                }
            }
        }

        private IList<IILStatement> GetILCallStatements(INetworkWithIL network)
        {
            LList<IILStatement> ilOperands = new LList<IILStatement>();
            // Collects the lines after the head until the first one whose operator is not a valid
            // identifier, or until the end of the network.
            for (int i = _nIlHeadStatementIndex + 1; i < network.ILLineCount; i++)
            {
                IILStatement ils = network.GetILLine(i);
                if (!Common.IsValidIECIdentifier(ils.Operator))
                {
                    // finished?
                    break;
                }
                ilOperands.Add(ils);
            }

            return ilOperands;
        }
    }
}
