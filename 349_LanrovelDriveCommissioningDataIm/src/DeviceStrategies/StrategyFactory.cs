/*
 * Chooses the import strategy for a device from the encoded type in its description. The i500,
 * i750 and i950 strategies are asked in that order, and the first whose Supports accepts the type
 * is created. A null device, a description without an encoded type, or a type none of them
 * supports gives null.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.DriveCommissioningData.Implementations.DeviceStrategies
{
    internal class StrategyFactory
    {
        #region Fields
        /// <summary>
        /// Cached lazily like the fields in StrategyBase, but held in its own separate static
        /// field.
        /// </summary>
        private static IDescriptionManager descriptionManager;
        #endregion

        #region Properties
        private static IDescriptionManager DescriptionManager
        {
            get => descriptionManager ?? (descriptionManager = SystemManager.GetService<IDescriptionManager>());
        }
        #endregion

        #region Public Methods
        public static StrategyBase GetStrategy(IDevice device)
        {
          
            if (device == null)
                return null;
            var description = DescriptionManager.GetDescription(device);
            if (string.IsNullOrEmpty(description?.Identity?.EncodedType))
                return null;

            if (Strategyi500.Supports(description.Identity.EncodedType))
                return new Strategyi500();
            if (Strategyi750.Supports(description.Identity.EncodedType))
                return new Strategyi750();
            if (Strategyi950.Supports(description.Identity.EncodedType))
                return new Strategyi950();
        
            return null;
        }
        #endregion
    }
}
