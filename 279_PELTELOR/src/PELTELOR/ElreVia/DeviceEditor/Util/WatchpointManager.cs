/*
 * Creates online watches for data elements that support watching and attaches a change handler to
 * each one. It keeps every watch paired with its handler in one dictionary, and that shared state
 * drives the other calls. CreateWatchpoint adds a pair. UpdateWatchpoints runs each stored handler
 * again for refs that hold a valid value. RemoveWatchpoints detaches, releases and forgets every
 * pair.
 */
namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Manage Watchpoints
    /// </summary>
    class WatchpointManager
    {
        internal IOnlineVarRef CreateWatchpoint(IDataElement param, OnlineVarRefEventHandler changeHandler)
        {
            IOnlineVarRef varRef = CreateOnlineRef(param);
            if (varRef != null)
            {
                varRef.Changed += changeHandler;
                // Storing the handler lets RemoveWatchpoints detach exactly this delegate later.
                onlineRefs[varRef] = changeHandler;
                // Calls the handler at once when a value is already valid, so the caller gets an
                // initial value without waiting for a Changed event.
                if (varRef.State == VarRefState.VAR_VALID)
                    changeHandler(varRef);
            }

            return varRef;
        }

        internal void RemoveWatchpoints()
        {
            foreach (var varRef in onlineRefs.Keys)
            {
                varRef.Changed -= onlineRefs[varRef];
                varRef.Release();
            }
            // The dictionary is cleared after the loop rather than inside it, because it must not
            // change while its keys are being enumerated.
            onlineRefs.Clear();
        }


        internal void UpdateWatchpoints()
        {
            foreach (var item in onlineRefs)
            {
                IOnlineVarRef varRef = item.Key;
                OnlineVarRefEventHandler changeHandler = item.Value;

                if (varRef.State == VarRefState.VAR_VALID)
                    changeHandler(varRef);
            }
        }

        internal T GetValue<T>(IOnlineVarRef varRef)
        {
            // The runtime type must match T exactly, so an Int16 value requested as int returns
            // default(T) and is not converted.
            if (varRef.State == VarRefState.VAR_VALID 
                && varRef.Value.GetType() == typeof(T))
            {
                return (T)varRef.Value;
            }
            else
                return default(T);
        }


        internal IOnlineVarRef CreateOnlineRef(IDataElement param)
        {
            if (param != null)
            {
                var de2 = param as IDataElement2;
                // Returns null when param is null, is not an IDataElement2, or cannot be watched,
                // and CreateWatchpoint then subscribes nothing.
                if (de2 != null && de2.CanWatch){
                    return de2.CreateWatch();
                }
            }
            return null;
        }

        readonly Dictionary<IOnlineVarRef, OnlineVarRefEventHandler> onlineRefs = new Dictionary<IOnlineVarRef, OnlineVarRefEventHandler>();

        public Dictionary<IOnlineVarRef, OnlineVarRefEventHandler> OnlineRefs { get { return onlineRefs; } }
    }

}
