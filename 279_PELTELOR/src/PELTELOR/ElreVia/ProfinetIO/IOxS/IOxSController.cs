/*
 * Keeps the IOxS tree page in step with the project and carries out its edits. It subscribes to
 * project structure changes on construction, marks a reload as pending when a relevant change
 * arrives, and reloads only while the page is visible. Because changed starts true, the first time
 * Visible turns true a load runs. Reload locks the page, loads the slave and its modules from the
 * ConfigManager, takes the IOxS settings from the editor's PN config and passes the slave to
 * DisplayData. UpdateIOXS writes a status entry's active state back, and OpenMappingEditor opens
 * the device editor at a channel or status entry.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class IOxSController : IDisposable
	{
		private readonly IOxSControl control;
		private IProjectStructure ps;
		internal IOxSSettings ioxsSettings;
		private bool visible;
		private bool changed = true;

		internal IOxSController( IOxSControl control )
		{
			this.control = control;
			this.ps = APEnvironment.ObjectMgr.GetProjectStructure( PrimaryProjectHandle );
			this.ps.Changed += new PSChangedEventHandler( ProjectChanged );
		}

		/// <summary>
		/// Removing a newly created delegate works because delegates compare by target and method;
		/// ps is set to null so a second Dispose does nothing.
		/// </summary>
		public void Dispose()
		{
			if( this.ps != null )
			{
				this.ps.Changed -= new PSChangedEventHandler( ProjectChanged );
				this.ps = null;
			}
		}

		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
				if( this.visible && this.changed )
				{
					Reload();
				}
			}
		}

		private void ProjectChanged( object sender, PSChangedEventArgs e )
		{
			// Only changes that are not removals and that touch device objects or explicit
			// connectors count as relevant.
			IPSChange[] matches = Array.FindAll<IPSChange>( e.Changes, delegate( IPSChange match )
			{
				return
				( match.Action != PSChangeAction.Removed && ( typeof( IDeviceObject ).IsAssignableFrom( match.AffectedNode.ObjectType ) ||
				 typeof( IExplicitConnector ).IsAssignableFrom( match.AffectedNode.ObjectType ) ) );
			} );

			// The flag is combined, not assigned. An unrelated change while hidden keeps a reload
			// still pending from an earlier change.
			this.changed = this.changed || matches.Length != 0;

			if( this.visible && this.changed )
			{
				Reload();
			}
		}

		internal void Reload()
		{
			this.changed = false;
			control.Lock();
			//load current state
			ConfigManager cm = APEnvironment.ConfigController.ConfigManager;

			// The device object comes from the editor's read-only connector; modules are loaded
			// separately and attached to the slave before it is displayed.
			IDeviceManagerInfo mgrInfo = APEnvironment.DeviceMgr.CreateInfo( control.GetConnector( false ).GetDeviceObject() );
			SlaveConfig slave = cm.LoadSlaveConfig( mgrInfo );
			slave.moduleDevices = cm.LoadModules( mgrInfo );

			if( control != null && control.editor != null )
			{
				PNIOConfig config = control.editor.GetPNConfig();
				if( config != null )
				{
					// ioxsSettings keeps its previous value when the editor has no PN config.
					this.ioxsSettings = config.masterConfig.ioxs;
				}
			}

			if( control != null )
			{
				control.DisplayData( slave );
			}

			if( control != null )
				control.Unlock();
		}

		/// <summary>
		/// Read on every access, so it follows whichever project is currently primary.
		/// </summary>
		internal static int PrimaryProjectHandle
		{
			get
			{
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
		}

		/// <summary>
		/// Writes one status entry's active state through the ConfigManager; the code passed
		/// depends on whether the device is a SlaveConfig, a ModuleConfig or any other kind. The
		/// tree is reloaded only when the update succeeds and the device is not a SlaveConfig.
		/// </summary>
		internal void UpdateIOXS( IOxSNode node, bool active )
		{
			ConfigManager cm = APEnvironment.ConfigController.ConfigManager;

			PNIODevice dev = node.SubmoduleNode.PnDevice;
			Submodule submod = node.SubmoduleNode.Submodule;

			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			int module = 0;

			bool refresh = true;
			if( dev is SlaveConfig )
			{
				module = 81;
				refresh = false;
			}
			else if( dev is ModuleConfig )
			{
				module = 82;
			}
			else
			{
				module = 84;
			}

			control.Lock();
			if( cm.UpdateIOXS( projectHandle, dev.guid, module, submod, node.Type, active ) )
			{
				if( refresh )
					Reload();
			}
			control.Unlock();
		}

		/// <summary>
		/// Opens the default editor for the owning device object and, for InputPS or OutputPS
		/// entries that exist, selects the entry by its posId; OutputCS opens the editor with
		/// nothing selected.
		/// </summary>
		internal void OpenMappingEditor( IOxSNode node )
		{
			PNIODevice dev = node.SubmoduleNode.PnDevice;
			Submodule submod = node.SubmoduleNode.Submodule;

			int projectHandle = PrimaryProjectHandle;

			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub( projectHandle, dev.guid );
			Type type = stub.ObjectType;
			Type[] embeddedTypes = stub.EmbeddedObjectTypes;

			Guid viewGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory( type, embeddedTypes );
			IEditorView editorView = (IEditorView)APEnvironment.Engine.Frame.OpenEditorView( stub, viewGuid, null );

			if( submod.inputPS != null && node.Type == IOxSNode.IOxSType.InputPS )
			{
				editorView.Select( submod.inputPS.posId, 0 );
			}

			if( submod.outputPS != null && node.Type == IOxSNode.IOxSType.OutputPS )
			{
				editorView.Select( submod.outputPS.posId, 0 );
			}
		}

		/// <summary>
		/// Same as the status-entry overload, but selects the channel's posId when the channel info
		/// is present.
		/// </summary>
		internal void OpenMappingEditor( IONode node )
		{
			PNIODevice dev = node.SubmoduleNode.PnDevice;
			Submodule submod = node.SubmoduleNode.Submodule;

			int projectHandle = PrimaryProjectHandle;

			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub( projectHandle, dev.guid );
			Type type = stub.ObjectType;
			Type[] embeddedTypes = stub.EmbeddedObjectTypes;

			Guid viewGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory( type, embeddedTypes );
			IEditorView editorView = (IEditorView)APEnvironment.Engine.Frame.OpenEditorView( stub, viewGuid, null );

			if( node.ChannelInfo != null )
			{
				editorView.Select( node.ChannelInfo.posId, 0 );
			}
		}
	}
}
