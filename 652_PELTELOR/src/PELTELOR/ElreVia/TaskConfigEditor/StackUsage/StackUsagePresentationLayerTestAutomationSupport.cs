/*
 * Exposes the stack usage window to test automation as queries plus one navigation action, reading
 * values from the window's text boxes and from its current table model. Child entries are found by
 * task name and child index: first as a regular stack usage node, then as a hidden-or-implicit
 * group node. Every lookup reads TableModel afresh, so results follow the latest model. A missing
 * model or entry gives null or false, except in IsTableEmpty, which throws.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.TaskConfig.StackUsage;
	using PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation;

	public class StackUsagePresentationLayerTestAutomationSupport : IStackUsagePresentationLayerTestAutomationSupport
	{
		/// <summary>
		/// Window whose controls and table model every query reads; it is set once by the internal
		/// constructor.
		/// </summary>
		private readonly StackUsageWindow _stackUsageWindow;

		internal StackUsagePresentationLayerTestAutomationSupport(StackUsageWindow stackUsageWindow)
		{
			_stackUsageWindow = stackUsageWindow;
		}

		public bool IsEnabled(EEditorPosition eEditorPosition)
		{
			return _stackUsageWindow.IsEnabled(eEditorPosition);
		}

		/// <summary>
		/// The window has no separate flag for this here; a stack size that differs from the
		/// default is shown with a bold font, so the font weight is the answer.
		/// </summary>
		public bool IsStackSizeDifferentToDefault()
		{
			bool bIsBold = _stackUsageWindow.StackSizeTextBox.Font.Bold;
			return bIsBold;
		}

		/// <summary>
		/// Returns true only when the root is a hint node, the placeholder shown instead of task
		/// rows. It never returns false: a missing model or any other root throws, so a test
		/// expecting an empty table fails loudly.
		/// </summary>
		public bool IsTableEmpty()
		{
			StackUsageModel model = _stackUsageWindow.TableModel;
			if (model == null)
			{
				throw new TaskConfigAutotestException("Unable to get StackUsageModel");
			}
			if (model.GetRootNode() is HintRootNode)
			{
				return true;
			}
			throw new TaskConfigAutotestException("Unexpected root node");
		}

		/// <summary>
		/// Tries the regular node first, then the group node at the same task and index, and
		/// returns null when neither exists; both paths read the label in column 0.
		/// </summary>
		public string GetChildName(string stTaskName, int nChildIndex)
		{
			StackUsageNode childNode = this.GetStackUsageChildNode(stTaskName, nChildIndex);
			if (childNode != null)
			{
				// 'real' call stack entry has got a node instance of StackUsageNode
				return GetNameOfHiddenImplicitNode(childNode);
			}

			HiddenOrImplicitStackUsageNode pouChildNode = this.GetHiddenOrImplicitStackUsageChildNode(stTaskName, nChildIndex);
			return GetNameOfHiddenImplicitNode(pouChildNode);
		}

		/// <summary>
		/// Null when the node is null or its first cell is not call stack icon/label data.
		/// </summary>
		private static string GetNameOfHiddenImplicitNode(ITreeTableNode node)
		{
			if (node == null)
			{
				return null;
			}

			CallStackIconLabelTreeTableViewCellData cellValue = node.GetValue(0) as CallStackIconLabelTreeTableViewCellData;
			return cellValue?.Label.ToString();
		}

		public string GetEstimatedStackSizeForExternalCalls()
		{
			string stText = _stackUsageWindow.StackSizeExternalCallsTextBox.Text;
			return stText;
		}

		public string GetStackSize()
		{
			string stText = _stackUsageWindow.StackSizeTextBox.Text;
			return stText;
		}

		public string GetStackSize(string stTaskName, int nChildIndex)
		{
			// count of call stack entries differ between task. there are POUs USED by several tasks
			// so we find the entry by task name and child index. child index is last read from GetChildCount() call
			StackUsageNode childNode = this.GetStackUsageChildNode(stTaskName, nChildIndex);
			if (childNode != null)
			{
				// 'real' call stack entry has got a node instance of StackUsageNode
				string value = childNode.GetValue(StackUsageNode.COLIDX_STACKSIZE) as string;
				return value;
			}

			// Fallback: the index may address a hidden-or-implicit group, whose stack size column
			// holds the sum of its entries.
			HiddenOrImplicitStackUsageNode pouChildNode = this.GetHiddenOrImplicitStackUsageChildNode(stTaskName, nChildIndex);
			return GetStackSizeOfHiddenImplicitNode(pouChildNode);
		}

		private static string GetStackSizeOfHiddenImplicitNode(ITreeTableNode node)
		{
			if (node == null)
			{
				return null;
			}

			string value = node.GetValue(StackUsageNode.COLIDX_STACKSIZE) as string;
			return value;
		}

		/// <summary>
		/// Task-level total as formatted by the root node, which sums its children; null when the
		/// model or the task is missing.
		/// </summary>
		public string GetStackSize(string stTaskName)
		{
			TaskRootNode rootNode = this.GetRootNode(stTaskName);
			if (rootNode == null)
			{
				return null;
			}

			string value = rootNode.GetValue(StackUsageNode.COLIDX_STACKSIZE) as string;
			return value;

		}

		public bool HasStackOverflow(string stTaskName, int nChildIndex)
		{
			StackUsageNode childNode = this.GetStackUsageChildNode(stTaskName, nChildIndex);
			if (childNode != null)
			{
				return childNode.IsStackOverflow;
			}

			// No matching node of either kind means no overflow is reported.
			HiddenOrImplicitStackUsageNode pouChildNode = this.GetHiddenOrImplicitStackUsageChildNode(stTaskName, nChildIndex);
			return pouChildNode != null && pouChildNode.IsStackOverflow;
		}

		public bool HasStackOverflow(string stTaskName)
		{
			TaskRootNode rootNode = this.GetRootNode(stTaskName);
			if (rootNode == null)
			{
				return false;
			}

			bool bHasStackOverflow = rootNode.HasStackOverflow();
			return bHasStackOverflow;
		}

		/// <summary>
		/// Only regular entries have a source position. The matching view node is wrapped in a
		/// mouse event at the origin and passed to the window's own handler, so the same jump runs
		/// as on a user click.
		/// </summary>
		public bool ShowSourcePosition(string stTaskName, int nChildIndex)
		{
			StackUsageNode childNode = this.GetStackUsageChildNode(stTaskName, nChildIndex);
			if (childNode == null)
			{
				// may be an entry for a hidden POU or an implicit instance => there is no source position in source code
				// ==> no-op
				return false;
			}

			var treeViewNode = _stackUsageWindow.TreeTableView.GetViewNode(childNode);
			// The model node may exist without a view node, for example while its task row is
			// collapsed; then nothing is shown.
			if (treeViewNode == null)
			{
				return false;
			}

			TreeTableViewMouseEventArgs e = new TreeTableViewMouseEventArgs(treeViewNode, new System.Drawing.Point(0, 0));
			return _stackUsageWindow.ShowSourcePosition(e);
		}

		private TaskRootNode GetRootNode(string stTaskName)
		{
			StackUsageModel model = _stackUsageWindow.TableModel;
			if (model == null)
			{
				return null;
			}

			TaskRootNode rootNode = model.GetRootNode(stTaskName);
			return rootNode;
		}

		/// <summary>
		/// The three lookup helpers share one guard: with no model loaded they return null instead
		/// of throwing, which callers turn into null or false results.
		/// </summary>
		private StackUsageNode GetStackUsageChildNode(string stTaskName, int nChildIndex)
		{
			StackUsageModel model = _stackUsageWindow.TableModel;
			if (model == null)
			{
				return null;
			}

			StackUsageNode node = model.GetStackUsageChildNode(stTaskName, nChildIndex);
			return node;
		}

		private HiddenOrImplicitStackUsageNode GetHiddenOrImplicitStackUsageChildNode(string stTaskName, int nChildIndex)
		{
			StackUsageModel model = _stackUsageWindow.TableModel;
			if (model == null)
			{
				return null;
			}

			HiddenOrImplicitStackUsageNode node = model.GetHiddenOrImplicitStackUsageChildNode(stTaskName, nChildIndex);
			return node;
		}
	}
}
