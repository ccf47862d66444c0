/*
 * Describes a node in a tree of UI controls. Attributes give the control's assembly, type, id and
 * option plus three boolean flags; localized Name and Description children carry display text, and
 * nested ControlNode children form the subtree. CreateChild turns "Name" and "Description" into
 * localized elements and "ControlNode" into a nested node, so reading recurses through the tree.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
	public class LXDControlNode : LXDElement
	{
		public const string LXD_CONTROLNODE = "ControlNode";
		public const string LXD_ID = "Id";
		public const string LXD_ASSEMBLYNAME = "AssemblyName";
		public const string LXD_CONTROLTYPE = "ControlType";
		public const string LXD_HIDEDIALOG = "HideDialog";
		public const string LXD_MODAL = "Modal";
		public const string LXD_MUSTENTER = "MustEnter";
		public const string LXD_NAME = "Name";
		public const string LXD_RID = "RID";
		public const string LXD_CONTROLOPTION = "ControlOption";
		public const string LXD_DESCRIPTION = "Description";

		/// <summary>
		/// Only localized-text and nested control-node children are accepted.
		/// </summary>
		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if (typeOfChild == typeof(LXDLocalizedElement) || typeOfChild == typeof(LXDControlNode))
				return true;
			return false;
		}

		public LXDControlNode(LXDElement parentLXDElement)
			: base(parentLXDElement)
		{
			this._elementName = LXD_CONTROLNODE;
		}

		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement result;
			switch (childElementName)
			{
				case LXD_NAME:
					result = new LXDLocalizedElement(this);
					break;
				case LXD_DESCRIPTION:
					result = new LXDLocalizedElement(this);
					break;
				case LXD_CONTROLNODE:
					result = new LXDControlNode(this);
					break;
				default:
					result = base.CreateChild(childElementName);
					break;
			}
			return result;
		}

		public string Id
		{
			get { return _attributes[LXD_ID]; }
			set
			{
				if (_attributes[LXD_ID] == null)
					_attributes.Add(LXD_ID, value);
				else
					_attributes[LXD_ID] = value;
			}
		}

		public string AssemblyName
		{
			get { return _attributes[LXD_ASSEMBLYNAME]; }
			set
			{
				if (_attributes[LXD_ASSEMBLYNAME] == null)
					_attributes.Add(LXD_ASSEMBLYNAME, value);
				else
					_attributes[LXD_ASSEMBLYNAME] = value;
			}
		}

		public string ControlType
		{
			get { return _attributes[LXD_CONTROLTYPE]; }
			set
			{
				if (_attributes[LXD_CONTROLTYPE] == null)
					_attributes.Add(LXD_CONTROLTYPE, value);
				else
					_attributes[LXD_CONTROLTYPE] = value;
			}
		}
		/// <summary>
		/// Flag displayed wether dialog should be closed after "OK" has been pressed.
		/// </summary>
		public bool HideDialog
		{
			// A missing attribute reads as false; stored text goes through bool.Parse, which
			// accepts "true" in any letter case but throws on text such as "1".
			get { if (_attributes[LXD_HIDEDIALOG] == null) return false; else return (bool.Parse(_attributes[LXD_HIDEDIALOG])); }
			set
			{
				// bool.ToString gives "True"/"False", so the value is lower-cased to store
				// "true"/"false".
				if (_attributes[LXD_HIDEDIALOG] == null)
					_attributes.Add(LXD_HIDEDIALOG, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
				else
					_attributes[LXD_HIDEDIALOG] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
			}
		}
		/// <summary>
		/// Should this dialog have the modal flag?
		/// </summary>
		public bool Modal
		{
			// Same rule as HideDialog: a missing attribute means false, and values are stored
			// lower-case.
			get { if (_attributes[LXD_MODAL] == null) return false; else return (bool.Parse(_attributes[LXD_MODAL])); }
			set
			{
				if (_attributes[LXD_MODAL] == null)
					_attributes.Add(LXD_MODAL, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
				else
					_attributes[LXD_MODAL] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
			}
		}
		/// <summary>
		/// Is this parameter mandatory?
		/// </summary>
		public bool MustEnter
		{
			get { if (_attributes[LXD_MUSTENTER] == null) return false; else return (bool.Parse(_attributes[LXD_MUSTENTER])); }
			set
			{
				if (_attributes[LXD_MUSTENTER] == null)
					_attributes.Add(LXD_MUSTENTER, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
				else
					_attributes[LXD_MUSTENTER] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
			}
		}

		public string Name
		{
			get
			{
				// Returns the CDATA of the first Name child, or null when there is none.
				LXDLocalizedElement nameQuery = NameElement;
				if (nameQuery != null)
					return nameQuery.CDATA;
				return null;
			}
		}

		public LXDLocalizedElement NameElement
		{
			get { return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement; }
		}

		/// <summary>
		/// Lists direct children only; deeper nodes are reached through each child's own
		/// SubControlNodes.
		/// </summary>
		public ICollection<LXDControlNode> SubControlNodes
		{
			get
			{
				List<LXDControlNode> cc = new List<LXDControlNode>();
				foreach (LXDElement c in _childList)
				{
					LXDControlNode ce = c as LXDControlNode;
					if (ce != null)
						cc.Add(ce);
				}
				return cc;
			}
		}

		public string ControlOption
		{
			get { return _attributes[LXD_CONTROLOPTION]; }
			set
			{
				if (_attributes[LXD_CONTROLOPTION] == null)
					_attributes.Add(LXD_CONTROLOPTION, value);
				else
					_attributes[LXD_CONTROLOPTION] = value;
			}
		}

		public string Description
		{
			get
			{
				// Returns the CDATA of the first Description child, or null when there is none.
				LXDLocalizedElement descQuery = DescriptionElement;
				if (descQuery != null)
					return descQuery.CDATA;
				return null;
			}
		}

		public LXDLocalizedElement DescriptionElement
		{
			get { return GetFirstChildWith(LXD_DESCRIPTION) as LXDLocalizedElement; }
		}
	}
}
