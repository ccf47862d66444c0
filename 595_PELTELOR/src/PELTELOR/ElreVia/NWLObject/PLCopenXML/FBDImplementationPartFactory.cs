/*
 * Converts the graphical objects of a PLCopenXML FBD body into box trees, one overload per element
 * kind, acting as the visitor that each object calls back through CreateImplementationPart(this).
 * Sinks such as OutVariable, Jump, Return and Coil, and boxes, ask
 * GetOrCreateBoxTreeForConnectionPointIn for their inputs, which either recurses into the source
 * object or, when the source already has a tree in _results, lets ConnectToExistingBoxTree share
 * it through a pair of demux trees with the same VarId. Each handled element removes its local id
 * from the shared _pending list, and built trees are registered in _results and _created.
 * Unsupported elements only report warnings and return null, and Finish must be called afterwards
 * to map every created id to its network.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.PLCopenXMLCommon;
using Action = ELREVIA.PLCopenXMLCommon.Action;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    using _3S.ElreVia.NWLObject.PLCopenXML;
    internal class FBDImplementationPartFactory : IImplementationPartFactory<FBDImplementationPart>
    {
        #region Fields

        /// <summary>
        /// FBD body that is indexed by local id and also scanned as a whole by
        /// ExistsOutputConnection.
        /// </summary>
        private FBD _fbd;

        /// <summary>
        /// Ids still waiting to be processed; this list belongs to the caller, and each handled
        /// element removes its own id so it is not built a second time.
        /// </summary>
        private IList<ulong> _pending;

        /// <summary>
        /// Shared map from local id to the tree built for it, written by CreateBoxTreeAndRegister
        /// and read to tell whether a source already has a tree.
        /// </summary>
        private IDictionary<ulong, IBoxTree> _results;

        /// <summary>
        /// Map from local id to network, read when a connection reuses an existing tree and written
        /// by Finish.
        /// </summary>
        private IDictionary<ulong, INetwork> _networks;

        private INetwork _currentNetwork;

        /// <summary>
        /// Local id whose registered tree is appended to a network after a demux has been inserted.
        /// </summary>
        private ulong _nTerminalLocalId;

        private IPLCopenXMLImportReporter _reporter;

        /// <summary>
        /// Ids of every tree this instance registered, kept in creation order so Finish can assign
        /// them to a network.
        /// </summary>
        private readonly LList<ulong> _created = new LList<ulong>();

        /// <summary>
        /// Ids of intermediate objects still waiting to be consumed;
        /// GetOrCreateBoxTreeForConnectionPointIn removes each entry once a connection is
        /// redirected through it.
        /// </summary>
        private LList<ulong> _queuedIntermediates;

        #endregion

        #region Constructors

        /// <summary>
        /// Every reference argument except nTerminalLocalId is checked for null before anything is
        /// stored.
        /// </summary>
        internal FBDImplementationPartFactory (
                FBD fbd, IList<ulong> pending, IDictionary<ulong, IBoxTree> results, IDictionary<ulong, INetwork> networks,
                INetwork currentNetwork, ulong nTerminalLocalId, LList<ulong> queuedIntermediates, IPLCopenXMLImportReporter reporter)
        {
            if( fbd == null )
                throw new ArgumentNullException("fbd");
            if( pending == null )
                throw new ArgumentNullException("pending");
            if( results == null )
                throw new ArgumentNullException("results");
            if( networks == null )
                throw new ArgumentNullException("networks");
            if( currentNetwork == null )
                throw new ArgumentNullException("currentNetwork");
            if ( queuedIntermediates == null )
                throw new ArgumentNullException("intermediates");
            if( reporter == null )
                throw new ArgumentNullException("reporter");

            // The lists and dictionaries are kept as the same objects the caller passed, so
            // removals from _pending or _queuedIntermediates and additions to _results are visible
            // to the caller.
            _fbd = fbd;
            _pending = pending;
            _results = results;
            _networks = networks;
            _currentNetwork = currentNetwork;
            _nTerminalLocalId = nTerminalLocalId;
            this._queuedIntermediates = queuedIntermediates;
            _reporter = reporter;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Reads AddData of FBD elements with various readers
        /// </summary>
        /// <param name="addData">addData element with all datasets</param>
        /// <param name="item">NWL object where AddData readers should store stuff</param>
        private void ReadAddData(AddData addData, INWLItem item, IPLCopenXMLImportReporter reporter)
        {
            if (addData == null)
                return;

            // GetAll builds one LocalData for each dataset in AddData through the factory lambda.
            LocalData[] ALocalData = addData.GetAll((string s1, string s2, XmlDocument xmlDocument) => new LocalData(s1, s2, xmlDocument));
            // With no datasets, none of the readers is called.
            if (ALocalData == null || ALocalData.Length == 0)
                return;
            // Each registered reader receives the same array and the same item in turn, so several
            // readers can store data on one tree.
            foreach (IPLCopenXMLAddDataReaderNWL deserializer in APEnvironment.AddDataReaders)
                deserializer.ReadAddDataObjectFBDBody(ALocalData, item, reporter);
        }
        

        /// <summary>
        ///     Creates an instance of the given BoxTree type, registers it, adds to the results
        ///     and then returns the instance
        /// </summary>
        private T CreateBoxTreeAndRegister<T>(ulong localId, Func<T> creatorFunc) where T : IBoxTree
        {
            // The tree is created first so the caller receives the concrete type T, for example
            // BoxTreeBox, when it registers.
            T boxTree = creatorFunc.Invoke();

            // The indexer replaces any tree already registered for this id.
            _results[localId] = boxTree;
            // Recorded for Finish; registering the same id twice adds it twice.
            _created.Add (localId);

            return boxTree;
        }

        #endregion

        #region IImplementationPartFactory<FBDImplementationPart> Implementation

        /// <summary>
        ///     Comments should have been processed outside of the network generation.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Comment comment)
        {
            // Debug.Fail only acts in debug builds, and the id is removed anyway so the pending
            // loop does not come back to it.
            Debug.Fail("Comments should have been processed outside of the network generation.");
            _pending.Remove (comment.LocalId);
            return null;
        }

        /// <summary>
        /// Error elements produce no tree, only a warning, and are taken off the pending list.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Error error)
        {
            // No native equivalent available.
            _reporter.ReportWarning(Strings.ImportWarning_FBD_ErrorIgnored);
            _pending.Remove (error.LocalId);
            return null;
        }

        /// <summary>
        /// A connector is taken off the pending list without a tree or a warning.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Connector connector)
        {
            _pending.Remove (connector.LocalId);
            return null;
        }

        /// <summary>
        /// A continuation is handled the same way as a connector: it is removed from pending,
        /// produces no tree and gives no warning.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Continuation continuation)
        {
            _pending.Remove(continuation.LocalId);
            return null;
        }


        public FBDImplementationPart CreateImplementationPart(ActionBlock actionBlock)
        {
            // No native equivalent available.
            _reporter.ReportWarning(Strings.ImportWarning_FBD_ActionBlockIgnored);
            // Removed from pending so the element is not visited again.
            _pending.Remove (actionBlock.LocalId);
            return null;
        }

        /// <summary>
        ///     VendorElements are not supported.
        ///     There are special blocks which display operators and that is as close
        ///     to vendor elements as it gets.
        ///     But there is no visibility into the vendor element's code, at any time, in no matter what program.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(VendorElement vendorElement)
        {
            // A null call type makes CreateBoxTreeBox warn CallTypeMissing and derive the call
            // type from AlternativeText, which is passed as the type name; with no instance name,
            // an identifier becomes Operator.Function.
            _pending.Remove(vendorElement.LocalId);
            return CreateBoxTreeBox(
                    vendorElement.LocalId, null, vendorElement.AlternativeText, null,
                    vendorElement.InputVariables, vendorElement.InOutVariables, vendorElement.OutputVariables, null, null,
                    null, vendorElement.AddData);
        }

        /// <summary>
        ///     Implements the function block, function or program block
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Block block)
        {
            // The id is removed before building, because building the box can recurse into its
            // sources, and those must not come back to this block as pending.
            _pending.Remove (block.LocalId);
            return CreateBoxTreeBox (
                block.LocalId,
                block.FBDCallType, block.TypeName,
                block.InstanceName, block.InputVariables, block.InOutVariables, block.OutputVariables,
                block.FBDInputParamTypes, block.FBDOutputParamTypes, block.STCode, block.AddData);
        }

        /// <summary>
        ///     Implements input of result into operand
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(InVariable inVariable)
        {
            // Removed before building, the same way as for a block.
            _pending.Remove (inVariable.LocalId);
            // Registered at once so later connections from this variable find it in _results and
            // share it through ConnectToExistingBoxTree.
            var opTree = CreateBoxTreeAndRegister<BoxTreeOperand>(inVariable.LocalId, () => new BoxTreeOperand());
            // The operand is assigned only when the tree exposes one.
            if (opTree.Operand != null)
            {
                opTree.Operand.OperandExpr = inVariable.Expression;
            }
            // Negation, edge and storage modifiers of the variable are copied onto the operand
            // tree's flags.
            Common.SetFlags (opTree.Flags, inVariable.Negated, inVariable.Edge, inVariable.Storage);

            ReadAddData(inVariable.AddData, opTree, _reporter);

            // An input variable reaches no network of its own, so the network part is null.
            return new FBDImplementationPart (opTree, null);
        }

        /// <summary>
        ///     Implements assignment to variable.
        /// </summary>
        /// <param name="outVariable"></param>
        /// <returns></returns>
        public FBDImplementationPart CreateImplementationPart(OutVariable outVariable)
        {
            // Builds an assignment whose output operand is the variable expression, with no jump
            // and no return flag.
            _pending.Remove (outVariable.LocalId);

            return CreateBoxTreeAssign (outVariable.LocalId,
                outVariable.Expression,
                outVariable.Negated,
                outVariable.Edge,
                outVariable.Storage,
                outVariable.ConnectionPointIn,
                false, false, outVariable.AddData);
        }

        /// <summary>
        ///     Implements assignment to variable and back assignment.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(InOutVariable inOutVariable)
        {
            // In-out variables get no tree, only a warning.
            _pending.Remove (inOutVariable.LocalId);
            _reporter.ReportWarning (Strings.ImportWarning_FBD_InOutVariableIgnored);

            return null;
        }

        /// <summary>
        ///     Labels should have been processed outside of the network generation.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Label label)
        {
            // Same handling as Comment: debug builds fail, and the id still leaves pending.
            Debug.Fail ("Labels should have been processed outside of the network generation.");
            _pending.Remove (label.LocalId);

            // The Label object is connected on the right side with a Jump object with the support of ElreVia. Other 
            // implementations assure this, but you should never rely on an XML as valid ;(.
            return null;
        }

        /// <summary>
        ///     Implements conditional jump expression
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Jump jump)
        {
            _pending.Remove (jump.LocalId);
            // The label name becomes the output operand with the Jump flag set; negation is kept,
            // and edge and storage are always None.
            return CreateBoxTreeAssign (jump.LocalId,
                jump.Label,
                jump.Negated,
                EdgeModifier.None,
                StorageModifier.None,
                jump.ConnectionPointIn,
                true, false, jump.AddData);
        }

        /// <summary>
        /// ///     Implements conditional return
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Return ret)
        {
            _pending.Remove (ret.LocalId);
            // A null expression leaves the operand text at its default, and only the Return flag
            // marks it.
            return CreateBoxTreeAssign (ret.LocalId,

                null,

                ret.Negated,

                EdgeModifier.None,
                StorageModifier.None,
                ret.ConnectionPointIn,
                false, true, ret.AddData);
        }


        /// <summary>
        ///     Implements assignment
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Coil coil)
        {
            _pending.Remove (coil.LocalId);

            // The storage modifier is kept, the edge modifier is dropped, and the operand text
            // stays at its default.
            return CreateBoxTreeAssign (coil.LocalId,

                null,

                coil.Negated,

                EdgeModifier.None,
                coil.Storage,
                coil.ConnectionPointIn,
                false, false, coil.AddData);
        }

        /// <summary>
        ///     Implements input of value from operand
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Contact contact)
        {
            // Removed before building, like the other elements that produce a tree.
            _pending.Remove (contact.LocalId);
            var opTree = CreateBoxTreeAndRegister<BoxTreeOperand>(contact.LocalId, () => new BoxTreeOperand());
            if (opTree.Operand != null)
            {
                // The operand text comes from the FormalParameter of the first input connection,
                // so this expects at least one connection.
                var text = contact.ConnectionPointIn.ConnectionsOrExpression.GetInputConnections()[0].FormalParameter;
                opTree.Operand.OperandExpr = text;
            }
            // Flags come from the contact's own negation, edge and storage values.
            Common.SetFlags (opTree.Flags, contact.Negated, contact.Edge, contact.Storage);

            ReadAddData(contact.AddData, opTree, _reporter);

            return new FBDImplementationPart (opTree, null);
        }

        /// <summary>
        ///     Left power rail is not supported.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(LeftPowerRail leftPowerRail)
        {
            // Returns null without a warning, and unlike the other unsupported elements it leaves
            // its id in _pending.
            return null;
        }

        /// <summary>
        ///     Right power rail is not supported.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(RightPowerRail rightPowerRail)
        {

            // Same as the left rail: no tree, no warning, and the id stays pending.
            return null;
        }

        /// <summary>
        /// Builds a box tree from a block or vendor element: it sets the call type, appends input
        /// parameters with their resolved source trees, then output parameters with their
        /// destinations, and returns the box with the last network reported by an input.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
        private FBDImplementationPart CreateBoxTreeBox(
            ulong nLocalId,
            string stCallType,
            string stTypeName,
            string stInstanceName,

            IList<BoxInputVariable> inputVariables,
            IList<BoxInOutVariable> inOutVariables,

            IList<BoxOutputVariable> outputVariables,

            String stInputParameterTypes,
            String stOutputParameterTypes,

            String stSTCode,

            AddData addData)
        {
            // Graphical object of the box itself, passed to the EN and ENO helpers.
            GraphicalObjectBase boxTreeObj = _fbd[nLocalId];
            // Registered before its inputs are resolved, because ConnectToExistingBoxTree reads
            // _results[nLocalId] for the destination under construction.
            IBoxTreeBox8 boxTree = CreateBoxTreeAndRegister(nLocalId, () => new BoxTreeBox());
            // Set from any input whose source already belongs to a network; when several inputs
            // report one, the last one wins.
            INetwork connectedNetwork = null;

            // Maps the PLCopenXML call-type string to an Operator; an unknown string is reported
            // as an error but the box is still built with Operator.None.
            if (stCallType != null)
            {
                switch (stCallType)
                {
                    case "program":
                        boxTree.CallType = Operator.Program;
                        break;
                    case "functionblock":
                        boxTree.CallType = Operator.FBCall;
                        break;
                    case "function":
                        boxTree.CallType = Operator.Function;
                        break;
                    case "action":
                        boxTree.CallType = Operator.CallAction;
                        break;
                    case "method":
                        boxTree.CallType = Operator.MethodCall;
                        break;
                    case "super":
                        boxTree.CallType = Operator.Super;
                        break;
                    case "operator":
                        // The type name is scanned, and if its first token is an operator, that
                        // operator becomes the call type; otherwise the call type is None.
                        var scanner = APEnvironment.LanguageModelMgr.CreateScanner (stTypeName, false, false, false, false);
                        IToken operatorToken;
                        if (scanner.GetNext (out operatorToken) == TokenType.Operator)
                            boxTree.CallType = scanner.GetOperator (operatorToken);
                        else
                            boxTree.CallType = Operator.None;
                        break;
                    // Execute boxes carry ST code in a snippet, and a null stSTCode gives an empty
                    // text.
                    case "execute":
                        boxTree.CallType = Operator.None;
                        boxTree.BoxType = "EXECUTE";
                        if (boxTree != null)
                        {
                            boxTree.ProvidesSTSnippet = true;
                            stCallType = "execute";
                            boxTree.STSnippet = new STSnippet();
                            boxTree.STSnippet.Initialize();
                            // The snippet document takes the owner object's unique id generator
                            // before its text is set.
                            boxTree.STSnippet.Snippet.TextDocument.SetUniqueIdGenerator(_fbd.OwnerObject.UniqueIdGenerator);
                            boxTree.STSnippet.Snippet.TextDocument.Text = stSTCode == null ? string.Empty : stSTCode;
                        }
                        break;
                    default:
                        _reporter.ReportError(string.Format(Strings.ImportError_CallTypeMalformed, stCallType));
                        boxTree.CallType = Operator.None;
                        break;
                }
            }
            else
            {
                // Without a call type the code guesses one: an identifier type name with an
                // instance name becomes FBCall, for example type Foo with instance foo1, and
                // without an instance name it becomes Function.
                _reporter.ReportWarning (Strings.ImportWarning_CallTypeMissing);

                if (stTypeName != null)
                {
                    var scanner = APEnvironment.LanguageModelMgr.CreateScanner (stTypeName, false, false, false, false);
                    IToken scannedType;
                    if (scanner.Match (TokenType.Ident, false, out scannedType) > 0)
                    {
                        if (stInstanceName != null)
                            boxTree.CallType = Operator.FBCall;
                        else
                            boxTree.CallType = Operator.Function;
                    }
                    else
                    {
                        // A type name that is not an identifier still gives a call type if it
                        // scans as an operator.
                        if (scannedType.Type == TokenType.Operator)
                            boxTree.CallType = scanner.GetOperator (scannedType);
                        else
                            boxTree.CallType = Operator.None;
                    }
                }
                else
                    boxTree.CallType = Operator.None;
            }

            // Runs after the switch, so a non-null type name replaces the BoxType "EXECUTE" set
            // above.
            if (stTypeName != null)
                boxTree.BoxType = stTypeName;
            
            // The instance operand is cleared first, so a box without an instance name keeps no
            // old text.
            boxTree.Instance.OperandExpr = null;
            if (stInstanceName != null && boxTree.Instance != null)
                boxTree.Instance.OperandExpr = stInstanceName;

            // Parameter types are space-separated and matched to parameters by position; for
            // example "BOOL INT" gives the first two inputs those types and any further input an
            // empty type.
            string[] aInputParameterTypes = stInputParameterTypes == null ? new string[0] : stInputParameterTypes.Split (' ');
            // Output types stay null when absent, and the output loop checks for that.
            string[] aOutputParameterTypes = null;
            if (stOutputParameterTypes != null)
                aOutputParameterTypes = stOutputParameterTypes.Split (' ');

            //The syntax of inputvariables is different from that of inoutClients. Therefore a common list is created.
            var variables = ((inputVariables == null)
                ? new List<AbstractBoxVariable>()
                : new List<AbstractBoxVariable>(inputVariables)).Concat (
                            (inOutVariables == null)
                            ? new List<BoxInOutVariable>()
                            : new List<BoxInOutVariable>(inOutVariables)).ToList();

            // Inputs are handled only when the box exposes an input parameter list.
            if (boxTree.InputParams != null)
            {
                // EN handling runs on the merged list before the loop below walks it.
                NWLImportCommon.MayBeAddEn (boxTree, boxTreeObj, variables);

                // The index i is shared by the variable list, the input types and SetInputFlag, so
                // inputs come first and in-outs after them.
                for (int i = 0; i < variables.Count; i++)
                {
                    ConnectionPointIn connPointIn;
                    var clientAsInVar = variables[i] as BoxInputVariable;
                    // Input and in-out variables keep their connection point on different types;
                    // any other kind of variable is skipped.
                    if (clientAsInVar != null)
                        connPointIn = clientAsInVar.ConnectionPointIn;
                    else
                    {
                        var clientAsInOutVar = variables[i] as BoxInOutVariable;
                        if (clientAsInOutVar == null)
                            continue;
                        connPointIn = clientAsInOutVar.ConnectionPointIn;
                    }

                    // A missing formal parameter is appended as an empty name.
                    var stFormalParameter = variables[i].FormalParameter ?? string.Empty;

                    var stType = string.Empty;
                    if (i < aInputParameterTypes.Length)
                        stType = aInputParameterTypes[i];
                    // The parameter is appended before its source is resolved, so it exists even
                    // when no source is found.
                    boxTree.InputParams.AppendParam (stFormalParameter, stType);

                    string stConnectedInputFormalParameter;
                    bool bConnectedToExistingBoxTree;
                    // May build the source recursively, or hand back a shared tree when the source
                    // already has one.
                    var implPart = GetOrCreateBoxTreeForConnectionPointIn(
                                        nLocalId, 
                                        connPointIn, 
                                        out stConnectedInputFormalParameter, 
                                        out bConnectedToExistingBoxTree);

                    if (implPart != null)
                    {
                        if (implPart.ConnectedToExistingNetwork != null)
                            connectedNetwork = implPart.ConnectedToExistingNetwork;
                        // A newly built source is appended as a child; an existing source was
                        // already wired by ConnectToExistingBoxTree.
                        if (!bConnectedToExistingBoxTree)
                        {
                            if(implPart.BoxTree != null)
                            {
                                boxTree.AppendInputItem(implPart.BoxTree);

                                // When the body supports input flags, the input's modifiers go on
                                // the box at index i; otherwise they go on the child tree itself.
                                if (boxTree != null && _fbd.SupportsBoxInputFlags)
                                {
                                    var flags = new Flags();
                                    Common.SetFlags (flags, variables [i].Negated, variables[i].Edge, variables[i].Storage);
                                    boxTree.SetInputFlag(i, flags);
                                }
                                else
                                    Common.SetFlags (implPart.BoxTree.Flags, variables [i].Negated, variables[i].Edge, variables[i].Storage);
                            }
                        }
                        else if (bConnectedToExistingBoxTree && implPart.BoxTree is IBoxTreeDemux && boxTree != null)
                        {
                            var flags = new Flags();
                            Common.SetFlags(flags, variables [i].Negated, variables[i].Edge, variables[i].Storage);
                            boxTree.SetInputFlag(i, flags);
                        }
                    }
                }
            }

            // Outputs are handled only when the element lists output variables and the box exposes
            // an output parameter list.
            if (outputVariables != null && boxTree.OutputParams != null)
            {
                // Only the first output that writes to a variable uses the box's own assignment
                // slot; later ones have to become explicit output operands.
                bool bAlreadyAssigned = false;

                // ENO handling runs on the output list before the outputs are appended.
                NWLImportCommon.MayBeAddEno (boxTree, boxTreeObj, outputVariables);

                for (int i = 0; i < outputVariables.Count; i++)
                {
                    var outputVariable = outputVariables[i];
                    var stFormalParameter = outputVariable.FormalParameter;
                    string stType = string.Empty;
                    // Output types are taken by position when present.
                    if (aOutputParameterTypes != null && aOutputParameterTypes.Length > i)
                        stType = aOutputParameterTypes[i];

                    // An unnamed output also drops its type, so both the name and the type become
                    // empty.
                    if (stFormalParameter == null)
                    {
                        stFormalParameter = string.Empty;
                        stType = string.Empty;
                    }
                    boxTree.OutputParams.AppendParam (stFormalParameter, stType);

                    if (boxTree.Outputs != null)
                    {
                        LList<Destination> connectedIntermediates;
                        // An output with an inline expression becomes an operand carrying that
                        // expression and the output's modifiers.
                        if (outputVariable.ConnectionPointOut != null && outputVariable.ConnectionPointOut.Expression != null)
                        {
                            IOperand op = new Operand();
                            op.OperandExpr = outputVariable.ConnectionPointOut.Expression;
                            Common.SetFlags (op.Flags, outputVariable.Negated, outputVariable.Edge, outputVariable.Storage);
                            boxTree.Outputs.AppendOutputItem(op);
                        }
                        else if (ExistsOutputConnection(nLocalId, outputVariable.FormalParameter, out connectedIntermediates))
                        {
                            // Connected to Variable: If destination is already assigned the return is set to NULL
                            // If so, variable is set through special trick in the Output

                            GraphicalObjectBase connectedObject = connectedIntermediates.First().Object;

                            // When a second output reaches a variable, the variable is turned into
                            // an output operand, but only if it is an OutVariable with exactly one
                            // input connection naming this output.
                            if (bAlreadyAssigned)
                            {
                                // Try to take operand from Variable
                                var outVariable = connectedObject as OutVariable;
                                if (outVariable != null)
                                {
                                    var outConnections = outVariable.GetInputConnections();
                                    if (outConnections != null)
                                    {
                                        int connectionCount = outConnections.Count();
                                        if (connectionCount == 1)
                                        {
                                            if (outConnections.First().FormalParameter == outputVariable.FormalParameter)
                                            {
                                                IOperand op = new Operand();
                                                op.OperandExpr = outVariable.Expression;

                                                bool jn = false;
                                                EdgeModifier ee = EdgeModifier.None;
                                                StorageModifier es = StorageModifier.None;
                                                // jn is the exclusive-or of both negations: one
                                                // negated side gives true, and both negated cancel
                                                // out to false.
                                                if ((outVariable.Negated && outputVariable.Negated == false) || (outVariable.Negated == false && outputVariable.Negated))
                                                    jn = true;
                                                // The edge modifier is taken from whichever side has
                                                // one; when both sides have one, a warning is
                                                // reported and None is kept.
                                                if (outVariable.Edge != EdgeModifier.None && outputVariable.Edge == EdgeModifier.None)
                                                    ee = outVariable.Edge;
                                                else if (outVariable.Edge == EdgeModifier.None && outputVariable.Edge != EdgeModifier.None)
                                                    ee = outputVariable.Edge;
                                                else if (outVariable.Edge != EdgeModifier.None && outputVariable.Edge != EdgeModifier.None)
                                                    _reporter.ReportWarning(Strings.ImportWarning_FBD_DoubleEdgeModifierNotSupported);
                                                // Storage follows the same rule as edge: one side
                                                // wins, and both sides give a warning and None.
                                                if (outVariable.Storage != StorageModifier.None && outputVariable.Storage == StorageModifier.None)
                                                    es = outVariable.Storage;
                                                else if (outVariable.Storage == StorageModifier.None && outputVariable.Storage != StorageModifier.None)
                                                    es = outputVariable.Storage;
                                                else if (outVariable.Storage != StorageModifier.None && outputVariable.Storage != StorageModifier.None)
                                                    _reporter.ReportWarning(Strings.ImportWarning_FBD_DoubleStorageModifierNotSupported);
                                                
                                                // Box outputs cannot carry an edge modifier, so any
                                                // edge found is dropped with a warning.
                                                if(ee != EdgeModifier.None)
                                                {
                                                    ee = EdgeModifier.None; // Ignore edge modifier
                                                    _reporter.ReportWarning(Strings.ImportWarning_FBD_EdgeModifierNotSupportedForBoxOutput);
                                                }
                                                // A negation combined with Set or Reset is folded
                                                // into the opposite storage; for example, a negated
                                                // output into a Set variable becomes Reset with no
                                                // negation.
                                                if(jn)
                                                {
                                                    if(es == StorageModifier.Set)
                                                    {
                                                        es = StorageModifier.Reset;
                                                        jn = false;
                                                        _reporter.ReportWarning(Strings.ImportWarning_FBD_ConcurrentNegationStorageModifier);
                                                    }
                                                    else if(es == StorageModifier.Reset)
                                                    {
                                                        es = StorageModifier.Set;
                                                        jn = false;
                                                        _reporter.ReportWarning(Strings.ImportWarning_FBD_ConcurrentNegationStorageModifier);
                                                    }
                                                }

                                                Common.SetFlags(op.Flags, jn, ee, es);
                                                boxTree.Outputs.AppendOutputItem(op);
                                                // The variable is now part of this box, so it must
                                                // not also be built as its own assignment.
                                                _pending.Remove(outVariable.LocalId);
                                            }
                                            else
                                                _reporter.ReportWarning(Strings.ImportWarning_FBD_OutVariableIgnored);
                                        }
                                        else if (connectionCount > 1)
                                            _reporter.ReportWarning(Strings.ImportWarning_FBD_MultipleBoxOutputConnectionNotSupported);
                                    }
                                }
                                else
                                    _reporter.ReportWarning(Strings.ImportWarning_FBD_MultipleBoxOutputConnectionNotSupported);
                            }
                            else
                            {
                                // Write to Variable
                                boxTree.Outputs.AppendOutputItem(null); // Temporary - just increase the output list count
                                // The modifiers of the variable-writing output are stored on the
                                // box flags.
                                Common.SetFlags(boxTree.Flags, outputVariable.Negated, outputVariable.Edge, outputVariable.Storage);
                                // Return to variable flag will be set in Assignment created where variable is connected
                                bAlreadyAssigned = true;
                            }
                        }
                        else if (outputVariable.ConnectionPointOut != null && outputVariable.ConnectionPointOut.Expression == null && bAlreadyAssigned == false)
                        {
                            boxTree.Outputs.AppendOutputItem(null); // Temporary - just increase the output list count
                            Common.SetFlags(boxTree.Flags, outputVariable.Negated, outputVariable.Edge, outputVariable.Storage);
                            // Return to variable flag will be set in Assignment created where variable is connected
                            bAlreadyAssigned = true;
                        }
                        else
                        {
                            // Create ??? if connection is missing
                            IOperand op = new Operand();
                            op.OperandExpr = string.Empty; // This marks data operators with known code

                            Common.SetFlags (op.Flags, outputVariable.Negated, outputVariable.Edge, outputVariable.Storage);

                            boxTree.Outputs.AppendOutputItem(op);
                        }
                    }
                }
            }

            // Parsing External AddData
            ReadAddData(addData, boxTree, _reporter);

            return new FBDImplementationPart(boxTree, connectedNetwork);
        }

        /// <summary>
        /// Builds an assignment tree for OutVariable, Jump, Return and Coil: one output operand
        /// carrying the target and its flags, and an RValue taken from the single input connection.
        /// </summary>
        private FBDImplementationPart CreateBoxTreeAssign (
            ulong nLocalId,

            string stExpression,
            bool bNegated,

            EdgeModifier edge,
            StorageModifier storage,
            ConnectionPointIn connectionPointIn, bool bJump, bool bReturn, AddData addData)
        {
            // Registered before the input is resolved, so that ConnectToExistingBoxTree can read
            // _results[nLocalId].
            var boxTree = CreateBoxTreeAndRegister (nLocalId, () => new BoxTreeAssign());

            if (boxTree.Outputs != null)
            {
                IOperand op = new Operand();
                // A null expression, as from Coil and Return, leaves the operand text at its
                // default.
                if (stExpression != null)
                    op.OperandExpr = stExpression;
                Common.SetFlags (op.Flags, bNegated, edge, storage);
                if (op.Flags != null)
                {
                    // Jump and Return are set after SetFlags, on the same flags object.
                    op.Flags.Jump = bJump;
                    op.Flags.Return = bReturn;
                }
                boxTree.Outputs.AppendOutputItem(op);
            }

            string stConnectedFormalParameter;
            bool bConnectedToExistingBoxTree;

            // Resolves the source of the assignment, which may build the source recursively or
            // share an existing one.
            var implPart = GetOrCreateBoxTreeForConnectionPointIn(nLocalId, connectionPointIn, out stConnectedFormalParameter, out bConnectedToExistingBoxTree);

            // Only a newly built source becomes the RValue; for an existing source,
            // ConnectToExistingBoxTree has already set a demux as RValue or added this target to
            // an existing assignment.
            if (!bConnectedToExistingBoxTree && implPart != null && implPart.BoxTree != null)
                boxTree.RValue = implPart.BoxTree;

            // When no source could be set, the RValue becomes an operand with the text "???".
            if (boxTree.RValue == null)
            {
                var iop = new BoxTreeOperand();
                iop.Operand.OperandExpr = "???";
                boxTree.RValue = iop;
            }

            ReadAddData(addData, boxTree, _reporter);
            // The network reported by the source, if any, is passed on to the caller.
            return new FBDImplementationPart (boxTree, implPart != null ? implPart.ConnectedToExistingNetwork : null);
        }

        /// <summary>
        /// Resolves the tree that feeds one input connection point: an inline expression becomes an
        /// operand, a connected source is shared or built, and null means nothing is connected.
        /// </summary>
        private FBDImplementationPart GetOrCreateBoxTreeForConnectionPointIn(
                ulong nLocalId, 
                ConnectionPointIn connectionPointIn, 
                out string stFormalParameter, 
                out bool bConnectedToExistingBoxTree)
        {
            // The out values default to no formal parameter and a new tree.
            stFormalParameter = null;
            bConnectedToExistingBoxTree = false;

            // A missing connection point, or one without content, gives null.
            if (connectionPointIn != null && connectionPointIn.ConnectionsOrExpression != null)
            {
                if (connectionPointIn.ConnectionsOrExpression is Connections)
                {
                    // Gets the data provider
                    var connections = ((Connections) connectionPointIn.ConnectionsOrExpression).GetInputConnections();
                    // Only the first connection is followed; any further connections on the same
                    // point are not used.
                    if (connections != null && connections.Count > 0)
                    {
                        var connection = connections[0];

                        //FormalParameter of the block is the destination.
                        IBoxTree dataProvider;
                        GraphicalObjectBase dataProviderGraphObj = null;

                        ulong connectionLocalId;
                        // A queued intermediate that reads the same source and formal parameter
                        // takes the place of the source, and the loop stops right after the
                        // removal, so each intermediate is consumed once and the enumeration does
                        // not continue over the changed list.
                        foreach(ulong intermediate in _queuedIntermediates)
                        {
                            var connsIn = _fbd[intermediate].GetInputConnections();
                            if (connsIn != null)
                            {
                                // Only the first input connection of each intermediate is
                                // compared.
                                var inftFirst = connsIn.First();
                                if(connection.RefLocalId == inftFirst.RefLocalId
                                    && connection.FormalParameter == inftFirst.FormalParameter)
                                { // The connection is to the Intermediate, not to the Original Connected Object directly
                                    dataProviderGraphObj = _fbd[intermediate];
                                    _queuedIntermediates.Remove(intermediate);
                                    break;
                                }
                            }
                        }


                        // In the normal case the source object's own tree and output name are
                        // used.
                        if ( dataProviderGraphObj == null ) // Normal Case
                        {
                            stFormalParameter = connection.FormalParameter;
                            _results.TryGetValue(connection.RefLocalId, out dataProvider);
                            connectionLocalId = connection.RefLocalId;
                        }
                        else
                        { // A queued Intermediate Object was encountered -> Use this instead as data provider
                            // Intermediates are read through an empty formal parameter and their
                            // own registered tree.
                            stFormalParameter = string.Empty;
                            _results.TryGetValue(dataProviderGraphObj.LocalId, out dataProvider);
                            connectionLocalId = dataProviderGraphObj.LocalId;
                        }


                        // An existing tree is shared instead of rebuilt; the destination must
                        // already be registered, because _results[nLocalId] is read here.
                        if (dataProvider != null)
                        {
                            var ibt = ConnectToExistingBoxTree (
                                new KeyValuePair<ulong, IBoxTree> (connection.RefLocalId, dataProvider),
                                new KeyValuePair<ulong, IBoxTree> (nLocalId, _results[nLocalId]),
                                stFormalParameter);

                            if (ibt != null)
                            {
                                bConnectedToExistingBoxTree = true;
                                // A shared tree is returned together with the network recorded for
                                // its source.
                                return new FBDImplementationPart(ibt, _networks[connectionLocalId]);
                            }
                        }

                        //data provider doesn't have a box tree yet -> 
                        //create it and "return" its Tree.
                        GraphicalObjectBase connectedObject = _fbd[connectionLocalId];
                        // An id that the body does not contain gives null.
                        if (connectedObject == null)
                            return null;

                        // Recursion
                        var implPart = connectedObject.CreateImplementationPart (this);
                        // Unsupported sources return null, so an operand with empty text is used
                        // in their place and the caller still gets an input.
                        if (implPart == null || implPart.BoxTree == null)
                        {
                            var errorBoxTree = new BoxTreeOperand();
                            if (errorBoxTree.Operand != null)
                                errorBoxTree.Operand.OperandExpr = string.Empty;
                            implPart = new FBDImplementationPart(errorBoxTree, null);
                        }
                        return implPart;
                    }
                }
                else if (connectionPointIn.ConnectionsOrExpression is Expression)
                {
                    // Inline expressions become an operand that is not registered in _results.
                    var boxTree = new BoxTreeOperand();
                    if (boxTree.Operand != null)
                        boxTree.Operand.OperandExpr = ((Expression) connectionPointIn.ConnectionsOrExpression).ExpressionText;
                    return new FBDImplementationPart (boxTree, null);
                }
                else
                    Debug.Fail ("Unknown ConnectionsOrExpression type.");
            }

            return null;
        }

        /// <summary>
        ///     Check, whether a box tree with the specified expression already exists.
        ///     If so, the existing box tree is taken and a special demultiplexer box tree is
        ///     created to avoid the box tree to be merged.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destinationUnderConstruction"></param>
        /// <param name="stFormalParameter"></param>
        private IBoxTree ConnectToExistingBoxTree (
            KeyValuePair<ulong, IBoxTree> source,
            KeyValuePair<ulong, IBoxTree> destinationUnderConstruction,
            string stFormalParameter)
        {
            // Both trees must exist, since callers register the destination before calling.
            Debug.Assert (source.Value != null);
            Debug.Assert (destinationUnderConstruction.Value != null);

            // The destination object is looked up so its kind can be checked below.
            GraphicalObjectBase destinationObject = _fbd[destinationUnderConstruction.Key];
            Debug.Assert (destinationObject != null);

            // Holds another destination that already reads this output, together with the input
            // index it reads it on; it stays null when no demux is needed.
            KeyValuePair<IBoxTree, int>? mergingInput = null;

            // Only box and operand sources are considered for sharing; any other source is
            // returned unchanged.
            if (source.Value is IBoxTreeBox || source.Value is IBoxTreeOperand)
            {
                bool bRightOutputParameter;
                if (source.Value is IBoxTreeBox)
                {
                    // The first null output slot marks the output that feeds a variable, as left
                    // by CreateBoxTreeBox; with no null slot the name is null.
                    int nUnassignedOutput = -1;

                    var boxTreeBox = (IBoxTreeBox) source.Value;
                    var alOutputs = boxTreeBox.Outputs != null ? boxTreeBox.Outputs.List : null;
                    
                    if(alOutputs != null)
                    {
                        for(int i = 0; i < alOutputs.Length; i++)
                        {
                            if(alOutputs[i] == null)
                            {
                                nUnassignedOutput = i;
                                break;
                            }
                        }
                    }
                    string outParamFormalName = source.Value is IBoxTreeBox && boxTreeBox.OutputParams != null
                        && boxTreeBox.OutputParams.Names != null
                        && nUnassignedOutput >= 0 && nUnassignedOutput < boxTreeBox.OutputParams.Names.Length
                        ? boxTreeBox.OutputParams.Names[nUnassignedOutput] : null;

                    // For example, with outputs [op, null] named [Q, ET], a request for ET
                    // matches; a null request matches when no name was found.
                    bRightOutputParameter = (stFormalParameter == outParamFormalName);
                }
                else
                    bRightOutputParameter = true;

                if (bRightOutputParameter)
                {
                    LList<Destination> connectedIntermediates;
                    // Finds every object that reads this output of the source.
                    if (ExistsOutputConnection(source.Key, stFormalParameter, out connectedIntermediates))
                    {
                        //Search an intermediate, which has a box tree.
                        IBoxTree existingDestination = null;
                        int intermediatesInputIndex = -1;
                        // The first destination other than the one being built that already has a
                        // tree is chosen, and its input index is kept.
                        foreach(var tuple in connectedIntermediates)
                        {
                            var cgo = tuple.Object;
                            if (cgo.LocalId != destinationUnderConstruction.Key && _results.TryGetValue(cgo.LocalId, out existingDestination))
                            {
                                intermediatesInputIndex = tuple.InputIndex;
                                break;
                            }
                        }

                        Debug.Assert (existingDestination != null);

                        // An existing assignment can take one more output, so a variable, jump or
                        // return destination is added to it instead of being joined through a
                        // demux.
                        if(existingDestination is IBoxTreeAssign)
                        { // If the Source is an intermediate then maybe instead of connecting boxtrees of 2 intermediate objects, 
                            // The new to create Object should simply be inserted in the Output of the Intermediate-Assignment that was found
                            if(destinationObject is OutVariable || destinationObject is Jump || destinationObject is ELREVIA.PLCopenXMLCommon.Return)
                            {
                                // The new operand copies the destination's target and modifiers,
                                // with Jump and Return set to match its kind.
                                IOperand op = new Operand();
                                if(destinationObject is OutVariable)
                                {
                                    op.OperandExpr = ((OutVariable)destinationObject).Expression;
                                    op.Flags.Jump = false;
                                    op.Flags.Return = false;
                                    Common.SetFlags(op.Flags, ((OutVariable)destinationObject).Negated, ((OutVariable)destinationObject).Edge, ((OutVariable)destinationObject).Storage);
                                }
                                else if(destinationObject is Jump)
                                {
                                    op.OperandExpr = ((Jump)destinationObject).Label;
                                    op.Flags.Jump = true;
                                    op.Flags.Return = false;
                                    Common.SetFlags(op.Flags, ((Jump)destinationObject).Negated, EdgeModifier.None, StorageModifier.None);
                                }
                                else if(destinationObject is ELREVIA.PLCopenXMLCommon.Return)
                                {
                                    op.Flags.Jump = false;
                                    op.Flags.Return = true;
                                    Common.SetFlags(op.Flags, ((ELREVIA.PLCopenXMLCommon.Return)destinationObject).Negated, EdgeModifier.None, StorageModifier.None);
                                }

                                // mergingInput stays null here, so the source is returned
                                // unchanged and the caller appends nothing.
                                if(((IBoxTreeAssign)existingDestination).Outputs != null)
                                    ((IBoxTreeAssign)existingDestination).Outputs.AppendOutputItem(op);
                                //assignment is modifed. This changes affect now all incoming links
                            }
                            else // If connecting to intermediate not to output, then link the found Assignment to the next Object instead of
                                mergingInput = new KeyValuePair<IBoxTree, int> (existingDestination, intermediatesInputIndex);
                        }
                        else // If it is not an Assignment go on normally
                            mergingInput = new KeyValuePair<IBoxTree, int> (existingDestination, intermediatesInputIndex);
                    }
                    else
                        Debug.Fail ("Connection expected.");
                }
            }

            // A merge connects the source, the earlier destination and the new destination through
            // demux trees that share one VarId.
            if (mergingInput != null)
            {
                // The network that holds the source is searched for a demux that already reads
                // this source.
                var fbdObj = _networks[source.Key];
                Debug.Assert (fbdObj != null);

                IBoxTreeDemux demux = null;
                for (int i = 0; i < fbdObj.NetworkItemCount; i++)
                {
                    var tempBoxTree = fbdObj.GetTree (i);
                    if (tempBoxTree is IBoxTreeDemux && ((IBoxTreeDemux) tempBoxTree).Input == source.Value)
                    {
                        demux = (IBoxTreeDemux) tempBoxTree;
                        break;
                    }
                }

                // On the first merge, a demux fed by the source is inserted at the front of the
                // network, and the earlier destination's input is replaced by a second demux with
                // the same VarId.
                if (demux == null)
                {
                    // The hash is made non-negative with Math.Abs, which throws OverflowException
                    // if the hash is int.MinValue.
                    int varId = Math.Abs (Guid.NewGuid().GetHashCode());
                    demux = new BoxTreeDemux();
                    demux.SetInputTree (0, source.Value);
                    demux.VarId = varId;
                    fbdObj.InsertTree (0, demux);


                    var target = new BoxTreeDemux();
                    target.VarId = varId;

                    //Mapping into the multiplexer/box tree must take place
                    var mergingInputKVP = mergingInput.Value;
                    // An assignment gets the demux as its RValue, and a box gets it at the
                    // recorded input index, replaced in place when IBoxTreeBox6 is available or
                    // removed and inserted otherwise.
                    if (mergingInputKVP.Key is IBoxTreeAssign)
                        ((IBoxTreeAssign) mergingInputKVP.Key).RValue = (IBoxTree) target;
                    else if (mergingInputKVP.Key is IBoxTreeBox)
                    {
                        var ibtb6 = mergingInputKVP.Key as IBoxTreeBox6;
                        if (ibtb6 != null)
                            ibtb6.ReplaceInput(mergingInputKVP.Value, target);
                        else
                        {
                            ((IBoxTreeBox)mergingInputKVP.Key).RemoveInputItem (mergingInputKVP.Value);
                            ((IBoxTreeBox)mergingInputKVP.Key).InsertInputItem(mergingInputKVP.Value, target);
                        }
                    }
                }

                // Every later destination gets its own demux that carries the same VarId.
                var demuxMyBox = new BoxTreeDemux();
                demuxMyBox.VarId = demux.VarId;
 
                //bypass: Creating the box trees and mapping into the multiplexer must take place
                if (destinationUnderConstruction.Value is IBoxTreeAssign)
                    ((IBoxTreeAssign) destinationUnderConstruction.Value).RValue = (IBoxTree) demuxMyBox;
                else if (destinationUnderConstruction.Value is IBoxTreeBox)
                    ((IBoxTreeBox) destinationUnderConstruction.Value).AppendInputItem(demuxMyBox);

                //add the multiplexer
                fbdObj.AppendTree (_results[_nTerminalLocalId]);

                // Returning a demux makes CreateBoxTreeBox store the input's modifiers on the box.
                return demuxMyBox;
            }

            // Without a merge, the source tree itself is returned.
            return source.Value;
        }

        /// <summary>
        ///     Gets all objects that point connect to the specified object
        /// </summary>
        /// <param name="localId">LocalId of object</param>
        /// <param name="formalparameter">Formalparameter which is connected (For anything besides boxes only output=1 possible so null can be given)</param>
        /// <param name="destinations"></param>
        /// <returns></returns>
        private bool ExistsOutputConnection (ulong localId, string formalparameter, out LList<Destination> destinations)
        {
            destinations = null;

            foreach (var fbdObject in _fbd.GetAllObjects())
            {
                var connections = fbdObject.GetInputConnections();
                if (connections != null)
                {
                    // The index counts the position within that object's connection list and
                    // becomes the destination's input index; for example, a match on the second
                    // connection gives index 1.
                    int i = 0;
                    foreach (var connection in connections)
                    {
                        if (connection.RefLocalId == localId && connection.FormalParameter == formalparameter)
                        {
                            if (destinations == null)
                                destinations = new LList<Destination>();
                            destinations.Add(new Destination(fbdObject, i));
                        }
                        ++i;
                    }
                }
            }

            // Returns true as soon as at least one match is found, and destinations stays null
            // otherwise.
            return destinations != null;
        }

        /// <summary>
        /// Call once the network is built: every id in _created is mapped to it, replacing earlier
        /// entries, and _created is not cleared.
        /// </summary>
        internal void Finish (INetwork network)
        {
            foreach (ulong localId in _created)
                _networks[localId] = network;
        }

        /// <summary>
        /// SFC steps have no FBD equivalent, so they only give a warning and leave the pending
        /// list.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Step step)
        {
            _reporter.ReportWarning(Strings.ImportWarning_FBD_StepIgnored);
            _pending.Remove(step.LocalId);
            return null;
        }

        /// <summary>
        /// Jump steps are handled the same way as steps.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(JumpStep jumpStep)
        {
            _reporter.ReportWarning(Strings.ImportWarning_FBD_JumpStepIgnored);
            _pending.Remove(jumpStep.LocalId);
            return null;
        }

        /// <summary>
        /// Transitions are handled the same way as steps.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Transition transition)
        {
            _reporter.ReportWarning(Strings.ImportWarning_FBD_TransitionIgnored);
            _pending.Remove(transition.LocalId);
            return null;
        }

        /// <summary>
        /// Divergences are handled the same way as steps.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Divergence divergence)
        {
            _reporter.ReportWarning(Strings.ImportWarning_FBD_DivergenceIgnored);
            _pending.Remove(divergence.LocalId);
            return null;
        }

        /// <summary>
        /// Convergences are handled the same way as steps.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Convergence convergence)
        {
            _reporter.ReportWarning(Strings.ImportWarning_FBD_ConvergenceIgnored);
            _pending.Remove(convergence.LocalId);
            return null;
        }

        /// <summary>
        /// Actions are handled the same way as steps.
        /// </summary>
        public FBDImplementationPart CreateImplementationPart(Action action)
        {
            _reporter.ReportWarning(Strings.ImportWarning_FBD_ActionIgnored);
            _pending.Remove(action.LocalId);
            return null;
        }

#endregion
    }
}
