/*
 * Provides the row objects of the IO/xS editor tree table: a PNDeviceNode row per device, IONode
 * rows per channel, and IOxSNode rows for the four "Inputs/Outputs PS/CS" entries of a submodule.
 * All rows derive from IOxSNodeBase, which keeps the child list, the parent link and the expansion
 * state, and lazily caches a NodeID built by each subclass's GetID. NodeID with its NodeIDComparer
 * serves as a dictionary key that identifies a row by device guid, slot, subslot and position.
 * Cell values are served per column (0 icon and label, 1 slot, 3 variable, 4 IEC address, 6 type).
 * Edits are not stored in the node; they are forwarded to the IOxSController.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Navigator;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.ProfinetIO.Properties; //Strings

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	/// <summary>
	/// ITreeTableNode with device name and slot information used in IO/xS Editor.
	/// </summary>
	internal class PNDeviceNode : IOxSNodeBase
	{

		#region Fields for PN device

		private readonly IOxSController model;
		private PNIODevice pnDevice;

		private Icon _icon;

		internal PNIODevice PnDevice
		{
			get { return pnDevice; }
			set { pnDevice = value; }
		}

		#endregion

		#region Constructor

		internal PNDeviceNode(IOxSController model, PNIODevice pnDevice)
		{
			this.model = model;
			this.pnDevice = pnDevice;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Slot comes from the module of a ModuleConfig or SlaveConfig and otherwise stays 0. The
		/// device row uses the fixed subslot 0xFFFF and posId 0 in place of a real subslot and
		/// channel position.
		/// </summary>
		protected override NodeID GetID()
		{
			NodeID ret = new NodeID();
			ret.guid = pnDevice.guid;
			if (pnDevice is ModuleConfig)
			{
				ret.slot = ((ModuleConfig)pnDevice).module.slotNumber;
			}
			else if (pnDevice is SlaveConfig)
			{
				ret.slot = ((SlaveConfig)pnDevice).module.slotNumber;
			}
			ret.subslot = 0xFFFF;
			ret.posId = 0; //unknown
			return ret;
		}

		//ITreeTableNode explicit interface methods implementation

		public Icon Icon { get { return _icon; } set { _icon = value; } }

		/// <summary>
		/// Column 0 needs Icon to be assigned beforehand, because it is converted to a bitmap here.
		/// Column 1 shows the slot number only for ModuleConfig and SlaveConfig devices; every
		/// other case and column yields an empty string.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return new IconLabelTreeTableViewCellData(Icon.ToBitmap(), pnDevice.deviceName);
				case 1:
					if (pnDevice is ModuleConfig)
					{
						return ((ModuleConfig)pnDevice).module.slotNumber;
					}
					else if (pnDevice is SlaveConfig)
					{
						return ((SlaveConfig)pnDevice).module.slotNumber;
					}
					return string.Empty;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Device rows are read-only, so SetValue below has nothing to apply.
		/// </summary>
		public override bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public override void SetValue(int nColumnIndex, object value)
		{
		}

		#endregion
	}

	/// <summary>
	/// ITreeTableNode with channel information used in IO/xS Editor.
	/// </summary>
	internal class IONode : IOxSNodeBase
	{

		#region Fields for channels

		private readonly IOxSController controller;
		private readonly SubmoduleNode submoduleNode;
		private readonly ChannelInfo channelInfo;
		private ChannelType _channelType;

		/// <summary>
		/// These images are shared by all IONode instances and are created on the first
		/// construction, not per node.
		/// </summary>
		private static Image s_paramImage = null;
		private static Image s_structuredParamImage = null;
		private static Image s_inputChannelImage = null;
		private static Image s_outputChannelImage = null;
		private static Image s_manualAddressImage = null;

		internal SubmoduleNode SubmoduleNode
		{
			get { return submoduleNode; }
		}

		internal ChannelInfo ChannelInfo
		{
			get { return channelInfo; }
		}

		#endregion

		#region Constructor

		internal IONode(IOxSController controller, SubmoduleNode submoduleNode, ChannelInfo channelInfo)
		{
			// s_structuredParamImage is the only one tested because all five images are assigned
			// together in this block.
			if (s_structuredParamImage == null)
			{
				s_paramImage = Strings.ParameterSmall.ToBitmap();
				s_structuredParamImage = Strings.StructuredParameterSmall.ToBitmap();
				s_inputChannelImage = Strings.InputChannelSmall.ToBitmap();
				s_outputChannelImage = Strings.OutputChannelSmall.ToBitmap();
				s_manualAddressImage = Strings.ManualAddress.ToBitmap();
			}

			this.controller = controller;
			this.submoduleNode = submoduleNode;
			this.channelInfo = channelInfo;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// For a SubmoduleConfig the slot is copied from the parent PNDeviceNode's ID. The node
		/// therefore must already be attached under a PNDeviceNode (AddChild sets Parent) before ID
		/// is first read, because the result is cached afterwards.
		/// </summary>
		protected override NodeID GetID()
		{
			NodeID ret = new NodeID();
			PNIODevice pnDevice = SubmoduleNode.PnDevice;
			ret.guid = pnDevice.guid;
			if (pnDevice is ModuleConfig)
			{
				ret.slot = ((ModuleConfig)pnDevice).module.slotNumber;
			}
			else if (pnDevice is SlaveConfig)
			{
				ret.slot = ((SlaveConfig)pnDevice).module.slotNumber;
			}
			else if (pnDevice is SubmoduleConfig)
			{
				PNDeviceNode node = this.SubmoduleNode.Parent as PNDeviceNode;
				ret.slot = node.ID.slot;
			}
			ret.subslot = submoduleNode.Submodule.subslotNumber;
			ret.posId = channelInfo.posId;
			return ret;
		}

		#endregion

		#region ITreeTableNode explicit interface methods implementation

		/// <summary>
		/// Column 3 shows the first mapped variable only when the IEC address is automatic and at
		/// least one mapping exists. Column 4 adds the manual-address marker only when the address
		/// is not automatic. Column 6 gives the channel type.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return new IconLabelTreeTableViewCellData(GetImage(), this.channelInfo.name);
				case 3:
					IIoMapping mapping = channelInfo.mapping;
					if (mapping.AutomaticIecAddress && (mapping.VariableMappings.Count > 0))
					{
						return mapping.VariableMappings[0].Variable;
					}
					return string.Empty;
				case 6:
					return channelInfo.type;
				case 4:
					Image image = this.channelInfo.mapping.AutomaticIecAddress
						? null
						: s_manualAddressImage;
					return new IconLabelTreeTableViewCellData(image, channelInfo.mapping.IecAddress);
				default:
					return string.Empty;
			}
		}

		public ChannelType ChannelType
		{
			get { return _channelType; }
			set { _channelType = value; }
		}

		/// <summary>
		/// Gets the image of this node depending on channel type or node type
		/// </summary>
		/// <returns>Image for the node</returns>
		private Image GetImage()
		{
			// A node with children always gets the structured-parameter image. The input or output
			// image is only used on the first level, meaning the parent is not another IONode.
			// Nested leaves fall back to the plain parameter image.
			Image result;
			bool firstLevel = !(this.Parent is IONode);
			if (this.ChildCount > 0)
			{
				result = s_structuredParamImage;
			}
			else if (firstLevel && this.ChannelType == ChannelType.Input)
			{
				result = s_inputChannelImage;
			}
			else if (firstLevel && this.ChannelType == ChannelType.Output)
			{
				result = s_outputChannelImage;
			}
			else
			{
				result = s_paramImage;
			}
			return result;
		}

		/// <summary>
		/// Columns 3 to 5 are editable, but editing never writes the value into the node; SetValue
		/// below opens the mapping editor through the controller instead.
		/// </summary>
		public override bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 3:
				case 4:
				case 5:
					return true;
				default:
					return false;
			}
		}

		public override void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case 3:
				case 4:
				case 5:
					controller.OpenMappingEditor(this);
					break;
				default:
					break;
			}
		}

		#endregion
	}

	/// <summary>
	/// ITreeTableNode with process image name used in IO/xS Editor.
	/// </summary>
	internal class IOxSNode : IOxSNodeBase
	{
		internal enum IOxSType
		{
			InputPS,
			OutputPS,
			InputCS,
			OutputCS
		}

		#region Fields for IOxS

		private readonly IOxSController controller;
		private readonly SubmoduleNode submoduleNode;
		private readonly ChannelInfo channelInfo;
		private readonly IOxSType type;

		private bool active;

		private static Image s_paramImage = null;
		private static Image s_structuredParamImage = null;
		private static Image s_inputChannelImage = null;
		private static Image s_outputChannelImage = null;
		private static Image s_manualAddressImage = null;
		/// <summary>
		/// Unlike the images above, the checkbox bitmaps are loaded from the assembly of
		/// TreeTableView when the type is initialized.
		/// </summary>
		private static Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked" + ".bmp", Point.Empty);
		private static Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked" + ".bmp", Point.Empty);

		internal SubmoduleNode SubmoduleNode
		{
			get { return submoduleNode; }
		}

		internal IOxSType Type
		{
			get { return type; }
		}

		public bool Active
		{
			get { return this.active; }
			set { this.active = value; }
		}

		/// <summary>
		/// Set once in the constructor; it stays false when the submodule is null.
		/// </summary>
		internal bool ParameterizationDisallowed { get; private set; }

		#endregion

		#region Constructor

		internal IOxSNode(IOxSController controller, SubmoduleNode submoduleNode, ChannelInfo channelInfo, IOxSType type)
		{
			if (s_structuredParamImage == null)
			{
				s_paramImage = Strings.ParameterSmall.ToBitmap();
				s_structuredParamImage = Strings.StructuredParameterSmall.ToBitmap();
				s_inputChannelImage = Strings.InputChannelSmall.ToBitmap();
				s_outputChannelImage = Strings.OutputChannelSmall.ToBitmap();
				s_manualAddressImage = Strings.ManualAddress.ToBitmap();
			}

			this.controller = controller;
			this.submoduleNode = submoduleNode;
			this.channelInfo = channelInfo;
			this.type = type;
			// A status row starts checked only when it has channel data.
			this.active = channelInfo != null;
			var submodule = submoduleNode.Submodule;
			if (submodule != null)
			{
				// Parameterization is blocked if either the port info or the interface info of the
				// submodule disallows it.
				bool ifxDisallowed = submodule.port != null && submodule.port.portInfo != null && submodule.port.portInfo.ParameterizationDisallowed;
				bool pdevDisallowed = submodule.pdev != null && submodule.pdev.interfaceInfo != null && submodule.pdev.interfaceInfo.ParameterizationDisallowed;
				ParameterizationDisallowed = (ifxDisallowed || pdevDisallowed);
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The four status rows of one submodule share guid, slot and subslot, so each type gets
		/// its own posId constant (0xFFFFFFF0 to 0xFFFFFFF3) to keep their keys distinct from each
		/// other.
		/// </summary>
		protected override NodeID GetID()
		{
			NodeID ret = new NodeID();
			PNIODevice pnDevice = SubmoduleNode.PnDevice;
			ret.guid = pnDevice.guid;
			if (pnDevice is ModuleConfig)
			{
				ret.slot = ((ModuleConfig)pnDevice).module.slotNumber;
			}
			else if (pnDevice is SlaveConfig)
			{
				ret.slot = ((SlaveConfig)pnDevice).module.slotNumber;
			}
			else if (pnDevice is SubmoduleConfig)
			{
				PNDeviceNode node = this.SubmoduleNode.Parent as PNDeviceNode;
				ret.slot = node.ID.slot;
			}
			ret.subslot = submoduleNode.Submodule.subslotNumber;
			switch (this.Type)
			{
				case IOxSType.InputPS:
					ret.posId = 0xFFFFFFF0L;
					break;
				case IOxSType.OutputPS:
					ret.posId = 0xFFFFFFF1L;
					break;
				case IOxSType.InputCS:
					ret.posId = 0xFFFFFFF2L;
					break;
				case IOxSType.OutputCS:
					ret.posId = 0xFFFFFFF3L;
					break;
				default:
					break;
			}
			return ret;
		}

		/// <summary>
		/// Column 0 draws a checkbox image from the active flag next to Label. The remaining
		/// columns mirror IONode, but only when channelInfo exists; otherwise they are empty.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					Image image = this.active ? s_checkedImage : s_uncheckedImage;
					string lbl = Label;
					return new IconLabelTreeTableViewCellData(image, lbl);

				default:
					if (channelInfo != null)
					{
						switch (nColumnIndex)
						{
							case 3:
								IIoMapping mapping = channelInfo.mapping;
								if (mapping.AutomaticIecAddress && (mapping.VariableMappings.Count > 0))
								{
									return mapping.VariableMappings[0].Variable;
								}
								return string.Empty;
							case 6:
								return channelInfo.type;
							case 4:
								Image img = channelInfo.mapping.AutomaticIecAddress
									? null
									: s_manualAddressImage;
								return new IconLabelTreeTableViewCellData(img, channelInfo.mapping.IecAddress);
							default:
								return string.Empty;
						}
					}
					else
					{
						return string.Empty;
					}
			}
		}


		internal string Label
		{
			get
			{
				string lbl = string.Empty;
				switch (this.type)
				{
					case IOxSType.InputPS:
						lbl = "Inputs PS";
						break;
					case IOxSType.OutputPS:
						lbl = "Outputs PS";
						break;
					case IOxSType.InputCS:
						lbl = "Inputs CS";
						break;
					case IOxSType.OutputCS:
						lbl = "Outputs CS";
						break;
					default:
						break;
				}
				return lbl;
			}
		}

		/// <summary>
		/// Gets the image of this node depending on process image type.
		/// </summary>
		/// <returns>Image for the node</returns>
		private Image GetImage()
		{
			Image result;
			if (this.Type == IOxSType.InputPS)
			{
				result = s_inputChannelImage;
			}
			else
			{
				if (this.Type == IOxSType.OutputPS)
				{
					result = s_outputChannelImage;
				}
				else
				{
					result = s_paramImage;
				}
			}
			return result;
		}

		/// <summary>
		/// Column 0 is the checkbox. It is locked whenever parameterization is disallowed. Input PS
		/// is toggleable only if it is supported and not forced to always on, and Output CS
		/// likewise. Output PS and Input CS only need to be supported. The mapping columns need
		/// channel data.
		/// </summary>
		public override bool IsEditable(int nColumnIndex)
		{
			IOxSSettings ioxsSettings = this.controller.ioxsSettings;
			switch (nColumnIndex)
			{
				case 0:
					bool structVersion1 = this.controller.ioxsSettings.structVersion >= 1;
					if (this.ParameterizationDisallowed)
					{
						return false;
					}
					switch (Type)
					{
						case IOxSType.InputPS:
							return ioxsSettings.PSInputSupported & !ioxsSettings.PSInputAlways;
						case IOxSType.OutputPS:
							return ioxsSettings.PSOutputSupported;
						case IOxSType.InputCS:
							return ioxsSettings.CSInputSupported;
						case IOxSType.OutputCS:
							return ioxsSettings.CSOutputSupported & !ioxsSettings.CSOutputAlways;
						default:
							return true;
					}
				case 3:
				case 4:
				case 5:
					return channelInfo != null;
				default:
					return false;
			}
		}

		/// <summary>
		/// A checkbox change in column 0 is passed to controller.UpdateIOXS. The node's own active
		/// flag is not changed here, so updating it is left to the controller.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			bool active = (bool)value;

			switch (nColumnIndex)
			{
				case 0:
					controller.UpdateIOXS(this, active);
					break;
				case 3:
				case 4:
				case 5:
					controller.OpenMappingEditor(this);
					break;
				default:
					break;
			}
		}

		#endregion
	}

	/// <summary>
	/// Used as a key for a dictionary. Serves to uniquely identify a node.
	/// </summary>
	internal class NodeID
	{
		internal Guid guid;
		internal UInt16 slot;
		internal UInt16 subslot;
		internal Int64 posId;

		private static NodeIDComparer _comparer = new NodeIDComparer();

		/// <summary>
		/// All four fields must match. The guid alone is not enough, because device, channel and
		/// status rows of one device share it.
		/// </summary>
		internal bool IsEqual(NodeID nodeID)
		{
			return (slot == nodeID.slot &
					subslot == nodeID.subslot &
					posId == nodeID.posId &
					guid == nodeID.guid);
		}

		internal static NodeIDComparer Comparer { get { return _comparer; } }

		internal class NodeIDComparer :
			System.Collections.Generic.EqualityComparer<NodeID>
		{
			public override bool Equals(NodeID x, NodeID y)
			{
				return x.IsEqual(y);
			}

			/// <summary>
			/// Example: with slot 2, subslot 1 and posId 0xFFFFFFF0, the masked posId cast to int
			/// is -16, so the hash is guid hash + 51462 + 131 - 272 = guid hash + 51321. Overflow
			/// wraps in the default unchecked context.
			/// </summary>
			public override int GetHashCode(NodeID obj)
			{
				int nResult = obj.guid.GetHashCode();
				nResult += obj.slot * 25731;
				nResult += obj.subslot * 131;
				nResult += (int)(obj.posId & 0xFFFFFFFFL) * 17;
				return nResult;
			}
		}
	}

	/// <summary>
	/// Abstract class for all kind of tree/table nodes.
	/// </summary>
	internal abstract class IOxSNodeBase : ITreeTableNode
	{
		#region Fields

		/// <summary>
		/// _childCount is kept apart from this list and only AddChild increments it, so ChildCount
		/// and HasChildren count only children added through AddChild.
		/// </summary>
		private List<IOxSNodeBase> _children = new List<IOxSNodeBase>();
		
		protected int _childCount;
		protected ITreeTableNode _parent;

		private NodeID _id;

		#endregion

		#region Properties

		public List<IOxSNodeBase> Children
		{
			get { return _children; }
			set { _children = value; }
		}

		/// <summary>
		/// Adding a child also sets its Parent, which GetImage and the SubmoduleConfig branch of
		/// GetID rely on.
		/// </summary>
		public void AddChild(IOxSNodeBase node)
		{
			_children.Add(node);
			++_childCount;
			node.Parent = this;
		}

		/// <summary>
		/// GetID runs on the first read only; later changes to the device, slot or parent are not
		/// reflected in the cached key.
		/// </summary>
		internal NodeID ID
		{
			get
			{
				if (_id == null)
				{
					_id = GetID();
				}
				return _id;
			}
		}

		#endregion

		#region Overrides

		protected abstract NodeID GetID();

		#endregion

		#region ITreeTableNode explicit interface methods implementation

		private bool _expanded;	//Stored only here to persist between node expansion toggles

		public bool Expanded
		{
			get { return _expanded; }
			set { _expanded = value; }
		}

		public int ChildCount { get { return _childCount; } }

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		/// <summary>
		/// Returns -1 when the node is not a child; the cast requires the node to be an
		/// IOxSNodeBase.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf((IOxSNodeBase)node);
		}

		public bool HasChildren { get { return _childCount > 0; } }

		public ITreeTableNode Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public abstract object GetValue(int nColumnIndex);

		public abstract bool IsEditable(int nColumnIndex);

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public abstract void SetValue(int nColumnIndex, object value);

		#endregion
	}
}
