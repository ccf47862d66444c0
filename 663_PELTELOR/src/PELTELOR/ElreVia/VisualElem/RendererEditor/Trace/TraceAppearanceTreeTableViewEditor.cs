using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	/// <summary>
	/// Cell editor that opens the trace appearance dialog for an ElementPacketBundle value. One
	/// instance serves every cell the factory hands it to, so it keeps only the project handle and
	/// object guid given at construction.
	/// </summary>
	public class TraceAppearanceTreeTableViewEditor : IPropertyViewEditor
	{
		#region Data

		Guid _gdObject;

		int _nProjectHandle;

		#endregion


		#region Constructor

		public TraceAppearanceTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = objectGuid;
		}

		#endregion


		#region Implementation of interface IPropertyViewEditor

		/// <summary>
		/// Begins the editing process.
		/// </summary>
		/// <param name="nodeDescription">An IPropertyViewNodeDescription instance describing the Node whose the editing process should be performed on.</param>
		/// <param name="nColumnIndex">The zero-based column index of the column whose the editing process should be performed on.</param>
		/// <param name="cImmediate">A character that should be processed on initial editing. A value of \0 indicates that no character has been entered.</param>
		/// <param name="bEditComplete">If this parameter is set to false the editing will not be stopped but instead
		/// another character will be asked from the user. The editing process will not finish unless this parameter is set to true by the object.</param>
		/// <returns>A Control that will be used for editing. The Control is expected to fit into
		/// the cell defined by the column width, the node height and the absolute Location
		/// of the node.</returns>
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// A value that is not an ElementPacketBundle leaves bundle null, so no dialog opens
			// and the edit ends as cancelled.
			var bundle = nodeDescription.Value as ElementPacketBundle;
			DialogResult dlgResult = DialogResult.Cancel;

			// Without a primary project no dialog is shown and dlgResult stays Cancel.
			if (bundle != null && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				PELTELOR.ElreVia.VisualElem.Trace.Appearance.AppearanceSettingsDialog dlg = null;
				try
				{
					dlg = new PELTELOR.ElreVia.VisualElem.Trace.Appearance.AppearanceSettingsDialog(bundle.Packet, null, this._nProjectHandle, _gdObject, ETraceMgrPacketConsumer.TmpcFunctionBlock, bundle.Element);
					// ShowDialogAndStorePosition blocks until the user closes the dialog.
					dlgResult = dlg.ShowDialogAndStorePosition(null);

					// modifiedPacket is never used, so the bundle returned below is the original
					// one and carries whatever the dialog changed on it in place.
					var modifiedPacket = dlg.ModifiedPacket;
				}
				finally
				{
					// dlg stays null if the constructor throws, so this guard keeps Dispose from
					// raising a second exception inside finally.
					if (dlg != null)
					{
						dlg.Dispose();
					}
				}
			}

			// Set before returning so the view never asks for another character; the dialog has
			// already done all the input.
			bEditComplete = true;
			if (DialogResult.Cancel == dlgResult)
			{
				// A null control means the edit was cancelled.
				return null;
			}
			// A zero-size Label is an invisible carrier; AcceptEdit reads the bundle back from
			// Tag.
			return new Label() { Size = new System.Drawing.Size(0, 0), Tag = bundle };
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
				// A Tag that is not a bundle keeps the cell value unchanged.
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
