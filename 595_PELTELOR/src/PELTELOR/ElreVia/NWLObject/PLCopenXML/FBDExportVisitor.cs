/*
 * Walks a box tree depth-first and turns its nodes into FBD graphical objects added to the given
 * FBD. Operands become input variables, boxes become blocks, and assignments become jumps, returns
 * or output variables. Each node's inputs are visited before the node itself, so `_map` already
 * holds their objects when the node builds its connection points. `CreateConnectionPointIn` reads
 * that map to wire links by local id. Demuxes with an input are registered by VarId so that other
 * demux nodes with the same id can resolve through them.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.PLCopenXMLCommon;
namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    using _3S.ElreVia.NWLObject.PLCopenXML;
	internal class FBDExportVisitor : NWLExportVisitor, IBoxTreeVisitor2, IBoxTreeVisitor
	{
		private FBD _fbd;
		private int _projectHandle;
		private Guid _guidObject;
		/// <summary>
		/// Maps each visited tree node to the object emitted for it. `AddObject` fills it and
		/// `CreateConnectionPointIn` reads it, so a node must be emitted before anything connects
		/// to it.
		/// </summary>
		private LDictionary<IBoxTree, GraphicalObjectBase> _map = new LDictionary<IBoxTree, GraphicalObjectBase>();
		/// <summary>
		/// Demuxes that carry an input, keyed by VarId. A later demux with the same id overwrites
		/// the earlier entry.
		/// </summary>
		private LDictionary<int, IBoxTreeDemux> _topLevelDemuxes = new LDictionary<int, IBoxTreeDemux>();
		internal FBDExportVisitor(FBD fbd, int projectHandle, Guid guidObject, IPLCopenXMLExportReporter reporter)
			: base(reporter)
		{
			if (fbd == null)
			{
				throw new ArgumentNullException("fbd");
			}
			this._fbd = fbd;
			this._projectHandle = projectHandle;
			this._guidObject = guidObject;
		}
		/// <summary>
		/// Only a demux with an input emits anything. Its input is visited first, and then the
		/// demux is registered so that references by VarId can resolve.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm.Input != null)
			{
				ibtdm.Input.Visit(this);
				this._topLevelDemuxes[ibtdm.VarId] = ibtdm;
			}
		}
		/// <summary>
		/// A mux produces no object of its own.
		/// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}
		/// <summary>
		/// Emits an InVariable at position zero with an unconnected output point. The expression is
		/// null when the node has no operand.
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			ulong nextLocalId = GetNextLocalId();
			ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, null, null, null, null, false);
			string stExpression = (ibto.Operand != null) ? ibto.Operand.OperandExpr : null;
			bool negated;
			EdgeModifier edgeModifier;
			StorageModifier storageModifier;
			Common.GetFlags(ibto.Flags, out negated, out edgeModifier, out storageModifier);
			AddData addData = base.GetAddData(ibto, null, "inVariable");
			InVariable gob = new InVariable(null, addData, null, nextLocalId, 0m, 0m, null, 0uL, connectionPointOut, stExpression, negated, edgeModifier, storageModifier);
			this.AddObject(ibto, gob);
		}
		public void VisitBox(IBoxTreeBox ibtb)
		{
			// Inputs are emitted first so their objects are in `_map` before the connection points
			// below look them up.
			if (ibtb.InputItemList != null)
			{
				foreach (IBoxTree ibtInput in ibtb.InputItemList)
				{
					ibtInput.Visit(this);
				}
			}
			ulong nextLocalId = GetNextLocalId();
			// When the box implements `IBoxTreeBox6`, flags are taken per input from the box;
			// otherwise they come from each input node.
			IBoxTreeBox6 boxTreeBox = ibtb as IBoxTreeBox6;
			bool isOperator;
			string stType = NWLExportVisitor.IdentifyBox(ibtb, out isOperator);
			// Parameter types are joined with a trailing space each, so "BOOL" then "INT" gives
			// "BOOL INT ".
			string stInputParamTypes = string.Empty;
			string stOutputParamTypes = string.Empty;
			LList<BoxInputVariable> inputVariables = new LList<BoxInputVariable>();
			LList<BoxInOutVariable> inOutVariables = new LList<BoxInOutVariable>();
			if (ibtb.InputItemList != null)
			{
				for (int i = 0; i < ibtb.InputItemList.Length; i++)
				{
					string stParam = null;
					if (ibtb.InputParams != null && ibtb.InputParams.Names != null && i < ibtb.InputParams.Names.Length)
					{
						stParam = ibtb.InputParams.Names[i];
						stInputParamTypes = stInputParamTypes + ibtb.InputParams.Types[i] + " ";
					}
					// Unnamed inputs get a positional name, so the third unnamed input becomes
					// "In3".
					if (string.IsNullOrEmpty(stParam))
					{
						stParam = "In" + (i + 1);
					}
					bool negated;
					EdgeModifier edgeModifier;
					StorageModifier storageModifier;
					if (boxTreeBox != null)
					{
						Common.GetFlags(boxTreeBox.InputFlags[i], out negated, out edgeModifier, out storageModifier);
					}
					else
					{
						Common.GetFlags(ibtb.InputItemList[i].Flags, out negated, out edgeModifier, out storageModifier);
					}
					ConnectionPointIn connectionPointIn = this.CreateConnectionPointIn(ibtb.InputItemList[i]);
					// Types ending in "[REF]" become in-out variables with an empty-expression
					// output point instead of plain inputs.
					if (ibtb.InputParams != null && i < ibtb.InputParams.Types.Length && ibtb.InputParams.Types[i].EndsWith("[REF]"))
					{
						ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, string.Empty, null, null, null, false);
						BoxInOutVariable inOutVariable = new BoxInOutVariable(null, stParam, negated, edgeModifier, storageModifier, false, connectionPointIn, connectionPointOut);
						inOutVariables.Add(inOutVariable);
					}
					else
					{
						BoxInputVariable inputVariable = new BoxInputVariable(null, stParam, negated, edgeModifier, storageModifier, false, connectionPointIn);
						inputVariables.Add(inputVariable);
					}
				}
			}
			LList<BoxOutputVariable> outputVariables = new LList<BoxOutputVariable>();
			// Outputs are emitted unless there are none, or there is exactly one null output on a
			// non-operator box with no named output parameters.
			if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length != 0 && (ibtb.Outputs.List.Length != 1 || ibtb.Outputs.List[0] != null || (ibtb.OutputParams != null && ibtb.OutputParams.Names != null && ibtb.OutputParams.Names.Length != 0) || isOperator))
			{
				for (int j = 0; j < ibtb.Outputs.List.Length; j++)
				{
					string stParam = null;
					if (ibtb.OutputParams != null && ibtb.OutputParams.Names != null && j < ibtb.OutputParams.Names.Length)
					{
						stParam = ibtb.OutputParams.Names[j];
						stOutputParamTypes = stOutputParamTypes + ibtb.OutputParams.Types[j] + " ";
					}
					if (string.IsNullOrEmpty(stParam))
					{
						stParam = "Out" + (j + 1);
					}
					bool negated;
					EdgeModifier edgeModifier;
					StorageModifier storageModifier;
					// A null output slot is one wired onward, so its flags come from the box
					// itself.
					Common.GetFlags((ibtb.Outputs.List[j] != null) ? ibtb.Outputs.List[j].Flags : ibtb.Flags, out negated, out edgeModifier, out storageModifier);
					string stExpression = null;
					if (ibtb.Outputs.List[j] != null)
					{
						stExpression = ibtb.Outputs.List[j].OperandExpr;
					}
					ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, stExpression, null, null, null, false);
					BoxOutputVariable outputVariable = new BoxOutputVariable(null, stParam, negated, edgeModifier, storageModifier, false, connectionPointOut);
					outputVariables.Add(outputVariable);
				}
			}
			else if (isOperator)
			{
				// When the output list yields nothing, an operator still gets a single "Out1"
				// output. The box flags are applied only for type "operator" with an empty output
				// list.
				bool negated = false;
				EdgeModifier edgeModifier = EdgeModifier.None;
				StorageModifier storageModifier = StorageModifier.None;
				if (stType == "operator" && ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length == 0)
				{
					Common.GetFlags(ibtb.Flags, out negated, out edgeModifier, out storageModifier);
				}
				BoxOutputVariable outputVariable = new BoxOutputVariable(null, "Out1", negated, edgeModifier, storageModifier, false, null);
				outputVariables.Add(outputVariable);
			}
			// The block's local id was taken before the output loop, so it is allocated after all
			// of its inputs' ids.
			Block block = base.CreateBlock(ibtb, nextLocalId, stType, stInputParamTypes, stOutputParamTypes, inputVariables, inOutVariables, outputVariables);
			this.AddObject(ibtb, block);
		}
		/// <summary>
		/// The right-hand side is emitted first. One connection point is then built from the assign
		/// node itself, so the assign branch of `CreateConnectionPointIn` applies, and that point
		/// is shared by every output operand's object.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			ConnectionPointIn connectionPointIn = null;
			if (ibta.RValue != null)
			{
				ibta.RValue.Visit(this);
				connectionPointIn = this.CreateConnectionPointIn(ibta);
			}
			if (ibta.Outputs != null && ibta.Outputs.List != null)
			{
				IOperand[] list = ibta.Outputs.List;
				for (int i = 0; i < list.Length; i++)
				{
					IOperand operand = list[i];
					ulong nextLocalId = GetNextLocalId();
					string expression = operand.OperandExpr;
					bool negated;
					EdgeModifier edgeModifier;
					StorageModifier storageModifier;
					Common.GetFlags(operand.Flags, out negated, out edgeModifier, out storageModifier);
					GraphicalObjectBase graphicalObjectBase;
					// Jump is checked before Return, so an operand flagged as both becomes a Jump.
					if (operand.Flags.Jump)
					{
						LDictionary<string, XmlDocument> negationData = null;
						// Negation of a jump is carried as an extra add-data document holding a
						// "negated" element with text "true", rather than as a constructor
						// argument.
						if (negated)
						{
							negationData = new LDictionary<string, XmlDocument>();
							XmlDocument xmlDocument = new XmlDocument();
							xmlDocument.AppendChild(xmlDocument.CreateElement("negated"));
							xmlDocument.DocumentElement.InnerXml = "true";
							negationData["http://www.3s-software.com/plcopenxml/jump_negation"] = xmlDocument;
						}
						AddData addData = base.GetAddData(ibta, negationData, "jump");
						graphicalObjectBase = new Jump(null, addData, null, nextLocalId, 0m, 0m, null, 0uL, connectionPointIn, expression);
					}
					else if (operand.Flags.Return)
					{
						LDictionary<string, XmlDocument> negationData = null;
						if (negated)
						{
							negationData = new LDictionary<string, XmlDocument>();
							XmlDocument xmlDocument = new XmlDocument();
							xmlDocument.AppendChild(xmlDocument.CreateElement("negated"));
							xmlDocument.DocumentElement.InnerXml = "true";
							negationData["http://www.3s-software.com/plcopenxml/return_negation"] = xmlDocument;
						}
						AddData addData = base.GetAddData(ibta, negationData, "return");
						graphicalObjectBase = new Return(null, addData, null, nextLocalId, 0m, 0m, null, 0uL, connectionPointIn);
					}
					else
					{
						AddData addData = base.GetAddData(ibta, null, "outVariable");
						string description = null;
						// An empty comment leaves the description null.
						if (!string.IsNullOrEmpty(operand.Comment))
						{
							description = operand.Comment;
						}
						graphicalObjectBase = new OutVariable(null, addData, description, nextLocalId, 0m, 0m, null, 0uL, connectionPointIn, expression, negated, edgeModifier, storageModifier);
					}
					this.AddObject(ibta, graphicalObjectBase);
				}
			}
		}
		private void AddObject(IBoxTree boxTree, GraphicalObjectBase gob)
		{
			// The mapping is recorded before the object is added, so later lookups for this node
			// find it.
			this._map[boxTree] = gob;
			this.AddObject(gob);
		}
		protected override void AddObject(GraphicalObjectBase gob)
		{
			this._fbd.AddObject(gob);
		}
		/// <summary>
		/// Resolves a source node to an input connection point that references the emitted object's
		/// local id. Unknown or unmapped nodes yield an empty point.
		/// </summary>
		protected override ConnectionPointIn CreateConnectionPointIn(IBoxTree boxTree)
		{
			if (boxTree == null)
			{
				return new ConnectionPointIn(null, null, null, null);
			}
			if (boxTree is IBoxTreeBox)
			{
				GraphicalObjectBase gob;
				this._map.TryGetValue(boxTree, out gob);
				if (gob == null)
				{
					return new ConnectionPointIn(null, null, null, null);
				}
				IBoxTreeBox ibtbx = (IBoxTreeBox)boxTree;
				Block block = gob as Block;
				// A block connects through its first null output slot, using the output variable
				// at that same index. For example, outputs [x, null] connect to the second output
				// variable's formal parameter ("Out2" if unnamed).
				if (block != null && ibtbx.Outputs != null && ibtbx.Outputs.List != null && ibtbx.Outputs.List.Length != 0)
				{
					for (int i = 0; i < ibtbx.Outputs.List.Length; i++)
					{
						if (ibtbx.Outputs.List[i] == null)
						{
							Connection connection = new Connection(null, null, null, block.LocalId, block.OutputVariables[i].FormalParameter);
							Connections connections = new Connections(new LList<Connection> { connection });
							return new ConnectionPointIn(null, connections, null, null);
						}
					}
				}
				else if (block.OutputVariables != null && block.OutputVariables.Count == 1)
				{
					Connection connection = new Connection(null, null, null, block.LocalId, block.OutputVariables[0].FormalParameter);
					Connections connections = new Connections(new LList<Connection> { connection });
					return new ConnectionPointIn(null, connections, null, null);
				}
			}
			else if (boxTree is IBoxTreeOperand)
			{
				GraphicalObjectBase gob;
				this._map.TryGetValue(boxTree, out gob);
				if (gob == null)
				{
					return new ConnectionPointIn(null, null, null, null);
				}
				// An operand link names only the local id, with no formal parameter.
				Connection connection = new Connection(null, null, null, gob.LocalId, null);
				Connections connections = new Connections(new LList<Connection> { connection });
				return new ConnectionPointIn(null, connections, null, null);
			}
			else
			{
				if (boxTree is IBoxTreeDemux)
				{
					IBoxTreeDemux ibtdm = (IBoxTreeDemux)boxTree;
					IBoxTreeDemux topLevelDemux;
					// A demux is resolved through the registered demux's input, recursively.
					this._topLevelDemuxes.TryGetValue(ibtdm.VarId, out topLevelDemux);
					if (topLevelDemux == null)
					{
						return new ConnectionPointIn(null, null, null, null);
					}
					return this.CreateConnectionPointIn(topLevelDemux.Input);
				}
				else if (boxTree is IBoxTreeAssign)
				{
					IBoxTreeAssign ibtaStmt = boxTree as IBoxTreeAssign;
					bool inverse;
					EdgeModifier edgeModifier;
					StorageModifier storageModifier;
					Common.GetFlags(ibtaStmt.Flags as IFlags2, out inverse, out edgeModifier, out storageModifier);
					// A negated or edge-modified assignment is routed through the assigner box
					// from `GetOrCreateAssignerBox` instead of linking straight to its right-hand
					// side.
					if (inverse || edgeModifier != EdgeModifier.None)
					{
						return this.GetOrCreateAssignerBox(ibtaStmt, inverse, edgeModifier);
					}
					return this.CreateConnectionPointIn(((IBoxTreeAssign)boxTree).RValue);
				}
			}
			return new ConnectionPointIn(null, null, null, null);
		}
		protected override ulong GetNextLocalId()
		{
			return this._fbd.GetNextLocalId();
		}
		protected override IData[] GetAddDataObjectForBody(IPLCopenXMLAddDataProviderNWL provider, string stElement, INWLItem item, IPLCopenXMLExportReporter reporter)
		{
			return provider.GetAddDataObjectFBDBody(stElement, this._projectHandle, this._guidObject, item, this._reporter);
		}
	}
}
