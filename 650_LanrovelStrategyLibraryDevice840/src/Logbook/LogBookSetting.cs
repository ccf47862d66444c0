using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;

namespace Lanrovel.StrategyLibrary.Device8400.Logbook
{
    /// <summary>
    /// Holds the logbook layout read from the device description: ring buffer size, trace item
    /// types and the parameters needed to read the logbook. If the description is missing, the
    /// lists stay empty and the size stays 0.
    /// </summary>
    public class LogBookSetting
    {
        #region "Attribute"

        private int maxRingBufferItems;
        private ArrayList traceItemTypes = new ArrayList();
        private ArrayList configParameters = new ArrayList();
        private IParameterManager parameterManager;
        private readonly static Version HighLineVersionV4 = new Version(4, 0, 0, 0);

        #region "Konstruktor"

        /// <summary>
        /// Initializes a new instance of the LogBookSetting class.
        /// </summary>
        /// <param name="device">The Device</param>
        /// <param name="lxdDevice">The lxd description of the device</param>
        /// <param name="paramManager">The parameter manager for the LXM parameter reading</param>
        [SuppressMessage("Microsoft.Performance",
                         "CA1806:DoNotIgnoreMethodResults",
                         MessageId = "Lanrovel.Engineering.CultureSettings.RegionalSettings",
                         Justification = "This singleton has to be instantiated to get rid of null reference exception")]
        public LogBookSetting(IDevice device, LXDDevice lxdDevice, IParameterManager paramManager)
        {
            // A NullReferenceException while loading is swallowed, so the object is still built
            // with whatever was loaded before the failure. Any other exception is rethrown.
            try
            {
                this.parameterManager = paramManager;
                this.LoadFromCatalog(device, lxdDevice);
            }
            catch (NullReferenceException)
            {
                // If the catalog does not contain the logbook columns, use the default settings.
                return;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
        #endregion

        #region "Properties"

        /// <summary>
        /// get the maximum ringbuffer items from the catalog
        /// </summary>
        public int MaxRingBufferItems 
        {
            get { return this.maxRingBufferItems; }
        }

        /// <summary>
        /// get the TraceItemTypes from catalog of the device
        /// </summary>
        public ArrayList TraceItemTypes
        {
            get { return this.traceItemTypes; }
        }
        /// <summary>
        /// get an array list with the Parameters that necessary to read the logbook from the device
        /// </summary>
        public ArrayList ConfigParameter
        {
            get { return this.configParameters; }
        }

        #endregion

        #region "Methods"

        #region "Allgemein"

        /// <summary>
        /// Load settings from catalog if available.
        /// </summary>
        /// <param name="device">Device</param>
		/// <param name="lxdDevice">LXD description of the device</param>
        [SuppressMessage("Microsoft.Performance",
                         "CA1806:DoNotIgnoreMethodResults",
                         MessageId = "Lanrovel.Engineering.CultureSettings.RegionalSettings",
                         Justification = "This singleton has to be instantiated to get rid of null reference exception")]
        private void LoadFromCatalog(IDevice device, LXDDevice lxdDevice)
        {
            // Without a device or a software identification nothing is loaded. MaxRingBufferItems
            // then stays 0 and both lists stay empty.
            if (device == null || lxdDevice == null || lxdDevice.Identity == null ||
                lxdDevice.Identity.LanrovelSoftwareIdentification == null)
            {
                return;
            }

            LXDLanrovelSoftwareIdentification lsid = lxdDevice.Identity.LanrovelSoftwareIdentification;

            // The trace types are added before the parameter reads, so they are present even if a
            // later GetParameter call throws.
            this.TraceItemTypes.Add(new TraceItemType(TraceType.Normed100.ToString(), 1, 164));
            this.TraceItemTypes.Add(new TraceItemType(TraceType.Bool.ToString(), 2, 163));

            if (lsid.EncodedType.StartsWith("E84AFGSC", StringComparison.Ordinal) || lsid.EncodedType.StartsWith("E84DFGSL", StringComparison.Ordinal) ||
                (lsid.EncodedType.StartsWith("E84AFGHC", StringComparison.Ordinal) && lsid.TypedVersion <= HighLineVersionV4))
            {
                this.maxRingBufferItems = 14;
            }
            else
            {
                this.maxRingBufferItems = 50;
            }

            // Code 2/21 is the same parameter that DeleteLogbook writes to clear the logbook.
            this.ConfigParameter.Add(this.parameterManager.GetParameter(device, new CodeId(2, 21)));
            this.ConfigParameter.Add(this.parameterManager.GetParameter(device, new CodeId(163, 1)));
            this.ConfigParameter.Add(this.parameterManager.GetParameter(device, new CodeId(163, 2)));
            this.ConfigParameter.Add(this.parameterManager.GetParameter(device, new CodeId(164, 1)));
            this.ConfigParameter.Add(this.parameterManager.GetParameter(device, new CodeId(169, 0)));
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Enumeration of the available trace types with both available items and code.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", 
                     "CA1717:OnlyFlagsEnumsShouldHavePluralNames", 
                     Justification = "Needed for Design")]
    public enum TraceType
    {
        /// <summary>
        /// Trace Type Bool
        /// </summary>        
        Bool = 0,

        /// <summary>
        /// Trace Type Normed100
        /// </summary>    
        Normed100 = 1,
    }

    /// <summary>
    /// Container class for trace item types necessary to display logbooks.
    /// </summary>
    public class TraceItemType
    {
        /// <summary>
        /// Set only by the constructor and never changed afterwards.
        /// </summary>
        private string type;
        private int count;
        private int code;

        /// <summary>
        /// Initializes a new instance of the TraceItemType class.
        /// </summary>
        internal TraceItemType(string type, int count, int code)
        {
            // Count is how many items of this type there are; Code is the parameter code they come
            // from.
            this.type = type;
            this.count = count;
            this.code = code;
        }

        /// <summary>
        /// Type of this item.
        /// </summary>
        /// <value>
        /// DataType value.
        /// </value>
        public string DataType
        {
            get 
            {
                return this.type; 
            }
        }

        /// <summary>
        /// Number of items of the specified type.
        /// </summary>
        /// <value>
        /// Number of items.
        /// </value>
        public int Count 
        {
            get
            {
                return this.count; 
            }
        }

        /// <summary>
        /// Code of the trace item.
        /// </summary>
        /// <value>
        /// Code Value
        /// </value>
        public int Code 
        {
            get 
            {
                return this.code;
            }
        }
    }
}
