/*
 * Builds the editor pages for a submodule connector. A parameter page is always present. A port
 * page is added when the topology panel is enabled and the host parameter set has the checked
 * parameter ID. An IO-Link page is added when subslot 1 belongs to the IO-Link profile. Reload
 * registers each page once, refreshes the base class's hidden-parameter list and reloads the
 * pages; Save commits them in the same order. The editor adds itself to GsdmlBuffer on
 * construction and removes itself in Dispose.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.ProfinetIO
{
    class PNIOSubmoduleConnectorEditor : PNIOMasterConfigConnectorEditorBase, IConnectorEditor, IDisposable
    {
        // subslot 1 only
        private readonly PNIOSubmoduleParametersPage _configPage;
        private readonly PortSubmoduleControl _portPage;
        private readonly IOLinkConfigPage _iolinkPage;
        private readonly IEditorPage[] _pages;
        public IEditorPage[] Pages { get { return _pages; } }

        private bool _bInit = false;

        public PNIOSubmoduleConnectorEditor(IConnector submoduleCon)
        {
            Init(submoduleCon);	// get mandatory data for derived *msExtended classes

            // Create pages
            if (ProfinetCustomization.IsTopologyConfigPanelVisible)
            {
                // Any exception while checking for the port parameter leaves the port page out
                // instead of failing the constructor.
                try
                {
                    // The port page depends only on whether this ID, derived from the subslot-1
                    // config ID, is present.
                    int databasePortParamId = ParamIDFactory.CreateSubmoduleConfigID(1) + 50;
                    if (submoduleCon.HostParameterSet.Contains(databasePortParamId))
                    {
                        _portPage = new PortSubmoduleControl();
                    }
                }
                catch(Exception)
                {
                    // so no port page
                }
            }
            _configPage = new PNIOSubmoduleParametersPage();
            SubModuleData2 data = new SubModuleData2();
            // Reading subslot 1 is not guarded, so a failure here propagates out of the
            // constructor.
            Submodule submodule = data.ReadSubmodule(submoduleCon, 1);
            if (submodule.api == IOLinkConstants.IOL_Profile)
            {
                _iolinkPage = new IOLinkConfigPage();
            }

            // Page order is parameters, then port, then IO-Link.
            List<IEditorPage> list = new List<IEditorPage>();
            list.Add(_configPage);
            if (_portPage != null)
            {
                list.Add(_portPage);
            }
            if (_iolinkPage != null)
            {
                list.Add(_iolinkPage);
            }
            _pages = list.ToArray();

            GsdmlBuffer.AddEditor(this);
        }

        /// <summary>
        /// Must be called to take the editor out of GsdmlBuffer; nothing else here removes it.
        /// </summary>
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
            try
            {
                // Pages are registered on the first Reload only and unregister themselves when
                // disposed.
                if (!_bInit)
                {
                    _configPage.register(this);
                    _configPage.Disposed += (a, b) =>
                                            { _configPage.unregister(this); };
                    if (_portPage != null)
                    {
                        _portPage.register(this);
                        _portPage.Disposed += (a, b) =>
                                                { _portPage.unregister(this); };
                    }
                    if (_iolinkPage != null)
                    {
                        _iolinkPage.register(this);
                        _iolinkPage.Disposed += (a, b) =>
                                                { _iolinkPage.unregister(this); };
                    }
                    _bInit = true;
                }

                //Device Visibility
                GetHiddenParams();

                // Runs after GetHiddenParams, so the pages reload with the current
                // hidden-parameter list.
                _configPage.Reload();
                if (_portPage != null)
                {
                    _portPage.Reload();
                }
                if(_iolinkPage != null)
                {
                    _iolinkPage.Reload();
                }
            }
            catch (Exception e)
            {
                // Errors during reload are shown in the message service and not rethrown; pages
                // after the failing one are not reloaded.
                APEnvironment.MessageService.Error(e.ToString(), "Exception");
            }
        }

        /// <summary>
        /// Save the visible data to the meta object.
        /// </summary>
        /// <param name="bCommit">If true the data will be committed.</param>
        public void Save(bool bCommit)
        {
            // save to meta object
            if (bCommit)
            {
                try
                {
                    // An exception from one page's save skips the saves of the pages after it.
                    _configPage.Save(bCommit);
                    if (_portPage != null)
                    {
                        _portPage.Save(bCommit);
                    }
                    if(_iolinkPage != null)
                    {
                        _iolinkPage.Save(bCommit);
                    }
                }
                catch (Exception e)
                {
                    APEnvironment.MessageService.Error(e.ToString(), "Exception");
                }
            }
        }
        #endregion
    }
}
