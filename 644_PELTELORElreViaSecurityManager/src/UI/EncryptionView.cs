/*
 * Builds a read-only tree of the primary project's devices, their applications and the
 * certificates those applications encrypt for, and supplies the combo box text for project
 * encryption choices. Refill first maps each application to its nearest device ancestor, then adds
 * one root row per device with its application rows beneath. Each application row is labelled by
 * encryption kind, and X509 application rows get one certificate child per resolvable thumbprint.
 * EncryptionNode stores the label and icon for the first column, and TechnologyItem turns a
 * ProjectEncryptionTechnology value into display text.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Security;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
	#region EncryptionModel

	/// <summary>
	/// Tree-table model whose rows are EncryptionNode devices and applications plus CertNode
	/// certificates; the first column holds icon and name, the other five show certificate details.
	/// </summary>
	public class EncryptionModel : AbstractTreeTableModel
	{
		internal EncryptionModel()
		{
			// The name column has no header text and uses the icon-label renderer, while the
			// detail columns use plain label renderers.
			base.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(Resources.Generic_IssuedFor, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(Resources.Generic_IssuedBy, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(Resources.Generic_ValidFrom, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(Resources.Generic_ValidUntil, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(Resources.Generic_Thumbprint, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Empties the tree without reading the project again; Refill is needed to show content.
		/// </summary>
		internal void Clear()
		{
			base.UnderlyingModel.ClearRootNodes();
		}

		internal void Refill()
		{
			// Clearing first lets Refill be called repeatedly without duplicating rows.
			base.UnderlyingModel.ClearRootNodes();

			// appToDevDic maps application GUID to owning device GUID, and ldevDic maps device
			// GUID to display name; together they drive the second pass.
			IDictionary<Guid, Guid> appToDevDic = new LDictionary<Guid, Guid>();
			IDictionary<Guid, string> ldevDic = new LDictionary<Guid, string>();
			// Any exception during enumeration ends the refill silently, and the rows added up to
			// that point stay in the tree.
			try
			{
			// Without a primary project the tree stays empty.
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
				int prjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				Guid[] allObjs = APEnvironment.ObjectMgr.GetAllObjects(prjHandle);
				if (allObjs != null)
					{
					//search for all application objects
                    foreach (Guid ob in allObjs)
						{
                        IMetaObjectStub metaOb = APEnvironment.ObjectMgr.GetMetaObjectStub(prjHandle, ob);
						// Only application objects that have a parent are placed; a parentless
						// application never appears in the tree.
						if (typeof(IApplicationObject).IsAssignableFrom(metaOb.ObjectType) && metaOb.ParentObjectGuid != Guid.Empty)
							{ 	//search the truel parent device by search for the first device on upward tree traversal 
                            IMetaObjectStub metaParent = APEnvironment.ObjectMgr.GetMetaObjectStub(prjHandle, metaOb.ParentObjectGuid);
                            // Walks upward until a device type is found, e.g. application, then an
                            // intermediate folder, then a device, which takes two steps; the first
                            // device reached becomes the owner.
                            while (!typeof(IDeviceObject).IsAssignableFrom(metaParent.ObjectType))
                                metaParent = APEnvironment.ObjectMgr.GetMetaObjectStub(prjHandle, metaParent.ParentObjectGuid);
							//link the application obejct to its device
                            appToDevDic.Add(metaOb.ObjectGuid, metaParent.ObjectGuid);
                            // The indexer rather than Add is used because several applications can
                            // share one device, which must appear once.
                            ldevDic[metaParent.ObjectGuid] = metaParent.Name;
							}
						}
					// iterate over all logical devices and add all corresponding applications via visitor
					foreach (KeyValuePair<Guid, string> pair in ldevDic)
						{
                        Guid devGuid = pair.Key;
                        // Device rows have no parent node and an empty application GUID.
                        EncryptionNode deviceNode = new EncryptionNode(null, pair.Value, EncryptionNodeType.Device, devGuid, Guid.Empty);
						base.UnderlyingModel.AddRootNode(deviceNode);

						// Every device scans the whole application map, so the cost grows with
						// devices times applications.
						foreach (KeyValuePair<Guid, Guid> pair2 in appToDevDic)
							{
							if (pair2.Value == devGuid)
								{
                                // Stays null when no thumbprint resolves to a certificate, which
                                // yields an application row with no certificate children.
                                X509Certificate2Collection certs = null;
								Guid appGuid = pair2.Key;

                                // The full object is read because the encryption flags are on the
                                // object, not on the meta stub.
                                IMetaObject metaOb = APEnvironment.ObjectMgr.GetObjectToRead(prjHandle, appGuid);
                                // NoEncryption is kept when neither interface matches or no
                                // encryption flag is set.
                                EncryptionNodeType nodetype = EncryptionNodeType.NoEncryption;  
                                // check if application object has enforced encryption
								IApplicationObject8 appOb8 = metaOb.Object as IApplicationObject8;
								// IApplicationObject8 carries the X509 settings; objects without
								// it are read through IApplicationObject5 in the else branch.
								if (appOb8 != null)
								    {
									// The X509 flag is checked first, so SimpleEncryption or
									// EncryptedDownload below is only checked without it. Its certificates
									// are collected and attached.
									if (appOb8.EncryptedDownloadWithX509Certificates)
                                        {
                                        nodetype = EncryptionNodeType.X509Encryption;
                                        // A null thumbprint list still marks the row as X509
                                        // encrypted, just without certificates.
                                        if(appOb8.EncryptedDownloadX509Thumbprints != null)
                                            { //get certificats for thumbprints
                                            foreach(string stHash in appOb8.EncryptedDownloadX509Thumbprints)
                                                {
                                                // Thumbprints with no matching encryption
                                                // certificate are skipped silently.
                                                X509Certificate2 cert = SecurityManager.Singleton.X509CertificateProvider.GetCertForThumbprint(X509UseCase.Encryption, stHash);
                                                if(cert != null)
                                                    { // if found add to collection
                                                    // The collection is created lazily on the first
                                                    // certificate found.
                                                    if(certs == null)
                                                        certs = new X509Certificate2Collection(cert);
                                                    else
                                                        certs.Add(cert);
                                                    }
                                                }
                                            }
                                        }
									 else if (((IApplicationObject5)metaOb.Object).SimpleEncryption)
									 	nodetype = EncryptionNodeType.SimpleEncryption;
									 else if (((IApplicationObject5)metaOb.Object).EncryptedDownload)
									 	nodetype = EncryptionNodeType.WibuEncryption;
									 }
                                else // check with old interfaces
                                	{
									IApplicationObject5 appOb5 = metaOb.Object as IApplicationObject5;
									if (appOb5 != null)
										{
										if (appOb5.SimpleEncryption)
											nodetype = EncryptionNodeType.SimpleEncryption;
										else if (appOb5.EncryptedDownload)
											nodetype = EncryptionNodeType.WibuEncryption;														
										}
									}
                                // create appl node and add to device node
                                EncryptionNode appNode = new EncryptionNode(deviceNode, metaOb.Name, nodetype, devGuid, appGuid);
								deviceNode.AddChild(appNode);
								// The index passed is the position just appended, e.g. the third
								// application under a device is reported at index 2; device roots
								// added above raise no such event here.
								RaiseInserted(new TreeTableModelEventArgs(deviceNode, deviceNode.ChildCount - 1, appNode));
                                // add certs to application node if any
								if(certs != null)
								    foreach(X509Certificate2 child in certs)
									    {
									    // The certificate row gets the application row as its
									    // parent.
									    CertNode childNode = new CertNode(child, appNode);
									    appNode.AddChild(childNode);
										RaiseInserted(new TreeTableModelEventArgs(appNode, appNode.ChildCount - 1, childNode));
									    }
								}
							}
						}
					}
                }
            }
			catch 
				{ //if not possible to enumerate thrown
				}

		}

	}
	#endregion

	#region Node

	/// <summary>
	/// Row for a device or an application; Device and Application identify which project objects it
	/// stands for.
	/// </summary>
	internal class EncryptionNode : ITreeTableNode
	{
		public int ChildCount
		{
			get
			{
				return _children.Count;
			}
		}
		public bool HasChildren
		{
			get
			{
				return _children.Count > 0;
			}
		}
		public ITreeTableNode Parent
		{
            get
            {
                return null;
            }
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		/// <summary>
		/// Reference comparison over direct children; returns -1 when the node is not a child.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			for (int nI = 0, nCount = _children.Count; nI < nCount; nI++)
				if (_children[nI] == node)
					return nI;
			return -1;
		}

		/// <summary>
		/// Column 0 returns the icon cell built in the constructor; all other columns show an empty
		/// string.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
		    if(nColumnIndex == 0)
		        {
		        return _dataIcon;
		        }
		    else
		        {
		        return string.Empty;
		        }

		}


		/// <summary>
		/// Rows are read-only, so every column reports not editable.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{

		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{

		}

		/// <summary>
		/// Guid.Empty for device rows, and the application's GUID for application rows.
		/// </summary>
		internal Guid Application
			{
			get
				{
				return _guidApplication;
				}
			}
		/// <summary>
		/// For a device row this is its own GUID; for an application row it is the owning device.
		/// </summary>
		internal Guid Device
			{
			get
				{
				return _guidDevice;
				}
			}


        /// <summary>
        /// Raises no model event; callers such as Refill raise RaiseInserted themselves after
        /// adding.
        /// </summary>
        internal void AddChild(ITreeTableNode treeNode)
			{
			_children.Add(treeNode);
			}

        private readonly IconLabelTreeTableViewCellData  _dataIcon;
        private readonly EncryptionNodeType _nodetype;
        private Guid _guidDevice;
		private Guid _guidApplication;
        private EncryptionNode	_parent;
		private readonly IList<ITreeTableNode> _children = new LList<ITreeTableNode>();
		private readonly string _stName;

		/// <summary>
		/// The label is the name plus a bracketed encryption kind for applications, e.g. an
		/// application named App with simple encryption reads "App (" +
		/// EncSelectionSimpleEncryption + ")".
		/// </summary>
		internal EncryptionNode(EncryptionNode parent, string stName, EncryptionNodeType nodetype, Guid guidDevice, Guid guidApplication)
            {
			_parent = parent;
	        _stName = stName;
            _nodetype = nodetype;
            _guidDevice = guidDevice;
            _guidApplication = guidApplication;

			// Each of the five defined EncryptionNodeType values sets the icon cell; devices use
			// the device bitmap and the bare name.
			switch (_nodetype)
				{
                case EncryptionNodeType.Device:
                    {
                    _dataIcon = new IconLabelTreeTableViewCellData(UIHelper.BITMAP_GENERIC_DEVICE, stName);
                    break;
                    }
                case EncryptionNodeType.NoEncryption:
					{
                    _dataIcon = new IconLabelTreeTableViewCellData(UIHelper.BITMAP_GENERIC_APP, stName + " (" + Resources.EncSelectionNoEncryption + ")");
                    break;
                    }
                case EncryptionNodeType.SimpleEncryption:
					{
                    _dataIcon = new IconLabelTreeTableViewCellData(UIHelper.BITMAP_GENERIC_APP, stName + " (" + Resources.EncSelectionSimpleEncryption + ")");
                    break;
                    }

                case EncryptionNodeType.WibuEncryption:
					{
                    _dataIcon = new IconLabelTreeTableViewCellData(UIHelper.BITMAP_GENERIC_APP, stName + " (" + Resources.EncSelectionWithLicenseManagement + ")");
                   break;
                    }

                case EncryptionNodeType.X509Encryption:
					{
                    _dataIcon = new IconLabelTreeTableViewCellData(UIHelper.BITMAP_GENERIC_APP, stName + " (" + Resources.EncSelectionX509Certificates + ")");
                   break;
                    }
                }
			}
		}

    #endregion

    #region Technology item

	/// <summary>
	/// Class for displaying Encryption technology as combobox item 
	/// </summary>
	internal class TechnologyItem
		{
        private ProjectEncryptionTechnology _tech;

        internal TechnologyItem(ProjectEncryptionTechnology tech)
            {
            _tech = tech;
            }

		/// <summary>
		/// A combo box shows this text; a value outside the four cases falls back to the default
		/// type name.
		/// </summary>
		public override string ToString()
			{
            switch (_tech)
                {
                case ProjectEncryptionTechnology.NoEncryption:
                        return Resources.EncSelectionNoEncryption;
                case ProjectEncryptionTechnology.Password:
                        return Resources.EncSelectionPassword;
                case ProjectEncryptionTechnology.DongleEncryption:
                        return Resources.EncSelectionDongle;
                case ProjectEncryptionTechnology.X509Encryption:
				        return Resources.EncSelectionX509Certificates;
                }
            return base.ToString();
			}
		}

    #endregion
}
