using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.NWLObject.PLCopenXML
{
	using PELTELOR.ElreVia.NWLObject.PLCopenXML;
	/// <summary>
	/// All state is mutable and kept per instance. CreateBoxTreeBox creates a second, independent
	/// Builder with its own processed list when it needs to build a block input as a subtree.
	/// </summary>
	internal class Builder
	{
		/// <summary>
		/// Diagram context that supplies the id generator, the network sorter, the alternative
		/// input connections and the wired-box tests used throughout.
		/// </summary>
		private LD _ld;
		/// <summary>
		/// Maps a local id to the tree built for it. Only MarkProcessed writes it, and only when it
		/// is given a non-null tree. ConnectLostTrees reads it to find the assignment a lost tree
		/// must feed.
		/// </summary>
		private LDictionary<ulong, IBoxTree> _worldMap = new LDictionary<ulong, IBoxTree>();
		/// <summary>
		/// Every object this builder can resolve. Lookups filter this list by LocalId, so an id
		/// that is not in it resolves to null, or makes Single throw.
		/// </summary>
		internal List<GraphicalObjectBase> _objects;
		private INWLImplementationObject _implObj;
		/// <summary>
		/// Default stop object for predecessor searches and block-input building, used when a
		/// caller passes null.
		/// </summary>
		private GraphicalObjectBase _gobTerminator;
		/// <summary>
		/// Ids that have already been inserted or consumed. Successor and predecessor searches use
		/// it for filtering, Insert uses it to skip an object, and MarkProcessed uses it to reject
		/// duplicates.
		/// </summary>
		private readonly List<ulong> _processedElements = new List<ulong>();
		/// <summary>
		/// Rebuilt from scratch by every UpdateBranchVarIds call. CreateSubTree scans it to find a
		/// demux whose input is the branch point, so that it can reuse that demux's branch.
		/// </summary>
		public List<IBoxTreeDemux> alreadyCreatedDemuxList = new List<IBoxTreeDemux>();
		/// <summary>
		/// Filled by PrepareSubTreeGobs with the objects that feed super blocks. When a caller asks
		/// to ignore sub-tree objects, these are dropped from successor and predecessor results.
		/// </summary>
		private readonly List<GraphicalObjectBase> SubTreeGobList = new List<GraphicalObjectBase>();
		/// <summary>
		/// Ids marked by CreateBoxTreeBox as consumed into a nested block-input subtree. They are
		/// filtered exactly like SubTreeGobList.
		/// </summary>
		private readonly List<ulong> SubTreeIdList = new List<ulong>();
		/// <summary>
		/// Set by InsertNetwork. Insert and GetProcessedObjectsFromCurrentNetwork read the network
		/// through this id, not through the id passed to them.
		/// </summary>
		private ulong _currentNetworkId;
		/// <summary>
		/// Filled by CollectParallelBranches. BuildTree, GetSuccessors and InsertParallelBranch
		/// look a parallel-branch object up here, so that collection must run first.
		/// </summary>
		public LDictionary<GraphicalObjectBase, ParallelBranchStub> ParallelBranchStubs = new LDictionary<GraphicalObjectBase, ParallelBranchStub>();
		private IPLCopenXMLImportReporter _reporter;
		/// <summary>
		/// Coils, jumps, returns and out variables flagged Intermediate that CollectSuccessors
		/// meets while they are still unprocessed. They are never returned as successors and are
		/// placed later by ConnectIntermediates.
		/// </summary>
		internal List<GraphicalObjectBase> _intermediates = new List<GraphicalObjectBase>();
		/// <summary>
		/// Records which assignment tree each intermediate was attached to. A later intermediate
		/// with the same inputs then appends its output to that assignment instead of creating a
		/// new one.
		/// </summary>
		internal LDictionary<GraphicalObjectBase, IBoxTreeAssign> _intermediatesToAssignment = new LDictionary<GraphicalObjectBase, IBoxTreeAssign>();

		public INWLImplementationObject ImplObj { get { return _implObj; } }
		public LDictionary<ulong, IBoxTree> WorldMap { get { return _worldMap; } }
		/// <summary>
		/// Passed to every CurrentElementSelection. CreateNetwork resets it to false, CreateSubTree
		/// sets it to true for each popped branch point, and it switches back to false while a
		/// demuxed branch is inserted.
		/// </summary>
		public bool CurrentSubTreeIsParallel { get; set; }
		public ulong CurrentNetworkId { get { return _currentNetworkId; } }
		public GraphicalObjectBase Terminator { get { return _gobTerminator; } }

		/// <summary>
		/// Only stores its arguments. gobTerminator becomes the default stop object for tree
		/// building and predecessor searches.
		/// </summary>
		public Builder(INWLImplementationObject implObj, LD ld, List<GraphicalObjectBase> objectsToUse, IPLCopenXMLImportReporter reporter, GraphicalObjectBase gobTerminator)
		{
			CurrentSubTreeIsParallel = false;
			_implObj = implObj;
			_ld = ld;
			_objects = objectsToUse;
			_gobTerminator = gobTerminator;
			_reporter = reporter;
		}

		/// <summary>
		/// look for alternative Input connection
		/// </summary>
		/// <param name="gob">the gob we are looking for the input connections</param>
		/// <returns>all input connections o fthis gob</returns>
		public IEnumerable<Connection> GetInputConnections(GraphicalObjectBase gob)
		{
			ConnectionPointIn cp;
			// The alternative connection point was built from a parallel-branch stub id, so it
			// yields a single connection to that id.
			if (_ld.AlternativeInputConnection.TryGetValue(gob, out cp))
			{
				return cp.GetInputConnections();

			}
			else
				return gob.GetInputConnections();
		}

		/// <summary>
		/// Builds a tree for gob by walking backwards along its first input until it reaches
		/// gobTerminator, and marks each object it consumes as processed. A contact becomes
		/// AND(predecessor tree, contact), a block becomes a box tree, a left power rail becomes a
		/// terminator, and a parallel branch becomes a parallel node with one subtree per branch.
		/// Any other kind yields an error contact and a reported error, so the result is never
		/// null.
		/// </summary>
		public IBoxTree BuildTree(GraphicalObjectBase gob, GraphicalObjectBase gobTerminator)
		{
			IBoxTree ibt = null;
			if (Common.IsParallelBranch(gob))
			{
				ParallelBranchStub ps = null;
				ParallelBranchStubs.TryGetValue(gob, out ps);
				// Debug.Assert only fires in debug builds. In release builds a missing stub fails
				// on the next line when ps is dereferenced.
				Debug.Assert(ps != null);
				IBoxTreeParallel ibtp = new BoxTreeParallel { Id = (long)ps.Id, Mode = ps.Mode };

				ConnectionPointIn connectionIn = ps.Input;
				GraphicalObjectBase parallelInputGob = null;

				// the single input
				Connection conn = connectionIn.GetInputConnections().First();
				ulong idInput = conn.RefLocalId;
				// Single throws unless exactly one object carries that id.
				parallelInputGob = _objects.Where(x => x.LocalId == idInput).Single();

				// The shared input of the parallel branch is built against the outer terminator,
				// so it extends back to wherever the caller stops.
				IBoxTree ibtParallelInput = BuildTree(parallelInputGob, gobTerminator);
				// Index -1 is how this code addresses the parallel node's own input.
				// InsertParallelBranch sets the input the same way, and the branch subtrees are
				// added with Append.
				ibtp.SetInputTree(-1, ibtParallelInput);

				foreach (ConnectionPointIn cpi in ps.Trees)
					foreach (Connection connection in cpi.GetInputConnections())
					{
						ulong id = connection.RefLocalId;

						GraphicalObjectBase gob_SubTree = _objects.Where(x => x.LocalId == id).FirstOrDefault();
						// Each branch stops at parallelInputGob, so its recursion ends at the
						// shared input instead of building that input again inside every branch.
						IBoxTree ibt_SubTree = BuildTree(gob_SubTree, parallelInputGob);
						ibt_SubTree = NormalizeBoxTree(ibt_SubTree); // important couse a call to an and operator (which would be parallel in the original gob) will return the BoxTree for the and gob

						ibtp.Append(ibt_SubTree);
					}
				ibt = ibtp;

				// The parallel element is marked after its branches, so all of their objects are
				// already marked. A branch that reached an object marked earlier makes
				// MarkProcessed throw.
				MarkProcessed(gob.LocalId, ibtp);
			}
			else if (gob is Block)
			{
				// isRootCall is false, so the block's first input is built as a real subtree
				// instead of an empty placeholder box.
				ibt = CreateBoxTreeBox(gob as Block, false, gobTerminator);
				MarkProcessed(gob.LocalId, ibt);
			}
			else if (gob is Contact)
			{
				Contact con = gob as Contact;

				IBoxTreeOperand contactTree = new BoxTreeOperand();
				// A null or empty variable name becomes an empty operand expression.
				contactTree.Operand.OperandExpr = (String.IsNullOrEmpty(con.Variable)) ? String.Empty : con.Variable;
				contactTree.Operand.Type = "BOOL";
				contactTree.Id = (long)gob.LocalId;
				(contactTree.Operand as IOperand2).Boolean = true;
				Common.SetFlags(contactTree.Flags, con.Negated, con.Edge, con.Storage);

				//look for the predecessor call BuildTree() with this gob

				IEnumerable<Connection> conns = GetInputConnections(gob);
				// Only the first input is followed. If the contact has no input, conn is null and
				// the lookup on the next line throws.
				Connection conn = conns.FirstOrDefault();
				GraphicalObjectBase gobPredecessor = _objects.Where(x => x.LocalId == conn.RefLocalId).FirstOrDefault();
				// The contact is marked before the recursion, so the recursive call does not see
				// it as unprocessed.
				MarkProcessed(con.LocalId, contactTree);

				// Example: with terminator T and the chain T->A->B, BuildTree(B,T) recurses into
				// A. A's predecessor is T, so A returns its bare operand, and B then returns
				// AND(A, B).
				if (gobPredecessor == gobTerminator)
					return contactTree;

				var ibtPredecessor = BuildTree(gobPredecessor, gobTerminator);
				// Nested ANDs are produced one level per contact. Callers pass the result through
				// NormalizeBoxTree, which can splice wired boxes of the same type into one.
				var ibtAnd = new BoxTreeBox
				{
					BoxType = "AND",
					CallType = Operator.And,
					Instance = { OperandExpr = null }
				};
				ibtAnd.AppendInputItem(ibtPredecessor);
				ibtAnd.AppendInputItem(contactTree);

				ibt = ibtAnd;
			}
			else if (gob is LeftPowerRail)
			{
				// The left power rail becomes a terminator with a null input. It is not marked
				// processed here.
				BoxTreeTerminator boxTreeTerminator = new BoxTreeTerminator();
				boxTreeTerminator.SetInputTree(0, null);

				ibt = boxTreeTerminator;
			}

			//check the created tree
			if (ibt == null)
			{
				var contact = CreateContact();
				contact.Operand.OperandExpr = "__import_error";

				ibt = contact;

				_reporter.ReportError(Strings.ImportError_LD_Unexpected_or_unsupported);
			}

			return ibt;
		}

		/// <summary>
		/// The order of the steps matters. InsertNetwork must set the current network id before any
		/// insertion. RunOneLine fills the stack that CreateSubTree drains. Intermediates can only
		/// be attached once their input trees exist. An empty network is removed at the end.
		/// </summary>
		public void CreateNetwork(ulong localId, GraphicalObjectBase startingGob, bool appendStartingGob)
		{
			CurrentSubTreeIsParallel = false;
			Stack<GraphicalObjectBase> gobStack = new Stack<GraphicalObjectBase>();

			InsertNetwork(localId);
			// An empty selection list makes InsertGOB use the network id itself as the reference,
			// so the starting object lands at the beginning of the fresh network.
			if (appendStartingGob)
				InsertGOB(startingGob, localId, new List<GraphicalObjectBase>(), false, Pos.Begin); // workaround - the startingGob must be the first element of the current network - added via block position is not a save solusion

			// runs the first line - where all element are processed/connected in a row ("forward referenced"/"from left to right")
			RunOneLine(localId, startingGob, gobStack);

			// processes the rest of the branches - "revers referenced" (from right to left as described in the above line)
			CreateSubTree(localId, gobStack);

			//connect intermediates
			ConnectIntermediates(localId);

			// If nothing was inserted (for example, every object was already processed), the empty
			// network created above is dropped again.
			RemoveEmptyNetwork(localId);

		}

		/// <summary>
		/// Starting with the <paramref name="startingGob"/> the method runs thru a "row" ("all successors are connected forward referenced/\"from left to right\"")
		/// </summary>
		/// <param name="selectedNetworkId"></param>
		/// <param name="selectedGob"></param>
		/// <param name="gobStack"></param>
		private void RunOneLine(ulong selectedNetworkId, GraphicalObjectBase selectedGob, Stack<GraphicalObjectBase> gobStack)
		{
			while (true)
			{
				// Both flags are true, so already processed successors and sub-tree objects are
				// excluded from the candidates.
				List<GraphicalObjectBase> gobSearchList = GetSuccessors(selectedGob, true, true);
				gobSearchList = GetUnProcessedElements(gobSearchList);

				if (gobSearchList == null || gobSearchList.Count == 0)
					break;

				// to indicate a branch - gobs with more then one successor are stored in the stack
				if (gobSearchList.Count > 1)
					gobStack.Push(selectedGob);

				GraphicalObjectBase gobSucc = gobSearchList.First();
				InsertGOB(gobSucc, selectedNetworkId, new List<GraphicalObjectBase> { selectedGob }, false, Pos.Inside);

				selectedGob = gobSucc;

			}

		}


		/// <summary>
		/// Starts with the last gob from the <paramref name="gobStack"/>,
		/// while the stack is not empty every predecessor is proofed in each network for beeing processed.
		/// If the predecessor is not already processed it will be processed.
		/// At the end, that gob is removed from the stack.
		/// </summary>
		/// <param name="networkLocalId"></param>
		/// <param name="gobStack"></param>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Old code, will be improved by seperate issues")]
		private void CreateSubTree(ulong networkLocalId, Stack<GraphicalObjectBase> gobStack)
		{
			// while the stack contains branches (gobs with more than one successors)
			while (gobStack.Count > 0)
			{
				// Set before each pop. It stays true for the OR and terminal cases and is cleared
				// only in the demux case.
				CurrentSubTreeIsParallel = true;
				// the last gob with more than one successors is taken out the of stack
				GraphicalObjectBase gobOut = gobStack.Pop();

				// The successor list is computed once per branch point. Objects processed later in
				// this loop stay in the list, but Insert skips them by id.
				List<GraphicalObjectBase> gobNextList = GetUnProcessedElements(GetSuccessors(gobOut, false, true));
				foreach (GraphicalObjectBase gobNext in gobNextList)
				{
					// Reaching the dummy contact of a nested block-input build ends the whole
					// method, including any branch points still on the stack.
					if (gobNext.LocalId == Common.DummyContact)
						return;

					List<GraphicalObjectBase> gobInputSelection;

					long id = -1;
					// id receives the branch id of the right power rail connection when the row
					// ends at the rail, and -1 otherwise.
					GraphicalObjectBase gobEnd = GetSharedNode(gobNext, out id);
					Membership m = GetMembership(gobNext, gobEnd, id);

					if (m != Membership.PartOfNewNetwork)
					{
						// A terminal that is not part of a branch goes directly below the branch
						// point with Pos.Down, without a demux.
						if (gobNext is Coil || gobNext is Jump || gobNext is Return)
						{
							if (m != Membership.PartOfBranch)
							{
								//it is not PartOfBranch = there is no need to insert a demux
								var subTreeElemsList = new List<GraphicalObjectBase>();
								subTreeElemsList.Add(gobOut);
								InsertGOB(gobNext, networkLocalId, subTreeElemsList, false, Pos.Down);
								continue;
							}
						}
						// PartOfBranch means the successor starts a row that ends without reaching
						// processed objects. A demux splits the branch point's value so the new
						// row can read it.
						if (m == Membership.PartOfBranch)
						{
							// Find all elements from path between start node(closed gobNext) and the end node(gobEnd)
							CurrentSubTreeIsParallel = false;
							List<GraphicalObjectBase> subTreeElemsList = new List<GraphicalObjectBase>();
							subTreeElemsList.Add(gobOut);

							IBoxTreeDemux demux;

							//look for GOBs with the same varId and use this varId for the next demux
							ulong localId = 0;
							bool createNewDemux = false;
							if (alreadyCreatedDemuxList != null)
							{
								foreach (IBoxTreeDemux treeDemux in alreadyCreatedDemuxList)
								{
									if (treeDemux.Input != null && treeDemux.Input.Id == (long)gobOut.LocalId)
									{
										IBoxTreeDemux demux1 = alreadyCreatedDemuxList.Where(x => x.VarId == treeDemux.VarId).OrderByDescending(y => y.Id).FirstOrDefault();
										createNewDemux = true;
										// The loop does not break, so the last matching demux in
										// the list decides the anchor.
										localId = (ulong)demux1.Id;
									}
								}
							}
							List<ulong> selectedGobIdList = ConvertFromGobToLocalIdList(subTreeElemsList);

							if (!createNewDemux)
								InsertDemux(networkLocalId, selectedGobIdList, out demux, Pos.Right, _ld.IdGenerator);
							else
								InsertDemux(networkLocalId, new List<ulong> { localId }, out demux, Pos.Down, _ld.IdGenerator);
							// The successor is inserted to the right of the new demux, using the
							// demux id as its selection. It then continues that demux's row.
							Insert(gobNext, networkLocalId, false, Pos.Right, new List<ulong> { (ulong)demux.Id });

							// to find also newly found subtrees we save thier count in tmp
							var tmp = gobStack.Count;

							RunOneLine(networkLocalId, gobNext, gobStack);
							if (tmp < gobStack.Count)
								CreateSubTree(networkLocalId, gobStack);
						}
						else if (m == Membership.PartOfOr || m == Membership.PartOfDirectAssignment)
						{
							// Objects reachable forward from the branch point, and objects
							// reachable backward from the shared node, are each restricted to
							// processed objects of the current network. Their intersection is the
							// span that the new row runs parallel to.
							gobInputSelection = GetSelectionBetween2Nodes(gobOut, gobEnd);
							List<GraphicalObjectBase> gobInputListContinue = GetSelectionBetween2NodesReverse(gobEnd, gobOut);

							var commonSelection = gobInputSelection.Intersect(gobInputListContinue).ToList();
							// parallel=true makes the successor join the selected span through an
							// OR instead of an AND.
							InsertGOB(gobNext, networkLocalId, commonSelection, true, Pos.Down);
							RunOneLine(networkLocalId, gobNext, gobStack);
						}
					}
				}
			}
		}



		/// <summary>
		/// converts a list of gobs to a list of the id's
		/// </summary>
		/// <param name="graphicalObjectBaseList">a list of gobs</param>
		/// <returns>the converted list</returns>
		public List<ulong> ConvertFromGobToLocalIdList(List<GraphicalObjectBase> graphicalObjectBaseList)
		{
			var localIdList = new List<ulong>();
			if (graphicalObjectBaseList != null)
			{
				localIdList = graphicalObjectBaseList.Select(gob => gob.LocalId).ToList();
			}
			return localIdList;
		}

		/// <summary>
		/// decides if the gob is part of a branch or part of a new network
		/// </summary>
		/// <param name="gobNext"></param>
		/// <param name="gobEnd"></param>
		/// <param name="branchId"></param>
		/// <returns></returns>
		private Membership GetMembership(GraphicalObjectBase gobNext, GraphicalObjectBase gobEnd, long branchId)
		{
			// This is null when there is no right power rail at all. It is only iterated when
			// gobEnd is a right power rail.
			var gobEndingAndAddedList = GetElementsAllreadyAddedEndingInRightPowerRail(); // it contains gobs which ends in a right power rail and are already added

			if (gobEnd != null && !(gobEnd is RightPowerRail))
				return Membership.PartOfOr;

			//the gob has no sucessor it must be the end gob
			if (gobEnd == null && gobNext.GetInputConnections().Any() && gobNext.GetInputConnections().FirstOrDefault().RefLocalId != Common.ReservedIdLeftPowerRail)
			{

				if (gobNext is Coil || gobNext is Jump || gobNext is Return)
				{

					//similar terminals found
					if (IsSimilarTerminalAlreadyAdded(gobNext))
						return Membership.PartOfDirectAssignment;

					//terminals which are based on atleast one similar input already added
					if (IsTerminalWithAtLeastOneSimilarConnectionAlreadyAdded(gobNext))
						return Membership.PartOfCommonOr;
				}
				// Any other object that ends without a shared node opens a demuxed branch.
				return Membership.PartOfBranch;
			}

			//check if it is the branch of a parallel brach
			if (gobEnd is RightPowerRail)
			{

				RightPowerRail rightPowerRail = (gobEnd as RightPowerRail);

				foreach (GraphicalObjectBase gobEndingAndAdded in gobEndingAndAddedList)
				{
					//look if it is relevant to a parallel branch
					var cond = rightPowerRail.GetInputConnections().ToList().Where(x => x.RefLocalId == gobEndingAndAdded.LocalId).FirstOrDefault();
					// branchId identifies which rail connection the row reached. Matching it
					// against the connection of an already placed row shows that both rows close
					// the same parallel segment.
					var id = (long)cond.BranchId;

					//are the branchIds equal?
					if (branchId == id)
						return Membership.PartOfOr;
				}
			}

			//in sequence
			if (gobNext.GetInputConnections().Any() && gobNext.GetInputConnections().FirstOrDefault().RefLocalId != Common.ReservedIdLeftPowerRail)
				return Membership.PartOfBranch;


			// Example: an object fed only from the left rail whose row ends at the rail under a
			// different branch id starts its own network.
			return Membership.PartOfNewNetwork;
		}

		#region msg

		/// <summary>
		/// The network id is the supplied local id. It is created with IL not valid and FBD valid,
		/// appended at the end of the network list, and made the current network.
		/// </summary>
		public void InsertNetwork(ulong localId)
		{
			var network = new Network { Id = (long)localId };
			// Als Netwerk IL-nicht-aktiv ohne Sprache anlegen
			var networkWithIL = network as INetworkWithIL;
			networkWithIL.ILValid = false;
			networkWithIL.FBDValid = true;//Default if we do support DiagramEditor
			_implObj.AppendNetwork(networkWithIL);
			_currentNetworkId = localId;
		}

		/// <summary>
		/// Inserts a demux before the gob with the localId networkId
		/// </summary>
		/// <param name="position"></param>
		/// <param name="networkId"></param>
		/// <param name="demuxToConnect"><see cref="IBoxTreeDemux"/> used for the connection of predecessor gobs/graphics</param>
		/// <param name="localIds"></param>
		/// <param name="pos"></param>
		/// <param name="uniqueIdGenerator"></param>
		public void InsertDemux(ulong selectedNetworkId, List<ulong> selectedLocalIds, out IBoxTreeDemux demuxToConnect, Pos pos,
			LdIdGenerator uniqueIdGenerator)
		{
			// Only the first selected id is used, twice. The 1 passed to CurrentElementSelection
			// below is the index of the network id in this array, matching how the other insert
			// methods pass the index of args[3] or args[4].
			string[] args = {pos.ToString(), selectedNetworkId.ToString(), selectedLocalIds.First().ToString(),
				selectedLocalIds.First().ToString()};

			var implObject = ImplObj;
			IBoxTreeDemux ibtd = null;
			if (implObject != null)
			{
				var ces = new CurrentElementSelection(args, 1, implObject, true, _objects, false);

				// Every early return leaves the network unchanged and reports a null demux.
				if (ces.IndexCurrentNetwork == -1)
				{
					demuxToConnect = null;
					return;
				}

				if (ces.WorkObject == null)
				{
					demuxToConnect = null;
					return;
				}

				var ibt = ces.WorkObject as IBoxTree;
				var work = ces.WorkObject;
				var parent = ces.Parent;
				var parentParent = ces.ParentParent;

				INWLImplementationObject nwlimpl = ImplObj;
				if (nwlimpl == null)
				{
					demuxToConnect = null;
					return;
				}
				if (ibt == null)
				{
					demuxToConnect = null;
					return;
				}

				IBoxTreeDemux dx, dem, dxnet, dxnet2;
				// When the selection is already a demux, the new demux gets the same VarId and a
				// null input. It is inserted at the item index for Pos.Up and after it for
				// Pos.Down. For other positions it is created but not placed in the network.
				if (ibt is IBoxTreeDemux)
				{
					var demux = ibt as IBoxTreeDemux;
					int varId = demux.VarId;

					dxnet = (IBoxTreeDemux)(dx = new BoxTreeDemux());
					dxnet.Id = (long)uniqueIdGenerator.GetNextLocalId(); ;
					dxnet.VarId = varId;
					dxnet.SetInputTree(0, null);

					ibtd = dx;

					if (pos == Pos.Up)
					{
						ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem, dx);
					}
					else if (pos == Pos.Down)
					{
						if (ces.IndexNetworkItem + 1 < ces.CurrentNetwork.NetworkItemCount)
							ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem + 1, dx);
						else
							ces.CurrentNetwork.AppendTree(dx);
					}

					dem = dxnet;
				}
				else
				{
					// Three demuxes get fresh ids. dem receives the original subtree, dxnet reads
					// it back where the subtree used to be, and dxnet2 is appended as the reader
					// for the new branch.
					dem = (IBoxTreeDemux)(dx = new BoxTreeDemux());
					dem.Id = (long)uniqueIdGenerator.GetNextLocalId(); ;

					dxnet = (IBoxTreeDemux)(dx = new BoxTreeDemux());
					dxnet.Id = (long)uniqueIdGenerator.GetNextLocalId(); ;

					dxnet2 = (IBoxTreeDemux)(dx = new BoxTreeDemux());
					dxnet2.Id = (long)uniqueIdGenerator.GetNextLocalId(); ;

					// A provisional VarId. UpdateBranchVarIds later renumbers all demuxes of the
					// network.
					int varId = nwlimpl.GetNextBranchCounter();

					// look for something like a jam
					IBoxTree tmp = ces.CurrentNetwork.GetTree(ces.IndexNetworkItem);

					BTRangeSelection brs = new BTRangeSelection(ces);

					// A range selected inside a wired AND (unless the focus is an operand list)
					// moves the inputs from 0 to EndIndex into a new AND that feeds dem. dxnet
					// then becomes the first input of what remains. Example: selecting up to index
					// 1 in AND(a,b,c) gives dem(AND(a,b)) followed by AND(dxnet,c).
					if (brs.RangeParent != null && ces.TypeOfFocusedElement != (long)ApplicationTypes.OperandList)
					{
						IBoxTreeBox treeBox = brs.RangeParent as IBoxTreeBox;

						if (treeBox != null)
						{
							if (_ld.IsWiredAnd(treeBox, TypeHandlingMode.PreferEmbedded))
							{
								IBoxTreeBox ibtb = new BoxTreeBox();
								ibtb.BoxType = "AND";
								ibtb.CallType = Operator.And;
								ibtb.Instance.OperandExpr = null;

								IBoxTree[] inputs = treeBox.InputItemList;
								for (int i = 0; i <= brs.EndIndex; i++)
								{
									ibtb.AppendInputItem(inputs[i]);

									// Index 0 is removed on every pass because the remaining
									// inputs shift left after each removal.
									treeBox.RemoveInputItem(0);
								}

								dem.VarId = varId;
								dem.SetInputTree(0, ibtb);
								ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, dem);

								dxnet.VarId = varId;
								dxnet.SetInputTree(0, null);

								treeBox.InsertInputItem(0, dxnet);
								if (parentParent != null)
								{
									parentParent.SetInputTree(ces.IndexInParentParent, treeBox);
									if (ces.IndexNetworkItem + 1 < ces.CurrentNetwork.NetworkItemCount)
										ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem + 1, tmp);
									else
										ces.CurrentNetwork.AppendTree(tmp);
								}
								else
									ces.CurrentNetwork.AppendTree(treeBox);

								dxnet2.VarId = varId;
								dxnet2.SetInputTree(0, null);

								ces.CurrentNetwork.AppendTree(dxnet2);
								// This path returns dxnet2 through the out parameter directly,
								// before the common renumbering at the end of the method.
								ibtd = parentParent != null ? dxnet2 : dxnet;

								NormalizeBoxTree(ces.CurrentNetwork.GetTree(ces.IndexNetworkItem));
								NormalizeBoxTree(tmp);

								UpdateBranchVarIds(ces.CurrentNetwork);
								// Removing and re-appending the network moves it to the end of the
								// implementation object's network list.
								ImplObj.RemoveNetwork(ces.IndexCurrentNetwork);
								ImplObj.AppendNetwork(ces.CurrentNetwork);

								demuxToConnect = dxnet2;
								return;
							}
						}
					}

					// Example: for the item AND(a,b) with b selected, the network becomes dem(b),
					// AND(a,dxnet), ... and dxnet2 is appended last. A selected root has no
					// parent, so dxnet is appended as its own item and is the one returned.
					if (ibt is IBoxTreeBox || ibt.IsOperand())
					{
						dem.VarId = varId;
						dem.SetInputTree(0, ibt);
						ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, dem);

						dxnet.VarId = varId;
						dxnet.SetInputTree(0, null);

						if (parent != null)
						{
							parent.SetInputTree(ces.IndexInParent, dxnet);
							if (ces.IndexNetworkItem + 1 < ces.CurrentNetwork.NetworkItemCount)
								ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem + 1, tmp);
							else
								ces.CurrentNetwork.AppendTree(tmp);
						}
						else
							ces.CurrentNetwork.AppendTree(dxnet);

						dxnet2.VarId = varId;
						dxnet2.SetInputTree(0, null);

						ces.CurrentNetwork.AppendTree(dxnet2);
						ibtd = parent != null ? dxnet2 : dxnet;
					}
					else if (ibt is IBoxTreeAssign)
					{
						// For an assignment, its right-hand side moves into dem, and the
						// assignment reads dxnet instead. The assignment itself is reinserted
						// after dem.
						dem.VarId = varId;
						dem.SetInputTree(0, ((IBoxTreeAssign)ibt).RValue);
						ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, dem);

						dxnet.VarId = varId;
						dxnet.SetInputTree(0, null);

						// This assumes the selected assignment is the network item itself, so the
						// captured item is that assignment.
						Debug.Assert(tmp is IBoxTreeAssign);
						(tmp as IBoxTreeAssign).RValue = dxnet;

						if (ces.IndexNetworkItem + 1 < ces.CurrentNetwork.NetworkItemCount)
							ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem + 1, tmp);
						else
							ces.CurrentNetwork.AppendTree(tmp);

						dxnet2.VarId = varId;
						dxnet2.SetInputTree(0, null);

						ces.CurrentNetwork.AppendTree(dxnet2);
						ibtd = dxnet2;
					}
					else if (ibt is IBoxTreeParallel)
					{
						// A parallel node is split like a box, but dxnet2 is returned even when
						// there is no parent.
						dem.VarId = varId;
						dem.SetInputTree(0, ibt);
						ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, dem);

						dxnet.VarId = varId;
						dxnet.SetInputTree(0, null);
						if (parent != null)
						{
							parent.SetInputTree(ces.IndexInParent, dxnet);
							if (ces.IndexNetworkItem + 1 < ces.CurrentNetwork.NetworkItemCount)
								ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem + 1, tmp);
							else
								ces.CurrentNetwork.AppendTree(tmp);
						}
						else
							ces.CurrentNetwork.AppendTree(dxnet);

						dxnet2.VarId = varId;
						dxnet2.SetInputTree(0, null);

						ces.CurrentNetwork.AppendTree(dxnet2);
						ibtd = dxnet2;
					}
				}

				// Renumbering runs after every structural change, so VarIds stay consecutive per
				// branch and alreadyCreatedDemuxList matches the network.
				UpdateBranchVarIds(ces.CurrentNetwork);

				ImplObj.RemoveNetwork(ces.IndexCurrentNetwork);
				ImplObj.AppendNetwork(ces.CurrentNetwork);
			}

			demuxToConnect = ibtd;
		}

		/// <summary>
		/// Works on a snapshot of the list. Each network whose id matches and that has no items is
		/// removed by its index in that snapshot.
		/// </summary>
		public void RemoveEmptyNetwork(ulong localId)
		{
			List<INetwork> networkList = _implObj.NetworkList.ToList();
			int counter = 0;
			foreach (INetwork n in networkList)
			{
				if ((ulong)n.Id == localId && n.NetworkItemCount == 0)
				{
					_implObj.RemoveNetwork(counter);
				}
				counter++;
			}
		}

		/// <summary>
		/// NWLBranchReferenceFinder fills a dictionary of item-id lists keyed by an int, and each
		/// list is treated as one branch. Every demux in a list gets the same VarId, starting from
		/// one branch-counter value and increasing by one per list, in the dictionary's enumeration
		/// order. Networks with IL active are not visited, so only the demux list is reset for
		/// them.
		/// </summary>
		private void UpdateBranchVarIds(INetwork inw)
		{
			// The list is replaced rather than cleared, so it only holds demuxes of the network
			// renumbered most recently.
			alreadyCreatedDemuxList = new List<IBoxTreeDemux>();

			LDictionary<int, LList<long>> dummy = new LDictionary<int, LList<long>>();
			INetworkWithIL inwil = inw as INetworkWithIL;
			if (!(inwil != null && inwil.ILActive))
			{
				for (int i = 0; i < inw.NetworkItemCount; i++)
				{
					IBoxTree ibtree = inw.GetTree(i);
					if (ibtree != null)
						ibtree.Visit(new NWLBranchReferenceFinder(dummy));
				}
			}

			// The branch counter is advanced once per call. Example: with two branch lists and a
			// counter value of 7, the first list's demuxes get 7 and the second list's get 8.
			int varid = ImplObj.GetNextBranchCounter();
			foreach (KeyValuePair<int, LList<long>> kvp in dummy)
			{
				foreach (long id in kvp.Value)
				{
					var tmpDemux = inw.GetItemById(id) as IBoxTreeDemux;
					alreadyCreatedDemuxList.Add(tmpDemux);
					tmpDemux.VarId = varid;
				}
				varid++;
			}
		}

		/// <summary>
		/// Simplifies a tree recursively and returns the result. The returned node can differ from
		/// the one passed in, so callers must store it. Operands and terminators pass through
		/// unchanged, and a null result means a wired box with no inputs that the parent should
		/// drop.
		/// </summary>
		internal IBoxTree NormalizeBoxTree(IBoxTree ibt)
		{
			if (ibt is IBoxTreeOperand)
				return ibt;
			if (ibt is IBoxTreeTerminator)
				return ibt;

			IBoxTreeAssign ibta = ibt as IBoxTreeAssign;
			IBoxTreeBox ibtb;
			IBoxTreeDemux ibtd;
			IBoxTreeParallel ibtp;

			if (ibta != null)
			{
				var ibtbRvalue = ibta.RValue as IBoxTreeBox;
				// A wired box with no inputs as the right-hand side means nothing drives the
				// assignment, so the constant TRUE is used instead.
				if (ibtbRvalue != null && _ld.IsWired(ibtbRvalue, TypeHandlingMode.PreferEmbedded)
					&& ibtbRvalue.InputItemList.Length == 0)
				{
					IBoxTreeOperand true_ibto = new BoxTreeOperand();
					true_ibto.Operand.OperandExpr = "TRUE";
					true_ibto.Operand.Type = "BOOL";
					ibta.RValue = true_ibto;
				}
				else
				{
					var newrvalue = NormalizeBoxTree(ibta.RValue);
					if (newrvalue != ibta.RValue)
					{
						ibta.RValue = newrvalue;
					}
				}
				return ibta;
			}

			ibtb = ibt as IBoxTreeBox;
			if (ibtb != null)
			{
				// first normalize all descendants
				IBoxTree[] input = ibtb.InputItemList;
				// Children are normalized first, and a child is only replaced when normalization
				// returned a different node.
				for (int i = 0; i < input.Length; i++)
				{
					IBoxTree ibt_new = NormalizeBoxTree(input[i]);
					if (input[i] != ibt_new)
						ibtb.SetInputTree(i, ibt_new);
				}


				if (_ld.IsWired(ibtb, TypeHandlingMode.PreferEmbedded))
				{
					// remove any Parameter names referring to wired variables
					// e. g. IN1 / IN2 not allowed for wired AND.
					ibtb.Instance.OperandExpr = null;

					// The box type must not be case sensitive
					input = ibtb.InputItemList;
					// Walking backwards keeps the lower indices valid while a nested box is
					// replaced by its inputs. Example: AND(a, AND(b,c), d) becomes AND(a,b,c,d).
					// Box types are compared without regard to case or surrounding spaces.
					for (int i = input.Length - 1; i >= 0; i--)
					{
						IBoxTreeBox ibt_tmp1 = input[i] as IBoxTreeBox;
						if (ibt_tmp1 != null &&
							ibt_tmp1.BoxType.ToUpperInvariant().Trim() == ibtb.BoxType.ToUpperInvariant().Trim())
						{
							// splice the same wired operators into the subtree (useful for and/or/xor/paralle2_and/parallel2_or/...)
							ibtb.RemoveInputItem(i);
							IBoxTree[] ibt_tmp1In = ibt_tmp1.InputItemList;
							for (int j = 0; j < ibt_tmp1In.Length; j++)
							{
								ibtb.InsertInputItem(i + j, ibt_tmp1In[j]);
							}
						}
					}

					// if e.g. 3 inputs are wired to an AND that contains only one input,
					// then simply omit the AND and return its descendant as to say
					// "the wired AND represents its single descendant".
					if (input.Length == 1)
					{
						return input[0];
					}

					if (input.Length == 0)
						return null;
				}
				else
				{

					input = ibtb.InputItemList;
					// if wired with empty input then replace such inputs by a constant TRUE
					for (int i = input.Length - 1; i >= 0; i--)
					{
						IBoxTreeBox ibt_tmpAnd = input[i] as IBoxTreeBox;

						if (ibt_tmpAnd != null && _ld.IsWired(ibt_tmpAnd, TypeHandlingMode.PreferEmbedded) &&
							ibt_tmpAnd.InputItemList.Length == 0)

						{

							// Fill it with a "TRUE"
							ibtb.RemoveInputItem(i);


							IBoxTreeOperand true_ibto = new BoxTreeOperand();
							true_ibto.Operand.OperandExpr = "TRUE";
							true_ibto.Operand.Type = "BOOL";

							ibtb.InsertInputItem(i, true_ibto);
						}
					}
				}

				return ibtb;
			}

			ibtd = ibt as IBoxTreeDemux;
			if (ibtd != null)
			{
				//The input can be null!!!
				if (ibtd.Input != null)
				{
					// A demux may have a null input. Otherwise its normalized input is written
					// back even when unchanged.
					IBoxTree ibt_new = NormalizeBoxTree(ibtd.Input);
					ibtd.SetInputTree(0, ibt_new);
				}

				return ibt;
			}

			ibtp = ibt as IBoxTreeParallel;
			if (ibtp != null)
			{
				// Branches are visited from last to first. A null branch is removed, and a branch
				// that normalized to an OR is replaced by the OR's first input, with the other
				// inputs added as new branches after it. Example: branches [x, OR(p,q)] become [x,
				// p, q].
				for (int i = ibtp.Trees.Length - 1; i >= 0; i--)
				{
					var ibt_sub = ibtp.GetTree(i);
					var ibt_sub_new = NormalizeBoxTree(ibt_sub);
					if (ibt_sub_new == null)
						ibtp.Remove(i);
					else
					{
						var ibt_sub_box = ibt_sub_new as IBoxTreeBox;
						if (ibt_sub_box != null && ibt_sub_box.BoxType.ToUpperInvariant().Trim() == "OR")
						{
							// remove OR boxes that may have been introduced cause of this paallel merging
							ibt_sub_new = ibt_sub_box.InputItemList[0];
							for (int j = 1; j < ibt_sub_box.InputItemList.Length; j++)
							{
								var orInput = ibt_sub_box.InputItemList[j];

								if (i == ibtp.Trees.Length - 1)
									ibtp.Append(orInput);
								else
									ibtp.Insert(i + 1, orInput);
							}
						}
						if (ibt_sub_new != ibt_sub)
							ibtp.Set(i, ibt_sub_new);
					}
				}

				IBoxTree ibt_inp_new;
				var ibtInput = ibtp.Input;
				// A terminator input means the parallel node hangs directly on the rail, so its
				// input is set to null.
				if (ibtInput is IBoxTreeTerminator)
				{
					ibt_inp_new = null;
				}
				else
				{
					ibt_inp_new = NormalizeBoxTree(ibtp.Input);
				}
				if (ibtInput != ibt_inp_new)
					ibtp.SetInputTree(0, ibt_inp_new);

				// A nested parallel node without a real input is inlined. Its first branch
				// replaces it and the rest follow, and i skips past them. Example: [a, P(b,c)]
				// with no input on P becomes [a, b, c], and the loop continues at index 3.
				for (int i = 0; i < ibtp.Trees.Length; i++)
				{
					var sub = ibtp.GetTree(i);
					if (sub is IBoxTreeParallel)
					{
						var subp = sub as IBoxTreeParallel;
						if (subp.Input == null || subp.Input is IBoxTreeTerminator)
						{
							ibtp.Set(i, subp.Trees[0]);
							int j;
							for (j = 1; j < subp.Trees.Length; j++)
							{
								var tmp = subp.Trees[j];

								if (i + j < ibtp.Trees.Length)
									ibtp.Insert(i + j, tmp);
								else
									ibtp.Append(tmp);
							}
							i += j - 1;

						}
					}
				}

				return ibtp;
			}

			// Any node type not handled above yields null.
			return null;
		}
		/// <summary>
		/// is there a chance that the operator ibt2 will merge with the first input operator of operator ibt1 (a SF_ box);
		/// see source line//in previous versions ibt2 would have been integrated into ibt1's first input box
		/// </summary>
		/// <param name="ibt1"></param>
		/// <param name="ibt2"></param>
		/// <returns></returns>
		internal int SmartAppend(IBoxTreeBox ibtbFirst, IBoxTreeBox ibtbSecond)
		{
			// SF_-boxtypes are the special-function boxes, e.g. SF_AND, SF_PARALLEL_AND, SF_MID,...
			if (ibtbFirst != null && ibtbFirst.BoxType.Length > 3 &&
				ibtbFirst.BoxType.Substring(0, 3) == "SF_" &&
				ibtbSecond != null && ibtbSecond.BoxType.Length > 3 &&
				ibtbSecond.BoxType.Substring(0, 3) == "SF_")
				return 2;

			return 0;
		}

		/// <summary>
		/// insert a gob into a network
		/// </summary>
		/// <param name="gob">the gob to insert add to the network</param>
		/// <param name="selectedNetworkId">the localId of the network it should be added</param>
		/// <param name="selectedGobs">the prior gob from which the gob to insert is connected</param>
		/// <param name="parallel">true if it is a parallel branch</param>
		/// <param name="pos">Left -> placed left to the pior gob; Right -> placed right to the prior gob; Down -> placed under the prior gob; Up -> placed over the prior gob; Begin -> placed at the beginning of the network; End -> placed at the end of the network; Inside -> placed inside the prior gob</param>
		public void InsertGOB(GraphicalObjectBase gob, ulong selectedNetworkId, List<GraphicalObjectBase> selectedGobs, bool parallel, Pos pos)
		{
			if (selectedGobs.Count == 0)
				selectedGobs = null;

			List<ulong> selectedGobIdList = new List<ulong>();
			if (selectedGobs != null)
			{
				foreach (GraphicalObjectBase gobMinus1 in selectedGobs)
				{
					selectedGobIdList.Add(gobMinus1.LocalId);
				}
			}
			else // if there is no predecessor gob then it should be in the begin of the current network...
			{
				// With no predecessor, the network id is used as the reference id three times,
				// which CurrentElementSelection resolves to the beginning of that network.
				for (int i = 0; i < 3; i++)
				{
					selectedGobIdList.Add(selectedNetworkId);
				}
			}

			Insert(gob, selectedNetworkId, parallel, pos, selectedGobIdList);

			//insert intermediate becomes a problem - so addIntermedaites are temporarily saved and will be tried to be 
			//added after subtree splitting has been finished
		}

		/// <summary>
		/// Dispatches on the object kind, then registers the id with the network sorter and
		/// renumbers the demux VarIds of the current network. Already processed objects return at
		/// once. A right power rail returns before registration.
		/// </summary>
		private void Insert(GraphicalObjectBase gob, ulong selectedNetworkId, bool parallel, Pos pos,
			List<ulong> selectedGobIdList)
		{
			if (_processedElements.Contains(gob.LocalId))
				return;

			if (gob is Contact)
			{
				var gobContact = gob as Contact;
				//skip dummy
				if (gob.LocalId == Common.DummyContact)
				{
					// The dummy contact of a nested block-input build is only marked processed. No
					// tree is created for it.
					MarkProcessed(gob.LocalId, null);
				}
				else
				{
					string[] args1 = CreateArguments(gobContact, selectedNetworkId, selectedGobIdList, pos);

					InsertContact(args1, parallel, gobContact.LocalId, gobContact.Edge);

					// here aren't the wrong assignments because the assignment already got its input (contact before assignment)
				}
			}
			else if (gob is Block)
			{
				// This assignment changes nothing. pos is passed on to CreateArguments and
				// InsertBox as received.
				if (pos == Pos.Begin)
					pos = Pos.Begin; // workaround for inserting a block as the first element of the network = element is in one line with the applied gob if we use fbcall `Pos.Right` and the added block became the last element of this network...
				string[] args = CreateArguments(gob, selectedNetworkId, selectedGobIdList, pos);
				InsertBox(args, gob as Block, pos, parallel);
			}
			else if (gob is Coil || gob is Jump || gob is Return)
			{

				// Coils, jumps and returns are inserted with Pos.End, whatever position the caller
				// asked for.
				InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, null);
			}
			else if (gob is OutVariable)
			{
				// An out variable is placed according to its first input. An in variable or a
				// contact becomes the right-hand side directly. A block qualifies only when it has
				// exactly one output whose name matches the connection's formal parameter. Any
				// other source leaves the out variable uninserted and unmarked.
				ulong refLocalId = gob.GetInputConnections().FirstOrDefault().RefLocalId;
				var gobFirstInput = _objects.Where(x => x.LocalId == refLocalId).FirstOrDefault();
				if (gobFirstInput is InVariable)
				{
					InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, gobFirstInput);
				}
				else if (gobFirstInput is Block)
				{
					var blk = gobFirstInput as Block;
					var outVars = blk.OutputVariables;
					if (outVars.Count == 1 && outVars.First().FormalParameter == gob.GetInputConnections().First().FormalParameter)
					{
						InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, null);
					}
				}
				else if (gobFirstInput is Contact)
					InsertAssign(gob, selectedNetworkId, selectedGobIdList, Pos.End, gobFirstInput as Contact);

			}
			else if (gob is RightPowerRail)
			{
				return;
			}
			else if (Common.IsParallelBranch(gob))
			{
				// A parallel-branch element is inserted whole into the network given here and then
				// marked processed with its tree.
				IBoxTreeParallel ibtp = InsertParallelBranch(gob, selectedNetworkId);
				MarkProcessed(gob.LocalId, ibtp);
			}

			// Terminals and other objects are recorded separately in the network sorter. Objects
			// inside the temporary sub-tree network are not recorded at all.
			if (gob.IsTerminal(_ld))
			{
				//add connection of Terminals
				_ld.NetworkSorter.AddTerminal(selectedNetworkId, gob.LocalId);
			}
			else if (selectedNetworkId != Common.SubTreeTempNetworkId)
			{
				//add all connections of the network
				//but not the connections of the sub tree elements
				_ld.NetworkSorter.AddLocalId(selectedNetworkId, gob.LocalId);
			}

			// The renumbering uses _currentNetworkId, which is the network created last by
			// InsertNetwork.
			INetwork currentNetwork = GetNetwork(_currentNetworkId);
			UpdateBranchVarIds(currentNetwork);
		}

		/// <summary>
		/// create arrary of arguments for the given gob
		/// </summary>
		/// <param name="gob">the gob</param>
		/// <param name="selectedNetworkId">the network id it is inserted in</param>
		/// <param name="selectedGobIds">the gobs it will be connected with?</param>
		/// <param name="pos">position</param>
		/// <returns>array of strings with arguments (we inherited this from what was there when we found this class the first time...)</returns>
		private string[] CreateArguments(GraphicalObjectBase gob, ulong selectedNetworkId, List<ulong> selectedGobIds, Pos pos)
		{
			var gobIdsCount = 0;
			if (selectedGobIds != null)
				gobIdsCount = selectedGobIds.Count;

			string[] args = { };
			var i = 5;
			if (gob is Contact)
			{
				var con = gob as Contact;

				args = new string[5 + gobIdsCount];
				args[0] = "0";
				if (con.Negated)
					args[0] = "1";
				args[1] = con.Variable;
				args[2] = pos.ToString();
				args[3] = selectedNetworkId.ToString();
				args[4] = selectedGobIds.Last().ToString();

				i = 5;
			}
			if (gob is Coil || gob is Jump || gob is Return)
			{
				args = new string[5 + gobIdsCount];
				// The kind word "assign" is replaced below by the storage modifier or by "jump" or
				// "return". InsertAssign compares args[0] against these words.
				args[0] = "assign";

				if (gob is Coil)
				{
					var coil = gob as Coil;

					// The enum name is lower-cased, so Set becomes "set" and Reset becomes
					// "reset", which are the words InsertAssign recognises.
					if (coil.Storage != StorageModifier.None)
						args[0] = coil.Storage.ToString().ToLower();
				}
				else if (gob is Jump)
				{
					args[0] = "jump";
				}
				else if (gob is Return)
				{
					args[0] = "return";
				}

				// The label defaults to the formal parameter of the first input. Jumps use their
				// label and coils their variable, so only a return keeps the default.
				var label = gob.GetInputConnections().FirstOrDefault().FormalParameter;
				if (gob is Jump)
					label = (gob as Jump).Label;
				else if (gob is Coil)
					label = (gob as Coil).Variable;

				args[1] = label;

				args[2] = pos.ToString();
				args[3] = selectedNetworkId.ToString();
				args[4] = selectedGobIds.First().ToString();

				//for opportunity to insert assignment in using branch
				GraphicalObjectBase gobAlreadyAssigned = GetAlreadyInsertedAssign(gob);
				if (gobAlreadyAssigned != null)
				{
					args[4] = gobAlreadyAssigned.LocalId.ToString();
				}
				i = 5;
			}
			if (gob is OutVariable)
			{
				args = new string[5 + gobIdsCount];
				args[0] = "assign";
				args[1] = (gob as OutVariable).Expression; ;
				args[2] = pos.ToString();
				args[3] = selectedNetworkId.ToString();
				args[4] = selectedGobIds.First().ToString();

				i = 5;
			}
			if (gob is Block)
			{
				// A block takes six fixed slots: an empty first slot, the first input's formal
				// parameter, the input count, pos, the network id and the first selected id.
				args = new string[6 + gobIdsCount];
				args[0] = "";
				if (gob.GetInputConnections().Count() > 0)
				{
					string formalParameter = gob.GetInputConnections().FirstOrDefault().FormalParameter;
					args[1] = (formalParameter == null) ? string.Empty : formalParameter;
					args[2] = gob.GetInputConnections().Count().ToString();
				}
				else
				{
					args[1] = "";
					args[2] = "0";
				}

				args[3] = pos.ToString();
				args[4] = selectedNetworkId.ToString();
				if (selectedGobIds != null)
					args[5] = selectedGobIds.First().ToString();
				else
					args[5] = "";

				i = 6;
			}

			// Every selected id is copied after the fixed slots. The array was sized for exactly
			// that many ids.
			foreach (ulong id in selectedGobIds)
			{
				args[i] = id.ToString();
				i++;
			}

			return args;
		}

		#region messages

		/// <summary>
		/// Places a contact operand relative to the selected element, combining it with AND when in
		/// series and with OR when parallel. It builds a CurrentElementSelection from arguments[3]
		/// onward, edits the network's trees, moves the network to the end of the list and marks
		/// the contact processed with its operand.
		/// </summary>
		private void InsertContact(string[] arguments, bool parallel, ulong localId,
			EdgeModifier edgeModifier)
		{
			// arguments[0] carries the negation flag produced by CreateArguments. It is applied
			// through the first flag argument of SetFlags.
			bool isWired = (Convert.ToInt32(arguments[0]) == 1);
			var operand1 = (String.IsNullOrEmpty(arguments[1])) ? String.Empty : arguments[1];

			string typeName;
			Operator callType;
			// pos starts as Right, and the checks below only ever set it to Right again, so the
			// contact is placed after its reference.
			var pos = Pos.Right;
			if (parallel == true)
			{
				typeName = "OR";
				callType = Operator.Or;
			}
			else
			{
				typeName = "AND";
				callType = Operator.And;
			}

			var implObject = ImplObj;
			if (implObject != null)
			{
				var ces = new CurrentElementSelection(arguments, 3, implObject, true, _objects, CurrentSubTreeIsParallel);

				if (ces.IndexCurrentNetwork == -1)
				{
					return;
				}

				var newCon = new BoxTreeOperand();
				newCon.Operand.Type = "BOOL";
				newCon.Id = (long)localId;
				// Boolean is set only when the operand implements IOperand2.
				if (newCon.Operand is IOperand2)
					(newCon.Operand as IOperand2).Boolean = true;

				Common.SetFlags(newCon.Flags, isWired, edgeModifier, StorageModifier.None);

				if (!String.IsNullOrEmpty(operand1))
				{
					newCon.Operand.OperandExpr = operand1;
				}

				if ((ces.WorkObject is IBoxTreeDemux) && pos == Pos.Left)
				{
					pos = Pos.Right;
				}
				else if (ces.TypeOfFocusedElement == (long)ApplicationTypes.BoxTreeVarIn)
				{
					pos = Pos.Right;
				}
				else if (ces.WorkObject is IBoxTreeBox && ces.TypeOfFocusedElement == (long)ApplicationTypes.BlockCalleXin)
				{
					// special care for Or and And boxes
					if (pos == Pos.Left || pos == Pos.Inside)
					{
						pos = Pos.Right;
					}
				}
				else if ((ces.WorkObject is IBoxTreeOperand || ces.WorkObject is IBoxTreeBox) && ces.TypeOfFocusedElement == (long)ApplicationTypes.BoxTreeOperand)
				{
					pos = Pos.Right;
				}
				else if (ces.WorkObject is IBoxTreeDemux && ces.TypeOfFocusedElement == (long)ApplicationTypes.BlockCalleExpr &&
					pos == Pos.Inside)
				{
					pos = Pos.Right;
				}
				else if (ces.TypeOfFocusedElement == (long)ApplicationTypes.BoxTreeVarAssign)
				{
					pos = Pos.Right;
				}

				IBoxTreeBox ibtb;

				// If the selection is a range inside a wired box, the selected inputs move into a
				// new box of the same type, which is then combined with the contact and put back
				// at StartIndex. Example: with b..c selected in a wired AND(a,b,c) in series, this
				// gives AND(a, AND(AND(b,c), contact)) before normalization.
				var brs = new BTRangeSelection(ces);
				if (brs.RangeParent != null)
				{
					IBoxTreeBox ibtbRange = brs.RangeParent as IBoxTreeBox;
					if (ibtbRange != null && _ld.IsWired(ibtbRange, TypeHandlingMode.PreferEmbedded))
					{
						IBoxTreeBox ibtbLeft = new BoxTreeBox();
						ibtbLeft.BoxType = ibtbRange.BoxType.ToUpperInvariant().Trim();
						ibtbLeft.CallType = ibtbRange.CallType;
						ibtbLeft.Instance.OperandExpr = null;

						IBoxTree[] inputs = ibtbRange.InputItemList;
						for (int i = brs.StartIndex; i <= brs.EndIndex; i++)
						{
							ibtbLeft.AppendInputItem(inputs[i]);
							// StartIndex is removed on each pass because the inputs shift left
							// after each removal.
							ibtbRange.RemoveInputItem(brs.StartIndex); // always the first one
						}

						ibtb = new BoxTreeBox();
						ibtb.BoxType = typeName;
						ibtb.CallType = callType;
						ibtb.Instance.OperandExpr = null;
						if (pos == Pos.Right || pos == Pos.Down)
						{
							ibtb.AppendInputItem(ibtbLeft);
							ibtb.AppendInputItem(newCon);
						}
						else
						{
							ibtb.AppendInputItem(newCon);
							ibtb.AppendInputItem(ibtbLeft);
						}

						ibtbRange.InsertInputItem(brs.StartIndex, ibtb);


						NormalizeBoxTree(ces.CurrentNetwork.GetTree(ces.IndexNetworkItem));

						ImplObj.RemoveNetwork(ces.IndexCurrentNetwork);
						ImplObj.AppendNetwork(ces.CurrentNetwork);

						// The range path marks the contact and returns, having already refreshed
						// the network.
						MarkProcessed(localId, newCon);
						return;
					}
				}

				// When the selection is a bare operand, the tree node that wraps it (in the parent
				// box, in an assignment's right-hand side, or as the network item) is used
				// instead, but only if it holds that very operand.
				var work = ces.WorkObject as IBoxTree;
				if (work == null && ces.WorkObject is IOperand)
				{
					// Is the operand wrapped in an IBoxTreeOperand?
					IBoxTreeOperand ibt_opnd = null;
					if (ces.Parent is IBoxTreeBox)
					{
						IBoxTree[] inputs = ((IBoxTreeBox)ces.Parent).InputItemList;
						if (ces.IndexInParent >= 0 && ces.IndexInParent < inputs.Length)
							ibt_opnd = inputs[ces.IndexInParent] as IBoxTreeOperand;
					}
					else if (ces.Parent is IBoxTreeAssign &&
						ces.IndexInParent == 0)
					{
						ibt_opnd = ((IBoxTreeAssign)ces.Parent).RValue as IBoxTreeOperand;
					}
					else if (ces.Parent == null)
					{
						ibt_opnd = ces.CurrentNetwork.GetTree(ces.IndexNetworkItem) as IBoxTreeOperand;
					}

					if (ibt_opnd != null && ibt_opnd.Operand == ces.WorkObject)
						work = ibt_opnd;
				}

				// With no selection, the contact becomes a new item when the network is empty or
				// its last item is null. Otherwise the last item (or its right-hand side, if it is
				// an assignment) is combined with the contact.
				if (ces.WorkObject == null)
				{
					if (ces.CurrentNetwork.NetworkItemCount == 0 || ces.CurrentNetwork.GetTree(ces.CurrentNetwork.NetworkItemCount - 1) == null)
						ces.CurrentNetwork.AppendTree(newCon);
					else
					{
						ibtb = new BoxTreeBox();
						ibtb.BoxType = typeName;
						ibtb.CallType = callType;
						ibtb.Instance.OperandExpr = null;
						int iTop = ces.CurrentNetwork.NetworkItemCount - 1;
						if (ces.CurrentNetwork.GetTree(iTop) is IBoxTreeAssign)
						{
							IBoxTreeAssign ibta = ces.CurrentNetwork.GetTree(iTop) as IBoxTreeAssign;
							ibtb.AppendInputItem(ibta.RValue);
							ibtb.AppendInputItem(newCon);
							ibta.RValue = ibtb;
						}
						else
						{
							ibtb.AppendInputItem(ces.CurrentNetwork.GetTree(iTop));
							ibtb.AppendInputItem(newCon);
							ces.CurrentNetwork.SetTree(iTop, ibtb);
						}
					}
				}
				else if (work != null)
				{
					// it was a tree
					var work_parent_box = ces.Parent as IBoxTreeBox;
					var work_parent_demux = ces.Parent as IBoxTreeDemux;
					// If the parent already has the wanted type, the contact is spliced in as a
					// sibling instead of nesting. Example: selecting XYZ in "ABC AND XYZ" with
					// Right gives "ABC AND XYZ AND contact".
					if (work_parent_box != null && work_parent_box.BoxType.ToUpperInvariant().Trim() == typeName)
					{
						// splice into same op box: e.g. work like "ABC AND XYZ" and pos == "bottom" -> "ABC AND XYZ AND DEF"
						if (pos == Pos.Right)
							work_parent_box.InsertInputItem(ces.IndexInParent + 1, newCon);
						else
							work_parent_box.InsertInputItem(ces.IndexInParent, newCon);
					}
					else if (work_parent_demux != null)
					{
						// the filter demuxer can only hold one subtree
						ibtb = new BoxTreeBox();
						ibtb.BoxType = typeName;
						ibtb.CallType = callType;
						ibtb.Instance.OperandExpr = null;
						if (pos == Pos.Right || pos == Pos.Down)
						{
							ibtb.AppendInputItem(work);
							ibtb.AppendInputItem(newCon);
						}
						else
						{
							ibtb.AppendInputItem(newCon);
							ibtb.AppendInputItem(work);
						}

						work_parent_demux.SetInputTree(0, ibtb);
					}
					else if (work is IBoxTreeAssign)
					{
						var ibta = ces.WorkObject as IBoxTreeAssign;

						ibtb = new BoxTreeBox();
						ibtb.BoxType = typeName;
						ibtb.CallType = callType;
						ibtb.Instance.OperandExpr = null;
						ibtb.AppendInputItem(ibta.RValue);
						ibtb.AppendInputItem(newCon);
						ibta.RValue = ibtb;
					}
					else
					{
						// generate tree like "(work) AND (new)" if user work from left to right, i. e. inserts a new graph right from an existing one
						ibtb = new BoxTreeBox();
						ibtb.BoxType = typeName;
						ibtb.CallType = callType;
						ibtb.Instance.OperandExpr = null;
						if (pos == Pos.Right || pos == Pos.Down)
						{
							ibtb.AppendInputItem(work);
							ibtb.AppendInputItem(newCon);
						}
						else
						{
							ibtb.AppendInputItem(newCon);
							ibtb.AppendInputItem(work);
						}

						// A root-level selection is replaced by inserting the new box before it
						// and then removing the old item, which has moved to index + 1.
						if (ces.Parent == null)
						{
							// insert before it
							ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem, ibtb);
							// but remove the old one
							ces.CurrentNetwork.RemoveNetworkItem(ces.IndexNetworkItem + 1);
						}
						else if (work_parent_box != null)
						{
							work_parent_box.InsertInputItem(ces.IndexInParent, ibtb);
							work_parent_box.RemoveInputItem(ces.IndexInParent + 1);
						}
						else if (ces.Parent is IBoxTreeParallel)
						{
							var paraParent = ces.Parent as IBoxTreeParallel;
							var paraIndex = ces.IndexInParent;
							if (paraIndex == -1)
							{
								paraParent.SetInputTree(0, ibtb);
							}
							else
							{
								paraParent.Set(paraIndex, ibtb);
							}
						}
						else
						{
							IBoxTreeAssign ibta = ces.Parent as IBoxTreeAssign;
							if (ibta != null)
							{
								ibta.RValue = ibtb;
							}
						}
					}
				}

				// The edited network is moved to the end of the list, and the contact is recorded
				// with its operand.
				ImplObj.RemoveNetwork(ces.IndexCurrentNetwork);
				ImplObj.AppendNetwork(ces.CurrentNetwork);

				MarkProcessed(localId, newCon);
			}
		}

		/// <summary>
		/// Builds the argument array for an assignment and passes the optional right-hand-side
		/// object through.
		/// </summary>
		private void InsertAssign(GraphicalObjectBase gob, ulong selectedNetworkId, List<ulong> selectedGobId,
			Pos pos, GraphicalObjectBase gobRValue)
		{
			string[] args = CreateArguments(gob, selectedNetworkId, selectedGobId, pos);
			InsertAssign(args, gob, gobRValue);
		}

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Old code, will be improved by seperate issues")]
		private void InsertAssign(string[] arguments, GraphicalObjectBase gobAssignment, GraphicalObjectBase gobRValue)
		{
			var jmp = arguments[0] == "jump";
			var ret = arguments[0] == "return";
			var set = arguments[0] == "set";
			var reset = arguments[0] == "reset";
			var operand1 = String.IsNullOrEmpty(arguments[1]) ? (string)String.Empty : arguments[1];

			var implObject = ImplObj;
			if (implObject != null)
			{
				var ces = new CurrentElementSelection(arguments, 3, implObject, true, _objects, CurrentSubTreeIsParallel);

				if (ces.IndexCurrentNetwork == -1)
				{
					return;
				}

				var newAssign = new BoxTreeAssign();
				var assignop = new Operand();
				if (assignop is IOperand2)
					(assignop as IOperand2).Boolean = true;
				assignop.Flags.Jump = jmp;
				assignop.Flags.Return = ret;
				bool isWired = false;
				if (gobAssignment is Coil)
				{
					// A coil's negation is passed as the wired flag of its output. Edge modifiers
					// are not applied.
					isWired = (gobAssignment as Coil).Negated;
				}
				Common.SetFlags(assignop.Flags, isWired, EdgeModifier.None,
				set ? StorageModifier.Set : (reset ? StorageModifier.Reset : StorageModifier.None));
				assignop.Type = "BOOL";
				if (!String.IsNullOrEmpty(operand1))
				{
					assignop.OperandExpr = operand1;
				}

				newAssign.Outputs.AppendOutputItem(assignop);

				// special case from InEmpty or AssignemntEmpty: insert first
				if (ces.CurrentNetwork.NetworkItemCount == 0 || ((long)ApplicationTypes.BoxTreeVarIn == ces.TypeOfFocusedElement) ||
						((long)ApplicationTypes.BoxTreeVarAssign == ces.TypeOfFocusedElement) || ces.Parent == null)
				{
					// In an empty network, an out variable fed by an in variable becomes an
					// assignment of that expression. Coils, jumps and returns get a terminator
					// right-hand side with a fresh id. Other kinds get an empty boolean operand.
					// An out variable fed by anything else appends nothing.
					if (ces.CurrentNetwork.NetworkItemCount == 0)
					{
						if (gobAssignment is OutVariable)
						{
							if (gobRValue is InVariable)
							{
								IBoxTreeOperand ibt_opnd = new BoxTreeOperand();
								ibt_opnd.Id = (long)gobAssignment.LocalId;
								ibt_opnd.Operand.OperandExpr = (gobRValue as InVariable).Expression;
								newAssign.RValue = ibt_opnd;
								ces.CurrentNetwork.AppendTree(newAssign);
							}
						}
						else if (gobAssignment is Coil || gobAssignment is Return || gobAssignment is Jump)
						{
							//this is carefully made, because there must be a rvalue
							BoxTreeTerminator boxTreeTerminator = new BoxTreeTerminator();
							boxTreeTerminator.SetInputTree(0, null);
							boxTreeTerminator.Id = (long)_ld.IdGenerator.GetNextLocalId();
							newAssign.RValue = boxTreeTerminator;

							ces.CurrentNetwork.AppendTree(newAssign);

						}
						else
						{
							var boxOperator = new BoxTreeOperand();
							boxOperator.Operand.Type = "BOOL";
							boxOperator.Id = (long)gobAssignment.LocalId;
							if (boxOperator.Operand is IOperand2)
								(boxOperator.Operand as IOperand2).Boolean = true;
							newAssign.RValue = boxOperator;
							ces.CurrentNetwork.AppendTree(newAssign);
						}

					}
					else if ((long)ApplicationTypes.BoxTreeVarIn == ces.TypeOfFocusedElement)
					{
						// Focus on an input slot makes the whole current item the right-hand side
						// of the new assignment.
						var rvalue = ces.CurrentNetwork.GetTree(ces.IndexNetworkItem);
						newAssign.RValue = rvalue;
						ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, newAssign);

					}
					else
					{
						// Focus on an existing assignment adds another output to it. Focus on
						// anything else wraps that item.
						if (ces.CurrentNetwork.GetTree(ces.IndexNetworkItem) is IBoxTreeAssign)
						{
							var assignment = ces.CurrentNetwork.GetTree(ces.IndexNetworkItem) as IBoxTreeAssign;
							assignment.Outputs.AppendOutputItem(assignop);
						}
						else
						{
							newAssign.RValue = ces.CurrentNetwork.GetTree(ces.IndexNetworkItem);
							ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, newAssign);
						}
					}
				}
				else if (ces.WorkObject is IBoxTreeAssign)
				{
					(ces.WorkObject as IBoxTreeAssign).Outputs.AppendOutputItem(assignop);
				}
				else
				{
					// Example: in AND(a,b) with b selected, the whole AND becomes the right-hand
					// side and the assignment takes the AND's place. With a selected, the result
					// is AND(ASSIGN(a), b).
					var parentBox = ces.Parent as IBoxTreeBox;
					if (parentBox != null &&
						ces.WorkObject is IBoxTree)
					{
						// Special case: AND with only one child subtree: insert this output to
						// the right of this child subtree instead of splitting into two outputs
						if (parentBox.BoxType == "AND" &&
							ces.IndexInParent == parentBox.InputItemList.Length - 1)
						{
							if (ces.ParentParent != null)
							{
								ces.ParentParent.SetInputTree(ces.IndexInParentParent, newAssign);
							}
							else
							{
								ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, newAssign);
							}
							newAssign.RValue = ces.Parent;
						}
						else
						{
							newAssign.RValue = ces.WorkObject as IBoxTree;
							parentBox.InsertInputItem(ces.IndexInParent, newAssign);
							parentBox.RemoveInputItem(ces.IndexInParent + 1);
						}
					}
					// Under an assignment, a selected operand gains a sibling output at its index,
					// typed like the first existing output. Any other selection is wrapped by the
					// new assignment, which then becomes the parent's right-hand side.
					var parentAssign = ces.Parent as IBoxTreeAssign;
					if (parentAssign != null)
					{
						if (ces.WorkObject is IOperand)
						{
							// add another output
							assignop = new Operand();
							assignop.Flags.Jump = jmp;
							assignop.Flags.Return = ret;
							Common.SetFlags(assignop.Flags, false, EdgeModifier.None,
								set ? StorageModifier.Set : (reset ? StorageModifier.Reset : StorageModifier.None));
							if (parentAssign.Outputs != null && parentAssign.Outputs.List != null && parentAssign.Outputs.List.Length > 0)
							{
								assignop.Type = parentAssign.Outputs.List[0].Type;
							}
							if (!String.IsNullOrEmpty(operand1))
							{
								assignop.OperandExpr = operand1;
							}
							parentAssign.Outputs.InsertOutputItem(ces.IndexInParent, assignop);
						}
						else
						{
							newAssign.RValue = ces.WorkObject as IBoxTree;
							parentAssign.RValue = newAssign;
						}
					}
				}

				ImplObj.RemoveNetwork(ces.IndexCurrentNetwork);
				ImplObj.AppendNetwork(ces.CurrentNetwork);
				MarkProcessed(gobAssignment.LocalId, newAssign);
			}
		}

		/// <summary>
		/// Creates the box for block with isRootCall true, so a first input that is not an in
		/// variable becomes an empty placeholder box. It then places the box at the selection: as a
		/// new item, as a replacement of the first input, or chained through generated variables
		/// for SF_ boxes. When a box is focused, it can inherit that box's parameters. Returns the
		/// box id, which is the block's LocalId, and throws on a null block.
		/// </summary>
		internal long InsertBox(string[] arguments, Block block, Pos pos, bool bInsertEnEnoCommand)
		{
			if (block == null)
				throw new ArgumentNullException("block");

			IBoxTreeBox ibtb = CreateBoxTreeBox(block, true, _gobTerminator);
			var ces = new CurrentElementSelection(arguments, 4, ImplObj, true, _objects, CurrentSubTreeIsParallel);

			var replaceOldBox = false;
			var para = false;

			// para stays false when a call input or an operand of the focused box is selected. It
			// then blocks the two demux cases further down.
			IBoxTreeBox parentParaBox = ces.WorkObject as IBoxTreeBox;
			if (parentParaBox != null)
			{
				if (ces.TypeOfFocusedElement == (long)ApplicationTypes.BlockCalleXin ||
					ces.TypeOfFocusedElement == (long)ApplicationTypes.BoxTreeOperand)
				{
					para = false;
				}
				else
				{
					para = true;
				}
			}
			// The focused box is kept as a parameter source only when the focus is an operand
			// input or no element type. Otherwise the new box is simply placed between elements.
			if (parentParaBox != null && ces.TypeOfFocusedElement != (long)ApplicationTypes.BoxTreeOperandInput && ces.TypeOfFocusedElement != 0)
			{
				// no replacement: simply put box between "inserted and the last child"
				parentParaBox = null;

			}

			// With no selection or with an input slot focused, the box goes into an empty network
			// as its first item, takes the current item as its first input, or is chained after an
			// SF_ box.
			if (ces.WorkObject == null || ces.TypeOfFocusedElement == (long)ApplicationTypes.BoxTreeVarIn)
			{
				if (ces.CurrentNetwork.NetworkItemCount == 0)
				{
					ces.CurrentNetwork.AppendTree(ibtb);
				}
				else if (((long)ApplicationTypes.BoxTreeVarIn == ces.TypeOfFocusedElement))
				{
					var ibtbOldInput = ces.CurrentNetwork.GetTree(ces.IndexNetworkItem);

					if (ibtb.InputItemList.Length != 0)
						Common.ReplaceBoxInput(ibtb, 0, ibtbOldInput);

					ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, ibtb);
				}
				else
				{
					// Smart appending
					var add_mode = SmartAppend(ibtb, ces.CurrentNetwork.GetTree(ces.IndexNetworkItem) as IBoxTreeBox);
					var implObj = ImplObj;

					// For each of the two chained outputs, a variable name is formatted from the
					// branch counter, for example 12 becomes "_B0012". The old box's output slot
					// gets that name, a split point with the name is appended, and the new box's
					// input at that index reads it. The second name uses the first value plus one
					// while the counter is advanced again.
					if (add_mode > 1 && implObj != null)
					{
						// case : same SF_ type define to the output of the earlier box
						var old_ibtb = ces.CurrentNetwork.GetTree(ces.IndexNetworkItem) as IBoxTreeBox;
						int varIdx = 0;
						for (int varR = 0; varR < add_mode; varR++)
						{
							if (varR == 0)
							{
								varIdx = implObj.GetNextBranchCounter();
							}
							else
							{
								varIdx++;
								implObj.GetNextBranchCounter();
							}
							var v_name = varIdx.ToString("_B0000");

							// replace all unused outputs  of the old box, starting from left, with operator with output _B_xxxx
							var opnd1 = new Operand { OperandExpr = v_name };
							old_ibtb.Outputs.RemoveOutputItem(varR);
							old_ibtb.Outputs.InsertOutputItem(varR, opnd1);

							// connect it to
							var opnd2 = new Operand { OperandExpr = v_name };
							ces.CurrentNetwork.AppendSplitPoint(opnd2);

							// and connect the operator to the input
							var opnd3new = ibtb.InputItemList[varR] as IBoxTreeOperand;
							opnd3new.Operand.OperandExpr = v_name;
						}

						// case : same SF_ type define to the output of the earlier box
						ces.CurrentNetwork.AppendTree(ibtb);
					}
					else
					{
						if (ibtb.InputItemList.Length != 0)
							Common.ReplaceBoxInput(ibtb, 0, ces.CurrentNetwork.GetTree(ces.IndexNetworkItem));
						ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, ibtb);
					}
				}

				ImplObj.RemoveNetwork(ces.IndexCurrentNetwork);
				ImplObj.AppendNetwork(ces.CurrentNetwork);

				// The box is recorded under its own id, which is the block's LocalId.
				MarkProcessed((ulong)ibtb.Id, ibtb);
			}
			else
			{
				#region IBoxVarIn to the left or the right
				if (parentParaBox != null)
				{
					// if the parameter names are not set and the boxtype of the actual box does not match the selected parameter startindex
					if (ibtb.Instance != null && ibtb.Instance.OperandExpr == "???" &&
						parentParaBox.Instance != null && parentParaBox.Instance.OperandExpr != null && parentParaBox.Instance.OperandExpr.Trim().Length > 0)
					{
						// inherit the Parameter names; ST usual semantics, e.g. "a AND b" should be occuptake by "a AND eNew AND b"
						ibtb.Instance.OperandExpr = parentParaBox.Instance.OperandExpr;
					}

					int work_input_parameters = ibtb.InputItemList.Length;
					int para_input_parameters = parentParaBox.InputItemList.Length;

					// compare names of formal all formal params
					string[] input1 = ibtb.InputParams.Names;
					string[] input2 = parentParaBox.InputParams.Names;
					string[] output1 = ibtb.OutputParams.Names;
					string[] output2 = parentParaBox.OutputParams.Names;

					// A box with no output parameter names loses all its output operands and
					// replaces the focused box outright.
					if (output1.Length == 0)
					{
						// strip off all vars for box that does not define any output variables (e.g. POINTER_TO)
						while (ibtb.Outputs.List.Length > 0)
						{
							ibtb.Outputs.RemoveOutputItem(0);
						}
						// new box replaces old one, since formal parameter list is not suitable for old box
						replaceOldBox = true;
					}

					// For the same box type and a program, function-block or function call, inputs
					// and outputs are copied from the focused box by matching parameter names
					// instead of by position.
					if (parentParaBox.BoxType.ToUpperInvariant().Trim() == ibtb.BoxType.ToUpperInvariant().Trim() && input1 != null && input2 != null
						&& (parentParaBox.CallType == Operator.Call || parentParaBox.CallType == Operator.FBCall || parentParaBox.CallType == Operator.Function))
					{
						// set input vars via parameter names
						// if the type matches the object, then apply input vars as many as needed
						for (int i = 0; i < Math.Min(input2.Length, input1.Length); i++)
						{
							String name1 = input1[i];

							for (int j = 0; j < para_input_parameters; j++)
							{
								if (name1 == input2[j])
								{
									ibtb.InsertInputItem(i, parentParaBox.InputItemList[j]);
									ibtb.RemoveInputItem(i + 1);
									break;
								}
							}
						}

						// set output variable via output parameter names
						for (int i = 0; i < ibtb.Outputs.List.Length; i++)
						{
							String name1 = output1[i];

							for (int j = 0; j < output2.Length; j++)
							{
								if (name1 == output2[j])
								{
									if (parentParaBox.Outputs.List[j] == null)
									{
										for (int k = 0; k < ibtb.Outputs.List.Length; k++)
										{
											if (ibtb.Outputs.List[k] == null && k != i)
											{
												Operand opnd1 = new Operand();

												ibtb.Outputs.InsertOutputItem(k, opnd1);
												ibtb.Outputs.RemoveOutputItem(k + 1);
											}
										}
									}

									ibtb.Outputs.InsertOutputItem(i, parentParaBox.Outputs.List[j]);
									ibtb.Outputs.RemoveOutputItem(i + 1);
									break;
								}
							}
						}

						if (Common.GetEnoByPropertyOrParam(ibtb))
						{
							int? eno_index = 0;
							if (null != eno_index && (int)eno_index != 0)
							{
								ibtb.Outputs.RemoveOutputItem((int)eno_index);

								// insert dummy variable to make sure that the first
								// formal parameter entry is really the first output variable
								ibtb.Outputs.InsertOutputItem(0, null);
							}
						}
					}
					else
					{
						// Search through the set of outputs, get all new param names
						for (int j = 0; j < parentParaBox.InputItemList.Length; j++)
						{
							if (j < work_input_parameters)
							{
								ibtb.RemoveInputItem(j);
								ibtb.InsertInputItem(j, parentParaBox.InputItemList[j]);
							}
							else if ((ibtb is IBoxTreeBox2) && (j < ((IBoxTreeBox2)ibtb).MaxInputPinCount))
							{
								ibtb.AppendInputItem(parentParaBox.InputItemList[j]);
							}
						}

						var new_outputs = parentParaBox.Outputs.List;
						int oldLength = ibtb.Outputs.List.Length;
						for (int j = 0; j < new_outputs.Length; j++)
						{
							if (j < oldLength)
							{
								ibtb.Outputs.RemoveOutputItem(j);
							}
							if (j < oldLength)
							{
								ibtb.Outputs.InsertOutputItem(j, new_outputs[j]);
							}
							else
							{
								ibtb.Outputs.AppendOutputItem(new_outputs[j]);
							}
						}
						{
							// delete any unused output variables
							for (int i = (ibtb.Outputs.List.Length) - 1; i >= ibtb.OutputParams.Names.Length; i--)
							{
								ibtb.Outputs.RemoveOutputItem(i);
							}
						}

						int curInstDim = ibtb.InputParams.Names.Length;  // there are always enough input params (calle specified)

						for (int j = ibtb.InputItemList.Length; j < curInstDim; j++)
						{
							// append dummy operators
							ibtb.AppendInputItem(new BoxTreeOperand());
						}
						// remove any superfluous formal params by deleting all "???" dummies

						if (curInstDim > 0)
						{
							int j = ibtb.InputItemList.Length;
							IBoxTree[] ai = ibtb.InputItemList;
							for (int i = (j - 1); i >= curInstDim; i--)
							{
								IBoxTreeOperand io_op = ai[i] as IBoxTreeOperand;
								if (io_op != null && io_op.Operand.OperandExpr == "???")
								{
									ibtb.RemoveInputItem(i);
								}
							}
						}
					}
				}
				#endregion

				#region Insert first
				// special case from InEmpty or AssignemntEmpty: insert first
				if (ces.WorkObject is IBoxTreeAssign)
				{
					if (ces.Parent is IBoxTreeBox)
					{
						// Replace input of the box by the new box.
						var ibtbParent = ces.Parent as IBoxTreeBox;
						IBoxTree ibt = ibtbParent.InputItemList[ces.IndexInParent];
						ibtbParent.SetInputTree(ces.IndexInParent, ibtb);
						// Put the replaced one in the input of the new box.
						if (ibtb.InputItemList.Length != 0)
							ibtb.SetInputTree(0, ibt);
					}
					else if (ces.Parent is IBoxTreeAssign)
					{
						var ibtaWork = ces.WorkObject as IBoxTreeAssign;
						var ibtaParent = ces.Parent as IBoxTreeAssign;
						// Put the replaced one in the input of the new box.
						if (ibtb.InputItemList.Length != 0)
						{
							ibtb.SetInputTree(0, ibtaWork);
							ibtaParent.SetInputTree(0, ibtb);
						}
					}
					else
					{
						IBoxTreeAssign ibta = ces.WorkObject as IBoxTreeAssign;
						// Inserting at 0 and then removing index 1 swaps out the placeholder first
						// input that CreateBoxTreeBox created.
						ibtb.InsertInputItem(0, ibta.RValue);
						if (ibtb.InputItemList.Length > 1)
							ibtb.RemoveInputItem(1);
						ibta.RValue = ibtb;
					}
				}
				else if (ces.WorkObject is IBoxTreeBox && ces.Parent is IBoxTreeDemux && !para)
				{
					IBoxTreeBox ibtbWork = ces.WorkObject as IBoxTreeBox;
					IBoxTreeDemux ibtdParent = ces.Parent as IBoxTreeDemux;
					ibtb.RemoveInputItem(0);
					ibtb.InsertInputItem(0, ibtbWork);
					ibtdParent.SetInputTree(ces.IndexInParent, ibtb);
				}
				else if (ces.WorkObject is IBoxTreeDemux && ces.Parent is IBoxTreeAssign)
				{
					IBoxTreeDemux ibtd0 = ces.WorkObject as IBoxTreeDemux;
					IBoxTreeAssign ibtaParent = ces.Parent as IBoxTreeAssign;

					ibtb.InsertInputItem(0, ibtd0);
					if (ibtb.InputItemList.Length > 1)
						ibtb.RemoveInputItem(1);
					ibtaParent.RValue = ibtb;
				}
				else if (ces.WorkObject is IBoxTreeDemux && ces.Parent is IBoxTreeBox && !para)
				{
					if (ibtb.InputItemList.Length != 0)
					{
						IBoxTreeDemux ibtdNew = ces.WorkObject as IBoxTreeDemux;
						IBoxTreeBox ibtbParent = ces.Parent as IBoxTreeBox;
						ibtb.RemoveInputItem(0);
						ibtb.InsertInputItem(0, ibtdNew);
						ibtbParent.SetInputTree(ces.IndexInParent, ibtb);
					}
				}
				else if (ces.WorkObject is IBoxTreeBox && replaceOldBox)
				{
					// replaceOldBox is set when the new box has no output names, and in that case
					// the focused box's item is swapped out.
					ces.CurrentNetwork.RemoveNetworkItem(ces.IndexNetworkItem);
					ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem, ibtb);
				}
				else if (ces.WorkObject is IBoxTreeDemux)
				{
					IBoxTreeDemux ibtdNew = ces.WorkObject as IBoxTreeDemux;
					if (ibtb.InputItemList.Length >= 1)
					{
						ibtb.RemoveInputItem(0);
						ibtb.InsertInputItem(0, ibtdNew);
						if (ces.Parent == null)
						{
							ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, ibtb);
						}
						else if (ces.Parent is IBoxTreeDemux)
						{
							ces.Parent.SetInputTree(0, ibtb);
						}
					}
				}
				else if (ces.Parent is IBoxTreeDemux)
				{
					IBoxTreeDemux parentDemux = ces.Parent as IBoxTreeDemux;
					if (ces.WorkObject is IBoxTreeBox)
					{
						parentDemux.SetInputTree(0, ibtb);
					}
					ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, parentDemux);
				}
				else if (ces.Parent == null)
				{
					if (ces.WorkObject != null)
					{
						if (ces.WorkObject is IBoxTreeOperand && pos == Pos.Left)
						{
							IBoxTreeBox ibtbAnd = new BoxTreeBox();
							ibtbAnd.BoxType = "AND";
							ibtbAnd.CallType = Operator.And;
							ibtbAnd.Instance.OperandExpr = null;
							ibtbAnd.AppendInputItem(ibtb);
							ibtbAnd.AppendInputItem(ces.CurrentNetwork.GetTree(ces.IndexNetworkItem));
							ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, ibtbAnd);
						}
						else
						{
							if (parentParaBox == null && ibtb.InputItemList.Length != 0)
							{
								ibtb.RemoveInputItem(0);
								ibtb.InsertInputItem(0, ces.CurrentNetwork.GetTree(ces.IndexNetworkItem));
							}
							if (ibtb.InputItemList.Length >= 1 || (ibtb.InputItemList.Length == 0 && ces.CurrentNetwork.NetworkItemCount == 1))
							{
								ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, ibtb);
							}
						}
					}
					else
					{
						ces.CurrentNetwork.RemoveNetworkItem(ces.IndexNetworkItem);
						// The focused item is removed first. An index beyond the shortened count
						// appends, and otherwise the box is inserted at the freed index.
						if (ces.IndexNetworkItem > ces.CurrentNetwork.NetworkItemCount)
							ces.CurrentNetwork.AppendTree(ibtb);
						else
							ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem, ibtb);
					}
				}
				else
				{
					IBoxTreeBox parentBox = ces.Parent as IBoxTreeBox;
					if (parentBox != null)
					{
						var add_mode = SmartAppend(parentBox, ibtb);
						var implObj = ImplObj;
						// The SF_ chaining here applies only when the selection is the parent's
						// first input. Up to two parent inputs move onto the new box, are replaced
						// by generated variable operands, and get split points inserted after the
						// current item.
						if (add_mode > 1 && ces.IndexInParent == 0 && implObj != null)
						{
							IBoxTree[] parentInputs = parentBox.InputItemList;
							int varIdx = 0;
							for (int varR = 0; varR < add_mode && varR < parentInputs.Length && varR < ibtb.InputItemList.Length; varR++)
							{
								ibtb.SetInputTree(varR, parentInputs[varR]);
								if (varR == 0)
								{
									varIdx = implObj.GetNextBranchCounter();
								}
								else
								{
									varIdx++;
									implObj.GetNextBranchCounter();
								}
								var v_name = varIdx.ToString("_B0000");

								var opnd1 = new Operand { OperandExpr = v_name };
								ibtb.Outputs.RemoveOutputItem(varR);
								ibtb.Outputs.InsertOutputItem(varR, opnd1);

								var opnd2 = new Operand { OperandExpr = v_name };
								ces.CurrentNetwork.InsertSplitPoint(ces.IndexNetworkItem + varR, opnd2);

								IBoxTreeOperand opnd3 = new BoxTreeOperand();
								opnd3.Operand.OperandExpr = v_name;
								parentBox.SetInputTree(varR, opnd3);
							}
							ces.CurrentNetwork.InsertTree(ces.IndexNetworkItem, ibtb);
						}
						else if (ces.WorkObject is IBoxTreeOperand && ces.TypeOfFocusedElement == (long)ApplicationTypes.BoxTreeOperandInput
							&& parentParaBox == null && _ld.IsWiredAnd(parentBox, TypeHandlingMode.PreferEmbedded))
						{
							IBoxTreeBox ibtbAnd = new BoxTreeBox();
							int offset = 0;
							if (pos == Pos.Right)
								offset = 1;
							ibtbAnd.BoxType = "AND";
							ibtbAnd.CallType = Operator.And;
							ibtbAnd.Instance.OperandExpr = null;

							IBoxTree[] inputs = parentBox.InputItemList;
							for (int i = 0; i < ces.IndexInParent + offset; i++)
							{
								ibtbAnd.AppendInputItem(inputs[i]);
								parentBox.RemoveInputItem(0);
							}
							if (ibtbAnd.InputItemList.Length != 0)
							{
								ibtb.InsertInputItem(0, ibtbAnd);
								if (ibtb.InputItemList.Length > 1)
									ibtb.RemoveInputItem(1);
							}
							// inputs was read before the removals, so this checks whether every
							// input was moved into the new AND.
							if (ces.IndexInParent + offset >= inputs.Length)
								parentBox.AppendInputItem(ibtb);
							else
								parentBox.InsertInputItem(0, ibtb);

							IBoxTree normalized = NormalizeBoxTree(ces.CurrentNetwork.GetTree(ces.IndexNetworkItem));
							if (normalized != ces.CurrentNetwork.GetTree(ces.IndexNetworkItem))
								ces.CurrentNetwork.SetTree(ces.IndexNetworkItem, normalized);
						}
						else
						{
							// The box replaces the selected input, and the selected input becomes
							// its first input unless parameters were inherited.
							if (parentParaBox == null)
							{
								ibtb.InsertInputItem(0, parentBox.InputItemList[ces.IndexInParent]);
								if (ibtb.InputItemList.Length > 1)
									ibtb.RemoveInputItem(1);
							}
							parentBox.InsertInputItem(ces.IndexInParent, ibtb);
							parentBox.RemoveInputItem(ces.IndexInParent + 1);
						}
					}
					else
					{
						IBoxTreeAssign parentAssign = ces.Parent as IBoxTreeAssign;
						if (parentAssign != null)
						{
							// An operand focused in an assignment, without Right, puts the box in
							// series before the existing right-hand side through AND(box, rvalue).
							if (ces.WorkObject is IBoxTreeOperand && ces.TypeOfFocusedElement == (long)ApplicationTypes.BoxTreeOperandInput
								&& pos != Pos.Right && parentParaBox == null)
							{
								IBoxTreeBox ibtbAnd = new BoxTreeBox();
								ibtbAnd.BoxType = "AND";
								ibtbAnd.CallType = Operator.And;
								ibtbAnd.Instance.OperandExpr = null;
								ibtbAnd.AppendInputItem(ibtb);
								ibtbAnd.AppendInputItem(parentAssign.RValue);
								parentAssign.RValue = ibtbAnd;
							}
							else
							{
								if (parentParaBox == null)
								{
									ibtb.InsertInputItem(0, parentAssign.RValue);
									if (ibtb.InputItemList.Length > 1)
										ibtb.RemoveInputItem(1);
								}
								parentAssign.RValue = ibtb;
							}
						}
					}
				}

				#endregion

				ImplObj.RemoveNetwork(ces.IndexCurrentNetwork);
				ImplObj.AppendNetwork(ces.CurrentNetwork);

				MarkProcessed((ulong)ibtb.Id, ibtb);
			}

			return ibtb.Id;
		}

		/// <summary>
		/// A blank boolean operand with id -1, used as the error placeholder in BuildTree. It is
		/// not marked processed.
		/// </summary>
		private IBoxTreeOperand CreateContact()
		{
			var ibtbContact = new BoxTreeOperand();
			ibtbContact.Operand.Type = "BOOL";

			ibtbContact.Id = -1;
			if (ibtbContact.Operand is IOperand2)
				(ibtbContact.Operand as IOperand2).Boolean = true;

			return ibtbContact;
		}

		/// <summary>
		/// A boolean operand with id -1 that carries the contact's negation, edge and storage
		/// flags. The contact's variable is not copied.
		/// </summary>
		internal IBoxTreeOperand CreateContact(Contact contact)
		{
			var ibtbContact = new BoxTreeOperand();
			ibtbContact.Operand.Type = "BOOL";

			ibtbContact.Id = -1;
			if (ibtbContact.Operand is IOperand2)
				(ibtbContact.Operand as IOperand2).Boolean = true;

			Common.SetFlags(ibtbContact.Flags, contact.Negated, contact.Edge, contact.Storage);

			return ibtbContact;
		}

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
		internal IBoxTreeBox CreateBoxTreeBox(Block block, bool isRootCall, GraphicalObjectBase gobTerminator)
		{
			var boxLocalId = (ulong)block.LocalId;
			var callType = block.FBDCallType;
			var boxType = block.TypeName;
			var instanceName = block.InstanceName;
			var inputVariables = block.InputVariables;
			var inOutVariables = block.InOutVariables;
			var outputVariables = block.OutputVariables;

			IBoxTreeBox8 ibtb = new BoxTreeBox();
			ibtb.Id = (long)boxLocalId;

			// A null terminator argument falls back to this builder's terminator.
			if (gobTerminator == null)
				gobTerminator = _gobTerminator;

			if (callType != null)
			{
				switch (callType)
				{
					case "program":
						ibtb.CallType = Operator.Call;
						break;
					case "functionblock":
						ibtb.CallType = Operator.FBCall;
						break;
					case "function":
						ibtb.CallType = Operator.Function;
						break;
					case "action":
						ibtb.CallType = Operator.CallAction;
						break;
					case "method":
						ibtb.CallType = Operator.MethodCall;
						break;
					case "super":
						ibtb.CallType = Operator.Super;
						break;
					case "operator":
						// For "operator", the type name is scanned, and a leading operator token
						// gives the operator. Anything else is Unknown.
						IScanner scanner =
							APEnvironment.LanguageModelMgr.CreateScanner(boxType, false, false, false, false);
						IToken token;
						if (scanner.GetNext(out token) == TokenType.Operator)
							ibtb.CallType = scanner.GetOperator(token);
						else
							ibtb.CallType = Operator.Unknown;
						break;
					// "execute" becomes an EXECUTE box carrying the block's ST code in an ST
					// snippet whose document uses the owner object's id generator.
					case "execute":
						ibtb.CallType = Operator.Unknown;
						ibtb.BoxType = "EXECUTE";

						ibtb.ProvidesSTSnippet = true;

						ibtb.STSnippet = new STSnippet();
						ibtb.STSnippet.Initialize();
						ibtb.STSnippet.Snippet.TextDocument.SetUniqueIdGenerator(_ld.OwnerObject.UniqueIdGenerator);
						var snippet = ibtb.STSnippet;

						snippet.Snippet.TextDocument.Text = block.STCode;

						break;
					default:
						ibtb.CallType = Operator.Unknown;
						break;
				}
			}
			else if (boxType != null)
			{
				// Without a call type, an identifier type name means a function-block call when an
				// instance name exists and a function otherwise. An operator token gives that
				// operator.
				var scanner = APEnvironment.LanguageModelMgr.CreateScanner(boxType, false, false, false, false);
				IToken tok;
				if (scanner.Match(TokenType.Identifier, false, out tok) > 0)
				{
					if (instanceName != null)
						ibtb.CallType = Operator.FBCall;
					else
						ibtb.CallType = Operator.Function;
				}
				else if (tok.Type == TokenType.Operator)
				{
					ibtb.CallType = scanner.GetOperator(tok);
				}
				else
					ibtb.CallType = Operator.Unknown;
			}
			else
				ibtb.CallType = Operator.Unknown;

			if (boxType != null)
			{
				ibtb.BoxType = boxType;
			}

			// The instance is cleared first and then set only when the block names an instance.
			ibtb.Instance.OperandExpr = null;
			if (instanceName != null && ibtb.Instance != null)
			{
				ibtb.Instance.OperandExpr = instanceName;
			}

			// Inputs come first and in-out variables after them, which defines the input order of
			// the box.
			var vars = new List<AbstractBoxVariable>()
				.Concat(inputVariables ?? new List<BoxInputVariable>())
				.Concat(inOutVariables ?? new List<BoxInOutVariable>()).ToList();

			// Input parameter types are read from a space-separated list in the block's additional
			// data and matched to the inputs by position. Missing data gives an empty list, and
			// then every type is empty.
			string[] argNamesArray = block.AddData["http://www.3s-software.com/plcopenxml/inputparamtypes"]?.InnerText.Split(' ') ?? new string[] { };
			if (ibtb.InputParams != null)
			{
				NWLImportCommon.MayBeAddEn(ibtb, block, vars);

				for (int i = 0; i < vars.Count; i++)
				{
					ConnectionPointIn cpin;
					var ibv1 = vars[i] as BoxInputVariable;
					if (ibv1 != null)
					{
						cpin = ibv1.ConnectionPointIn;
					}
					else
					{
						var ibv2 = vars[i] as BoxInOutVariable;
						if (ibv2 == null)
							continue;
						cpin = ibv2.ConnectionPointIn;
					}

					var operand1 = vars[i].FormalParameter ?? string.Empty;
					var type = (i < argNamesArray.Length) ? argNamesArray[i] : string.Empty;

					ibtb.InputParams.AppendParam(operand1, type);

					// Only the first connection's id decides the case. Indexing with [0] throws
					// when the pin has no connection.
					var localId = cpin.ConnectionsOrExpression.GetInputConnections()[0].RefLocalId;
					var gobInput = _objects.Where(x => x.LocalId == localId).FirstOrDefault();

					// An unresolved source leaves a terminator in the input slot.
					if (gobInput == null)
					{
						BoxTreeTerminator boxTreeTerminator = new BoxTreeTerminator();
						boxTreeTerminator.SetInputTree(0, null);
						ibtb.AppendInputItem(boxTreeTerminator);
					}
					else if ((i == 0 & isRootCall && !(gobInput is InVariable)) || gobInput.LocalId == gobTerminator.LocalId)
					{
						if (gobInput.LocalId == gobTerminator.LocalId)
						{
							BoxTreeTerminator boxTreeTerminator = new BoxTreeTerminator();
							boxTreeTerminator.SetInputTree(0, null);
							ibtb.AppendInputItem(boxTreeTerminator);
						}
						else
						{
							var ibt_opnd = new BoxTreeBox();
							ibtb.AppendInputItem(ibt_opnd);
						}
					}
					else
					{
						var listConnections = new List<ulong>();
						listConnections.AddRange(cpin.ConnectionsOrExpression.GetInputConnections().Select(x => x.RefLocalId));
						gobInput = _objects.Where(x => x.LocalId == localId).FirstOrDefault();

						// A single in variable becomes an operand that carries its expression and
						// flags, and it is marked processed here.
						if (listConnections.Count == 1 && gobInput is InVariable)
						{
							IBoxTreeOperand ibt_opnd = new BoxTreeOperand();
							ibt_opnd.Operand.OperandExpr = (gobInput as InVariable).Expression;
							Common.SetFlags(ibt_opnd.Flags,
								(gobInput as InVariable).Negated,
								(gobInput as InVariable).Edge,
								(gobInput as InVariable).Storage);
							ibtb.AppendInputItem(ibt_opnd);

							MarkProcessed((gobInput as GraphicalObjectBase).LocalId, ibt_opnd);
						}
						else if (listConnections.Count >= 1)
						{
							List<GraphicalObjectBase> cond1List = new List<GraphicalObjectBase>();
							List<GraphicalObjectBase> cond2List = new List<GraphicalObjectBase>();

							foreach (ulong localIdInput in listConnections)
							{
								GraphicalObjectBase gobMinus1 = _objects.Where(x => x.LocalId == localIdInput).FirstOrDefault();

								cond1List.Add(gobMinus1);
								cond2List.Add(gobMinus1);

								GetPredecessors(gobMinus1, cond1List, true, false, gobTerminator);
								GetPredecessors(gobMinus1, cond2List, false, false, gobTerminator);
								AddAssignments(cond1List);
								AddAssignments(cond2List);
							}

							//if there is an term with and localId 0 (from right power rail) replace it
							var term = cond1List.Where(x => x.LocalId == 0).FirstOrDefault();
							if (term != null)
							{
								cond1List.RemoveAll(x => x.LocalId == 0);
								cond1List.Add(term);
							}

							// Each collected object is marked processed and as a sub-tree element
							// in this builder, so the outer traversal skips them. The nested
							// builder keeps its own processed list.
							cond1List = cond1List.Distinct().ToList();
							foreach (GraphicalObjectBase item in cond1List)
							{
								MarkProcessed(item.LocalId, null);
								MarkGobAsSubTreeElement(item.LocalId);
							}

							// The nested builder works on a fresh implementation object. The dummy
							// contact marks where the subtree ends, and the starting object is the
							// one fed from the terminator, or the first main-input object as a
							// fallback.
							NWLImplementationObject nwlimpl = new NWLImplementationObject();

							GraphicalObjectBase gobDummy = CreateDummyGob(cpin);
							cond1List.Add(gobDummy);
							GraphicalObjectBase gobStart = GetStartingGob(cond2List, gobTerminator);
							if (gobStart == null)
								gobStart = cond2List.FirstOrDefault();
							Builder builder = new Builder(nwlimpl, _ld, cond1List, _reporter, gobStart);
							builder.CreateNetwork(Common.SubTreeTempNetworkId, gobStart, true);

							// The first tree of the first network built by the nested builder
							// becomes this input.
							IBoxTree subTree = builder.ImplObj.GetNetwork(0).GetTree(0);
							ibtb.AppendInputItem(subTree);
						}
					}
				}

				if (ibtb != null)
				{
					// Each variable's negation, edge and storage flags go to the input flag with
					// the same index.
					for (int j = 0; j < vars.Count; j++)
					{
						IFlags2 flags = new Flags();
						Common.SetFlags(flags, vars[j].Negated, vars[j].Edge, vars[j].Storage);
						ibtb.SetInputFlag(j, flags);
					}
				}
			}

			// The main output keeps a null output slot and passes its flags to the box itself.
			// Every other output becomes an operand holding its connected expression, or an empty
			// string.
			var index = GetBlockMainOutputIndex(block);
			var needExecDummy = false;
			if (outputVariables != null && ibtb.OutputParams != null)
			{
				needExecDummy = NWLImportCommon.MayBeAddEno(ibtb, block, outputVariables);
				for (int i = 0; i < outputVariables.Count; i++)
				{
					var ovar = outputVariables[i];
					var formalParam = ovar.FormalParameter;
					// Output names are registered unless the block is a terminal with exactly one
					// output and no ENO dummy. Example: a terminal block with a single output Q
					// and no ENO does not register Q.
					if (!block.IsTerminal(_ld) ||
						(block.IsTerminal(_ld) && outputVariables.Count > 1) ||
						(block.IsTerminal(_ld) && outputVariables.Count >= 1 & needExecDummy))
					{
						ibtb.OutputParams.AppendParam(formalParam, string.Empty);
					}

					if (index != null && index == i)
					{
						Common.SetFlags(ibtb.Flags, ovar.Negated, ovar.Edge, ovar.Storage);
						ibtb.Outputs.AppendOutputItem(null);
					}
					else
					{
						IOperand opnd1 = new Operand();
						opnd1.OperandExpr = ovar.ConnectionPointOut.Expression ?? string.Empty;

						Common.SetFlags(opnd1.Flags, ovar.Negated, ovar.Edge, ovar.Storage);
						ibtb.Outputs.AppendOutputItem(opnd1);
					}
				}
			}

			return ibtb;
		}

		/// <summary>
		/// Returns null for a block without outputs and 0 when the first output is ENO
		/// (case-insensitive). Otherwise it returns the output whose name matches the formal
		/// parameter on the first successor's first input, and for a terminal block the first
		/// output with no expression. The fallback is 0. Example: with outputs [Q, CV] and a
		/// successor wired to CV, it returns 1.
		/// </summary>
		private int? GetBlockMainOutputIndex(Block block)
		{
			var bivs = block.OutputVariables;

			if (bivs == null || bivs.Count == 0)
				return null;

			if (bivs.Count > 0 && bivs[0].FormalParameter.ToLowerInvariant() == "eno")
				return 0;

			string firstConnFormalParam = null;
			var bvs = GetSuccessors(block, false, false);
			if (bvs?.Count > 0)
				firstConnFormalParam = bvs[0].GetInputConnections().FirstOrDefault().FormalParameter;

			for (int i = 0; i < bivs.Count; i++)
			{
				if ((bivs[i].FormalParameter ?? string.Empty) == firstConnFormalParam)
					return i;
			}

			if (block.IsTerminal(_ld) && bivs.Count > 0)
			{
				for (int i = 0; i < bivs.Count; i++)
				{
					if (bivs[i].ConnectionPointOut.Expression == null)
						return i;
				}
			}

			return 0;
		}

		#endregion

		/// <summary>
		/// Returns null when no stub was collected for the object. Otherwise the parallel node
		/// replaces item 0 of the network and takes the previous item 0 as its input, or becomes
		/// the first item of an empty network. One normalized subtree is built per branch
		/// connection, each stopping at the shared input object.
		/// </summary>
		private IBoxTreeParallel InsertParallelBranch(GraphicalObjectBase gobParallel, ulong networkId)
		{
			IBoxTreeParallel ibtp = null;
			ParallelBranchStub ps;
			if (ParallelBranchStubs.TryGetValue(gobParallel, out ps))
			{
				ibtp = new BoxTreeParallel { Id = (long)ps.Id, Mode = ps.Mode };

				ConnectionPointIn parallelInputElement = ps.Input;
				GraphicalObjectBase gobParallelInput = null;

				// get parallel input gob
				Connection conn = parallelInputElement.GetInputConnections().First();
				ulong idInput = conn.RefLocalId;
				// Single throws unless exactly one object carries the input id.
				gobParallelInput = _objects.Where(x => x.LocalId == idInput).Single();

				INetwork n = GetNetwork(networkId);
				IBoxTree ibt = n.GetTree(0);
				if (ibt != null)
				{
					n.SetTree(0, ibtp);
					ibtp.SetInputTree(-1, ibt);
				}
				else
				{
					n.AppendTree(ibtp);
				}

				// get branch connection points of gobParallel
				foreach (ConnectionPointIn connectionPoint in ps.Trees)
					// get gob in the connection tree
					foreach (Connection connection in connectionPoint.GetInputConnections())
					{
						ulong id = connection.RefLocalId;

						GraphicalObjectBase gob_SubTree = _objects.Where(x => x.LocalId == id).FirstOrDefault();

						// Create subtrees from branchGobList, "to Left" is to connect the tree with the parallel input
						IBoxTree ibt_SubTree = BuildTree(gob_SubTree, gobParallelInput);
						ibt_SubTree = NormalizeBoxTree(ibt_SubTree);
						ibtp.Append(ibt_SubTree);
					}
			}

			return ibtp;
		}

		/// <summary>
		/// adds all output variables and coils which are in the gobList but not all ready added
		/// </summary>
		/// <param name="gobList">gob which will be checked</param>
		private void AddAssignments(List<GraphicalObjectBase> gobList)
		{
			List<GraphicalObjectBase> tmpList = new List<GraphicalObjectBase>();
			foreach (GraphicalObjectBase gtmp in gobList)
			{
				List<GraphicalObjectBase> gtmpList = GetSuccessors(gtmp, false, false);
				foreach (GraphicalObjectBase gglitch in gtmpList)
				{
					if (gglitch is Coil || gglitch is Return || gglitch is Jump)
					{
						if (!gobList.Contains(gglitch))
						{
							if (!tmpList.Contains(gglitch))
								tmpList.Add(gglitch);
						}
					}
				}
			}
			gobList.AddRange(tmpList);
		}
		/// <summary>
		/// A contact with the reserved dummy id whose input is the block pin's connection point. It
		/// therefore appears as a successor of the objects feeding that pin. Insert only marks it,
		/// and CreateSubTree stops when it meets it.
		/// </summary>
		private Contact CreateDummyGob(ConnectionPointIn connectionPointIn)
		{
			return new Contact(null, null, null, Common.DummyContact, 0, 0, null,
				connectionPointIn, false, "__dummy", 0, 0);
		}

		/// <summary>
		/// Returns the first object that is an in variable or a left rail, has no input
		/// connections, or has an input from the terminator. Returns null when none qualifies.
		/// </summary>
		private GraphicalObjectBase GetStartingGob(List<GraphicalObjectBase> boxSubTreeGobListOfTreeOnly, GraphicalObjectBase gobTerminator)
		{
			//get the starting gob
			//it must be out of the the actual subTree region and it is not rightPowerRail and input variable
			foreach (GraphicalObjectBase gob in boxSubTreeGobListOfTreeOnly)
			{
				//take all, which are not input variables 
				if (!(gob is InVariable) && !(gob is LeftPowerRail) && gob.GetInputConnections()?.Count() != 0)
				{
					if (!gob.GetInputConnections().Where(x => x.RefLocalId == gobTerminator.LocalId).Any())
						continue;
				}

				return gob;
			}
			return null;
		}

		/// <summary>
		/// Collects into SubTreeGobList every object feeding the non-main inputs of each super
		/// block, following sub-boxes. One left power rail is taken out after each block, so rails
		/// are not treated as sub-tree objects.
		/// </summary>
		public void PrepareSubTreeGobs()
		{
			List<GraphicalObjectBase> blockList = _objects.Where(x => x is Block).ToList();

			//get superBlocks
			List<GraphicalObjectBase> superBlocks = CalculateSuperBlocks(blockList);

			//for superblocks the mainTrees will be calced
			foreach (GraphicalObjectBase gobLookFor in superBlocks)
			{
				List<GraphicalObjectBase> tmpLabels = new List<GraphicalObjectBase>();

				GetPredecessors(gobLookFor, tmpLabels, true, true, null);
				foreach (GraphicalObjectBase sub in tmpLabels)
				{
					if (!SubTreeGobList.Contains(sub))
						SubTreeGobList.Add(sub);
				}
				GraphicalObjectBase gobDelete = SubTreeGobList.Where(x => x is LeftPowerRail).FirstOrDefault();
				if (gobDelete != null)
					SubTreeGobList.Remove(gobDelete);
			}
		}

		/// <summary>
		/// looks for the superBlocks by taking a list of gobs of blocktype
		/// </summary>
		/// <param name="gobBlockList">list of blocks</param>
		/// <returns>the list of superblocks which was found</returns>
		private List<GraphicalObjectBase> CalculateSuperBlocks(List<GraphicalObjectBase> gobBlockList)
		{
			List<GraphicalObjectBase> finalResult = new List<GraphicalObjectBase>();
			if (gobBlockList == null || gobBlockList.Count == 0)
				return finalResult;
			int count1, count2;
			do
			{
				count1 = gobBlockList.Count;
				GraphicalObjectBase referenceLooker = gobBlockList.First(); //atm reference block should be the first to act as a referenceBlock
				List<GraphicalObjectBase> tmpS = new List<GraphicalObjectBase>();

				//take all gob of blockList and check if the referenceLooker is in the predecessor list
				foreach (GraphicalObjectBase checkList in gobBlockList)
				{
					if (checkList != referenceLooker)
					{
						// tmpS is not cleared between the blocks checked in this loop, so
						// predecessors found for earlier blocks also count for later ones.
						GetPredecessors(checkList, tmpS, true, true, null);
						if (tmpS.Contains(referenceLooker))
						{
							referenceLooker = checkList;
						}
					}
				}

				if (referenceLooker.GetInputConnections().Count() > 0)
					finalResult.Add(referenceLooker); //atm here will just the referenceLooker be given back
				gobBlockList.Remove(referenceLooker);
				tmpS.Clear();
				//superBlocks are counted to take their main trees
				GetPredecessors(referenceLooker, tmpS, true, false, null);
				foreach (GraphicalObjectBase remove in tmpS.Where(x => x is Block))
				{
					gobBlockList.Remove(remove);
				}
				count2 = gobBlockList.Count();
			}
			while (count1 != count2 && gobBlockList.Count > 0);
			return finalResult;
		}

		/// <summary>
		/// return the a list of gobs which were not already processed
		/// </summary>
		/// <param name="gobList"></param>
		/// <returns></returns>
		public List<GraphicalObjectBase> GetUnProcessedElements(List<GraphicalObjectBase> gobList)
		{
			List<GraphicalObjectBase> result = new List<GraphicalObjectBase>();

			foreach (GraphicalObjectBase tmp in gobList)
			{
				if (!_processedElements.Contains(tmp.LocalId))
				{
					result.Add(tmp);
				}
			}

			result = result.OrderBy(x => x.LocalId).ToList();

			return result;
		}
		/// <summary>
		/// Keeps the input order and filters only by processed state.
		/// </summary>
		public List<GraphicalObjectBase> GetProcessedElements(List<GraphicalObjectBase> gobList)
		{
			List<GraphicalObjectBase> result = new List<GraphicalObjectBase>();

			foreach (GraphicalObjectBase tmp in gobList)
			{
				if (_processedElements.Contains(tmp.LocalId))
				{
					result.Add(tmp);
				}
			}
			return result;
		}
		public bool IsSimilarTerminalAlreadyAdded(GraphicalObjectBase gobTerminal)
		{
			foreach (GraphicalObjectBase gob in _objects)
			{
				if (gob != gobTerminal && (gob is Coil || gob is Jump || gob is Return))
				{
					if (HasSameInputConnection(gob, gobTerminal))
						return true;
				}
			}

			return false;
		}
		public bool IsTerminalWithAtLeastOneSimilarConnectionAlreadyAdded(GraphicalObjectBase gobTerminal)
		{
			foreach (GraphicalObjectBase gob in _objects)
				if (gob != gobTerminal && (gob is Coil || gob is Jump || gob is Return))
				{
					if (HasAtLeastOneSameInputConnection(gob, gobTerminal))
						return true;
				}

			return false;
		}

		/// <summary>
		/// Intersect removes duplicates, so true means both objects reference the same distinct ids
		/// without repeats. Example: [3,4] and [4,3] give true, and [3,3] and [3] give false.
		/// </summary>
		private bool HasSameInputConnection(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
		{
			List<ulong> commonInputConnectionList = gob1.GetInputConnections().Select(x => x.RefLocalId).Intersect(
				gob2.GetInputConnections().Select(x => x.RefLocalId)).ToList();

			if (commonInputConnectionList.Count == gob1.GetInputConnections().Count() &&
				commonInputConnectionList.Count == gob2.GetInputConnections().Count())
				return true;

			return false;
		}

		/// <summary>
		/// True as soon as one referenced id is shared.
		/// </summary>
		private bool HasAtLeastOneSameInputConnection(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
		{

			List<ulong> commonInputConnectionList1 = gob1.GetInputConnections().Select(x => x.RefLocalId).Intersect(
				gob2.GetInputConnections().Select(x => x.RefLocalId)).ToList();

			if (commonInputConnectionList1.Count > 0)
				return true;

			return false;
		}

		/// <summary>
		/// returns all elements, which are ending in a RightPowerRail and are already added
		/// </summary>
		/// <returns>list of said elements</returns>
		public List<GraphicalObjectBase> GetElementsAllreadyAddedEndingInRightPowerRail()
		{
			List<GraphicalObjectBase> gobList = GetProcessedElements(_objects);
			List<GraphicalObjectBase> result = new List<GraphicalObjectBase>();

			RightPowerRail rightPowerRail = _objects.OfType<RightPowerRail>().FirstOrDefault();
			if (rightPowerRail == null)
				return null;
			if (rightPowerRail.GetInputConnections() == null)
				return result;
			foreach (Connection connection in rightPowerRail.GetInputConnections().ToList())
			{
				GraphicalObjectBase gobTmp = gobList.Where(x => x.LocalId == connection.RefLocalId).FirstOrDefault();
				if (gobTmp != null)
					result.Add(gobTmp);
			}
			return result;
		}

		/// <summary>
		/// This function does a 'loop' up to a vertical line is found. Example: sharedNode---x---gobIn results in gobIn->x->sharedNode.
		/// The found sharedNode is the last element by going up the the graph (the top left one)
		/// </summary>
		/// <param name="gob">the starting gob</param>
		/// <param name="branchId">out: the branchId which leads to this </param>
		/// <returns>the found shared node</returns>
		internal GraphicalObjectBase GetSharedNode(GraphicalObjectBase gob, out long branchId)
		{
			branchId = -1;
			while (true)
			{
				List<GraphicalObjectBase> gobOutList;
				gobOutList = GetSuccessors(gob, false, false);

				if (gobOutList == null || gobOutList.Count == 0)
				{
					return null;
				}

				GraphicalObjectBase gobOut = gobOutList.First();

				if (_processedElements.Contains(gobOut.LocalId) || gobOut is RightPowerRail)
				{
					if (gobOut is RightPowerRail)
					{
						Connection cond = gobOut.GetInputConnections().ToList().Where(x => x.RefLocalId == gob.LocalId).FirstOrDefault();
						if (cond != null)
							branchId = (long)cond.BranchId;
					}
					return gobOut;
				}

				gob = gobOut;
			}
		}



		/// <summary>
		/// checks id if the id is in the SubTreeIdList, which means it is part of the originial SubTreeIdList - which will be converted to a
		/// SubTreeNetwork
		/// </summary>
		/// <param name="gob"></param>
		/// <returns></returns>
		private bool IsGobPartOfSubTreeContext(GraphicalObjectBase gob)
		{
			if (SubTreeIdList.Contains(gob.LocalId))
				return true;

			return false;
		}

		/// <summary>
		/// get the selection between to gobs which are in the net - Attention!!! for forward traversal!
		/// </summary>
		/// <param name="gobStart"></param>
		/// <param name="gobWihtoutSubBranches"></param>
		/// <returns></returns>
		public List<GraphicalObjectBase> GetSelectionBetween2Nodes(GraphicalObjectBase gobStart, GraphicalObjectBase gobEnd)
		{
			List<GraphicalObjectBase> tmpList = new List<GraphicalObjectBase>();

			bool boolIsPartOfSubTree = IsGobPartOfSubTreeContext(gobStart);
			List<GraphicalObjectBase> gobNextTmp1 = GetSuccessors(gobStart, false, boolIsPartOfSubTree);
			gobNextTmp1 = GetProcessedObjectsFromCurrentNetwork(gobNextTmp1);

			if (!gobNextTmp1.Contains(gobEnd))
			{
				tmpList.AddRange(gobNextTmp1);
			}
			else
				return tmpList;

			foreach (GraphicalObjectBase gob in gobNextTmp1)
			{
				tmpList.AddRange(GetSelectionBetween2Nodes(gob, gobEnd));
			}

			return tmpList;
		}

		/// <summary>
		/// get the selection between to gobs which are in the net - Attention!!! for reverse traversal!
		/// </summary>
		/// <param name="gobStart"></param>
		/// <param name="gobWihtoutSubBranches"></param>
		/// <returns></returns>
		public List<GraphicalObjectBase> GetSelectionBetween2NodesReverse(GraphicalObjectBase gobStart, GraphicalObjectBase gobEnd)
		{
			List<GraphicalObjectBase> tmpList = new List<GraphicalObjectBase>();

			bool boolIsPartOfSubTree = IsGobPartOfSubTreeContext(gobEnd);

			List<GraphicalObjectBase> gobNextTmp1 = GetPredecessors(gobStart, false, boolIsPartOfSubTree);
			gobNextTmp1 = GetProcessedObjectsFromCurrentNetwork(gobNextTmp1);

			if (!gobNextTmp1.Contains(gobEnd))
			{
				tmpList.AddRange(gobNextTmp1);
			}
			else
				return tmpList;

			foreach (GraphicalObjectBase gob in gobNextTmp1)
			{
				tmpList.AddRange(GetSelectionBetween2NodesReverse(gob, gobEnd));
			}

			return tmpList;
		}

		/// <summary>
		/// Removes from the passed list (in place) every object whose id has no item in the current
		/// network, then keeps only the processed ones.
		/// </summary>
		private List<GraphicalObjectBase> GetProcessedObjectsFromCurrentNetwork(List<GraphicalObjectBase> objects)
		{
			INetwork currentNetwork = GetNetwork(_currentNetworkId);

			List<GraphicalObjectBase> tmpRemoveList = new List<GraphicalObjectBase>();
			//check if the gob is already added - important for black box search!!!
			foreach (GraphicalObjectBase gob in objects)
			{
				if (currentNetwork.GetItemById((long)gob.LocalId) == null)
					tmpRemoveList.Add(gob);
			}
			foreach (GraphicalObjectBase remove in tmpRemoveList)
			{
				objects.Remove(remove);
			}

			//check if it is already processed
			objects = GetProcessedElements(objects);

			return objects;
		}
		/// <summary>
		/// returns a list of successor gobs
		/// </summary>
		/// <param name="currentGob">gob to check</param>
		/// <param name="ignoreAlreadyAddedGobs">if true the already added gobs retured a included</param>
		/// <param name="ignoreSubTreeGobs">if true the gobs of subtrees returned a included</param>
		/// <returns>list of successor gobs</returns>
		public List<GraphicalObjectBase> GetSuccessors(GraphicalObjectBase currentGob, bool ignoreAlreadyAddedGobs, bool ignoreSubTreeGobs)
		{
			List<GraphicalObjectBase> followers = new List<GraphicalObjectBase>();

			if (Common.IsParallelBranch(currentGob))
			{
				ParallelBranchStub ps = null;
				ParallelBranchStubs.TryGetValue(currentGob, out ps);
				Debug.Assert(ps != null, "ParallelBranch not found in stub");

				Connection conn = ps.Trees.FirstOrDefault()?.GetInputConnections().FirstOrDefault();
				if (conn != null)
				{
					CollectSuccessors(conn.RefLocalId, followers, ignoreAlreadyAddedGobs, ignoreSubTreeGobs);
				}
			}
			CollectSuccessors(currentGob.LocalId, followers, ignoreAlreadyAddedGobs, ignoreSubTreeGobs);
			return followers;
		}

		/// <summary>
		/// Scans every object. Unprocessed intermediates are diverted into _intermediates and never
		/// returned. A parallel-branch element whose input references id is returned regardless of
		/// the flags. Other objects whose effective inputs reference id are returned if
		/// unprocessed, or if processed and not ignored, and are dropped again when they belong to
		/// a sub tree and ignoreSubTreeGobs is set.
		/// </summary>
		private void CollectSuccessors(ulong id, List<GraphicalObjectBase> followers, bool ignoreAlreadyAddedGobs, bool ignoreSubTreeGobs)
		{
			foreach (GraphicalObjectBase gobSearch in _objects)
			{
				if ((gobSearch is Coil && (gobSearch as Coil).Intermediate)
					|| (gobSearch is Jump && (gobSearch as Jump).Intermediate)
					|| (gobSearch is Return && (gobSearch as Return).Intermediate)
					|| (gobSearch is OutVariable && (gobSearch as OutVariable).Intermediate))
				{
					if (!_intermediates.Contains(gobSearch) && !_processedElements.Contains(gobSearch.LocalId))
					{
						_intermediates.Add(gobSearch);
					}
				}
				else
				{
					if (Common.IsParallelBranch(gobSearch))
					{
						ParallelBranchStub ps = null;
						if (ParallelBranchStubs.TryGetValue(gobSearch, out ps))
						{
							if (ps.Input.GetInputConnections().Where(connection => connection.RefLocalId == id).FirstOrDefault() != null)
							{
								followers.Add(gobSearch);
							}
						}
					}
					IEnumerable<Connection> inputConnectionList = GetInputConnections(gobSearch);
					if (inputConnectionList != null)
					{
						if (inputConnectionList.Where(x => x.RefLocalId == id).Count() >= 1)
						{
							if (!_processedElements.Contains(gobSearch.LocalId))
							{
								followers.Add(gobSearch);
							}
							else if (!ignoreAlreadyAddedGobs)
							{
								followers.Add(gobSearch);
							}

							if (followers.Contains(gobSearch))
							{
								if ((SubTreeIdList.Contains(gobSearch.LocalId)
									|| SubTreeGobList.Contains(gobSearch))
									&& ignoreSubTreeGobs)
								{
									followers.Remove(gobSearch);
								}
							}

						}
					}
				}
			}
		}

		/// <summary>
		/// returns a list of predecessor gobs
		/// </summary>
		/// <param name="currentGob">gob to check</param>
		/// <param name="ignoreAlreadyAddedGobs">if true the already added gobs retured a included</param>
		/// <param name="ignoreSubTreeGobs">if true the gobs of subtrees returned a included</param>
		/// <returns>list of predecessor gobs</returns>
		public List<GraphicalObjectBase> GetPredecessors(GraphicalObjectBase currentGob, bool ignoreAlreadyAddedGobs, bool ignoreSubTreeGobs, GraphicalObjectBase gobTerminator = null)
		{
			if (gobTerminator == null)
				gobTerminator = _gobTerminator;

			List<GraphicalObjectBase> predecessor = new List<GraphicalObjectBase>();

			foreach (Connection conn in currentGob.GetInputConnections().ToList())
			{
				GraphicalObjectBase gobTmp = _objects.Where(x => x.LocalId == conn.RefLocalId).FirstOrDefault();
				if (gobTmp != null)
				{
					if (!_processedElements.Contains(gobTmp.LocalId))
					{
						predecessor.Add(gobTmp);
					}
					else if (!ignoreAlreadyAddedGobs)
					{
						predecessor.Add(gobTmp);
					}
				}

				if (predecessor.Contains(gobTmp))
				{
					if ((SubTreeIdList.Contains(gobTmp.LocalId)
						|| SubTreeGobList.Contains(gobTmp))
						&& ignoreSubTreeGobs)
					{
						predecessor.Remove(gobTmp);
					}
				}
			}

			return predecessor;
		}
		/// <summary>
		/// recursive search of predecessors
		/// </summary>
		/// <param name="gobStart">the gob which predecessors we are looking for</param>
		/// <param name="foreRunnersFound">the gobs which were found</param>
		/// <param name="bIncludeSubBoxes">if boxes as input operands (a box foo0 which has similar input as the box foo1: foo1 ( a , foo0(a,b,true) , true ) ) which true results in: foo0 ( a, b, true, foo1 ( a, *ref to foo0*, true) ) ) should be included</param>
		/// <param name="ignoreMainInput">if the main input is not needed (foo0(a, b, true))</param>
		public void GetPredecessors(GraphicalObjectBase gobStart, List<GraphicalObjectBase> foreRunnersFound, bool bIncludeSubBoxes, bool ignoreMainInput, GraphicalObjectBase gobTerminator)
		{
			if (gobStart is LeftPowerRail || gobStart is InVariable || gobStart == gobTerminator)
				return;

			List<Connection> predecessors = new List<Connection>();
			predecessors = gobStart.GetInputConnections().ToList();

			#region
			//get only the main input for the box
			Block cbox = gobStart as Block;
			if (cbox != null)
			{
				// Without either flag, only the first input connection of a block is followed.
				if (!(bIncludeSubBoxes || ignoreMainInput))
				{
					//only take the first input
					predecessors = new List<Connection> { predecessors.First() };
				}
				else
				{
					//works just for POUType==Function
					if ((cbox as Block).InputVariables.Count > 0 && ignoreMainInput)
					{
						// Support for POUType NONE - still includes workaround for POUType Function
						if ((cbox as Block).InputVariables.Count == predecessors.Count)
						{
							Connection conn = predecessors.First();
							predecessors.Remove(conn);
						}
						else
						{
							foreach (Connection conn in (cbox as Block).InputVariables.FirstOrDefault().GetInputConnections().ToList())
							{
								predecessors.Remove(conn);
							}
						}
					}
				}
			}
			#endregion

			foreach (Connection predecessor in predecessors)
			{
				GraphicalObjectBase gobTmp = _objects.Where(x => x.LocalId == predecessor.RefLocalId).FirstOrDefault();

				//Avoid to add the gobTerminator recursivly ^^ or PowerUpRail coil tokens ^^
				if (gobTmp != null)
				{
					if (gobTmp != gobTerminator && !(gobTmp is LeftPowerRail))
					{
						foreRunnersFound.Add(gobTmp);
					}

					//because it should also got predecessors
					GetPredecessors(gobTmp, foreRunnersFound, bIncludeSubBoxes, false, gobTerminator);
				}
			}
		}

		#endregion
		/// <summary>
		/// Throws when the id was already marked, except for the reserved left-rail id. A null tree
		/// leaves any earlier map entry untouched.
		/// </summary>
		internal void MarkProcessed(ulong localId, IBoxTree ibt)
		{
			if (_processedElements.Contains(localId) && localId != Common.ReservedIdLeftPowerRail)
				throw new Exception(string.Format(Strings.ImportVisitor_MarkGobAsInserted_The_instance_with_the_localId_0_was_already_added, localId));
			_processedElements.Add(localId);
			if (ibt != null)
				_worldMap[localId] = ibt;
		}

		private void MarkGobAsSubTreeElement(ulong localId)
		{
			if (!SubTreeIdList.Contains(localId))
				SubTreeIdList.Add(localId);
		}
		#region Intermediates
		/// <summary>
		/// Throws for anything other than a coil, jump, return or out variable. Searches the
		/// processed ids in marking order for a coil, jump or return with the same input
		/// references, and returns the first match or null.
		/// </summary>
		private GraphicalObjectBase GetAlreadyInsertedAssign(GraphicalObjectBase gob)
		{
			if (!(gob is Coil) && !(gob is Jump) && !(gob is Return) && !(gob is OutVariable))
			{
				throw new Exception(string.Format(Strings.ImportVisitor_GetAlreadyInsertedAssgin_The_assigned__gob__is_not_of_type__Coil__or__Jump));
			}

			foreach (ulong insertedId in _processedElements)
			{
				var checkThis = _objects.Where(x => x.LocalId == insertedId && (x is Coil || x is Jump || x is Return)).FirstOrDefault();

				if (checkThis != null && ReferencingSameForeRunners(checkThis, gob))
				{
					return checkThis;
				}
			}

			return null;
		}
		/// <summary>
		/// Requires equal connection counts and every id of gob1 to occur among gob2's ids.
		/// Example: [3,4] and [4,3] match.
		/// </summary>
		private bool ReferencingSameForeRunners(GraphicalObjectBase gob1, GraphicalObjectBase gob2)
		{
			if (gob1.GetInputConnections().Count() != gob2.GetInputConnections().Count())
				return false;

			List<Connection> list1 = gob1.GetInputConnections().ToList();
			List<Connection> list2 = gob2.GetInputConnections().ToList();

			foreach (Connection connection1 in list1)
			{
				if (!list2.Select(x => x.RefLocalId).Contains(connection1.RefLocalId))
					return false;
			}

			return true;
		}

		/// <summary>
		/// True only when SubTreeGobList has entries and gob is not among them. An empty list gives
		/// false for every object.
		/// </summary>
		public bool IsValidStartingGob(GraphicalObjectBase gob)
		{
			if (SubTreeGobList.Count > 0)
				if (!SubTreeGobList.Contains(gob))
				{
					return true;
				}
			return false;
		}

		/// <summary>
		/// Attaches an intermediate assignment near its input in the given network. For one input,
		/// the input's parent is used. For several inputs, the parent of the first input's parent
		/// is used. An earlier assignment with the same inputs is reused. Otherwise a new one cuts
		/// an AND after the input, wraps an OR input, or is appended reading a new demux of the
		/// parent's branch.
		/// </summary>
		internal void InsertIntermediate(GraphicalObjectBase gob, List<ulong> inputElements, ulong selectedNetworkId)
		{
			INWLElementExplorer explorer = new ElementExplorer();

			if (explorer != null && explorer.Find((long)selectedNetworkId, ImplObj as INWLImplementationObject2) && explorer.Element is INetwork)
			{
				INetwork network = explorer.Element as INetwork;

				IBoxTree parent = null, parentParent = null;
				int indexInParent = -1, indexInParentParent = -1;

				if (inputElements.Count == 1)
				{
					if (explorer.Find((long)inputElements[0], network))
					{
						parent = explorer.Parent as IBoxTree;
						parentParent = explorer.ParentParent as IBoxTree;
						indexInParent = explorer.IndexInParent;
						indexInParentParent = explorer.IndexInParentParent;
					}
				}
				else if (inputElements.Count > 1)
				{
					IBoxTree[] parents = new IBoxTree[inputElements.Count];
					IBoxTree[] parentParents = new IBoxTree[inputElements.Count];
					int[] indexInParents = new int[inputElements.Count];
					int[] indexInParentParents = new int[inputElements.Count];

					int c = 0;
					foreach (ulong inputElement in inputElements)
					{
						if (explorer.Find((long)inputElement, network))
						{
							parents[c] = explorer.Parent as IBoxTree;
							parentParents[c] = explorer.ParentParent as IBoxTree;
							indexInParents[c] = explorer.IndexInParent;
							indexInParentParents[c] = explorer.IndexInParentParent;

							c++;
						}
					}
					// c counts only inputs that were found, so parents[0] is null when the first
					// input is not found, and the assignment is then not placed.
					if (parents[0] != null && explorer.Find((INWLItem)parents[0], network))
					{
						parent = explorer.Parent as IBoxTree;
						parentParent = explorer.ParentParent as IBoxTree;
						indexInParent = explorer.IndexInParent;
						indexInParentParent = explorer.IndexInParentParent;
					}
				}

				if (parent != null)
				{
					IBoxTreeAssign ibta = null;

					// look for already inserted assignments at first
					GraphicalObjectBase gobAssignmentCompaction = GetAlreadyInsertedAssign(gob);

					// get already inserted assignment
					if (gobAssignmentCompaction != null)
					{
						// The assignment stored for a previous intermediate is reused. If none is
						// stored, the input's parent is taken as the assignment itself.
						_intermediatesToAssignment.TryGetValue(gobAssignmentCompaction, out ibta);

						// the parent must be the actual assignment which should also
						if (ibta == null)
						{
							Debug.Assert(parent is IBoxTreeAssign);
							ibta = parent as IBoxTreeAssign;
						}
					}

					// if no assignment exists, then create a new one
					if (ibta == null)
						ibta = new BoxTreeAssign();


					var assOp = new Operand();

					IFlags2 flags2 = assOp.Flags as IFlags2;

					Debug.Assert(flags2 != null);

					if (gob is Coil)
					{
						var coil = gob as Coil;
						Common.SetFlags(flags2, coil.Negated, EdgeModifier.None, coil.Storage);
						assOp.Type = "BOOL";
						(assOp as IOperand2).Boolean = true;
						assOp.OperandExpr = coil.Variable;

					}
					else if (gob is OutVariable)
					{
						var outVar = gob as OutVariable;
						Common.SetFlags(flags2, outVar.Negated, outVar.Edge, outVar.Storage);
						// An out variable's output keeps an empty type and is not boolean, unlike
						// coil, jump and return outputs.
						assOp.Type = "";
						(assOp as IOperand2).Boolean = false;
						assOp.OperandExpr = outVar.Expression;

					}
					else if (gob is Jump)
					{
						flags2.Jump = gob is Jump;
						assOp.OperandExpr = (gob as Jump).Label;
						assOp.Type = "BOOL";
					}
					else if (gob is Return)
					{
						flags2.Return = gob is Return;
						assOp.Type = "BOOL";
					}

					// When an existing assignment was reused, appending the output is all that
					// happens, because that assignment is already in the tree.
					ibta.Outputs.AppendOutputItem(assOp);

					// In case we found a new assignment without an existing one
					if (gobAssignmentCompaction == null)
					{
						if (parent is IBoxTreeBox)
						{
							IBoxTreeBox ibtb = parent as IBoxTreeBox;
							if (ibtb.BoxType == "AND")
							{
								if (indexInParent < ibtb.InputItemList.Length - 1)
								{
									IBoxTreeBox tmpAnd1, tmpAnd2;

									// Example: an intermediate on a in AND(a,b,c) cuts at 1 into
									// AND(a) and AND(b,c). The assignment reads AND(a) and becomes
									// the first input of the right part, giving
									// AND(ASSIGN(AND(a)), b, c), which replaces the original in
									// its grandparent or at the network root.
									CutBox(ibtb, indexInParent + 1, out tmpAnd1, out tmpAnd2);
									ibta.RValue = tmpAnd1;
									tmpAnd2.InsertInputItem(0, ibta);

									if (parentParent != null)
										parentParent.SetInputTree(indexInParentParent, tmpAnd2);
									else
										explorer.Network.SetTree(explorer.NetworkItemIndex, tmpAnd2);
								}
								else if (indexInParent == ibtb.InputItemList.Length - 1)
								{
									// On the last input of an AND, the assignment takes the AND's
									// place and reads the whole AND.
									if (parentParent != null)
										parentParent.SetInputTree(indexInParentParent, ibta);
									else
										explorer.Network.SetTree(explorer.NetworkItemIndex, ibta);

									ibta.RValue = ibtb;
								}
							}
							else if (ibtb.BoxType == "OR")
							{
								// Inside an OR, only the selected input is wrapped by the
								// assignment.
								ibta.RValue = ibtb.InputItemList[indexInParent];
								ibtb.SetInputTree(indexInParent, ibta);
							}
						}
						else if (parent is IBoxTreeDemux)
						{
							IBoxTreeDemux parentDemux = parent as IBoxTreeDemux;

							IBoxTreeDemux dxnet2;
							// A demux parent gets a new demux with the same VarId as the
							// right-hand side, and the assignment is appended as a separate
							// network item.
							dxnet2 = new BoxTreeDemux();
							dxnet2.Id = (long)_ld.IdGenerator.GetNextLocalId();
							dxnet2.VarId = parentDemux.VarId;
							dxnet2.SetInputTree(0, null);

							ibta.RValue = dxnet2;

							network.AppendTree(ibta);
						}
					}

					MarkProcessed(gob.LocalId, ibta);

					// The mapping lets later intermediates with the same inputs find this
					// assignment.
					_intermediatesToAssignment[gob] = ibta;
				}
			}
		}

		/// <summary>
		/// Splits the inputs at nIndex into two new boxes with the same type and call type and no
		/// instance. Example: AND(a,b,c) with nIndex 1 gives left AND(a) and right AND(b,c). Input
		/// flags are copied when the boxes implement IBoxTreeBox6, and the right box's flags are
		/// renumbered from 0.
		/// </summary>
		private void CutBox(IBoxTreeBox ibtb, int nIndex, out IBoxTreeBox ibtbLeft, out IBoxTreeBox ibtbRight)
		{
			IBoxTree[] inputItems = ibtb.InputItemList;

			ibtbLeft = new BoxTreeBox();
			ibtbLeft.BoxType = ibtb.BoxType;
			ibtbLeft.CallType = ibtb.CallType;
			ibtbLeft.Instance.OperandExpr = null;

			ibtbRight = new BoxTreeBox();
			ibtbRight.BoxType = ibtb.BoxType;
			ibtbRight.CallType = ibtb.CallType;
			ibtbRight.Instance.OperandExpr = null;

			IBoxTreeBox6 ibtb6L = ibtbLeft as IBoxTreeBox6;
			IBoxTreeBox6 ibtb6R = ibtbRight as IBoxTreeBox6;
			IBoxTreeBox6 ibtb6Orig = ibtb as IBoxTreeBox6;

			int iRight = 0;
			for (int i = 0; i < inputItems.Length; i++)
			{
				if (i < nIndex)
				{
					ibtbLeft.AppendInputItem(inputItems[i]);

					if (ibtb6L != null && ibtb6Orig != null)
					{
						ibtb6L.SetInputFlag(i, ibtb6Orig.InputFlags[i]);
					}
				}
				else
				{
					ibtbRight.AppendInputItem(inputItems[i]);

					if (ibtb6R != null && ibtb6R != null)
					{
						ibtb6R.SetInputFlag(iRight++, ibtb6Orig.InputFlags[i]);
					}
				}
			}
		}

		/// <summary>
		/// Each intermediate collected while this network's successors were searched is placed
		/// using its input ids. The list is then cleared, so the next network starts without
		/// leftovers.
		/// </summary>
		internal void ConnectIntermediates(ulong selectedNetworkId)
		{
			foreach (GraphicalObjectBase gob in _intermediates)
			{
				List<ulong> inputElements = gob.GetInputConnections().Select(x => x.RefLocalId).ToList();
				InsertIntermediate(gob, inputElements, selectedNetworkId);
			}

			_intermediates.Clear();
		}
		#endregion

		/// <summary>
		/// Returns the first network with that id, or null.
		/// </summary>
		public INetwork GetNetwork(ulong localId)
		{
			return _implObj.NetworkList.ToList().Where(network => (ulong)network.Id == localId)
				.FirstOrDefault();
		}

		/// <summary>
		/// The index applies to the list after the network has been removed. Example: moving A in
		/// [A,B,C] to index 2 gives [B,C,A].
		/// </summary>
		public void MoveNetworkToIndex(int networkIndex, ulong networkId)
		{
			INetwork sourceNetwork = GetNetwork(networkId);
			if (sourceNetwork != null)
			{
				DeleteNetwork(networkId);
				_implObj.InsertNetwork(networkIndex, sourceNetwork);
			}
		}

		/// <summary>
		/// Removes only the first network with that id and reports whether one was found.
		/// </summary>
		public bool DeleteNetwork(ulong localId)
		{
			List<INetwork> networkList = _implObj.NetworkList.ToList();
			int counter = 0;
			foreach (INetwork n in networkList)
			{
				if ((ulong)n.Id == localId)
				{
					_implObj.RemoveNetwork(counter);
					return true;
				}
				counter++;
			}
			return false;
		}


		/// <summary>
		/// For each network, the id range runs from the previous network's maximum local id (0 for
		/// the first network) to its own maximum. The last label inside that range names the
		/// network. Both ends are inclusive, so a label on a boundary id can name two networks.
		/// </summary>
		public void SetLabel()
		{
			List<GraphicalObjectBase> commentTitleLabelListAdded = new List<GraphicalObjectBase>();

			long previousNetworkLocalId = 0;
			List<INetwork> networkList = _implObj.NetworkList.ToList();
			for (int i = 0; i < networkList.Count; i++)
			{
				INetwork n = networkList[i];
				long networkLocalId = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)n.Id);

				if (i > 0)
				{
					long networkId1 = networkList[i - 1].Id;
					previousNetworkLocalId = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)networkId1);
				}

				AppendNetworkLabel(n, (ulong)previousNetworkLocalId, (ulong)networkLocalId, commentTitleLabelListAdded);
			}
		}

		/// <summary>
		/// Applies the same ranges to comments and titles as well as labels. Comments and titles
		/// left over afterwards get their own empty networks, placed through the network sorter.
		/// The loop repeats while each pass reduces the number of leftovers.
		/// </summary>
		public void SetCommentTitleAndLabel()
		{
			List<GraphicalObjectBase> commentTitleLabelListAdded = new List<GraphicalObjectBase>();

			long previousNetworkLocalId = 0;
			List<INetwork> networkList = _implObj.NetworkList.ToList();
			for (int i = 0; i < networkList.Count; i++)
			{
				INetwork n = networkList[i];

				long authorRangeStop = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)n.Id);

				if (i > 0)
				{
					long networkId1 = networkList[i - 1].Id;
					previousNetworkLocalId = _ld.NetworkSorter.GetMaxLocalIdFromNetWork((ulong)networkId1);
				}

				AppendNetworkComment(n, (ulong)previousNetworkLocalId, (ulong)authorRangeStop, commentTitleLabelListAdded);
				AppendNetworkTitle(n, (ulong)previousNetworkLocalId, (ulong)authorRangeStop, commentTitleLabelListAdded);
				AppendNetworkLabel(n, (ulong)previousNetworkLocalId, (ulong)authorRangeStop, commentTitleLabelListAdded);
			}

			// all others
			int countBefore;
			int countAfter = 0;
			List<GraphicalObjectBase> unprocessedList;
			do
			{
				unprocessedList = _ld.Objects.Where(c => (c is Comment || (c is VendorElement && Common.IsNetworkTitle(c as VendorElement)))
				  && !commentTitleLabelListAdded.Contains(c)).ToList();
				countBefore = unprocessedList.Count;

				if (countBefore == 0)
					break; // all comments have been added.

				// unprocessedList holds only comments and titles, so the first leftover starts the
				// next new network.
				GraphicalObjectBase gobFirst = unprocessedList.First();
				List<ulong> minMaxLocalIdList = new List<ulong>();

				commentTitleLabelListAdded.Add(gobFirst);
				minMaxLocalIdList.Add(gobFirst.LocalId);

				GraphicalObjectBase gobLast = null;
				Comment commentNext = null;
				VendorElement titleNext = null;
				Label labelNext = null;
				if (gobFirst is Comment)
				{
					// Takes the next unused item with a higher id; if it is not a title, nothing
					// is paired with the comment.
					gobLast = unprocessedList.Where(x => x.LocalId > gobFirst.LocalId).FirstOrDefault() as VendorElement;

					commentNext = gobFirst as Comment;
					titleNext = gobLast as VendorElement;
				}
				else if (gobFirst is VendorElement && Common.IsNetworkTitle(gobFirst as VendorElement))
				{
					gobLast = unprocessedList.Where(x => x.LocalId >= gobFirst.LocalId).FirstOrDefault();

					commentNext = gobLast as Comment;
					titleNext = gobFirst as VendorElement;
				}
				else if (gobFirst is Label)
				{
					labelNext = gobFirst as Label;
				}
				else
					continue;

				if (gobLast != null)
				{
					minMaxLocalIdList.Add(gobLast.LocalId);

					commentTitleLabelListAdded.Add(gobLast);
				}
				if (labelNext != null)
				{
					// A label is kept only when its id lies inside the range of the paired items.
					if (labelNext.LocalId < minMaxLocalIdList.First() || labelNext.LocalId > minMaxLocalIdList.Last())
						labelNext = null;
				}

				// The new network gets a fresh id, and its first and last item ids are registered
				// as terminals so that CalculateNetworkInsertionIndex can order it among the
				// existing networks.
				ulong newCommentTitleLabelNetworkId = _ld.IdGenerator.GetNextLocalId();
				if (minMaxLocalIdList != null)
				{
					_ld.NetworkSorter.AddTerminal(newCommentTitleLabelNetworkId, minMaxLocalIdList.First());
					_ld.NetworkSorter.AddTerminal(newCommentTitleLabelNetworkId, minMaxLocalIdList.Last());
				}
				if (labelNext != null)
				{
					_ld.NetworkSorter.AddTerminal(newCommentTitleLabelNetworkId, labelNext.LocalId);
				}

				int networkIndex = CalculateNetworkInsertionIndex(newCommentTitleLabelNetworkId);

				INetwork commentTitleLabelNetwork = Common.CreateEmptyNetwork(newCommentTitleLabelNetworkId,
					commentNext, titleNext, labelNext);
				_implObj.InsertNetwork(networkIndex, commentTitleLabelNetwork);

				unprocessedList = _ld.Objects.Where(c => (c is Comment || (c is VendorElement && Common.IsNetworkTitle(c as VendorElement)))
				&& !commentTitleLabelListAdded.Contains(c)).ToList();

				countAfter = unprocessedList.Count;
			} while (unprocessedList.Count > 0 && countAfter < countBefore); // go on only while the number of unprocessed comments decreases
		}

		/// <summary>
		/// Takes the last comment in object-list order (not necessarily the highest id) whose id
		/// lies in the inclusive range. It sets that comment on the network and records it as used.
		/// </summary>
		public void AppendNetworkComment(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> commentTitleListAdded)
		{
			Comment commentAdditional = _ld.Objects.Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd
				&& x is Comment).LastOrDefault() as Comment;
			if (network != null && commentAdditional != null)
			{
				network.Comment = commentAdditional.Content;
				commentTitleListAdded.Add(commentAdditional);
			}
		}

		/// <summary>
		/// Takes the last network-title element in the inclusive range. Its alternative text
		/// becomes the title, and the element is recorded as used even when network is null.
		/// </summary>
		public void AppendNetworkTitle(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> commentTitleListAdded)
		{
			VendorElement titleAdditional = _ld.Objects.Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd
				&& x is VendorElement && Common.IsNetworkTitle(x as VendorElement)).LastOrDefault() as VendorElement;

			if (titleAdditional != null)
			{
				List<string> titles = new List<string>();
				titles.Add(titleAdditional.AlternativeText);

				if (network != null)
				{
					network.Title = string.Join(System.Environment.NewLine, titles);
				}

				commentTitleListAdded.Add(titleAdditional);
			}
		}

		/// <summary>
		/// Takes the last label in the inclusive range and sets its name as the network label.
		/// </summary>
		public void AppendNetworkLabel(INetwork network, ulong localIdRangeStart, ulong localIdRangeEnd, List<GraphicalObjectBase> labelListAdded)
		{
			Label labelAdditional = _ld.Objects.Where(x => x.LocalId >= localIdRangeStart && x.LocalId <= localIdRangeEnd
				&& x is Label).LastOrDefault() as Label;
			if (network != null && labelAdditional != null)
			{
				network.Label = labelAdditional.Name;
				labelListAdded.Add(labelAdditional);
			}
		}
		/// <summary>
		/// Places a network after the one the sorter finds suitable for its highest terminal id, or
		/// at index 0 when the sorter returns -1. Throws when the sorter names a network id that is
		/// not in the list.
		/// </summary>
		public int CalculateNetworkInsertionIndex(ulong networkId)
		{
			ulong terminalId = (ulong)_ld.NetworkSorter.GetMaxTerminalIdFromNetwork(networkId);
			long currentMaxNetworkLocalId = _ld.NetworkSorter.CalculateSuitableNetworkForTerminalId(terminalId);

			int networkIndex = 0; //first local Id -> insert at top
			if (currentMaxNetworkLocalId > -1)  // at least a network exists
			{
				networkIndex = GetNetworkIndexByLocalId((ulong)currentMaxNetworkLocalId);
				if (networkIndex == -1)
				{
					throw new Exception($"No valid position index information available for the network with the id: '{networkId}'");
				}
				networkIndex++;
			}
			return networkIndex;
		}

		/// <summary>
		/// gets the position index of the network with the given local id
		/// </summary>
		/// <param name="localId">the local id of the network</param>
		/// <returns>the position index of the network</returns>
		public int GetNetworkIndexByLocalId(ulong localId)
		{
			List<INetwork> networkList = _implObj.NetworkList.ToList();
			int counter = 0;
			foreach (INetwork n in networkList)
			{
				if ((ulong)n.Id == localId)
				{
					return counter;
				}
				counter++;
			}
			return -1;
		}

		/// <summary>
		/// Reads a stub (id, mode, input connection point, tree connection points) from the
		/// additional data of each parallel-branch element. It then registers alternative inputs
		/// for objects whose inputs equal a stub's tree set, and rewires stub trees that equal
		/// another stub's tree set. Any missing XML part reports an error and returns, which skips
		/// the remaining elements and both later passes.
		/// </summary>
		public void CollectParallelBranches()
		{
			#region Iterate over Parallel Gobs
			foreach (GraphicalObjectBase gobIn in _objects.Where(x => x is VendorElement && Common.IsParallelBranch(x as VendorElement)).ToList())
			{
				ulong id = gobIn.LocalId;

				// Expects a ParallelBranch element with an optional mode attribute, a BranchInput,
				// and a BranchTrees element with Tree children.
				XmlElement elem = gobIn.AddData["http://www.3s-software.com/plcopenxml/ldparallelbranch"]["ParallelBranch"];

				if (elem == null)
				{
					_reporter.ReportError(Strings.ImportError_ParallelBranchElement_Missing);
					return;
				}

				var mode = string.Empty;
				if (elem.HasAttribute("mode"))
				{
					mode = elem.GetAttribute("mode");
				}

				XmlElement branchInput = elem["BranchInput"];

				if (branchInput == null)
				{
					_reporter.ReportError(Strings.ImportError_ParallelBranchInputElement_Missing_in_ParallelBranch);
					return;
				}


				// Only the first child node is examined, so anything other than a
				// connectionPointIn element in that position counts as missing.
				XmlElement cpi = branchInput.FirstChild as XmlElement;
				if (cpi == null || cpi.Name != "connectionPointIn")
				{
					_reporter.ReportError(Strings.ImportError_ConnectionPointInElement_Missing_in_ParallelBranchInput);
					return;
				}
				ConnectionPointIn connectionPointIn = new ConnectionPointIn(cpi, _reporter);

				XmlElement branchTrees = elem["BranchTrees"];

				if (branchTrees == null)
				{
					_reporter.ReportError(Strings.ImportError_BranchTreesElement_Missing_in_ParallelBranch);
					return;
				}

				IList<ConnectionPointIn> trees = new LList<ConnectionPointIn>();
				// Child nodes that are not Tree elements are ignored. Each Tree must start with a
				// connectionPointIn element.
				foreach (XmlNode node in branchTrees.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Element && node.Name == "Tree")
					{
						XmlElement treeConnectionElem = node.FirstChild as XmlElement;
						if (treeConnectionElem == null || treeConnectionElem.Name != "connectionPointIn")
						{
							_reporter.ReportError(Strings.ImportError_ConnectionPointInElement_Missing_in_Tree);
							return;
						}
						ConnectionPointIn tree = new ConnectionPointIn(treeConnectionElem, _reporter);
						trees.Add(tree);
					}
				}

				ParallelBranchStub ps = new ParallelBranchStub(id, mode, connectionPointIn, trees); ;

				// A later element with the same object key overwrites the stub.
				ParallelBranchStubs[gobIn] = ps;
			}
			#endregion

			#region try to find parallel branches in regular graphical paths

			foreach (GraphicalObjectBase gobCompareGraph in _objects)
			{
				IEnumerable<Connection> connectionListGraph = gobCompareGraph.GetInputConnections();
				if (connectionListGraph != null)
				{
					IList<ulong> IDs = connectionListGraph.Select(conn => conn.RefLocalId).ToList();

					foreach (ParallelBranchStub p in ParallelBranchStubs.Values)
					{
						IList<ulong> parallelIDs = new List<ulong>();

						foreach (ConnectionPointIn cpi in p.Trees)
						{
							IEnumerable<Connection> connectionListParallel = cpi.GetInputConnections();

							if (connectionListParallel != null)
							{
								IEnumerable<ulong> localIds = connectionListParallel.Select(conn => conn.RefLocalId);

								parallelIDs.AddRange(localIds);
							}
						}

						IEnumerable<ulong> res1 = IDs.Except(parallelIDs);
						IEnumerable<ulong> res2 = parallelIDs.Except(IDs);

						// Except compares as sets, so duplicates and order do not matter. Example:
						// an object with inputs [4,7] matches a stub whose trees reference 7 and
						// 4.
						if (res1.Any() == false && res2.Any() == false)
						{
							Connections connection = new Connections(new LList<Connection>() { new Connection(null, null, null, p.Id, null) });
							// This connection, built from the stub id, replaces the object's own
							// inputs in GetInputConnections, so the object follows the parallel
							// branch during successor search and tree building.
							_ld.AlternativeInputConnection[gobCompareGraph] = new ConnectionPointIn(null, connection, null, null);
						}
					}
				}
			}

			//check if a parallel branch has another parallel branch as its input
			foreach (ParallelBranchStub ps in ParallelBranchStubs.Values)
			{
				var _trees = ps.Trees;
				var newTree = new List<ConnectionPointIn>();
				foreach (var tree in _trees)
				{
					var trashcondpi = tree;
					IEnumerable<Connection> connections1 = trashcondpi.GetInputConnections();
					if (connections1 != null)
					{
						IList<ulong> IDs = connections1.Select(conn => conn.RefLocalId).ToList();

						foreach (ParallelBranchStub p in ParallelBranchStubs.Values)
						{
							// A stub is not compared with itself. A tree whose ids equal another
							// stub's tree set is replaced by a single connection built from that
							// stub's id, which nests one parallel branch inside another.
							if (p.Id != ps.Id)
							{
								IList<ulong> parallelIDs = new List<ulong>();

								foreach (ConnectionPointIn cpi in p.Trees)
								{
									IEnumerable<Connection> connectionListParallel = cpi.GetInputConnections();

									if (connectionListParallel != null)
									{
										IEnumerable<ulong> localIds = connectionListParallel.Select(conn => conn.RefLocalId);

										parallelIDs.AddRange(localIds);
									}
								}

								IEnumerable<ulong> res1 = IDs.Except(parallelIDs);
								IEnumerable<ulong> res2 = parallelIDs.Except(IDs);

								if (res1.Any() == false && res2.Any() == false)
								{
									Connections connection = new Connections(new LList<Connection>() { new Connection(null, null, null, p.Id, null) });
									trashcondpi = new ConnectionPointIn(null, connection, null, null);

								}
							}
						}
					}
					newTree.Add(trashcondpi);
				}
				// The trees are replaced as a whole list after all of them have been checked.
				ps.Trees = newTree;
			}
			#endregion
		}


		/// <summary>
		/// Returns the processed objects whose effective inputs reference element, or null (never
		/// an empty list) when there are none.
		/// </summary>
		public IList<GraphicalObjectBase> FindSuccessors(GraphicalObjectBase element)
		{

			LList<GraphicalObjectBase> resultSucc = new LList<GraphicalObjectBase>();

			List<GraphicalObjectBase> processedlist = GetProcessedElements(_objects);
			foreach (GraphicalObjectBase tmp in processedlist)
			{
				IEnumerable<Connection> connections = GetInputConnections(tmp);

				if (connections != null)
				{
					if (connections.Where(x => x.RefLocalId == element.LocalId).Count() >= 1)
					{
						resultSucc.Add(tmp);
					}
				}
			}
			if (!resultSucc.Any())
			{
				return null;
			}

			return resultSucc;
		}

		/// <summary>
		/// Repeatedly looks for unprocessed objects (other than rails and comments) that a
		/// processed object reads from. The first one found is built with BuildTree, which marks it
		/// processed, and is recorded together with its readers before the scan restarts. The loop
		/// ends when a scan leaves the unprocessed count unchanged. Each recorded tree is then ORed
		/// into the right-hand side of its first reader's assignment.
		/// </summary>
		public void ConnectLostTrees()
		{
			int gobsCount = 0;
			var tmp = new Dictionary<GraphicalObjectBase, System.Tuple<IList<GraphicalObjectBase>, IBoxTree>>();

			while (true)
			{
				List<GraphicalObjectBase> unProcessedListOuter = GetUnProcessedElements(_objects);

				// An unchanged count means the last scan found and built nothing new.
				if (unProcessedListOuter.Count == gobsCount)
				{
					break;
				}
				gobsCount = unProcessedListOuter.Count;

				foreach (GraphicalObjectBase gobTestOuter in unProcessedListOuter)
				{
					if (gobTestOuter is LeftPowerRail)
						continue;
					if (gobTestOuter is RightPowerRail)
						continue;
					if (gobTestOuter is Comment) 
						continue;

					IList<GraphicalObjectBase> ibtList = FindSuccessors(gobTestOuter);

					// if one other element got this unprocessed Gob as their successor then process this
					if (ibtList != null)
					{
						IBoxTree ibt = BuildTree(gobTestOuter, null);
						if (ibt != null)
						{
							// BuildTree always returns a tree, so the scan restarts after the
							// first object that has readers.
							tmp[gobTestOuter] = new System.Tuple<IList<GraphicalObjectBase>, IBoxTree>(ibtList, ibt);

							//since we found a gob with successor - we have to start it AGAIN
							break;
						}


					}
				}
			}

			foreach (var data in tmp)
			{
				var gobsToConnect = data.Value.Item1;
				var ibtTree = data.Value.Item2;
				IBoxTree tmpIbtb;
				// Only a first reader whose recorded tree is an assignment receives the lost tree.
				// Example: an assignment reading X becomes an assignment reading OR(X, lost tree).
				if (_worldMap.TryGetValue(gobsToConnect.First().LocalId, out tmpIbtb) && tmpIbtb is IBoxTreeAssign)
				{
					var ibta = tmpIbtb as IBoxTreeAssign;

					var oldRvalue = ibta.RValue;

					var newRvalue = new BoxTreeBox();
					newRvalue.BoxType = "OR";
					newRvalue.CallType = Operator.Or;
					newRvalue.AppendInputItem(oldRvalue);
					newRvalue.AppendInputItem(ibtTree);

					ibta.RValue = newRvalue;
				}
			}
		}
	}
}
