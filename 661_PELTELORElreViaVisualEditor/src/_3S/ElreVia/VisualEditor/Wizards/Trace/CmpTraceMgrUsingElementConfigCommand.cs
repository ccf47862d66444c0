/*
 * Base for commands that open a trace configuration dialog for one visual element and write the
 * result back into the open visual editor. IsVisible and ExecuteBatch both fetch the current
 * editor from VisualCommandHelper and ask the subclass, through GetVisualElemToConfigure, which
 * element to use. ExecuteBatch reads that element's "Trace" member as a packet container and shows
 * the dialog built by CreateConfigurationDialog. On OK it either applies the packet the dialog
 * returns or, when none comes back, saves the editor and rereads its object.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	using System;
	using PELTELOR.ElreVia.Core.Commands;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.Components;
	using System.Windows.Forms;
	using VisualElem;
	using PELTELOR.ElreVia.Core.Objects;
	using APEnvironment = PELTELOR.ElreVia.VisualEditor.APEnvironment;


	/// <summary>
	/// Command base for all local trace manager declaring commands
	/// </summary>
	public abstract class CmpTraceMgrUsingElementConfigCommand : IStandardCommand
	{
		#region IStandardCommand Members

		public abstract string Name { get; }

		public abstract string[] BatchCommand { get; }

		public abstract System.Drawing.Icon SmallIcon { get;}

		/// <summary>
		/// Retrieve the visual element to invoke the configuration for.
		/// </summary>
		protected abstract IVisualElem8 GetVisualElemToConfigure(VisualEditor editor);

		/// <summary>
		/// No batch arguments are produced; ExecuteBatch does not read its arguments either.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}


		public bool Enabled
		{
			get { return true; }
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Enabled is always true, so this is the only gate: the command shows only with an open
		/// visual editor and an element the subclass reports.
		/// </summary>
		public virtual bool IsVisible(bool bContextMenu)
		{
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if (visualEditor == null)
			{
				return false;
			}

			var selectedTrace = this.GetVisualElemToConfigure(visualEditor);
			return selectedTrace != null;
		}

		
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return ToolTipText;
			}
		}

		public virtual void ExecuteBatch(string[] arguments)
		{
			VisualEditor visualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			var selElem = this.GetVisualElemToConfigure(visualEditor);
			if (visualEditor != null && selElem != null)
			{
				// Trace data lives in the element member named "Trace"; if it is missing, null or
				// not a packet container, the method ends without showing a dialog.
				IVisualElemMember member = selElem.GetVisualElemMember("Trace");
				ITraceMgrPacketContainer tracePacket = null;
				if (member != null && member.Value != null)
				{
					tracePacket = member.Value as ITraceMgrPacketContainer;
				}

				ITraceMgrPacket opDataPacketModified = null;
				if (tracePacket != null)
				{
					IMetaObject moVisu = visualEditor.GetObjectToRead();
					// Starting at Cancel means a null dialog from CreateConfigurationDialog is
					// treated like a cancelled one and nothing is written.
					DialogResult diaRes = DialogResult.Cancel;
					using(IConfigurationDialog ccd = CreateConfigurationDialog(moVisu, visualEditor.ProjectHandle, selElem , tracePacket))
					{
						if (ccd != null)
						{
							diaRes = ccd.ShowDialogAndStorePosition();
							// Only a dialog that also implements IConfigurationDialog2 can hand
							// back a modified packet; any other dialog leaves it null and takes
							// the save-and-reread branch on OK.
							IConfigurationDialog2 ccd2 = ccd as IConfigurationDialog2;
							if (ccd2 != null && DialogResult.OK == diaRes)
							{
								opDataPacketModified = ccd2.ModifiedPacket;
							}
						}
					}

					if (DialogResult.OK == diaRes)
					{
						// The editor of the trace element writes the packet back to the
						// visual element.  This is not the case until now. So save the editor
						// here and synchronize structure of this editor with the ones of
						// visual editor
						if (opDataPacketModified == null)
						{
							// The dialog has written into the element itself, so the editor is
							// saved first and its object is then reread for modification and
							// redrawn. The finally block returns the object through SetObject even
							// when the update throws.
							visualEditor.Save(true);
							// reread elements of compound
							try
							{
								moVisu = APEnvironment.ObjectMgr.GetObjectToModify(visualEditor.GetObjectToRead());
								visualEditor.UpdateAndInvalidate();
							}
							finally
							{
								if (moVisu != null)
								{
									APEnvironment.ObjectMgr.SetObject(moVisu, true, null);
								}
							}

						}
						else
						{
							// The returned packet replaces the editor's "Trace" data directly, so
							// no save or reread is needed.
							visualEditor.SetPacket(opDataPacketModified, "Trace");
						}
					}
				}
			}
		}

		/// <summary>
		/// Create a configuration dialog to track trace manager config dialog settings
		/// </summary>
		/// <param name="traceMgrPacketContainer">The container that shall be configured.</param>
		protected virtual IConfigurationDialog CreateConfigurationDialog(IMetaObject moVisu, int nProjectHandle, IVisualElem8 selectedElementToConfigure, ITraceMgrPacketContainer traceMgrPacketContainer)
		{
			// The dialog is always created, but it is initialized only when an application holding
			// the trace element's data is found; otherwise it is returned uninitialized.
			IApplicationConfigurationEvaluator appEvaluator = APEnvironment.CreateApplicationConfigurationEvaluator();

			ITraceConfigDialog4 configDialog = APEnvironment.CreateTraceConfigDialog();
			IMetaObjectStub dataContainingApplication =  appEvaluator.GetDataContainingApplication(moVisu, traceMgrPacketContainer.Element);
			if (dataContainingApplication != null)
			{
				configDialog.Initialize(nProjectHandle, dataContainingApplication.ObjectGuid, moVisu.ObjectGuid, traceMgrPacketContainer.Packet, selectedElementToConfigure);
			}
			return configDialog;
		}
		#endregion
	}
}
