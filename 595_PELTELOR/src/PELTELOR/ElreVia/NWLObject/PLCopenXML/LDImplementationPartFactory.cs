/*
 * Converts the graphical objects of one PLCopenXML ladder diagram network into box trees. Starting
 * from an object, it follows each input connection back to the object that feeds it, building that
 * object first through the visitor `CreateImplementationPart` overloads. Every built tree is
 * registered in the shared `_results` map, and its id is removed from the shared `_pending` list.
 * When a source's output already feeds another tree, possibly one in an earlier network,
 * `ConnectToExistingBoxTree` either adds another assignment target or routes the value through a
 * pair of demux trees. `Finish` must run last: it applies the deferred input flags and records the
 * current network for every tree this instance created.
 */
namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	using ELREVIA.PLCopenXMLCommon;

	using PELTELOR.ElreVia.PLCopenXML;

	using PELTELOR.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Visitor factory for one network. Most element kinds that have no ladder equivalent are
	/// reported or dropped and return null.
	/// </summary>
	internal class LDImplementationPartFactory : IImplementationPartFactory<LDImplementationPart>
	{
		/// <summary>
		/// Diagram that local ids are resolved against, both through its indexer and through
		/// `IdGenerator`.
		/// </summary>
		private readonly LD _ld;
		/// <summary>
		/// Ids of the trees this instance registered; `Finish` maps each of them to the current
		/// network.
		/// </summary>
		private readonly List<ulong> _created = new List<ulong>();
		/// <summary>
		/// Negation, edge and storage settings that could not be set while building, because the
		/// destination input did not exist yet; `Finish` applies them.
		/// </summary>
		private readonly List<FlagsDeferral> _flagsDeferrals = new List<FlagsDeferral>();
		/// <summary>
		/// Caller's list of ids still to be converted; each visitor overload removes the id of the
		/// element it handles.
		/// </summary>
		private readonly List<ulong> _pending;
		/// <summary>
		/// Caller's map from local id to built tree. It is shared across networks, so a source
		/// found here may belong to an earlier network.
		/// </summary>
		private readonly Dictionary<ulong, IBoxTree> _results;
		/// <summary>
		/// Caller's map from local id to the network holding its tree. It is filled by `Finish` of
		/// earlier factories.
		/// </summary>
		private readonly Dictionary<ulong, INetwork> _networks;
		private readonly INetwork _currentNetwork;
		/// <summary>
		/// Key into `_results` of the tree that is appended to a source network after a demux has
		/// been inserted there.
		/// </summary>
		private readonly ulong _nTerminalLocalId;
		private readonly IPLCopenXMLImportReporter _reporter;

		/// <summary>
		/// Throws `ArgumentNullException` for every reference argument except `nTerminalLocalId`.
		/// The caller's collections are stored by reference, so updates made here are visible to
		/// the caller.
		/// </summary>
		internal LDImplementationPartFactory(LD ld, List<ulong> pending, Dictionary<ulong, IBoxTree> results, Dictionary<ulong, INetwork> networks, INetwork currentNetwork, ulong nTerminalLocalId, IPLCopenXMLImportReporter reporter)
		{
			if (ld == null) { throw new ArgumentNullException("ld"); }
			if (pending == null) { throw new ArgumentNullException("pending"); }
			if (results == null) { throw new ArgumentNullException("results"); }
			if (networks == null) { throw new ArgumentNullException("networks"); }
			if (currentNetwork == null) { throw new ArgumentNullException("currentNetwork"); }
			if (reporter == null) { throw new ArgumentNullException("reporter"); }

			_ld = ld;
			_pending = pending;
			_results = results;
			_networks = networks;
			_currentNetwork = currentNetwork;
			_nTerminalLocalId = nTerminalLocalId;
			_reporter = reporter;
		}

		/// <summary>
		/// Does nothing when `addData` is null or holds no local data; otherwise it passes the same
		/// array to every registered reader.
		/// </summary>
		private void ReadAddData(ELREVIA.PLCopenXMLCommon.AddData addData, INWLItem item, PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLImportReporter reporter)
		{
			if (addData == null)
			{
				return;
			}

			LocalData[] localData = addData.GetAll<LocalData>((name, handleUnknown, content) => new LocalData(name, handleUnknown, content));
			if (localData == null || localData.Length == 0)
			{
				return;
			}

			foreach (IPLCopenXMLAddDataReaderNWL reader in APEnvironment.AddDataReaders)
			{
				reader.ReadAddDataObjectLDBody(localData, item, reporter);
			}
		}

		#region IImplementationPartFactory<LDImplementationPart>

		/// <summary>
		/// Registers the tree before its inputs are resolved.
		/// `GetOrCreateBoxTreeForConnectionPointIn` reads `_results[nLocalId]` for the destination
		/// under construction, and that lookup would throw if the entry were missing.
		/// </summary>
		private T CreateBoxTreeAndRegister<T>(ulong nLocalId, Func<T> creatorFunc) where T : IBoxTree
		{
			T boxTree = creatorFunc();
			_results[nLocalId] = boxTree;
			_created.Add(nLocalId);
			return boxTree;
		}

		public LDImplementationPart CreateImplementationPart(Comment comment)
		{
			// `Debug.Fail` only acts in debug builds; otherwise the comment is just removed from
			// the pending list.
			Debug.Fail("Comments should have been processed outside of the network generation.");
			_pending.Remove(comment.LocalId);
			return null;
		}

		/// <summary>
		/// Returning null makes `GetOrCreateBoxTreeForConnectionPointIn` put an empty operand in
		/// this element's place.
		/// </summary>
		public LDImplementationPart CreateImplementationPart(Error error)
		{
			_reporter.ReportWarning(Strings.ImportWarning_FBD_ErrorIgnored);
			_pending.Remove(error.LocalId);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(Connector connector)
		{
			_pending.Remove(connector.LocalId);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(Continuation continuation)
		{
			_pending.Remove(continuation.LocalId);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(ActionBlock actionBlock)
		{
			_reporter.ReportWarning(Strings.ImportWarning_FBD_ActionBlockIgnored);
			_pending.Remove(actionBlock.LocalId);
			return null;
		}

		/// <summary>
		/// The call type is passed as null, so the box takes the missing-call-type path and infers
		/// the call type from `AlternativeText`.
		/// </summary>
		public LDImplementationPart CreateImplementationPart(VendorElement vendorElement)
		{
			_pending.Remove(vendorElement.LocalId);
			return CreateBoxTreeBox(vendorElement.LocalId, null, vendorElement.AlternativeText, null, vendorElement.InputVariables, vendorElement.InOutVariables, vendorElement.OutputVariables, vendorElement.AddData);
		}

		public LDImplementationPart CreateImplementationPart(Block block)
		{
			_pending.Remove(block.LocalId);
			return CreateBoxTreeBox(block.LocalId, block.FBDCallType, block.TypeName, block.InstanceName, block.InputVariables, block.InOutVariables, block.OutputVariables, block.AddData);
		}

		/// <summary>
		/// The operand is not registered in `_results`, so each connection that references this
		/// variable builds its own separate operand.
		/// </summary>
		public LDImplementationPart CreateImplementationPart(InVariable inVariable)
		{
			_pending.Remove(inVariable.LocalId);
			IBoxTreeOperand boxTreeOperand = new BoxTreeOperand();
			if (boxTreeOperand.Operand != null)
			{
				boxTreeOperand.Operand.OperandExpr = inVariable.Expression;
			}
			Common.SetFlags(boxTreeOperand.Flags, inVariable.Negated, inVariable.Edge, inVariable.Storage);
			ReadAddData(inVariable.AddData, boxTreeOperand, _reporter);
			return new LDImplementationPart(boxTreeOperand, null);
		}

		/// <summary>
		/// The variable expression becomes the assignment target. The value to assign comes from
		/// the connection point.
		/// </summary>
		public LDImplementationPart CreateImplementationPart(OutVariable outVariable)
		{
			_pending.Remove(outVariable.LocalId);
			return CreateBoxTreeAssign(outVariable.LocalId, outVariable.Expression, outVariable.Negated, outVariable.Edge, outVariable.Storage, outVariable.ConnectionPointIn, false, false, outVariable.AddData);
		}

		public LDImplementationPart CreateImplementationPart(InOutVariable inOutVariable)
		{
			_pending.Remove(inOutVariable.LocalId);
			_reporter.ReportWarning(Strings.ImportWarning_FBD_InOutVariableIgnored);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(Label label)
		{
			Debug.Fail("Labels should have been processed outside of the network generation.");
			_pending.Remove(label.LocalId);
			return null;
		}

		/// <summary>
		/// The label becomes the assignment target, with the `Jump` flag set and no edge or storage
		/// modifier.
		/// </summary>
		public LDImplementationPart CreateImplementationPart(Jump jump)
		{
			_pending.Remove(jump.LocalId);
			return CreateBoxTreeAssign(jump.LocalId, jump.Label, false, 0, 0, jump.ConnectionPointIn, true, false, jump.AddData);
		}

		public LDImplementationPart CreateImplementationPart(Return ret)
		{
			_pending.Remove(ret.LocalId);
			return CreateBoxTreeAssign(ret.LocalId, null, false, 0, 0, ret.ConnectionPointIn, false, true, ret.AddData);
		}

		/// <summary>
		/// Coils and contacts are both built as assignments with no target expression; only
		/// negation and storage carry over.
		/// </summary>
		public LDImplementationPart CreateImplementationPart(Coil coil)
		{
			_pending.Remove(coil.LocalId);
			return CreateBoxTreeAssign(coil.LocalId, null, coil.Negated, 0, coil.Storage, coil.ConnectionPointIn, false, false, coil.AddData);
		}

		public LDImplementationPart CreateImplementationPart(Contact contact)
		{
			_pending.Remove(contact.LocalId);
			return CreateBoxTreeAssign(contact.LocalId, null, contact.Negated, 0, contact.Storage, contact.ConnectionPointIn, false, false, contact.AddData);
		}

		/// <summary>
		/// There is no input connection, so the assignment's right-hand value becomes the "???"
		/// placeholder operand.
		/// </summary>
		public LDImplementationPart CreateImplementationPart(LeftPowerRail leftPowerRail)
		{
			_pending.Remove(leftPowerRail.LocalId);
			return CreateBoxTreeAssign(leftPowerRail.LocalId, null, false, 0, 0, null, false, false, leftPowerRail.AddData);
		}

		/// <summary>
		/// Returns null without removing the id from `_pending`.
		/// </summary>
		public LDImplementationPart CreateImplementationPart(RightPowerRail rightPowerRail)
		{
			return null;
		}

		/// <summary>
		/// Builds a call box with this sequence: call type, type and instance name, then input,
		/// in-out and output parameters. Input sources are resolved recursively, and the returned
		/// part reports the last earlier network that any input was joined to.
		/// </summary>
		private LDImplementationPart CreateBoxTreeBox(ulong nLocalId, string stCallType, string stTypeName, string stInstanceName, IList<BoxInputVariable> inputVariables, IList<BoxInOutVariable> inOutVariables, IList<BoxOutputVariable> outputVariables, ELREVIA.PLCopenXMLCommon.AddData addData)
		{
			IBoxTreeBox boxTreeBox = CreateBoxTreeAndRegister(nLocalId, () => new BoxTreeBox());
			INetwork connectedToExistingNetwork = null;

			if (stCallType != null)
			{
				switch (stCallType)
				{
					case "program":
						boxTreeBox.CallType = Operator.Program;
						break;
					case "functionblock":
						boxTreeBox.CallType = Operator.FBCall;
						break;
					case "function":
						boxTreeBox.CallType = Operator.Function;
						break;
					case "action":
						boxTreeBox.CallType = Operator.CallAction;
						break;
					case "method":
						boxTreeBox.CallType = Operator.MethodCall;
						break;
					case "super":
						boxTreeBox.CallType = Operator.Super;
						break;
					// Scans the type name and uses the first token's operator when that token is
					// an operator; for any other first token the call type is `Unknown`.
					case "operator":
						{
							IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stTypeName, false, false, false, false);
							IToken token;
							if (scanner.GetNext(out token) == TokenType.OPERATOR)
							{
								boxTreeBox.CallType = scanner.GetOperator(token);
							}
							else
							{
								boxTreeBox.CallType = Operator.Unknown;
							}
						}
						break;
					default:
						_reporter.ReportError(string.Format(Strings.ImportError_CallTypeMalformed, stCallType));
						boxTreeBox.CallType = Operator.Unknown;
						break;
				}
			}
			else
			{
				// Infers the call type from the type name. For example, an identifier type name
				// "TON" with instance "t1" gives `FBCall`, while the same type name without an
				// instance gives `Function`. An operator token gives that operator.
				_reporter.ReportWarning(Strings.ImportWarning_CallTypeMissing);

				if (stTypeName != null)
				{
					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stTypeName, false, false, false, false);
					IToken token;
					if (scanner.Match(TokenType.Ident, false, out token) > 0)
					{
						if (stInstanceName != null)
						{
							boxTreeBox.CallType = Operator.FBCall;
						}
						else
						{
							boxTreeBox.CallType = Operator.Function;
						}
					}
					else if (token.Type == TokenType.OPERATOR)
					{
						boxTreeBox.CallType = scanner.GetOperator(token);
					}
					else
					{
						boxTreeBox.CallType = Operator.Unknown;
					}
				}
				else
				{
					boxTreeBox.CallType = Operator.Unknown;
				}
			}

			if (stTypeName != null)
			{
				boxTreeBox.BoxType = stTypeName;
			}
			boxTreeBox.Instance.OperandExpr = null;
			if (stInstanceName != null && boxTreeBox.Instance != null)
			{
				boxTreeBox.Instance.OperandExpr = stInstanceName;
			}

			#region InputParams

			// A first input whose formal parameter is "en", in any letter case, turns on the box's
			// enable input.
			if (inputVariables != null && boxTreeBox.InputParams != null)
			{
				if (inputVariables.Count > 0 && inputVariables[0].FormalParameter != null && inputVariables[0].FormalParameter.ToLowerInvariant() == "en" && boxTreeBox is IBoxTreeBox5)
				{
					((IBoxTreeBox5)boxTreeBox).En = true;
				}

				// Every parameter name is appended with an empty value, whether or not it is
				// connected. An input item is appended only for a newly built source;
				// `ConnectToExistingBoxTree` has already appended a demux for a reused source.
				for (int b = 0; b < inputVariables.Count; b++)
				{
					string stParameter = inputVariables[b].FormalParameter;
					if (stParameter == null) stParameter = string.Empty;
					boxTreeBox.InputParams.AppendParam(stParameter, string.Empty);

					string stFormalParameter;
					bool bConnectedToExistingBoxTree;

					LDImplementationPart impl = GetOrCreateBoxTreeForConnectionPointIn(nLocalId, inputVariables[b].ConnectionPointIn, out stFormalParameter, out bConnectedToExistingBoxTree);
					if (impl != null)
					{
						if (impl.ConnectedToExistingNetwork != null)
						{
							connectedToExistingNetwork = impl.ConnectedToExistingNetwork;
						}

						if (!bConnectedToExistingBoxTree && impl.BoxTree != null)
						{
							boxTreeBox.AppendInputItem(impl.BoxTree);
							Common.SetFlags(impl.BoxTree.Flags, inputVariables[b].Negated, inputVariables[b].Edge, inputVariables[b].Storage);
						}
					}
				}
			}

			#endregion

			#region InOutParams

			// In-out parameters are added to the input list, exactly like inputs.
			if (inOutVariables != null && boxTreeBox.InputParams != null)
			{
				for (int b = 0; b < inOutVariables.Count; b++)
				{
					string stParameter = inOutVariables[b].FormalParameter;
					if (stParameter == null) stParameter = string.Empty;
					boxTreeBox.InputParams.AppendParam(stParameter, string.Empty);

					string stFormalParameter;
					bool bConnectedToExistingBoxTree;

					LDImplementationPart impl = GetOrCreateBoxTreeForConnectionPointIn(nLocalId, inOutVariables[b].ConnectionPointIn, out stFormalParameter, out bConnectedToExistingBoxTree);
					if (impl != null)
					{
						if (impl.ConnectedToExistingNetwork != null)
						{
							connectedToExistingNetwork = impl.ConnectedToExistingNetwork;
						}

						if (!bConnectedToExistingBoxTree && impl.BoxTree != null)
						{
							boxTreeBox.AppendInputItem(impl.BoxTree);
							Common.SetFlags(impl.BoxTree.Flags, inOutVariables[b].Negated, inOutVariables[b].Edge, inOutVariables[b].Storage);
						}
					}
				}
			}

			#endregion

			#region OutputParams

			if (outputVariables != null && boxTreeBox.OutputParams != null)
			{
				// A first output named "eno", in any letter case, turns on the box's enable
				// output.
				if (outputVariables.Count > 0 && outputVariables[0].FormalParameter != null && outputVariables[0].FormalParameter.ToLowerInvariant() == "eno" && boxTreeBox is IBoxTreeBox5)
				{
					((IBoxTreeBox5)boxTreeBox).Eno = true;
				}

				// Each output takes one of three forms. It gets an operand when it carries an
				// expression, and a null slot when another object's input references it. Otherwise
				// it gets an empty operand.
				foreach (BoxOutputVariable variable in outputVariables)
				{
					string stParameter = variable.FormalParameter;
					if (stParameter == null) stParameter = string.Empty;
					boxTreeBox.OutputParams.AppendParam(stParameter, string.Empty);

					if (boxTreeBox.Outputs != null)
					{
						if (variable.ConnectionPointOut != null && variable.ConnectionPointOut.Expression != null)
						{
							IOperand operand = new Operand();
							operand.OperandExpr = variable.ConnectionPointOut.Expression;
							Common.SetFlags(operand.Flags, variable.Negated, variable.Edge, variable.Storage);
							boxTreeBox.Outputs.AppendOutputItem(operand);
						}
						else
						{
							GraphicalObjectBase destinationObject;
							int nDestinationInputIndex;
							if (ExistsOutputConnection(nLocalId, variable.FormalParameter, out destinationObject, out nDestinationInputIndex))
							{
								// The null slot marks an output that feeds another tree.
								// `ConnectToExistingBoxTree` looks for the first null slot to find
								// which output was already consumed.
								boxTreeBox.Outputs.AppendOutputItem(null);

								IBoxTree destinationBoxTree;
								_results.TryGetValue(destinationObject.LocalId, out destinationBoxTree);
								if (destinationBoxTree != null)
								{
									// A destination already present in `_results` may still be
									// under construction further up the recursion, and its input
									// at this index is appended only after this call returns. The
									// flags are therefore stored and applied in `Finish`.
									_flagsDeferrals.Add(new FlagsDeferral(destinationBoxTree, nDestinationInputIndex, variable.Negated, variable.Edge, variable.Storage));
								}
							}
							else
							{
								IOperand operand = new Operand();
								operand.OperandExpr = string.Empty;
								Common.SetFlags(operand.Flags, variable.Negated, variable.Edge, variable.Storage);
								boxTreeBox.Outputs.AppendOutputItem(operand);
							}
						}
					}
				}
			}

			#endregion

			ReadAddData(addData, boxTreeBox, _reporter);

			return new LDImplementationPart(boxTreeBox, connectedToExistingNetwork);
		}

		/// <summary>
		/// Builds an assignment. The target operand holds the expression, flags and jump or return
		/// marker, and the right-hand value is the resolved source, or "???" when there is none.
		/// </summary>
		private LDImplementationPart CreateBoxTreeAssign(ulong nLocalId, string stExpression, bool bNegated, EdgeModifier edge, StorageModifier storage, ConnectionPointIn connectionPointIn, bool bJump, bool bReturn, ELREVIA.PLCopenXMLCommon.AddData addData)
		{
			IBoxTreeAssign boxTreeAssign = CreateBoxTreeAndRegister(nLocalId, () => new BoxTreeAssign());

			if (boxTreeAssign.Outputs != null)
			{
				IOperand operand = new Operand();
				if (stExpression != null)
				{
					operand.OperandExpr = stExpression;
				}
				Common.SetFlags(operand.Flags, bNegated, edge, storage);
				if (operand.Flags != null)
				{
					operand.Flags.Jump = bJump;
					operand.Flags.Return = bReturn;
				}
				boxTreeAssign.Outputs.AppendOutputItem(operand);
			}

			string stFormalParameter;
			bool bConnectedToExistingBoxTree;
			LDImplementationPart impl = GetOrCreateBoxTreeForConnectionPointIn(nLocalId, connectionPointIn, out stFormalParameter, out bConnectedToExistingBoxTree);


			// For a reused source, `ConnectToExistingBoxTree` sets `RValue` itself when it routes
			// through a demux. When no demux is used, `RValue` stays null here and the placeholder
			// is used.
			if (!bConnectedToExistingBoxTree && impl != null && impl.BoxTree != null)
			{
				boxTreeAssign.RValue = impl.BoxTree;
			}
			if (boxTreeAssign.RValue == null)
			{
				IBoxTreeOperand operand = new BoxTreeOperand();
				operand.Operand.OperandExpr = "???";
				boxTreeAssign.RValue = operand;
			}

			ReadAddData(addData, boxTreeAssign, _reporter);

			return new LDImplementationPart(boxTreeAssign, impl != null ? impl.ConnectedToExistingNetwork : null);
		}

		/// <summary>
		/// Only the first input connection is followed. The method returns null for a missing
		/// connection point, a connection list with no input connections, or an unresolved
		/// reference id. An expression becomes an operand holding its text.
		/// </summary>
		private LDImplementationPart GetOrCreateBoxTreeForConnectionPointIn(ulong nLocalId, ConnectionPointIn connectionPointIn, out string stFormalParameter, out bool bConnectedToExistingBoxTree)
		{
			stFormalParameter = null;
			bConnectedToExistingBoxTree = false;

			if (connectionPointIn != null && connectionPointIn.ConnectionsOrExpression != null)
			{
				if (connectionPointIn.ConnectionsOrExpression is Connections)
				{
					if (((Connections)connectionPointIn.ConnectionsOrExpression).GetInputConnections() != null && ((Connections)connectionPointIn.ConnectionsOrExpression).GetInputConnections().Count() > 0)
					{
						Connection connection = ((Connections)connectionPointIn.ConnectionsOrExpression).GetInputConnections().FirstOrDefault();
						stFormalParameter = connection.FormalParameter;

						IBoxTree sourceBoxTree;
						_results.TryGetValue(connection.RefLocalId, out sourceBoxTree);
						if (sourceBoxTree != null)
						{
							IBoxTree connectedToExistingBoxTree = ConnectToExistingBoxTree(
								new KeyValuePair<ulong, IBoxTree>(connection.RefLocalId, sourceBoxTree),
								new KeyValuePair<ulong, IBoxTree>(nLocalId, _results[nLocalId]),
								stFormalParameter);

							if (connectedToExistingBoxTree != null)
							{
								bConnectedToExistingBoxTree = true;
								// A source created by this factory belongs to the network being
								// built. Any other source must already have an entry in
								// `_networks`, which an earlier `Finish` wrote.
								return new LDImplementationPart(connectedToExistingBoxTree, _created.Contains(connection.RefLocalId) ? _currentNetwork : _networks[connection.RefLocalId]);
							}
						}

						GraphicalObjectBase refObject = _ld[connection.RefLocalId];
						if (refObject == null) return null;
						// Recursive visit: the source builds itself through this factory, and that
						// removes its id from `_pending`.
						LDImplementationPart impl = refObject.CreateImplementationPart(this);
						// Ignored elements return null, so an empty operand stands in for them and
						// the destination input still gets a tree.
						if (impl == null || impl.BoxTree == null)
						{
							IBoxTreeOperand operand = new BoxTreeOperand();
							if (operand.Operand != null)
							{
								operand.Operand.OperandExpr = string.Empty;
							}
							impl = new LDImplementationPart(operand, null);
						}

						return impl;
					}
				}
				else if (connectionPointIn.ConnectionsOrExpression is Expression)
				{
					IBoxTreeOperand operand = new BoxTreeOperand();
					if (operand.Operand != null)
					{
						operand.Operand.OperandExpr = ((Expression)connectionPointIn.ConnectionsOrExpression).ExpressionText;
					}
					return new LDImplementationPart(operand, null);
				}
				else
				{
					Debug.Fail("Unknown ConnectionsOrExpression type.");
				}
			}

			return null;
		}

		/// <summary>
		/// Decides how a new destination can share a source that has already been built. For a box
		/// source, the first null output slot must carry the same formal parameter as the
		/// connection. Otherwise the method returns the source unchanged, and nothing is attached
		/// to the destination. A source that is neither a box nor an operand is also returned
		/// unchanged.
		/// </summary>
		private IBoxTree ConnectToExistingBoxTree(KeyValuePair<ulong, IBoxTree> source, KeyValuePair<ulong, IBoxTree> destinationUnderConstruction, string stFormalParameter)
		{
			Debug.Assert(source.Value != null);
			Debug.Assert(destinationUnderConstruction.Value != null);
			GraphicalObjectBase destination = _ld[destinationUnderConstruction.Key];
			Debug.Assert(destination != null);

			KeyValuePair<IBoxTree, int>? assignState = null;
			if (source.Value is IBoxTreeBox || source.Value is IBoxTreeOperand)
			{
				bool bSourceBoxTreeOutputOkay;
				if (source.Value is IBoxTreeBox)
				{
					int nAssignedIndex = -1;
					IOperand[] operands = ((IBoxTreeBox)source.Value).Outputs != null ? ((IBoxTreeBox)source.Value).Outputs.List : null;
					if (operands != null)
					{
						for (int i = 0; i < operands.Length; i++)
						{
							if (operands[i] == null)
							{
								nAssignedIndex = i;
								break;
							}
						}
					}
					string stSourceFormalParameter = ((IBoxTreeBox)source.Value).OutputParams != null && ((IBoxTreeBox)source.Value).OutputParams.Names != null && nAssignedIndex >= 0 && nAssignedIndex < ((IBoxTreeBox)source.Value).OutputParams.Names.Length ? ((IBoxTreeBox)source.Value).OutputParams.Names[nAssignedIndex] : null;
					bSourceBoxTreeOutputOkay = stFormalParameter == stSourceFormalParameter;
				}
				else
				{
					bSourceBoxTreeOutputOkay = true;
				}
				if (bSourceBoxTreeOutputOkay)
				{
					GraphicalObjectBase destinationObject;
					int nDestinationInputIndex;
					// Finds the destination that already consumes this output: the first object in
					// `IdGenerator` order whose input references it.
					if (ExistsOutputConnection(source.Key, stFormalParameter, out destinationObject, out nDestinationInputIndex))
					{
						IBoxTree destinationBoxTree;
						_results.TryGetValue(destinationObject.LocalId, out destinationBoxTree);
						Debug.Assert(destinationBoxTree != null);
						if (destinationBoxTree is IBoxTreeAssign)
						{
							// When the earlier consumer is an assignment and the new destination
							// is an out-variable, jump or return, the new destination is added as
							// one more target of that assignment. No demux is needed in that case.
							if (destination is OutVariable || destination is Jump || destination is Return)
							{
								IOperand operand = new Operand();
								if (destination is OutVariable)
								{
									operand.OperandExpr = ((OutVariable)destination).Expression;
									operand.Flags.Jump = false;
									operand.Flags.Return = false;
									Common.SetFlags(operand.Flags, ((OutVariable)destination).Negated, ((OutVariable)destination).Edge, ((OutVariable)destination).Storage);
								}
								else if (destination is Jump)
								{
									operand.OperandExpr = ((Jump)destination).Label;
									operand.Flags.Jump = true;
									operand.Flags.Return = false;
									Common.SetFlags(operand.Flags, false, 0, 0);
								}
								else if (destination is Return)
								{
									operand.Flags.Jump = false;
									operand.Flags.Return = true;
									Common.SetFlags(operand.Flags, false, 0, 0);
								}
								if (((IBoxTreeAssign)destinationBoxTree).Outputs != null)
								{
									((IBoxTreeAssign)destinationBoxTree).Outputs.AppendOutputItem(operand);
								}
							}
							else
							{
								assignState = new KeyValuePair<IBoxTree, int>(destinationBoxTree, nDestinationInputIndex);
							}
						}
						else
						{
							assignState = new KeyValuePair<IBoxTree, int>(destinationBoxTree, nDestinationInputIndex);
						}
					}
					else
					{
						Debug.Fail("Connection expected.");
					}
				}
			}

			// Otherwise the value is split. A producer demux wraps the source, the earlier
			// consumer reads a `demuxOut`, and the new destination reads a `demuxIn`; all three
			// share one `VarId`.
			if (assignState.HasValue)
			{
				INetwork sourceNetwork = _networks[source.Key];
				Debug.Assert(sourceNetwork != null);
				IBoxTreeDemux demux = null;
				// Reuses a producer demux that an earlier split of the same source already put in
				// the source network.
				for (int i = 0; i < sourceNetwork.NetworkItemCount; i++)
				{
					IBoxTree tree = sourceNetwork.GetTree(i);
					if (tree is IBoxTreeDemux && ((IBoxTreeDemux)tree).Input == source.Value)
					{
						demux = (IBoxTreeDemux)tree;
						break;
					}
				}
				if (demux == null)
				{
					// A new random `VarId`, used to link this producer with its consumers.
					int nVarId = Math.Abs(Guid.NewGuid().GetHashCode());
					demux = new BoxTreeDemux();
					demux.SetInputTree(0, source.Value);
					demux.VarId = nVarId;
					// The producer goes first in the source network's tree list. The earlier
					// consumer's input, at the index found by `ExistsOutputConnection`, or its
					// `RValue`, is then replaced by the consumer demux.
					sourceNetwork.InsertTree(0, demux);
					IBoxTreeDemux demuxOut = new BoxTreeDemux();
					demuxOut.VarId = nVarId;
					if (assignState.Value.Key is IBoxTreeAssign)
					{
						((IBoxTreeAssign)assignState.Value.Key).RValue = demuxOut;
					}
					else if (assignState.Value.Key is IBoxTreeBox)
					{
						((IBoxTreeBox)assignState.Value.Key).RemoveInputItem(assignState.Value.Value);
						((IBoxTreeBox)assignState.Value.Key).InsertInputItem(assignState.Value.Value, demuxOut);
					}
				}
				IBoxTreeDemux demuxIn = new BoxTreeDemux();
				demuxIn.VarId = demux.VarId;
				if (destinationUnderConstruction.Value is IBoxTreeAssign)
				{
					((IBoxTreeAssign)destinationUnderConstruction.Value).RValue = demuxIn;
				}
				else if (destinationUnderConstruction.Value is IBoxTreeBox)
				{
					((IBoxTreeBox)destinationUnderConstruction.Value).AppendInputItem(demuxIn);
				}
				// Appends the tree registered under `_nTerminalLocalId` to the source network
				// every time a consumer is added.
				sourceNetwork.AppendTree(_results[_nTerminalLocalId]);
				return demuxIn;
			}
			else
			{
				return source.Value;
			}
		}

		/// <summary>
		/// Returns the first object, in `IdGenerator` order, with an input connection to `nLocalId`
		/// under the same formal parameter; null matches null. The index is the connection's
		/// position in that object's list, so for connections [A, S.Q] the index is 1. Returns null
		/// and -1 when there is no match.
		/// </summary>
		private bool ExistsOutputConnection(ulong nLocalId, string stFormalParameter, out GraphicalObjectBase destinationObject, out int nDestinationInputIndex)
		{
			foreach (GraphicalObjectBase o in _ld.IdGenerator.GetAllObjects())
			{
				Connection[] connections = o.GetInputConnections().ToArray();
				if (connections != null)
				{
					for (int i = 0; i < connections.Length; i++)
					{
						if (connections[i].RefLocalId == nLocalId && connections[i].FormalParameter == stFormalParameter)
						{
							destinationObject = o;
							nDestinationInputIndex = i;
							return true;
						}
					}
				}
			}

			destinationObject = null;
			nDestinationInputIndex = -1;

			return false;
		}

		/// <summary>
		/// Must be called once after every element of `network` has been built. A deferral whose
		/// index is out of range, or whose tree is of an unhandled kind, passes null flags to
		/// `UpgradeFlags`.
		/// </summary>
		internal void Finish(INetwork network)
		{
			foreach (FlagsDeferral deferral in _flagsDeferrals)
			{
				IFlags flags = null;
				if (deferral.BoxTree is IBoxTreeBox)
				{
					IBoxTreeBox tree = (IBoxTreeBox)deferral.BoxTree;
					if (tree.InputItemList != null && deferral.InputIndex < tree.InputItemList.Length)
					{
						flags = tree.InputItemList[deferral.InputIndex].Flags;
					}
				}
				else if (deferral.BoxTree is IBoxTreeAssign)
				{
					IBoxTreeAssign tree = (IBoxTreeAssign)deferral.BoxTree;
					if (tree.RValue != null)
					{
						flags = tree.RValue.Flags;
					}
				}
				else if (deferral.BoxTree is IBoxTreeDemux)
				{
					flags = ((IBoxTreeDemux)deferral.BoxTree).Flags;
				}
				else if (deferral.BoxTree is IBoxTreeOperand)
				{
					flags = ((IBoxTreeOperand)deferral.BoxTree).Flags;
				}

				Common.UpgradeFlags(flags, deferral.Negated, deferral.Edge, deferral.Storage);
			}

			// Records the network for each created id, so that factories for later networks can
			// find it when they reuse these trees.
			foreach (ulong nLocalId in _created)
			{
				_networks[nLocalId] = network;
			}
		}

		#endregion

		#region IImplementationPartFactory<LDImplementationPart>

		public LDImplementationPart CreateImplementationPart(Step step)
		{
			_reporter.ReportWarning(Strings.ImportWarning_LD_StepIgnored);
			_pending.Remove(step.LocalId);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(JumpStep jumpStep)
		{
			_reporter.ReportWarning(Strings.ImportWarning_LD_JumpStepIgnored);
			_pending.Remove(jumpStep.LocalId);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(Transition transition)
		{
			_reporter.ReportWarning(Strings.ImportWarning_LD_TransitionIgnored);
			_pending.Remove(transition.LocalId);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(Divergence divergence)
		{
			_reporter.ReportWarning(Strings.ImportWarning_LD_DivergenceIgnored);
			_pending.Remove(divergence.LocalId);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(Convergence convergence)
		{
			_reporter.ReportWarning(Strings.ImportWarning_LD_ConvergenceIgnored);
			_pending.Remove(convergence.LocalId);
			return null;
		}

		public LDImplementationPart CreateImplementationPart(ELREVIA.PLCopenXMLCommon.Action action)
		{
			_reporter.ReportWarning(Strings.ImportWarning_LD_ActionIgnored);
			_pending.Remove(action.LocalId);
			return null;
		}

		#endregion

		/// <summary>
		/// Negation, edge and storage settings for one destination input, captured while building
		/// so that `Finish` can apply them.
		/// </summary>
		private class FlagsDeferral
		{
			internal readonly IBoxTree BoxTree;
			internal readonly int InputIndex;
			internal readonly bool Negated;
			internal readonly EdgeModifier Edge;
			internal readonly StorageModifier Storage;

			internal FlagsDeferral(IBoxTree boxTree, int nInputIndex, bool bNegated, EdgeModifier edge, StorageModifier storage)
			{
				BoxTree = boxTree;
				InputIndex = nInputIndex;
				Negated = bNegated;
				Edge = edge;
				Storage = storage;
			}
		}
	}
}
