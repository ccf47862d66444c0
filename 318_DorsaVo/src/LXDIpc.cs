/*
 * Models an IPC element whose children are limited to a data location, read and write adapters,
 * and an attribute block. While reading, CreateChild turns each child element name into the
 * matching typed object and passes any other name to the base class. The Type property keeps a
 * single string attribute.
 */
using System;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDIpc.
	/// </summary>
	public class LXDIpc : LXDElement
	{
		public const string LXD_IPC = "IPC";
		public const string LXD_TYPE = "Type";

		#region XMLDocumentElement members

		protected override bool IsAllowedChildType(Type typeOfChild)
		{
			if(typeOfChild == typeof(LXDDataLocation)
				|| typeOfChild == typeof(LXDIpcReadAdapter)
				|| typeOfChild == typeof(LXDIpcWriteAdapter)
				|| typeOfChild == typeof(LXDIpcAttributes)
				) return true;
			return false;
		}

		#endregion

		#region constructor

		public LXDIpc(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_IPC;
		}

		#endregion

		#region LXDElement methods

		/// <summary>
		/// Read adapter, data location and attributes are matched through their classes' name
		/// constants. The write adapter is matched by its literal element name.
		/// </summary>
		internal override LXDElement CreateChild(string childElementName)
		{
			LXDElement childElement;
			switch(childElementName)
			{
				case "IpcWriteAdapter":
					childElement = new LXDIpcWriteAdapter(this);
					break;
				case LXDIpcReadAdapter.LXD_LXDIPCREADADAPTER:
					childElement = new LXDIpcReadAdapter(this);
					break;
				case LXDDataLocation.LXD_DATALOCATION:
					childElement = new LXDDataLocation(this);
					break;
				case LXDIpcAttributes.LXD_IPCATTRIBUTES:
					childElement = new LXDIpcAttributes(this);
					break;

				default:
					childElement = base.CreateChild(childElementName);
					break;
			}
			return childElement;
		}

		#endregion

		#region public properties

		public string Type
		{ get
			{
				return _attributes[LXD_TYPE];
			}
			set
			{
				// The indexer gives null for a missing attribute, so the first assignment adds the
				// attribute and later ones overwrite it; every setter in these classes follows
				// this pattern.
				if(_attributes[LXD_TYPE] == null)
				{
					_attributes.Add(LXD_TYPE, value);
				}
				else
				{
					_attributes[LXD_TYPE] = value;
				}
			}
		}
		#endregion
	}
}
