using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

// Online
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// This class implements the IProfiler interface and provides all methods for the profiling.
	/// </summary>
	public class Profiler : IProfiler2
	{
		/// <summary>
		/// Constructor for Profiler.
		/// </summary>
		public Profiler(Guid appGuid, int projectHandle)
		{
			this._appGuid = appGuid;
			this._projectHandle = projectHandle;
			((ILanguageModelManager23)APEnvironment.LanguageModelMgr).AfterCompile += new CompileEventHandler(this.OnAfterCompile);
			if (APEnvironment.Engine.Frame != null)
				APEnvironment.Engine.Frame.ViewOpened += new ViewEventHandler(this.OnViewOpened);
		}

		/// <summary>
		/// Implementation of the CurrentTaskGuid property
		/// </summary>
		public Guid CurrentTaskGuid
		{
			get { return _currentTaskGuid; }
			set { _currentTaskGuid = value; }
		}

		private void OnAfterCompile(object sender, CompileEventArgs e)
		{
			if (e.ApplicationGuid == _appGuid)
			{
				// Update the call tree
				UpdateCallTree();
				Instrument();
			}
		}

		/// <summary>
		/// An event which occurs if the call tree has been changed.
		/// </summary>
		public event EventHandler CalltreeChanged;
		/// <summary>
		/// An event which occurs if the control watches have been changed.
		/// </summary>
		public event EventHandler ControlWatchesChanged;

		/// <summary>
		/// This function has to be called before the profiler is destroyed.
		/// </summary>
		public void CleanUp()
		{
			// This must mirror the constructor's subscriptions so the engine no longer holds this
			// instance after clean-up.
			((ILanguageModelManager23)APEnvironment.LanguageModelMgr).AfterCompile -= new CompileEventHandler(this.OnAfterCompile);
			if (APEnvironment.Engine.Frame != null)
				APEnvironment.Engine.Frame.ViewOpened -= new ViewEventHandler(this.OnViewOpened);

		}

		/// <summary>
		/// This function deletes all watches. It is called if the profiling dialog is closed.
		/// </summary>
		public void DeleteWatches()
		{
			foreach (ProfilerVarRef pvarRef in _ovr.Values) 
			{
				pvarRef.VarRef.Changed -= new OnlineVarRefEventHandler(this.OnOvrChanged);
				pvarRef.VarRef.Release();
			}
			_ovr.Clear();
			foreach (IOnlineVarRef ovr in _ovrControls.Values) 
			{
				ovr.Changed -= new OnlineVarRefEventHandler(this.OnOvrChanged);
				ovr.Release();
			}
			_ovrControls.Clear();
		}

		/// <summary>
		/// This function is called after the most recent compilation
		/// to update the call tree.
		/// </summary>
		public bool UpdateCallTree()
		{
			ICompileContext context = (ICompileContext)APEnvironment.LanguageModelMgr.GetCompileContext(_appGuid);
			if (context == null)
				return false;

			// Has application changed since last time?
			bool changedApp = true;
			// The call tree is rebuilt only when the context or pool timestamp has moved since the
			// last successful build. An unchanged build keeps the old tree and raises no event.
			if (context.TimeStampContext == _timestampApp && context.TimeStampPool == _timestampPool)
				changedApp = false; // App not changed since last time! => call tree did not change
			else
			{ 
				// App changed since last time => store new timestamps
				_timestampApp = context.TimeStampContext;
				_timestampPool = context.TimeStampPool;
			}
			
			if (changedApp) // rebuild call tree
			{
			// mark all nodes that were in the call tree before as unused
			// so we can delete them when we finished scanning the call tree
				foreach (ProfilingInfoNode node in _nodes.Values) 
					node.Used = false;

				_calltree = new ProfilingInfoNodeList();

				// Find all call task signatures (they are inserted by the Task configuration manager)
				string prefix = "CALLTASK__";

				foreach (ISignature sign in context.AllSignatures)
				{
					// Tasks appear as signatures whose names start with CALLTASK__. GetCallTree
					// looks them up with the same prefix.
					if (sign.Name.StartsWith(prefix))
					{
						String taskKey = sign.Name;
						Guid g = sign.ObjectGuid;

						ProfilingInfoNode node = null;
						if (_nodes.ContainsKey(g))
						{
							node = _nodes[g];
							node.Used = true;
						}
						else // new node
						{
							node = new ProfilingInfoNode(taskKey, sign.ObjectGuid, new string[]{});
							_nodes[g] = node;
							node.Used = true;
						}
						_calltree.Add(node);

						// Now scan all its descendants
						BuildCallTreeRecursive(context, sign, node);
					}
				}
				// delete all unused nodes
				foreach (ProfilingInfoNode n in _nodes.Values)
				{
					if (!n.Used)
					{
						// Nodes that vanished from the application lose their selection, so they
						// are neither instrumented nor counted as active.
						n.Active = false;
						n.Coverage = false;
					}
				}

				EventArgs e = new EventArgs();
				this.OnCalltreeChanged(e);
			}
			return true;
		}
		/// <summary>
		/// This function builds the call tree recursivly.
		/// </summary>
		/// <param name="context">The compile context.</param>
		/// <param name="sign">The signature of the POU.</param>
		/// <param name="node">The node of the POU.</param>
		private void BuildCallTreeRecursive(ICompileContext context, ISignature sign, ProfilingInfoNode node)
		{
			node.Children.Clear();
			foreach (int n in sign.CalleeIds)
			{
				ISignature s = context.GetSignatureById(n);
				if (s != null)
					if ((Operator)s.POUType == Operator.FunctionBlock || 
						(Operator)s.POUType == Operator.Program ||
						(Operator)s.POUType == Operator.Method)
					{
						// only program, function block and method calls of the application itself are of interest

						if (s.Name != "__PROFILER" && s.LibraryPath.Length == 0) // remove the call to profilierTick
						{
							ProfilingInfoNode newNode = null;
							bool scanned = false;
							if (_nodes.ContainsKey(s.ObjectGuid))
							{
								newNode = _nodes[s.ObjectGuid];
								scanned = newNode.Used;
								newNode.Used = true;
							}
							else
							{
								// A function block node carries all of its instance paths.
								// Programs and methods carry one path, their original name.
								if ((Operator)s.POUType == Operator.FunctionBlock)
								{
									IVariable[] instanceVariables;
									ISignature[] instanceSignatures;
									newNode = new ProfilingInfoNode(s.Name, s.ObjectGuid, context.InstancePaths(s, out instanceVariables, out instanceSignatures));
								}
								else
								{
									newNode = new ProfilingInfoNode(s.Name, s.ObjectGuid, new string[]{s.OrgName});
								}
								_nodes[s.ObjectGuid] = newNode;
								newNode.Used = true;
							}
							if (newNode != null)
							{
								ICompiledPOU cpou = ((ICompileContextCommon)context).GetCompiledPOU(s.ObjectGuid);
								newNode.Lines = this.GetNumStatements(cpou);

								// A child that is already listed under this parent is not added or
								// scanned again. This stops repeat calls from the same caller from
								// duplicating subtrees.
								// A node already scanned in this build is not scanned again, and a
								// call back into the current path is not added.
								if (!node.Children.Contains(newNode) && !(scanned && Reaches(newNode, node)))
								{
									node.AddChild(newNode);
									if (!scanned)
										BuildCallTreeRecursive(context, s, newNode);
								}
							}
						}
					}
			}
		}


		private bool Reaches(ProfilingInfoNode from, ProfilingInfoNode to)
		{
			if (from == to)
				return true;
			foreach (ProfilingInfoNode child in from.Children)
				if (Reaches(child, to))
					return true;
			return false;
		}

		/// <summary>
		/// Returns the root node of the call tree for the specified task.
		/// </summary>
		/// <param name="taskName">The task name.</param>
		/// <returns>The call tree.</returns>
		public IProfilingInfoNode GetCallTree(string taskName)
		{
			taskName = "CALLTASK__" + taskName;
			ProfilingInfoNode retVal = null;
			string taskNameUpp = taskName.ToUpperInvariant();
			foreach (ProfilingInfoNode node in _calltree)
				if (node.Name == taskNameUpp)
				{
					retVal = node;
					break;
				}

			return retVal;
		}
	
		/// <summary>
		/// Checks if there are units (nodes) to profile.
		/// </summary>
		/// <returns>True if there are units to profile, false otherwise.</returns>
		public bool HasUnits()
		{
			// search for active nodes
			foreach (ProfilingInfoNode cnode in _calltree)
				if (IsActive(cnode))
					return true;
			return false;
		}
		/// <summary>
		/// (Used for ToggleMode). Unmarks all units. Afterwards all units are unmarked, whereas
		/// the active or coverage flags are unchanged.
		/// </summary>
		public void UnmarkUnits()
		{
			foreach (object o in _nodes.Values)
				((ProfilingInfoNode)o).Mark = false;
		}

		/// <summary>
		/// This help function checks, if a node or one of its descendants is active.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>True, if node or one of its descendants is active.</returns>
		private bool IsActive(ProfilingInfoNode node)
		{
			if (node.Active || node.Coverage)
				return true;
			foreach (ProfilingInfoNode child in node.Children)
				if (IsActive(child))
					return true;
			return false;
		}

		/// <summary>
		/// Checkes if any unit is active.
		/// </summary>
		/// <returns>True, if any unit is active.</returns>
		public bool IsActive()
		{
			// search for active nodes
			foreach (ProfilingInfoNode cnode in _calltree)
				if (IsActive(cnode))
					return true;
			return false;
		}

		/// <summary>
		/// Deactivates all units (sets Active = false).
		/// </summary>
		public void DeactivateAll()
		{
			foreach (ProfilingInfoNode node in _calltree)
			{
				node.Active = false;
				node.Coverage = false;
				foreach (ProfilingInfoNode child in node.Children)
					DeactivateAll(child);
			}
		}
		/// <summary>
		/// Help function of DeactivateAll. Realizes the recursive part of the tree traversal.
		/// </summary>
		/// <param name="node">The node.</param>
		private void DeactivateAll(ProfilingInfoNode node)
		{
			node.Active = false;
			node.Coverage = false;
			foreach (ProfilingInfoNode child in node.Children)
				DeactivateAll(child);
		}

		/// <summary>
		/// Checks if a POU is instrumented
		/// </summary>
		/// <param name="compPOU">The compiled POU.</param>
		/// <param name="type">Out parameter which returnes the type of instrumentation.</param>
		/// <returns>True, if POU is instrumented.</returns>
		private bool IsInstrumented(ICompiledPOU compPOU, out InstrType type)
		{
			bool retVal = false;
			type = InstrType.None;
			// An instrumented POU starts with a one-statement sequence holding the marker comment.
			// That comment is always inserted last, at index 0.
			ISequenceStatement sq = (ISequenceStatement)compPOU.ParseTree;
			if (sq != null && sq.Statements.Length > 0)
			{
				ISequenceStatement st = sq.Statements[0] as ISequenceStatement;
				if (st != null && st.Statements.Length == 1)
				{
					ICommentStatement cs = st.Statements[0] as ICommentStatement;
					if (cs is ICommentStatement)
						if (cs.Text == "instrumented code: timing")
						{
							type = InstrType.Timing;
							retVal = true;
						}
						else if (cs.Text == "instrumented code: coverage")
						{
							type = InstrType.Coverage;
							retVal = true;
						}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Instrument a POU for measuring its timing. 
		/// </summary>
		/// <param name="compPOU">The compiled POU.</param>
		/// <param name="node">The call tree node of the POU.</param>
		private void InstrumentTiming(ICompiledPOU compPOU, ProfilingInfoNode node)
		{
			InstrType t;
			// Any instrumentation, timing or coverage, blocks timing instrumentation. So a POU is
			// never instrumented twice.
			if (IsInstrumented(compPOU, out t)) // already instrumented for timing?
				return;

			ISequenceStatement code = (ISequenceStatement)compPOU.ParseTree;
			if (code == null)
				return;

			// The start-timing call goes in front of the body and the stop call at its end. The
			// visitor in between handles the exits inside the body.
			string code1 = string.Format("{{implicit on}}__PRF_{0}.__starttiming();{{implicit off}}", node.Name);
			IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner (code1, false, false, true, false);
			IParser pars = APEnvironment.LanguageModelMgr.CreateParser (scan);
			IExpressionTypifier typi = APEnvironment.LanguageModelMgr.CreateTypifier(_appGuid, compPOU.SignatureId);
			ISequenceStatement st1 = pars.ParseStatement ();
			typi.TypifyStatement (st1);

			if (st1 != null)
				code.InsertStatement (0, st1);

			TimingVisitor tvisit = new TimingVisitor(_appGuid, compPOU);
			tvisit.visit(code);

			string code2 = string.Format("{{implicit on}}__PRF_{0}.__stoptiming();{{implicit off}}", node.Name);
			scan = APEnvironment.LanguageModelMgr.CreateScanner (code2, false, false, true, false);
			pars = APEnvironment.LanguageModelMgr.CreateParser (scan);
			ISequenceStatement st2 = pars.ParseStatement ();
			typi.TypifyStatement (st2);

			if (st2 != null)
				code.AddStatement ((IStatement) st2);

			string code3 = "(*instrumented code: timing*)";
			scan = APEnvironment.LanguageModelMgr.CreateScanner (code3, true, false, false, false);
			pars = APEnvironment.LanguageModelMgr.CreateParser (scan);
			IExpressionTypifier typi2 = APEnvironment.LanguageModelMgr.CreateTypifier(_appGuid, compPOU.SignatureId);
			ISequenceStatement cstm = pars.ParseStatement ();
			typi2.TypifyStatement (cstm);

			// The marker is inserted last so that it lands at index 0, where IsInstrumented looks
			// for it.
			if (cstm != null)
				code.InsertStatement (0, cstm);
		}
			
		/// <summary>
		/// Instrument all POUs in the call tree.
		/// </summary>
		/// <returns>False if an error occured, true otherwise.</returns>
		private bool Instrument()
		{	
			// _covered is refilled on every build. Only nodes instrumented for coverage get line
			// watches in UpdateWatches.
			_covered.Clear();
			ICompileContext context = (ICompileContext)APEnvironment.LanguageModelMgr.GetCompileContext(_appGuid);
			if (context == null)
				return false;

			foreach (ProfilingInfoNode node in _calltree)
				InstrumentTreeRecursive(context, node);

			return true;
		}

		/// <summary>
		/// Traverses the call tree bottom up and calls the instrumentation functions.
		/// </summary>
		/// <param name="node">The node.</param>
		private void InstrumentTreeRecursive(ICompileContext context, ProfilingInfoNode node)
		{
			ICompiledPOU cpou = ((ICompileContextCommon)context).GetCompiledPOU(node.ObjectGuid);
			if (cpou != null)
			{
				// Timing takes precedence. A node that is both Active and Coverage is instrumented
				// for timing only and is never added to _covered.
				if (node.Active)
					InstrumentTiming(cpou, node);
				else if (node.Coverage)
				{
					InstrumentCoverage(cpou, node);
					_covered[node.ObjectGuid] = node;
				}
			}
			foreach (ProfilingInfoNode child in node.Children)
			{
				InstrumentTreeRecursive(context, child);
			}
		}

		/// <summary>
		/// This function instruments a POU with the code for measuring coverage.
		/// </summary>
		/// <param name="compPOU">The compiled POU.</param>
		/// <param name="node">The corresponding call tree node.</param>
		private void InstrumentCoverage(ICompiledPOU compPOU, ProfilingInfoNode node)
		{
			InstrType t;
			// A POU already instrumented for coverage is skipped. A timing-instrumented POU is
			// still instrumented for coverage.
			if (IsInstrumented(compPOU, out t) && t == InstrType.Coverage) // already instrumented for coverage?
				return;

			IScanner sc = null;
			IParser pa = null;
			ISequenceStatement code = (ISequenceStatement)compPOU.ParseTree;
			ISequenceStatement st;

			if (code == null)
				return;

			CoverageVisitor cvisit = new CoverageVisitor(_appGuid, compPOU, true);
			
			try
			{
				// Any visitor failure is swallowed. Whatever positions were collected are still
				// kept.
				cvisit.visit(code);
			}
			catch (Exception)
			{
			}
			
			node.StatementPositions = cvisit.StatementPositions;
			
			
			// If the first instance path differs from the POU name, the POU has instances. Code is
			// then added that stores the instance index in __PRF_<name>_INSTVAR by comparing THIS
			// with each path. For example, the second path sets it to 1.
			if (node.Instances[0].ToUpperInvariant() != node.Name.ToUpperInvariant())
				// this node is instantiated => add implicit code which distunguishes the instances
			{
				StringBuilder implicitCode = new StringBuilder();
				implicitCode.Append("{implicit on}\r\n");
				implicitCode.AppendFormat("IF (THIS = {0}) THEN\r\n\t__PRF_{1}_INSTVAR := 0;\r\n", node.Instances[0], node.Name);		
				for (int n = 1; n < node.Instances.Length; n++)
				{
					implicitCode.AppendFormat("ELSIF (THIS = {0}) THEN\r\n\t__PRF_{1}_INSTVAR := {2};\r\n", node.Instances[n], node.Name, n);						
				}
				implicitCode.Append("END_IF\n\r");
				implicitCode.Append("{implicit off}\r\n");
			
				sc = APEnvironment.LanguageModelMgr.CreateScanner (implicitCode.ToString(), true, false, true, false);
				pa = APEnvironment.LanguageModelMgr.CreateParser (sc);
				IExpressionTypifier ty = APEnvironment.LanguageModelMgr.CreateTypifier(_appGuid, compPOU.SignatureId);
				st = pa.ParseStatement ();
				ty.TypifyStatement (st);

				if (st != null)
					code.InsertStatement (0, st);
			}

			string code3 = "(*instrumented code: coverage*)";
			sc = APEnvironment.LanguageModelMgr.CreateScanner (code3, true, false, false, false);
			pa = APEnvironment.LanguageModelMgr.CreateParser (sc);
			IExpressionTypifier ty2 = APEnvironment.LanguageModelMgr.CreateTypifier(_appGuid, compPOU.SignatureId);
			st = pa.ParseStatement();
		
			ty2.TypifyStatement (st);
	
			if (st != null)
				code.InsertStatement (0, st);
		}

		/// <summary>
		/// Counts the statments of a POU.
		/// </summary>
		/// <param name="compPOU">The compiled POU.</param>
		/// <returns>The number of statements.</returns>
		private int GetNumStatements(ICompiledPOU compPOU)
		{
			// -1 means there is no compiled POU or no parse tree. A partial count is returned if
			// the visit throws.
			int retVal = -1;
			if (compPOU != null)
			{
				CoverageVisitor cvisit = new CoverageVisitor(Guid.Empty, compPOU, false);
				ISequenceStatement code = (ISequenceStatement)compPOU.ParseTree;
				
				if (code != null)
				{
					try
					{
						cvisit.visit(code);
					}
					catch (Exception)
					{
					}
					retVal = cvisit.Statements;
				}
				
			}
			return retVal;
		}
		/// <summary>
		/// Creates a watch for a expression which evalutates to a BOOL.
		/// </summary>
		/// <param name="expression">The expression.</param>
		private void CreateControlWatch(string expression)
		{
			try
			{
				IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(_appGuid, expression);
				_ovrControls[expression] = APEnvironment.OnlineMgr.CreateWatch(varRef);
				_ovrControls[expression].Changed += new OnlineVarRefEventHandler(this.OnOvrChanged);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Creates the watches for a call tree node. One watch per node and instance of this node.
		/// </summary>
		/// <param name="node">The node.</param>
		private void CreateWatch(ProfilingInfoNode node)
		{
			IVarRef varRef = null;
			IOnlineVarRef ovr = null;

			try 
			{
				for (int m = 0; m < node.Instances.Length; m++)
				{
					for (int n = 0; n <= node.Lines / 32; n++)
					{
						// Each node gets one watch per instance and per 32-statement word of
						// __PRF_<name>_LINES. The bound is inclusive, so Lines = 70 gives words
						// 0..2, and Lines = 64 also gives 0..2, one word more than the statements
						// fill.
						varRef = APEnvironment.LanguageModelMgr.GetVarReference(_appGuid, "__PRF_" + node.Name + "_LINES[" + m.ToString() + "," + n.ToString() + "]");
						ovr = APEnvironment.OnlineMgr.CreateWatch(varRef);
						ovr.Changed += new OnlineVarRefEventHandler(this.OnOvrChanged);
						_ovr[ovr.Expression] = new ProfilerVarRef(ovr, node, m, n);
					}
				}
			}
			catch(Exception)
			{
			}
		}
		/// <summary>
		/// Checks if a given ovr belongs to a view.
		/// </summary>
		/// <param name="pvarRef">The profiler variable reference.</param>
		/// <param name="pouEditor">The POU editor to check.</param>
		/// <returns>True, if ovr belongs to this view, false otherwise.</returns>
		private bool MatchEditor(ProfilerVarRef pvarRef, IPOUEditor pouEditor)
		{
			// An editor belongs to a watch when its description contains "<application
			// name>.<instance path>" for that watch's instance.
			String name = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _appGuid).Name + "." + pvarRef.Node.Instances[pvarRef.Instance];

			return ((IView)pouEditor).Description.IndexOf(name) >= 0;
		}

		/// <summary>
		/// This function uses the marks to insert "statement not reached" messages into the messages view.
		/// </summary>
		/// <param name="pvarRef">The profiler variable reference.</param>
		private void SetMessages(ProfilerVarRef pvarRef)
		{
			// compute the number of not reached statements of pvarRef.Node
			IProfilingInfoNode node = pvarRef.Node;
			// The watched word is a bit set with bit n set when statement group n of word m was
			// reached. A cleared bit means the group was not reached.
			uint lines = (uint )pvarRef.VarRef.Value;
			
			int m = pvarRef.Index;
			int maxBit; // number of valid bits in lines; last digit normaly is not 0;
			ArrayList spos = node.StatementPositions;
			// This compares Index with spos.Count, while SetMarksInEditor compares it with
			// spos.Count - 1. So the two methods can take a different bit count for the same word.
			if (m == spos.Count)
				maxBit = node.Lines % 32; // last iteration
			else
				maxBit = 32;
			
			if (spos != null)
			{
				WordDescriptor wd = (WordDescriptor)spos[m];
				uint flag = 1;
				for (int n = 0; n < maxBit; n++) // do one cycle over the whole 32 bit value
				{
					if ((flag & lines) == 0) // was not reached
					{
						// The descriptor maps bit n to a chain of positions. A position whose Next
						// is null ends the chain and is not reported itself.
						Position p = wd[n];
						if (p != null)
							if (p.Next != null) // not the end limit
							{
								string st = string.Format("{0} Statement{1} not reached",
									p.GetLength(), p.GetLength() == 1 ? "" : "s");
								// The message is anchored at the first position after p, not at p
								// itself.
								p = p.Next;
								ProfilingMessage msg = new ProfilingMessage(Severity.Warning, st, node.ObjectGuid, p.CodePosition);
								APEnvironment.MessageStorage.AddMessage(MessageCategory, msg);
							}
					}
					flag <<= 1; // to next bit
				}
			}
		}
		private static IMessageCategory MessageCategory
		{
			get
			{
				// One message category is shared by all profilers and created on first use.
				if (_messageCategory == null)
				{
					_messageCategory = new ProfilingMessageCategory();
				}
				return _messageCategory;
			}
		}
		/// <summary>
		/// Help function which marks not reached and reached statements
		/// </summary>
		/// <param name="pvarRef">The Profiler variable reference (ovr).</param>
		/// <param name="pouEditor">The POU Editor.</param>
		private void SetMarksInEditor(ProfilerVarRef pvarRef, IPOUEditor pouEditor)
		{
			IProfilingInfoNode node = pvarRef.Node;
			uint lines = (uint)pvarRef.VarRef.Value;
			int m = pvarRef.Index;
			int maxBit; // number of valid bits in lines; last digit normaly is not 0;
			ArrayList spos = node.StatementPositions;
			// When the index names the last word, only Lines % 32 bits are walked. Every other
			// word is walked over all 32 bits.
			if (m == spos.Count - 1)
				maxBit = node.Lines % 32; // last iteration
			else
				maxBit = 32;
			
			if (spos != null)
			{
				WordDescriptor wd = spos[m] as WordDescriptor;
				uint flag = 1;
				for (int n = 0; n < maxBit; n++) // do one cycle over the whole 32 bit value
				{
					Position p = wd[n];
					if ((flag & lines) == 0) // was not reached
					{
						// Each position after p in the chain is marked with 1 when the group was
						// not reached. A reached group clears the same positions with -1, so a
						// later reached value removes earlier marks.
						while (p.Next != null)
						{
							Position ps = p.Next;
							pouEditor.ImplementationEditorView.Mark(ps.CodePosition, 1, pouEditor);
							p = ps;
						}
					}
					else
					{
						// was reached: remove the "not reached" marks if they exist
						while (p.Next != null)
						{
							Position ps = p.Next;
							pouEditor.ImplementationEditorView.Mark(ps.CodePosition, -1, pouEditor);
							p = ps;
						}
					}

					flag <<= 1; // to next bit
				}
			}
		}
		/// <summary>
		/// Inserts "statement not reached" messages into the messages view.
		/// </summary>
		private void ShowMessages()
		{
			foreach (ProfilerVarRef pvarRef in _ovr.Values)
				try
				{
					SetMessages(pvarRef);
				}
				catch (Exception)
				{
				}
		}

		private void OnOvrChanged(IOnlineVarRef varRef)
		{
			try
			{
				// Control watches are __PRF_ON and __PRF_RESET. Listeners are told only when the
				// value is valid (state Ok).
				if (_ovrControls.ContainsKey(varRef.Expression.ToString()) && varRef.State == VarRefState.Ok)
				{
					EventArgs e = new EventArgs();
					OnControlWatchesChanged(e);
				}
				// Coverage word watches are keyed by their expression. A change recomputes the
				// node's count and refreshes the marks in every open editor that shows this
				// instance.
				if (_ovr.ContainsKey(varRef.Expression) && varRef.State == VarRefState.Ok)
				{
					ProfilerVarRef pvarRef = _ovr[varRef.Expression];
					
					pvarRef.Node.StatementsNotReached = ComputeNotReachedStatements(pvarRef.Node);
					pvarRef.Node.RaiseCoverageChanged();

					foreach (IEditor pview in APEnvironment.Engine.EditorManager.GetEditors())
					{
						if (pview is IPOUEditor && MatchEditor(pvarRef, pview as IPOUEditor))
						{
							SetMarksInEditor(pvarRef, pview as IPOUEditor);
						}
					}
				}
			}
			catch (Exception)
			{}
		}

		/// <summary>
		/// The not-reached count of a node is summed over all word watches of that node, across
		/// every instance.
		/// </summary>
		private int ComputeNotReachedStatements(ProfilingInfoNode node)
		{
			int retVal = 0;

			foreach (ProfilerVarRef pvarRef in _ovr.Values)
				if (pvarRef.Node == node)
					retVal += this.GetNotReachedStatements(pvarRef);

			return retVal;
		}
		private int GetNotReachedStatements(ProfilerVarRef pvarRef)
		{
			// compute the number of not reached statements of pvarRef.Node
			IProfilingInfoNode node = pvarRef.Node;
			// This follows the same bit layout as SetMessages, but it adds the group lengths
			// instead of posting messages.
			uint lines = (uint )pvarRef.VarRef.Value;
			
			int m = pvarRef.Index;
			int maxBit; // number of valid bits in lines; last digit normaly is not 0;
			ArrayList spos = node.StatementPositions;
			int retVal = 0;
			if (m == spos.Count)
				maxBit = node.Lines % 32; // last iteration
			else
				maxBit = 32;
			
			if (spos != null)
			{
				WordDescriptor wd = (WordDescriptor)spos[m];
				uint flag = 1;
				for (int n = 0; n < maxBit; n++) // do one cycle over the whole 32 bit value
				{
					if ((flag & lines) == 0) // was not reached
					{
						Position p = wd[n];
						if (p != null)
							if (p.Next != null) // not the end limit
							{
								retVal += p.GetLength();
							}
					}
					flag <<= 1; // to next bit
				}
			}

			return retVal;
		}
		
		private void OnViewOpened(object sender, ViewEventArgs e)
		{
			if (e.View is IPOUEditor)
			{
				IPOUEditor pouEditor = (e.View as IPOUEditor);
				foreach (ProfilerVarRef pvarRef in _ovr.Values)
					if (MatchEditor(pvarRef, pouEditor))
					{
						try
						{
							SetMarksInEditor(pvarRef, pouEditor);
						}
						catch(Exception)
						{}
					}
			}
		}

		/// <summary>
		/// Updates all watches according to the call tree information.
		/// </summary>
		public void UpdateWatches()
		{
			this.DeleteWatches();
			foreach (ProfilingInfoNode node in _covered.Values)
			{
				CreateWatch(node);
			}

			// Control watches are created only when something is covered or active. Otherwise the
			// __PRF_ lookups in Start, Stop and Reset find no entry.
			if (_covered.Values.Count > 0 || this.HasUnits())
				foreach (String watch in _watches)
				{
					CreateControlWatch(watch);
				}
		}

		/// <summary>
		/// This function activates code measuring by setting the global variable __PRF_ON to true.
		/// </summary>
		public void StartProfiling()
		{
			IOnlineApplication iOnlineAppliction = APEnvironment.OnlineMgr.GetApplication(_appGuid);
			// Starting requires a logged-in application and an existing __PRF_ON watch. Writing
			// true to __PRF_ON switches measuring on in the controller.
			if (iOnlineAppliction != null && iOnlineAppliction.IsLoggedIn && this._ovrControls["__PRF_ON"] != null)
				try
				{
				_ovrControls["__PRF_ON"].PreparedValue = true;
				iOnlineAppliction.WriteVariables(new IOnlineVarRef[] {_ovrControls["__PRF_ON"]} );

				String appName = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _appGuid).Name;

					string msg = string.Format("--- {1} : {0} : {2} ---", appName,
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProfilingStartedMsg"), DateTime.Now); 

					ProfilingMessage mmsg = new ProfilingMessage(Severity.Information, msg, Guid.Empty, 0);
					APEnvironment.MessageStorage.AddMessage(MessageCategory, mmsg);
				}
				catch(Exception)
				{}
		}

		/// <summary>
		/// This function is used to stop the profiling. Therefore it sets the global variable __PRF_ON to false.
		/// In addition it is responsible for insering the "not reached statements" messages.
		/// </summary>
		public void StopProfiling()
		{
			IOnlineApplication iOnlineAppliction = APEnvironment.OnlineMgr.GetApplication(_appGuid);
			if (iOnlineAppliction != null && iOnlineAppliction.IsLoggedIn && this._ovrControls["__PRF_ON"] != null)
				try
				{
				_ovrControls["__PRF_ON"].PreparedValue = false;
				iOnlineAppliction.WriteVariables(new IOnlineVarRef[] {_ovrControls["__PRF_ON"]} );
				// The not-reached messages are posted only after __PRF_ON has been written as
				// false.
				ShowMessages();

				String appName = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _appGuid).Name;

					string msg = string.Format("--- {1} : {0} : {2} ---", appName,
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProfilingStoppedMsg"), DateTime.Now); 

					ProfilingMessage mmsg = new ProfilingMessage(Severity.Information, msg, Guid.Empty, 0);
					APEnvironment.MessageStorage.AddMessage(MessageCategory, mmsg);
				}
				catch(Exception)
				{}
		}

		/// <summary>
		/// Resets the profiling values.
		/// </summary>
		public void ResetValues()
		{
			IOnlineApplication iOnlineAppliction = APEnvironment.OnlineMgr.GetApplication(_appGuid);
			if (iOnlineAppliction != null && iOnlineAppliction.IsLoggedIn && this._ovrControls["__PRF_RESET"] != null)
				try
				{
					_ovrControls["__PRF_RESET"].PreparedValue = true;
					iOnlineAppliction.WriteVariables(new IOnlineVarRef[] {_ovrControls["__PRF_RESET"]} );
				}
				catch(Exception)
				{}

			// The local counts are cleared even when the application is offline or the write
			// fails.
			foreach (ProfilingInfoNode pin in _covered.Values)
				pin.StatementsNotReached = 0;
		}

		/// <summary>
		/// Checks if code measuring is active.
		/// </summary>
		/// <returns>True, if code measuring is active.</returns>
		public bool IsRunning()
		{
			bool ret = false;
			// Running is read from the live __PRF_ON value. It is false when there is no watch or
			// the value is not valid.
			if (this._ovrControls["__PRF_ON"] != null && this._ovrControls["__PRF_ON"].State == VarRefState.Ok)
				try
				{
					ret = (bool)this._ovrControls["__PRF_ON"].Value;
				}
				catch{}
			return ret;
		}
		/// <summary>
		/// Checks if the application is running in the online mode.
		/// </summary>
		/// <returns>True, if the application is online, false otherwise.</returns>
		public bool IsOnline()
		{
			IOnlineApplication iOnlineAppliction = APEnvironment.OnlineMgr.GetApplication(_appGuid);
			return iOnlineAppliction != null && iOnlineAppliction.IsLoggedIn;
		}


		protected virtual void OnCalltreeChanged(EventArgs e)
		{
			if(CalltreeChanged != null)
			{
				CalltreeChanged(this, e);
			}
		}

		protected virtual void OnControlWatchesChanged(EventArgs e)
		{
			if(ControlWatchesChanged != null)
			{
				ControlWatchesChanged(this, e);
			}
		}

		private NodeDictionary _covered = new NodeDictionary();
		private NodeDictionary _nodes = new NodeDictionary();
		private ProfilingInfoNodeList _calltree = new ProfilingInfoNodeList();
		private OnlineVarDictionary _ovr = new OnlineVarDictionary();
		private OnlineCtrlVarDictionary _ovrControls = new OnlineCtrlVarDictionary();
		private string[] _watches = {"__PRF_RESET", "__PRF_ON"};
		private Guid _appGuid;
		private Guid _currentTaskGuid = Guid.Empty;
		private int _projectHandle;
		private static IMessageCategory _messageCategory;
		long _timestampApp = 0, _timestampPool = 0;
	}

	class ProfilingMessage : IMessage
	{
		public ProfilingMessage(Severity severity, string stText, Guid POUobject, long position)
		{
			_severity = severity;
			_stText = stText;
			_pouObject = POUobject;
			_position = position;
		}

		public long Position
		{
			get	{ return _position; }
		}

		public Severity Severity
		{
			get	{ return _severity; }
		}

		public Guid ObjectGuid
		{
			get	{ return _pouObject; }
		}

		public short PositionOffset
		{
			get	{ return 0; }
		}

		public short Length
		{
			get	{ return 0; }
		}

		public string Text
		{
			get	{ return _stText; }
		}

		public int ProjectHandle
		{
			get
			{
				// Messages always report the primary project, whatever project handle the profiler
				// was built with.
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
		}
		
		Severity _severity;
		string _stText;
		Guid _pouObject;
		long _position;
	}

	[TypeGuid("{4F1C23AB-6BAD-4ac7-B0FD-4359EDAD92F3}")]
	public class ProfilingMessageCategory : IMessageCategory
	{
		public Icon Icon
		{
			get	{	return null;	}
		}

		public string Text
		{
			get	{ return APEnvironment.Engine.ResourceManager.GetString (typeof(Strings), "ProfilingMessageCategory"); }
		}
	}
}
