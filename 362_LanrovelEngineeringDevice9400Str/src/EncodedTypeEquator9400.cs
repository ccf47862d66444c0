using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device9400.Strategies.Properties;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Reflection;

namespace Lanrovel.Engineering.Device9400.Strategies
{
    /// <summary>
    /// Provides utility methods to check the encoded type of a device.
    /// </summary>
    public class EncodedTypeEquator9400
    {
        #region services

        private IDescriptionManager descriptionManager;

        /// <summary>
        /// Service to determine encoded type
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                // The field stays null until the container fills it, so the first read asks
                // SystemManager to inject this instance; if injection fails the getter still
                // returns null and the callers below would throw.
                if (this.descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.descriptionManager;
            }
            set { this.descriptionManager = value; }
        }

        #endregion
        #region public methods

        /// <summary>
        /// Method to check whether context and description of motor control or PS Module fit to strategy
        /// </summary>
        /// <param name="context">given context of extension</param>
        /// <returns>true if context fits, else false</returns>
        public bool Is9400(object context)
        {
            var device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            // A device without a loaded description cannot be classified, so it counts as not
            // belonging to this family rather than raising an error.
            var description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }
            string encodedType = description.Identity.EncodedType;
            // An empty type code is treated like a missing description; StartsWith on null would
            // otherwise throw.
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            // Prefix match, case-insensitive: "e94AFRB" and "E94AMHE" both pass, so every narrower
            // check below is a subset of this one.
            return encodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Method to check whether context and description of PS-Module of operating module fit to strategy
        /// </summary>
        /// <param name="context">given context of extension</param>
        /// <returns>true if context fits, else false</returns>
        public bool Is9400PSModule(object context)
        {
            var device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            var description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }
            string encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            // Exact match, unlike the other two checks, so a longer code such as "E94AFRBX" is not
            // a PS module.
            return encodedType.Equals("E94AFRB", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Method to check whether context and description of Safety module of operating module fit to strategy
        /// </summary>
        /// <param name="context">given context of extension</param>
        /// <returns>true if context fits, else false</returns>
        public bool Is9400SL(object context)
        {
            var device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            var description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }
            string encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            // Prefix match, so any suffix after "E94AFSB" still counts as a safety module.
            return encodedType.StartsWith("E94AFSB", StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
