/*
 * Provides the fixed names of two default drivers and one shared UdpDrv named after the first,
 * plus a base class for driver view models. Setting a driver's Name raises a change notification,
 * which also sets IsChanged, and then asks the attached GatewayController to refresh. CheckError
 * hands name validation to that controller, so a controller must be assigned first. The
 * online-setting hooks do nothing unless overridden.
 */
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public class DefaultDrivers
    {
        static string s_etherX = "ether x";
        static string s_sharedMemory = "BlkDrvShm";
        static UdpDrv s_etherXDriver = null;

        public static string EtherX
        {
            get { return s_etherX; }
        }

        public static string SharedMemory
        {
            get { return s_sharedMemory; }
        }

        internal static UdpDrv EtherXDriver
        {
            get { return s_etherXDriver; }
            set { s_etherXDriver = value; }
        }

        /// <summary>
        /// Runs once before the class is first used, so EtherXDriver starts as a UdpDrv whose Name
        /// equals EtherX; its setter can replace that instance later.
        /// </summary>
        static DefaultDrivers()
        {
            s_etherXDriver = new UdpDrv();
            s_etherXDriver.Name = s_etherX;
        }
    }
    
    public abstract class AbstractDriver : AbstractViewModel, ICmpBlkDrv, INotifyPropertyChanged, ICheckError
    {
        #region fields

        private string _stName = string.Empty;
        private GatewayController manager = null;

        #endregion

        #region properties

        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
                NotifyPropertyChanged("Name");
                // Skipped when no controller is attached, so a driver can be named before it is
                // registered with one.
                if (manager != null)
                    manager.NotifyUpdate(this); 
            }
        }
        public GatewayController DriverManager
        {
            get { return manager; }
            set { manager = value; }
        }
        #endregion

        #region public

        public virtual bool CheckError(out string message)
        {
            // Inverts the controller's name check: true means the name was rejected, with the
            // reason left in message by CheckDriverName.
            return !DriverManager.CheckDriverName(this, out message);
        }

        #endregion

        #region virtual
        /// <summary>
        /// returns a value of the online-changeable settings by name
        /// </summary>
        /// <param name="stSetting">name of item</param>
        /// <returns>value</returns>
        public virtual String GetGlobalValue(string stSetting)
        {
            return null;
        }

        /// <summary>
        /// sends a new value for a setting to the runtime
        /// </summary>
        /// <param name="stSetting">name of setting to update</param>
        /// <param name="stValue">new value</param>
        public virtual void UpdateGlobalValue(string stSetting, string stValue)
        {
        }
        #endregion
    }
}
