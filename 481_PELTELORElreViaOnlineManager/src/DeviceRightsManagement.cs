/*
 * Keeps a device's rights tree: a list of top-level objects, each with child objects and per-group
 * allowed and denied permission masks. Upload reads the tree from the device, and Download writes
 * it back in the same tagged layout. Load and Save move the same tree to and from XML. Upload
 * stores objects in the flat stream by ID and links parents to children only after the whole reply
 * is read. Text in that stream uses an encoding chosen from the device's runtime version.
 * Permission masks in XML are held as space-separated enum member names.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region CDeviceRightsManagement

	/// <summary>
	/// Holds the current tree in _topLevelObjects, which Upload or Load replace as a whole;
	/// Download and Save only read it.
	/// </summary>
	internal class DeviceRightsManagement : IDeviceRightsManagement
	{
		private readonly IOnlineDevice _onlineDevice;

		private IDeviceRightsObject[] _topLevelObjects = new IDeviceRightsObject[0];

		internal DeviceRightsManagement(IOnlineDevice onlineDevice)
		{
			if (onlineDevice == null)
			{
				throw new ArgumentNullException("onlineDevice");
			}
			this._onlineDevice = onlineDevice;
		}

		public IDeviceRightsObject[] TopLevelObjects
		{
			get { return this._topLevelObjects; }
		}

		/// <summary>
		/// Parent links in the reply refer to IDs, so objects are first collected flat and wired
		/// together after the loop. For example, ID 1 with parent uint.MaxValue and ID 2 with
		/// parent 1 gives lstTopLevel [1] and children of 1 as [2].
		/// </summary>
		public void Upload()
		{
			// Cleared first, so if anything throws below, the tree is left empty rather than
			// holding the previous state.
			this._topLevelObjects = new IDeviceRightsObject[0];
			
			// Stays false unless at least one object tag (131) arrives; without one, the method
			// throws after storing an empty tree.
			bool bRes = false;
			LDictionary<uint, DeviceRightsObject> dictDroById = new LDictionary<uint, DeviceRightsObject>();
			LDictionary<uint, LList<IDeviceRightsObject>> dictChildsByParentId = new LDictionary<uint, LList<IDeviceRightsObject>>();
			LList<IDeviceRightsObject> lstTopLevel = new LList<IDeviceRightsObject>();

			ITaggedServiceWriter writer = this.OnlineDevice.CreateService(12, 3);

			foreach (IServiceTagReader tggService in this.OnlineDevice.ExecuteService(writer))
			{
				// Tag 65407 carries an error code that is handed to ThrowResultException.
				if (tggService.TagId == 65407)
				{
					OnlineUtility.ThrowResultException((ERROR) tggService.ReadUShort());
					return;

				} // if teG_ERR
				
				if (tggService.TagId == 131)
				{
					bRes = true;
					DeviceRightsObject droCurrent = new DeviceRightsObject();

					// Tags within one object may come in any order, since each one updates the
					// same droCurrent.
					foreach (IServiceTagReader tagg in tggService)
					{
						if (tagg.TagId == 3)
						{
							string stName = tagg.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
							droCurrent.SetName(stName);
						}
						else if (tagg.TagId == 10)
						{
							uint nID = tagg.ReadUInt();
							// A repeated ID replaces the earlier object here, so only the last one
							// gets children linked to it.
							dictDroById[nID] = droCurrent;
							droCurrent.ID = nID;
						}
						else if (tagg.TagId == 14)
						{
							droCurrent.AvailablePermissions = (DevicePermissions) tagg.ReadUInt();
						}
						else if (tagg.TagId == 11)
						{
							uint uiParentID = tagg.ReadUInt();

							// uint.MaxValue marks a top-level object; Download writes the same
							// value for objects without a parent. An object with no tag 11 ends up
							// neither top-level nor anyone's child.
							if (uiParentID != uint.MaxValue)
							{
								LList<IDeviceRightsObject> lstChildren;
								dictChildsByParentId.TryGetValue(uiParentID, out lstChildren);
								if (lstChildren == null)
								{
									lstChildren = new LList<IDeviceRightsObject>();
									dictChildsByParentId[uiParentID] = lstChildren;
								}
								lstChildren.Add(droCurrent);
							}
							else
							{
								lstTopLevel.Add(droCurrent);
							}
						}
						else if (tagg.TagId == 130)
						{
							string stGroup = null;
							uint explAllow = 0;
							uint explDeny = 0;

							foreach (IServiceTagReader r in tagg)
							{
								if (r.TagId == 3)
								{
									stGroup = r.ReadString(CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
								}
								else if (r.TagId == 8)
								{
									explAllow = r.ReadUInt();
								}
								else if (r.TagId == 9)
								{
									explDeny = r.ReadUInt();
								}
							}
							// A permission block without a group name (tag 3) is dropped.
							if (stGroup != null)
							{
								droCurrent.SetPermissions(stGroup, (DevicePermissions)explAllow, (DevicePermissions)explDeny);
							}
						}
					}
				}
			}

			// Children listed under a parent ID that no object carried are never attached.
			foreach (uint nID in dictDroById.Keys)
			{
				DeviceRightsObject droCurrent = dictDroById[nID];
				LList<IDeviceRightsObject> lstChildren;
				dictChildsByParentId.TryGetValue(nID, out lstChildren);
				if (lstChildren != null)
				{
					droCurrent.SetChildObjects(lstChildren.ToArray());
					foreach (DeviceRightsObject droChild in lstChildren)
					{
						droChild.SetParentObject(droCurrent);
					}
				}
			}
			
			this._topLevelObjects = lstTopLevel.ToArray();

			if (!bRes)
			{
				throw new OnlineManagerException(Strings.RightsMgmtUploadFailed);
			}
		}
		
		public void Download()
		{
			// Breadth-first walk flattens the tree so every parent is sent before its children.
			LQueue<IDeviceRightsObject> queue = new LQueue<IDeviceRightsObject>();
			LList<IDeviceRightsObject> lstAllObjects = new LList<IDeviceRightsObject>();
			
			foreach (IDeviceRightsObject droCurrent in this._topLevelObjects)
			{
				queue.Enqueue(droCurrent);
			}
			while (queue.Count > 0)
			{
				IDeviceRightsObject droCurrent = queue.Dequeue();
				lstAllObjects.Add(droCurrent);
				foreach (IDeviceRightsObject droChild in droCurrent.ChildObjects)
				{
					queue.Enqueue(droChild);
				}
			}

			ITaggedServiceWriter writer = this.OnlineDevice.CreateService(12, 4);
			// Each object becomes one 131 tag mirroring what Upload parses: name, ID, parent ID,
			// then one 130 block per group.
			foreach (DeviceRightsObject droCurrent in lstAllObjects)
			{
				IComplexNodeWriter compServObj = ((IComplexNodeWriter) writer).AddComplexTag(131);
				IDataNodeWriter dSubName = compServObj.AddDataTag(3, ContentAlignment.Align42); // 3 == Name
				dSubName.Write(droCurrent.Name, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice));
				// Pads the name data with zero bytes up to the tag's alignment.
				dSubName.AlignWithFillByte(0);
				compServObj.AddDataTag(10, ContentAlignment.Align40).Write(droCurrent.ID); // 10 == ID
				
				IDataNodeWriter dParentID = compServObj.AddDataTag(11, ContentAlignment.Align40); // 11 == Parent ID
				DeviceRightsObject parent = droCurrent.ParentObject as DeviceRightsObject;
				if (parent != null)
				{
					dParentID.Write(parent.ID);
				}
				else
				{
					dParentID.Write(uint.MaxValue);
				}

				// Groups come from the allowed-permissions keys. A group without a denied entry
				// makes GetPermissions return false, and zero is sent for both masks.
				foreach (string stGroup in droCurrent.Groups)
				{
					IComplexNodeWriter compPerm = compServObj.AddComplexTag(130);
					IDataNodeWriter br;

					br = compPerm.AddDataTag(3, ContentAlignment.Align42); // 3 == GroupName;
					br.Write(stGroup, CommonHelper.GetUserAndGroupEncoding(this.OnlineDevice)); 
					br.AlignWithFillByte(0);
					
					DevicePermissions explAllow;
					DevicePermissions explDeny;
					
					droCurrent.GetPermissions(stGroup, out explAllow, out explDeny);

					br = compPerm.AddDataTag(8, ContentAlignment.Align40); // 8 == explicitelyAllowed
					br.Write((uint) explAllow);

					br = compPerm.AddDataTag(9, ContentAlignment.Align40); // 9 == explicitelyDenied
					br.Write((uint) explDeny);
				}
			}

			foreach (IServiceTagReader tggService in this.OnlineDevice.ExecuteService(writer))
			{
				if (tggService.TagId == 65407)
				{
					OnlineUtility.ThrowResultException((ERROR) tggService.ReadUShort());
				}
				if (tggService.TagId == 65407)
				{
					// check if user management is to be uploaded before
					if(tggService.ReadUShort() ==0x0010)
						throw new OnlineManagerException(Strings.OnlineUserMgmt_UploadFirst);
					
					OnlineUtility.ThrowResultException((ERROR) tggService.ReadUShort());
					return;
				}
			}
		}

		/// <summary>
		/// IDs are not taken from the XML. One counter numbers every object depth-first across all
		/// top-level objects, starting at 0. For example, A with child B followed by C gives A=0,
		/// B=1, C=2.
		/// </summary>
		public void Load(XmlElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			
			LList<DeviceRightsObject> lst = new LList<DeviceRightsObject>();
			uint nID = 0;
			foreach (XmlNode xmlChild in element.ChildNodes)
			{
				XmlElement xelChild = xmlChild as XmlElement;
				if (xelChild != null && xmlChild.Name == "Object")
				{
					DeviceRightsObject droTemp = new DeviceRightsObject(null, xelChild, ref nID);
					lst.Add(droTemp);
				}
			}
			this._topLevelObjects = lst.ToArray();
		}

		/// <summary>
		/// Writes one DeviceRightsManagement element holding each top-level object, with nested
		/// children, in the format Load reads back.
		/// </summary>
		public void Save(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			
			writer.WriteStartElement("DeviceRightsManagement");
			foreach(DeviceRightsObject tlObj in this._topLevelObjects)
			{
				tlObj.Save(writer);
			}
			writer.WriteEndElement();
		}

		public IOnlineDevice OnlineDevice
		{
			get { return this._onlineDevice; }
		}
	}

	#endregion CDeviceRightsManagement

	#region CDeviceRightsObject

	/// <summary>
	/// One node of the rights tree. Permissions are stored in two dictionaries keyed by group name,
	/// and the parent is kept only as the interface type.
	/// </summary>
	internal class DeviceRightsObject : IDeviceRightsObject2
	{
		#region fields
		
		private string _stName = null;
		private IDeviceRightsObject _parentObject = null; // only passed back as IDeviceRightsObject through interface so we do not have to create a DeviceRightsObject wrapper.
		private IDeviceRightsObject[] _childObjects = new IDeviceRightsObject[0];
		private readonly LDictionary<string, DevicePermissions> _explicitelyAllowedPermissions = new LDictionary<string, DevicePermissions>();
		private readonly LDictionary<string, DevicePermissions> _explicitelyDeniedPermissions = new LDictionary<string, DevicePermissions>();
		/// <summary>
		/// Used until the object is filled in by Upload (tag 14) or the setter; the XML constructor
		/// does not change it.
		/// </summary>
		private DevicePermissions _availablePermissions = (DevicePermissions) 15;
		private uint _nID;

		#endregion

		#region ctors
		
		internal DeviceRightsObject()
		{
			
		}
		
		/// <summary>
		/// Takes the current counter value as its ID and increments it before visiting children, so
		/// each parent's ID is lower than all of its descendants'.
		/// </summary>
		internal DeviceRightsObject(DeviceRightsObject droParent, XmlElement element, ref uint nID)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			
			this.ID = nID;
			++nID;
			this._parentObject = droParent;
			// GetAttribute yields an empty string when the attribute is missing, so the name is
			// never null here.
			this._stName = element.GetAttribute("Name");
			LList<DeviceRightsObject> lstTemp = new LList<DeviceRightsObject>();
			foreach (XmlNode xmlChild in element.ChildNodes)
			{
				if (xmlChild is XmlElement && xmlChild.Name == "Allowed")
				{
					XmlElement xelChild = (XmlElement) xmlChild;
					string stTemp = xelChild.GetAttribute("Group");
					DevicePermissions permTemp = (XmlHelper.ReadPermissionsAttribute(xelChild));
					// A repeated Allowed or Denied entry for the same group overwrites the earlier
					// one.
					this._explicitelyAllowedPermissions[stTemp] = permTemp;
				}
				else if (xmlChild is XmlElement && xmlChild.Name == "Denied")
				{
					XmlElement xelChild = (XmlElement) xmlChild;
					string stTemp = xelChild.GetAttribute("Group");
					DevicePermissions permTemp = (XmlHelper.ReadPermissionsAttribute(xelChild));
					this._explicitelyDeniedPermissions[stTemp] = permTemp;
				}
				else if (xmlChild is XmlElement && xmlChild.Name == "Object")
				{
					DeviceRightsObject droTemp = new DeviceRightsObject(this, (XmlElement) xmlChild, ref nID);
					lstTemp.Add(droTemp);
				}
			}
			this._childObjects = lstTemp.ToArray();
		}
		
		#endregion ctors

		#region IDeviceRightsObject
		
		internal void SetName(string stName)
		{
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			this._stName = stName;
		}

		internal void SetParentObject(IDeviceRightsObject parentObject)
		{
			this._parentObject = parentObject;
		}

		internal void SetChildObjects(IDeviceRightsObject[] childObjects)
		{
			if (childObjects == null)
			{
				throw new ArgumentNullException("childObjects");
			}
			this._childObjects = childObjects;
		}

		

		#endregion IDeviceRightsObject

		#region IDeviceRightsObject4

		public string Name
		{
			get { return this._stName; }
		}

		public IDeviceRightsObject ParentObject
		{
			get { return this._parentObject; }
		}

		public IDeviceRightsObject[] ChildObjects
		{
			get { return this._childObjects; }
		}

		/// <summary>
		/// Reports the masks only when the group has both an allowed and a denied entry; otherwise
		/// both outputs are 0 and the result is false.
		/// </summary>
		public bool GetPermissions(string stGroup, out DevicePermissions explicitelyAllowedPermissions, out DevicePermissions explicitelyDeniedPermissions)
		{
			if (stGroup == null)
			{
				throw new ArgumentNullException("stGroup");
			}
			if (this._explicitelyAllowedPermissions.ContainsKey(stGroup) && this._explicitelyDeniedPermissions.ContainsKey(stGroup))
			{
				explicitelyAllowedPermissions = this._explicitelyAllowedPermissions[stGroup];
				explicitelyDeniedPermissions = this._explicitelyDeniedPermissions[stGroup];
				return true;
			}
			explicitelyAllowedPermissions = 0;
			explicitelyDeniedPermissions = 0;
			return false;
		}

		/// <summary>
		/// Always writes both dictionaries, so a group set here is seen by both Groups and
		/// GetPermissions.
		/// </summary>
		public void SetPermissions(string stGroup, DevicePermissions explicitelyAllowedPermissions, DevicePermissions explicitelyDeniedPermissions)
		{
			if (stGroup == null)
			{
				throw new ArgumentNullException("stGroup");
			}
			this._explicitelyAllowedPermissions[stGroup] = explicitelyAllowedPermissions;
			this._explicitelyDeniedPermissions[stGroup] = explicitelyDeniedPermissions;
		}

		public string[] Groups
		{
			// Lists only groups with an allowed entry; a group found only in the denied dictionary
			// (possible after Load) is not listed.
			get { return new LList<string>(this._explicitelyAllowedPermissions.Keys).ToArray(); }
		}

		#endregion IDeviceRightsObject4

		#region pureinternal

		/// <summary>
		/// Writes Allowed entries, then Denied entries, then child objects, matching the element
		/// names the XML constructor reads. ID and available permissions are not written.
		/// </summary>
		internal void Save(XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			
			writer.WriteStartElement("Object");
			writer.WriteAttributeString("Name", this._stName);
			foreach(KeyValuePair<string, DevicePermissions> kvp in this._explicitelyAllowedPermissions)
			{
				writer.WriteStartElement("Allowed");
				writer.WriteAttributeString("Group", kvp.Key);
				XmlHelper.WritePermissionsAttribute(kvp.Value, writer);
				writer.WriteEndElement();
			}

			foreach(KeyValuePair<string, DevicePermissions> kvp in this._explicitelyDeniedPermissions)
			{
				writer.WriteStartElement("Denied");
				writer.WriteAttributeString("Group", kvp.Key);
				XmlHelper.WritePermissionsAttribute(kvp.Value, writer);
				writer.WriteEndElement();
			}

			foreach(DeviceRightsObject child in this._childObjects)
			{
				child.Save(writer);
			}
			writer.WriteEndElement();
		}

		#endregion pureinternal

		public DevicePermissions AvailablePermissions
		{
			get { return this._availablePermissions; }
			set { this._availablePermissions = value; }
		}

		public uint ID
		{
			get { return this._nID; }
			set { this._nID = value; }
		}
	}

	#endregion CDeviceRightsObject

	#region XmlHelper

	internal static class XmlHelper
	{
		internal static void WriteFlagsAttribute(DeviceUserManagementFlags flags, XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Lists every enum member whose bits are all present in flags, each followed by a
			// space. A member whose value is 0 always matches, and a combined member is listed
			// alongside its parts.
			LStringBuilder sb = new LStringBuilder();
			foreach (DeviceUserManagementFlags flag in Enum.GetValues(typeof (DeviceUserManagementFlags)))
			{
				if ((flags & flag) == flag)
				{
					sb.Append(Enum.GetName(typeof (DeviceUserManagementFlags), flag) + " ");
				}
			}
			writer.WriteAttributeString("Flags", sb.ToString());
		}

		internal static DeviceUserManagementFlags ReadFlagsAttribute(XmlElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			DeviceUserManagementFlags flags = (DeviceUserManagementFlags) 0;
			// A missing attribute reads as an empty string and yields 0. Names Enum.Parse rejects
			// are skipped silently by the empty catch.
			foreach (string stFlag in element.GetAttribute("Flags").Split(new Char[]{' '}, StringSplitOptions.RemoveEmptyEntries))
			{
				try
				{
					DeviceUserManagementFlags temp = (DeviceUserManagementFlags)Enum.Parse(typeof (DeviceUserManagementFlags), stFlag);
					flags |= temp;
				}
				catch
				{}
			}
			return flags;
		}

		internal static void WritePermissionsAttribute(DevicePermissions permissions, XmlWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Same scheme as WriteFlagsAttribute, applied to DevicePermissions under the
			// Permissions attribute.
			LStringBuilder sb = new LStringBuilder();
			foreach (DevicePermissions permission in Enum.GetValues(typeof (DevicePermissions)))
			{
				if ((permissions & permission) == permission)
				{
					sb.Append(Enum.GetName(typeof (DevicePermissions), permission) + " ");
				}
			}
			writer.WriteAttributeString("Permissions", sb.ToString());
		}

		internal static DevicePermissions ReadPermissionsAttribute(XmlElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			DevicePermissions permissions = (DevicePermissions) 0;
			// Empty tokens from repeated spaces are kept by this Split and skipped by the
			// whitespace check instead; unparseable names are ignored.
			foreach (string stPermission in element.GetAttribute("Permissions").Split(new Char[]{' '}))
			{
				try
				{
					if (string.IsNullOrWhiteSpace(stPermission))
						continue;
					DevicePermissions temp = (DevicePermissions) Enum.Parse(typeof (DevicePermissions), stPermission);
					permissions |= temp;
				}
				catch
				{}
			}
			return permissions;
		}
	}

	#endregion XmlHelper

	#region CommonHelper

	internal static class CommonHelper
	{
		private static readonly Version RTS_VERSION_35150 = new Version(3, 5, 15, 0);
		private static readonly Version RTS_VERSION_351280 = new Version(3, 5, 12, 80);
		private static readonly Version RTS_VERSION_35130 = new Version(3, 5, 13, 0);

		internal static System.Text.Encoding GetUserAndGroupEncoding(IOnlineDevice onlineDev)
		{
			var dev17 = onlineDev as IOnlineDevice17;
			if (dev17 != null)
			{
				Version rtsVersion = dev17.RuntimeSystemVersion;
				if (rtsVersion >= RTS_VERSION_35150 || (rtsVersion >= RTS_VERSION_351280 && rtsVersion < RTS_VERSION_35130))
					return System.Text.Encoding.UTF8;
				return System.Text.Encoding.ASCII;
			}

			return System.Text.Encoding.ASCII; //default encoding
		}
	}

	#endregion CommonHelper
}
