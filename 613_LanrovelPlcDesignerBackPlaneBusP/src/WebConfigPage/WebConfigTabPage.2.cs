using System;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.ObjectManager;
using System.Xml;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.WebConfigPage
{
    #region WebConfigTabPageFactory

    /// <summary>
    /// factory creating instances of IConnectorEditorFactory
    /// </summary>
    [TypeGuid("{13E3501B-9C1C-4e35-BC37-F59FF4D017F6}")]
    class WebConfigTabPageFactory : IConnectorEditorFactory
    {
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new WebConfigTabPageConnectorEditor(deviceObject, connector, paramFilter);
        }


        /// <summary>
        /// Returns 100 for the master connector (module type 0x100) of device types 4096 and 4102,
        /// otherwise -1 so the tab is not offered.
        /// </summary>
        public int GetMatch(_3S.ElreVia.DeviceObject.IDeviceObject deviceObject, _3S.ElreVia.DeviceObject.IConnector connector)
        {

            int m = -1;

            if ( (deviceObject.DeviceIdentification.Type == 4096)
              || (deviceObject.DeviceIdentification.Type == 4102) )
            {

                if (connector.ModuleType == 0x100)
                {
                    m = 100;

                    foreach (ICustomItem item in deviceObject.CustomItems)
                    {

                        // Only the first custom item named WebConfig is parsed; the break after
                        // the reader closes skips any further items.
                        if (item.Name != "WebConfig")
                            continue;
                        
                        System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(item.Data));
                        // No resolver, so external entities or DTD references in the stored data
                        // are not fetched while parsing.
                        reader.XmlResolver = null;
                        Boolean isWebConfig = false;

                        // The loop stops after the first WebConfig end tag, so only the first
                        // WebConfig element decides; a later Available="false" is never read.
                        while (reader.Read() && isWebConfig == false)
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    {
                                        if (reader.Name == "WebConfig")
                                        {
                                            // Only the exact string "false" hides the tab; a
                                            // missing attribute or any other value keeps the
                                            // match.
                                            if (reader.GetAttribute("Available") == "false")
                                            {
                                                m = -1;
                                            }
                                        }

                                        break;
                                    }
                                case System.Xml.XmlNodeType.EndElement:
                                    {
                                        if (reader.Name == "WebConfig")
                                        {
                                            isWebConfig = true;

                                        }
                                        break;
                                    }
                            }


                        }

                        reader.Close();

                        break;
                    }

                }


            }


            return m;
        }
    }

    #endregion


    #region WebConfigTabPageConnectorEditor
    public class WebConfigTabPageConnectorEditor : IConnectorEditor
    {
        IConnectorEditorFrame _edFrame;
        int _iConnId;
        HideParameterDelegate _paramFilter;
        IEditorPage[] _pages;


        public WebConfigTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;


            _pages = new IEditorPage[]
			{ 
				new WebConfigTabPage(this, connector)
				
			};
        }

        #region IConnectorEditor Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _edFrame; }
            set
            {
                _edFrame = value;
                // The page is told only once a non-null frame is set, so it can rely on the frame
                // being available from then on.
                if (_edFrame != null)
                    ((WebConfigTabPage)_pages[0]).ConnectorEditorFrameAssigned();
            }
        }

        public int ConnectorId
        {
            get { return _iConnId; }
            set { _iConnId = value; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        /// <summary>
        /// False keeps the generic parameter editor visible beside this tab.
        /// </summary>
        public bool HideGenericEditor
        {
            get { return false; }
        }

        public IEditorPage[] Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Reload and Save do nothing; this editor keeps no state of its own to refresh or commit.
        /// </summary>
        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }

        #endregion

      

    }
    #endregion


}
