using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.Trace;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	/// <summary>
	/// Opens the trace configuration dialog. Before it does, the editor looks up the owning
	/// application and the data source named in the element's description tree.
	/// </summary>
	public class TraceTreeTableViewEditor : IPropertyViewEditor
	{
		#region Data

		Guid _gdObject;

		int _nProjectHandle;

		string _stDataSource;

		string _stApplication;

		GenericVisualElem _genericVisualElem;

		ITypeNodeTree _descriptionTree;
		#endregion



		#region Constructor

		public TraceTreeTableViewEditor(int nProjectHandle, Guid objectGuid, GenericVisualElem genericVisualElem)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = objectGuid;
			_genericVisualElem = genericVisualElem;
		}

		#endregion
		/// <summary>
		/// Gives null unless exactly one node carries the attribute and that node is a basic node
		/// holding a string. Zero matches or several matches both count as unset.
		/// </summary>
		private string GetConfiguredValue(string stAttribute)
		{
			string retVal = null;

			ITypeNode[] nodes = Utilities.FindTypeNodesByAttribute(_descriptionTree, stAttribute);
			if (nodes != null && 1 == nodes.Length)
			{
				IBasicTypeNode node = nodes[0] as IBasicTypeNode;

				if (node != null)
				{
					retVal = node.Value as string;
				}
			}
			return retVal;
		}

		#region Implementation of interface IPropertyViewEditor

		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			var bundle = nodeDescription.Value as ElementPacketBundle;
			// These fields are read again on every edit, so changes to the description tree since
			// the last edit are picked up.
			_descriptionTree = _genericVisualElem.DescriptionTree;
			_stApplication = GetConfiguredValue("Application");
			_stDataSource = GetConfiguredValue("DataSource");
			// Stays -1 when there is no primary project, but the dialog is then skipped anyway.
			int nProjectHandle = -1;
			Guid applicationGuid = Guid.Empty;
			IDataSourceObject ds = null;

			if (bundle != null && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				var vElemObject = APEnvironment.ObjectMgr.GetObjectToRead(
										 nProjectHandle,
										 this._gdObject);

				// bundle is known to be non-null here.
				var applicationObject = APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(
										 vElemObject,
										 bundle.Element);
				// With no containing application, applicationGuid stays Guid.Empty and is passed
				// to the dialog that way.
				if(applicationObject != null)
				{
					applicationGuid = applicationObject.ObjectGuid;
				}


				if (!string.IsNullOrEmpty(_stDataSource))
				{ 
					var children = APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(IDataSourceObject));
					if ((children != null) && (0 < children.Count))
					{
						bool res = false;
						int i = 0;
						
						// Takes the first data source whose name matches exactly, with a
						// case-sensitive comparison. If none matches, ds stays null.
						while (res == false && i < children.Count)
						{
							if (children[i].MetaObject.Name.Equals(_stDataSource))
							{
								res = true;
							}
							else
							{
								i++;
							}
						}
						if(res == true)
						{
							ds = children[i] as IDataSourceObject;
						}
					}
				}
			}

			DialogResult dlgResult = DialogResult.Cancel; 
			ITraceMgrPacket packet = null;

			if (bundle != null && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				TraceConfigDialog dlg = null;
				try
				{
					dlg = new TraceConfigDialog(nProjectHandle, applicationGuid, this._gdObject, bundle.Packet, bundle.Element, ds);
					dlgResult = dlg.ShowDialogAndStorePosition();
					// ModifiedPacket is read before Dispose, while the dialog still exists.
					packet = dlg.ModifiedPacket;
				}
				finally
				{
					if (dlg != null)
					{
						dlg.Dispose();
					}
				}
			}

			bEditComplete = true;
			Label l = new Label();
			l.Size = new System.Drawing.Size(0, 0);
			// OK wraps the modified packet in a new bundle with the same Element, so the old
			// bundle is not changed. Any other result hands back the original bundle.
			if (DialogResult.OK == dlgResult)
			{
				ElementPacketBundle newBundle = new ElementPacketBundle();
				newBundle.Packet = packet;
				newBundle.Element = bundle.Element;
				l.Tag = newBundle;
			}
			else
			{
				l.Tag = bundle;
			}
			return l;
		}

		/// <summary>
		/// Accepts the editing process and returns a new value based on the editing process.
		/// </summary>
		/// <param name="nodeDescription">An IPropertyViewNodeDescription instance describing the Node whose the editing process should be performed on.</param>
		/// <param name="control">An Control instance which has been delivered by BeginEdit.</param>
		/// <returns>The new value.</returns>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			ElementPacketBundle bundle = control.Tag as ElementPacketBundle;
			if (bundle == null)
			{
				return nodeDescription.Value; 
			}
			return bundle;
		}

		/// <summary>
		/// Retrieves a Boolean indicating whether the editing should start when the user clicks 
		/// on an item in a column of the PropertyView control.
		/// </summary>
		/// <param name="nodeDescription">An IPropertyViewNodeDescription instance describing the Node whose the editing process should be performed on.</param>
		/// <param name="nColumnIndex">The zero-based column index of the column whose the editing process should be performed on.</param>
		/// <returns>true if the editing process should start when the user clicks on an item in a column, otherwise false.</returns>
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return true;
		}

		#endregion
	}
}
