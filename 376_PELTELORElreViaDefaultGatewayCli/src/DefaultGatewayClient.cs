/*
 * Lazily initializes the native gateway client, lists its communication drivers and creates
 * connections. It also provides static helpers that keep delegates handed to native code
 * reachable. DefaultGatewayClient calls Initialize on first use of either public method, and this
 * also hooks environment exit so the client is shut down. Drivers are enumerated once through a
 * callback and then cached. CallbackAdministrator keeps delegates in a registry keyed by hash code
 * until they are deregistered. It separately keeps timed entries, which are pruned after fifteen
 * seconds whenever a new one is added.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Summary description for GatewayClient.
	/// </summary>
	[TypeGuid("{4bd7c207-e9d3-4f66-9361-898dceeec2b7}")]
	public class DefaultGatewayClient : IGatewayClient
	{
		/// <summary>
		/// The flag is set only after native initialization and the exit hook have both run, so if
		/// Initialize throws it is attempted again on the next call.
		/// </summary>
		private bool _bInitialized;
		/// <summary>
		/// This stays null until the first enumeration, and afterwards holds every driver that the
		/// enumeration callback added.
		/// </summary>
		private ArrayList _gatewayDrivers;
	
		public IGatewayDriver[] GetGatewayDrivers()
		{
			if(!_bInitialized)
			{
				Initialize();
			}

			// Enumeration runs only once per instance, and later calls reuse the cached list.
			if(_gatewayDrivers == null)
			{
				_gatewayDrivers = new ArrayList(2);
				GatewayClient.Instance.EnumCommDrivers(new GatewayClient.EnumCommDriversCallback(GatewayDriverCallback));
			}
			// A new array is returned on each call, so callers cannot change the cached list.
			GatewayDriver[] drivers = new GatewayDriver[_gatewayDrivers.Count];
			_gatewayDrivers.CopyTo(drivers);
			return drivers;
		}

		public IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameter)
		{
			if(!_bInitialized)
			{
				Initialize();
			}
			return new DefaultGatewayConnection(driver, this, parameter);
		}
		/// <summary>
		/// Major versions are compared first, and the minor number decides only when the majors are
		/// equal. With a minimum of 3.5: native 4.0 gives true, 3.5 gives true, 3.4 gives false and
		/// 2.9 gives false.
		/// </summary>
		internal bool CheckVersion(ushort wMinVersionMajor, ushort wMinVersionMinor)
		{
			if(GatewayClient.Instance.MajorVersion > wMinVersionMajor)
			{
				return true;
			}
			if(GatewayClient.Instance.MajorVersion < wMinVersionMajor)
			{
				return false;
			}
			return GatewayClient.Instance.MinorVersion >= wMinVersionMinor;
		}

		#region Private methods
		private void Initialize()
		{
			GatewayClient.Instance.Initialize();
            // The exit hook is registered only when an execution-context environment exists;
            // otherwise this class never calls Shutdown.
            if (APEnvironment.EnvironmentForExecutionContext != null)
			    APEnvironment.EnvironmentForExecutionContext.Exiting += new EventHandler(EnvironmentManagementOrNull_Exiting);
			_bInitialized = true;
		}

		private void EnvironmentManagementOrNull_Exiting(object sender, EventArgs e)
		{
			try
			{
				// Shutdown exceptions are swallowed so that a failing native shutdown cannot
				// disrupt the environment exit.
				GatewayClient.Instance.Shutdown();
			}
			catch(Exception)
			{
				// ignore
			}
		}

		/// <summary>
		/// EnumCommDrivers invokes this for each reported driver. It appends a GatewayDriver built
		/// from the handle, GUID, name, parameter list and minimum ping interval.
		/// </summary>
		private void GatewayDriverCallback(ulong hDriver, [In] ref GUID pGuid, [In] [MarshalAs(UnmanagedType.LPWStr)] string pstName, [In] ref PARAMDEFLIST pParams, byte bLast, int nMinPingInterval)
		{
			_gatewayDrivers.Add(new GatewayDriver(hDriver, pGuid, pstName, pParams,nMinPingInterval));
		}
		#endregion
		
		#region P/Invoke
		[System.Runtime.InteropServices.DllImport("kernel32.dll")] 
		static extern IntPtr LoadLibrary(string fileName);
		#endregion

    }

    /// <summary>
    /// Utility class for the GWClient.
    /// </summary>
    internal static class CallbackAdministrator
    {
        /// <summary>
        /// Holds a reference to the delegate so it stays alive while native code may call it. The
        /// key is its hash code, and each distinct delegate instance with that hash is stored.
        /// </summary>
        internal static void RegisterCallback(PFASYNCCALLBACK callback)
        {
            try
            {
                // Example: registering the same instance twice leaves one entry, while two
                // different instances with equal hash codes leave two entries under one key.
                int callbackid = callback.GetHashCode();
                lock (_lock)
                {
                    object entry;
                    if (!_dictCallbacks.TryGetValue(callbackid, out entry))
                    {
                        entry = new ArrayList();
                        _dictCallbacks.Add(callbackid, entry);
                    }
                    if (IndexOfInstance((ArrayList)entry, callback) < 0)
                    {
                        ((ArrayList)entry).Add(callback);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures only go to debug output and are not rethrown, so a caller cannot tell
                // whether registration succeeded.
                System.Diagnostics.Debug.WriteLine("DefaultGatewayClient: Failed to register callbacks:" + e.Message);
            }
        }


        /// <summary>
        /// Any argument that is not a PFASYNCCALLBACK is ignored. Only the exact registered
        /// instance is removed, and the hash key is dropped once its list is empty, so a delegate
        /// that was never registered or was already removed changes nothing.
        /// </summary>
        internal static void DeRegisterGcHandle(object callback)
        {
            try
            {
                if (callback is PFASYNCCALLBACK)
                {
                    int callbackid = ((PFASYNCCALLBACK)callback).GetHashCode();
                    lock (_lock)
                    {
                        object entry;
                        if (_dictCallbacks.TryGetValue(callbackid, out entry))
                        {
                            ArrayList callbacks = (ArrayList)entry;
                            int index = IndexOfInstance(callbacks, callback);
                            if (index >= 0)
                            {
                                //To guarantee that the reference on this callback is existing over all time. 
                                GC.KeepAlive(callback);
                                callbacks.RemoveAt(index);
                                if (callbacks.Count == 0)
                                {
                                    _dictCallbacks.Remove(callbackid);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("DefaultGatewayClient: Failed to deregister callbacks:" + e.Message);
            }
        }

        /// <summary>
        /// Keeps a callback referenced for a limited time without needing a matching
        /// deregistration. Each call first removes entries older than fifteen seconds, then adds a
        /// new entry stamped with the current UTC time. Pruning happens only during calls, so
        /// entries remain if no further call is made. Example: an entry added at 0 s survives a
        /// call at 10 s and is removed by a call at 16 s.
        /// </summary>
        internal static void UpdateTimedCallbacks(PFASYNCCALLBACK callback, uint nRequestID)
        {
            lock (_lockForTimedCallbacks)
            {
                DateTime timeNow = System.DateTime.UtcNow;

                // Expired keys are first collected into the shared scratch list, which is reused
                // across calls under the same lock, and then removed in a second pass.
                _expiredCallbacks.Clear();
                foreach (System.Collections.Generic.KeyValuePair<object, DateTime> pair in _dictTimedCallbacks)
                {
                    if ((timeNow - pair.Value) > SCAN_CALLBACK_LIFETIME)
                    {
                        _expiredCallbacks.Add(pair.Key);
                    }
                }
                foreach (object expiredCallback in _expiredCallbacks)
                {
                    _dictTimedCallbacks.Remove(expiredCallback);
                }
                _dictTimedCallbacks.Add(new TimedCallbackState(callback, nRequestID), timeNow);
            }
        }

        /// <summary>
        /// Items are matched by reference, so only the very same instance is found, not one that
        /// merely compares equal.
        /// </summary>
        private static int IndexOfInstance(ArrayList list, object callback)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (object.ReferenceEquals(list[i], callback))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// _lock guards the registry, while _lockForTimedCallbacks guards the timed dictionary and
        /// its scratch list, so the two paths do not block each other.
        /// </summary>
        private static System.Collections.Generic.Dictionary<int, object> _dictCallbacks = new System.Collections.Generic.Dictionary<int, object>();
        private static object _lock = new object();
        private static object    _lockForTimedCallbacks    = new object();
        private static LList<object>        _expiredCallbacks         = new LList<object>();
        private static LDictionary<object, DateTime> _dictTimedCallbacks     = new LDictionary<object,DateTime>();
        /// <summary>
        /// The arguments are days, hours, minutes, seconds and milliseconds, which gives fifteen
        /// seconds.
        /// </summary>
        private static readonly TimeSpan SCAN_CALLBACK_LIFETIME = new TimeSpan(0,0,0,15,0);
    }

    /// <summary>
    /// Prevents intermediate callbacks from being garbage collected
    /// </summary>
    internal class TimedCallbackState
    {
        /// <summary>
        /// UpdateTimedCallbacks stores this object as a dictionary key, which keeps the callback
        /// referenced until that entry is pruned.
        /// </summary>
        private PFASYNCCALLBACK _callback;
        private uint            _nRequestID;
        
        internal TimedCallbackState(PFASYNCCALLBACK callback, uint nRequestID)
        {
            _callback = callback;
            _nRequestID = nRequestID;
        }
    }

}
