/*
 * Holds the rows of a call-tree table and drives how they are filled, navigated and printed. A
 * search string or a set of signature/variable pairs becomes a caption and an entry in the
 * "CallTree_POUs" recent-list cache, then goes to a CallTreeConstructionAgent. When the agent
 * raises Done, its root nodes are marshalled onto the view control's thread and replace the
 * current roots. Cancelled or a primary-project switch clears them instead. Selection helpers map
 * view rows to CallTreeNode models and their cross-reference nodes, which feed source navigation,
 * re-rooting and the node sequence that CallTreePainter prints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.CrossReferenceView
{
   /// <summary>
   /// Model to display the call tree in a TreeTableView.
   /// </summary>
   internal class CallTreeModel : DefaultTreeTableModel, IPrintableObject
   {
      private TreeTableView _treeTableView;
      private CallTreeView _callTreeView;
      private string _caption;
      private CallTreeConstructionAgent _constructionAgent;

      public CallTreeModel(TreeTableView treeTableView, CallTreeView callTreeView)
      {
         if (treeTableView == null) throw new ArgumentNullException("treeTableView");
         if (callTreeView == null) throw new ArgumentNullException("callTreeView");
         _treeTableView = treeTableView;
         _callTreeView = callTreeView;
         // Column i of this model matches Common.CallTree_Columns[i], and AdjustColumnWidths and
         // the printer walk the same array by index.
         for (int i = 0; i < Common.CallTree_Columns.Length; i++)
         {
            AddColumn(Common.CallTree_Columns[i], HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
         }
         // Any switch of the primary project empties the tree, so rows never point into the
         // previous project.
         APEnvironment.Engine.Projects.PrimaryProjectSwitched += (p1, p2) => Clear();
         _constructionAgent = new CallTreeConstructionAgent();
         // The model's own handlers are attached before anyone can subscribe through the
         // forwarding events below, so they run first when the agent raises Cancelled or Done.
         _constructionAgent.Cancelled += OnCancel;
         _constructionAgent.Done += OnConstructionDone;
      }

      private void OnCancel()
      {
         Clear();
      }

      private void OnConstructionDone()
      {
         ITreeTableNode[] rootNodes = _constructionAgent.RootNodes.ToArray();
         UpdateRootNodes(rootNodes);
      }

      /// <summary>
      /// Subscriptions go straight to the agent, so outside listeners get the same notifications
      /// without this class storing any handlers.
      /// </summary>
      public event Cancelled Cancelled
      {
         add { _constructionAgent.Cancelled += value; }
         remove { _constructionAgent.Cancelled -= value; }
      }

      public event ConstructionDone ConstructionDone
      {
         add { _constructionAgent.Done += value; }
         remove { _constructionAgent.Done -= value; }
      }

      internal bool ItemsFound()
      {
         // Only expanded, visible rows count, so this is true as soon as at least one root row
         // exists.
         return _treeTableView.VisibleRowCount > 0;
      }

      internal void UpdateCallTree(string searchString)
      {
         // Callers must pass a non-null string, because Trim runs before the emptiness check;
         // whitespace-only input trims to empty and reaches the Clear branch.
         searchString = searchString.Trim();
         // The caption is set before the empty check, so after clearing it still reflects the
         // empty search.
         _caption = string.Format(Strings.PrintPOUCaptionString, searchString);
         //if searchstring is null clear the view
         if (string.IsNullOrEmpty(searchString))
         {
            Clear();
            return;
         }
         if (!string.IsNullOrEmpty(searchString))
         {
            AddPOUToLRU(searchString);
         }
         // No rows are filled here; they appear only when the agent raises Done, which
         // OnConstructionDone handles.
         _constructionAgent.SetRootsForCallTree(searchString);
      }

      internal void UpdateCallTreeForSymbols(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
      {
         SetCaption(symbols);
         _constructionAgent.SetRootsForCallTree(symbols);
      }

      /// <summary>
      /// Builds the caption and the recent-list entry from the first tuple only. For example,
      /// signature "__getSpeed" with variable "Speed" becomes caption "Speed" with no variable, and
      /// is then handled as a POU.
      /// </summary>
      private void SetCaption(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
      {
         string caption = string.Empty;
         string variable = string.Empty;

         // An empty sequence makes First throw, and the branch below calls First again outside
         // this null check, so callers must pass a non-empty sequence.
         if (symbols != null && symbols.First() != null)
         {
            Tuple<ISignature6, IVariable4> symbol = symbols.First();
            caption = symbol.Item1 != null ? symbol.Item1.OrgName : string.Empty;
            variable = symbol.Item2 != null ? symbol.Item2.OrgName : string.Empty;

            //If a variable or function is called from the Sourcecode a hidden Signature of the POU is created. We also get information about Properties, thus a call to __get and __set is recorded. Fix this here.
            if (caption.Equals("__get" + variable, StringComparison.OrdinalIgnoreCase) || caption.Equals("__set" + variable, StringComparison.OrdinalIgnoreCase))
            {
               caption = variable;
               variable = string.Empty;
            }
         }

         // Treated as a POU when no variable is left or the variable has the same name as the
         // signature.
         if (String.IsNullOrEmpty(variable) || variable == caption)
         {
            ISignature6 sig = symbols.First().Item1;
            // For a method, the parent is resolved through its precompile parent id, so method
            // "Start" under "FB_Motor" gives "FB_Motor.Start". If no parent is found, neither
            // _caption nor the recent list changes.
            if (sig != null && sig.POUType == Operator.Method)
            {
               ISignature parentSignature = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(sig.PrecompileParentId);

               if (parentSignature != null)
               {
                  _caption = string.Format(Strings.PrintCaptionInteractivePOU, parentSignature.OrgName + "." + caption);
                  AddPOUToLRU(string.Format("{0}.{1}", parentSignature.OrgName, caption));
               }
            }
            else if (sig != null && sig.POUType == Operator.PropertyGet)
            {
               IPreCompileContext pctx = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sig);
               // A property getter finds its parent through ParentObjectGuid instead, again
               // producing "Parent.Property".
               ISignature parentSignature = APEnvironment.LanguageModelMgr.FindSignature(sig.ParentObjectGuid, out pctx);

               if (parentSignature != null)
               {
                  _caption = string.Format(Strings.PrintCaptionInteractivePOU, parentSignature.OrgName + "." + caption);
                  AddPOUToLRU(string.Format("{0}.{1}", parentSignature.OrgName, caption));
               }
            }
            else if (sig != null && sig.LibraryPath != string.Empty)
            {
               string tmpPath = sig.LibraryPath;
               // Keeps only the part of the library path before the first comma; if there is no
               // comma, the whole path is kept.
               int commaIndex = tmpPath.IndexOf(',');
               if (commaIndex >= 0)
                  tmpPath = tmpPath.Substring(0, commaIndex);
               caption = string.Format("{0}.{1}", tmpPath.ToUpperInvariant(), caption);
               _caption = string.Format(Strings.PrintCaptionInteractivePOU, caption);
               AddPOUToLRU(caption);
            }
            else
            {
               _caption = string.Format(Strings.PrintCaptionInteractivePOU, caption);
               AddPOUToLRU(caption);
            }
         }
         else
         {
            // The caption takes the variable first and then the POU, while the recent-list key is
            // "POU.Variable".
            _caption = string.Format(Strings.PrintCaptionInteractiveVarInPOU, variable, caption);
            AddPOUToLRU(string.Format("{0}.{1}", caption, variable));
         }
      }

      private void Clear()
      {
         ClearRootNodes();
      }

      private void SetRootNodes(ITreeTableNode[] nodes)
      {
         // Clearing first makes repeated Done events replace the roots instead of appending to
         // them.
         ClearRootNodes();

         foreach (ITreeTableNode node in nodes)
         {
            AddRootNode(node);
         }
      }

      private void UpdateRootNodes(ITreeTableNode[] rootNodes)
      {
         // Control.Invoke needs a window handle, so results that arrive before the view exists are
         // dropped.
         if (!_callTreeView.Control.IsHandleCreated)
            return;

         // An empty result leaves the previous roots in place rather than clearing them.
         if (rootNodes == null || rootNodes.Count() < 1)
            return;

         // Invoke blocks the caller until the roots are set on the UI thread; DoEvents then
         // processes pending messages so the new rows are painted.
         _callTreeView.Control.Invoke(new Action(() => { SetRootNodes(rootNodes); Application.DoEvents(); }));
      }

      private static void AddPOUToLRU(string pou)
      {
         var POUCollection = OptionsHelper.GetLRUCache("CallTree_POUs");
         string storedValue;
         // A key is added only if it is missing, but the cache is written back on every call.
         if (!POUCollection.TryGetValue(pou, out storedValue))
         {
            POUCollection.Add(pou, pou);
         }
         OptionsHelper.UpdateLRUCache("CallTree_POUs", POUCollection);
      }

      internal static List<string> GetRecentPOUs()
      {
         var allPOU = OptionsHelper.GetLRUCache("CallTree_POUs").Keys;
         if (allPOU == null || allPOU.Count < 1)
            return new List<string>(0);

         return allPOU.ToList();
      }

      private TreeTableViewNode GetSelectedTreeTableViewNode()
      {
         // Returns null when no rows are visible. If nothing is selected, the first visible row is
         // selected as a side effect and returned.
         if (_treeTableView.SelectedNodes == null || _treeTableView.VisibleRowCount < 1)
            return null;

         TreeTableViewNode node;
         if (_treeTableView.SelectedNodes.Count == 0)
         {
            node = _treeTableView.GetNodeAtRow(0);
            SelectNode(node);
         }
         else
            node = _treeTableView.SelectedNodes[0];

         return node;
      }

      private CallTreeNode GetSelectedModelNode()
      {
         TreeTableViewNode node = GetSelectedTreeTableViewNode();
         if (node == null)
            return null;

         return _treeTableView.GetModelNode(node) as CallTreeNode;
      }

      private ICrossReferenceNode GetSelectedNode()
      {
         CallTreeNode node = GetSelectedModelNode();
         if (node == null)
            return null;

         return node.Node;
      }

      private void SelectNode(TreeTableViewNode node)
      {
         foreach (TreeTableViewNode ttvNode in _treeTableView.SelectedNodes)
            ttvNode.Selected = false;
         node.Selected = true;
      }

      /// <summary>
      /// Moves the selection one visible row and wraps around. With three rows, going forward from
      /// row 2 lands on row 0, and going backward from row 0 lands on row 2. The source position of
      /// the new row is then opened.
      /// </summary>
      internal void ShowNext(bool reverse)
      {
         if (_treeTableView.VisibleRowCount < 1)
            return;

         TreeTableViewNode node = GetSelectedTreeTableViewNode();

         if (node == null)
            node = reverse ? _treeTableView.GetNodeAtRow(0) : _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);

         TreeTableViewNode next = null;

         if (reverse)
         {
            next = node.PrevVisibleNode;
            if (next == null)
            {
               next = _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);
               Debug.Assert(next != null);
            }
         }
         else
         {
            next = node.NextVisibleNode;
            if (next == null)
            {
               next = _treeTableView.GetNodeAtRow(0);
               Debug.Assert(next != null);
            }
         }

         SelectNode(next);
         next.EnsureVisible(0);
         ShowSourceCodePosition();
      }

      internal void ShowSourceCodePosition()
      {
         // Stops silently at the first missing piece: node, access info, position, object, stub or
         // editor view.
         ICrossReferenceNode node = GetSelectedNode();
         if (node == null)
            return;
         if (node.AccessInfo == null)
            return;
         ISourcePosition position = node.AccessInfo.Position;
         if (position == null)
            return;

         int proj = position.ProjectHandle;

         // Precompile nodes point to the object through their MessageGuid; all other nodes use
         // ObjectGuid.
         Guid mGuid = node is IPrecompileCrossReferenceNode ? (node as IPrecompileCrossReferenceNode).MessageGuid : node.ObjectGuid;

         if (!APEnvironment.ObjectMgr.ExistsObject(proj, mGuid))
            return;
         IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(proj, mGuid);
         if (stub == null)
            return;                 

         // The editor is the default view factory for the object's type and its embedded types.
         Guid viewguid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes);
         var view = APEnvironment.Engine.Frame.OpenEditorView(stub, viewguid, null);
         if (view == null)
            return;

         view.Select(position.PositionCombination, (int)position.Length);
         // Reached only after the editor has selected the range.
         Common.RecordCurrentSelectionForAutoUpdate();
      }

      internal void SetAsNewRoot()
      {
         CallTreeNode node = GetSelectedModelNode();
         if (node == null)
            return;

         // Don't do anything if root is selected.
         if (node.IsRootNode)
            return;

         Tuple<ISignature6, IVariable4>[] symbols = null;
         // A caller row re-roots on the calling node's signature with no variable. Other rows use
         // the identifier's signature and variable, so SetCaption may produce "POU.Variable".
         if (node.IsCaller)
            symbols = new Tuple<ISignature6, IVariable4>[] { new Tuple<ISignature6, IVariable4>(node.Node.Signature as ISignature6, null) };
         else
            symbols = new Tuple<ISignature6, IVariable4>[] { new Tuple<ISignature6, IVariable4>(node.Node.IdentifierInfo.Signature as ISignature6, node.Node.IdentifierInfo.Variable as IVariable4) };

         if (symbols != null)
            UpdateCallTreeForSymbols(symbols);
      }

      internal void AdjustColumnWidths()
      {
         if (_treeTableView.VisibleRowCount < 1)
            return;

         // Widths are recomputed only when at least one row is visible.
         for (int i = 0; i < Common.CallTree_Columns.Count(); i++)
            _treeTableView.AdjustColumnWidth(i, true);
      }

      internal void ExpandNextChildLevel(TreeTableViewNode ttvNode)
      {
         if (ttvNode != null)
         {
            // The wait cursor is shown only while the agent evaluates the next child level of the
            // model node behind this row.
            _treeTableView.Cursor = Cursors.WaitCursor;
            _constructionAgent.EvaluateNextChildLevel(_treeTableView.GetModelNode(ttvNode) as CallTreeNode);
            _treeTableView.Cursor = Cursors.Default;
         }
      }

      internal void UpdateTableView()
      {
         AdjustColumnWidths();
      }

      public string Caption
      {
         get { return _caption; }
      }

      public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
      {
         // The painter takes its node list when it is created, so later changes to the tree do not
         // reach that print job.
         return new CallTreePainter(this, bSelectionOnly, _treeTableView.Font, new SolidBrush(Color.Black));
      }

      public bool AllowSelection()
      {
         return true;
      }

      /// <summary>
      /// Depth-first, pre-order walk over model children. It also descends into unselected
      /// children, so a selected grandchild under an unselected child is still returned.
      /// </summary>
      IEnumerable<CallTreeNode> GetSelectedSubNodes(CallTreeNode parent)
      {
         for (int i = 0; i < parent.ChildCount; i++)
         {
            CallTreeNode child = parent.GetChild(i) as CallTreeNode;
            if (_treeTableView.GetViewNode(child).Selected)
               yield return child;
            if (child.HasChildren)
               foreach (CallTreeNode sub in GetSelectedSubNodes(child))
                  yield return sub;
         }
      }

      public IEnumerable<CallTreeNode> GetNodes(bool selectedOnly)
      {
         if (!selectedOnly)
         {
            // Without a selection filter, yields the model node of each row index up to
            // GetNodeCount(true), in row order.
            for (int i = 0; i < _treeTableView.GetNodeCount(true); i++)
            {
               TreeTableViewNode vNode = _treeTableView.GetNodeAtRow(i);
               yield return _treeTableView.GetModelNode(vNode) as CallTreeNode;
            }
         }
         else
         {
            // Selected root rows plus their selected descendants, depth-first.
            for (int i = 0; i < _treeTableView.GetNodeCount(false); i++)
            {
               // Top-level view nodes: a selected root is yielded before its selected descendants.
               TreeTableViewNode vNode = _treeTableView.Nodes[i];
               if (vNode.Selected)
                  yield return _treeTableView.GetModelNode(vNode) as CallTreeNode;
               foreach (CallTreeNode sub in GetSelectedSubNodes(_treeTableView.GetModelNode(vNode) as CallTreeNode))
                  yield return sub;
            }
         }
      }
   }
}
