using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.IOxS;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace _3S.ElreVia.ProfinetIO
{
	/// <summary>
	/// Editor for a field device connector; it may add an options page when port submodules exist
	/// and an IOxS page when the controller reports IOxS modes.
	/// </summary>
	class PNIOSlaveConnectorEditor : PNIOMasterConfigConnectorEditorBase, IConnectorEditor, IDisposable, IBaseDeviceEditor2
	{
		private readonly PELTELOR.ElreVia.ProfinetIO.ConfigControls.SlaveConfigControl slaveConfigPage;
		private readonly PELTELOR.ElreVia.ProfinetIO.ConfigControls.SlaveOptionsConfigControl slaveOptionsConfigPage;
		private readonly IOxSControl ioxsPage;

		private readonly IEditorPage[] _pages;
		public IEditorPage[] Pages { get { return _pages; } }

		private uint ioxsModes = 0;

        /// <summary>
        /// Supported IOxS modes, given by the responsible ProfiNet master
        /// </summary>
        public uint IoxsModes
        {
            get { return ioxsModes; }
            set { ioxsModes = value; }
        }

		private bool _bInit = false;

		public PNIOSlaveConnectorEditor(IConnector slaveCon)
		{
			Init(slaveCon); // get mandatory data for derived *msExtended classes

            // Check for supported IOxS modes, given by the responsible ProfiNet master
            try
            {
                // Reads the IOxS modes from the responsible controller's parameters; if there is
                // no controller or the read throws, IoxsModes stays 0 and no IOxS page is added.
                IConnector masterCon = APEnvironment.ConfigController.ConfigManager.GetPNMasterConnector(slaveCon);
                if (masterCon != null)
                {
                    ParameterSetAdapter ro = new ParameterSetAdapter(masterCon.HostParameterSet as PELTELOR.ElreVia.DeviceObject.IParameterSet2);
                    this.IoxsModes = (uint)ro.ReadNumber<uint>((long)ProfinetMasterConstants.SupportedIOXS);
                }
            }
            catch (Exception)
            {
            }
            
            List<IEditorPage> pages = new List<IEditorPage>();

			// Create pages
			slaveConfigPage = new PELTELOR.ElreVia.ProfinetIO.ConfigControls.SlaveConfigControl();
            pages.Add(slaveConfigPage);

            // check if topology page is to be shown
            if (ProfinetCustomization.IsTopologyConfigPanelVisible)
            {
                int nNumOfPortSubModules = 0;
                SubModuleData data = SubModuleDataFactory.CreateInstance(slaveCon);
                List<Submodule> submodules = data.ReadSubmodules(slaveCon);
                foreach(Submodule submodule in submodules)
                {
                    // The top nibble of the subslot number selects the slot range; only the ranges
                    // 0x8000 and 0x9000 count here.
                    ushort usSlotNr = (ushort)(submodule.subslotNumber & 0xF000);
                    ushort port = (ushort)((submodule.subslotNumber & 0x0F00) >> 16);
                    ushort chan = (ushort)(submodule.subslotNumber & 0xFF);
                    if ((usSlotNr == 0x8000)
                        || (usSlotNr == 0x9000))
                    {
                        // Port is unsigned, so the port test always passes; a submodule counts as
                        // a port only when its low byte is above zero, for example 0x8001 counts
                        // but 0x8000 does not.
                        if ((port >= 0) && (chan > 0))
                        {
                            nNumOfPortSubModules++; // port submodule                        
                        }
                    }
                }
                // The options page is created only when at least one port submodule is found.
                if (nNumOfPortSubModules > 0)
                {
                    slaveOptionsConfigPage = new PELTELOR.ElreVia.ProfinetIO.ConfigControls.SlaveOptionsConfigControl();
                    pages.Add(slaveOptionsConfigPage);
                }
            }

            if (this.IoxsModes > 0)
            {
                this.ioxsPage = new IOxSControl();
                pages.Add(this.ioxsPage);
            }

            this._pages = pages.ToArray();
        
            // Registers the editor with GsdmlBuffer; Dispose removes it again, so every editor
            // that is created must also be disposed.
            GsdmlBuffer.AddEditor(this);
		}
        
        public void Dispose()
        {
            GsdmlBuffer.RemoveEditor(this);
        }

		#region IConnectorEditor Members

		/// <summary>
		/// Inform the editor that it has to reload the visible data.
		/// </summary>
		public void Reload()
		{
			_reload = true;
			try
			{
				if(!_bInit)
				{
					slaveConfigPage.register(this);
					slaveConfigPage.Disposed += (a,b)=>
											{ slaveConfigPage.unregister(this);};
					if (slaveOptionsConfigPage != null)
					{
						slaveOptionsConfigPage.register(this);
						slaveOptionsConfigPage.Disposed += (a, b) =>
						{ slaveOptionsConfigPage.unregister(this); };
					}
					if (ioxsPage != null)
					{
						ioxsPage.Register(this);
						ioxsPage.Disposed += (a, b) =>
						{ ioxsPage.Unregister(this); };
					}
					_bInit = true;
				}
				//Device Visibility
				GetHiddenParams();

				//read GSDML file and convert to metaobject data
				slaveConfigPage.Reload(); 

				if (slaveOptionsConfigPage != null)
				{
					slaveOptionsConfigPage.Reload();
				}

				if (ioxsPage != null)
				{
					ioxsPage.Reload();
				}
			}
			catch(Exception e)
			{
				APEnvironment.MessageService.Error(e.ToString(), "Exception");
			}
			finally
			{
				_reload = false;
			}
		}

		/// <summary>
		/// Save the visible data to the meta object.
		/// </summary>
		/// <param name="bCommit">If true the data will be committed.</param>
		public void Save(bool bCommit)
		{
			//save to metaobj
			if(bCommit)
			{
				try
				{
                    // The IOxS page is never saved.
                    slaveConfigPage.Save(bCommit);
                    if(slaveOptionsConfigPage != null)
                    {
                        slaveOptionsConfigPage.Save(bCommit);
                    }
                    return;
                }
				catch(Exception e)
				{
					APEnvironment.MessageService.Error(e.ToString(), "Exception");
				}
			}
		}

		/// <summary>
		/// Select the appropriate configuration page for the position.
		/// </summary>
		/// <param name="lPosition">registered platform object for navigation</param>
		/// <param name="nOffset">Offset</param>
		/// <param name="nLength">Length</param>
		/// <returns></returns>
		public IEditorPage Select(long lPosition, int nOffset, int nLength)
		{
			// The IOxS page is never returned from Select.
			if(lPosition == 0) // editable obj
				return slaveConfigPage;

			if(slaveConfigPage.TrySelect(lPosition, nLength))
			{
				return slaveConfigPage;
			}

            if(slaveOptionsConfigPage != null)
            {
                if(slaveOptionsConfigPage.TrySelect(lPosition, nLength))
			    {
				    return slaveOptionsConfigPage;
                }
            }

			return null;
		}

		/// <summary>
		/// Orders two positions to handle the order in the resulting structured view.
		/// </summary>
		/// <param name="nPosition1">Position 1</param>
		/// <param name="nOffset1">Optional offset in position 1</param>
		/// <param name="nPosition2">Position 2</param>
		/// <param name="nOffset2">Optional offset in position 2</param>
		/// <returns>Positive value if position 1 comes before position 2, otherwise 0 or a negative value.</returns>
		public int ComparePositions(long nPosition1
			, int nOffset1
			, long nPosition2
			, int nOffset2)
		{
			return 0;
		}

		#endregion
	}
}
