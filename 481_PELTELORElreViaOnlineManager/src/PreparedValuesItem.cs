using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Breakpoints;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Container class for the prepared variables of one application
    /// </summary>
    internal class PreparedValuesItem
    {
        /// <summary>
        /// Holds at most one watch per variable reference for this application.
        /// </summary>
        private readonly LDictionary<IVarRef, IOnlineVarRef> _ldictVarRefToOnlineVariable = new LDictionary<IVarRef, IOnlineVarRef>();

        /// <summary>
        /// Dictionary containing necessary internal variables that may not be overwritten by users or automatically removed
        /// key: internal variable reference
        /// value: online variable instance
        /// </summary>
        private readonly LDictionary<IVarRef, IOnlineVarRef> _ldictInternalVarRefToOnlineVariable = new LDictionary<IVarRef, IOnlineVarRef>();

        private Guid _appGuid = Guid.Empty;

        internal PreparedValuesItem(Guid appGuid)
        {
            this._appGuid = appGuid;
        }

        internal Guid ApplicationGuid
		{
            get	{ return _appGuid; }
        }

        internal int ItemCount
        {
            get { return _ldictVarRefToOnlineVariable.Count; }
        }

        internal System.Collections.ICollection PreparedVarReferences
        {
            get { return _ldictVarRefToOnlineVariable.Keys; }
        }

        /// <summary>
        /// A duplicate reference is ignored, so a watch is created at most once per reference. When
        /// CreateWatch returns null the reference is not listed, so ItemCount counts only
        /// references that have a watch.
        /// </summary>
        internal void Add(IVarRef varRef)
        {
            if (!_ldictVarRefToOnlineVariable.ContainsKey(varRef))//only Add if it doesn't exist
            {
                IOnlineVarRef onlVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
                //add only if onlinevariable exists
                if(onlVarRef != null)
                {
								_ldictVarRefToOnlineVariable.Add(varRef, onlVarRef);
                }
            }
        }

        /// <summary>
        /// Remove a variable reference from the preparation list
        /// </summary>
        /// <param name="varRef">The variable reference to remove from the list</param>
        internal void Remove(IVarRef varRef)
        {
            // Removes the reference from the user list only. Internal entries stay, and the watch
            // is not suspended here.
            if (_ldictVarRefToOnlineVariable.ContainsKey(varRef))
            {
                _ldictVarRefToOnlineVariable.Remove(varRef);
            }
        }

        /// <summary>
        /// Removes all entries from this container and optionally content of necessary internal variables on user demand
        /// </summary>
        /// <param name="bKeepForcedVarRefs">Keep the current variables as internal variables with suspended monitoring</param>
        /// <param name="bClearInternalVariablesToo">Clear the internal variables as well</param>
        internal void ClearVariables(bool bKeepForcedVarRefs, bool bClearInternalVariablesToo)
        {
            // Must run before the Clear below, because it reads the user list. Each user variable
            // that is not yet internal moves to the internal list with monitoring suspended.
            // Existing internal entries are never overwritten.
            if (bKeepForcedVarRefs)
            {
                //On user request we only erase Variables but keep all internal variables
                //so that not only monitoring but debugging controll routines can proceed
	            foreach (KeyValuePair<IVarRef, IOnlineVarRef> vrToOnlVar in _ldictVarRefToOnlineVariable)
	            {
                    if(! _ldictInternalVarRefToOnlineVariable.ContainsKey(vrToOnlVar.Key))
                    {
                        IOnlineVarRef ovToMove = vrToOnlVar.Value;
    	                if (ovToMove != null)
    	                    ovToMove.SuspendMonitoring();
    
    	                _ldictInternalVarRefToOnlineVariable[vrToOnlVar.Key] = ovToMove;
                    }//only preserve forcing if not an internal Var
	            }//foreach
            }//if keep forcing

            //erase Variables
            _ldictVarRefToOnlineVariable.Clear();

            //if settings force this, erase internal Variables too
            //HINT: Intended to be used only if Application goes offline or is about to be erased
            if(bClearInternalVariablesToo)
                _ldictInternalVarRefToOnlineVariable.Clear();
        }
    }//class PreparedValuesItem
}
