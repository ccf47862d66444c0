/*
 * Collects the visualization clients that sit directly below one parent object and answers
 * questions about them for file download and web start-up handling. The constructor reads the
 * parent's sub-object stubs once and wraps each matching stub in a TargetVisuClientInfo,
 * HMIClientInfo or WebVisuClientInfo; stubs of any other type are dropped. Every query then walks
 * that fixed list, mostly through FilterByType, which matches by runtime type, so subclasses count
 * too. Each wrapper keeps only the stub and loads the full client object on first use of
 * ClientObject, caching it for later property reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Holds a snapshot of clients taken at construction; objects added to or removed from the
    /// parent afterwards are not reflected until a new instance is built.
    /// </summary>
    internal class ClientsCollection
    {
        /// <summary>
        /// Filled only by the constructor, in the order of SubObjectGuids, which is the order every
        /// query sees.
        /// </summary>
        List<ClientInfo> _clients = new List<ClientInfo>();
        /// <summary>
        /// Resolves the parent stub from the handle and GUID, then looks up the stub of every
        /// sub-object to test its object type.
        /// </summary>
        public ClientsCollection(int projectHandle, Guid visuMgrGuid)
        {
            IMetaObjectStub visuMgrMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, visuMgrGuid);
            Guid[] objectGuids = visuMgrMos.SubObjectGuids;
            foreach (Guid objectGuid in objectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                // The checks run in this order and each match stops with continue, so a type
                // implementing several of these interfaces is classified by the first test only;
                // for example, a type implementing both the target and the web interface becomes a
                // TargetVisuClientInfo.
                if (typeof(ITargetVisualizationObject).IsAssignableFrom(mos.ObjectType))
                {
                    _clients.Add(new TargetVisuClientInfo(mos));
                    continue;
                }
                // HMI objects and remote target clients share HMIClientInfo; the wrapper itself
                // tells them apart through its _isHmiTarget flag.
                if (typeof(IHMIVisualizationObject).IsAssignableFrom(mos.ObjectType) || typeof(RemoteTargetVisualizationClientObject).IsAssignableFrom(mos.ObjectType))
                {
                    _clients.Add(new HMIClientInfo(mos));
                    continue;
                }
                if (typeof(IWebVisualizationObject).IsAssignableFrom(mos.ObjectType))
                {
                    _clients.Add(new WebVisuClientInfo(mos));
                    continue;
                }

            }
        }

        /// <summary>
        /// True as soon as one client asks for files. Target and web wrappers always do, HMI
        /// wrappers only for remote target clients, so an empty collection or one holding only
        /// plain HMI clients gives false.
        /// </summary>
        public bool AnyRequiresFilesDownload
        {
            get
            {
                foreach (var client in _clients)
                {
                    if (client.RequiresFileDownload)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the whole filtered list just to test its size; ContainsWebvisu works the same
        /// way.
        /// </summary>
        public bool ContainsTargetvisu 
        {
            get
            {
                return GetTargetVisus().Count > 0;
            }
        }

        public bool ContainsWebvisu 
        {
            get
            {
                return GetWebVisus().Count > 0;
            }
        }

        public ICollection<TargetVisuClientInfo> GetTargetVisus()
        {
            return FilterByType<TargetVisuClientInfo>();
        }

        public ICollection<WebVisuClientInfo> GetWebVisus()
        {
            return FilterByType<WebVisuClientInfo>();
        }

        /// <summary>
        /// Picks the HTML start file of the first web client flagged as main start page and sets
        /// bAddWarning when more than one is flagged. Example: three web clients flagged true,
        /// false, true yield the first one's HtmFileName with bAddWarning true. With no flagged
        /// client the result is string.Empty and no warning.
        /// </summary>
        public string GetWebVisuStartHtm(out bool bAddWarning)
        {
            string retVal = string.Empty;
            bAddWarning = false;
            var webVisus = FilterByType<WebVisuClientInfo>();
            if (0 < webVisus.Count)
            {
                foreach (var webVisu in webVisus)
                {
                    if (webVisu.UseHtmFileNameAsMainStartHtm)
                    {
                        // An empty HtmFileName leaves retVal empty, so the next flagged client is
                        // then taken as the first one instead of setting the warning.
                        if (retVal == string.Empty)
                        {
                            retVal = webVisu.HtmFileName;
                        }
                        else
                        {
                            bAddWarning = true;
                        }
                    }
                }

            }
            return retVal;
        }

        /// <summary>
        /// Returns only HMI wrappers built from remote target client objects, since those alone
        /// report RequiresFileDownload; the list is empty, not null, when none exist.
        /// </summary>
        internal ICollection<HMIClientInfo> GetRemoteTargetVisus()
        {
            var retVal = new List<HMIClientInfo>();
            var hmiClients = FilterByType<HMIClientInfo>();
            if (hmiClients.Count > 0)
            {
                foreach (var client in hmiClients)
                {
                    if (client.RequiresFileDownload)
                    {
                        retVal.Add(client);
                    }
                }

            }
            return retVal;
        }

        /// <summary>
        /// Same selection as GetRemoteTargetVisus, but returns just the first match in collection
        /// order, or null when there is none.
        /// </summary>
        internal HMIClientInfo GetRemoteTargetVisu()
        {
           var hmiClients = FilterByType<HMIClientInfo>();
           if (0 < hmiClients.Count)
           {
               foreach (var client in hmiClients)
               {
                   if (client.RequiresFileDownload)
                   {
                       return client;
                   }
               }
                
           }
            return null;
        }

        /// <summary>
        /// Counts wrapped clients of every kind, not just one type.
        /// </summary>
        internal int Count
        {
            get
            {
                return _clients.Count;
            }
        }

        /// <summary>
        /// Matching with is includes subclasses of T, so FilterByType&lt;WebVisuClientInfo&gt;
        /// would also return TargetvisuAsWebvisuOnlineModeClient instances. Each call builds a new
        /// list, so changing the result leaves _clients untouched.
        /// </summary>
        private ICollection<T> FilterByType<T>() where T : ClientInfo
        {
            var resultSet = new List<T>();
            foreach (var client in _clients)
            {
                if (client is T)
                {
                    resultSet.Add((T)client);
                }
            }
            return resultSet;
        }

    }


    /// <summary>
    /// Base wrapper around one visualization client's stub: cheap properties come straight from the
    /// stub, while the full object is read only when ClientObject is first needed.
    /// </summary>
    internal abstract class ClientInfo
    {
        /// <summary>
        /// Filled by the first ClientObject access and reused afterwards; a null result is not
        /// kept, so it is fetched again on the next access.
        /// </summary>
        IVisualizationClientObject _clientLazy;
        IMetaObjectStub _mos;

        public int ClientObjectProjectHandle
        {
            get
            {
                return _mos.ProjectHandle;
            }
        }

        public Guid ClientObjectGuid
        {
            get
            {
                return _mos.ObjectGuid;
            }
        }

        public string ClientName
        {
            get
            {
                return _mos.Name;
            }
        }

        public abstract bool RequiresFileDownload { get; }

        /// <summary>
        /// Callers must pass a non-null stub of a visualization client type; the assertions check
        /// this in debug builds only.
        /// </summary>
        protected ClientInfo(IMetaObjectStub mos)
        {
            Debug.Assert(null != mos, "mos != null");
            Debug.Assert(typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType), "typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType)");
            _mos = mos;
        }

        /// <summary>
        /// Reads the object through the object manager and casts it; the cast throws
        /// InvalidCastException if the stored object is not an IVisualizationClientObject.
        /// </summary>
        internal IVisualizationClientObject ClientObject
        {
            get
            {
                if (null != _clientLazy)
                {
                    return _clientLazy;
                }
                else
                {
                    _clientLazy = (IVisualizationClientObject)APEnvironment.ObjectMgr.GetObjectToRead(_mos.ProjectHandle, _mos.ObjectGuid).Object;
                    return _clientLazy;
                }
            }
        }

        internal IMetaObjectStub MetaObjectStub
        {
            get
            {
                return _mos;
            }
        }

    }

    /// <summary>
    /// Wrapper for target visualization clients; these always report that files must be downloaded.
    /// </summary>
    internal class TargetVisuClientInfo : ClientInfo
    {
        public TargetVisuClientInfo(IMetaObjectStub mosTargetVisu)
            : base(mosTargetVisu)
        {
            Debug.Assert(typeof(ITargetVisualizationObject).IsAssignableFrom(mosTargetVisu.ObjectType), "typeof(ITargetVisualizationObject).IsAssignableFrom(mosTargetVisu.ObjectType)");
        }

        /// <summary>
        /// The cast relies on the type asserted in the constructor.
        /// </summary>
        public ITargetVisualizationViewSettings ViewSettings
        {
            get
            {
                return ((ITargetVisualizationObject)ClientObject).ViewSettings;
            }
        }

        public override bool RequiresFileDownload
        {
            get 
            { 
                return true; 
            }
        }

    }

    /// <summary>
    /// Shared by plain HMI clients and remote target clients; _isHmiTarget, fixed in the
    /// constructor, tells them apart and decides RequiresFileDownload.
    /// </summary>
    internal class HMIClientInfo : ClientInfo
    {
        bool _isHmiTarget;

        public HMIClientInfo(IMetaObjectStub mosHMI)
            : base(mosHMI)
        {
            // A RemoteTargetVisualizationClientObject type counts as remote target even if it also
            // implements IHMIVisualizationObject; only the other case is asserted.
            _isHmiTarget = typeof(RemoteTargetVisualizationClientObject).IsAssignableFrom(mosHMI.ObjectType);
            if (!_isHmiTarget)
            {
                Debug.Assert(typeof(IHMIVisualizationObject).IsAssignableFrom(mosHMI.ObjectType), "typeof(IHMIVisualizationObject).IsAssignableFrom(mosHMI.ObjectType)");
            }
        }
        
        public override bool RequiresFileDownload
        {
            get 
            {
                // currently only remote target visu clients need the filedownload...
                return _isHmiTarget;
            }
        }

        /// <summary>
        /// This is a hard cast: for a plain HMI client whose object does not implement
        /// IRemoteTargetVisualizationObject, it throws InvalidCastException, so use it only for
        /// remote target clients.
        /// </summary>
        public IRemoteTargetVisualizationViewSettings ViewSettings
        {
            get
            {
                return ((IRemoteTargetVisualizationObject)ClientObject).ViewSettings;
            }
        }

        /// <summary>
        /// Uses as and null checks, so a plain HMI client or missing view settings yields null
        /// instead of throwing.
        /// </summary>
        internal string StartVisu
        {
            get
            {
                string startVisu = null;

                RemoteTargetVisualizationClientObject rtvcObj = ClientObject as RemoteTargetVisualizationClientObject;
                if (null != rtvcObj)
                {
                    IRemoteTargetVisualizationViewSettings viewSetting = rtvcObj.ViewSettings;
                    if (null != viewSetting)
                    {
                        startVisu = viewSetting.StartVisu;
                    }
                }
                return startVisu;
            }
        }
    }

    /// <summary>
    /// Presents a target visualization object as a web client. The members of WebVisuClientInfo
    /// that would read web view settings are overridden to read the target view settings or fixed
    /// values instead.
    /// </summary>
    internal class TargetvisuAsWebvisuOnlineModeClient : WebVisuClientInfo
    {
        public TargetvisuAsWebvisuOnlineModeClient(IMetaObjectStub mosTargetVisu)
            : base(mosTargetVisu)
        {
            Debug.Assert(typeof(ITargetVisualizationObject).IsAssignableFrom(mosTargetVisu.ObjectType), "typeof(ITargetVisualizationObject).IsAssignableFrom(mosTargetVisu.ObjectType)");
        }

        /// <summary>
        /// Returning null keeps the inherited LoginVisu working: null is not
        /// IWebVisualizationViewSettings7, so LoginVisu returns string.Empty.
        /// </summary>
        public override IWebVisualizationViewSettings ViewSettings
        {
            get { return null; }
        }

        public override bool RequiresFileDownload
        {
            get { return true; }
        }

        public override bool RealWebvisu
        {
            get { return false; }
        }

        public override bool BestFit
        {
            get { return false; }
        }

        public override string StartVisu
        {
            get { return ((ITargetVisualizationObject)ClientObject).ViewSettings.StartVisu; }
        }

        public override string HtmFileName
        {
            get { return "webvisu.htm"; }
        }

        /// <summary>
        /// Never claims the main start page, so GetWebVisuStartHtm skips it.
        /// </summary>
        public override bool UseHtmFileNameAsMainStartHtm
        {
            get 
            { 
                return false; 
            }
        }

        public override VisualClientSizeMode ClientSizeMode
        {
            get
            {
                return ((ITargetVisualizationObject)ClientObject).ViewSettings.ClientSizeMode;
            }
        }

        public override Size ClientSize
        {
            get
            {
                return ((ITargetVisualizationObject)ClientObject).ViewSettings.ClientSize;
            }
        }

    }

    /// <summary>
    /// Wrapper for web visualization clients. Most members read the view settings of the loaded
    /// object and are virtual, so TargetvisuAsWebvisuOnlineModeClient can supply them from a target
    /// object.
    /// </summary>
    internal class WebVisuClientInfo : ClientInfo
    {
        public WebVisuClientInfo(IMetaObjectStub mosWebvisu)
            : base(mosWebvisu)
        {
        }

        public virtual bool RealWebvisu
        {
            get
            {
                return true;
            }
        }

        public virtual bool BestFit
        {
            get
            {
                return  ViewSettings.BestFit;
            }
        }

        /// <summary>
        /// Each access goes through the cached ClientObject and casts it; the cast throws
        /// InvalidCastException when the object is not an IWebVisualizationObject.
        /// </summary>
        public virtual IWebVisualizationViewSettings ViewSettings
        {
            get
            {
                Debug.Assert(typeof(IWebVisualizationObject).IsAssignableFrom(MetaObjectStub.ObjectType), "typeof(IWebVisualizationObject).IsAssignableFrom(mosWebvisu.ObjectType)");
                return ((IWebVisualizationObject)ClientObject).ViewSettings;
            }
        }

        public override bool RequiresFileDownload
        {
            get 
            {
                return true; 
            }
        }

        /// <summary>
        /// True when the client object does not need a downloaded visualization.
        /// </summary>
        public bool ClientWebVisu
        {
            get
            {
                return ! ClientObject.RequiresDownloadedVisualization;
            }
        }

        public virtual string StartVisu
        {
            get { return ViewSettings.StartVisu; }
        }

        /// <summary>
        /// Settings that do not implement IWebVisualizationViewSettings7 give string.Empty rather
        /// than null.
        /// </summary>
        public virtual string LoginVisu
        {
            get
            {
                if (ViewSettings is IWebVisualizationViewSettings7)
                {
                    return ((IWebVisualizationViewSettings7)ViewSettings).LoginVisu;
                }
                return string.Empty;
            }
        }

        public virtual string HtmFileName
        {
            get { return ViewSettings.HtmFileName; }
        }

        public virtual VisualClientSizeMode ClientSizeMode
        {
            get
            {
                return ViewSettings.ClientSizeMode;
            }
        }

        public virtual Size ClientSize
        {
            get
            {
                return ViewSettings.ClientSize;
            }
        }

        /// <summary>
        /// False unless the settings implement IWebVisualizationViewSettings5 and have MainStartHtm
        /// set; the &amp;&amp; stops before the cast when the interface is missing.
        /// </summary>
        public virtual bool UseHtmFileNameAsMainStartHtm
        {
            get
            {
                return (ViewSettings is IWebVisualizationViewSettings5) &&
                       ((IWebVisualizationViewSettings5)ViewSettings).MainStartHtm;
            }
        }
    }
}
