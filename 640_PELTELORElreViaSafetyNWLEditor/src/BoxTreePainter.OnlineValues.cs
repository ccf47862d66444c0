/*
 * Fills in the online values of a painted box's output connectors and provides two visitors that
 * rewrite operand names in a box tree. For function-block instances, each output is bound to a
 * variable reference resolved from the online state and registered with the monitor. For AND/OR
 * operator boxes, the output value is computed from the input connectors' values; for assignments,
 * it is copied from the box output. The two visitors work as a pair: the qualifier prefixes
 * operands that name local variables and records their original text in a shared dictionary, and
 * the dequalifier uses that dictionary to restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Internal class for painting NWL subtree
    /// </summary>
    internal partial class BoxTreePainter : IBoxTreeVisitor4
    {
        #region IBoxTreeVisitor3 Members

        /// <summary>
        /// Sets the online values of a box and its children
        /// </summary>
        private void SetOnlineValues(IBoxTreeBox ibtb, IPinGroup pinGroup, INWLOnlineValue onlineEn, AbstractNWLConnectorCell connectorOutputMain,
           bool bInstantiable, bool bIsOperatorBox, NWLVarRefOnlineValue onlineBoxOutput, NWLBoxCell boxCell)
        {
            // Get value of EN of the box
            bool bENExists = Common.GetEnByPropertyOrParam(ibtb);
            // Get value of ENO of the box
            bool bENOExists = Common.GetEnoByPropertyOrParam(ibtb);
            // Test if box is an instance of a FB call
            if (bInstantiable)
            {
                // Set online values of outputs
                foreach (OutputPin pin in pinGroup.OutputPins)
                {
                    NWLBoxConnectorCell cellConnectorCell = pin.ConnectorCell;
                    // ENO outputs get no variable binding here.
                    if (pin.Eno)
                        continue;

                    IOnlineVarRef onlineVarRefExternal = null;
                    INWLOnlineValue onlineVal = null;
                    // Test if this is the main output pin
                    if (pin.MainOutputPin)
                    {
                        // The main output is looked up with the instance's item id and other
                        // outputs with -1. A reference is used only when it is defined, has
                        // address info and has an online counterpart.
                        string stExternalName = GetBoxComponent(ibtb, pin.Name);
                        IVarRef varRefExternal = GetVarRef(_onlineState, stExternalName, ((INWLItem)ibtb.Instance).Id);
                        if (varRefExternal != null && !varRefExternal.GetFlag(VarRefFlag.VarRefUndefined) && varRefExternal.AddressInfo != null)
                        {
                            onlineVarRefExternal = GetOnlineVarRef(varRefExternal);
                            if (onlineVarRefExternal != null)
                            {
                                onlineVal = new NWLVarRefOnlineValue(varRefExternal, onlineVarRefExternal);
                                // The main output follows the box tree's negation flag, and only
                                // under the new semantics; other outputs follow their own
                                // operand's flag in every case.
                                if (Common.IsNegated(((IBoxTree)ibtb).Flags) && _bNewSemantics)
                                    onlineVal = new NWLNegatedOnlineValue(onlineVal);
                            }
                        }
                    }
                    else
                    {
                        string stExternalName = GetBoxComponent(ibtb, pin.Name);
                        IVarRef varRefExternal = GetVarRef(_onlineState, stExternalName, -1);
                        if (varRefExternal != null && !varRefExternal.GetFlag(VarRefFlag.VarRefUndefined) && varRefExternal.AddressInfo != null)
                        {
                            onlineVarRefExternal = GetOnlineVarRef(varRefExternal);
                            if (onlineVarRefExternal != null)
                            {
                                onlineVal = new NWLVarRefOnlineValue(varRefExternal, onlineVarRefExternal);
                                if (Common.IsNegated(pin.OutputOperand.Flags))
                                    onlineVal = new NWLNegatedOnlineValue(onlineVal);
                            }
                        }
                    }
                    if (onlineVal != null)
                    {
                        // Registering with the monitor links the live variable to this connector
                        // cell; outputs without an online value are neither set nor monitored.
                        cellConnectorCell.Online = onlineVal;

                        if (onlineVarRefExternal != null)
                            _monitor.AddMonitorVariable(onlineVarRefExternal, cellConnectorCell);
                    }
                }
            }
            else
            {
                // Set online values of outputs
                if (bIsOperatorBox)
                {
                    string stOperator = string.Empty;
                    // Any box type other than AND or OR is combined as AND.
                    switch (ibtb.BoxType.ToUpperInvariant())
                    {
                        case "AND": stOperator = "AND"; break;
                        case "OR": stOperator = "OR"; break;
                        default: stOperator = "AND"; break;
                    }
                    // Test if box has enabled
                    if (bENExists)
                    {
                        // Test if enabled value exists
                        if (onlineEn != null)
                        {
                            // Calculate cascade combining enabled/zpline value with box values
                            NWLCalculatedOnlineValue onlineCacade;
                            // Test if box has an ENO value
                            if (bENOExists)
                            {
                                // Set ENO value to En value (only if EN/ZPline is set)
                                connectorOutputMain.Online = onlineEn;
                            }
                            else
                            {
                            }
                            // Test primary pin group for input pins
                            if (pinGroup.InputPins != null && pinGroup.InputPins.Count() >= 1)
                            {
                                // Create cascade of all input values
                                onlineCacade = new NWLCalculatedOnlineValue(pinGroup.InputPins.Count() - 1, stOperator, -1, _ovTable, _bFlowControlEnabled);
                                // Inputs from index 1 onward feed the cascade, so the first input
                                // pin is left out: pins EN, A and B give a two-input cascade of A
                                // and B, and a single input pin gives a cascade with no inputs.
                                for (int i = 1; i < pinGroup.InputPins.Count(); i++)
                                    onlineCacade.SetInput(i - 1, pinGroup.InputPins[i].ConnectorCell.Online);
                            }
                            else
                            {
                                // Create cascade of EN value and main output pin value
                                onlineCacade = new NWLCalculatedOnlineValue(2, stOperator, -1, _ovTable, _bFlowControlEnabled);
                                // With no input pins, the box cell's value and the box output are
                                // combined instead. In both cases the result goes to the second
                                // output pin when ENO exists, otherwise to the first.
                                onlineCacade.SetInput(0, boxCell.Online);
                                onlineCacade.SetInput(1, onlineBoxOutput);
                            }
                            // Set online value for output cell depending on ENO value
                            pinGroup.OutputPins[bENOExists ? 1 : 0].ConnectorCell.Online = onlineCacade;
                        }
                    }
                    else
                    {
                        // Without EN, the main output simply mirrors the box output when both
                        // exist.
                        if (connectorOutputMain != null && onlineBoxOutput != null)
                            connectorOutputMain.Online = onlineBoxOutput;
                    }
                }
                else if (ibtb.CallType == Operator.Assignment)
                {
                    // Assignments pass the box output straight to the main output connector.
                    if (connectorOutputMain != null && onlineBoxOutput != null)
                        connectorOutputMain.Online = onlineBoxOutput;
                }

            }
            // Test if box has enabled/ZPLine
            if (pinGroup is PrimaryPinGroup && onlineEn != null && bENOExists)
            {
                // Runs after every branch, so for a primary group with ENO and an EN value, the
                // main output connector ends up showing the EN value, replacing anything set
                // above.
                if (connectorOutputMain != null)
                    connectorOutputMain.Online = onlineEn;
            }
        }

        #endregion

        /// <summary>
        /// GUID of embedded POU properties
        /// </summary>
        private static readonly Guid GUID_POUIMAGEPROPERTY = new Guid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}");

        /// <summary>
        /// Visitor that prefixes each operand naming a local variable of the implementation object
        /// with the owner's name and a dot. It records the original expression under that operand
        /// in the shared dictionary so BoxTreeVarExternalDequalifier can restore it.
        /// </summary>
        internal class BoxTreeLocalVarQualifier : IBoxTreeVisitor
        {
            private ISafetyNWLImplementationObject _implObj;
            private Dictionary<IBoxTreeOperand, string> _iopToName;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="implObj">Reference to ISafetyNWLImplementationObject to compare contained LVs with operands</param>
            /// <param name="iopToName">To store dequalified operands to.</param>
            public BoxTreeLocalVarQualifier(ISafetyNWLImplementationObject implObj, Dictionary<IBoxTreeOperand, string> iopToName)
            {
                _implObj = implObj;
                _iopToName = iopToName;
            }

            #region IBoxTreeVisitor Members

            public void VisitOperand(IBoxTreeOperand ibto)
            {
                // Does nothing unless the object, its owner, the owner's meta object and the
                // dictionary all exist.
                if (_implObj != null && _implObj.OwnerObject != null && _implObj.OwnerObject.MetaObject != null && _iopToName != null)
                {
                    string stLocalExpression = ibto.Operand.OperandExpr;
                    foreach (string stLocal in _implObj.GetLocalVariableNames(true)) 
                    {
                        // The comparison ignores case, but the recorded text keeps the operand's
                        // own spelling. For local cnt, operand CNT and owner P, the expression
                        // becomes P.CNT and CNT is recorded. Dictionary.Add throws if the same
                        // operand is recorded twice, for example when a tree is qualified again
                        // before being restored.
                        if (stLocal != null && stLocal.ToLowerInvariant() == stLocalExpression.ToLowerInvariant())
                        {
                            ibto.Operand.OperandExpr = _implObj.OwnerObject.MetaObject.Name + "." + stLocalExpression;
                            _iopToName.Add(ibto, stLocalExpression);
                        }
                    }

                }
            }

            public void VisitBox(IBoxTreeBox ibtb)
            {
                // Only input items are descended into, and null slots are skipped.
                foreach (IBoxTree child in ibtb.InputItemList)
                {
                    if(child != null)
                        child.Visit(this);
                }
            }

            public void VisitAssign(IBoxTreeAssign ibta)
            {
                // Only the right-hand side is visited, so assignment targets keep their names.
                if (ibta.RValue != null)
                    ibta.RValue.Visit(this);
            }

            #endregion
        }


        /// <summary>
        /// Restores the expressions recorded by BoxTreeLocalVarQualifier using the same dictionary;
        /// operands absent from it are left unchanged.
        /// </summary>
        internal class BoxTreeVarExternalDequalifier : IBoxTreeVisitor
        {
            private Dictionary<IBoxTreeOperand, string> _iopToName;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="iopToName">Directory that contains dequalified operands to remove qualification.</param>
            public BoxTreeVarExternalDequalifier(Dictionary<IBoxTreeOperand, string> iopToName)
            {
                _iopToName = iopToName;
            }

            #region IBoxTreeVisitor Members

            public void VisitOperand(IBoxTreeOperand ibto)
            {
                if (_iopToName != null)
                {
                    // Test if given operand has been stored during qualification
                    if (_iopToName.ContainsKey(ibto))
                        ibto.Operand.OperandExpr = _iopToName[ibto];
                }
            }

            public void VisitBox(IBoxTreeBox ibtb)
            {
                // Walks the tree the same way as the qualifier, so on an unchanged tree every
                // operand it rewrote is reached again.
                foreach (IBoxTree child in ibtb.InputItemList)
                {
                    if (child != null)
                        child.Visit(this);
                }
            }

            public void VisitAssign(IBoxTreeAssign ibta)
            {
                if (ibta.RValue != null)
                    ibta.RValue.Visit(this);
            }

            #endregion
        }

    }
}
