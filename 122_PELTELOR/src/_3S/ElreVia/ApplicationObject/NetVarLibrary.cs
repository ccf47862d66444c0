/*
 * Locates the network-variable support library that the target settings name for one protocol, and
 * exposes the function blocks and structures that the library declares. Signatures are found by
 * attribute in the library's precompile context. That context is resolved once, through
 * placeholder resolution and display-name matching, and then cached for every later lookup.
 * Parameter merges the configurable inputs of the manager, send and receive blocks into one set
 * keyed by setting name. UpdateLanguageModel separately finds the same library among the
 * application's library managers, loads it if needed and refreshes its language model.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MessageService;
using System;
using System.Collections;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public class NetVarLibrary : INetVarLibrary
    {
        /// <summary>
        /// Library name and display name are read from the target settings once, here, and stay
        /// fixed for the life of the object. If the protocol is not configured, both are empty
        /// strings. The display name has the form "Abc, 1.2 (System)", and GetLibContextByName
        /// later parses it.
        /// </summary>
        public NetVarLibrary(string stProtocol, NetVarTargetSettings nwTS, IMetaObject moApp)
        {
            _stProtocolName = stProtocol;
            _nwTS = nwTS;
            _stLibName = nwTS.GetLibrary(stProtocol);
            _stDisplayName = nwTS.GetLibraryDisplayName(stProtocol);
            _moApp = moApp;
        }

        #region public member


        public string LibraryName 
        { 
            get {return _stLibName;} 
        }

        public string LibraryDisplayName 
        { 
            get {return _stDisplayName;} 
        }

        /// <summary>
        /// Walks the sub-objects of the application's object and, for every library manager among
        /// them, checks each item. A placeholder item is judged by the library it currently
        /// resolves to; any other item is cast to a managed item, so the list must hold only those
        /// two kinds. The first library whose title matches the stored library name has its project
        /// refreshed, and the method returns true. False means no manager, no match, or a project
        /// that still could not be found after loading.
        /// </summary>
        public bool UpdateLanguageModel(IApplicationObject appl)
        {
            Guid libMan = appl.MetaObject.ObjectGuid;
            // With an empty guid there is nothing to look up, so the search ends at once.
            if (libMan == Guid.Empty)
                return false;

            IObjectManager om = APEnvironment.ObjectMgr;

            IMetaObjectStub moStub = om.GetMetaObjectStub((appl as IObject).MetaObject.ProjectHandle, libMan);

            foreach (Guid alg in moStub.SubObjectGuids)
            {
                IMetaObjectStub subStub = om.GetMetaObjectStub((appl as IObject).MetaObject.ProjectHandle, alg);

                if (typeof(ILibManObject).IsAssignableFrom(subStub.ObjectType))
                {
                    ILibManObject libManObj = om.GetObjectToRead(appl.MetaObject.ProjectHandle, alg).Object as ILibManObject;

                    foreach (ILibManItem item in libManObj)
                    {
                        IManagedLibrary managedLibrary;
                        IPlaceholderLibManItem placeholderItem = item as IPlaceholderLibManItem;
                        if (placeholderItem != null)
                        {
                            managedLibrary = placeholderItem.EffectiveResolution;
                        }
                        else
                        {
                            IManagedLibManItem managedItem = (IManagedLibManItem)item;
                            managedLibrary = managedItem.ManagedLibrary;
                        }

                        // Both sides are upper-cased, so a title "Abc" matches a stored name
                        // "ABC". A placeholder with no current resolution gives null and is
                        // skipped.
                        if (managedLibrary != null && managedLibrary.Title.ToUpperInvariant() == _stLibName.ToUpperInvariant())
                        {
                            string stFilePath = APEnvironment.ManagedLibraryMgr.GetFilePath(managedLibrary);
                            IProject prj = APEnvironment.Engine.Projects.GetProjectByPath(stFilePath);
                            // If no project is open for the library file, loading the item is
                            // tried and the lookup repeated. If the project is still missing, the
                            // method returns false at once rather than going on to other items.
                            if (prj == null)
                            {
                                item.Load();
                                prj = APEnvironment.Engine.Projects.GetProjectByPath(stFilePath);

                                if(prj == null)
                                    return false;
                            }

                            APEnvironment.Engine.UpdateLanguageModel(prj.Handle);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Each Find method returns the first signature carrying its attribute, or null. Whichever
        /// of them is called first also resolves and caches the library context.
        /// </summary>
        public ISignature FindTxDiagnosis() 
        {
            return FindSignature("NetVarPDO_Tx_Diagnosis");
        }

        public ISignature FindRxDiagnosis() 
        {
            return FindSignature("NetVarPDO_Rx_Diagnosis");
        }

        public ISignature FindDataItemDUT() 
        {
            return FindSignature("NetVarDataItem");
        }

        /** find FB which implements network variables datathru */
        public ISignature FindNetVarManager() 
        {
            return  FindSignature("NetVarManager");
        }

        public ISignature FindTxFB() 
        {
            return FindSignature("NetVarPDO_Tx");
        }

        public ISignature FindRxFB() 
        {
            return FindSignature("NetVarPDO_Rx");
        }

        /// <summary>
        /// Returns null when the manager block is missing, even if send or receive blocks exist.
        /// The manager is added first, then the send block, then the receive block, and duplicates
        /// are dropped. On a name clash the manager's input therefore wins over the send block's,
        /// which wins over the receive block's. The array order follows the Hashtable's
        /// enumeration, not declaration order. Each call re-scans the signatures and builds new
        /// parameter objects, so a Value set on one result is not seen in the next.
        /// </summary>
        public INetVarParameter[] Parameter 
        {
            get
            {
                ISignature sign = FindNetVarManager();
                if (sign == null)
                    return null;

                Hashtable ht = new Hashtable();

                AddNetVarParameter(sign, ht);

                ISignature signTx = FindTxFB();
                if (signTx != null)
                    AddNetVarParameter(signTx, ht);

                ISignature signRx = FindRxFB();
                if (signRx != null)
                    AddNetVarParameter(signRx, ht);


                NetVarParameter[] parameters = new NetVarParameter[ht.Values.Count];
                ht.Values.CopyTo(parameters, 0);
                return parameters;
            }
        }

        /// <summary>
        /// Only inputs that carry all three attributes (setting name, default value and type)
        /// become parameters. An input whose setting name is already in the table is ignored, so
        /// the first block added keeps that name.
        /// </summary>
        private void AddNetVarParameter(ISignature sign, Hashtable ht)
        {            
            foreach (IVariable var in sign.Inputs)
            {
                if (var.HasAttribute("NetVarSetting") && var.HasAttribute("DefaultValue") && var.HasAttribute("Type"))
                {
                    NetVarParameter item = new NetVarParameter(sign, var);
                    if(!ht.ContainsKey(item.Name))
                        ht.Add(item.Name, item);
                }
            }
        }
        #endregion
        #region | private member  |
        private readonly string _stLibName;
        private readonly string _stDisplayName;
        private readonly string _stProtocolName;
        private readonly NetVarTargetSettings _nwTS;
        /// <summary>
        /// Precompile context of the library, filled on the first successful FindSignature and
        /// reused afterwards. A failed lookup leaves it null, so the next call tries again.
        /// </summary>
        private IPreCompileContext _precom;
        private readonly IMetaObject _moApp;
 
        /// <summary>
        /// Scans signatures in the context's own order. If two blocks carry the same attribute, the
        /// earlier one is returned.
        /// </summary>
        private ISignature FindSignature(string stAttribute)
        {
            if (_precom == null)
            {
                _precom = GetLibContextByName(_stDisplayName);
                if(_precom == null)
                    return null;
            }

            foreach (ISignature sign in _precom.AllSignatures)
            {
                if (sign.HasAttribute(stAttribute))
                    return sign;
            }
            return null;
        }

        /// <summary>
        /// First, the target's placeholder for this protocol is resolved against the configured
        /// library and its any-version default name. When that yields a title, the system
        /// placeholder library is loaded for the application object, and the title it returns
        /// replaces the requested id. The id is then split into name, version and company. Two
        /// passes follow over the loaded library contexts: the first needs name, company and
        /// version to match, the second ignores the version. All comparisons ignore case. Null
        /// means the id could not be parsed or no context matched.
        /// </summary>
        private IPreCompileContext GetLibContextByName(string stLibraryId)
        {
            ILibraryPlaceholderResolution placeholderResolution = APEnvironment.CreatePlaceholderResolution();
            if (placeholderResolution != null)
            {
                string effectiveTitle;
                string resolvedPlaceholderTitle = placeholderResolution.ResolvePlaceholder(_nwTS.TargetSettings, _nwTS.GetLibrary(_stProtocolName), _nwTS.GetLibraryDefaultName(_stProtocolName), out effectiveTitle);
                if (!string.IsNullOrEmpty(resolvedPlaceholderTitle))
                {
                    resolvedPlaceholderTitle = APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(_stLibName, stLibraryId, _moApp.ProjectHandle, _moApp.ObjectGuid, APEnvironment.PlaceholderResolutionTypeGuid, false);
                    if (!string.IsNullOrEmpty(resolvedPlaceholderTitle))
                        stLibraryId = resolvedPlaceholderTitle;
                }
            }
 
            string stLibraryName, stCompany, stVersion;
            // The parser's out parameters come in the order name, version, company, unlike the
            // declaration order of the locals above.
            if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibraryId, out stLibraryName, out stVersion, out stCompany))
                return null;
            
            IPreCompileContext[] pcc = APEnvironment.LanguageModelMgr.LibraryContexts;

            // 1. check all available contexts witch LibraryId (LibraryId == Company + Version + LibraryName)
            foreach (IPreCompileContext pre in pcc)
            {
                string stLibName, stComp, stVer;
                // Contexts whose library path does not parse as a display name are skipped in both
                // passes.
                if (APEnvironment.LibraryLoader.ParseDisplayName(pre.LibraryPath, out stLibName, out stVer, out stComp))
                {
                    if (String.Compare(stLibraryName, stLibName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (String.Compare(stCompany, stComp, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (String.Compare(stVersion, stVer, StringComparison.OrdinalIgnoreCase) == 0)
                                return pre;
                        }
                    }
                }
            }

            // 2. check all available contexts witch LibraryName and Company
            foreach (IPreCompileContext pre in pcc)
            {
                string stLibName, stComp, stVer;
                if (APEnvironment.LibraryLoader.ParseDisplayName(pre.LibraryPath, out stLibName, out stVer, out stComp))
                {
                    if (String.Compare(stLibraryName, stLibName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Here a context of the same library and company is accepted at any
                        // version. This covers a requested version, or a "*" version, that no
                        // loaded context has exactly.
                        if (String.Compare(stCompany, stComp, StringComparison.OrdinalIgnoreCase) == 0)
                            return pre;
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
