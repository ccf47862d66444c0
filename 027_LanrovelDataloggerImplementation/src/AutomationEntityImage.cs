using System;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Datalogger.Implementations.Adapters
{
    /// <summary>
    /// Class to identify a particular Device.
    /// </summary>
    public class AutomationEntityImage : IAutomationEntityImage, IDomainObject
    {
        /// <summary>
        /// Automation Object
        /// </summary>
        private readonly object automationObject;
        /// <summary>
        /// Initializes a new instance of the <see cref="AutomationEntityImage"/> class.
        /// </summary>
        /// <param name="context">Automation Object</param>
        public AutomationEntityImage(object context)
        {
            // No null check is made here; a null context only fails later, when Equals
            // dereferences it.
            this.automationObject = context;
        }
        /// <summary>
        /// Gets the Automation Object
        /// </summary>
        public object AutomationObject
        {
            get
            {
                // Returned as given, so two images made from the same object expose the same
                // reference.
                return this.automationObject;
            }
        }

        /// <summary>
        /// Method to check whether the given object wraps the same automation object
        /// </summary>
        /// <param name="obj">Domain object to compare</param>
        /// <returns>True or false</returns>
        public bool Equals(IDomainObject obj)
        {
            // Only another AutomationEntityImage can compare equal; any other IDomainObject, or
            // null, gives false.
            AutomationEntityImage entityImage = obj as AutomationEntityImage;
            if (entityImage != null)
            {
                // Equality rests on the wrapped object's own Equals, so reference identity applies
                // unless that type overrides it.
                return (this.automationObject.Equals(entityImage.automationObject));
            }

            return false;
        }
    }
}
