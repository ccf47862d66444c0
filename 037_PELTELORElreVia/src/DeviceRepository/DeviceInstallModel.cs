/*
 * Collects device installation messages in a single-column tree table. One shared model is reached
 * through Instance. AddNode creates a DeviceInstallNode, which links itself into its parent's
 * child list in its own constructor, and the model then either registers it as a root or raises
 * inserted and changed events for the parent. Each node takes its icon from its own severity and
 * from its direct children, so a parent holding an error child shows the error icon. The column
 * renderer reads SearchText whenever it is invoked.
 */
using System;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Model for the device installation messages.
	/// </summary>
	internal class DeviceInstallModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
	{
		#region Instance
		private static DeviceInstallModel s_instance;

		/// <summary>
		/// Get the only instance of <see cref="DeviceInstallModel"/>.
		/// </summary>
		public static DeviceInstallModel Instance
		{
			get
			{
				// The instance is created on the first access and reused after that.
				if (s_instance == null)
				{
					s_instance = new DeviceInstallModel();
				}

				return s_instance;
			}
		}
		#endregion

		private DeviceInstallNode _lastRootNode;
		private string _stSearchText = string.Empty;

		public DeviceInstallModel()
		{
			// The renderer is given a lambda instead of a string, so it reads _stSearchText every
			// time the lambda is invoked, and setting SearchText later needs no column rebuild.
			UnderlyingModel.AddColumn(string.Empty, System.Windows.Forms.HorizontalAlignment.Left, new RepositoryIconLabelTreeTableViewRenderer(()
				=> _stSearchText, false), PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// The node constructor has already appended the node to its parent, so
		/// parent.GetIndex(node) gives its real position for the insert event. The parent is then
		/// reported as changed because its icon depends on its children's severity. Only root nodes
		/// update LastRootNode.
		/// </summary>
		public DeviceInstallNode AddNode(DeviceInstallNode parent, string stName, string stTooltip, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity severity)
		{
			DeviceInstallNode node = new DeviceInstallNode(parent, stName, stTooltip, severity);
			if (parent == null)
			{
				UnderlyingModel.AddRootNode(node);
				_lastRootNode = node;
			}
			else
			{
				this.RaiseInserted(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
				this.RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(null, -1, parent));
			}
			return node;
		}

		public DeviceInstallNode LastRootNode
		{
			get
			{
				return _lastRootNode;
			}
		}

		public void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}

		public string SearchText
		{
			get
			{
				return _stSearchText;
			}
			set
			{
				_stSearchText = value;
			}
		}
	}

	/// <summary>
	/// Base for nodes in <see cref="DeviceInstallModel"/>.
	/// </summary>
	internal class DeviceInstallNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
	{
		/// <summary>
		/// The icons are loaded from resources once, when the type is first initialised. GetValue
		/// makes a new bitmap from their handles on every call.
		/// </summary>
		public static readonly System.Drawing.Icon WARNING_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.InfoWarning.ico");
		public static readonly System.Drawing.Icon ERROR_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.Error.ico");
		public static readonly System.Drawing.Icon INFORMATION_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.Info.ico");

		private readonly PELTELOR.ElreVia.Controls.Controls.ITreeTableNode _parent;
		private readonly string _stName;
		private readonly string _stToolTip;
		/// <summary>
		/// Mutable through Severity. Setting it raises no model event.
		/// </summary>
		private PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity _severity;
		private readonly PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode> _children = new PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode>();

		/// <summary>
		/// Passing a parent adds this node to that parent's children at once. If the node is
		/// created without going through AddNode, no insert event is raised.
		/// </summary>
		public DeviceInstallNode(DeviceInstallNode parent, string stName, string stTooltip, PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity severity)
		{
			if (parent != null)
			{
				_parent = parent;
				parent.AddChild(this);
			}
			_stName = stName;
			_stToolTip = stTooltip;
			_severity = severity;
		}

		public void AddChild(DeviceInstallNode node)
		{
			_children.Add(node);
		}

		public int ChildCount
		{
			get
			{
				return _children.Count;
			}
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		/// <summary>
		/// The starting icon comes from the node's own severity, and any other severity leaves it
		/// null. Direct children can override it: an Error child wins and ends the loop. For
		/// example, an Information node with children [Warning, Error] ends with the error icon.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			System.Drawing.Image img = null;
			switch (_severity)
			{
				case PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity.Error:
					img = System.Drawing.Bitmap.FromHicon(ERROR_ICON.Handle);
					break;
				case PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity.Information:
					img = System.Drawing.Bitmap.FromHicon(INFORMATION_ICON.Handle);
					break;
				case PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity.Warning:
					img = System.Drawing.Bitmap.FromHicon(WARNING_ICON.Handle);
					break;
			}

			if (ChildCount > 0)
			{
				foreach (PELTELOR.ElreVia.Controls.Controls.ITreeTableNode _child in _children)
				{
					DeviceInstallNode _ipaNode = _child as DeviceInstallNode;
					if (_ipaNode != null)
					{
						if (_ipaNode._severity == PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity.Error)
						{
							img = System.Drawing.Bitmap.FromHicon(ERROR_ICON.Handle);
							break;
						}
						// A WARNING child only wins while this node is not itself ERROR; the loop
						// goes on after it, so a later ERROR child still wins.
						// Grandchildren are never inspected.
						if (_severity != PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity.Error &&
							_ipaNode._severity == PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity.Warning)
						{
							img = System.Drawing.Bitmap.FromHicon(WARNING_ICON.Handle);
						}
					}
				}
			}

			return new RepositoryIconLabelTreeTableViewCellData(img, _stName, _stToolTip);
		}

		public bool HasChildren
		{
			get
			{
				return _children.Count > 0;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

		public PELTELOR.ElreVia.DeviceObject.DeviceDescriptionMessageSeverity Severity
		{
			get
			{
				return _severity;
			}
			set
			{
				_severity = value;
			}
		}

		/// <summary>
		/// Both methods do nothing. IsEditable is false for every column, and children keep the
		/// order in which they were added.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
	}
}
