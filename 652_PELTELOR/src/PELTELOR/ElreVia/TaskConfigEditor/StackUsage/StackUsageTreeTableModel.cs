/*
 * Builds the read-only tree-table model for the stack usage view: each task is a root node whose
 * children are leaf nodes, either for single call stack entries or for a group of hidden or
 * implicit entries. A root node sums its children's stack sizes for the stack size column and
 * compares that sum with the maximum taken from its first child to flag overflow. Cell values are
 * computed on every GetValue call, and SetValue and SwapChildren throw. Two renderers style the
 * rows from these nodes: bold for rows with children, red for overflow, and, for call stack cells,
 * italic and gray for hidden entries.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.StackUsage
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Text;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Utilities;
	using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.TaskConfig.StackUsage;

	/// <summary>
	/// common base node for ITreeTableNode implementations
	/// </summary>
	public abstract class AbstractStackUsageNode : ITreeTableNode
	{
		/// <summary>
		/// Marks a signature without a parent in GetSignatureName; it is also returned by GetIndex
		/// as the not-found result.
		/// </summary>
		private const int INVALID_SIGNATURE_ID = -1;
		/// <summary>
		/// Column indices shared by nodes, renderers and test support: 0 holds the callee label, 1
		/// the formatted stack size.
		/// </summary>
		internal const int COLIDX_CALLEE = 0;
		internal const int COLIDX_STACKSIZE = 1;

		public abstract object GetValue(int nColumnIndex);

		// answer stack consumption for this call stack entry
		internal abstract int GetStackSize();

		internal abstract int GetMaxStackSize();
		
		protected AbstractStackUsageNode()
		{
		}

		#region ITreeTableNode implementation

		/// <summary>
		/// Every derived node is a leaf: it reports no children, and GetChild always throws.
		/// </summary>
		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new NotSupportedException();
		}

		public int GetIndex(ITreeTableNode node)
		{
			return INVALID_SIGNATURE_ID;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException();
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		#endregion

		public ITreeTableNode Parent
		{
			get;
			set;
		}

		protected string GetDisplayName(IStackUsageEntry CallStackEntry, IStackUsage stackUsage)
		{
			ISignature sign = CallStackEntry.SignImplemented;
			return GetSignatureName(sign, stackUsage);
		}

		/// <summary>
		/// Example: with a parent whose OrgName is "FB" and OrgName "Run", the result is "FB.Run";
		/// an unresolved parent gives "???.Run". A main signature without a parent gives an empty
		/// string. Property signatures append their OrgName without its first five characters.
		/// </summary>
		private string GetSignatureName(ISignature sign, IStackUsage stackUsage)
		{
			string name = string.Empty;
			if (sign.ParentSignatureId != INVALID_SIGNATURE_ID)
			{
				name = "???";
				ISignature parent = stackUsage.Scope[sign.ParentSignatureId];
				if (parent != null)
				{
					name = parent.OrgName;
				}
			}
			if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				if (!string.IsNullOrEmpty(name))
				{
					name += ".";
				}
				name += sign.OrgName.Substring(5);
			}
			else
			{
				if (sign.OrgName != IdentifierConstants.MainSignatureName)
				{
					if (!string.IsNullOrEmpty(name))
					{
						name += ".";
					}
					name += sign.OrgName;
				}
			}
			return name;
		}
	}

	/// <summary>
	/// Carries the hidden flag that the call stack renderer reads to pick italic text and gray
	/// color.
	/// </summary>
	internal class CallStackIconLabelTreeTableViewCellData : IconLabelTreeTableViewCellData
	{
		public bool Hidden { get; private set; }

		public CallStackIconLabelTreeTableViewCellData(Image image, object label, bool bHidden) : base(image, label)
		{
			Hidden = bHidden;
		}
	}

	internal class CallStackIconLabelViewRenderer : IconLabelTreeTableViewRenderer
	{
		public CallStackIconLabelViewRenderer() : base(false)
		{
		}

		/// <summary>
		/// Bold for rows with children is checked first, so it wins over italic for hidden cells.
		/// </summary>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			var m = node.View.GetModelNode(node);

			if (m != null && 0 < m.ChildCount)
			{
				return FontStyle.Bold;
			}

			CallStackIconLabelTreeTableViewCellData iconLabel = node.CellValues[nColumnIndex] as CallStackIconLabelTreeTableViewCellData;
			if (iconLabel != null && iconLabel.Hidden)
			{
				return FontStyle.Italic;
			}

			return base.GetFontStyle(node, nColumnIndex);
		}

		/// <summary>
		/// The overflow red is checked before the hidden gray, so an overflowing entry stays red.
		/// </summary>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			StackUsageNode stackUsageNode = node.View.GetModelNode(node) as StackUsageNode;
			if (stackUsageNode != null && stackUsageNode.IsStackOverflow)
			{
				return new SolidBrush(Color.Red);
			}

			CallStackIconLabelTreeTableViewCellData iconLabel = node.CellValues[nColumnIndex] as CallStackIconLabelTreeTableViewCellData;
			if (iconLabel != null && iconLabel.Hidden)
			{
				return new SolidBrush(Color.Gray);
			}

			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}

	/// <summary>
	/// One row standing for several hidden POUs or implicit instances; its stack size is the sum
	/// over all of its entries.
	/// </summary>
	internal class HiddenOrImplicitStackUsageNode : AbstractStackUsageNode, ITreeTableNode2
	{
		internal IStackUsage StackUsage { get; private set; }
		private IEnumerable<IStackUsageEntry> CallStackEntries { get; set; }
		private int CurrentStackConsumption { get; set; }

		public HiddenOrImplicitStackUsageNode(IStackUsage stackUsage, IEnumerable<IStackUsageEntry> callStackEntries, int nCurrentStackConsumption)
		{
			this.StackUsage = stackUsage;
			CallStackEntries = callStackEntries;
			CurrentStackConsumption = nCurrentStackConsumption;
		}

		/// <summary>
		/// Example: with MaxStackSize 1000, a consumption of 1200 gives true and a consumption of
		/// exactly 1000 gives false.
		/// </summary>
		internal bool IsStackOverflow
		{
			get
			{
				if (this.StackUsage.MaxStackSize < CurrentStackConsumption)
				{
					return true;
				}
				return false;
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_CALLEE:
					{
					// Picks the singular or plural resource by entry count, shows it in angle
					// brackets and marks the cell hidden.
					string pouCount = 1 == CallStackEntries.Count() ? Resources.HiddenImplicitPOU : Resources.HiddenImplicitPOUs;
						return new CallStackIconLabelTreeTableViewCellData(null, $"<{pouCount}>", true);
					}

				case COLIDX_STACKSIZE:
					// N0 uses group separators and no decimals, so a sum of 12345 shows as
					// "12,345" in an English culture.
					return CallStackEntries.Select(x => x.StackSize).Sum().ToString("N0");

				default:
					return string.Empty;
			}
		}

		internal override int GetStackSize()
		{
			return CallStackEntries.Select(x => x.StackSize).Sum();
		}

		internal override int GetMaxStackSize()
		{
			return StackUsage.MaxStackSize;
		}

		#region ITreeTableNode2 implementation
		/// <summary>
		/// Shown only when the application runs with the "debug" switch; it lists one display name
		/// per entry, with a newline before each name except the first.
		/// </summary>
		public string GetToolTipText(int nColumnIndex)
		{
			if (!APEnvironment.Engine.CommandLineManager.HasSwitch("debug"))
			{
				return null;
			}

			StringBuilder builder = new StringBuilder();
			bool bAddNewLine = false;

			foreach (IStackUsageEntry stackUsageEntry in CallStackEntries)
			{
				if (bAddNewLine)
				{
					builder.Append(Environment.NewLine);
				}

				string stEntry = base.GetDisplayName(stackUsageEntry, StackUsage);
				builder.Append(stEntry);

				bAddNewLine = true;
			}

			return builder.ToString();
		}
		#endregion
	}

	internal class StackUsageTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private StackUsageTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{
		}

		/// <summary>
		/// Single shared instance, since the constructor is private.
		/// </summary>
		internal static ITreeTableViewRenderer NormalString { get; } = new StackUsageTreeTableViewRenderer(false);

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			var m = node.View.GetModelNode(node);

			if (m != null && 0 < m.ChildCount)
			{
				return FontStyle.Bold;
			}
			return base.GetFontStyle(node, nColumnIndex);
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			StackUsageNode stackUsageNode = node.View.GetModelNode(node) as StackUsageNode;
			if (stackUsageNode != null && stackUsageNode.IsStackOverflow)
			{
				return new SolidBrush(Color.Red);
			}

			TaskRootNode taskRootNode = node.View.GetModelNode(node) as TaskRootNode;
			// A task row is painted red only in the stack size column when its total exceeds the
			// maximum.
			if ((taskRootNode != null) && (taskRootNode.HasStackOverflow()) && (1 == nColumnIndex))
			{
				return new SolidBrush(Color.Red);
			}

			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}

	/// <summary>
	/// Pairs a task with its stack usage result.
	/// </summary>
	internal class StackUsagePerTask
	{
		internal ITaskObject Task
		{
			get; set;
		}
        internal IStackUsage StackUsage
        {
            get; set;
        }
    }

    internal class TaskRootNode : ITreeTableNode
	{
        private readonly Image _image;
		private readonly string _stTaskName;
		private readonly List<AbstractStackUsageNode> _lstChildren = new List<AbstractStackUsageNode>();
        /// <summary>
        /// The icon is optional; without one _image stays null and the row shows only the name.
        /// </summary>
        internal TaskRootNode(ITaskObject task)
		{
			var m = APEnvironment.ObjectMgr.GetMetaObjectStub(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid);
			
			Icon icon = APEnvironment.Engine.Frame.GetIconForObject(m, false);
			if (icon != null)
			{
				_image = icon.ToBitmap();
			}
			_stTaskName = task.MetaObject.Name;
		}

		internal string TaskName
		{
			get
			{
				return _stTaskName;
			}
		}

		/// <summary>
		/// Sets Parent so each child links back to its task row.
		/// </summary>
		internal void AddChild(AbstractStackUsageNode child)
		{
			_lstChildren.Add(child);
			child.Parent = this;
		}

		/// <summary>
		/// Uses the first child's maximum for the whole task. Example: a maximum of 1000 with
		/// children of 400 and 700 gives 1100 &gt; 1000, so true. A maximum of 0 or no children
		/// gives false.
		/// </summary>
		internal bool HasStackOverflow()
		{
			if (!HasChildren)
			{
				return false;
			}

			int nMaxStackOfProgram = _lstChildren[0].GetMaxStackSize();
			if (nMaxStackOfProgram == 0)
			{
				return false;
			}
			return GetCallStackSizeSum() > nMaxStackOfProgram;
		}

		private int GetCallStackSizeSum()
		{
			int nStackSum = 0;
			foreach (AbstractStackUsageNode node in _lstChildren)
			{
				nStackSum += node.GetStackSize();
			}
			return nStackSum;
		}

		#region ITreeTableNode implementation
		public bool HasChildren
		{
			get { return 0 < ChildCount; }
		}

		public int ChildCount
		{
			get { return _lstChildren.Count; }
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case AbstractStackUsageNode.COLIDX_CALLEE:
					return new CallStackIconLabelTreeTableViewCellData(_image, _stTaskName, false);

				case AbstractStackUsageNode.COLIDX_STACKSIZE:
					return GetCallStackSizeSum().ToString("N0");

				default:
					return string.Empty;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Only regular stack usage nodes get an index; any other node, including group children,
		/// yields -1.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			StackUsageNode stackUsageNode = node as StackUsageNode;
			if (stackUsageNode != null)
			{
				return _lstChildren.IndexOf(stackUsageNode);
			}
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// An index outside the child list makes the list throw ArgumentOutOfRangeException.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			return _lstChildren[nIndex];
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		#endregion

		/// <summary>
		/// Always null, because task rows are the top level of the tree.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}
	}
}
