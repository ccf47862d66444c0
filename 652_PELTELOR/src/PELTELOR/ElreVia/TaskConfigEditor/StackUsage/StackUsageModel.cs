/*
 * Builds and queries a tree table of stack consumption per task. Refill replaces all root nodes
 * with one task root per input item, whose children follow the task's stack usage entries in
 * order, each carrying the running total of stack sizes so far. A run of consecutive
 * hidden-signature entries becomes one grouped node. SetTreeTableView must be called before Clear
 * or Refill, because both use the view and the column-width handler it creates. StackUsageNode
 * supplies the cell values and flags an overflow, and the lookup methods find nodes by task name
 * and child index for test automation.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TaskConfigEditor.VariableUsage.TestAutomation;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System;


namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{

	/// <summary>
	/// Model of the stack usage table.
	/// </summary>
	public class StackUsageModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Handle identifying as invalid project
		/// </summary>
		public const int INVALID_PROJECT_HANDLE = -1;

		/// <summary>
		/// Owning view, set by SetTreeTableView; it stays null until then, so Clear and Refill
		/// would throw.
		/// </summary>
		private TreeTableView _ttv;
		private ColumnWidthHandler _columnWidthHandler;

		#region constructors
		/// <summary>
		/// Creates the model for the stack usage view.
		/// </summary>
		internal StackUsageModel()
		{
			// Column 0 shows the callee as icon plus label and column 1 the stack size;
			// StackUsageNode.GetValue returns values in this column order.
			UnderlyingModel.AddColumn(Resources.Callee, HorizontalAlignment.Left, new CallStackIconLabelViewRenderer(), IconTextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.StackSize, HorizontalAlignment.Right, StackUsageTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Sets the owning <see cref="TreeTableView"/>.
		/// </summary>
		/// <param name="owningTreeTableView">The owning <see cref="TreeTableView"/>.</param>
		public void SetTreeTableView(TreeTableView owningTreeTableView)
		{
			this._ttv = owningTreeTableView;
			_columnWidthHandler = new ColumnWidthHandler(owningTreeTableView);
		}

		#endregion

		#region public methods
		/// <summary>
		/// Clear the table
		/// </summary>
		public void Clear()
		{
			// BeginUpdate and SuspendLayout are undone in finally, so a failure while clearing
			// does not leave the view frozen.
			try
			{
				_ttv.BeginUpdate();
				_ttv.SuspendLayout();
				UnderlyingModel.ClearRootNodes();
			}
			finally
			{
				_ttv.ResumeLayout();
				_ttv.EndUpdate();
			}
		}

		/// <summary>
		/// Refills the table from the stack usages per task.
		/// </summary>
		internal void Refill(IEnumerable<StackUsagePerTask> stackUsagesPerTask)
		{
			// Current widths are saved and then reset, and the finally block restores the saved
			// widths, so rebuilding the rows does not change the user's column layout.
			_columnWidthHandler.SaveColumnWidths();
			_columnWidthHandler.InitColumnWidths();
			try
			{
				_ttv.BeginUpdate();
				_ttv.SuspendLayout();
				UnderlyingModel.ClearRootNodes();
				// A null input leaves the table empty with no hint row, while an empty sequence
				// adds the hint row below.
				if (stackUsagesPerTask != null)
				{
					foreach (StackUsagePerTask eachStackUsagePerTask in stackUsagesPerTask)
					{
						TaskRootNode taskRootNode = new TaskRootNode(eachStackUsagePerTask.Task);
						AddStackUsageNodes(eachStackUsagePerTask, taskRootNode);
						UnderlyingModel.AddRootNode(taskRootNode);
					}
					if (UnderlyingModel.Sentinel.ChildCount == 0)
					{
						UnderlyingModel.AddRootNode(new HintRootNode());
					}
				}
			}
			finally
			{
				_columnWidthHandler.RestoreColumnWidths();
				_ttv.ResumeLayout();
				_ttv.EndUpdate();
				// Expanding runs last, after EndUpdate, so every task root opens on the rebuilt
				// rows.
				_ttv.ExpandAll();
			}
		}

		/// <summary>
		/// Trace with A visible 10, B hidden 4, C hidden 6, D visible 8: A gives a node with sum
		/// 10, B and C are collected, and at D (sum 28) a grouped node for B and C with sum 28 is
		/// added, followed by D's node with sum 28. The running sum is increased before each entry
		/// is placed, so a group gets the total that includes the entry that closes it.
		/// </summary>
		private void AddStackUsageNodes(StackUsagePerTask stackUsagePerTask, TaskRootNode rootNode)
		{
			int nCurrentSum = 0;
			bool bPreviousEntryWasHiddenSignatur = false;
			List<IStackUsageEntry> stackUsageEntrysToGroup = new List<IStackUsageEntry>();
			foreach (IStackUsageEntry stackUsageEntry in stackUsagePerTask.StackUsage.Entries)
			{
				nCurrentSum += stackUsageEntry.StackSize;
				if(!bPreviousEntryWasHiddenSignatur && stackUsageEntry.IsHiddenSignature)
				{
					stackUsageEntrysToGroup.Clear();
				}
				if(stackUsageEntry.IsHiddenSignature)
				{
					stackUsageEntrysToGroup.Add(stackUsageEntry);
				}
				else
				{
					if (stackUsageEntrysToGroup.Any())
					{
						rootNode.AddChild(new HiddenOrImplicitStackUsageNode(stackUsagePerTask.StackUsage, stackUsageEntrysToGroup.ToArray(), nCurrentSum));
						stackUsageEntrysToGroup.Clear();
					}
					rootNode.AddChild(new StackUsageNode(stackUsagePerTask.StackUsage, stackUsageEntry, nCurrentSum));
				}
				bPreviousEntryWasHiddenSignatur = stackUsageEntry.IsHiddenSignature;
			}
			// Hidden entries at the end of the list are still added, as one group carrying the
			// task's total.
			if(stackUsageEntrysToGroup.Any())
			{
				rootNode.AddChild(new HiddenOrImplicitStackUsageNode(stackUsagePerTask.StackUsage, stackUsageEntrysToGroup.ToArray(), nCurrentSum));
			}
		}

		/// <summary>
		/// Returns false for a null node, an entry without a source position, or an object that no
		/// longer exists. Otherwise it opens the object in its default editor and selects the
		/// position span, returning true even when no editor view comes back.
		/// </summary>
		internal bool ShowSourcePosition(StackUsageNode node)
		{
			if (node == null)
			{
				return false;
			}
			if (node.CallStackEntry != null && node.CallStackEntry.SourcePosition != null)
			{
				ISourcePosition sourcePosition = node.CallStackEntry.SourcePosition;
				if (!APEnvironment.ObjectMgr.ExistsObject(sourcePosition.ProjectHandle, sourcePosition.ObjectGuid))
				{
					return false;
				}
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(sourcePosition.ProjectHandle, sourcePosition.ObjectGuid);
				Guid editorViewFactoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(metaObjectStub.ObjectType, metaObjectStub.EmbeddedObjectTypes);
				IEditorView editorView = APEnvironment.Engine.Frame.OpenEditorView(metaObjectStub, editorViewFactoryGuid, null);
				if(editorView != null)
				{
					editorView.Select(sourcePosition.Position, (int)sourcePosition.Length);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Throws unless there is exactly one root node.
		/// </summary>
		internal ITreeTableNode GetRootNode()
		{
			if (1 != UnderlyingModel.Sentinel.ChildCount)
			{
				throw new TaskConfigAutotestException(string.Format("StackUsageModel has {0} root node. Expected: 1 root node.", UnderlyingModel.Sentinel.ChildCount));
			}
			return UnderlyingModel.Sentinel.GetChild(0);
		}

		/// <summary>
		/// Matches the task name exactly with ==. Roots that are not TaskRootNode, such as the hint
		/// row, are skipped, and null means no match.
		/// </summary>
		internal TaskRootNode GetRootNode(string stTaskName)
		{
			int nRootChildCount = UnderlyingModel.Sentinel.ChildCount;
			for (int nRootChildIndex = 0; nRootChildIndex < nRootChildCount; nRootChildIndex++)
			{
				TaskRootNode rootNode = UnderlyingModel.Sentinel.GetChild(nRootChildIndex) as TaskRootNode;
				if (rootNode != null && stTaskName == rootNode.TaskName)
				{
					return rootNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when the task is missing, the index is at or past the child count, or the
		/// child at that index is a grouped hidden node and not a StackUsageNode.
		/// </summary>
		internal StackUsageNode GetStackUsageChildNode(string stTaskName, int nChildIndex)
		{
			TaskRootNode taskRootNode = GetRootNode(stTaskName);
			if (taskRootNode == null)
			{
				return null;
			}
			if (nChildIndex < taskRootNode.ChildCount)
			{
				StackUsageNode stackUsageNode = taskRootNode.GetChild(nChildIndex) as StackUsageNode;
				if (stackUsageNode != null)
				{
					return stackUsageNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Mirror of GetStackUsageChildNode that accepts only grouped hidden-entry nodes.
		/// </summary>
		internal HiddenOrImplicitStackUsageNode GetHiddenOrImplicitStackUsageChildNode(string stTaskName, int nChildIndex)
		{
			TaskRootNode taskRootNode = GetRootNode(stTaskName);
			if (taskRootNode == null)
			{
				return null;
			}
			if (nChildIndex < taskRootNode.ChildCount)
			{
				HiddenOrImplicitStackUsageNode hiddenOrImplicitStackUsageNode = taskRootNode.GetChild(nChildIndex) as HiddenOrImplicitStackUsageNode;
				if (hiddenOrImplicitStackUsageNode != null)
				{
					return hiddenOrImplicitStackUsageNode;
				}
			}
			return null;
		}


		#endregion
	}

	public class StackUsageNode : AbstractStackUsageNode
	{
		internal IStackUsage StackUsage { get; private set; }
		public IStackUsageEntry CallStackEntry { get; private set; }
		/// <summary>
		/// Running total of stack sizes up to and including this entry, as passed in by
		/// AddStackUsageNodes.
		/// </summary>
		private int CurrentStackConsumption { get; set; }

		public StackUsageNode(IStackUsage stackUsage, IStackUsageEntry callStackEntry, int nCurrentStackConsumption)
		{
			this.StackUsage = stackUsage;
			this.CallStackEntry = callStackEntry;
			this.CurrentStackConsumption = nCurrentStackConsumption;
		}

		/// <summary>
		/// A maximum of 0 disables the check. With a maximum of 100, a running total of 120 is an
		/// overflow and 100 is not.
		/// </summary>
		internal bool IsStackOverflow
		{
			get
			{
				return this.StackUsage.MaxStackSize != 0 && CurrentStackConsumption > this.StackUsage.MaxStackSize;
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					Bitmap bitmap = null;
					bool bIsHiddenSignature = false;
					// Hidden signatures get no icon, and the flag is passed on to the cell
					// renderer.
					if (CallStackEntry.IsHiddenSignature)
					{
						bIsHiddenSignature = true;
						bitmap = null;
					}
					else
					{
						Icon icon = GetSignatureIcon(CallStackEntry.SignCalled);
						if (icon != null)
						{
							bitmap = icon.ToBitmap();
						}
					}
					return new CallStackIconLabelTreeTableViewCellData(bitmap, GetDisplayName(CallStackEntry, StackUsage), bIsHiddenSignature);
				case 1:
					// For example, 12345 shows as "12,345" under an English culture.
					return CallStackEntry.StackSize.ToString("N0"); // KB 45246 Use decimal point according to local, but don't show any decimal places, because contents is an integer in any case!
				default:
					return string.Empty;
			}
		}

		internal override int GetStackSize()
		{
			return CallStackEntry.StackSize;
		}

		internal override int GetMaxStackSize()
		{
			return StackUsage.MaxStackSize;
		}

		/// <summary>
		/// Finds the icon through the object manager. The handle is the primary project's unless
		/// the signature has a LibraryPath that matches a loaded project's Id, ignoring case. It
		/// returns null when the object does not exist, and any exception is swallowed and also
		/// gives null.
		/// </summary>
		private Icon GetSignatureIcon(ISignature sign)
		{
			try
			{
				if (sign.Name == IdentifierConstants.MainSignatureName)
				{
					// KB 51329 When sign is the Main signature call, we construct a signature for the
					// icon by looking for the corresponding POU.
					sign = StackUsage.Scope[sign.ParentSignatureId];
				}
				int nProjectHandle = PrimaryProjectHandle; // default
				if (!string.IsNullOrEmpty(sign.LibraryPath))
				{
					IProject project = GetProjectByLibraryId(sign.LibraryPath);
					if (project != null)
					{
						nProjectHandle = project.Handle;
					}
				}

				Guid objectGuid = sign.ObjectGuid;

				if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
				{
					return null;
				}
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Icon icon = APEnvironment.Engine.Frame.GetIconForObject(metaObjectStub, false);
				// The second call, with true, runs only when the first one gives no icon.
				if (icon == null)
				{
					icon = APEnvironment.Engine.Frame.GetIconForObject(metaObjectStub, true);
				}
				return icon;
			}
			catch
			{
			}
			return null;
		}

		private static int PrimaryProjectHandle
		{
			get
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				// Gives -1 when no primary project is open, so ExistsObject is then queried with
				// that handle.
				return (primaryProject != null) ? primaryProject.Handle : StackUsageModel.INVALID_PROJECT_HANDLE;
			}
		}

		private static IProject GetProjectByLibraryId(string stLibraryId)
		{
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (string.Compare(project.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return project;
				}
			}
			return null;
		}
	}
}
